/*
 * A dockable layout editor lists the variables of the CAN message selected in the project tree and
 * has a CANMessageCanvas2 draw them. The constructor subscribes to ProjectController's
 * TreeNodeSelectedChange, and Dispose removes that subscription. HandleNodeSelection turns the
 * node into a hex message id, an optional segment or param id, and a port; the draw overloads
 * store these in fields and then call draw(). draw() rebuilds the list box and the canvas's Vars
 * only when a different node was selected, so visibility changes on the existing wrappers survive
 * repaints of the same message. The layout controls pass font size, byte offset, colour, direction
 * and level on to the canvas.
 */
namespace com.callevio.joy.candef
{
    using com.callevio.joy.can;
    using com.callevio.joy.project;
    using com.callevio.joy.gui;
    using DorbeDex.gui;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Linq;
    using WeifenLuo.WinFormsUI.Docking;

    internal class MessageLayoutForm : DockContent, IMessageLayoutManager
    {
 
        private IContainer components = null;

        private CANMessageCanvas2 canMessageCanvas21;
        private Label lblfontsize;
        private NumericUpDown numFontSize;
        private NumericUpDown numOffset;
        private Label lblSelected;
        private Label lblOffset;

        private ComboBox cbxColor;
        private Button btnDD;
        /// <summary>
        /// Current draw direction, "LTR" or "RTL". btnDD_Click flips it, passes it to the canvas
        /// and shows it in lblDD.
        /// </summary>
        private string DD = "LTR";
        private Label lblDD;
        private ComboBox cbxlevel;
        private Label lblLevel;
        private Label lblSelectedVariable;
        private Label lblVariableColour;

        GroupBox m_GroupLayoutControls;
        ListBox m_ListVariables;
        GroupBox m_GroupListVariables;
        /// <summary>
        /// Holds the last node seen by reference; HandleNodeSelection compares against it to decide
        /// whether draw() must rebuild the variable list.
        /// </summary>
        TreeNode m_LastSelected = null;
        /// <summary>
        /// Set when a different tree node is selected and cleared by draw() once the list and
        /// canvas Vars have been rebuilt.
        /// </summary>
        bool m_NewMessage = false;
        Button m_BtnToggle;
        Button m_BtnVisible;
        Button m_BtnInVisible;

        public MessageLayoutForm()
        {
            this.InitializeComponent();

            // Fills the colour combo with the names of Color's public static properties declared
            // on Color itself (the named colours); setcolor later receives the chosen name as
            // text.
            foreach (PropertyInfo propertyInfo in typeof(Color).GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static))
            {   
                cbxColor.Items.Add(propertyInfo.Name);
            }

             // The controller singleton's event keeps a reference to this form until Dispose
             // removes the handler.
             ProjectController.Get().TreeNodeSelectedChange += this.HandleNodeSelection;
    
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The handler is removed whether disposing is true or false, so a finalizer-path
            // dispose also detaches it.
            ProjectController.Get().TreeNodeSelectedChange -= this.HandleNodeSelection;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls by hand. The canvas receives this form in its constructor, and the
        /// Show/Hide/Toggle row sits 4 px under the list box: offsetY = 16 + 250 + 4 = 270.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblfontsize = new System.Windows.Forms.Label();
            this.numFontSize = new System.Windows.Forms.NumericUpDown();
            this.numOffset = new System.Windows.Forms.NumericUpDown();
            this.lblSelected = new System.Windows.Forms.Label();
            this.cbxColor = new System.Windows.Forms.ComboBox();
            this.btnDD = new System.Windows.Forms.Button();
            this.lblDD = new System.Windows.Forms.Label();
            this.lblOffset = new System.Windows.Forms.Label();
            this.lblLevel = new System.Windows.Forms.Label();
            this.lblSelectedVariable = new System.Windows.Forms.Label();
            this.lblVariableColour = new System.Windows.Forms.Label();
            this.cbxlevel = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // m_GroupLayoutControls
            // 
            m_GroupLayoutControls = new GroupBox();
            m_GroupLayoutControls.Text = "Layout controls";
            m_GroupLayoutControls.Location = new System.Drawing.Point(10, 260);
            m_GroupLayoutControls.Name = "m_GroupListVariables";
            m_GroupLayoutControls.Size = new System.Drawing.Size(460, 120);


