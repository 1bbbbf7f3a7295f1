/*
 * A dockable editor for CAN message definitions that keeps a tree of the project's messages in
 * step with the shared ProjectController and lets the user add variables to them. Controller
 * events (project switch, version switch, message change, list cleared) rebuild or refresh the
 * tree, and are marshalled to the UI thread when raised elsewhere. Clicking a node fills the
 * editor fields and property grid, stores the node as the active target and swaps the add buttons.
 * The add actions then pack the new variable into the first free bit range of the 64-bit payload
 * held by the active target. They do nothing useful until a selection has set that target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DorbeDex.can;
using DorbeDex.gui;
using com.callevio.joy.can;
using com.callevio.joy.gui;
using log4net;
using WeifenLuo.WinFormsUI.Docking;

namespace com.callevio.joy.candef
{
    public partial class VariableForm : DockContent
    {
        private bool dataValid = false;
        private bool commentsEnabled = false;
        private CANVariable clipBoardVariable = null;
        private int lastMessageId = 0;
        /// <summary>
        /// Target of every add-variable action: a single, multi, param, segment, param-part, event
        /// or WiFi-log node. Only HandleNodeSelected sets it. Selecting a variable node leaves it
        /// unchanged, so additions still go to the container picked last.
        /// </summary>
        private TreeNode activeCANMsgTreeNode = null;
        /// <summary>
        /// Variable node last shown in the editor. It is set on selection and after a new variable
        /// is created, and kept apart from activeCANMsgTreeNode so that selecting a variable does
        /// not move the add target.
        /// </summary>
        private VariableTreeNode activeCANVarTreeNode = null;


        public VariableForm()
        {
            // The controller is initialized before any handlers are attached and before its
            // Messages list is read to fill the tree at the end of the constructor.
            project.ProjectController.Get().Initialize();
            
            InitializeComponent();
            // These subscriptions drive all later tree rebuilds; the handlers may run on non-UI
            // threads, which is why each one checks InvokeRequired.
            project.ProjectController.Get().MachineActiveVersionChange += CANEditorForm_MachineActiveVersionChange;
            project.ProjectController.Get().ActiveProjectChange += CANEditorForm_ActiveProjectChange;
            project.ProjectController.Get().MessageChange += CANEditorForm_MessageChange;
            project.ProjectController.Get().MessageVariableChange += CANEditorForm_MessageVariableChange;
            project.ProjectController.Get().MessageListCleared += VariableForm_MessageListCleared;

            comboVariableSize.Items.Clear();
            // The size combo offers only the types in CANVariableType.VERSION_1, so a variable of
            // any other type cannot be selected in it.
            foreach (CANVariableType varType in CANVariableType.VERSION_1)
            {
                comboVariableSize.Items.Add(varType);
            }

            // 0..63 matches the bit positions of an 8-byte CAN payload; assigning a start bit
            // outside this range makes NumericUpDown throw ArgumentOutOfRangeException.
            stepVariableStartBit.Minimum = 0;
            stepVariableStartBit.Maximum = 63;

            txtTagVariableScript.LostFocus += new EventHandler(txtTagVariableScript_LostFocus);

            this.InitTreeView(com.callevio.joy.project.ProjectController.Get().Messages);
        }

        private void VariableForm_MessageListCleared(List<CANMessage> activemessages)
        {
            // The tree may only be touched on the thread that created it; BeginInvoke queues the
            // clear without blocking the raising thread. The message list argument is not needed
            // because the whole tree is emptied.
            if (this.InvokeRequired)
                this.BeginInvoke(new Action(() =>
                {
                    this.treeCANMessages.Nodes.Clear();
                }));
            else
                this.treeCANMessages.Nodes.Clear();
        }

        void CANEditorForm_MessageVariableChange(CANMessageVariable variable)
        {
            // Only logs the change; the tree is not refreshed for variable-level changes.
            Console.WriteLine("Variable changed type to fixed type: {0}", variable.Variable.VariableType);
        }

        void CANEditorForm_MessageChange(CANMessage msg)
        {
            Console.WriteLine("Message changed to {0}", msg.CANMessageId);
            // RefreshMessageNode updates the node of the changed message; as with the other
            // handlers, it is queued onto the UI thread when needed.
            if (this.InvokeRequired)
                this.BeginInvoke(new Action(() => { RefreshMessageNode(msg); }));
            else
                this.RefreshMessageNode(msg);
        }

        protected void UpdateMessageAndTags(List<CANMessage> messages, List<tag.TagConversionVariable> tags)
        {
            // The controller's lists are replaced before the views are rebuilt, because both Init
            // calls read them back from the controller rather than from the arguments.
            project.ProjectController.Get().Messages = messages;
            project.ProjectController.Get().Tags = tags;
            foreach (tag.TagConversionVariable tagVar in tags)
            {
                // Removing first means each tag holds at most one subscription to this handler,
                // even when the same tag list is applied again after a version switch; removing a
                // handler that was never added is a no-op.
                tagVar.TagNameChanged -= new tag.TagConversionVariable_Handler(TagVariableName_Changed);
                tagVar.TagNameChanged += new tag.TagConversionVariable_Handler(TagVariableName_Changed);
            }
            // Only the view rebuild needs the UI thread; the controller update and tag
            // subscriptions above run on the caller's thread.
            if (this.InvokeRequired)
                this.BeginInvoke(new Action(() => {
                    this.InitTreeView(com.callevio.joy.project.ProjectController.Get().Messages);
                    this.InitTagView(com.callevio.joy.project.ProjectController.Get().Tags); 
                }));
            else
            {
                this.InitTreeView(com.callevio.joy.project.ProjectController.Get().Messages);
                this.InitTagView(com.callevio.joy.project.ProjectController.Get().Tags); 
            }
        }

        void CANEditorForm_ActiveProjectChange(project.JoyProject activeProject)
        {
            // Always loads the first machine version of the new project; an empty
            // MachineVersioning list would make the index throw.
            UpdateMessageAndTags(activeProject.MachineVersioning[0].Messages, activeProject.MachineVersioning[0].ConversionTags);
        }

        void CANEditorForm_MachineActiveVersionChange(project.VersionedMessage vMsg)
        {
            // A version switch goes through the same path as a project switch, using that
            // version's messages and conversion tags.
            UpdateMessageAndTags(vMsg.Messages, vMsg.ConversionTags);
        }

        private void InitTreeView(List<CANMessage> messages)
        {
            // The tree is emptied first, so a rebuild never leaves nodes of the previous project
            // or version behind.
            treeCANMessages.Nodes.Clear();
            foreach (CANMessage msg in messages)
            {
                // The first matching type test wins, so a message that passes several 'is' checks
                // gets the node and menu of the earliest branch. Messages of none of these types
                // get no node at all.
                if (msg is CANMessageString)
                {
                    SingleMessageTreeNode sltn = new SingleMessageTreeNode(msg as CANMessageString, this.ctxmCANVariable);
                    sltn.ContextMenuStrip = ctxmCANMessage;
                    treeCANMessages.Nodes.Add(sltn);
                }
                else if (msg is DorbeDex.can.CANMessageEvent)
                {
                    EventMessageTreeNode sltn = new EventMessageTreeNode(msg as CANMessageEvent);
                    // Event and WiFi-log nodes share ctxCANEvtMsg and get no variable menu, since
                    // they are built without one.
                    sltn.ContextMenuStrip = ctxCANEvtMsg;
                    treeCANMessages.Nodes.Add(sltn);
                }
                else if (msg is CANMessageWifiLog)
                {
                    WiFiLogMessageTreeNode sltn = new WiFiLogMessageTreeNode(msg as CANMessageWifiLog);
                    sltn.ContextMenuStrip = ctxCANEvtMsg;
                    treeCANMessages.Nodes.Add(sltn);
                }
                else if (msg is CANMessageSingle)
                {
                    SingleMessageTreeNode sltn = new SingleMessageTreeNode(msg as CANMessageSingle, this.ctxmCANVariable);
                    sltn.ContextMenuStrip = ctxmCANMessage;
                    treeCANMessages.Nodes.Add(sltn);
                }               
                else if (msg is CANMessageMulti)
                {
                    // Multi and param nodes also receive the menu for their parts (segments or
                    // params) and the variable menu, so their child nodes can get their own menus.
                    MultiMessageTreeNode sltn = new MultiMessageTreeNode(msg as CANMessageMulti, this.ctxmCANMsgSegPart, this.ctxmCANVariable);
                    sltn.ContextMenuStrip = ctxmCANSegMessage;
                    treeCANMessages.Nodes.Add(sltn);
                }
                else if (msg is CANMessageParam)
                {
                    ParamMessageTreeNode sltn = new ParamMessageTreeNode(msg as CANMessageParam, this.ctxmCANMsgParamPart, this.ctxmCANVariable);
                    sltn.ContextMenuStrip = ctxmCANParamMessage;
                    treeCANMessages.Nodes.Add(sltn);
                }
                
            }

        }

        private void initVersionList()
        {

        }

        private void updateTreeView()
        {
            // Unlike InitTreeView, this does not clear the tree first, handles only
            // CANMessageSingle, and attaches no message context menu to the nodes it adds.
            foreach (CANMessage msg in project.ProjectController.Get().Messages)
            {
                if (msg is CANMessageSingle)
                {
                    treeCANMessages.Nodes.Add(new SingleMessageTreeNode(msg as CANMessageSingle, this.ctxmCANVariable));
                }
            }
        }

        private void comboVariableSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as-cast gives null if the selected item is not a CANVariableType, which falls
            // through to the hiding branch.
            CANVariableType variableType = comboVariableSize.SelectedItem as CANVariableType;
            //Size - Other
            if (variableType == CANVariableType.OTHER || variableType == CANVariableType.FRAGUINT32)
            {
                txtVariableOtherSize.Visible = true;
                lblVariableOtherSize.Visible = true;
                lblVariableOtherSize.Text = "Size (bits)";
                this.Invalidate();
            }
            else if (variableType == CANVariableType.STRING)
            {
                txtVariableOtherSize.Visible = true;
                lblVariableOtherSize.Visible = true;
                lblVariableOtherSize.Text = "Length (bytes)";
                this.Invalidate();
            }
            else
            {
                // Repaints only when something was visible, avoiding a redraw on every change
                // between fixed-size types.
                if (txtVariableOtherSize.Visible || lblVariableOtherSize.Visible)
                {
                    txtVariableOtherSize.Visible = false;
                    lblVariableOtherSize.Visible = false;
                    this.Invalidate();
                }
            }
        }

        private void updateActiveVariable(CANMessageVariable messageVar)
        {
            txtVariableDescription.Text = messageVar.Variable.VariableDescription;

            txtVariableName.Text = messageVar.Variable.VariableName;

            // Assigning Value throws if the stored start bit lies outside the 0..63 range set in
            // the constructor.
            stepVariableStartBit.Value = messageVar.VariableStartBit;

            txtVariableScaling.Text = String.Format("{0:f}", messageVar.Variable.ConversionFactor.ToString());

            txtVariableOffset.Text = messageVar.Variable.ConversionOffset.ToString();

            txtVariableUnit.Text = messageVar.Variable.DisplayUnit;

            // Setting SelectedItem raises comboVariableSize_SelectedIndexChanged, which already
            // sets the visibility and label of the size box for the new type.
            comboVariableSize.SelectedItem = messageVar.Variable.VariableType;
            // The size is written into the box only for OTHER and FRAGUINT32, the types whose bit
            // width the user sets freely.
            if (CANVariableType.OTHER == messageVar.Variable.VariableType || CANVariableType.FRAGUINT32 == messageVar.Variable.VariableType)
            {
                txtVariableOtherSize.Visible = true;
                lblVariableOtherSize.Visible = true;
                txtVariableOtherSize.Text = String.Format("{0}", messageVar.Variable.VariableSize);
            }

            // The property grid edits the variable through a CANMessageVariableEdit wrapper, not
            // the variable itself.
            propAll.SelectedObject = new converters.CANMessageVariableEdit(messageVar);
        }

        private void updateActiveMessage(CANMessage msg)
        {
            // For an integer id, X gives uppercase hex without a prefix; an id of 399 is shown as
            // 18F.
            txtCanMessageId.Text = String.Format("{0:X}", msg.CANMessageId);

            txtCanMessageName.Text = msg.MessageName;

            txtCanMessageDescription.Text = msg.MessageDescription;

            // The grid edits the message object directly, so changes in it apply to the message in
            // the project's list.
            propAll.SelectedObject = msg;
        }

        private void EnableVariableAddition()
        {
            // The two add buttons are never shown together: message and segment-level containers
            // take variables, while multi and param messages take parts.
            btnAddSegment.Visible = false;
            btnAddSegment.Enabled = false;
            btnAddCANVariable.Visible = true;
            btnAddCANVariable.Enabled = true;
        }

        private void EnableSegmentAddition()
        {
            btnAddSegment.Visible = true;
            btnAddSegment.Enabled = true;
            btnAddCANVariable.Visible = false;
            btnAddCANVariable.Enabled = false;
        }

        private void HandleNodeSelected(TreeNode node)
        {
            Console.WriteLine("Selected {0}", node.Name);
            // Branch order matters, since the first matching type wins. Each branch that stores a
            // container also decides which add button is offered.
            if (node is SingleMessageTreeNode)
            {
                Console.WriteLine("SingleMessageTreeNode clicked");
                SingleMessageTreeNode sMsgTn = node as SingleMessageTreeNode;
                updateActiveMessage(sMsgTn.CANMessage);
                activeCANMsgTreeNode = sMsgTn;
                EnableVariableAddition();
            }
            else if (node is MultiMessageTreeNode)
            {
                Console.WriteLine("MultiMessageTreeNode clicked");
                MultiMessageTreeNode mMsgTn = node as MultiMessageTreeNode;
                updateActiveMessage(mMsgTn.CANMessage);
                activeCANMsgTreeNode = mMsgTn;
                EnableSegmentAddition();
            }
            else if (node is VariableTreeNode)
            {
                Console.WriteLine("VariableTreeNode clicked");
                VariableTreeNode vrTN = node as VariableTreeNode;
                Console.WriteLine("Click variable ref {0}", vrTN.CANMessageVariable.Variable);
                updateActiveVariable(vrTN.CANMessageVariable);
                activeCANVarTreeNode = vrTN;
                // Expanding after the SelectedObject change in updateActiveVariable makes the grid
                // show the wrapper's nested items.
                propAll.ExpandAllGridItems();
                EnableVariableAddition();
            }
            else if (node is SegmentTreeNode)
            {
                Console.WriteLine("SegmentTreeNode clicked");
                SegmentTreeNode sTreeNode = node as SegmentTreeNode;
                activeCANMsgTreeNode = sTreeNode;
                EnableVariableAddition();
            }
            else if (node is ParamMessageTreeNode)
            {
                (node as ParamMessageTreeNode).ReDraw();
                Console.WriteLine("ParamMessageTreeNode clicked");
                // ReDraw has already run on the clicked message node before it becomes the active
                // target for adding params.
                ParamMessageTreeNode mMsgTn = node as ParamMessageTreeNode;
                updateActiveMessage(mMsgTn.CANMessage);
                activeCANMsgTreeNode = mMsgTn;
                EnableSegmentAddition();

            }
            else if (node is ParamTreeNode)
            {
                (node.Parent as ParamMessageTreeNode).updateitems();
                // The parent cast just before this requires a ParamTreeNode to sit directly under
                // a ParamMessageTreeNode; any other parent gives null and the call throws.
                Console.WriteLine("ParamTreeNode clicked");
                ParamTreeNode sTreeNode = node as ParamTreeNode;
                activeCANMsgTreeNode = sTreeNode;
                this.propAll.ExpandAllGridItems();
                EnableVariableAddition();
            }
            else if (node is EventMessageTreeNode)
            {
                EventMessageTreeNode evtMsg = node as EventMessageTreeNode;
                updateActiveMessage(evtMsg.CANMessage);
                activeCANMsgTreeNode = evtMsg;
            }
            else if (node is WiFiLogMessageTreeNode)
            {
                WiFiLogMessageTreeNode wfMsg = node as WiFiLogMessageTreeNode;
                updateActiveMessage(wfMsg.CANMessage);
                activeCANMsgTreeNode = wfMsg;
            }

            // Raised for every node, including kinds that match none of the branches above, so
            // other views can follow the tree selection.
            project.ProjectController.Get().NotifySelectedTreeNodeChanged(node);
            if (node.Parent == null)
            {
                Console.WriteLine("This is a root node");
            }
            else
            {
                Console.WriteLine("This is a leaf node");
            }
        }

        private void treeCANMessages_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right click does not change a WinForms TreeView selection by itself. Selecting
            // here makes the context menu and the active target refer to the clicked node.
            if (e.Button == MouseButtons.Right)
            {
                treeCANMessages.SelectedNode = e.Node;
            }
            HandleNodeSelected(e.Node);
        }


        /// <summary>
        /// Places a variable using the same gap search as PackMessageVariable and adds its tree
        /// node itself. It accepts any start bit up to 63 without checking that the variable ends
        /// within the payload, and its gap test between neighbours begins at the third sorted
        /// entry, where (i - 1) &gt; 0.
        /// </summary>
        private void CheckMessageValidity(CANMessageVariable canMsgVar, List<CANMessageVariable> variables)
        {
            // Sorting changes the caller's list in place.
            variables.Sort(new SortMessageVariables());
            int highest = 0;
            for (int i = 0; i < variables.Count; i++)
            {
                CANMessageVariable existingVar = variables[i];
                //Squezze in before first?
                if (i == 0)
                {
                    // Fits in front of the first entry only if that entry starts after bit 0 and
                    // the new size is no larger than its start bit.
                    if (existingVar.VariableStartBit > 0)
                    {
                        if (canMsgVar.Variable.VariableSize <= existingVar.VariableStartBit)
                        {
                            Console.WriteLine("Squezz in here...");
                            highest = 0;
                            break;
                        }

                    }

                }
                else if (i > 0)
                {
                    //See if there is an inbetween that is big enough
                    //Between existing1 and existing 2
                    if ((i - 1) > 0)
                    {
                        // The gap is the distance from the end of the previous entry to the start
                        // of this one. The new variable goes at the previous end when it fits.
                        CANMessageVariable prevExistingVar = variables[i - 1];
                        if ((prevExistingVar.VariableStartBit + prevExistingVar.Variable.VariableSize) <= existingVar.VariableStartBit)
                        {
                            if (canMsgVar.Variable.VariableSize <= (existingVar.VariableStartBit - prevExistingVar.VariableStartBit - prevExistingVar.Variable.VariableSize))
                            {
                                highest = prevExistingVar.VariableStartBit + prevExistingVar.Variable.VariableSize;
                                Console.WriteLine("Inbetweener at {0}...", highest);
                                break;
                            }
                        }
                    }
                }


                Console.WriteLine("Variable: {0}, Starts: {1}, Size: {2}, Highest {3}", existingVar.Variable.VariableName, existingVar.VariableStartBit, existingVar.Variable.VariableSize, highest);
                // highest moves forward only when this entry starts at or after the current
                // candidate. An entry that begins inside an earlier span does not move it, even if
                // it ends later.
                if (highest <= existingVar.VariableStartBit)
                {
                    highest = existingVar.VariableStartBit + existingVar.Variable.VariableSize;
                    Console.WriteLine("New variable starts at {0}", highest);
                }

            }

            // A candidate start of 63 or less is accepted and the node is added under the active
            // container; otherwise the user is warned and the list is left unchanged.
            if (highest <= 63)
            {
                canMsgVar.VariableStartBit = highest;
                variables.Add(canMsgVar);
                VariableTreeNode vTreeNode = new VariableTreeNode(canMsgVar);
                vTreeNode.ContextMenuStrip = this.ctxmCANVariable;
                this.activeCANMsgTreeNode.Nodes.Add(vTreeNode);
            }
            else
            {
                InfoController.Instance.NewWarningOccured(new WarningMessage("This CAN specification does not allow for anymore variables", (CANMessage)null, (CANVariable)null));
            }
        }

        /// <summary>
        /// Finds the lowest free start bit for canMsgVar in a list ordered by SortMessageVariables,
        /// and returns whether the variable was placed. Example: with entries at 0 (8 bits) and 16
        /// (16 bits), an 8-bit variable fills the 8-bit gap and starts at 8. A 16-bit one skips
        /// that gap and starts at 32, ending at 48, which is within 64.
        /// </summary>
        private bool PackMessageVariable(List<CANMessageVariable> variables, CANMessageVariable canMsgVar)
        {
            // The search below relies on the sorted order. The sort is done in place, so the
            // message or segment keeps its variables in that order afterwards.
            variables.Sort(new SortMessageVariables());
            bool ret = false;
            // For an empty list the loop does not run, and the variable goes at bit 0 if its size
            // is 64 or less.
            int highest = 0;
            for (int i = 0; i < variables.Count; i++)
            {
                CANMessageVariable existingVar = variables[i];
                //Squezze in before first?
                if (i == 0)
                {
                    // Bit 0 is free in front of the first entry; a variable whose size does not
                    // exceed that entry's start bit is placed at 0.
                    if (existingVar.VariableStartBit > 0)
                    {
                        if (canMsgVar.Variable.VariableSize <= existingVar.VariableStartBit)
                        {
                            Console.WriteLine("Squezz in here...");
                            highest = 0;
                            break;
                        }

                    }

                }
                else if (i > 0)
                {
                    //See if there is an inbetween that is big enough
                    //Between existing1 and existing 2
                    if ((i - 1) >= 0)
                    {
                        CANMessageVariable prevExistingVar = variables[i - 1];
                        // The previous entry ends at or before this one starts, so the bits
                        // between them are free.
                        if ((prevExistingVar.VariableStartBit + prevExistingVar.Variable.VariableSize) <= existingVar.VariableStartBit)
                        {
                            // Example: previous entry at 0 with 8 bits and this one at 16 leave 16
                            // - 0 - 8 = 8 free bits, enough for a variable of up to 8 bits.
                            if (canMsgVar.Variable.VariableSize <= (existingVar.VariableStartBit - prevExistingVar.VariableStartBit - prevExistingVar.Variable.VariableSize))
                            {
                                highest = prevExistingVar.VariableStartBit + prevExistingVar.Variable.VariableSize;
                                Console.WriteLine("Inbetweener at {0}...", highest);
                                break;
                            }
                        }
                    }
                }


                Console.WriteLine("Variable: {0}, Starts: {1}, Size: {2}, Highest {3}", existingVar.Variable.VariableName, existingVar.VariableStartBit, existingVar.Variable.VariableSize, highest);
                // Without a usable gap, the candidate becomes the end of the latest entry, so
                // after the loop it sits after the last entry reached in order.
                if (highest <= existingVar.VariableStartBit)
                {
                    highest = existingVar.VariableStartBit + existingVar.Variable.VariableSize;
                    Console.WriteLine("New variable starts at {0}", highest);
                }

            }

            // The variable must end within the 64 bits of the payload. On success it is appended to
            // the caller's list, and that list is the message's or segment's own.
            if (highest + canMsgVar.Variable.VariableSize <= 64)
            {
                canMsgVar.VariableStartBit = highest;
                variables.Add(canMsgVar);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Re-inserts an existing variable into the active single message or segment. Any other
        /// kind of active node, such as a param part, leaves the call with no change and no
        /// warning.
        /// </summary>
        private void AddExistingCANVariable(CANMessageVariable canMsgVar)
        {
            if (activeCANMsgTreeNode != null)
            {
                if (this.activeCANMsgTreeNode is SingleMessageTreeNode)
                {
                    SingleMessageTreeNode sMsgNode = this.activeCANMsgTreeNode as SingleMessageTreeNode;
                    CANMessageSingle sMsg = sMsgNode.CANMessage;
                    // A message that already holds a STRING variable refuses every further
                    // variable, of any type.
                    foreach (CANMessageVariable cMsgVar in sMsg.MessageVariables)
                    {
                        if (cMsgVar.Variable.VariableType == CANVariableType.STRING)
                        {
                            System.Windows.Forms.MessageBox.Show("Message can only contain one string.");
                            return;
                        }
                    }
                    // On success the variable is already in the message's own list; only the tree
                    // node remains to be added.
                    bool fit = this.PackMessageVariable(sMsg.MessageVariables, canMsgVar);
                    if (fit)
                    {
                        VariableTreeNode vTreeNode = new VariableTreeNode(canMsgVar);
                        vTreeNode.ContextMenuStrip = this.ctxmCANVariable;
                        this.activeCANMsgTreeNode.Nodes.Add(vTreeNode);
                    }
                    else
                    {
                        InfoController.Instance.NewWarningOccured(new WarningMessage("This CAN specification does not allow for anymore variables"));
                    }
                }

                else if (this.activeCANMsgTreeNode is SegmentTreeNode)
                {
                    // Segments skip the string check; only the 64-bit fit is tested, against the
                    // segment's own list.
                    System.Console.WriteLine("Add variable to segment");
                    SegmentTreeNode sMsgNode = this.activeCANMsgTreeNode as SegmentTreeNode;
                    CANMessageSegment sSeg = sMsgNode.CANMessageSegment;

                    bool fit = this.PackMessageVariable(sSeg.MessageVariables, canMsgVar);
                    if (fit)
                    {
                        VariableTreeNode vTreeNode = new VariableTreeNode(canMsgVar);
                        vTreeNode.ContextMenuStrip = this.ctxmCANVariable;
                        this.activeCANMsgTreeNode.Nodes.Add(vTreeNode);
                    }
                    else
                    {
                        InfoController.Instance.NewWarningOccured(new WarningMessage("This CAN specification does not allow for anymore variables"));
                    }
                }
            }
            else
            {
                // Without a selection there is no container to add to.
                InfoController.Instance.NewWarningOccured(new WarningMessage("Please select a CAN message before adding variables"));
            }
        }

        /// <summary>
        /// Creates a variable of the given type and adds it to the active single message, segment
        /// or param part under a generated name. It then selects the new variable and marks the
        /// project as needing a save.
        /// </summary>
        private void AddNewCANVariable(CANVariableType varType)
        {
            if (activeCANMsgTreeNode != null)
            {
                // The variable is created before the target kind is checked, so with any other
                // kind of node selected it is discarded and nothing happens.
                CANVariable newVar = CANVariable.GetFixedVariableForType(varType);
                if (this.activeCANMsgTreeNode is SingleMessageTreeNode)
                {
                    SingleMessageTreeNode sMsgNode = this.activeCANMsgTreeNode as SingleMessageTreeNode;
                    CANMessageSingle sMsg = sMsgNode.CANMessage;
                    CANMessageVariable canMsgVar = new CANMessageVariable(sMsg, newVar);
                    int count = 0;
                    // Names are numbered by counting the existing names that start with the
                    // prefix; with two such names the new one ends in _2. Because the count is not
                    // the highest suffix in use, a deleted name can leave the new name equal to an
                    // existing one.
                    string cnt = "NewVar_" + varType.ToString();
                    bool varStringFlag = false;
                    foreach (CANMessageVariable cMsgVar in sMsg.MessageVariables)
                    {
                        if(cMsgVar.Variable.VariableName.StartsWith(cnt))
                            count++;
                        if (cMsgVar.Variable.VariableType == CANVariableType.STRING)
                        {
                            varStringFlag = true;
                        }
                    }
                    if (varStringFlag)
                    {
                        System.Windows.Forms.MessageBox.Show("Message can only contain one string.");
                        return;
                    }
                    // The name is set before packing, and stays set even if the variable does not
                    // fit and is dropped.
                    newVar.VariableName = "NewVar_" + varType.ToString() + "_" + count;
                    bool fit = this.PackMessageVariable(sMsg.MessageVariables, canMsgVar);
                    if (fit)
                    {
                        // SortByStartBit supplies the tree node for the new variable; its position
                        // under the parent is decided there, from the list just updated by the
                        // packing.
                        VariableTreeNode newNode = this.SortByStartBit(sMsgNode, sMsg.MessageVariables, canMsgVar);   
                        this.activeCANVarTreeNode = newNode;
                        // Selecting the new node loads it into the editor; activeCANMsgTreeNode
                        // stays on the container, so repeated clicks keep adding to it.
                        this.HandleNodeSelected(newNode);
                        // Only this creation path sets SaveRequired; AddExistingCANVariable does
                        // not.
                        project.ProjectController.Get().SaveRequired = true;
                    }
                    else
                    {
                        InfoController.Instance.NewWarningOccured(new WarningMessage("This CAN specification does not allow for anymore variables"));
                    }
                }

                else if (this.activeCANMsgTreeNode is SegmentTreeNode)
                {
                    System.Console.WriteLine("Add variable to segment");
                    SegmentTreeNode sMsgNode = this.activeCANMsgTreeNode as SegmentTreeNode;
                    CANMessageSegment sSeg = sMsgNode.CANMessageSegment;

                    // The variable belongs to the segment's multi message, but it is packed into
                    // the segment's own list, so its bits are counted per segment.
                    CANMessageVariable canMsgVar = new CANMessageVariable(sSeg.CANMultiMessage, newVar);
                    int count = 0;
                    // Segment names include the segment id, so counting and numbering run
                    // separately for each segment.
                    string cnt = "NewVar_Seg" + sSeg.SegmentId.ToString() + "_" + varType.ToString();
                    foreach (CANMessageVariable cMsgVar in sSeg.MessageVariables)
                    {
                        if (cMsgVar.Variable.VariableName.StartsWith(cnt))
                            count++;
                    }
                    newVar.VariableName = "NewVar_Seg" + sSeg.SegmentId.ToString() + "_" + varType.ToString() + "_" + count;
                    bool fit = this.PackMessageVariable(sSeg.MessageVariables, canMsgVar);
                    if (fit)
                    {
                        VariableTreeNode newNode = this.SortByStartBit(sMsgNode, sSeg.MessageVariables, canMsgVar);
                        this.activeCANVarTreeNode = newNode;
                        this.HandleNodeSelected(newNode);
                        project.ProjectController.Get().SaveRequired = true;
                    }
                    else
                    {
                        InfoController.Instance.NewWarningOccured(new WarningMessage("This CAN specification does not allow for anymore variables"));
                    }
                }
                else if (this.activeCANMsgTreeNode is ParamTreeNode)
                {
                    System.Console.WriteLine("Add variable to param");
                    ParamTreeNode sMsgNode = this.activeCANMsgTreeNode as ParamTreeNode;
                    CANParam sSeg = sMsgNode.CANTreeParm;

                    // As for segments, the variable refers to the owning param message while its
                    // bits are packed into the param's own list.
                    CANMessageVariable canMsgVar = new CANMessageVariable(sSeg.CANParamMessage, newVar);

                    int count = 0;
                    string cnt = "NewVar_Param" + sSeg.ParamId.ToString() + "_" + varType.ToString();
                    foreach (CANMessageVariable cMsgVar in sSeg.MessageVariables)
                    {
                        if (cMsgVar.Variable.VariableName.StartsWith(cnt))
                            count++;
                    }
                    newVar.VariableName = "NewVar_Param" + sSeg.ParamId.ToString() + "_" + varType.ToString() + "_" + count;

                    bool fit = this.PackMessageVariable(sSeg.MessageVariables, canMsgVar);
                    if (fit)
                    {
                        VariableTreeNode newNode = this.SortByStartBit(sMsgNode, sSeg.MessageVariables, canMsgVar);
                        this.activeCANVarTreeNode = newNode;
                        this.HandleNodeSelected(newNode);
                        project.ProjectController.Get().SaveRequired = true;
                    }
                    else
                    {
                        InfoController.Instance.NewWarningOccured(new WarningMessage("This CAN specification does not allow for anymore variables"));
                    }

                }
            }
            else
            {
                InfoController.Instance.NewWarningOccured(new WarningMessage("Please select a CAN message before adding variables"));
            }

        }

        private void btnAddCANVariable_Click(object sender, EventArgs e)
        {
            // New variables default to UINT32 inside a param part and to UINT16 everywhere else.
            if (this.activeCANMsgTreeNode is ParamTreeNode)
                AddNewCANVariable(CANVariableType.UINT32);
            else
                AddNewCANVariable(CANVariableType.UINT16);
        }


        /// <summary>
        /// Works through ref: only UINT8 replaces the caller's variable with a new CANUInt8. Every
        /// other type, OTHER included, leaves the reference unchanged.
        /// </summary>
        private void newVarType(ref CANVariable var, CANVariableType varType)
        {
            if (varType == CANVariableType.OTHER)
            {
            }
            else if (varType == CANVariableType.UINT8)
            {
                Console.WriteLine("Reference {0:d}", var.ToString());
                var = new CANUInt8();
                Console.WriteLine("Reference {0:d}", var.ToString());
            }
        }
    }
}
