/*
 * Tree node for one CAN parameter. Its label is the ParamId text, and it has one VariableTreeNode
 * child per message variable, each child sharing the node's context menu. The children and label
 * reflect later changes to the parameter or menu only after ReDraw rebuilds them.
 */
using System;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.project;

namespace com.callevio.joy.gui
{
    public class ParamTreeNode : System.Windows.Forms.TreeNode
    {		
		private ContextMenuStrip _VariableMenuStrip;
		private CANParam _CANTreeParm;
        #region Properties
		public CANParam CANTreeParm { get => _CANTreeParm; set => _CANTreeParm = value; }
        public ContextMenuStrip VariableMenuStrip
        {
            get { return _VariableMenuStrip; }
            set { _VariableMenuStrip = value; }
        }
		#endregion


		#region Constructor

        /// <summary>
        /// Constructor for a ParamTreeNode
        /// </summary>
        /// <param name="variable">CanTreeParam attached to this param tree node</param>
        /// <param name="variableStrip">Context menu </param>
        public ParamTreeNode(CANParam variable,
            ContextMenuStrip variableStrip)
        {
            // Throws before any field is set, so a node is never built around a null parameter.
            if (variable == null) throw new NullReferenceException();
            CANTreeParm = variable;
            _VariableMenuStrip = variableStrip;
            Name = Text = CANTreeParm.ParamId.ToString();

            // A null variable list leaves the node with no children rather than failing.
            if (CANTreeParm.MessageVariables != null)
                foreach (CANMessageVariable var in CANTreeParm.MessageVariables)
                {
                    VariableTreeNode treeNode = new VariableTreeNode(var);
                    // Every child gets the same ContextMenuStrip instance, which is null if none
                    // was passed in.
                    treeNode.ContextMenuStrip = VariableMenuStrip;
                    Nodes.Add(treeNode);
                }
		}

        public void ReDraw()
        {
            // Clearing first keeps a repeated call from duplicating the children.
            Nodes.Clear();
            Name = Text = CANTreeParm.ParamId.ToString();

            if (CANTreeParm.MessageVariables != null)
                foreach (CANMessageVariable var in CANTreeParm.MessageVariables)
                {
                    VariableTreeNode treeNode = new VariableTreeNode(var);
                    treeNode.ContextMenuStrip = VariableMenuStrip;
                    Nodes.Add(treeNode);
                }
        }

        #endregion
    }
}