            this.lblSelectedVariable.Location = new System.Drawing.Point(12, 16);
            this.lblSelectedVariable.Name = "lblOffset";
            this.lblSelectedVariable.Size = new System.Drawing.Size(64, 13);
            this.lblSelectedVariable.TabIndex = 3;
            this.lblSelectedVariable.Text = "Variable name: ";
            // 
            // lblSelected
            // 
            this.lblSelected.AutoSize = true;
            this.lblSelected.Location = new System.Drawing.Point(78, 16);
            this.lblSelected.Name = "lblSelected";
            this.lblSelected.Size = new System.Drawing.Size(64, 13);
            this.lblSelected.TabIndex = 3;
            // 
            // lblfontsize
            // 
            this.lblfontsize.AutoSize = true;
            this.lblfontsize.Location = new System.Drawing.Point(12, 38);
            this.lblfontsize.Name = "lblfontsize";
            this.lblfontsize.Size = new System.Drawing.Size(64, 13);
            this.lblfontsize.TabIndex = 1;
            this.lblfontsize.Text = "Font Size";
            // 
            // numFontSize
            // 
            this.numFontSize.Location = new System.Drawing.Point(78, 38);
            this.numFontSize.Name = "numFontSize";
            this.numFontSize.Size = new System.Drawing.Size(64, 20);
            this.numFontSize.TabIndex = 2;
            this.numFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numFontSize.ValueChanged += new System.EventHandler(this.numFontSize_ValueChanged);
            // 
            // lblVariableColour
            // 
            this.lblVariableColour.AutoSize = true;
            this.lblVariableColour.Location = new System.Drawing.Point(12, 60);
            this.lblVariableColour.Name = "lblfontsize";
            this.lblVariableColour.Size = new System.Drawing.Size(64, 13);
            this.lblVariableColour.TabIndex = 1;
            this.lblVariableColour.Text = "Colour";
            // 
            // cbxColor
            // 
            this.cbxColor.FormattingEnabled = true;
            this.cbxColor.Location = new System.Drawing.Point(78, 60);
            this.cbxColor.Name = "cbxColor";
            this.cbxColor.Size = new System.Drawing.Size(74, 21);
            this.cbxColor.TabIndex = 5;
            this.cbxColor.SelectedIndexChanged += new System.EventHandler(this.cbxColor_SelectedIndexChanged_1);
            // 
            // lblDD
            // 
            this.lblDD.AutoSize = true;
            this.lblDD.Location = new System.Drawing.Point(170, 38);
            this.lblDD.Name = "lblDD";
            this.lblDD.Size = new System.Drawing.Size(28, 13);
            this.lblDD.TabIndex = 7;
            this.lblDD.Text = "LTR";
            // 
            // btnDD
            // 
            this.btnDD.Location = new System.Drawing.Point(170, 60);
            this.btnDD.Name = "btnDD";
            this.btnDD.Size = new System.Drawing.Size(75, 51);
            this.btnDD.TabIndex = 6;
            this.btnDD.Text = "Toggle Draw Direction";
            this.btnDD.UseVisualStyleBackColor = true;
            this.btnDD.Click += new System.EventHandler(this.btnDD_Click);
            // 
            // lblOffset
            // 
            this.lblOffset.Location = new System.Drawing.Point(248, 38);
            this.lblOffset.Name = "lblOffset";
            this.lblOffset.Size = new System.Drawing.Size(64, 13);
            this.lblOffset.TabIndex = 3;
            this.lblOffset.Text = "Offset";
            // 
            // numOffset
            // 
            this.numOffset.Location = new System.Drawing.Point(312, 38);
            this.numOffset.Name = "numOffset";
            this.numOffset.Size = new System.Drawing.Size(64, 20);
            this.numOffset.TabIndex = 9;
            this.numOffset.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numOffset.ValueChanged += new System.EventHandler(this.numOffset_ValueChanged);
            // 
            // lblLevel
            // 
            this.lblLevel.AutoSize = true;
            this.lblLevel.Location = new System.Drawing.Point(248, 60);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new System.Drawing.Size(28, 13);
            this.lblLevel.TabIndex = 3;
            this.lblLevel.Text = "Level";
            // 
            // cbxlevel
            // 
            this.cbxlevel.FormattingEnabled = true;
            this.cbxlevel.Items.AddRange(new object[] {
            "0",
            "1"});
            this.cbxlevel.Location = new System.Drawing.Point(312, 60);
            this.cbxlevel.Name = "cbxlevel";
            this.cbxlevel.Size = new System.Drawing.Size(43, 21);
            this.cbxlevel.TabIndex = 8;
            this.cbxlevel.SelectedIndexChanged += new System.EventHandler(this.cbxlevel_SelectedIndexChanged);
            // 
            // canMessageCanvas21
            // 
            canMessageCanvas21 = new CANMessageCanvas2(this);
            this.canMessageCanvas21.BackColor = System.Drawing.SystemColors.Control;
            this.canMessageCanvas21.Location = new System.Drawing.Point(12, 12);
            this.canMessageCanvas21.Name = "canMessageCanvas21";
            this.canMessageCanvas21.Size = new System.Drawing.Size(1000, 1200);
            this.canMessageCanvas21.TabIndex = 0;
            // 
            // m_GroupListVariables
            // 
            m_GroupListVariables = new GroupBox();
            m_GroupListVariables.Text = "Message variables";
            m_GroupListVariables.Location = new System.Drawing.Point(900, canMessageCanvas21.Location.Y);
            m_GroupListVariables.Name = "m_GroupListVariables";
            m_GroupListVariables.Size = new System.Drawing.Size(196, 320);

