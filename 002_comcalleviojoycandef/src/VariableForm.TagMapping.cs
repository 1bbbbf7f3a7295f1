/*
 * Provides the CAN message editor's actions for converting messages, mapping CAN variables to tags
 * and sorting. The actions work on the project's shared `Messages` and `Tags` lists from
 * `ProjectController.Get()`. Conversions follow one pattern: they remove the old message object
 * from `Messages` and add its replacement, replace or refresh the tree node that shows it, and
 * usually set `SaveRequired`. Tag mapping gathers the messages behind the top-level tree nodes. It
 * builds one `TagConversionVariable` for each eligible CAN variable, appends these to `Tags`, and
 * rebuilds the tag view. Most menu handlers act on `activeCANMsgTreeNode` or the selected tree
 * node and do nothing when it is of another node type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using com.callevio.joy.gui;
using com.callevio.joy.project;
using com.callevio.joy.can;
using Joy.TagDefinition.Client;
using com.callevio.joy.tag;
using WeifenLuo.WinFormsUI.Docking;

using log4net;
using DorbeDex.can;
using DorbeDex.gui;

namespace com.callevio.joy.candef {
    public partial class VariableForm : DockContent {

        /// <summary>
        /// Builds a modal prompt at run time and returns the button the user pressed. `value` is
        /// overwritten with the text box content even when the user cancels, so callers must check
        /// the returned result before trusting it.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value) {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;
            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            // Positions are in client pixels: the prompt sits at the top, the text box under it
            // and OK/Cancel at the bottom right of the 396x107 client area set below.
            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // Runs after the controls are added so the auto-sized label has its real width. A
            // label ending at x=450 gives a width of 460, while a short label ending at x=150
            // keeps the minimum of 300.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Enter triggers OK and Escape triggers Cancel, and each closes the dialog through the
            // button's DialogResult.
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            return dialogResult;
        }

        /// <summary>
        /// Replaces the message of the selected single-message node with a string message of a
        /// user-chosen byte length. The CAN ID and GUID are kept, but all of the message's previous
        /// variables are dropped.
        /// </summary>
        private void AddNewCANString() {
            if (this.treeCANMessages.SelectedNode != null) {
                if (this.treeCANMessages.SelectedNode is SingleMessageTreeNode) {

                    SingleMessageTreeNode singlemsgnode = this.treeCANMessages.SelectedNode as SingleMessageTreeNode;

                    if (MessageBox.Show("This will remove all other variables in the message. Continue?", "String", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                        // prompt for string length
                        bool stringlenset = false;
                        // The value starts at 16 and the loop runs until the text parses as an
                        // Int32. Any integer, including 0 or a negative one, ends the loop, while
                        // text like "abc" shows an error and asks again.
                        int stringlen = 16;
                        string stringlen_str;
                        while (!stringlenset) {
                            // The prompt is reset to "16" on every round, so rejected text is not
                            // shown again.
                            stringlen_str = "16";
                            if (InputBox("String size", "String size in bytes:", ref stringlen_str) == DialogResult.OK) {
                                if (!Int32.TryParse(stringlen_str, out stringlen)) {
                                    MessageBox.Show("Please enter a valid numeric value.");
                                } else stringlenset = true;
                            } else {
                                // Cancel leaves the message and the project list untouched,
                                // because nothing has been changed yet at this point.
                                return;
                            }
                        }

                        // remove all current CAN variables
                        singlemsgnode.CANMessage.MessageVariables.Clear();
                        // The old message object leaves the project list before the node is
                        // pointed at its replacement, so the list never holds both objects.
                        ProjectController.Get().Messages.Remove(singlemsgnode.CANMessage);

                        CANVariable vartype = CANVariable.GetFixedVariableForType(CANVariableType.STRING);
                        CANMessageVariable newVariable = new CANMessageVariable(singlemsgnode.CANMessage,vartype);

                        // create new message and copy ID and guid
                        int msgid = singlemsgnode.CANMessage.CANMessageId;
                        // ID and GUID are read before the assignment below, because afterwards
                        // `singlemsgnode.CANMessage` refers to the new string message.
                        Guid guid = singlemsgnode.CANMessage.MessageGuid;
                        CANString canstr = new CANString(stringlen);
                        singlemsgnode.CANMessage = new CANMessageString(canstr);
                        singlemsgnode.CANMessage.CANMessageId = msgid;
                        singlemsgnode.CANMessage.MessageGuid = guid;

                        // The replacement is registered in the project and the node is redrawn
                        // from it. This step is needed because the node now holds a different
                        // object than the one that was removed.
                        ProjectController.Get().Messages.Add(singlemsgnode.CANMessage);
                        RefreshMessageNode(singlemsgnode.CANMessage);
                    }
                }
            }
        }

        private void tsmiAddString_Click(object sender, EventArgs e) {
            this.AddNewCANString();
        }

        /// <summary>
        /// Any edit in this property grid marks the project as needing a save.
        /// </summary>
        private void propAll_PropertyValueChanged(object s, PropertyValueChangedEventArgs e) {
            ProjectController.Get().SaveRequired = true;
        }

        private void propTagVariable_PropertyValueChanged(object s, PropertyValueChangedEventArgs e) {
            ProjectController.Get().SaveRequired = true;
        }

        /// <summary>
        /// Disables the "change tag to" entry when several tag rows are selected, because that
        /// action applies to one tag.
        /// </summary>
        private void ctxTagList_Opened(object sender, EventArgs e) {
            // determine whether we need to enable the context menu
            if(listTagVariable.SelectedItems.Count > 1) {
                ctxChangeTagTo.Enabled=false;
            }
        }

        /// <summary>
        /// Creates a tag for one CAN variable or returns null. The tag name is the prefix, a dot
        /// and the variable name; for example prefix "bms" and variable "voltage" give
        /// "bms.voltage", and an empty prefix gives just "voltage". It requires `Tags` to be
        /// non-null, which `MapCANVariableToTag` ensures.
        /// </summary>
        private TagConversionVariable GetTagConversionVariable(CANVariable canvar, string msgprefix) {

            TagConversionVariable returnval = null;

            String tagvarname = (String.IsNullOrEmpty(msgprefix) ? "" : msgprefix + ".") + canvar.VariableName;

            bool addTag = true;
            // don't add tag if defined
            // or it's a segment variable
            if (canvar == CANSegment.Segment || canvar.VariableName.ToLower() == "segment" || canvar.VariableName.ToLower() == "parameter header") {
                addTag = false;
            }
            // Duplicates are found by an exact, case-sensitive name match. Tags added earlier in
            // the same mapping run are already in the list, so a repeated full name yields only
            // one tag.
            foreach (TagConversionVariable tcv in ProjectController.Get().Tags) {
                if (tcv.TagVariableName == tagvarname) {
                    addTag = false;
                    break;
                }
            }

            if (addTag) {

                // add new tag
                if (CANVariableType.TAG_VARIABLE_TYPE_MAPPING.ContainsKey(canvar.VariableType)) {
                    // Types listed in the mapping table get their tag class from the type-based
                    // factory.
                    TagVariableType mappedType = CANVariableType.TAG_VARIABLE_TYPE_MAPPING[canvar.VariableType];
                    returnval = GetTagConverionVariableForType(mappedType);
                } else if (canvar.VariableType == CANVariableType.FRAGUINT32) {
                    // A fragmented uint gets the narrowest unsigned tag that holds its bit size. A
                    // size of 5 gives Uint8, 12 gives Uint16 and 20 gives Uint32, while 40 falls
                    // through and yields no tag.
                    if (canvar.VariableSize <= 8) {
                        returnval = new TagConverstionUint8();
                    } else if (canvar.VariableSize > 8 && canvar.VariableSize <= 16) {
                        returnval = new TagConverstionUint16();
                    } else if (canvar.VariableSize > 16 && canvar.VariableSize <= 32) {
                        returnval = new TagConverstionUint32();
                    }
                }

                // returnval is still null when the type is neither mapped nor a fragmented uint,
                // or when a fragmented uint is wider than 32: such a variable gets no tag.
                if (returnval == null)
                    return null;
                returnval.TagVariableName = tagvarname;
                // The prefix is stored on its own as well as being part of the full tag name.
                returnval.TagPrefix = msgprefix;

                returnval.DisplayUnit = canvar.DisplayUnit;

                // Scaling is copied only for tag classes that support it; other tag classes keep
                // their own defaults.
                if (returnval is ScalableTagConversionVariable) {
                    ScalableTagConversionVariable canvar2 = returnval as ScalableTagConversionVariable;
                    canvar2.ConversionFactor = canvar.ConversionFactor;
                    canvar2.ConversionOffset = canvar.ConversionOffset;
                }

                // Assumes a variable mapped to LOOKUPUINT16 is a `CANLookUpUInt16` and that its
                // tag is a `TagConversionLookup`, so that the table can be shared.
                if (returnval.TagVariableType == TagVariableType.LOOKUPUINT16) {
                    (returnval as TagConversionLookup).LookupTable = (canvar as CANLookUpUInt16).LookupTable;
                }

                // The script refers to the bare variable name in braces, for example "{voltage}",
                // not to the prefixed tag name. The variable is then registered as the source the
                // script depends on.
                returnval.ConversionScript = "{"+canvar.VariableName+"}";

                returnval.AddDependentVariable(canvar);
            }

            return returnval;
        }

        /// <summary>
        /// Walks single, multi-segment and param messages and adds a tag for every variable that
        /// yields one. A message of any other type adds nothing. It also creates the `Tags` list
        /// when it is missing and finally rebuilds the tag view from the whole list.
        /// </summary>
        private void MapCANVariableToTag(List<CANMessage> msgs) {

            // ensure Tags is initlaized
            if (ProjectController.Get().Tags == null)
                ProjectController.Get().Tags = new List<TagConversionVariable>();

            // Tags are appended in message order and then variable order. Existing tags are kept,
            // so running this again adds only names that are still missing.
            foreach (CANMessage msg in msgs) {
                if (msg is CANMessageSingle) {
                    CANMessageSingle cansinglemsg = msg as CANMessageSingle;
                    foreach (CANMessageVariable cmv in cansinglemsg.MessageVariables) {

                        CANMessageVariable msgvar = cmv;
                        TagConversionVariable tagvar = GetTagConversionVariable(msgvar.Variable, msg.Prefix);
                        if (tagvar != null)
                            ProjectController.Get().Tags.Add(tagvar);
                    }
                } else if (msg is CANMessageMulti) {
                    CANMessageMulti canmultimsg = msg as CANMessageMulti;
                    foreach (CANMessageSegment cms in canmultimsg.MessageSegments) {
                        foreach (CANMessageVariable cmv in cms.MessageVariables) {

                            CANMessageVariable msgvar = cmv;

                            // don't add segment variable or CAN segment itself
                            if (msgvar.Variable.VariableName == "segment" || msgvar.Variable == CANSegment.Segment) {
                                continue;
                            }

                            TagConversionVariable tagvar = GetTagConversionVariable(msgvar.Variable, msg.Prefix);
                            if (tagvar != null)
                                ProjectController.Get().Tags.Add(tagvar);
                        }
                    }
                } else if (msg is CANMessageParam) {
                    CANMessageParam canparammsg = msg as CANMessageParam;
                    // For param messages every variable in every param is offered, and all of them
                    // use the prefix of the containing message.
                    foreach (CANParam msgSegment in canparammsg.MessageParams) {
                        foreach (CANMessageVariable cmv in msgSegment.MessageVariables) {

                            CANMessageVariable msgvar = cmv;
                            TagConversionVariable tagvar = GetTagConversionVariable(msgvar.Variable, msg.Prefix);
                            if (tagvar != null)
                                ProjectController.Get().Tags.Add(tagvar);
                        }
                    }
                }
            }

            // init tag list 
            InitTagView(ProjectController.Get().Tags);

        }

        /// <summary>
        /// Only top-level nodes of the three supported message kinds are collected. Event and WiFi
        /// log nodes contribute nothing, and the list follows the tree order.
        /// </summary>
        private void btnMapAllCANVariables_Click(object sender, EventArgs e) {
            List<CANMessage> canmsgs = new List<CANMessage>();

            foreach (TreeNode n in treeCANMessages.Nodes) {
                if (n is MultiMessageTreeNode) {
                    MultiMessageTreeNode m = n as MultiMessageTreeNode;
                    canmsgs.Add(m.CANMessage);
                } else if (n is SingleMessageTreeNode) {
                    SingleMessageTreeNode m = n as SingleMessageTreeNode;
                    canmsgs.Add(m.CANMessage);
                } else if (n is ParamMessageTreeNode) {
                    ParamMessageTreeNode m = n as ParamMessageTreeNode;
                    canmsgs.Add(m.CANMessage);
                }
            }

            MapCANVariableToTag(canmsgs);
        }

        /// <summary>
        /// Sorts the shared tag list in place and redisplays it, so later operations see the sorted
        /// order. When `Tags` is null nothing happens.
        /// </summary>
        private void SortTagByName() {
            if (ProjectController.Get().Tags != null) {
                ProjectController.Get().Tags.Sort(new SortTagByNameComparer());
                InitTagView(ProjectController.Get().Tags);
            }
        }

        private void tsmiTagListSortByName_Click(object sender, EventArgs e) {
            this.SortTagByName();
        }

        /// <summary>
        /// Uses `String.CompareTo`, which compares with the current culture rather than ordinally.
        /// </summary>
        private class SortTagByNameComparer : IComparer<TagConversionVariable> {
            public int Compare(TagConversionVariable x, TagConversionVariable y) {
                return x.TagVariableName.CompareTo(y.TagVariableName);
            }
        }

        /// <summary>
        /// Orders variables by ascending start bit. Variables with equal start bits compare as
        /// equal, and `List.Sort` may reorder them.
        /// </summary>
        private class SortMessageVariables : IComparer<CANMessageVariable> {
            public int Compare(CANMessageVariable x, CANMessageVariable y) {
                if (x.VariableStartBit == y.VariableStartBit)
                    return 0;
                else if (x.VariableStartBit < y.VariableStartBit)
                    return -1;
                else if (x.VariableStartBit > y.VariableStartBit)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Orders variables by their CAN variable name, using a culture-sensitive comparison.
        /// </summary>
        private class SortMessageVariablesByName : IComparer<CANMessageVariable> {
            public int Compare(CANMessageVariable x, CANMessageVariable y) {
                return x.Variable.VariableName.CompareTo(y.Variable.VariableName);
            }
        }

        /// <summary>
        /// Converts the active single message into a param message. Only the ID, name, prefix and
        /// description are copied, so the old variables are dropped. The new message gets one param
        /// holding a UInt16 variable "segOne" at start bit 0, and its node is appended at the end
        /// of the tree rather than at the old position.
        /// </summary>
        private void paramToolStripMenuItem_Click(object sender, EventArgs e) {
            if (activeCANMsgTreeNode != null) {
                if (activeCANMsgTreeNode is SingleMessageTreeNode) {
                    CANMessage singleMsg = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage;
                    CANMessageParam cmparam = new CANMessageParam();
                    cmparam.CANMessageId = singleMsg.CANMessageId;
                    cmparam.MessageName = singleMsg.MessageName;
                    cmparam.Prefix = singleMsg.Prefix;
                    cmparam.MessageDescription = singleMsg.MessageDescription;

                    // The new message replaces the old one in the project list before the tree is
                    // rebuilt, so the list and the tree stay in step.
                    ProjectController.Get().Messages.Remove(singleMsg);
                    ProjectController.Get().Messages.Add(cmparam);

                    activeCANMsgTreeNode.Remove();
                    CANParam param = cmparam.AddParam();

                    CANVariable fiCanVar = new CANUInt16();
                    fiCanVar.VariableName = "segOne";
                    fiCanVar.VariableDescription = "Brake fluid level indication";
                    CANMessageVariable cmvar = new CANMessageVariable(param.CANParamMessage, fiCanVar);
                    cmvar.VariableStartBit = 0;

                    // The node receives the context menus for its param parts and variables, and
                    // its own menu is set separately.
                    ParamMessageTreeNode pmtn = new ParamMessageTreeNode(cmparam, ctxmCANMsgParamPart, ctxmCANVariable);
                    pmtn.ContextMenuStrip = ctxmCANParamMessage;
                    treeCANMessages.Nodes.Add(pmtn);

                    ProjectController.Get().SaveRequired = true;
                }
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e) {

        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e) {
            this.AddParam();
        }

        private void toolStripMenuItem11_Click(object sender, EventArgs e) {
            this.AddNewCANVariable(CANVariableType.UINT32);
        }

        private void date32ToolStripMenuItem_Click(object sender, EventArgs e) {
            this.AddNewCANVariable(CANVariableType.PARAMDATE);
        }

        private void time32ToolStripMenuItem_Click(object sender, EventArgs e) {
            this.AddNewCANVariable(CANVariableType.PARAMTIME);
        }   

        /// <summary>
        /// Deletes the active param message from the project and the tree. `activeCANMsgTreeNode`
        /// is cleared so that later handlers do not act on the detached node.
        /// </summary>
        private void toolStripMenuItem4_Click(object sender, EventArgs e) {
            if (activeCANMsgTreeNode is ParamMessageTreeNode) {
                ParamMessageTreeNode parammsgnode = activeCANMsgTreeNode as ParamMessageTreeNode;
                ProjectController.Get().Messages.Remove(parammsgnode.CANMessage);
                parammsgnode.Remove();
                activeCANMsgTreeNode = null;
            }
        }

        /// <summary>
        /// Removes the selected param from its parent param message and redraws the parent. It
        /// assumes a param node always sits directly under a param message node.
        /// </summary>
        private void toolStripMenuItem17_Click(object sender, EventArgs e) {
            if (activeCANMsgTreeNode is ParamTreeNode) {
                CANParam canparam = (activeCANMsgTreeNode as ParamTreeNode).CANTreeParm;
                ParamMessageTreeNode parammsgnode = activeCANMsgTreeNode.Parent as ParamMessageTreeNode;
                CANMessageParam param = parammsgnode.CANMessage;
                param.RemoveSegment(canparam);                              
                parammsgnode.ReDraw();
            }
        }

        private void toolStripMenuItem14_Click(object sender, EventArgs e) {
            this.AddNewCANVariable(CANVariableType.UINT32);
        }

        private void fragmentedUIntToolStripMenuItem_Click(object sender, EventArgs e) {
            this.AddNewCANVariable(CANVariableType.FRAGUINT32);
        }

        /// <summary>
        /// Converts the active single message into an event message by the same copy-and-replace
        /// steps as the param conversion. Only the ID, name, prefix and description carry over.
        /// </summary>
        private void mnuEventMessageConvertTo_Click(object sender, EventArgs e) {
            if (activeCANMsgTreeNode != null) {
                if (activeCANMsgTreeNode is SingleMessageTreeNode) {
                    CANMessage cansinglemsg = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage;

                    CANMessageEvent cms = CANMessageEvent.Create();
                    cms.CANMessageId = cansinglemsg.CANMessageId;
                    cms.MessageName = cansinglemsg.MessageName;
                    cms.Prefix = cansinglemsg.Prefix;
                    cms.MessageDescription = cansinglemsg.MessageDescription;

                    ProjectController.Get().Messages.Remove(cansinglemsg);
                    ProjectController.Get().Messages.Add(cms);

                    activeCANMsgTreeNode.Remove();
                    EventMessageTreeNode emtn = new EventMessageTreeNode(cms);
                    // Event nodes use `ctxCANEvtMsg`, whose delete entry is handled by
                    // `ctmDeleteEvtMsg_Click`.
                    emtn.ContextMenuStrip = ctxCANEvtMsg;
                    treeCANMessages.Nodes.Add(emtn);

                    ProjectController.Get().SaveRequired = true;
                }
            }
        }

        /// <summary>
        /// Shared delete for event and WiFi log nodes, which use the same context menu. In each
        /// case the variables and child nodes are cleared before the node and the message are
        /// removed, and then the project is marked for saving.
        /// </summary>
        private void ctmDeleteEvtMsg_Click(object sender, EventArgs e) {
            if(activeCANMsgTreeNode is EventMessageTreeNode) {
                CANMessageEvent cmse = (activeCANMsgTreeNode as EventMessageTreeNode).CANMessage;
                cmse.MessageVariables.Clear();
                activeCANMsgTreeNode.Nodes.Clear();
                activeCANMsgTreeNode.Remove();

                ProjectController.Get().Messages.Remove(cmse);
                ProjectController.Get().SaveRequired = true;

            }else if(activeCANMsgTreeNode is WiFiLogMessageTreeNode) {
                CANMessageWifiLog cmswf = (activeCANMsgTreeNode as WiFiLogMessageTreeNode).CANMessage;
                cmswf.MessageVariables.Clear();
                activeCANMsgTreeNode.Nodes.Clear();
                activeCANMsgTreeNode.Remove();

                ProjectController.Get().Messages.Remove(cmswf);
                ProjectController.Get().SaveRequired = true;
            }
        }

        /// <summary>
        /// Converts the active single message into a WiFi log message with the same copied fields.
        /// It reuses the event-message context menu, so the shared delete handler above handles it.
        /// </summary>
        private void mnuWifiLoggingEvent_Click(object sender, EventArgs e) {
            if (activeCANMsgTreeNode != null) {
                if (activeCANMsgTreeNode is SingleMessageTreeNode) {
                    CANMessage cansinglemsg = (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage;

                    CANMessageWifiLog cms = CANMessageWifiLog.Create();
                    cms.CANMessageId = cansinglemsg.CANMessageId;
                    cms.MessageName = cansinglemsg.MessageName;
                    cms.Prefix = cansinglemsg.Prefix;
                    cms.MessageDescription = cansinglemsg.MessageDescription;

                    ProjectController.Get().Messages.Remove(cansinglemsg);
                    ProjectController.Get().Messages.Add(cms);

                    activeCANMsgTreeNode.Remove();
                    WiFiLogMessageTreeNode emtn = new WiFiLogMessageTreeNode(cms);
                    emtn.ContextMenuStrip = ctxCANEvtMsg;
                    treeCANMessages.Nodes.Add(emtn);

                    ProjectController.Get().SaveRequired = true;
                }
            }
        }
    }
}
