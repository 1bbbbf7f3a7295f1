/*
 * Tree node for one message variable, labelled with the variable's name. It listens for detail
 * changes on the variable, and when the message variable swaps in another variable it moves that
 * subscription from the old variable to the new one. On a change it asks a ParamMessageTreeNode
 * parent or grandparent to refresh its items, then relabels itself and flags the project as
 * needing a save.
 */
using System;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.project;

namespace com.callevio.joy.gui
{
    public class VariableTreeNode : TreeNode
    {
        private CANMessageVariable _CANMessageVariable;
        public CANMessageVariable CANMessageVariable { get => _CANMessageVariable; set => _CANMessageVariable = value; }

        public VariableTreeNode(CANMessageVariable variable)
        {
            if (variable == null)
                throw new NullReferenceException();
            this.CANMessageVariable = variable;
            this.Name = this.Text = this.CANMessageVariable.Variable.VariableName;
            this.CANMessageVariable.Variable.VariableDetailsChanged += new VariableChanged(VariableDetailsChanged);
            this.CANMessageVariable.MessageVariableChange += new MessageVariableChanged((CANVariable oldVar, CANVariable newVar) =>
            {
                // Moving the handler keeps the node following whichever variable the message
                // variable currently holds.
                oldVar.VariableDetailsChanged -= new VariableChanged(VariableDetailsChanged);
                newVar.VariableDetailsChanged += new VariableChanged(VariableDetailsChanged);
            });
        }

        protected void VariableDetailsChanged()
        {
            try { 
            // With no parent, the Parent.Parent check throws. The exception is logged and the
            // relabel below still runs.
            if (Parent is ParamMessageTreeNode)
            {
                (Parent as ParamMessageTreeNode).updateitems();

            }
            if (Parent.Parent is ParamMessageTreeNode)
            {
                (Parent.Parent as ParamMessageTreeNode).updateitems();

            }

                        }
            catch(Exception e)
            { Console.WriteLine(e.Message); }
            Console.WriteLine("TreeNode got change name event now {0}",CANMessageVariable.Variable.VariableName);
            this.Name = this.Text = this.CANMessageVariable.Variable.VariableName;
            ProjectController.Get().SaveRequired = true;
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                // Only nodes whose variable is exactly a CANMessageVariableSegment refuse a new
                // menu, so segment headers cannot get one through this property.
                if (this.CANMessageVariable.GetType() == typeof(CANMessageVariableSegment))
                {
                    Console.WriteLine("Cannot change segment");
                }
                else
                    base.ContextMenuStrip = value;

            }
        }
    }
}