            m_ListVariables = new System.Windows.Forms.ListBox();
            m_ListVariables.Location = new System.Drawing.Point(2, 16);
            m_ListVariables.Name = "m_ListVariables";   
            m_ListVariables.Size = new System.Drawing.Size(190, 250);
            m_ListVariables.SelectionMode = SelectionMode.MultiExtended;

            m_GroupListVariables.Controls.Add(m_ListVariables);

            int offsetY = m_ListVariables.Location.Y + m_ListVariables.Size.Height + 4;

            m_BtnToggle = new Button();
            m_BtnToggle.Location = new System.Drawing.Point(m_ListVariables.Location.X, offsetY);
            m_BtnToggle.Size = new System.Drawing.Size(64, 24);
            m_BtnToggle.Text = "Toggle";
            m_BtnToggle.Click += new System.EventHandler(this.m_BtnToggle_Click);

            m_BtnVisible = new Button();
            m_BtnVisible.Location = new System.Drawing.Point(66, offsetY);
            m_BtnVisible.Size = new System.Drawing.Size(64, 24);
            m_BtnVisible.Text = "Show";
            m_BtnVisible.Click += new System.EventHandler(this.m_BtnVisible_Click);

            m_BtnInVisible = new Button();
            m_BtnInVisible.Location = new System.Drawing.Point(130, offsetY);
            m_BtnInVisible.Size = new System.Drawing.Size(64, 24);
            m_BtnInVisible.Text = "Hide";
            m_BtnInVisible.Click += new System.EventHandler(this.m_BtnInVisible_Click);

