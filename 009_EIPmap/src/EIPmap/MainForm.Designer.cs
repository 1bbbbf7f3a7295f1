namespace EIPmap
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ctxmAddVarToEIP = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCheckEIPMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRunCheck = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveProject = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiProjectSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiImportCANDef = new System.Windows.Forms.ToolStripMenuItem();
            this.cANDefinitionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportEIPMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiExportDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiExportScanner = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportEDS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMainStrip = new System.Windows.Forms.MenuStrip();
            this.tsmiViewForms = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiViewEIPMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiViewProjectDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiViewNotification = new System.Windows.Forms.ToolStripMenuItem();
            this.assemblyLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsNotification = new System.Windows.Forms.ToolStrip();
            this.tsinfoProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.tsInfoGeneral = new System.Windows.Forms.ToolStripLabel();
            this.tsinfoNotification = new System.Windows.Forms.ToolStripLabel();
            this.dPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.mnuMainStrip.SuspendLayout();
            this.tsNotification.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctxmAddVarToEIP
            // 
            this.ctxmAddVarToEIP.Name = "ctxmAddVarToEIP";
            this.ctxmAddVarToEIP.Size = new System.Drawing.Size(61, 4);
            // 
            // tsmiCheckEIPMapping
            // 
            this.tsmiCheckEIPMapping.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiRunCheck});
            this.tsmiCheckEIPMapping.Enabled = false;
            this.tsmiCheckEIPMapping.Name = "tsmiCheckEIPMapping";
            this.tsmiCheckEIPMapping.Size = new System.Drawing.Size(72, 20);
            this.tsmiCheckEIPMapping.Text = "Validation";
            // 
            // tsmiRunCheck
            // 
            this.tsmiRunCheck.Name = "tsmiRunCheck";
            this.tsmiRunCheck.Size = new System.Drawing.Size(107, 22);
            this.tsmiRunCheck.Text = "Check";
            this.tsmiRunCheck.Click += new System.EventHandler(this.tsmiCheckEIPMapping_Click_1);
            // 
            // tsmiSaveProject
            // 
            this.tsmiSaveProject.Enabled = false;
            this.tsmiSaveProject.Name = "tsmiSaveProject";
            this.tsmiSaveProject.Size = new System.Drawing.Size(162, 22);
            this.tsmiSaveProject.Text = "Save";
            this.tsmiSaveProject.Click += new System.EventHandler(this.tsmiSaveProject_Click);
            // 
            // tsmiProjectSaveAs
            // 
            this.tsmiProjectSaveAs.Enabled = false;
            this.tsmiProjectSaveAs.Name = "tsmiProjectSaveAs";
            this.tsmiProjectSaveAs.Size = new System.Drawing.Size(162, 22);
            this.tsmiProjectSaveAs.Text = "Save As...";
            this.tsmiProjectSaveAs.Click += new System.EventHandler(this.tsmiProjectSaveAs_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(159, 6);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFileNew,
            this.tsmiFileOpen,
            this.toolStripSeparator7,
            this.tsmiSaveProject,
            this.tsmiProjectSaveAs,
            this.toolStripSeparator1,
            this.tsmiImportCANDef,
            this.tsmiExportEIPMapping,
            this.toolStripSeparator3,
            this.tsmiExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // tsmiFileNew
            // 
            this.tsmiFileNew.Name = "tsmiFileNew";
            this.tsmiFileNew.Size = new System.Drawing.Size(162, 22);
            this.tsmiFileNew.Text = "&New EIP project";
            this.tsmiFileNew.Click += new System.EventHandler(this.tsmiFileNew_Click);
            // 
            // tsmiFileOpen
            // 
            this.tsmiFileOpen.Name = "tsmiFileOpen";
            this.tsmiFileOpen.Size = new System.Drawing.Size(162, 22);
            this.tsmiFileOpen.Text = "&Open EIP project";
            this.tsmiFileOpen.Click += new System.EventHandler(this.tsmiFileOpen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(159, 6);
            // 
            // tsmiImportCANDef
            // 
            this.tsmiImportCANDef.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cANDefinitionsToolStripMenuItem});
            this.tsmiImportCANDef.Enabled = false;
            this.tsmiImportCANDef.Name = "tsmiImportCANDef";
            this.tsmiImportCANDef.Size = new System.Drawing.Size(162, 22);
            this.tsmiImportCANDef.Text = "Import";
            // 
            // cANDefinitionsToolStripMenuItem
            // 
            this.cANDefinitionsToolStripMenuItem.Name = "cANDefinitionsToolStripMenuItem";
            this.cANDefinitionsToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.cANDefinitionsToolStripMenuItem.Text = "CAN definitions";
            this.cANDefinitionsToolStripMenuItem.Click += new System.EventHandler(this.cANDefinitionsToolStripMenuItem_Click);
            // 
            // tsmiExportEIPMapping
            // 
            this.tsmiExportEIPMapping.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiExportDevice,
            this.tmiExportScanner,
            this.tsmiExportEDS});
            this.tsmiExportEIPMapping.Enabled = false;
            this.tsmiExportEIPMapping.Name = "tsmiExportEIPMapping";
            this.tsmiExportEIPMapping.Size = new System.Drawing.Size(162, 22);
            this.tsmiExportEIPMapping.Text = "Export";
            // 
            // tmiExportDevice
            // 
            this.tmiExportDevice.Name = "tmiExportDevice";
            this.tmiExportDevice.Size = new System.Drawing.Size(169, 22);
            this.tmiExportDevice.Text = "Device/Target";
            this.tmiExportDevice.Click += new System.EventHandler(this.tmiExportDevice_Click);
            // 
            // tmiExportScanner
            // 
            this.tmiExportScanner.Name = "tmiExportScanner";
            this.tmiExportScanner.Size = new System.Drawing.Size(169, 22);
            this.tmiExportScanner.Text = "Scanner/Emulator";
            this.tmiExportScanner.Click += new System.EventHandler(this.tmiExportScanner_Click_1);
            // 
            // tsmiExportEDS
            // 
            this.tsmiExportEDS.Name = "tsmiExportEDS";
            this.tsmiExportEDS.Size = new System.Drawing.Size(169, 22);
            this.tsmiExportEDS.Text = "EDS File";
            this.tsmiExportEDS.Click += new System.EventHandler(this.tsmiExportEDS_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(159, 6);
            // 
            // tsmiExit
            // 
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new System.Drawing.Size(162, 22);
            this.tsmiExit.Text = "E&xit";
            this.tsmiExit.Click += new System.EventHandler(this.tsmiExit_Click);
            // 
            // mnuMainStrip
            // 
            this.mnuMainStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.tsmiCheckEIPMapping,
            this.tsmiViewForms,
            this.tsmiAbout});
            this.mnuMainStrip.Location = new System.Drawing.Point(0, 0);
            this.mnuMainStrip.Name = "mnuMainStrip";
            this.mnuMainStrip.Size = new System.Drawing.Size(1008, 24);
            this.mnuMainStrip.TabIndex = 16;
            this.mnuMainStrip.Text = "menuStrip1";
            // 
            // tsmiViewForms
            // 
            this.tsmiViewForms.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiViewEIPMapping,
            this.tsmiViewProjectDetails,
            this.tsmiViewNotification,
            this.assemblyLayoutToolStripMenuItem});
            this.tsmiViewForms.Enabled = false;
            this.tsmiViewForms.Name = "tsmiViewForms";
            this.tsmiViewForms.Size = new System.Drawing.Size(44, 20);
            this.tsmiViewForms.Text = "View";
            // 
            // tsmiViewEIPMapping
            // 
            this.tsmiViewEIPMapping.Name = "tsmiViewEIPMapping";
            this.tsmiViewEIPMapping.Size = new System.Drawing.Size(164, 22);
            this.tsmiViewEIPMapping.Text = "EIP Mapping";
            this.tsmiViewEIPMapping.Click += new System.EventHandler(this.tsmiViewEIPMapping_Click);
            // 
            // tsmiViewProjectDetails
            // 
            this.tsmiViewProjectDetails.Name = "tsmiViewProjectDetails";
            this.tsmiViewProjectDetails.Size = new System.Drawing.Size(164, 22);
            this.tsmiViewProjectDetails.Text = "Project Details";
            this.tsmiViewProjectDetails.Click += new System.EventHandler(this.tsmiViewProjectDetails_Click);
            // 
            // tsmiViewNotification
            // 
            this.tsmiViewNotification.Name = "tsmiViewNotification";
            this.tsmiViewNotification.Size = new System.Drawing.Size(164, 22);
            this.tsmiViewNotification.Text = "Notifications";
            this.tsmiViewNotification.Click += new System.EventHandler(this.tsmiViewNotification_Click);
            // 
            // assemblyLayoutToolStripMenuItem
            // 
            this.assemblyLayoutToolStripMenuItem.Name = "assemblyLayoutToolStripMenuItem";
            this.assemblyLayoutToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.assemblyLayoutToolStripMenuItem.Text = "Assembly Layout";
            this.assemblyLayoutToolStripMenuItem.Click += new System.EventHandler(this.assemblyLayoutToolStripMenuItem_Click);
            // 
            // tsmiAbout
            // 
            this.tsmiAbout.Name = "tsmiAbout";
            this.tsmiAbout.Size = new System.Drawing.Size(52, 20);
            this.tsmiAbout.Text = "About";
            this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
            // 
            // tsNotification
            // 
            this.tsNotification.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tsNotification.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsinfoProgressBar,
            this.tsInfoGeneral,
            this.tsinfoNotification});
            this.tsNotification.Location = new System.Drawing.Point(0, 705);
            this.tsNotification.Name = "tsNotification";
            this.tsNotification.Size = new System.Drawing.Size(1008, 25);
            this.tsNotification.TabIndex = 17;
            this.tsNotification.Text = "toolStrip1";
            // 
            // tsinfoProgressBar
            // 
            this.tsinfoProgressBar.MarqueeAnimationSpeed = 0;
            this.tsinfoProgressBar.Name = "tsinfoProgressBar";
            this.tsinfoProgressBar.Size = new System.Drawing.Size(100, 22);
            this.tsinfoProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.tsinfoProgressBar.Visible = false;
            // 
            // tsInfoGeneral
            // 
            this.tsInfoGeneral.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsInfoGeneral.Name = "tsInfoGeneral";
            this.tsInfoGeneral.Size = new System.Drawing.Size(0, 22);
            // 
            // tsinfoNotification
            // 
            this.tsinfoNotification.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsinfoNotification.Name = "tsinfoNotification";
            this.tsinfoNotification.Size = new System.Drawing.Size(0, 22);
            // 
            // dPanel
            // 
            this.dPanel.ActiveAutoHideContent = null;
            this.dPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dPanel.DockBackColor = System.Drawing.SystemColors.AppWorkspace;
            this.dPanel.DockBottomPortion = 200D;
            this.dPanel.DockLeftPortion = 240D;
            this.dPanel.DockRightPortion = 240D;
            this.dPanel.DockTopPortion = 150D;
            this.dPanel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(0)));
            this.dPanel.Location = new System.Drawing.Point(0, 24);
            this.dPanel.Name = "dPanel";
            this.dPanel.RightToLeftLayout = true;
            this.dPanel.Size = new System.Drawing.Size(1008, 681);
            this.dPanel.Theme = new DockPanelTheme.PlainTheme();
            this.dPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dPanel.TabIndex = 20;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 730);
            this.Controls.Add(this.dPanel);
            this.Controls.Add(this.mnuMainStrip);
            this.Controls.Add(this.tsNotification);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Name = "MainForm";
            this.Text = "EIPmap";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.mnuMainStrip.ResumeLayout(false);
            this.mnuMainStrip.PerformLayout();
            this.tsNotification.ResumeLayout(false);
            this.tsNotification.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ContextMenuStrip ctxmAddVarToEIP;
        private System.Windows.Forms.ToolStripMenuItem tsmiCheckEIPMapping;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveProject;
        private System.Windows.Forms.ToolStripMenuItem tsmiProjectSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiFileNew;
        private System.Windows.Forms.ToolStripMenuItem tsmiFileOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportCANDef;
        private System.Windows.Forms.ToolStripMenuItem cANDefinitionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportEIPMapping;
        private System.Windows.Forms.ToolStripMenuItem tmiExportDevice;
        private System.Windows.Forms.ToolStripMenuItem tmiExportScanner;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.MenuStrip mnuMainStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewForms;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewEIPMapping;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewProjectDetails;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewNotification;
        private System.Windows.Forms.ToolStrip tsNotification;
        private System.Windows.Forms.ToolStripProgressBar tsinfoProgressBar;
        private System.Windows.Forms.ToolStripLabel tsInfoGeneral;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbout;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dPanel;
        private System.Windows.Forms.ToolStripMenuItem assemblyLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripLabel tsinfoNotification;
        private System.Windows.Forms.ToolStripMenuItem tsmiRunCheck;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportEDS;
    }
}
