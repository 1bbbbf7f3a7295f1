/*
 * Tree node that keeps itself in step with a segmented CAN message. It subscribes to
 * MessageUpdated to refresh its name and text and to mark the project as needing a save. ReDraw
 * rebuilds one SegmentTreeNode child per segment, giving each the segment menu and passing the
 * variable menu down.
 */
using System;
using System.Windows.Forms;
using com.callevio.joy.project;
using com.callevio.joy.can;

namespace com.callevio.joy.gui
{
    /// <summary>
    /// Root tree node of a segmented (multi) CAN message; its children are SegmentTreeNodes.
    /// </summary>
    public class MultiMessageTreeNode : TreeNode
    {
        public CANMessageMulti CANMessage { get; set; }

        public ContextMenuStrip SegmentMenuStrip { get; set; }

        public ContextMenuStrip VariableMenuStrip { get; set; }

        public MultiMessageTreeNode(CANMessageMulti message, ContextMenuStrip segmentStrip, ContextMenuStrip variableStrip)
        {
            // A null message fails here rather than later at the first ToString.
            if (message == null)
                throw new NullReferenceException();

            CANMessage = message;
            SegmentMenuStrip = segmentStrip;
            VariableMenuStrip = variableStrip;
            // The update handler only renames this node; segment children are rebuilt only when
            // ReDraw is called.
            CANMessage.MessageUpdated += new MessageChangedHandler(() =>
            {
                this.Name = this.Text = CANMessage.ToString();
                ProjectController.Get().SaveRequired = true;
            });
            ReDraw();
        }

        /// <summary>
        /// Rebuilds the segment nodes from the message.
        /// </summary>
        public void ReDraw()
        {
            // Clearing first makes repeated calls replace the children rather than add more.
            Nodes.Clear();
            // Name and Text both take the message's text, so the node can be found under that name
            // in its parent's Nodes.
            this.Name = this.Text = CANMessage.ToString();

            // A message without a segment list ends up with no children.
            if (CANMessage.MessageSegments != null)
            {
                foreach (CANMessageSegment segment in CANMessage.MessageSegments)
                {
                    SegmentTreeNode sgTreeNode = new SegmentTreeNode(segment, VariableMenuStrip);
                    sgTreeNode.ContextMenuStrip = SegmentMenuStrip;
                    this.Nodes.Add(sgTreeNode);
                }
            }
        }
    }
}