            m_GroupListVariables.Controls.Add(m_BtnToggle);
            m_GroupListVariables.Controls.Add(m_BtnVisible);
            m_GroupListVariables.Controls.Add(m_BtnInVisible);
            // 
            // MessageLayoutForm
            // 
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(1124, 493);
            m_GroupLayoutControls.Controls.Add(this.lblfontsize);
            m_GroupLayoutControls.Controls.Add(this.numFontSize);
            m_GroupLayoutControls.Controls.Add(this.lblOffset);
            m_GroupLayoutControls.Controls.Add(this.numOffset);
            m_GroupLayoutControls.Controls.Add(this.lblSelected);
            m_GroupLayoutControls.Controls.Add(this.cbxColor);
            m_GroupLayoutControls.Controls.Add(this.lblDD);
            m_GroupLayoutControls.Controls.Add(this.btnDD);
            m_GroupLayoutControls.Controls.Add(this.lblLevel);
            m_GroupLayoutControls.Controls.Add(this.cbxlevel);
            m_GroupLayoutControls.Controls.Add(this.lblSelectedVariable);
            m_GroupLayoutControls.Controls.Add(this.lblVariableColour);
            this.Controls.Add(m_GroupLayoutControls);
            this.Controls.Add(m_GroupListVariables);
            this.Controls.Add(this.canMessageCanvas21);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MessageLayoutForm";
            this.Text = "CAN Layout Editor";
            this.Load += new System.EventHandler(this.MessageLayoutForm_Load_1);
            ((System.ComponentModel.ISupportInitialize)(this.numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOffset)).EndInit();
            m_GroupListVariables.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The list items are the same DisplayMessageVariable objects held in the canvas's Vars, so
        /// flipping Visible here changes what the canvas draws; draw() then repaints without
        /// rebuilding when the node is unchanged.
        /// </summary>
        private void m_BtnToggle_Click(object sender, EventArgs e)
        {
            if ((canMessageCanvas21.Vars != null) && (m_ListVariables.SelectedItems != null))
            {
                foreach (CANMessageCanvas2.DisplayMessageVariable var in m_ListVariables.SelectedItems)
                {
                    var.Visible = var.Visible ? false : true;
                }
                draw();
            }
        }

        /// <summary>
        /// Hides every selected variable, using the same shared objects as Toggle.
        /// </summary>
        private void m_BtnInVisible_Click(object sender, EventArgs e)
        {
            if ((canMessageCanvas21.Vars != null) && (m_ListVariables.SelectedItems != null))
            {
                foreach (CANMessageCanvas2.DisplayMessageVariable var in m_ListVariables.SelectedItems)
                {
                    var.Visible = false ;
                }
                draw();
            }
        }

        /// <summary>
        /// Shows every selected variable, using the same shared objects as Toggle.
        /// </summary>
        private void m_BtnVisible_Click(object sender, EventArgs e)
        {
            if ((canMessageCanvas21.Vars != null) && (m_ListVariables.SelectedItems != null))
            {
                foreach (CANMessageCanvas2.DisplayMessageVariable var in m_ListVariables.SelectedItems)
                {
                    var.Visible = true;
                }
                draw();
            }
        }

