namespace com.callevio.joy.TagViewer
{
    partial class TagViewerSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagViewerSettings));
            this.txtServiceAddress = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.lblOtherZone = new System.Windows.Forms.Label();
            this.cmbOtherTimeZone = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbTimezoneType = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbExportViewerType = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.radExportTagged = new System.Windows.Forms.RadioButton();
            this.radExportTabular = new System.Windows.Forms.RadioButton();
            this.btnSave = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.numStepInterval = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtServicePort = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.txtNotification = new System.Windows.Forms.ToolStripStatusLabel();
            this.grpServiceOptions = new System.Windows.Forms.GroupBox();
            this.grpExportOptions = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cmbRetrievalMode = new System.Windows.Forms.ComboBox();
            this.txtBooleanFalse = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtBooleanTrue = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.btnSaveAndClose = new System.Windows.Forms.Button();
            this.chkLogNotification = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStepInterval)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.grpServiceOptions.SuspendLayout();
            this.grpExportOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtServiceAddress
            // 
            this.txtServiceAddress.Location = new System.Drawing.Point(104, 19);
            this.txtServiceAddress.Name = "txtServiceAddress";
            this.txtServiceAddress.Size = new System.Drawing.Size(162, 20);
            this.txtServiceAddress.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Service Address";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.cmbLanguage);
            this.groupBox1.Controls.Add(this.lblOtherZone);
            this.groupBox1.Controls.Add(this.cmbOtherTimeZone);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.cmbTimezoneType);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cmbExportViewerType);
            this.groupBox1.Location = new System.Drawing.Point(12, 109);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(272, 148);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Misc";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(14, 43);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(55, 13);
            this.label9.TabIndex = 17;
            this.label9.Text = "Language";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(104, 40);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(118, 21);
            this.cmbLanguage.TabIndex = 18;
            // 
            // lblOtherZone
            // 
            this.lblOtherZone.AutoSize = true;
            this.lblOtherZone.Location = new System.Drawing.Point(14, 104);
            this.lblOtherZone.Name = "lblOtherZone";
            this.lblOtherZone.Size = new System.Drawing.Size(53, 13);
            this.lblOtherZone.TabIndex = 15;
            this.lblOtherZone.Text = "Timezone";
            this.lblOtherZone.Visible = false;
            // 
            // cmbOtherTimeZone
            // 
            this.cmbOtherTimeZone.FormattingEnabled = true;
            this.cmbOtherTimeZone.Location = new System.Drawing.Point(104, 101);
            this.cmbOtherTimeZone.Name = "cmbOtherTimeZone";
            this.cmbOtherTimeZone.Size = new System.Drawing.Size(162, 21);
            this.cmbOtherTimeZone.TabIndex = 16;
            this.cmbOtherTimeZone.Visible = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(14, 78);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(80, 13);
            this.label8.TabIndex = 13;
            this.label8.Text = "Timezone Type";
            // 
            // cmbTimezoneType
            // 
            this.cmbTimezoneType.FormattingEnabled = true;
            this.cmbTimezoneType.Location = new System.Drawing.Point(104, 74);
            this.cmbTimezoneType.Name = "cmbTimezoneType";
            this.cmbTimezoneType.Size = new System.Drawing.Size(118, 21);
            this.cmbTimezoneType.TabIndex = 14;
            this.cmbTimezoneType.SelectedIndexChanged += new System.EventHandler(this.cmbTimezoneType_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(39, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Viewer";
            // 
            // cmbExportViewerType
            // 
            this.cmbExportViewerType.FormattingEnabled = true;
            this.cmbExportViewerType.Location = new System.Drawing.Point(104, 13);
            this.cmbExportViewerType.Name = "cmbExportViewerType";
            this.cmbExportViewerType.Size = new System.Drawing.Size(118, 21);
            this.cmbExportViewerType.TabIndex = 12;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 75);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "Export Type";
            // 
            // radExportTagged
            // 
            this.radExportTagged.AutoSize = true;
            this.radExportTagged.Location = new System.Drawing.Point(168, 73);
            this.radExportTagged.Name = "radExportTagged";
            this.radExportTagged.Size = new System.Drawing.Size(62, 17);
            this.radExportTagged.TabIndex = 10;
            this.radExportTagged.TabStop = true;
            this.radExportTagged.Text = "Tagged";
            this.radExportTagged.UseVisualStyleBackColor = true;
            // 
            // radExportTabular
            // 
            this.radExportTabular.AutoSize = true;
            this.radExportTabular.Location = new System.Drawing.Point(104, 73);
            this.radExportTabular.Name = "radExportTabular";
            this.radExportTabular.Size = new System.Drawing.Size(61, 17);
            this.radExportTabular.TabIndex = 9;
            this.radExportTabular.TabStop = true;
            this.radExportTabular.Text = "Tabular";
            this.radExportTabular.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.Location = new System.Drawing.Point(12, 438);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 13;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(210, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "ms";
            // 
            // numStepInterval
            // 
            this.numStepInterval.Location = new System.Drawing.Point(104, 47);
            this.numStepInterval.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numStepInterval.Name = "numStepInterval";
            this.numStepInterval.Size = new System.Drawing.Size(100, 20);
            this.numStepInterval.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 50);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Step Interval";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Service Port";
            // 
            // txtServicePort
            // 
            this.txtServicePort.Location = new System.Drawing.Point(104, 45);
            this.txtServicePort.Name = "txtServicePort";
            this.txtServicePort.Size = new System.Drawing.Size(77, 20);
            this.txtServicePort.TabIndex = 3;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.txtNotification});
            this.statusStrip1.Location = new System.Drawing.Point(0, 465);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(296, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // txtNotification
            // 
            this.txtNotification.Name = "txtNotification";
            this.txtNotification.Size = new System.Drawing.Size(0, 17);
            // 
            // grpServiceOptions
            // 
            this.grpServiceOptions.Controls.Add(this.chkLogNotification);
            this.grpServiceOptions.Controls.Add(this.txtServicePort);
            this.grpServiceOptions.Controls.Add(this.txtServiceAddress);
            this.grpServiceOptions.Controls.Add(this.label1);
            this.grpServiceOptions.Controls.Add(this.label2);
            this.grpServiceOptions.Location = new System.Drawing.Point(12, 12);
            this.grpServiceOptions.Name = "grpServiceOptions";
            this.grpServiceOptions.Size = new System.Drawing.Size(272, 91);
            this.grpServiceOptions.TabIndex = 2;
            this.grpServiceOptions.TabStop = false;
            this.grpServiceOptions.Text = "Service details";
            // 
            // grpExportOptions
            // 
            this.grpExportOptions.Controls.Add(this.label12);
            this.grpExportOptions.Controls.Add(this.cmbRetrievalMode);
            this.grpExportOptions.Controls.Add(this.txtBooleanFalse);
            this.grpExportOptions.Controls.Add(this.label11);
            this.grpExportOptions.Controls.Add(this.txtBooleanTrue);
            this.grpExportOptions.Controls.Add(this.label10);
            this.grpExportOptions.Controls.Add(this.label6);
            this.grpExportOptions.Controls.Add(this.label3);
            this.grpExportOptions.Controls.Add(this.radExportTagged);
            this.grpExportOptions.Controls.Add(this.numStepInterval);
            this.grpExportOptions.Controls.Add(this.radExportTabular);
            this.grpExportOptions.Controls.Add(this.label5);
            this.grpExportOptions.Location = new System.Drawing.Point(12, 264);
            this.grpExportOptions.Name = "grpExportOptions";
            this.grpExportOptions.Size = new System.Drawing.Size(272, 157);
            this.grpExportOptions.TabIndex = 3;
            this.grpExportOptions.TabStop = false;
            this.grpExportOptions.Text = "Export options";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(14, 27);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(79, 13);
            this.label12.TabIndex = 20;
            this.label12.Text = "Retrieval Mode";
            // 
            // cmbRetrievalMode
            // 
            this.cmbRetrievalMode.FormattingEnabled = true;
            this.cmbRetrievalMode.Items.AddRange(new object[] {
            "Intervalled",
            "On Change Only",
            "Intervalled Change"});
            this.cmbRetrievalMode.Location = new System.Drawing.Point(104, 19);
            this.cmbRetrievalMode.Name = "cmbRetrievalMode";
            this.cmbRetrievalMode.Size = new System.Drawing.Size(162, 21);
            this.cmbRetrievalMode.TabIndex = 19;
            this.cmbRetrievalMode.SelectedIndexChanged += new System.EventHandler(this.cmbRetrievalMode_SelectedIndexChanged);
            // 
            // txtBooleanFalse
            // 
            this.txtBooleanFalse.Location = new System.Drawing.Point(104, 127);
            this.txtBooleanFalse.Name = "txtBooleanFalse";
            this.txtBooleanFalse.Size = new System.Drawing.Size(100, 20);
            this.txtBooleanFalse.TabIndex = 18;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(14, 130);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(74, 13);
            this.label11.TabIndex = 17;
            this.label11.Text = "Boolean False";
            // 
            // txtBooleanTrue
            // 
            this.txtBooleanTrue.Location = new System.Drawing.Point(104, 101);
            this.txtBooleanTrue.Name = "txtBooleanTrue";
            this.txtBooleanTrue.Size = new System.Drawing.Size(100, 20);
            this.txtBooleanTrue.TabIndex = 16;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 104);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(71, 13);
            this.label10.TabIndex = 15;
            this.label10.Text = "Boolean True";
            // 
            // btnSaveAndClose
            // 
            this.btnSaveAndClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSaveAndClose.Location = new System.Drawing.Point(93, 438);
            this.btnSaveAndClose.Name = "btnSaveAndClose";
            this.btnSaveAndClose.Size = new System.Drawing.Size(87, 23);
            this.btnSaveAndClose.TabIndex = 14;
            this.btnSaveAndClose.Text = "Save && Close";
            this.btnSaveAndClose.UseVisualStyleBackColor = true;
            this.btnSaveAndClose.Click += new System.EventHandler(this.btnSaveAndClose_Click);
            // 
            // chkLogNotification
            // 
            this.chkLogNotification.AutoSize = true;
            this.chkLogNotification.Location = new System.Drawing.Point(17, 68);
            this.chkLogNotification.Name = "chkLogNotification";
            this.chkLogNotification.Size = new System.Drawing.Size(163, 17);
            this.chkLogNotification.TabIndex = 4;
            this.chkLogNotification.Text = "Enable log notification popup";
            this.chkLogNotification.UseVisualStyleBackColor = true;
            // 
            // TagViewerSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(296, 487);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnSaveAndClose);
            this.Controls.Add(this.grpExportOptions);
            this.Controls.Add(this.grpServiceOptions);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TagViewerSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.TagViewerSettings_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStepInterval)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.grpServiceOptions.ResumeLayout(false);
            this.grpServiceOptions.PerformLayout();
            this.grpExportOptions.ResumeLayout(false);
            this.grpExportOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtServiceAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numStepInterval;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtServicePort;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel txtNotification;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton radExportTagged;
        private System.Windows.Forms.RadioButton radExportTabular;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbExportViewerType;
        private System.Windows.Forms.GroupBox grpServiceOptions;
        private System.Windows.Forms.GroupBox grpExportOptions;
        private System.Windows.Forms.Button btnSaveAndClose;
        private System.Windows.Forms.Label lblOtherZone;
        private System.Windows.Forms.ComboBox cmbOtherTimeZone;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cmbTimezoneType;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbLanguage;
        private System.Windows.Forms.TextBox txtBooleanFalse;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtBooleanTrue;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cmbRetrievalMode;
        private System.Windows.Forms.CheckBox chkLogNotification;
    }
}
