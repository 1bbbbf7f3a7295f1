/*
 * Handlers of VariableForm for the message-tree filter and its clear icons, the typed add-variable
 * menus, deleting segmented messages, sorting a node's variables, and the tag list. Most of them
 * act on activeCANMsgTreeNode, which is set elsewhere, and on ProjectController's Messages and
 * Tags lists: they change a list, then rebuild the view from it. Tag changes and message deletion
 * set SaveRequired, while sorting reorders variables without setting it. A tag's renames come back
 * through TagNameChanged, which AddTag and ChangeTagType subscribe to; removing or replacing a tag
 * unsubscribes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.gui;
using com.callevio.joy.project;
using com.callevio.joy.tag;
using WeifenLuo.WinFormsUI.Docking;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Tag list, filters, typed add/sort menus of the CAN definition panel.
    /// </summary>
    public partial class VariableForm : DockContent
    {
        /// <summary>
        /// The tag list is filled only when the project has tags; otherwise it stays empty.
        /// </summary>
        private void CANEditorForm_Load(object sender, EventArgs e)
        {
            if (ProjectController.Get().Tags != null)
                InitTagView(ProjectController.Get().Tags);
        }

        #region Message tree and filters

        private void treeCANMessages_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            HandleNodeSelected(e.Node);
        }

        /// <summary>
        /// Shows only messages whose name or hex id contains the filter text.
        /// </summary>
        private void txtFilterCANMessages_TextChanged(object sender, EventArgs e)
        {
            // Without a project message list there is nothing to filter.
            if (ProjectController.Get().Messages == null)
                return;
            string filter = txtFilterCANMessages.Text.Trim().ToLower();
            // The match ignores case and looks in the name or in the id as lowercase hex without
            // leading zeros. Id 0x1A3 becomes "1a3", so the filters "a3" and "1A" match but
            // "0x1a3" does not. An empty filter shows all messages.
            InitTreeView(ProjectController.Get().Messages.Where(m => filter.Length == 0
                || (m.MessageName ?? "").ToLower().Contains(filter)
                || String.Format("{0:x}", m.CANMessageId).Contains(filter)).ToList());
        }

        private void picClear_Click(object sender, EventArgs e)
        {
            // Emptying the text raises TextChanged, which reruns the filter and so shows every
            // message again.
            txtFilterCANMessages.Text = "";
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // The same for the tag filter, whose TextChanged handler rebuilds the tag list.
            txtFilterTags.Text = "";
        }

        private void picClear_MouseEnter(object sender, EventArgs e)
        {
            (sender as Control).Cursor = Cursors.Hand;
        }

        private void picClear_MouseLeave(object sender, EventArgs e)
        {
            (sender as Control).Cursor = Cursors.Default;
        }

        /// <summary>
        /// Hover sets the hand again, in case the cursor was reset while the pointer stayed over
        /// the icon.
        /// </summary>
        private void picClear_MouseHover(object sender, EventArgs e)
        {
            (sender as Control).Cursor = Cursors.Hand;
        }

        #endregion

        #region Add typed variables

        /// <summary>
        /// Each typed item passes its type to AddNewCANVariable; the default items forward to the
        /// add-variable button's handler.
        /// </summary>
        private void stmiAddVarBoolean_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.BOOLEAN); }
        private void tsmiAddVarUint8_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.UINT8); }
        private void tsmiAddVarInt8_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.INT8); }
        private void tsmiAddVarUint16_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.UINT16); }
        private void tsmiAddVarInt16_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.INT16); }
        private void tsmiAddVarInt32_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.INT32); }
        private void tsmiAddVarUInt32_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.UINT32); }
        private void tsmiAddVarFloat32_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.FLOAT32); }
        private void tsmiAddDefaultVar_Click(object sender, EventArgs e) { btnAddCANVariable_Click(sender, e); }
        /// <summary>
        /// The segment-message menu offers only boolean and 8- and 16-bit types, plus its default
        /// item.
        /// </summary>
        private void tsmiSegMsgAddBool_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.BOOLEAN); }
        private void tsmiSegMsgAddUint8_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.UINT8); }
        private void tsmiSegMsgAddInt8_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.INT8); }
        private void tsmiSegMsgAddUInt16_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.UINT16); }
        private void tsmiSegMsgAddInt16_Click(object sender, EventArgs e) { AddNewCANVariable(CANVariableType.INT16); }
        private void tsmiMsgSegAdd_Click(object sender, EventArgs e) { btnAddCANVariable_Click(sender, e); }

        /// <summary>
        /// Deletes the segmented message the segment-message menu was opened on.
        /// </summary>
        private void tsmiSegDelete_Click(object sender, EventArgs e)
        {
            // Acts only when the menu was opened on a segmented message; for any other node it
            // does nothing.
            if (activeCANMsgTreeNode is MultiMessageTreeNode)
            {
                CANMessageMulti message = (activeCANMsgTreeNode as MultiMessageTreeNode).CANMessage;
                // The node and its children leave the tree, and the active node is cleared, before
                // the message is dropped from the project, so later menu actions do not work on a
                // removed node.
                activeCANMsgTreeNode.Nodes.Clear();
                activeCANMsgTreeNode.Remove();
                activeCANMsgTreeNode = null;

                ProjectController.Get().Messages.Remove(message);
                ProjectController.Get().SaveRequired = true;
            }
        }

        #endregion

        #region Sorting

        /// <summary>
        /// The variable list of the active message, segment or param.
        /// </summary>
        private List<CANMessageVariable> ActiveVariableList()
        {
            // Callers sort the returned list in place; null for any other node type or no node,
            // and the sort handlers then do nothing.
            if (activeCANMsgTreeNode is SingleMessageTreeNode)
                return (activeCANMsgTreeNode as SingleMessageTreeNode).CANMessage.MessageVariables;
            if (activeCANMsgTreeNode is SegmentTreeNode)
                return (activeCANMsgTreeNode as SegmentTreeNode).CANMessageSegment.MessageVariables;
            if (activeCANMsgTreeNode is ParamTreeNode)
                return (activeCANMsgTreeNode as ParamTreeNode).CANTreeParm.MessageVariables;
            return null;
        }

        /// <summary>
        /// Sorts the variables by start bit, rebuilds the children of parent in that order and
        /// returns the node of added (null when added is not among them).
        /// </summary>
        private VariableTreeNode SortByStartBit(TreeNode parent, List<CANMessageVariable> variables, CANMessageVariable added)
        {
            variables.Sort(new SortMessageVariables());
            return RebuildVariableNodes(parent, variables, added);
        }

        private VariableTreeNode RebuildVariableNodes(TreeNode parent, List<CANMessageVariable> variables, CANMessageVariable added)
        {
            VariableTreeNode addedNode = null;
            // Every child of parent is replaced, so the tree order always matches the order of the
            // list.
            parent.Nodes.Clear();
            foreach (CANMessageVariable variable in variables)
            {
                VariableTreeNode node = new VariableTreeNode(variable);
                // Rebuilt nodes need their context menu set again, as the old nodes are discarded.
                node.ContextMenuStrip = ctxmCANVariable;
                parent.Nodes.Add(node);
                if (variable == added)
                    addedNode = node;
            }
            // Expanded so the reordered or newly added variables are visible.
            parent.Expand();
            return addedNode;
        }

        private void stmiSortByStartBit_Click(object sender, EventArgs e)
        {
            List<CANMessageVariable> variables = ActiveVariableList();
            // The active node is the parent rebuilt, which is right because ActiveVariableList
            // returns non-null only for message, segment or param nodes.
            if (variables != null)
                SortByStartBit(activeCANMsgTreeNode, variables, null);
        }

        private void tsmiSortByName_Click(object sender, EventArgs e)
        {
            List<CANMessageVariable> variables = ActiveVariableList();
            if (variables != null)
            {
                // The same rebuild as the start-bit sort, with only the comparer differing.
                variables.Sort(new SortMessageVariablesByName());
                RebuildVariableNodes(activeCANMsgTreeNode, variables, null);
            }
        }

        #endregion

        #region Tags

        /// <summary>
        /// Fills the tag list with the tags whose name contains the tag filter text.
        /// </summary>
        private void InitTagView(List<TagConversionVariable> tags)
        {
            // BeginUpdate and EndUpdate hold repainting until all items are in.
            listTagVariable.BeginUpdate();
            listTagVariable.Items.Clear();
            if (tags != null)
            {
                string filter = txtFilterTags.Text.Trim().ToLower();
                foreach (TagConversionVariable tag in tags)
                {
                    // Case-insensitive substring match; a tag with no name is matched as "".
                    if (filter.Length == 0 || (tag.TagVariableName ?? "").ToLower().Contains(filter))
                        listTagVariable.Items.Add(tag);
                }
            }
            listTagVariable.EndUpdate();
            // The list has just been cleared, so SelectedTag is null when the script box is
            // emptied; the TextChanged this raises stores nothing into any tag.
            propTagVariable.SelectedObject = null;
            txtTagVariableScript.Text = "";
        }

        /// <summary>
        /// Re-sets the tag's list entry so the list shows its new name.
        /// </summary>
        private void TagVariableName_Changed(TagConversionVariable tag)
        {
            // The event may be raised off the UI thread; BeginInvoke re-runs this handler on that
            // thread without waiting for it.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => TagVariableName_Changed(tag)));
                return;
            }
            // A tag hidden by the filter is not in the list, gives -1 and is left alone.
            int index = listTagVariable.Items.IndexOf(tag);
            if (index >= 0)
                listTagVariable.Items[index] = tag;
        }

        private TagConversionVariable SelectedTag
        {
            // Null for no selection and for several selected tags, so a multi-selection never
            // writes a script.
            get { return listTagVariable.SelectedItems.Count == 1 ? listTagVariable.SelectedItem as TagConversionVariable : null; }
        }

        private void StoreTagScript()
        {
            TagConversionVariable tag = SelectedTag;
            // Writes only on a real change. When the selection moves, the box is loaded with the
            // new tag's own script, so the TextChanged that follows finds them equal and does not
            // mark the project as changed. Each keystroke, by contrast, stores the script and sets
            // SaveRequired.
            if (tag != null && tag.ConversionScript != txtTagVariableScript.Text)
            {
                tag.ConversionScript = txtTagVariableScript.Text;
                ProjectController.Get().SaveRequired = true;
            }
        }

        private void txtTagVariableScript_LostFocus(object sender, EventArgs e)
        {
            StoreTagScript();
        }

        private void txtTagVariableScript_TextChanged(object sender, EventArgs e)
        {
            StoreTagScript();
        }

        private void txtFilterTags_TextChanged(object sender, EventArgs e)
        {
            // Rebuilding empties the selection, the property grid and the script box.
            InitTagView(ProjectController.Get().Tags);
        }

        private void listTagVariable_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click on an unselected tag selects only that tag, so the menu acts on it.
            int index = listTagVariable.IndexFromPoint(e.Location);
            if (e.Button == MouseButtons.Right && index >= 0 && !listTagVariable.GetSelected(index))
            {
                listTagVariable.ClearSelected();
                listTagVariable.SetSelected(index, true);
            }
        }

        /// <summary>
        /// One tag: its properties and script are shown and its type may be changed. Several tags:
        /// the grid shows what they share; they may only be removed.
        /// </summary>
        private void listTagVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            int count = listTagVariable.SelectedItems.Count;
            TagConversionVariable tag = SelectedTag;

            // Exactly one tag shows in the grid by itself; otherwise all selected items are
            // passed, and with none that is an empty array.
            if (tag != null)
                propTagVariable.SelectedObject = tag;
            else
                propTagVariable.SelectedObjects = listTagVariable.SelectedItems.Cast<object>().ToArray();

            // The script box is editable only for a single tag.
            txtTagVariableScript.Enabled = tag != null;
            txtTagVariableScript.Text = tag != null ? tag.ConversionScript : "";

            // Remove works on any selection, while a type change needs exactly one tag.
            ctxRemoveTag.Enabled = count > 0;
            ctxChangeTagTo.Enabled = count == 1;
        }

        /// <summary>
        /// Creates an empty tag of the given type; null for a type that has no tag class.
        /// </summary>
        private TagConversionVariable GetTagConverionVariableForType(TagVariableType type)
        {
            // Tests one type at a time; any type not listed gives null.
            if (type == TagVariableType.BOOLEAN) return new TagConverstionBoolean();
            if (type == TagVariableType.INT8) return new TagConverstionInt8();
            if (type == TagVariableType.INT16) return new TagConverstionInt16();
            if (type == TagVariableType.INT32) return new TagConverstionInt32();
            if (type == TagVariableType.UINT8) return new TagConverstionUint8();
            if (type == TagVariableType.UINT16) return new TagConverstionUint16();
            if (type == TagVariableType.UINT32) return new TagConverstionUint32();
            if (type == TagVariableType.FLOAT32) return new TagConverstionFloat32();
            if (type == TagVariableType.STRING) return new TagConverstionString();
            if (type == TagVariableType.LOOKUPUINT16) return new TagConversionLookup();
            if (type == TagVariableType.PARAMDATE) return new TagConversionParamDate();
            if (type == TagVariableType.PARAMTIME) return new TagConversionParamTime();
            if (type == TagVariableType.PARAMUINT32) return new TagConversionParamUint32();
            if (type == TagVariableType.PARAMINT32) return new TagConversionParamInt32();
            if (type == TagVariableType.PARAMFLOAT32) return new TagConversionParamFloat32();
            if (type == TagVariableType.EVENT) return new TagConversionEvent();
            if (type == TagVariableType.MACADDR) return new TagConversionMACAddr();
            if (type == TagVariableType.WIFILOG) return new TagConversionWiFiLog();
            return null;
        }

        private void SelectTag(TagConversionVariable tag)
        {
            // The selection is cleared first so only this tag ends up selected; the selection
            // change then loads its properties and script.
            listTagVariable.ClearSelected();
            int index = listTagVariable.Items.IndexOf(tag);
            if (index >= 0)
                listTagVariable.SetSelected(index, true);
        }

        /// <summary>
        /// Adds a tag named NewTag_TYPE_n, n counting the tags already named so.
        /// </summary>
        private void AddTag(TagVariableType type)
        {
            // The project's tag list is created on the first tag added.
            if (ProjectController.Get().Tags == null)
                ProjectController.Get().Tags = new List<TagConversionVariable>();
            List<TagConversionVariable> tags = ProjectController.Get().Tags;

            string prefix = "NewTag_" + type.ToString();
            TagConversionVariable tag = GetTagConverionVariableForType(type);
            // n is the number of tags whose name starts with the prefix. With NewTag_INT8_0 and
            // NewTag_INT8_1 present, the next INT8 tag is NewTag_INT8_2.
            tag.TagVariableName = prefix + "_" + tags.Count(t => t.TagVariableName.StartsWith(prefix));
            // Subscribed so that renaming the tag in the property grid also updates its list
            // entry.
            tag.TagNameChanged += TagVariableName_Changed;
            tags.Add(tag);

            // The rebuild reapplies the filter; if the new name does not match it, SelectTag finds
            // no index and nothing is selected.
            InitTagView(tags);
            SelectTag(tag);
            ProjectController.Get().SaveRequired = true;
        }

        /// <summary>
        /// Replaces the selected tag, at the same place, with a tag of the new type carrying its
        /// name, prefix, unit, script, dependencies and scaling.
        /// </summary>
        private void ChangeTagType(TagVariableType type)
        {
            TagConversionVariable old = SelectedTag;
            // Does nothing with no tag or several selected, or when the type is already the
            // requested one.
            if (old == null || old.TagVariableType == type)
                return;

            TagConversionVariable tag = GetTagConverionVariableForType(type);
            tag.TagVariableName = old.TagVariableName;
            tag.TagPrefix = old.TagPrefix;
            tag.DisplayUnit = old.DisplayUnit;
            tag.ConversionScript = old.ConversionScript;
            tag.IsOutputTag = old.IsOutputTag;
            // Dependencies are added to the new tag one by one through AddDependentVariable.
            foreach (CANVariable dependency in old.Dependencies)
                tag.AddDependentVariable(dependency);
            // Factor and offset are carried only when both tags are scalable; otherwise the new
            // tag keeps its own defaults.
            if (old is ScalableTagConversionVariable && tag is ScalableTagConversionVariable)
            {
                (tag as ScalableTagConversionVariable).ConversionFactor = (old as ScalableTagConversionVariable).ConversionFactor;
                (tag as ScalableTagConversionVariable).ConversionOffset = (old as ScalableTagConversionVariable).ConversionOffset;
            }
            // The old tag is no longer in the list, so it stops calling back and the new one
            // starts.
            old.TagNameChanged -= TagVariableName_Changed;
            tag.TagNameChanged += TagVariableName_Changed;

            List<TagConversionVariable> tags = ProjectController.Get().Tags;
            // Put at the old tag's index, so the tag keeps its place in the project list.
            tags[tags.IndexOf(old)] = tag;

            InitTagView(tags);
            SelectTag(tag);
            ProjectController.Get().SaveRequired = true;
        }

        private void ctxRemoveTag_Click(object sender, EventArgs e)
        {
            // The selection is copied to a list first; each tag is unsubscribed and removed from
            // the project, and the view is rebuilt once afterwards.
            foreach (TagConversionVariable tag in listTagVariable.SelectedItems.Cast<TagConversionVariable>().ToList())
            {
                tag.TagNameChanged -= TagVariableName_Changed;
                ProjectController.Get().Tags.Remove(tag);
            }
            // The rebuild clears the selection, which disables the remove and change-type items
            // again.
            InitTagView(ProjectController.Get().Tags);
            ProjectController.Get().SaveRequired = true;
        }

        /// <summary>
        /// Each item adds a tag of its type through AddTag; EVENT, MACADDR and WIFILOG have tag
        /// classes above but no item here.
        /// </summary>
        private void tsmiAddTagBoolean_Click(object sender, EventArgs e) { AddTag(TagVariableType.BOOLEAN); }
        private void tsmiAddTagInt8_Click(object sender, EventArgs e) { AddTag(TagVariableType.INT8); }
        private void tsmiAddTagInt16_Click(object sender, EventArgs e) { AddTag(TagVariableType.INT16); }
        private void tsmiAddTagInt32_Click(object sender, EventArgs e) { AddTag(TagVariableType.INT32); }
        private void tsmiAddTagUint8_Click(object sender, EventArgs e) { AddTag(TagVariableType.UINT8); }
        private void tsmiAddTagUint16_Click(object sender, EventArgs e) { AddTag(TagVariableType.UINT16); }
        private void tsmiAddTagUint32_Click(object sender, EventArgs e) { AddTag(TagVariableType.UINT32); }
        private void tsmiAddTagString_Click(object sender, EventArgs e) { AddTag(TagVariableType.STRING); }
        private void tsmiAddTagLookup_Click(object sender, EventArgs e) { AddTag(TagVariableType.LOOKUPUINT16); }
        private void tsmiAddTagFloat32_Click(object sender, EventArgs e) { AddTag(TagVariableType.FLOAT32); }
        private void tsmiAddTagParamDate_Click(object sender, EventArgs e) { AddTag(TagVariableType.PARAMDATE); }
        private void tsmiAddTagParamTime_Click(object sender, EventArgs e) { AddTag(TagVariableType.PARAMTIME); }
        private void tsmiAddTagParamUInt32_Click(object sender, EventArgs e) { AddTag(TagVariableType.PARAMUINT32); }
        private void tsmiAddTagParamInt32_Click(object sender, EventArgs e) { AddTag(TagVariableType.PARAMINT32); }
        private void tsmiAddTagParamFloat32_Click(object sender, EventArgs e) { AddTag(TagVariableType.PARAMFLOAT32); }

        /// <summary>
        /// Each item replaces the selected tag with one of its type through ChangeTagType, keeping
        /// the tag's place and shared settings.
        /// </summary>
        private void tsmiChangeTagToBoolean_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.BOOLEAN); }
        private void tsmiChangeTagToInt8_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.INT8); }
        private void tsmiChangeTagToInt16_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.INT16); }
        private void tsmiChangeTagToInt32_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.INT32); }
        private void tsmiChangeTagToUint8_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.UINT8); }
        private void tsmiChangeTagToUint16_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.UINT16); }
        private void tsmiChangeTagToUint32_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.UINT32); }
        private void tsmiChangeTagToFloat32_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.FLOAT32); }
        private void tsmiChangeTagToString_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.STRING); }
        private void tagLookupToolStripMenuItem_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.LOOKUPUINT16); }
        private void tsmiChangeToParamDate_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.PARAMDATE); }
        private void tsmiChangeToParamTime_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.PARAMTIME); }
        private void tsmiChangeToParamUInt32_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.PARAMUINT32); }
        private void tsmiChangeToParamInt32_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.PARAMINT32); }
        private void tsmiChangeToParamFloat32_Click(object sender, EventArgs e) { ChangeTagType(TagVariableType.PARAMFLOAT32); }

        #endregion
    }
}