        private void MessageLayoutForm_Load(object sender, EventArgs e)
        {

        }
        protected void HandleNodeSelection(TreeNode node)
        {
            // A reference comparison, so selecting the same node again keeps the existing wrappers
            // and their visibility.
            if (m_LastSelected != node)
            {
                m_NewMessage = true;
                m_LastSelected = node;
            }

            if (node is SingleMessageTreeNode)
            {
                SingleMessageTreeNode smtn = node as SingleMessageTreeNode;
                // "{0:X}" writes the id as uppercase hex (418 gives "1A2"); draw() formats each
                // message id the same way before comparing.
                draw(String.Format("{0:X}", smtn.CANMessage.CANMessageId), smtn.CANMessage.PortNumber);
            }
            else if (node is MultiMessageTreeNode)
            {
                // Multi and param message nodes pass empty keys, so draw() searches for a message
                // whose formatted id is the empty string.
                draw("", "", "");
            }
            else if (node is ParamMessageTreeNode)
            {
                draw("", "", "");
            }
            else if (node is VariableTreeNode)
            {
                // A variable node draws its parent's message. A segment parent supplies message id
                // plus segment id, a param parent supplies message id plus param id (kept in
                // SegmentId), a single message parent supplies only the id, and any other parent
                // draws nothing.
                VariableTreeNode vmtn = node as VariableTreeNode;
                if (vmtn.Parent is SegmentTreeNode)
                {
                    SegmentTreeNode segmtn = node.Parent as SegmentTreeNode;
                    CANMessageSegment messagesegment = segmtn.CANMessageSegment;
                    draw(String.Format("{0:X}", messagesegment.CANMultiMessage.CANMessageId), String.Format("{0:X}", messagesegment.SegmentId), messagesegment.CANMultiMessage.PortNumber);
                }

                if (vmtn.Parent is ParamTreeNode)
                {
                    ParamTreeNode paramtn = node.Parent as ParamTreeNode;
                    CANParam cantreeparam = paramtn.CANTreeParm;
                    draw(String.Format("{0:X}", cantreeparam.CANParamMessage.CANMessageId), String.Format("{0:X}", cantreeparam.ParamId), cantreeparam.CANParamMessage.PortNumber);
                }
                else if (vmtn.Parent is SingleMessageTreeNode)
                {
                    SingleMessageTreeNode smtn = node.Parent as SingleMessageTreeNode;
                    draw(String.Format("{0:X}", smtn.CANMessage.CANMessageId), smtn.CANMessage.PortNumber);
                }
            }
            else if (node is SegmentTreeNode)
            {
                 SegmentTreeNode segmtn = node as SegmentTreeNode;
                 CANMessageSegment messagesegment = segmtn.CANMessageSegment;
                 draw(String.Format("{0:X}", messagesegment.CANMultiMessage.CANMessageId), String.Format("{0:X}", messagesegment.SegmentId), messagesegment.CANMultiMessage.PortNumber);
            }
            else if (node is EventMessageTreeNode)
            {
                EventMessageTreeNode emtn = node as EventMessageTreeNode;
                draw(String.Format("{0:X}", emtn.CANMessage.CANMessageId), emtn.CANMessage.PortNumber);
            }
            else if ( node is WiFiLogMessageTreeNode)
            {
                WiFiLogMessageTreeNode wfmtn = node as WiFiLogMessageTreeNode;
                draw(String.Format("{0:X}", wfmtn.CANMessage.CANMessageId), wfmtn.CANMessage.PortNumber);
            }
        }
        /// <summary>
        /// Lookup keys read by draw(). The two-argument draw overload leaves SegmentId as the
        /// previous selection set it.
        /// </summary>
        string MessageId;
        string MessagePortNo;
        string SegmentId;

        public void draw(string Mid,string PortNo)
        {
            MessageId = Mid;
            MessagePortNo = PortNo;
            draw();
        }
    
