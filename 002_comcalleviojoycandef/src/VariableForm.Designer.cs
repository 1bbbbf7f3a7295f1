namespace com.callevio.joy.candef
{
    public partial class VariableForm : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("sensorA");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("sensorB");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("sensorC");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("0x201 - Input", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3});
            this.panelCanVariableDetails = new System.Windows.Forms.Panel();
            this.txtVariableUnit = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtVariableOffset = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtVariableScaling = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.stepVariableStartBit = new System.Windows.Forms.NumericUpDown();
            this.txtVariableOtherSize = new System.Windows.Forms.NumericUpDown();
            this.btnSaveVariable = new System.Windows.Forms.Button();
            this.txtVariableDescription = new System.Windows.Forms.RichTextBox();
            this.lblVariableOtherSize = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboVariableSize = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtVariableName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.treeCANMessages = new System.Windows.Forms.TreeView();
            this.btnAddCANVariable = new System.Windows.Forms.Button();
            this.panelCanMessageDetails = new System.Windows.Forms.Panel();
            this.txtCanMessageName = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.btnSaveMessage = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtCanMessageDescription = new System.Windows.Forms.RichTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtCanMessageId = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ctxmCANMessage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddVariable = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiAddVarBoolean = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarUint8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarUint16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarUInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddString = new System.Windows.Forms.ToolStripMenuItem();
            this.fragmentedUIntToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddDefaultVar = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMessageSegment = new System.Windows.Forms.ToolStripMenuItem();
            this.paramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEventMessageConvertTo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiMessagePaste = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMessageDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSortBy = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiSortByStartBit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSortByName = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmCANVariable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiVariableCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiVariableCut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiVariableDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAddMessage = new System.Windows.Forms.Button();
            this.btnAddSegment = new System.Windows.Forms.Button();
            this.ctxmCANSegMessage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMultiAddSegment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSegDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.propAll = new System.Windows.Forms.PropertyGrid();
            this.ctxmCANMsgSegPart = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSegMsgAddVar = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddBool = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddUint8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddUInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddUInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMsgSegAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiMsgSegRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMsgSegPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiMsgSegDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSegSortBy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegSortByStartBit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegSortByName = new System.Windows.Forms.ToolStripMenuItem();
            this.txtFilterCANMessages = new System.Windows.Forms.TextBox();
            this.picClear = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnMapAllCANVariables = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.txtFilterTags = new System.Windows.Forms.TextBox();
            this.txtTagVariableScript = new System.Windows.Forms.RichTextBox();
            this.propTagVariable = new System.Windows.Forms.PropertyGrid();
            this.listTagVariable = new System.Windows.Forms.ListBox();
            this.ctxTagList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddTag = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagBoolean = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagUint8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagUint16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagUint32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagString = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagLookup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiAddTagParamDate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagParamTime = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagParamUInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagParamInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddTagParamFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxRemoveTag = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxChangeTagTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToBoolean = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToUint8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToUint16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToUint32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeTagToString = new System.Windows.Forms.ToolStripMenuItem();
            this.tagLookupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiChangeToParamDate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeToParamTime = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeToParamUInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeToParamInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeToParamFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTagList = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTagListSortByName = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTagItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxmCANParamMessage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmCANMsgParamPart = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.date32ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.time32ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem19 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem20 = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCANEvtMsg = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctmDeleteEvtMsg = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWifiLoggingEvent = new System.Windows.Forms.ToolStripMenuItem();
            this.panelCanVariableDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stepVariableStartBit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtVariableOtherSize)).BeginInit();
            this.panelCanMessageDetails.SuspendLayout();
            this.ctxmCANMessage.SuspendLayout();
            this.ctxmCANVariable.SuspendLayout();
            this.ctxmCANSegMessage.SuspendLayout();
            this.ctxmCANMsgSegPart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picClear)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.ctxTagList.SuspendLayout();
            this.ctxmCANParamMessage.SuspendLayout();
            this.ctxmCANMsgParamPart.SuspendLayout();
            this.ctxCANEvtMsg.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCanVariableDetails
            // 
            this.panelCanVariableDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCanVariableDetails.Controls.Add(this.txtVariableUnit);
            this.panelCanVariableDetails.Controls.Add(this.label12);
            this.panelCanVariableDetails.Controls.Add(this.txtVariableOffset);
            this.panelCanVariableDetails.Controls.Add(this.label11);
            this.panelCanVariableDetails.Controls.Add(this.txtVariableScaling);
            this.panelCanVariableDetails.Controls.Add(this.label10);
            this.panelCanVariableDetails.Controls.Add(this.label9);
            this.panelCanVariableDetails.Controls.Add(this.stepVariableStartBit);
            this.panelCanVariableDetails.Controls.Add(this.txtVariableOtherSize);
            this.panelCanVariableDetails.Controls.Add(this.btnSaveVariable);
            this.panelCanVariableDetails.Controls.Add(this.txtVariableDescription);
            this.panelCanVariableDetails.Controls.Add(this.lblVariableOtherSize);
            this.panelCanVariableDetails.Controls.Add(this.label4);
            this.panelCanVariableDetails.Controls.Add(this.comboVariableSize);
            this.panelCanVariableDetails.Controls.Add(this.label3);
            this.panelCanVariableDetails.Controls.Add(this.label2);
            this.panelCanVariableDetails.Controls.Add(this.txtVariableName);
            this.panelCanVariableDetails.Controls.Add(this.label1);
            this.panelCanVariableDetails.Enabled = false;
            this.panelCanVariableDetails.Location = new System.Drawing.Point(991, 21);
            this.panelCanVariableDetails.Name = "panelCanVariableDetails";
            this.panelCanVariableDetails.Size = new System.Drawing.Size(309, 271);
            this.panelCanVariableDetails.TabIndex = 1;
            this.panelCanVariableDetails.Visible = false;
            // 
            // txtVariableUnit
            // 
            this.txtVariableUnit.Location = new System.Drawing.Point(218, 217);
            this.txtVariableUnit.Name = "txtVariableUnit";
            this.txtVariableUnit.Size = new System.Drawing.Size(79, 20);
            this.txtVariableUnit.TabIndex = 24;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(150, 220);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(26, 13);
            this.label12.TabIndex = 23;
            this.label12.Text = "Unit";
            // 
            // txtVariableOffset
            // 
            this.txtVariableOffset.Location = new System.Drawing.Point(218, 190);
            this.txtVariableOffset.Name = "txtVariableOffset";
            this.txtVariableOffset.Size = new System.Drawing.Size(79, 20);
            this.txtVariableOffset.TabIndex = 22;
            this.txtVariableOffset.Text = "0";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(150, 193);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(35, 13);
            this.label11.TabIndex = 21;
            this.label11.Text = "Offset";
            // 
            // txtVariableScaling
            // 
            this.txtVariableScaling.Location = new System.Drawing.Point(218, 163);
            this.txtVariableScaling.Name = "txtVariableScaling";
            this.txtVariableScaling.Size = new System.Drawing.Size(79, 20);
            this.txtVariableScaling.TabIndex = 20;
            this.txtVariableScaling.Text = "1.0";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(150, 166);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(42, 13);
            this.label10.TabIndex = 19;
            this.label10.Text = "Scaling";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(3, -1);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(121, 17);
            this.label9.TabIndex = 18;
            this.label9.Text = "Variable details";
            // 
            // stepVariableStartBit
            // 
            this.stepVariableStartBit.Location = new System.Drawing.Point(78, 164);
            this.stepVariableStartBit.Name = "stepVariableStartBit";
            this.stepVariableStartBit.Size = new System.Drawing.Size(65, 20);
            this.stepVariableStartBit.TabIndex = 13;
            // 
            // txtVariableOtherSize
            // 
            this.txtVariableOtherSize.Location = new System.Drawing.Point(78, 218);
            this.txtVariableOtherSize.Maximum = new decimal(new int[] {
            1492,
            0,
            0,
            0});
            this.txtVariableOtherSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtVariableOtherSize.Name = "txtVariableOtherSize";
            this.txtVariableOtherSize.Size = new System.Drawing.Size(65, 20);
            this.txtVariableOtherSize.TabIndex = 12;
            this.txtVariableOtherSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtVariableOtherSize.Visible = false;
            // 
            // btnSaveVariable
            // 
            this.btnSaveVariable.Location = new System.Drawing.Point(6, 243);
            this.btnSaveVariable.Name = "btnSaveVariable";
            this.btnSaveVariable.Size = new System.Drawing.Size(75, 23);
            this.btnSaveVariable.TabIndex = 11;
            this.btnSaveVariable.Text = "Save";
            this.btnSaveVariable.UseVisualStyleBackColor = true;
            this.btnSaveVariable.Click += new System.EventHandler(this.btnSaveVariable_Click);
            // 
            // txtVariableDescription
            // 
            this.txtVariableDescription.Location = new System.Drawing.Point(78, 54);
            this.txtVariableDescription.Name = "txtVariableDescription";
            this.txtVariableDescription.Size = new System.Drawing.Size(219, 96);
            this.txtVariableDescription.TabIndex = 10;
            this.txtVariableDescription.Text = "";
            // 
            // lblVariableOtherSize
            // 
            this.lblVariableOtherSize.AutoSize = true;
            this.lblVariableOtherSize.Location = new System.Drawing.Point(3, 220);
            this.lblVariableOtherSize.Name = "lblVariableOtherSize";
            this.lblVariableOtherSize.Size = new System.Drawing.Size(27, 13);
            this.lblVariableOtherSize.TabIndex = 9;
            this.lblVariableOtherSize.Text = "Size";
            this.lblVariableOtherSize.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 193);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Type";
            // 
            // comboVariableSize
            // 
            this.comboVariableSize.FormattingEnabled = true;
            this.comboVariableSize.Items.AddRange(new object[] {
            "Boolean",
            "Byte",
            "Short",
            "Integer",
            "Long",
            "Other"});
            this.comboVariableSize.Location = new System.Drawing.Point(78, 190);
            this.comboVariableSize.Name = "comboVariableSize";
            this.comboVariableSize.Size = new System.Drawing.Size(65, 21);
            this.comboVariableSize.TabIndex = 6;
            this.comboVariableSize.SelectedIndexChanged += new System.EventHandler(this.comboVariableSize_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 166);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Start bit";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Description";
            // 
            // txtVariableName
            // 
            this.txtVariableName.Location = new System.Drawing.Point(78, 28);
            this.txtVariableName.Name = "txtVariableName";
            this.txtVariableName.Size = new System.Drawing.Size(219, 20);
            this.txtVariableName.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            // 
            // treeCANMessages
            // 
            this.treeCANMessages.HideSelection = false;
            this.treeCANMessages.Location = new System.Drawing.Point(6, 47);
            this.treeCANMessages.Name = "treeCANMessages";
            treeNode1.Name = "sensorA";
            treeNode1.Text = "sensorA";
            treeNode2.Name = "sensorB";
            treeNode2.Text = "sensorB";
            treeNode3.Name = "sensorC";
            treeNode3.Text = "sensorC";
            treeNode4.Name = "CANMessage";
            treeNode4.Text = "0x201 - Input";
            this.treeCANMessages.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode4});
            this.treeCANMessages.Size = new System.Drawing.Size(226, 518);
            this.treeCANMessages.TabIndex = 2;
            this.treeCANMessages.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeCANMessages_AfterSelect);
            this.treeCANMessages.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeCANMessages_NodeMouseClick);
            this.treeCANMessages.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeCANMessages_NodeMouseDoubleClick);
            // 
            // btnAddCANVariable
            // 
            this.btnAddCANVariable.Location = new System.Drawing.Point(99, 571);
            this.btnAddCANVariable.Name = "btnAddCANVariable";
            this.btnAddCANVariable.Size = new System.Drawing.Size(75, 23);
            this.btnAddCANVariable.TabIndex = 3;
            this.btnAddCANVariable.Text = "Add Variable";
            this.btnAddCANVariable.UseVisualStyleBackColor = true;
            this.btnAddCANVariable.Click += new System.EventHandler(this.btnAddCANVariable_Click);
            // 
            // panelCanMessageDetails
            // 
            this.panelCanMessageDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCanMessageDetails.Controls.Add(this.txtCanMessageName);
            this.panelCanMessageDetails.Controls.Add(this.label13);
            this.panelCanMessageDetails.Controls.Add(this.label8);
            this.panelCanMessageDetails.Controls.Add(this.btnSaveMessage);
            this.panelCanMessageDetails.Controls.Add(this.label7);
            this.panelCanMessageDetails.Controls.Add(this.txtCanMessageDescription);
            this.panelCanMessageDetails.Controls.Add(this.label5);
            this.panelCanMessageDetails.Controls.Add(this.txtCanMessageId);
            this.panelCanMessageDetails.Controls.Add(this.label6);
            this.panelCanMessageDetails.Enabled = false;
            this.panelCanMessageDetails.Location = new System.Drawing.Point(991, 295);
            this.panelCanMessageDetails.Name = "panelCanMessageDetails";
            this.panelCanMessageDetails.Size = new System.Drawing.Size(309, 270);
            this.panelCanMessageDetails.TabIndex = 6;
            this.panelCanMessageDetails.Visible = false;
            // 
            // txtCanMessageName
            // 
            this.txtCanMessageName.Location = new System.Drawing.Point(78, 55);
            this.txtCanMessageName.Name = "txtCanMessageName";
            this.txtCanMessageName.Size = new System.Drawing.Size(219, 20);
            this.txtCanMessageName.TabIndex = 19;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(3, 58);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(35, 13);
            this.label13.TabIndex = 18;
            this.label13.Text = "Name";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(3, -1);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(125, 17);
            this.label8.TabIndex = 17;
            this.label8.Text = "Message details";
            // 
            // btnSaveMessage
            // 
            this.btnSaveMessage.Location = new System.Drawing.Point(6, 242);
            this.btnSaveMessage.Name = "btnSaveMessage";
            this.btnSaveMessage.Size = new System.Drawing.Size(75, 23);
            this.btnSaveMessage.TabIndex = 16;
            this.btnSaveMessage.Text = "Save";
            this.btnSaveMessage.UseVisualStyleBackColor = true;
            this.btnSaveMessage.Click += new System.EventHandler(this.btnSaveMessage_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(59, 32);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(18, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "0x";
            this.label7.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // txtCanMessageDescription
            // 
            this.txtCanMessageDescription.Location = new System.Drawing.Point(78, 81);
            this.txtCanMessageDescription.Name = "txtCanMessageDescription";
            this.txtCanMessageDescription.Size = new System.Drawing.Size(219, 96);
            this.txtCanMessageDescription.TabIndex = 14;
            this.txtCanMessageDescription.Text = "";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Description";
            // 
            // txtCanMessageId
            // 
            this.txtCanMessageId.Location = new System.Drawing.Point(78, 29);
            this.txtCanMessageId.Name = "txtCanMessageId";
            this.txtCanMessageId.Size = new System.Drawing.Size(219, 20);
            this.txtCanMessageId.TabIndex = 12;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 32);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(18, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "ID";
            // 
            // ctxmCANMessage
            // 
            this.ctxmCANMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddVariable,
            this.tsmiAddDefaultVar,
            this.toolStripSeparator8,
            this.tsmiRefresh,
            this.tsmiMessageSegment,
            this.paramToolStripMenuItem,
            this.mnuEventMessageConvertTo,
            this.mnuWifiLoggingEvent,
            this.toolStripSeparator2,
            this.tsmiMessagePaste,
            this.tsmiMessageDelete,
            this.toolStripSeparator3,
            this.tsmiSortBy});
            this.ctxmCANMessage.Name = "ctxmCANMessage";
            this.ctxmCANMessage.Size = new System.Drawing.Size(181, 264);
            // 
            // tsmiAddVariable
            // 
            this.tsmiAddVariable.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stmiAddVarBoolean,
            this.tsmiAddVarUint8,
            this.tsmiAddVarInt8,
            this.tsmiAddVarUint16,
            this.tsmiAddVarInt16,
            this.tsmiAddVarInt32,
            this.tsmiAddVarUInt32,
            this.tsmiAddVarFloat32,
            this.tsmiAddString,
            this.fragmentedUIntToolStripMenuItem});
            this.tsmiAddVariable.Name = "tsmiAddVariable";
            this.tsmiAddVariable.Size = new System.Drawing.Size(180, 22);
            this.tsmiAddVariable.Text = "Add variable";
            this.tsmiAddVariable.Click += new System.EventHandler(this.tsmiAddVariable_Click);
            // 
            // stmiAddVarBoolean
            // 
            this.stmiAddVarBoolean.Name = "stmiAddVarBoolean";
            this.stmiAddVarBoolean.Size = new System.Drawing.Size(163, 22);
            this.stmiAddVarBoolean.Text = "Boolean";
            this.stmiAddVarBoolean.Click += new System.EventHandler(this.stmiAddVarBoolean_Click);
            // 
            // tsmiAddVarUint8
            // 
            this.tsmiAddVarUint8.Name = "tsmiAddVarUint8";
            this.tsmiAddVarUint8.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddVarUint8.Text = "Uint8";
            this.tsmiAddVarUint8.Click += new System.EventHandler(this.tsmiAddVarUint8_Click);
            // 
            // tsmiAddVarInt8
            // 
            this.tsmiAddVarInt8.Name = "tsmiAddVarInt8";
            this.tsmiAddVarInt8.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddVarInt8.Text = "Int8";
            this.tsmiAddVarInt8.Click += new System.EventHandler(this.tsmiAddVarInt8_Click);
            // 
            // tsmiAddVarUint16
            // 
            this.tsmiAddVarUint16.Name = "tsmiAddVarUint16";
            this.tsmiAddVarUint16.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddVarUint16.Text = "UInt16";
            this.tsmiAddVarUint16.Click += new System.EventHandler(this.tsmiAddVarUint16_Click);
            // 
            // tsmiAddVarInt16
            // 
            this.tsmiAddVarInt16.Name = "tsmiAddVarInt16";
            this.tsmiAddVarInt16.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddVarInt16.Text = "Int16";
            this.tsmiAddVarInt16.Click += new System.EventHandler(this.tsmiAddVarInt16_Click);
            // 
            // tsmiAddVarInt32
            // 
            this.tsmiAddVarInt32.Name = "tsmiAddVarInt32";
            this.tsmiAddVarInt32.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddVarInt32.Text = "Int32";
            this.tsmiAddVarInt32.Click += new System.EventHandler(this.tsmiAddVarInt32_Click);
            // 
            // tsmiAddVarUInt32
            // 
            this.tsmiAddVarUInt32.Name = "tsmiAddVarUInt32";
            this.tsmiAddVarUInt32.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddVarUInt32.Text = "UInt32";
            this.tsmiAddVarUInt32.Click += new System.EventHandler(this.tsmiAddVarUInt32_Click);
            // 
            // tsmiAddVarFloat32
            // 
            this.tsmiAddVarFloat32.Name = "tsmiAddVarFloat32";
            this.tsmiAddVarFloat32.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddVarFloat32.Text = "Float32";
            this.tsmiAddVarFloat32.Click += new System.EventHandler(this.tsmiAddVarFloat32_Click);
            // 
            // tsmiAddString
            // 
            this.tsmiAddString.Name = "tsmiAddString";
            this.tsmiAddString.Size = new System.Drawing.Size(163, 22);
            this.tsmiAddString.Text = "String";
            this.tsmiAddString.Click += new System.EventHandler(this.tsmiAddString_Click);
            // 
            // fragmentedUIntToolStripMenuItem
            // 
            this.fragmentedUIntToolStripMenuItem.Name = "fragmentedUIntToolStripMenuItem";
            this.fragmentedUIntToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.fragmentedUIntToolStripMenuItem.Text = "Fragmented UInt";
            this.fragmentedUIntToolStripMenuItem.Click += new System.EventHandler(this.fragmentedUIntToolStripMenuItem_Click);
            // 
            // tsmiAddDefaultVar
            // 
            this.tsmiAddDefaultVar.Name = "tsmiAddDefaultVar";
            this.tsmiAddDefaultVar.Size = new System.Drawing.Size(180, 22);
            this.tsmiAddDefaultVar.Text = "Add default variable";
            this.tsmiAddDefaultVar.Click += new System.EventHandler(this.tsmiAddDefaultVar_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiRefresh
            // 
            this.tsmiRefresh.Name = "tsmiRefresh";
            this.tsmiRefresh.Size = new System.Drawing.Size(180, 22);
            this.tsmiRefresh.Text = "Refresh";
            this.tsmiRefresh.Click += new System.EventHandler(this.tsmiRefresh_Click);
            // 
            // tsmiMessageSegment
            // 
            this.tsmiMessageSegment.Name = "tsmiMessageSegment";
            this.tsmiMessageSegment.Size = new System.Drawing.Size(180, 22);
            this.tsmiMessageSegment.Text = "Segment";
            this.tsmiMessageSegment.Click += new System.EventHandler(this.tsmiMessageSegment_Click);
            // 
            // paramToolStripMenuItem
            // 
            this.paramToolStripMenuItem.Name = "paramToolStripMenuItem";
            this.paramToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.paramToolStripMenuItem.Text = "Parameter";
            this.paramToolStripMenuItem.Click += new System.EventHandler(this.paramToolStripMenuItem_Click);
            // 
            // mnuEventMessageConvertTo
            // 
            this.mnuEventMessageConvertTo.Name = "mnuEventMessageConvertTo";
            this.mnuEventMessageConvertTo.Size = new System.Drawing.Size(180, 22);
            this.mnuEventMessageConvertTo.Text = "Event";
            this.mnuEventMessageConvertTo.Click += new System.EventHandler(this.mnuEventMessageConvertTo_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiMessagePaste
            // 
            this.tsmiMessagePaste.Name = "tsmiMessagePaste";
            this.tsmiMessagePaste.Size = new System.Drawing.Size(180, 22);
            this.tsmiMessagePaste.Text = "Paste";
            this.tsmiMessagePaste.Click += new System.EventHandler(this.tsmiMessagePaste_Click);
            // 
            // tsmiMessageDelete
            // 
            this.tsmiMessageDelete.Name = "tsmiMessageDelete";
            this.tsmiMessageDelete.Size = new System.Drawing.Size(180, 22);
            this.tsmiMessageDelete.Text = "Delete";
            this.tsmiMessageDelete.Click += new System.EventHandler(this.tsmiMessageDelete_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiSortBy
            // 
            this.tsmiSortBy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stmiSortByStartBit,
            this.tsmiSortByName});
            this.tsmiSortBy.Name = "tsmiSortBy";
            this.tsmiSortBy.Size = new System.Drawing.Size(180, 22);
            this.tsmiSortBy.Text = "Sort By";
            // 
            // stmiSortByStartBit
            // 
            this.stmiSortByStartBit.Name = "stmiSortByStartBit";
            this.stmiSortByStartBit.Size = new System.Drawing.Size(115, 22);
            this.stmiSortByStartBit.Text = "Start Bit";
            this.stmiSortByStartBit.Click += new System.EventHandler(this.stmiSortByStartBit_Click);
            // 
            // tsmiSortByName
            // 
            this.tsmiSortByName.Name = "tsmiSortByName";
            this.tsmiSortByName.Size = new System.Drawing.Size(115, 22);
            this.tsmiSortByName.Text = "Name";
            this.tsmiSortByName.Click += new System.EventHandler(this.tsmiSortByName_Click);
            // 
            // ctxmCANVariable
            // 
            this.ctxmCANVariable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiVariableCopy,
            this.tsmiVariableCut,
            this.toolStripSeparator1,
            this.tsmiVariableDelete});
            this.ctxmCANVariable.Name = "ctxmCANVariable";
            this.ctxmCANVariable.Size = new System.Drawing.Size(108, 76);
            // 
            // tsmiVariableCopy
            // 
            this.tsmiVariableCopy.Name = "tsmiVariableCopy";
            this.tsmiVariableCopy.Size = new System.Drawing.Size(107, 22);
            this.tsmiVariableCopy.Text = "Copy";
            this.tsmiVariableCopy.Click += new System.EventHandler(this.tsmiVariableCopy_Click);
            // 
            // tsmiVariableCut
            // 
            this.tsmiVariableCut.Name = "tsmiVariableCut";
            this.tsmiVariableCut.Size = new System.Drawing.Size(107, 22);
            this.tsmiVariableCut.Text = "Cut";
            this.tsmiVariableCut.Click += new System.EventHandler(this.tsmiVariableCut_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(104, 6);
            // 
            // tsmiVariableDelete
            // 
            this.tsmiVariableDelete.Name = "tsmiVariableDelete";
            this.tsmiVariableDelete.Size = new System.Drawing.Size(107, 22);
            this.tsmiVariableDelete.Text = "Delete";
            this.tsmiVariableDelete.Click += new System.EventHandler(this.tsmiVariableDelete_Click);
            // 
            // btnAddMessage
            // 
            this.btnAddMessage.Location = new System.Drawing.Point(6, 570);
            this.btnAddMessage.Name = "btnAddMessage";
            this.btnAddMessage.Size = new System.Drawing.Size(87, 23);
            this.btnAddMessage.TabIndex = 7;
            this.btnAddMessage.Text = "New message";
            this.btnAddMessage.UseVisualStyleBackColor = true;
            this.btnAddMessage.Click += new System.EventHandler(this.btnAddMessage_Click);
            // 
            // btnAddSegment
            // 
            this.btnAddSegment.Enabled = false;
            this.btnAddSegment.Location = new System.Drawing.Point(99, 571);
            this.btnAddSegment.Name = "btnAddSegment";
            this.btnAddSegment.Size = new System.Drawing.Size(110, 23);
            this.btnAddSegment.TabIndex = 8;
            this.btnAddSegment.Text = "Add Segment";
            this.btnAddSegment.UseVisualStyleBackColor = true;
            this.btnAddSegment.Visible = false;
            this.btnAddSegment.Click += new System.EventHandler(this.btnAddSegment_Click);
            // 
            // ctxmCANSegMessage
            // 
            this.ctxmCANSegMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.tsmiMultiAddSegment,
            this.toolStripSeparator5,
            this.tsmiSegDelete});
            this.ctxmCANSegMessage.Name = "ctxmCANMessage";
            this.ctxmCANSegMessage.Size = new System.Drawing.Size(146, 76);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuItem1.Text = "Refresh";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // tsmiMultiAddSegment
            // 
            this.tsmiMultiAddSegment.Name = "tsmiMultiAddSegment";
            this.tsmiMultiAddSegment.Size = new System.Drawing.Size(145, 22);
            this.tsmiMultiAddSegment.Text = "Add segment";
            this.tsmiMultiAddSegment.Click += new System.EventHandler(this.tsmiMultiAddSegment_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(142, 6);
            // 
            // tsmiSegDelete
            // 
            this.tsmiSegDelete.Name = "tsmiSegDelete";
            this.tsmiSegDelete.Size = new System.Drawing.Size(145, 22);
            this.tsmiSegDelete.Text = "Delete";
            this.tsmiSegDelete.Click += new System.EventHandler(this.tsmiSegDelete_Click);
            // 
            // propAll
            // 
            this.propAll.Location = new System.Drawing.Point(238, 18);
            this.propAll.Name = "propAll";
            this.propAll.Size = new System.Drawing.Size(302, 576);
            this.propAll.TabIndex = 12;
            this.propAll.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propAll_PropertyValueChanged);
            // 
            // ctxmCANMsgSegPart
            // 
            this.ctxmCANMsgSegPart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSegMsgAddVar,
            this.tsmiMsgSegAdd,
            this.toolStripSeparator7,
            this.tsmiMsgSegRefresh,
            this.tsmiMsgSegPaste,
            this.toolStripSeparator6,
            this.tsmiMsgSegDelete,
            this.toolStripSeparator4,
            this.tsmiSegSortBy});
            this.ctxmCANMsgSegPart.Name = "ctxmCANMessage";
            this.ctxmCANMsgSegPart.Size = new System.Drawing.Size(181, 154);
            // 
            // tsmiSegMsgAddVar
            // 
            this.tsmiSegMsgAddVar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSegMsgAddBool,
            this.tsmiSegMsgAddUint8,
            this.tsmiSegMsgAddInt8,
            this.tsmiSegMsgAddUInt16,
            this.tsmiSegMsgAddInt16,
            this.tsmiSegMsgAddUInt32,
            this.tsmiSegMsgAddInt32,
            this.tsmiSegMsgAddFloat32});
            this.tsmiSegMsgAddVar.Name = "tsmiSegMsgAddVar";
            this.tsmiSegMsgAddVar.Size = new System.Drawing.Size(180, 22);
            this.tsmiSegMsgAddVar.Text = "Add variable";
            // 
            // tsmiSegMsgAddBool
            // 
            this.tsmiSegMsgAddBool.Name = "tsmiSegMsgAddBool";
            this.tsmiSegMsgAddBool.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddBool.Text = "Boolean";
            this.tsmiSegMsgAddBool.Click += new System.EventHandler(this.tsmiSegMsgAddBool_Click);
            // 
            // tsmiSegMsgAddUint8
            // 
            this.tsmiSegMsgAddUint8.Name = "tsmiSegMsgAddUint8";
            this.tsmiSegMsgAddUint8.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddUint8.Text = "Uint8";
            this.tsmiSegMsgAddUint8.Click += new System.EventHandler(this.tsmiSegMsgAddUint8_Click);
            // 
            // tsmiSegMsgAddInt8
            // 
            this.tsmiSegMsgAddInt8.Name = "tsmiSegMsgAddInt8";
            this.tsmiSegMsgAddInt8.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddInt8.Text = "Int8";
            this.tsmiSegMsgAddInt8.Click += new System.EventHandler(this.tsmiSegMsgAddInt8_Click);
            // 
            // tsmiSegMsgAddUInt16
            // 
            this.tsmiSegMsgAddUInt16.Name = "tsmiSegMsgAddUInt16";
            this.tsmiSegMsgAddUInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddUInt16.Text = "UInt16";
            this.tsmiSegMsgAddUInt16.Click += new System.EventHandler(this.tsmiSegMsgAddUInt16_Click);
            // 
            // tsmiSegMsgAddInt16
            // 
            this.tsmiSegMsgAddInt16.Name = "tsmiSegMsgAddInt16";
            this.tsmiSegMsgAddInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddInt16.Text = "Int16";
            this.tsmiSegMsgAddInt16.Click += new System.EventHandler(this.tsmiSegMsgAddInt16_Click);
            // 
            // tsmiSegMsgAddUInt32
            // 
            this.tsmiSegMsgAddUInt32.Name = "tsmiSegMsgAddUInt32";
            this.tsmiSegMsgAddUInt32.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddUInt32.Text = "UInt32";
            this.tsmiSegMsgAddUInt32.Click += new System.EventHandler(this.tsmiAddVarUInt32_Click);
            // 
            // tsmiSegMsgAddInt32
            // 
            this.tsmiSegMsgAddInt32.Name = "tsmiSegMsgAddInt32";
            this.tsmiSegMsgAddInt32.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddInt32.Text = "Int32";
            this.tsmiSegMsgAddInt32.Click += new System.EventHandler(this.tsmiAddVarInt32_Click);
            // 
            // tsmiSegMsgAddFloat32
            // 
            this.tsmiSegMsgAddFloat32.Name = "tsmiSegMsgAddFloat32";
            this.tsmiSegMsgAddFloat32.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddFloat32.Text = "Float32";
            this.tsmiSegMsgAddFloat32.Click += new System.EventHandler(this.tsmiAddVarFloat32_Click);
            // 
            // tsmiMsgSegAdd
            // 
            this.tsmiMsgSegAdd.Name = "tsmiMsgSegAdd";
            this.tsmiMsgSegAdd.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegAdd.Text = "Add default variable";
            this.tsmiMsgSegAdd.Click += new System.EventHandler(this.tsmiMsgSegAdd_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiMsgSegRefresh
            // 
            this.tsmiMsgSegRefresh.Name = "tsmiMsgSegRefresh";
            this.tsmiMsgSegRefresh.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegRefresh.Text = "Refresh";
            // 
            // tsmiMsgSegPaste
            // 
            this.tsmiMsgSegPaste.Name = "tsmiMsgSegPaste";
            this.tsmiMsgSegPaste.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegPaste.Text = "Paste";
            this.tsmiMsgSegPaste.Click += new System.EventHandler(this.tsmiMsgSegPaste_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiMsgSegDelete
            // 
            this.tsmiMsgSegDelete.Name = "tsmiMsgSegDelete";
            this.tsmiMsgSegDelete.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegDelete.Text = "Delete";
            this.tsmiMsgSegDelete.Click += new System.EventHandler(this.tsmiMsgSegDelete_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiSegSortBy
            // 
            this.tsmiSegSortBy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSegSortByStartBit,
            this.tsmiSegSortByName});
            this.tsmiSegSortBy.Name = "tsmiSegSortBy";
            this.tsmiSegSortBy.Size = new System.Drawing.Size(180, 22);
            this.tsmiSegSortBy.Text = "Sort By";
            // 
            // tsmiSegSortByStartBit
            // 
            this.tsmiSegSortByStartBit.Name = "tsmiSegSortByStartBit";
            this.tsmiSegSortByStartBit.Size = new System.Drawing.Size(115, 22);
            this.tsmiSegSortByStartBit.Text = "Start Bit";
            this.tsmiSegSortByStartBit.Click += new System.EventHandler(this.stmiSortByStartBit_Click);
            // 
            // tsmiSegSortByName
            // 
            this.tsmiSegSortByName.Name = "tsmiSegSortByName";
            this.tsmiSegSortByName.Size = new System.Drawing.Size(115, 22);
            this.tsmiSegSortByName.Text = "Name";
            this.tsmiSegSortByName.Click += new System.EventHandler(this.tsmiSortByName_Click);
            // 
            // txtFilterCANMessages
            // 
            this.txtFilterCANMessages.Location = new System.Drawing.Point(6, 21);
            this.txtFilterCANMessages.Name = "txtFilterCANMessages";
            this.txtFilterCANMessages.Size = new System.Drawing.Size(226, 20);
            this.txtFilterCANMessages.TabIndex = 16;
            this.txtFilterCANMessages.TextChanged += new System.EventHandler(this.txtFilterCANMessages_TextChanged);
            // 
            // picClear
            // 
            this.picClear.BackColor = System.Drawing.SystemColors.Control;
            this.picClear.Image = global::com.callevio.joy.candef.Properties.Resources.edit_clear;
            this.picClear.Location = new System.Drawing.Point(213, 23);
            this.picClear.Name = "picClear";
            this.picClear.Size = new System.Drawing.Size(16, 16);
            this.picClear.TabIndex = 16;
            this.picClear.TabStop = false;
            this.picClear.Click += new System.EventHandler(this.picClear_Click);
            this.picClear.MouseEnter += new System.EventHandler(this.picClear_MouseEnter);
            this.picClear.MouseLeave += new System.EventHandler(this.picClear_MouseLeave);
            this.picClear.MouseHover += new System.EventHandler(this.picClear_MouseHover);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnMapAllCANVariables);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.txtFilterTags);
            this.groupBox1.Controls.Add(this.txtTagVariableScript);
            this.groupBox1.Controls.Add(this.propTagVariable);
            this.groupBox1.Controls.Add(this.listTagVariable);
            this.groupBox1.Controls.Add(this.treeCANMessages);
            this.groupBox1.Controls.Add(this.picClear);
            this.groupBox1.Controls.Add(this.propAll);
            this.groupBox1.Controls.Add(this.panelCanVariableDetails);
            this.groupBox1.Controls.Add(this.panelCanMessageDetails);
            this.groupBox1.Controls.Add(this.txtFilterCANMessages);
            this.groupBox1.Controls.Add(this.btnAddCANVariable);
            this.groupBox1.Controls.Add(this.btnAddMessage);
            this.groupBox1.Controls.Add(this.btnAddSegment);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1071, 734);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "CAN Definition";
            // 
            // btnMapAllCANVariables
            // 
            this.btnMapAllCANVariables.Location = new System.Drawing.Point(6, 599);
            this.btnMapAllCANVariables.Name = "btnMapAllCANVariables";
            this.btnMapAllCANVariables.Size = new System.Drawing.Size(87, 23);
            this.btnMapAllCANVariables.TabIndex = 23;
            this.btnMapAllCANVariables.Text = "Map to tag";
            this.btnMapAllCANVariables.UseVisualStyleBackColor = true;
            this.btnMapAllCANVariables.Click += new System.EventHandler(this.btnMapAllCANVariables_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.Image = global::com.callevio.joy.candef.Properties.Resources.edit_clear;
            this.pictureBox1.Location = new System.Drawing.Point(778, 23);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(18, 16);
            this.pictureBox1.TabIndex = 21;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.picClear_MouseEnter);
            this.pictureBox1.MouseLeave += new System.EventHandler(this.picClear_MouseLeave);
            // 
            // txtFilterTags
            // 
            this.txtFilterTags.Location = new System.Drawing.Point(546, 21);
            this.txtFilterTags.Name = "txtFilterTags";
            this.txtFilterTags.Size = new System.Drawing.Size(253, 20);
            this.txtFilterTags.TabIndex = 20;
            this.txtFilterTags.TextChanged += new System.EventHandler(this.txtFilterTags_TextChanged);
            // 
            // txtTagVariableScript
            // 
            this.txtTagVariableScript.Location = new System.Drawing.Point(808, 374);
            this.txtTagVariableScript.Name = "txtTagVariableScript";
            this.txtTagVariableScript.Size = new System.Drawing.Size(257, 197);
            this.txtTagVariableScript.TabIndex = 19;
            this.txtTagVariableScript.Text = "";
            this.txtTagVariableScript.TextChanged += new System.EventHandler(this.txtTagVariableScript_TextChanged);
            // 
            // propTagVariable
            // 
            this.propTagVariable.Location = new System.Drawing.Point(808, 47);
            this.propTagVariable.Name = "propTagVariable";
            this.propTagVariable.Size = new System.Drawing.Size(257, 320);
            this.propTagVariable.TabIndex = 18;
            this.propTagVariable.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propTagVariable_PropertyValueChanged);
            // 
            // listTagVariable
            // 
            this.listTagVariable.ContextMenuStrip = this.ctxTagList;
            this.listTagVariable.FormattingEnabled = true;
            this.listTagVariable.Location = new System.Drawing.Point(546, 47);
            this.listTagVariable.Name = "listTagVariable";
            this.listTagVariable.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listTagVariable.Size = new System.Drawing.Size(253, 524);
            this.listTagVariable.TabIndex = 17;
            this.listTagVariable.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listTagVariable_MouseClick);
            this.listTagVariable.SelectedIndexChanged += new System.EventHandler(this.listTagVariable_SelectedIndexChanged);
            // 
            // ctxTagList
            // 
            this.ctxTagList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddTag,
            this.ctxRemoveTag,
            this.ctxChangeTagTo,
            this.tsmiTagList});
            this.ctxTagList.Name = "ctxTagList";
            this.ctxTagList.Size = new System.Drawing.Size(162, 92);
            this.ctxTagList.Opened += new System.EventHandler(this.ctxTagList_Opened);
            // 
            // tsmiAddTag
            // 
            this.tsmiAddTag.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddTagBoolean,
            this.tsmiAddTagInt8,
            this.tsmiAddTagInt16,
            this.tsmiAddTagInt32,
            this.tsmiAddTagUint8,
            this.tsmiAddTagUint16,
            this.tsmiAddTagUint32,
            this.tsmiAddTagString,
            this.tsmiAddTagLookup,
            this.tsmiAddTagFloat32,
            this.toolStripSeparator13,
            this.tsmiAddTagParamDate,
            this.tsmiAddTagParamTime,
            this.tsmiAddTagParamUInt32,
            this.tsmiAddTagParamInt32,
            this.tsmiAddTagParamFloat32});
            this.tsmiAddTag.Name = "tsmiAddTag";
            this.tsmiAddTag.Size = new System.Drawing.Size(161, 22);
            this.tsmiAddTag.Text = "Add Tag";
            this.tsmiAddTag.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // tsmiAddTagBoolean
            // 
            this.tsmiAddTagBoolean.Name = "tsmiAddTagBoolean";
            this.tsmiAddTagBoolean.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagBoolean.Text = "TagBoolean";
            this.tsmiAddTagBoolean.Click += new System.EventHandler(this.tsmiAddTagBoolean_Click);
            // 
            // tsmiAddTagInt8
            // 
            this.tsmiAddTagInt8.Name = "tsmiAddTagInt8";
            this.tsmiAddTagInt8.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagInt8.Text = "TagInt8";
            this.tsmiAddTagInt8.Click += new System.EventHandler(this.tsmiAddTagInt8_Click);
            // 
            // tsmiAddTagInt16
            // 
            this.tsmiAddTagInt16.Name = "tsmiAddTagInt16";
            this.tsmiAddTagInt16.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagInt16.Text = "Int16";
            this.tsmiAddTagInt16.Click += new System.EventHandler(this.tsmiAddTagInt16_Click);
            // 
            // tsmiAddTagInt32
            // 
            this.tsmiAddTagInt32.Name = "tsmiAddTagInt32";
            this.tsmiAddTagInt32.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagInt32.Text = "TagInt32";
            this.tsmiAddTagInt32.Click += new System.EventHandler(this.tsmiAddTagInt32_Click);
            // 
            // tsmiAddTagUint8
            // 
            this.tsmiAddTagUint8.Name = "tsmiAddTagUint8";
            this.tsmiAddTagUint8.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagUint8.Text = "TagUint8";
            this.tsmiAddTagUint8.Click += new System.EventHandler(this.tsmiAddTagUint8_Click);
            // 
            // tsmiAddTagUint16
            // 
            this.tsmiAddTagUint16.Name = "tsmiAddTagUint16";
            this.tsmiAddTagUint16.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagUint16.Text = "TagUint16";
            this.tsmiAddTagUint16.Click += new System.EventHandler(this.tsmiAddTagUint16_Click);
            // 
            // tsmiAddTagUint32
            // 
            this.tsmiAddTagUint32.Name = "tsmiAddTagUint32";
            this.tsmiAddTagUint32.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagUint32.Text = "TagUint32";
            this.tsmiAddTagUint32.Click += new System.EventHandler(this.tsmiAddTagUint32_Click);
            // 
            // tsmiAddTagString
            // 
            this.tsmiAddTagString.Name = "tsmiAddTagString";
            this.tsmiAddTagString.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagString.Text = "TagString";
            this.tsmiAddTagString.Click += new System.EventHandler(this.tsmiAddTagString_Click);
            // 
            // tsmiAddTagLookup
            // 
            this.tsmiAddTagLookup.Name = "tsmiAddTagLookup";
            this.tsmiAddTagLookup.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagLookup.Text = "TagLookup";
            this.tsmiAddTagLookup.Click += new System.EventHandler(this.tsmiAddTagLookup_Click);
            // 
            // tsmiAddTagFloat32
            // 
            this.tsmiAddTagFloat32.Name = "tsmiAddTagFloat32";
            this.tsmiAddTagFloat32.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagFloat32.Text = "TagFloat32";
            this.tsmiAddTagFloat32.Click += new System.EventHandler(this.tsmiAddTagFloat32_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(163, 6);
            // 
            // tsmiAddTagParamDate
            // 
            this.tsmiAddTagParamDate.Name = "tsmiAddTagParamDate";
            this.tsmiAddTagParamDate.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagParamDate.Text = "TagParamDate";
            this.tsmiAddTagParamDate.Click += new System.EventHandler(this.tsmiAddTagParamDate_Click);
            // 
            // tsmiAddTagParamTime
            // 
            this.tsmiAddTagParamTime.Name = "tsmiAddTagParamTime";
            this.tsmiAddTagParamTime.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagParamTime.Text = "TagParamTime";
            this.tsmiAddTagParamTime.Click += new System.EventHandler(this.tsmiAddTagParamTime_Click);
            // 
            // tsmiAddTagParamUInt32
            // 
            this.tsmiAddTagParamUInt32.Name = "tsmiAddTagParamUInt32";
            this.tsmiAddTagParamUInt32.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagParamUInt32.Text = "TagParamUInt32";
            this.tsmiAddTagParamUInt32.Click += new System.EventHandler(this.tsmiAddTagParamUInt32_Click);
            // 
            // tsmiAddTagParamInt32
            // 
            this.tsmiAddTagParamInt32.Name = "tsmiAddTagParamInt32";
            this.tsmiAddTagParamInt32.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagParamInt32.Text = "TagParamInt32";
            this.tsmiAddTagParamInt32.Click += new System.EventHandler(this.tsmiAddTagParamInt32_Click);
            // 
            // tsmiAddTagParamFloat32
            // 
            this.tsmiAddTagParamFloat32.Name = "tsmiAddTagParamFloat32";
            this.tsmiAddTagParamFloat32.Size = new System.Drawing.Size(166, 22);
            this.tsmiAddTagParamFloat32.Text = "TagParamFloat32";
            this.tsmiAddTagParamFloat32.Click += new System.EventHandler(this.tsmiAddTagParamFloat32_Click);
            // 
            // ctxRemoveTag
            // 
            this.ctxRemoveTag.Enabled = false;
            this.ctxRemoveTag.Name = "ctxRemoveTag";
            this.ctxRemoveTag.Size = new System.Drawing.Size(161, 22);
            this.ctxRemoveTag.Text = "Remove Tag(s)";
            this.ctxRemoveTag.Click += new System.EventHandler(this.ctxRemoveTag_Click);
            // 
            // ctxChangeTagTo
            // 
            this.ctxChangeTagTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiChangeTagToBoolean,
            this.tsmiChangeTagToInt8,
            this.tsmiChangeTagToInt16,
            this.tsmiChangeTagToInt32,
            this.tsmiChangeTagToUint8,
            this.tsmiChangeTagToUint16,
            this.tsmiChangeTagToUint32,
            this.tsmiChangeTagToFloat32,
            this.tsmiChangeTagToString,
            this.tagLookupToolStripMenuItem,
            this.toolStripSeparator14,
            this.tsmiChangeToParamDate,
            this.tsmiChangeToParamTime,
            this.tsmiChangeToParamUInt32,
            this.tsmiChangeToParamInt32,
            this.tsmiChangeToParamFloat32});
            this.ctxChangeTagTo.Enabled = false;
            this.ctxChangeTagTo.Name = "ctxChangeTagTo";
            this.ctxChangeTagTo.Size = new System.Drawing.Size(161, 22);
            this.ctxChangeTagTo.Text = "Change Type To";
            // 
            // tsmiChangeTagToBoolean
            // 
            this.tsmiChangeTagToBoolean.Name = "tsmiChangeTagToBoolean";
            this.tsmiChangeTagToBoolean.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToBoolean.Text = "TagBoolean";
            this.tsmiChangeTagToBoolean.Click += new System.EventHandler(this.tsmiChangeTagToBoolean_Click);
            // 
            // tsmiChangeTagToInt8
            // 
            this.tsmiChangeTagToInt8.Name = "tsmiChangeTagToInt8";
            this.tsmiChangeTagToInt8.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToInt8.Text = "TagInt8";
            this.tsmiChangeTagToInt8.Click += new System.EventHandler(this.tsmiChangeTagToInt8_Click);
            // 
            // tsmiChangeTagToInt16
            // 
            this.tsmiChangeTagToInt16.Name = "tsmiChangeTagToInt16";
            this.tsmiChangeTagToInt16.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToInt16.Text = "TagInt16";
            this.tsmiChangeTagToInt16.Click += new System.EventHandler(this.tsmiChangeTagToInt16_Click);
            // 
            // tsmiChangeTagToInt32
            // 
            this.tsmiChangeTagToInt32.Name = "tsmiChangeTagToInt32";
            this.tsmiChangeTagToInt32.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToInt32.Text = "TagInt32";
            this.tsmiChangeTagToInt32.Click += new System.EventHandler(this.tsmiChangeTagToInt32_Click);
            // 
            // tsmiChangeTagToUint8
            // 
            this.tsmiChangeTagToUint8.Name = "tsmiChangeTagToUint8";
            this.tsmiChangeTagToUint8.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToUint8.Text = "TagUint8";
            this.tsmiChangeTagToUint8.Click += new System.EventHandler(this.tsmiChangeTagToUint8_Click);
            // 
            // tsmiChangeTagToUint16
            // 
            this.tsmiChangeTagToUint16.Name = "tsmiChangeTagToUint16";
            this.tsmiChangeTagToUint16.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToUint16.Text = "TagUint16";
            this.tsmiChangeTagToUint16.Click += new System.EventHandler(this.tsmiChangeTagToUint16_Click);
            // 
            // tsmiChangeTagToUint32
            // 
            this.tsmiChangeTagToUint32.Name = "tsmiChangeTagToUint32";
            this.tsmiChangeTagToUint32.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToUint32.Text = "TagUint32";
            this.tsmiChangeTagToUint32.Click += new System.EventHandler(this.tsmiChangeTagToUint32_Click);
            // 
            // tsmiChangeTagToFloat32
            // 
            this.tsmiChangeTagToFloat32.Name = "tsmiChangeTagToFloat32";
            this.tsmiChangeTagToFloat32.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToFloat32.Text = "TagFloat32";
            this.tsmiChangeTagToFloat32.Click += new System.EventHandler(this.tsmiChangeTagToFloat32_Click);
            // 
            // tsmiChangeTagToString
            // 
            this.tsmiChangeTagToString.Name = "tsmiChangeTagToString";
            this.tsmiChangeTagToString.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeTagToString.Text = "TagString";
            this.tsmiChangeTagToString.Click += new System.EventHandler(this.tsmiChangeTagToString_Click);
            // 
            // tagLookupToolStripMenuItem
            // 
            this.tagLookupToolStripMenuItem.Name = "tagLookupToolStripMenuItem";
            this.tagLookupToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.tagLookupToolStripMenuItem.Text = "TagLookup";
            this.tagLookupToolStripMenuItem.Click += new System.EventHandler(this.tagLookupToolStripMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(163, 6);
            // 
            // tsmiChangeToParamDate
            // 
            this.tsmiChangeToParamDate.Name = "tsmiChangeToParamDate";
            this.tsmiChangeToParamDate.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeToParamDate.Text = "TagParamDate";
            this.tsmiChangeToParamDate.Click += new System.EventHandler(this.tsmiChangeToParamDate_Click);
            // 
            // tsmiChangeToParamTime
            // 
            this.tsmiChangeToParamTime.Name = "tsmiChangeToParamTime";
            this.tsmiChangeToParamTime.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeToParamTime.Text = "TagParamTime";
            this.tsmiChangeToParamTime.Click += new System.EventHandler(this.tsmiChangeToParamTime_Click);
            // 
            // tsmiChangeToParamUInt32
            // 
            this.tsmiChangeToParamUInt32.Name = "tsmiChangeToParamUInt32";
            this.tsmiChangeToParamUInt32.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeToParamUInt32.Text = "TagParamUInt32";
            this.tsmiChangeToParamUInt32.Click += new System.EventHandler(this.tsmiChangeToParamUInt32_Click);
            // 
            // tsmiChangeToParamInt32
            // 
            this.tsmiChangeToParamInt32.Name = "tsmiChangeToParamInt32";
            this.tsmiChangeToParamInt32.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeToParamInt32.Text = "TagParamInt32";
            this.tsmiChangeToParamInt32.Click += new System.EventHandler(this.tsmiChangeToParamInt32_Click);
            // 
            // tsmiChangeToParamFloat32
            // 
            this.tsmiChangeToParamFloat32.Name = "tsmiChangeToParamFloat32";
            this.tsmiChangeToParamFloat32.Size = new System.Drawing.Size(166, 22);
            this.tsmiChangeToParamFloat32.Text = "TagParamFloat32";
            this.tsmiChangeToParamFloat32.Click += new System.EventHandler(this.tsmiChangeToParamFloat32_Click);
            // 
            // tsmiTagList
            // 
            this.tsmiTagList.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiTagListSortByName});
            this.tsmiTagList.Name = "tsmiTagList";
            this.tsmiTagList.Size = new System.Drawing.Size(161, 22);
            this.tsmiTagList.Text = "Sort By";
            // 
            // tsmiTagListSortByName
            // 
            this.tsmiTagListSortByName.Name = "tsmiTagListSortByName";
            this.tsmiTagListSortByName.Size = new System.Drawing.Size(106, 22);
            this.tsmiTagListSortByName.Text = "Name";
            this.tsmiTagListSortByName.Click += new System.EventHandler(this.tsmiTagListSortByName_Click);
            // 
            // ctxTagItem
            // 
            this.ctxTagItem.Name = "ctxTagItem";
            this.ctxTagItem.Size = new System.Drawing.Size(61, 4);
            // 
            // ctxmCANParamMessage
            // 
            this.ctxmCANParamMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripSeparator9,
            this.toolStripMenuItem4});
            this.ctxmCANParamMessage.Name = "ctxmCANMessage";
            this.ctxmCANParamMessage.Size = new System.Drawing.Size(154, 76);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(153, 22);
            this.toolStripMenuItem2.Text = "Refresh";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(153, 22);
            this.toolStripMenuItem3.Text = "Add Parameter";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(150, 6);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(153, 22);
            this.toolStripMenuItem4.Text = "Delete";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // 
            // ctxmCANMsgParamPart
            // 
            this.ctxmCANMsgParamPart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem5,
            this.toolStripMenuItem14,
            this.toolStripSeparator10,
            this.toolStripMenuItem15,
            this.toolStripMenuItem16,
            this.toolStripSeparator11,
            this.toolStripMenuItem17,
            this.toolStripSeparator12,
            this.toolStripMenuItem18});
            this.ctxmCANMsgParamPart.Name = "ctxmCANMessage";
            this.ctxmCANMsgParamPart.Size = new System.Drawing.Size(181, 154);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem11,
            this.date32ToolStripMenuItem,
            this.time32ToolStripMenuItem});
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem5.Text = "Add variable";
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(113, 22);
            this.toolStripMenuItem11.Text = "UInt32";
            this.toolStripMenuItem11.Click += new System.EventHandler(this.toolStripMenuItem11_Click);
            // 
            // date32ToolStripMenuItem
            // 
            this.date32ToolStripMenuItem.Name = "date32ToolStripMenuItem";
            this.date32ToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.date32ToolStripMenuItem.Text = "Date32";
            this.date32ToolStripMenuItem.Click += new System.EventHandler(this.date32ToolStripMenuItem_Click);
            // 
            // time32ToolStripMenuItem
            // 
            this.time32ToolStripMenuItem.Name = "time32ToolStripMenuItem";
            this.time32ToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            this.time32ToolStripMenuItem.Text = "Time32";
            this.time32ToolStripMenuItem.Click += new System.EventHandler(this.time32ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem14.Text = "Add default variable";
            this.toolStripMenuItem14.Click += new System.EventHandler(this.toolStripMenuItem14_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            this.toolStripMenuItem15.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem15.Text = "Refresh";
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            this.toolStripMenuItem16.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem16.Text = "Paste";
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItem17
            // 
            this.toolStripMenuItem17.Name = "toolStripMenuItem17";
            this.toolStripMenuItem17.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem17.Text = "Delete";
            this.toolStripMenuItem17.Click += new System.EventHandler(this.toolStripMenuItem17_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItem18
            // 
            this.toolStripMenuItem18.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem19,
            this.toolStripMenuItem20});
            this.toolStripMenuItem18.Name = "toolStripMenuItem18";
            this.toolStripMenuItem18.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem18.Text = "Sort By";
            // 
            // toolStripMenuItem19
            // 
            this.toolStripMenuItem19.Name = "toolStripMenuItem19";
            this.toolStripMenuItem19.Size = new System.Drawing.Size(115, 22);
            this.toolStripMenuItem19.Text = "Start Bit";
            // 
            // toolStripMenuItem20
            // 
            this.toolStripMenuItem20.Name = "toolStripMenuItem20";
            this.toolStripMenuItem20.Size = new System.Drawing.Size(115, 22);
            this.toolStripMenuItem20.Text = "Name";
            // 
            // ctxCANEvtMsg
            // 
            this.ctxCANEvtMsg.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctmDeleteEvtMsg});
            this.ctxCANEvtMsg.Name = "ctxCANEvtMsg";
            this.ctxCANEvtMsg.Size = new System.Drawing.Size(153, 48);
            // 
            // ctmDeleteEvtMsg
            // 
            this.ctmDeleteEvtMsg.Name = "ctmDeleteEvtMsg";
            this.ctmDeleteEvtMsg.Size = new System.Drawing.Size(152, 22);
            this.ctmDeleteEvtMsg.Text = "Delete";
            this.ctmDeleteEvtMsg.Click += new System.EventHandler(this.ctmDeleteEvtMsg_Click);
            // 
            // mnuWifiLoggingEvent
            // 
            this.mnuWifiLoggingEvent.Name = "mnuWifiLoggingEvent";
            this.mnuWifiLoggingEvent.Size = new System.Drawing.Size(180, 22);
            this.mnuWifiLoggingEvent.Text = "WiFi Logging";
            this.mnuWifiLoggingEvent.Click += new System.EventHandler(this.mnuWifiLoggingEvent_Click);
            // 
            // VariableForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1071, 734);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "VariableForm";
            this.Text = "CANdef";
            this.Load += new System.EventHandler(this.CANEditorForm_Load);
            this.panelCanVariableDetails.ResumeLayout(false);
            this.panelCanVariableDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stepVariableStartBit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtVariableOtherSize)).EndInit();
            this.panelCanMessageDetails.ResumeLayout(false);
            this.panelCanMessageDetails.PerformLayout();
            this.ctxmCANMessage.ResumeLayout(false);
            this.ctxmCANVariable.ResumeLayout(false);
            this.ctxmCANSegMessage.ResumeLayout(false);
            this.ctxmCANMsgSegPart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picClear)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ctxTagList.ResumeLayout(false);
            this.ctxmCANParamMessage.ResumeLayout(false);
            this.ctxmCANMsgParamPart.ResumeLayout(false);
            this.ctxCANEvtMsg.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelCanVariableDetails;
        private System.Windows.Forms.TextBox txtCanMessageName;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.PictureBox picClear;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RichTextBox txtCanMessageDescription;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtCanMessageId;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ContextMenuStrip ctxmCANVariable;
        private System.Windows.Forms.ToolStripMenuItem tsmiVariableDelete;
        private System.Windows.Forms.ContextMenuStrip ctxmCANMessage;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVariable;
        private System.Windows.Forms.ToolStripMenuItem tsmiMessageDelete;
        private System.Windows.Forms.Button btnAddMessage;
        private System.Windows.Forms.ToolStripMenuItem stmiAddVarBoolean;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUint8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUint16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarFloat32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddString;
        private System.Windows.Forms.TreeView treeCANMessages;
        private System.Windows.Forms.Button btnAddCANVariable;
        private System.Windows.Forms.Panel panelCanMessageDetails;
        private System.Windows.Forms.Button btnSaveMessage;
        private System.Windows.Forms.Button btnSaveVariable;
        private System.Windows.Forms.RichTextBox txtVariableDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtVariableName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown stepVariableStartBit;
        private System.Windows.Forms.NumericUpDown txtVariableOtherSize;
        private System.Windows.Forms.Label lblVariableOtherSize;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboVariableSize;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ToolStripMenuItem fragmentedUIntToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddDefaultVar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiVariableCopy;
        private System.Windows.Forms.ToolStripMenuItem tsmiVariableCut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiMessagePaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
        private System.Windows.Forms.Button btnAddSegment;
        private System.Windows.Forms.ContextMenuStrip ctxmCANSegMessage;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiMultiAddSegment;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegDelete;
        private System.Windows.Forms.ToolStripMenuItem tsmiMessageSegment;
        private System.Windows.Forms.PropertyGrid propAll;
        private System.Windows.Forms.TextBox txtFilterCANMessages;
        private System.Windows.Forms.ToolStripMenuItem tsmiSortBy;
        private System.Windows.Forms.ToolStripMenuItem tsmiSortByName;
        private System.Windows.Forms.ToolStripMenuItem stmiSortByStartBit;
        private System.Windows.Forms.PropertyGrid propTagVariable;
        private System.Windows.Forms.ListBox listTagVariable;
        private System.Windows.Forms.RichTextBox txtTagVariableScript;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTag;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagBoolean;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagUint8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagUint16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagUint32;
        private System.Windows.Forms.TextBox txtFilterTags;
        private System.Windows.Forms.ToolStripMenuItem ctxRemoveTag;
        private System.Windows.Forms.ToolStripMenuItem ctxChangeTagTo;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToBoolean;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToUint8;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToUint16;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToUint32;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtVariableOffset;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtVariableScaling;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtVariableUnit;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddVar;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddBool;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUint8;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddFloat32;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegRefresh;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ContextMenuStrip ctxmCANMsgSegPart;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegSortBy;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegSortByStartBit;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegSortByName;
        private System.Windows.Forms.ToolStripMenuItem tsmiTagList;
        private System.Windows.Forms.ToolStripMenuItem tsmiTagListSortByName;
        private System.Windows.Forms.ContextMenuStrip ctxTagItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagLookup;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagFloat32;
        private System.Windows.Forms.ToolStripMenuItem tagLookupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToFloat32;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToString;
        private System.Windows.Forms.ContextMenuStrip ctxTagList;
        private System.Windows.Forms.Button btnMapAllCANVariables;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem paramToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ContextMenuStrip ctxmCANParamMessage;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ContextMenuStrip ctxmCANMsgParamPart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem17;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem18;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem19;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem20;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem date32ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem time32ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamDate;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamTime;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamUInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamFloat32;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamDate;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamTime;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamUInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamFloat32;
        private System.Windows.Forms.ContextMenuStrip ctxCANEvtMsg;
        private System.Windows.Forms.ToolStripMenuItem ctmDeleteEvtMsg;
        private System.Windows.Forms.ToolStripMenuItem mnuEventMessageConvertTo;
        private System.Windows.Forms.ToolStripMenuItem mnuWifiLoggingEvent;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddTagString;
    }
}
