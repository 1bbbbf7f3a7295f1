/*
 * Tree node for a single message, labelled with the message's text and holding one
 * VariableTreeNode child for each message variable. Setting CANMessage rebuilds the children and
 * subscribes to MessageUpdated, which relabels the node and flags the project as needing a save.
 */
using System;
using System.Windows.Forms;
using com.callevio.joy.project;
using com.callevio.joy.can;

namespace com.callevio.joy.gui
{
    public class SingleMessageTreeNode : TreeNode
    {

        private CANMessageSingle _CANMessage = null;
        private ContextMenuStrip _VariableMenuStrip;

        public CANMessageSingle CANMessage
        {
            get { return _CANMessage; }
            set
            {
                if (_CANMessage != null)
                {
                    Console.WriteLine("Unregister for events");
                    _CANMessage.MessageUpdated -= new MessageChangedHandler(() =>
                    {
                        this.Name = this.Text = _CANMessage.ToString();
                    });

                }

                this._CANMessage = value;
                // Children are cleared before the new message's variables are added, so
                // reassigning the message does not pile up nodes.
                Nodes.Clear();
                this.Name = this.Text = _CANMessage.ToString();
         

                _CANMessage.MessageUpdated += new MessageChangedHandler(() =>
                {
                    this.Name = this.Text = _CANMessage.ToString();
                    ProjectController.Get().SaveRequired = true;
                });

                if (_CANMessage.MessageVariables != null)
                {
                    foreach (CANMessageVariable variable in _CANMessage.MessageVariables)
                    {
                        VariableTreeNode varnode = new VariableTreeNode(variable);
                        // VariableMenuStrip is read while the children are built, which is why the
                        // constructor stores the strip before it assigns the message.
                        varnode.ContextMenuStrip = VariableMenuStrip;
                        this.Nodes.Add(varnode);
                    }
                }
            }
        }

        public ContextMenuStrip VariableMenuStrip { get => _VariableMenuStrip; set => _VariableMenuStrip = value; }

        public SingleMessageTreeNode(CANMessageSingle message, ContextMenuStrip variableStrip)
        {
            // A null message is rejected here because the setter calls ToString on it.
            if (message == null)
                throw new NullReferenceException();
            _VariableMenuStrip = variableStrip;
            this.CANMessage = message;
        }
    }
}
