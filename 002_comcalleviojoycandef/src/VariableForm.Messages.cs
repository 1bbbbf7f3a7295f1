/*
 * Edits CAN message definitions that are shown in a tree view and kept in ProjectController's
 * message list. Button, context-menu and tree-selection handlers read the active message node
 * (activeCANMsgTreeNode) and the active variable node (activeCANVarTreeNode). They change the
 * model objects those nodes wrap and then rebuild the affected child nodes. When a message must
 * change kind (single to string, string back to single, or single to segmented), the old message
 * object is removed from the project list and a new one with the same CAN identifier is added in
 * its place. Copy keeps a variable in clipBoardVariable, and paste attaches it to the active
 * single message or segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.gui;
using com.callevio.joy.project;
using WeifenLuo.WinFormsUI.Docking;
using System.Drawing;

namespace com.callevio.joy.candef
{
    public partial class VariableForm : DockContent
    {
        #region Card buttons Event Handler

        /// <summary>
        /// Copies the editor fields into the selected variable, then replaces the variable, or the
        /// whole message, when the chosen type differs from the stored one. Name, description,
        /// start bit, scaling, offset, unit and size are all written to the current variable object
        /// before the type check. The string branch carries name, description, scaling, offset and
        /// unit into the new CANString. The other replacement branches build a fresh variable
        /// object instead.
        /// </summary>
        private void SaveCANVariable()
        {
            // With no variable selected, nothing is changed and a warning is reported through
            // InfoController.
            if (activeCANVarTreeNode != null)
            {
                //
                // Save selecting variable
                //
                CANMessageVariable messageVariable = activeCANVarTreeNode.CANMessageVariable;
                messageVariable.Variable.VariableName = txtVariableName.Text;
                messageVariable.Variable.VariableDescription = txtVariableDescription.Text;


                int startBit = 0;
                // The start bit is parsed from the control value's text, so text that is not a
                // plain integer makes TryParse leave startBit at 0.
                Int32.TryParse(stepVariableStartBit.Value.ToString(), out startBit);
                messageVariable.VariableStartBit = startBit;

                float conversionFactor;
                // An empty or unparsable scaling keeps the factor 1.
                if (!float.TryParse(txtVariableScaling.Text, out conversionFactor))
                    conversionFactor = 1;
                // float.TryParse uses the current culture, so "0.5" gives a factor of 0.5 where
                // the decimal point is '.', and an empty box gives 1.
                messageVariable.Variable.ConversionFactor = conversionFactor;

                int conversionOffset = 0;
                // The offset must be a whole number, so "2.5" fails to parse and the offset
                // becomes 0.
                Int32.TryParse(txtVariableOffset.Text, out conversionOffset);
                messageVariable.Variable.ConversionOffset = conversionOffset;
                messageVariable.Variable.DisplayUnit = txtVariableUnit.Text;

                CANVariableType type = comboVariableSize.SelectedItem as CANVariableType;
                string sizeString = comboVariableSize.SelectedItem.ToString();
                int setSize = 0;
                // The size box is parsed and stored for every type, even when the type does not
                // change; an empty box gives a size of 0.
                Int32.TryParse(txtVariableOtherSize.Text, out setSize);
                messageVariable.Variable.VariableSize = setSize;

                // When the chosen type equals the stored one, nothing below runs, so a plain edit
                // of the name or scaling ends here.
                if (type != messageVariable.Variable.VariableType)
                {
                    // Leaving the string type turns the message back into a plain single message
                    // that holds this variable alone, converted to the newly chosen type.
                    if ( (messageVariable.Variable.VariableType == CANVariableType.STRING) && type != CANVariableType.STRING)
                    {
                        // The variable's parent is taken as a SingleMessageTreeNode, and its
                        // message object is swapped in place so that the tree node itself stays.
                        SingleMessageTreeNode parentNode = activeCANVarTreeNode.Parent as SingleMessageTreeNode;

                        // The old message is removed from the project list before the node's
                        // reference is overwritten, while that reference still points to it.
                        ProjectController.Get().Messages.Remove(parentNode.CANMessage);

                        // The identifier is read first so the replacement message keeps it; for
                        // example, an id of 0x123 stays 0x123.
                        int id = parentNode.CANMessage.CANMessageId;

                        parentNode.CANMessage = new CANMessageSingle();
                        parentNode.CANMessage.CANMessageId = id;
                        // GetFixedVariableForType supplies a new variable object, so the name and
                        // scaling written above remain on the replaced object.
                        messageVariable.Variable = CANVariable.GetFixedVariableForType(type);

                        parentNode.CANMessage.MessageVariables.Add(messageVariable);

                        ProjectController.Get().Messages.Add(parentNode.CANMessage);

                        // Making the parent the active message node lets the parameterless
                        // RefreshMessageNode rebuild this node's children.
                        activeCANMsgTreeNode = parentNode;

                        RefreshMessageNode();
                    }
                    else
                    if (type == CANVariableType.OTHER)
                    {
                        Int32.TryParse(txtVariableOtherSize.Text, out setSize);
                        Console.WriteLine("Other size {0}", setSize);
                        // The variable object is replaced and the message variable keeps its start
                        // bit; for example, a size text of "12" gives new CANOther(12).
                        messageVariable.Variable = new CANOther(setSize);
                    }
                    else if (type == CANVariableType.FRAGUINT32)
                    {
                        Int32.TryParse(txtVariableOtherSize.Text, out setSize);
                        Console.WriteLine("FragmentedUInt size {0}", setSize);
                        // A fragmented unsigned value is also built from the size box; a size text
                        // of "" passes 0.
                        messageVariable.Variable = new CANFragmentedUInt(setSize);
                    }
                    else if (type == CANVariableType.STRING)
                    {
                        // A segment cannot hold a string, so only a message box is shown and the
                        // variable keeps its old type.
                        if (activeCANMsgTreeNode is SegmentTreeNode)
                        {
                            // Invalid, segmented message cannot contain string
                            MessageBox.Show("Segmented messages cannot contain string variables.", "String", MessageBoxButtons.OK);
                        }
                        else
                        {
                            // A string message holds just the one CANString, so when other
                            // variables exist the user must confirm; answering No leaves
                            // everything unchanged.
                            if ((activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage.MessageVariables.Count > 1)
                            {
                                if (MessageBox.Show("This will remove all other variables in the message. Continue?", "String", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    // The old message is removed from the project list while the
                                    // node still refers to it; the new string message is added
                                    // back afterwards.
                                    ProjectController.Get().Messages.Remove((activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage);

                                    // The identifier is read before the node's message is replaced
                                    // so the string message keeps the same CAN id.
                                    int id = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage.CANMessageId;

                                    (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage = new CANMessageString(new CANString(setSize) { VariableName = messageVariable.Variable.VariableName,
                                        VariableDescription = messageVariable.Variable.VariableDescription, ConversionFactor = messageVariable.Variable.ConversionFactor,
                                        ConversionOffset = messageVariable.Variable.ConversionOffset, DisplayUnit = messageVariable.Variable.DisplayUnit });
                                    (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage.CANMessageId = id;

                                    ProjectController.Get().Messages.Add((activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage);

                                    RefreshMessageNode();
                                }
                            }
                            else
                            {

                                // With at most one variable there is nothing to lose, so the
                                // message is converted without asking.
                                Int32.TryParse(txtVariableOtherSize.Text, out setSize);
                                Console.WriteLine("Other size {0}", setSize);

                                ProjectController.Get().Messages.Remove((activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage);

                                int id = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage.CANMessageId;

                                (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage = new CANMessageString(new CANString(setSize) { VariableName = messageVariable.Variable.VariableName,
                                    VariableDescription = messageVariable.Variable.VariableDescription, ConversionFactor = messageVariable.Variable.ConversionFactor,
                                    ConversionOffset = messageVariable.Variable.ConversionOffset, DisplayUnit = messageVariable.Variable.DisplayUnit });
                                (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage.CANMessageId = id;

                                ProjectController.Get().Messages.Add((activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage);

                                RefreshMessageNode();
                            }

                        }


                    }
                    else
                    {
                        // Any other type change, for example between two fixed-size types, swaps
                        // in the fixed variable for that type.
                        messageVariable.Variable = CANVariable.GetFixedVariableForType(type);
                    }
                }

            } else
            {
                InfoController.Instance.NewWarningOccured(new WarningMessage("No CAN message selected to edit"));
            }
        }

        private void btnSaveVariable_Click(object sender, EventArgs e)
        {
            SaveCANVariable();
        }

        #endregion

        private void tsmiAddVariable_Click(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Searches only the top-level nodes for the one whose message has the same MessageGuid and
        /// rebuilds its children: variable nodes for a single message, segment nodes for a multi
        /// message. It stops at the first match, and if no node matches, nothing happens. If the
        /// given message is not a CANMessageSingle, messageVariables stays null and the matched
        /// node is left unchanged.
        /// </summary>
        private void RefreshMessageNode(CANMessage message)
        {
            List<CANMessageVariable> messageVariables = null;
            TreeNode parentNode = null;

            foreach (TreeNode messageNode in treeCANMessages.Nodes)
            {
                if (messageNode is SingleMessageTreeNode)
                {
                    if ((messageNode as SingleMessageTreeNode).CANMessage.MessageGuid == message.MessageGuid)
                    {
                        messageVariables = (message as CANMessageSingle).MessageVariables;
                        parentNode = messageNode;

                        if (messageVariables != null && parentNode != null)
                        {
                            parentNode.Nodes.Clear();

                            foreach (CANMessageVariable variable in messageVariables)
                            {
                                VariableTreeNode nodeStore = new VariableTreeNode(variable);
                                nodeStore.ContextMenuStrip = ctxmCANVariable;
                                parentNode.Nodes.Add(nodeStore);
                            }
                        }

                        break;
                    }


                } else if (messageNode is MultiMessageTreeNode)
                {
                    if ((messageNode as MultiMessageTreeNode).CANMessage.MessageGuid == message.MessageGuid)
                    {
                        List<CANMessageSegment> messageSegments = (messageNode as MultiMessageTreeNode).CANMessage.MessageSegments;
                        parentNode = messageNode;

                        if (messageSegments != null && parentNode != null)
                        {
                            // The old segment nodes are cleared first so that rebuilding does not
                            // duplicate them.
                            parentNode.Nodes.Clear();

                            foreach (CANMessageSegment variable in messageSegments)
                            {
                                SegmentTreeNode nodeStore = new SegmentTreeNode(variable, ctxmCANVariable);
                                parentNode.Nodes.Add(nodeStore);
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Works only when the active node is a SingleMessageTreeNode and does nothing for other
        /// node kinds. The variables are sorted in the model list itself with SortMessageVariables,
        /// so the new order also stays in the message.
        /// </summary>
        private void RefreshMessageNode()
        {
            if (activeCANMsgTreeNode is SingleMessageTreeNode)
            {
                var message = ((activeCANMsgTreeNode as TreeNode) as SingleMessageTreeNode).CANMessage;
                
                // Sort before drawing
                message.MessageVariables.Sort(new SortMessageVariables());

                // Old child nodes are removed first; otherwise each refresh would append a second
                // set.
                activeCANMsgTreeNode.Nodes.Clear();
                // create new variable nodes for the single message variables

                foreach (CANMessageVariable variable in message.MessageVariables)
                {
                    VariableTreeNode nodeStore = new VariableTreeNode(variable);
                    nodeStore.ContextMenuStrip = ctxmCANVariable;
                    activeCANMsgTreeNode.Nodes.Add(nodeStore);
                }
            }
        }

        private void tsmiRefresh_Click(object sender, EventArgs e)
        {
            RefreshMessageNode();
        }

        #region Variable event handler

        /// <summary>
        /// Stores a reference to the selected variable's CANVariable object; nothing is copied at
        /// this point.
        /// </summary>
        private void tsmiVariableCopy_Click(object sender, EventArgs e)
        {
            CANMessageVariable variable = activeCANVarTreeNode.CANMessageVariable;

            clipBoardVariable = variable.Variable;
        }

        /// <summary>
        /// Adds the clipboard variable to the active single message or segment unless it is already
        /// present. Presence is tested with == against each existing variable, so pasting the same
        /// object twice into one message produces a warning. Other node kinds, and an empty
        /// clipboard, cause no change.
        /// </summary>
        private bool PasteVariable()
        {
            bool pasteDone = false;

            if (clipBoardVariable != null)
            {
                bool variableExists = false;

                if (activeCANMsgTreeNode is SingleMessageTreeNode)
                {
                    CANMessageSingle message = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage;

                    // verify if variable already exists
                    foreach (CANMessageVariable variable in message.MessageVariables)
                    {
                        CANMessageVariable thisVariable = variable;
                        if (thisVariable.Variable == clipBoardVariable)
                        {
                            variableExists = true;
                            break;
                        }
                    }

                    if (!variableExists)
                    {
                        Console.WriteLine("Paste");
                        CANMessageVariable variable = new CANMessageVariable(message, clipBoardVariable);
                        AddExistingCANVariable(variable);
                    }
                    else
                    {
                        // paste notify variable already existss
                        InfoController.Instance.NewWarningOccured(new WarningMessage("Variable already present in this message!"));
                    }

                } else if (activeCANMsgTreeNode is SegmentTreeNode)
                {
                    CANMessageSegment message = (activeCANMsgTreeNode as SegmentTreeNode).CANMessageSegment;

                    // verify if variable already exists
                    foreach (CANMessageVariable variable in message.MessageVariables)
                    {
                        CANMessageVariable thisVariable = variable;
                        if (thisVariable.Variable == clipBoardVariable)
                        {
                            variableExists = true;
                            break;
                        }
                    }

                    if (!variableExists)
                    {
                        Console.WriteLine("Paste");
                        // For a segment, the new message variable is tied to the segment's multi
                        // message (CANMultiMessage), not to the segment object.
                        CANMessageVariable variable = new CANMessageVariable(message.CANMultiMessage, clipBoardVariable);
                        AddExistingCANVariable(variable);
                    }
                    else
                    {
                        // paste notify variable already existss
                        InfoController.Instance.NewWarningOccured(new WarningMessage("Variable already present in this message!"));
                    }

                }
            }

            return pasteDone;
        }

        private void tsmiMessagePaste_Click(object sender, EventArgs e)
        {
            PasteVariable();
        }

        /// <summary>
        /// Works on the tree's SelectedNode, not on activeCANVarTreeNode. The variable is removed
        /// from the model list that matches the message kind: the single message's list, or the
        /// list of the parent segment node or parameter node. For a string message, or when
        /// VariableMessage is null, no model list is changed.
        /// </summary>
        private void tsmiVariableDelete_Click(object sender, EventArgs e)
        {
            TreeNode node = treeCANMessages.SelectedNode;
            if (node is VariableTreeNode)
            {
                VariableTreeNode varNode = node as VariableTreeNode;
                CANMessageVariable messageVariable = varNode.CANMessageVariable;

                CANMessage message = null;

                // remove static
                if (messageVariable.VariableMessage != null)
                {
                    message = messageVariable.VariableMessage;

                    if (message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.MessageVariables.Remove(messageVariable);
                    } else if (message is CANMessageMulti)
                    {
                        TreeNode parentNode = varNode.Parent;
                        if (parentNode is SegmentTreeNode)
                        {
                            SegmentTreeNode segNode = parentNode as SegmentTreeNode;
                            segNode.CANMessageSegment.MessageVariables.Remove(messageVariable);
                        }
                    }
                    else if (message is CANMessageParam)
                    {
                        TreeNode parentNode = varNode.Parent;
                        if (parentNode is ParamTreeNode)
                        {
                            ParamTreeNode paramNode = parentNode as ParamTreeNode;
                            paramNode.CANTreeParm.MessageVariables.Remove(messageVariable);
                        }
                    } else if (message is CANMessageString)
                    {
                        CANMessageString strMessage = message as CANMessageString;
                    }

                }
                // The tree node is removed in every case, even when no model list was changed
                // above.
                node.Remove();

                ProjectController.Get().SaveRequired = true;
            }
        }

        #endregion

        #region Message event handler

        /// <summary>
        /// Only single messages are deleted: their variables are cleared, the node and its children
        /// leave the tree, and the message leaves the project list.
        /// </summary>
        private void tsmiMessageDelete_Click(object sender, EventArgs e)
        {
            if (activeCANMsgTreeNode is SingleMessageTreeNode)
            {
                CANMessageSingle message = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage;
                message.MessageVariables.Clear();

                activeCANMsgTreeNode.Nodes.Clear();
                activeCANMsgTreeNode.Remove();

                ProjectController.Get().Messages.Remove(message);
                ProjectController.Get().SaveRequired = true;
            }
        }

        #endregion

        /// <summary>
        /// The id is taken with a post-increment: if lastMessageId is 0x100, this message gets
        /// 0x100 and the next one added gets 0x101.
        /// </summary>
        private void btnAddMessage_Click(object sender, EventArgs e)
        {
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = lastMessageId++;

            ProjectController.Get().Messages.Add(message);

            // The constructor receives the variable menu for child nodes, while the message node
            // itself gets the message menu.
            SingleMessageTreeNode node = new SingleMessageTreeNode(message, ctxmCANVariable);
            node.ContextMenuStrip = ctxmCANMessage;
            treeCANMessages.Nodes.Add(node);

            activeCANMsgTreeNode = node;
            treeCANMessages.SelectedNode = node;

            treeCANMessages.Focus();

            ProjectController.Get().SaveRequired = true;
        }

        #region Save event handler

        /// <summary>
        /// Writes the id, name and description from the editor into the active single or multi
        /// message. The id text is parsed as hex, so "1A0" gives 416, while "0x1A0" and empty text
        /// fail and give the default of 4095 (0xFFF). Only the single branch raises lastMessageId:
        /// an id of 0x1A0 makes lastMessageId at least 0x1A1, so a later add does not reuse it.
        /// </summary>
        private void btnSaveMessage_Click(object sender, EventArgs e)
        {
            if (activeCANMsgTreeNode != null)
            {

                if (activeCANMsgTreeNode is SingleMessageTreeNode)
                {
                    CANMessageSingle messageSingle = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage;

                    // set default as extended frame default
                    int canmsgid = 4095;
                    if (!Int32.TryParse(txtCanMessageId.Text, System.Globalization.NumberStyles.HexNumber, new System.Globalization.NumberFormatInfo(), out canmsgid))
                        canmsgid = 4095;

                    if(canmsgid >= lastMessageId)
                    {
                        lastMessageId = canmsgid + 1;
                    }

                    messageSingle.CANMessageId = canmsgid;
                    messageSingle.MessageDescription = txtCanMessageDescription.Text;
                    messageSingle.MessageName = txtCanMessageName.Text;

                } else if (activeCANMsgTreeNode is MultiMessageTreeNode)
                {
                    CANMessageMulti messageMulti = (activeCANMsgTreeNode as MultiMessageTreeNode).CANMessage;

                    // set default as extended frame default
                    int id = 4095;
                    if (!Int32.TryParse(txtCanMessageId.Text, System.Globalization.NumberStyles.HexNumber, new System.Globalization.NumberFormatInfo(), out id))
                        id = 4095;
                    messageMulti.CANMessageId = id;
                    messageMulti.MessageDescription = txtCanMessageDescription.Text;
                    messageMulti.MessageName = txtCanMessageName.Text;

                }
            }

        }

        #endregion

        #region App event handler

        private void tsmiVariableCut_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Segmented/Multiplexed messages event handler

        /// <summary>
        /// Converts the active single message into a segmented one that keeps the CAN id. The old
        /// message is removed from the project list and replaced by a new CANMessageMulti, and its
        /// old tree node is removed. The old message's variables are not carried into the new
        /// message. One segment is created, and an initial CANUInt16 message variable with start
        /// bit 0 is made for the multi message.
        /// </summary>
        private void tsmiMessageSegment_Click(object sender, EventArgs e)
        {
            if(activeCANMsgTreeNode != null)
            {
                if(activeCANMsgTreeNode is SingleMessageTreeNode)
                {
                    CANMessage message = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage;

                    // Add new multiframed message to container
                    CANMessageMulti messageNew = new CANMessageMulti();
                    messageNew.CANMessageId = message.CANMessageId;
                    ProjectController.Get().Messages.Remove(message);
                    ProjectController.Get().Messages.Add(messageNew);

                    // Remove the old tree
                    activeCANMsgTreeNode.Remove();

                    // Add segment

                    // Initial segment
                    CANMessageSegment segmentNew = messageNew.AddSegment();

                    // Initial variable
                    CANVariable varInit = new CANUInt16();
                    varInit.VariableName = "segOne";
                    varInit.VariableDescription = "Brake fluid level indication";

                    CANMessageVariable mvInit = new CANMessageVariable(segmentNew.CANMultiMessage, varInit);
                    mvInit.VariableStartBit = 0;

                    // The new node gets the segment-part menu and the variable menu for its
                    // children, and the segmented message menu for itself.
                    MultiMessageTreeNode segmentedCANTree = new MultiMessageTreeNode(messageNew, ctxmCANMsgSegPart, ctxmCANVariable);
                    segmentedCANTree.ContextMenuStrip = ctxmCANSegMessage;
                    treeCANMessages.Nodes.Add(segmentedCANTree);

                    ProjectController.Get().SaveRequired = true;
                }
            }
        }

        /// <summary>
        /// Adds a segment to the model and then calls ReDraw so the node shows it. This is done
        /// only for a MultiMessageTreeNode; other node kinds just log a line.
        /// </summary>
        protected void AddSegment()
        {
            if(activeCANMsgTreeNode is MultiMessageTreeNode)
            {
                CANMessageMulti muxMessage = (activeCANMsgTreeNode as MultiMessageTreeNode).CANMessage;
                muxMessage.AddSegment();

                (activeCANMsgTreeNode as MultiMessageTreeNode).ReDraw();
                Console.WriteLine("Redraw the tree...");
                ProjectController.Get().SaveRequired = true;
            }
            else
            {
                Console.WriteLine("Cannot add segment to this node.");
            }
        }

        /// <summary>
        /// Works like AddSegment but for a ParamMessageTreeNode: the model gets a new parameter,
        /// and then the node is redrawn.
        /// </summary>
        protected void AddParam()
        {
            if (activeCANMsgTreeNode is ParamMessageTreeNode)
            {
                CANMessageParam paramMessage = (activeCANMsgTreeNode as ParamMessageTreeNode).CANMessage;
                paramMessage.AddParam();

                (activeCANMsgTreeNode as ParamMessageTreeNode).ReDraw();
                Console.WriteLine("Redraw the tree...");
                ProjectController.Get().SaveRequired = true;
            }
            else
            {
                Console.WriteLine("Cannot add segment to this node.");
            }
        }

        /// <summary>
        /// The button and the context-menu item both share AddSegment.
        /// </summary>
        private void btnAddSegment_Click(object sender, EventArgs e)
        {
            AddSegment();
        }

        #endregion

        #region Tree event handler

        /// <summary>
        /// Every selection change in the tree is passed to HandleNodeSelected.
        /// </summary>
        private void treeCANMessages_AfterSelect(object sender, TreeViewEventArgs e)
        {
            HandleNodeSelected(e.Node);
        }

        #endregion

        private void tsmiMultiAddSegment_Click(object sender, EventArgs e)
        {
            AddSegment();
        }

        /// <summary>
        /// Removes the active segment from its parent multi message and redraws the parent node;
        /// the active node's parent is taken as a MultiMessageTreeNode.
        /// </summary>
        private void tsmiMsgSegDelete_Click(object sender, EventArgs e)
        {
            if (activeCANMsgTreeNode is SegmentTreeNode)
            {
                CANMessageSegment message = (activeCANMsgTreeNode as SegmentTreeNode).CANMessageSegment;
                MultiMessageTreeNode parentNode = activeCANMsgTreeNode.Parent as MultiMessageTreeNode;
                CANMessageMulti parentMessage = parentNode.CANMessage;

                parentMessage.RemoveSegment(message);
                parentNode.ReDraw();
            }
        }

        /// <summary>
        /// Pasting onto a segment uses the same PasteVariable; its segment branch applies when the
        /// active node is a SegmentTreeNode.
        /// </summary>
        private void tsmiMsgSegPaste_Click(object sender, EventArgs e)
        {
            PasteVariable();
        }

    }
}
