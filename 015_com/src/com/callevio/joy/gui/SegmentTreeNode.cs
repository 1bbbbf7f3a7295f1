/*
 * Shows one segment of a multi-segment CAN message as a Windows Forms tree node, labelled with the
 * segment id. It holds one VariableTreeNode child per message variable, and the constructor and
 * ReDraw build those children the same way, each sharing one context menu strip.
 */
using System;
using System.Windows.Forms;

using com.callevio.joy.can;

namespace com.callevio.joy.gui
{
    public class SegmentTreeNode : TreeNode
    {

        /// <summary>
        /// Setting a new strip through the property leaves existing children unchanged; only
        /// children built by a later ReDraw pick it up.
        /// </summary>
        private ContextMenuStrip _VariableMenuStrip;
        private CANMessageSegment _CANVariable;

        public CANMessageSegment CANMessageSegment
        {
            get { return _CANVariable; }
            set { _CANVariable = value; }
        }

        public ContextMenuStrip VariableMenuStrip
        {
            get { return _VariableMenuStrip; }
            set { _VariableMenuStrip = value; }
        }

        public SegmentTreeNode(CANMessageSegment variable, ContextMenuStrip variableStrip)
        {
            // The segment is read right away for the label and the children, so null is rejected
            // before any use.
            if (variable == null)
                throw new NullReferenceException();

            CANMessageSegment = variable;
            _VariableMenuStrip = variableStrip;
            this.Name = this.Text = CANMessageSegment.SegmentId.ToString();

            VariableTreeNode variableNode;
            // A null variable list gives a node with no children.
            if (CANMessageSegment.MessageVariables != null)
            {
                foreach (CANMessageVariable element in CANMessageSegment.MessageVariables)
                {
                    variableNode = new VariableTreeNode(element);
                    variableNode.ContextMenuStrip = VariableMenuStrip;
                    this.Nodes.Add(variableNode);
                }
            }
            
        }

        public void ReDraw() {
            // Clearing first stops repeated ReDraw calls from duplicating children, and the label
            // is rebuilt in case SegmentId changed.
            this.Nodes.Clear();
            this.Name = this.Text = CANMessageSegment.SegmentId.ToString();

            VariableTreeNode variableNode;
            if (CANMessageSegment.MessageVariables != null) {
                foreach (CANMessageVariable element in CANMessageSegment.MessageVariables) {
                    variableNode = new VariableTreeNode(element);
                    variableNode.ContextMenuStrip = VariableMenuStrip;
                    this.Nodes.Add(variableNode);
                }
            }
        }
    }
}