        public void draw(string Mid, string Sid, string PortNo)
        {
            MessageId = Mid;
            SegmentId = Sid;
            MessagePortNo = PortNo;
            draw();
        }
        /// <summary>
        /// The scan and rebuild run only after a node change; otherwise draw() just repaints with
        /// the current Vars.
        /// </summary>
        public void draw() {
            if (m_NewMessage == true)
            {
                List<CANMessageVariable> canmv = new List<CANMessageVariable>();
                List<CANMessageVariable> canmvString = new List<CANMessageVariable>();
                List<CANMessageCanvas2.DisplayMessageVariable> vars = new List<CANMessageCanvas2.DisplayMessageVariable>();

                // The first message whose hex id and port both match is used, because of the break
                // below.
                foreach (CANMessage cm in ProjectController.Get().Messages.AsReadOnly())
                {
                    if (String.Format("{0:X}", cm.CANMessageId) == MessageId && cm.PortNumber == MessagePortNo)
                    {
                        // String messages are tested before single ones. STRING variables are
                        // always added, while other variables are added only if the list does not
                        // already contain them.
                        if (cm is CANMessageString)
                        {
                            foreach (CANMessageVariable variable in (cm as CANMessageSingle).MessageVariables)
                            {
                                CANMessageVariable v = variable as CANMessageVariable;

                                if (v.Variable.VariableType == CANVariableType.STRING)
                                {
                                    canmv.Add(v);
                                }
                                else if (!canmv.Contains(v))
                                    canmv.Add(v);
                            }
                        }
                        else if (cm is CANMessageSingle)
                        {
                            foreach (CANMessageVariable variable in (cm as CANMessageSingle).MessageVariables)
                            {
                                CANMessageVariable v = variable as CANMessageVariable;
                                canmv.Add(v);
                            }
                        }
                        else if (cm is CANMessageMulti)
                        {
                            CANMessageMulti cmm = cm as CANMessageMulti;
                            foreach (CANMessageSegment segment in cmm.MessageSegments)
                            {
                                // Each segment whose hex id equals SegmentId adds its variables;
                                // the multi message's other segments are skipped.
                                if (String.Format("{0:X}", segment.SegmentId) == this.SegmentId)
                                {
                                    foreach (CANMessageVariable variable in segment.MessageVariables)
                                    {
                                        CANMessageVariable v = variable as CANMessageVariable;
                                        canmv.Add(v);
                                    }
                                }
                            }
                        }
                        else if (cm is CANMessageParam)
                        {
                            CANMessageParam cmm = cm as CANMessageParam;
                            foreach (CANParam cantreeparam in cmm.MessageParams)
                            {
                                // The param id is matched against the same SegmentId field that
                                // segment nodes use.
                                if (String.Format("{0:X}", cantreeparam.ParamId) == this.SegmentId)
                                {
                                    foreach (CANMessageVariable variable in cantreeparam.MessageVariables)
                                    {
                                        CANMessageVariable v = variable as CANMessageVariable;
                                        canmv.Add(v);
                                    }
                                }
                            }
                        }
                        break;
                    }
               
                }

                // BeginUpdate/EndUpdate stop the list box from repainting for each item while it
                // is cleared and refilled.
                m_ListVariables.BeginUpdate();
                m_ListVariables.Items.Clear();
                foreach (CANMessageVariable cmv in canmv)
                {
                    // One wrapper per variable, shared by the list box and the canvas so that
                    // visibility edits reach both.
                    CANMessageCanvas2.DisplayMessageVariable dmv = new CANMessageCanvas2.DisplayMessageVariable(cmv);
                    vars.Add(dmv);

                    m_ListVariables.Items.Add(dmv);
                }
                m_ListVariables.EndUpdate();

                canMessageCanvas21.Vars = vars;

                m_NewMessage = false;
            }

            // Update paints any pending invalid area of the canvas, then Refresh repaints the
            // whole form.
            canMessageCanvas21.Update();
            this.Refresh();
        }
        
        private void numFontSize_ValueChanged(object sender, EventArgs e)
        {
            // The decimal value is truncated to int; NumericUpDown's default range is 0 to 100,
            // and the value starts at 10.
            canMessageCanvas21.setfontsize((int)numFontSize.Value);
            this.Refresh();
        }

        private void numOffset_ValueChanged(object sender, EventArgs e)
        {
            // Same truncation; the offset starts at 1.
            canMessageCanvas21.setByteOffset((int)numOffset.Value);
            this.Refresh();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// The callback of IMessageLayoutManager; it copies the canvas's selected name into
        /// lblSelected before repainting.
        /// </summary>
        public void refresh()
        {

            lblSelected.Text = canMessageCanvas21.sSelected;
            this.Refresh();
            canMessageCanvas21.Refresh();
        }


        private void cbxColor_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // An empty sSelected means nothing is selected on the canvas, so the colour is not
            // applied.
            if (canMessageCanvas21.sSelected != "")
                canMessageCanvas21.setcolor(cbxColor.SelectedItem.ToString());
            this.Refresh();
        }

        private void btnDD_Click(object sender, EventArgs e)
        {
            // Only "LTR" and "RTL" are ever assigned, so each click alternates between the two.
            if (DD == "LTR")
            {
                DD = "RTL";
                canMessageCanvas21.setDirection(DD);
            }
            else if (DD == "RTL")
            {
                DD = "LTR";
                canMessageCanvas21.setDirection(DD);
            }
            lblDD.Text = DD;
            this.Refresh();

        }

        private void cbxlevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Passes index 0 or 1 for the items "0" and "1", or -1 if the selection is cleared.
            canMessageCanvas21.setCheck(cbxlevel.SelectedIndex);


        }

        private void MessageLayoutForm_Load_1(object sender, EventArgs e)
        {

        }


    }
}
