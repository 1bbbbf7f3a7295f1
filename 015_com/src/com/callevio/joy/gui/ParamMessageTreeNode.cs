using System;
using System.Windows.Forms;
using com.callevio.joy.project;
using com.callevio.joy.can;

namespace com.callevio.joy.gui
{
    /// <summary>
    /// This TreeView node contains methods and properties necesary for being a root node in the Message Segmented
    /// JOY CAN Messages. Includes methods/properties to make use of a CANMessageParam Object
    /// </summary>
    public class ParamMessageTreeNode : TreeNode
    {
        #region Privates

        private CANMessageParam _CANMessage;

        #endregion

        #region Accessors

        /// <summary>
        /// Accessor to the CAN Message in this Node
        /// </summary>
        public CANMessageParam CANMessage { get => _CANMessage; set => _CANMessage = value; }

        private ContextMenuStrip _SegmentMenuStrip;
        /// <summary>
        /// The Context Strip for the segments this note contains
        /// </summary>
        public ContextMenuStrip SegmentMenuStrip { get => _SegmentMenuStrip; set => _SegmentMenuStrip = value; }

        private ContextMenuStrip _VariableMenuStrip;

        /// <summary>
        /// Accessor for the variable segment in the contained messages
        /// </summary>
        public ContextMenuStrip VariableMenuStrip { get => _VariableMenuStrip; set => _VariableMenuStrip = value; }

        #endregion

        public ParamMessageTreeNode(CANMessageParam message, ContextMenuStrip segmentStrip, ContextMenuStrip variableStrip)
        {
            if (message == null)
                throw new NullReferenceException();

            this.CANMessage = message;
            this._SegmentMenuStrip = segmentStrip;
            this._VariableMenuStrip = variableStrip;
            // The handler renames the node and marks the project as needing a save whenever the
            // message changes.
            this.CANMessage.MessageUpdated += new MessageChangedHandler(() =>
            {
                this.Name = this.Text = CANMessage.ToString();
                ProjectController.Get().SaveRequired = true;
            });
            ReDraw();
        }

        /// <summary>
        /// Function redraws this node using the reference CANMessase provided at its constructor
        /// </summary>
        public void ReDraw()
        {
            // Rebuilds all child nodes, so any expansion or selection state of the old children is
            // lost.
            Nodes.Clear();
            this.Name = this.Text = CANMessage.ToString();

            if (CANMessage.MessageParams != null)
            {
                foreach (CANParam segment in CANMessage.MessageParams)
                {
                    ParamTreeNode sgTreeNode = new ParamTreeNode(segment,VariableMenuStrip);
                    sgTreeNode.Text = segment.ParamId.ToString();
                    sgTreeNode.ContextMenuStrip = this.SegmentMenuStrip;
                    this.Nodes.Add(sgTreeNode);
                }
            }
        }

        /// <summary>
        /// Copies each param's id from the ParameterId of its first variable and updates the node
        /// text at the same index. Child nodes are assumed to line up one-to-one with
        /// MessageParams.
        /// </summary>
        public void updateitems()
        {
            int i = 0;
            foreach(CANParam p in CANMessage.MessageParams)
            {
                // A param without a header variable, or a missing node at that index, is skipped
                // without moving i forward, so later nodes are matched to the following params.
                try
                {
                    p.ParamId = (p.MessageVariables[0].Variable as CANParamHeader).ParameterId;
                    this.Nodes[i].Text = p.ParamId.ToString();
                    i++;
                }
                catch
                {
                }
            }
        }
    }
}
