/*
 * A WinForms control that shows and edits the active project: its properties in a grid, its
 * versioned messages in a list, and the CAN speeds and config entries of the selected version.
 * Project changes arrive from the controller's event and are passed to the UI thread. The
 * ActiveProject setter then rebuilds the version list and picks the default version. Selecting a
 * version points the project's CAN configuration at that version's configuration, so the entry
 * menus, the speed button and the entry grid all edit the selected version's data. Version
 * renaming uses a text box placed over the selected list item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.callevio.joy.project;
using com.callevio.joy.datalogger.DataloggerConfig;
using com.callevio.joy.datalogger;


namespace com.callevio.joy.gui
{
    public class ProjectControl : UserControl
    {
        /// <summary>
        /// Designer-owned container for the context menus; disposed only when Dispose runs with
        /// disposing true.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Null until a non-null project is assigned; most handlers check it before use, but the
        /// version-list handlers assume a project has already been set.
        /// </summary>
        private JoyProject _ActiveProject;
        /// <summary>
        /// The version being renamed, or the one last selected. Set by selection changes and
        /// CreateEditBox, and read by ExitEditMode and the CAN speed update.
        /// </summary>
        private VersionedMessage _LastSelected = null;
        public ProjectControl()
        {
            InitializeComponent();

            // Adding the text box to the list box moves it out of the tab page, so its Location is
            // relative to the list box and matches the rectangles from GetItemRectangle.
            lstProjectVersion.Controls.AddRange(new Control[] { txtEditVersion });
            // The controller is reached through a static accessor and keeps this handler, so
            // Dispose must remove it again.
            ProjectController.Get().ActiveProjectChange += new ActiveProject_Changed(ProjectControl_ActiveProjectChange);

            // Losing focus is where a rename is actually committed, through ExitEditMode.
            txtEditVersion.LostFocus += new EventHandler(txtEditVersion_LostFocus);
        }

        void ProjectControl_ActiveProjectChange(JoyProject activeProject)
        {
            // The event may be raised on a worker thread. BeginInvoke queues the assignment on the
            // UI thread and returns without waiting, so the setter runs later.
            if (InvokeRequired)
                BeginInvoke(new Action(delegate() { ActiveProject = activeProject; }));
            else
                ActiveProject = activeProject;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Removing a new delegate instance works because delegate removal matches on target
            // and method. This runs whether or not disposing is true.
            ProjectController.Get().ActiveProjectChange -= new ActiveProject_Changed(ProjectControl_ActiveProjectChange);
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label13 = new System.Windows.Forms.Label();
            this.lstProjectVersion = new System.Windows.Forms.ListBox();
            this.ctxVersionMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxSetAsDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAddVersion = new System.Windows.Forms.Button();
            this.propGridProject = new System.Windows.Forms.PropertyGrid();
            this.tabProject = new System.Windows.Forms.TabControl();
            this.tabPanelProject = new System.Windows.Forms.TabPage();
            this.tabPanelVersion = new System.Windows.Forms.TabPage();
            this.btnRemoveVersion = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.txtEditVersion = new System.Windows.Forms.TextBox();
            this.tabCANConfig = new System.Windows.Forms.TabPage();
            this.btnUpdateCANSpeed = new System.Windows.Forms.Button();
            this.cmbCAN2SPeed = new System.Windows.Forms.ComboBox();
            this.cmbCAN1Speed = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.propCfgEntry = new System.Windows.Forms.PropertyGrid();
            this.lstCANCfgEntries = new System.Windows.Forms.ListBox();
            this.ctxConfigEntries = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxAddCANEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiParamDate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiParamTime = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiParamSerial = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiDLStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDLPN = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDLAccelerometer = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDLTemperature = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDLTXUTC = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDLRXUTC = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDLTXLocal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDLRXLocal = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiWifiConnectedAPN = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiWifiStats = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxVersionMenu.SuspendLayout();
            this.tabProject.SuspendLayout();
            this.tabPanelProject.SuspendLayout();
            this.tabPanelVersion.SuspendLayout();
            this.tabCANConfig.SuspendLayout();
            this.ctxConfigEntries.SuspendLayout();
            this.SuspendLayout();
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(6, 7);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(63, 17);
            this.label13.TabIndex = 22;
            this.label13.Text = "Version";
            // 
            // lstProjectVersion
            // 
            this.lstProjectVersion.ContextMenuStrip = this.ctxVersionMenu;
            this.lstProjectVersion.FormattingEnabled = true;
            this.lstProjectVersion.Items.AddRange(new object[] {
            "1.0.0",
            "1.0.1"});
            this.lstProjectVersion.Location = new System.Drawing.Point(6, 27);
            this.lstProjectVersion.Name = "lstProjectVersion";
            this.lstProjectVersion.Size = new System.Drawing.Size(220, 225);
            this.lstProjectVersion.TabIndex = 21;
            this.lstProjectVersion.SelectedIndexChanged += new System.EventHandler(this.lstProjectVersion_SelectedIndexChanged);
            this.lstProjectVersion.DoubleClick += new System.EventHandler(this.lstProjectVersion_DoubleClick);
            this.lstProjectVersion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstProjectVersion_KeyDown);
            this.lstProjectVersion.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstProjectVersion_KeyPress);
            // 
            // ctxVersionMenu
            // 
            this.ctxVersionMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxSetAsDefault});
            this.ctxVersionMenu.Name = "ctxVersionMenu";
            this.ctxVersionMenu.Size = new System.Drawing.Size(145, 26);
            // 
            // ctxSetAsDefault
            // 
            this.ctxSetAsDefault.Name = "ctxSetAsDefault";
            this.ctxSetAsDefault.Size = new System.Drawing.Size(152, 22);
            this.ctxSetAsDefault.Text = "Set as default";
            this.ctxSetAsDefault.Click += new System.EventHandler(this.ctxSetAsDefault_Click);
            // 
            // btnAddVersion
            // 
            this.btnAddVersion.Location = new System.Drawing.Point(6, 297);
            this.btnAddVersion.Name = "btnAddVersion";
            this.btnAddVersion.Size = new System.Drawing.Size(102, 23);
            this.btnAddVersion.TabIndex = 23;
            this.btnAddVersion.Text = "Add version";
            this.btnAddVersion.UseVisualStyleBackColor = true;
            this.btnAddVersion.Click += new System.EventHandler(this.btnAddVersion_Click);
            // 
            // propGridProject
            // 
            this.propGridProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propGridProject.Location = new System.Drawing.Point(3, 3);
            this.propGridProject.Name = "propGridProject";
            this.propGridProject.Size = new System.Drawing.Size(226, 508);
            this.propGridProject.TabIndex = 25;
            // 
            // tabProject
            // 
            this.tabProject.Controls.Add(this.tabPanelProject);
            this.tabProject.Controls.Add(this.tabPanelVersion);
            this.tabProject.Controls.Add(this.tabCANConfig);
            this.tabProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabProject.Location = new System.Drawing.Point(0, 0);
            this.tabProject.Name = "tabProject";
            this.tabProject.SelectedIndex = 0;
            this.tabProject.Size = new System.Drawing.Size(240, 540);
            this.tabProject.TabIndex = 26;
            // 
            // tabPanelProject
            // 
            this.tabPanelProject.Controls.Add(this.propGridProject);
            this.tabPanelProject.Location = new System.Drawing.Point(4, 22);
            this.tabPanelProject.Name = "tabPanelProject";
            this.tabPanelProject.Padding = new System.Windows.Forms.Padding(3);
            this.tabPanelProject.Size = new System.Drawing.Size(232, 514);
            this.tabPanelProject.TabIndex = 0;
            this.tabPanelProject.Text = "Project";
            this.tabPanelProject.UseVisualStyleBackColor = true;
            // 
            // tabPanelVersion
            // 
            this.tabPanelVersion.Controls.Add(this.btnRemoveVersion);
            this.tabPanelVersion.Controls.Add(this.lblInfo);
            this.tabPanelVersion.Controls.Add(this.txtEditVersion);
            this.tabPanelVersion.Controls.Add(this.lstProjectVersion);
            this.tabPanelVersion.Controls.Add(this.btnAddVersion);
            this.tabPanelVersion.Controls.Add(this.label13);
            this.tabPanelVersion.Location = new System.Drawing.Point(4, 22);
            this.tabPanelVersion.Name = "tabPanelVersion";
            this.tabPanelVersion.Padding = new System.Windows.Forms.Padding(3);
            this.tabPanelVersion.Size = new System.Drawing.Size(232, 514);
            this.tabPanelVersion.TabIndex = 1;
            this.tabPanelVersion.Text = "Version";
            this.tabPanelVersion.UseVisualStyleBackColor = true;
            // 
            // btnRemoveVersion
            // 
            this.btnRemoveVersion.Location = new System.Drawing.Point(121, 297);
            this.btnRemoveVersion.Name = "btnRemoveVersion";
            this.btnRemoveVersion.Size = new System.Drawing.Size(102, 23);
            this.btnRemoveVersion.TabIndex = 26;
            this.btnRemoveVersion.Text = "Remove version";
            this.btnRemoveVersion.UseVisualStyleBackColor = true;
            this.btnRemoveVersion.Click += new System.EventHandler(this.btnRemoveVersion_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(4, 278);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(0, 13);
            this.lblInfo.TabIndex = 25;
            // 
            // txtEditVersion
            // 
            this.txtEditVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtEditVersion.ForeColor = System.Drawing.SystemColors.GrayText;
            this.txtEditVersion.Location = new System.Drawing.Point(6, 232);
            this.txtEditVersion.Name = "txtEditVersion";
            this.txtEditVersion.Size = new System.Drawing.Size(218, 20);
            this.txtEditVersion.TabIndex = 24;
            this.txtEditVersion.Visible = false;
            this.txtEditVersion.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtEditVersion_KeyPress);
            // 
            // tabCANConfig
            // 
            this.tabCANConfig.Controls.Add(this.btnUpdateCANSpeed);
            this.tabCANConfig.Controls.Add(this.cmbCAN2SPeed);
            this.tabCANConfig.Controls.Add(this.cmbCAN1Speed);
            this.tabCANConfig.Controls.Add(this.label2);
            this.tabCANConfig.Controls.Add(this.label1);
            this.tabCANConfig.Controls.Add(this.propCfgEntry);
            this.tabCANConfig.Controls.Add(this.lstCANCfgEntries);
            this.tabCANConfig.Location = new System.Drawing.Point(4, 22);
            this.tabCANConfig.Name = "tabCANConfig";
            this.tabCANConfig.Padding = new System.Windows.Forms.Padding(3);
            this.tabCANConfig.Size = new System.Drawing.Size(232, 514);
            this.tabCANConfig.TabIndex = 2;
            this.tabCANConfig.Text = "CAN";
            this.tabCANConfig.UseVisualStyleBackColor = true;
            // 
            // btnUpdateCANSpeed
            // 
            this.btnUpdateCANSpeed.Location = new System.Drawing.Point(140, 55);
            this.btnUpdateCANSpeed.Name = "btnUpdateCANSpeed";
            this.btnUpdateCANSpeed.Size = new System.Drawing.Size(75, 23);
            this.btnUpdateCANSpeed.TabIndex = 6;
            this.btnUpdateCANSpeed.Text = "Update";
            this.btnUpdateCANSpeed.UseVisualStyleBackColor = true;
            this.btnUpdateCANSpeed.Click += new System.EventHandler(this.btnUpdateCANSpeed_Click);
            // 
            // cmbCAN2SPeed
            // 
            this.cmbCAN2SPeed.FormattingEnabled = true;
            this.cmbCAN2SPeed.Items.AddRange(new object[] {
            "40",
            "125",
            "250",
            "500",
            "1000"});
            this.cmbCAN2SPeed.Location = new System.Drawing.Point(82, 30);
            this.cmbCAN2SPeed.Name = "cmbCAN2SPeed";
            this.cmbCAN2SPeed.Size = new System.Drawing.Size(133, 21);
            this.cmbCAN2SPeed.TabIndex = 5;
            // 
            // cmbCAN1Speed
            // 
            this.cmbCAN1Speed.FormattingEnabled = true;
            this.cmbCAN1Speed.Items.AddRange(new object[] {
            "40",
            "125",
            "250",
            "500",
            "1000"});
            this.cmbCAN1Speed.Location = new System.Drawing.Point(82, 7);
            this.cmbCAN1Speed.Name = "cmbCAN1Speed";
            this.cmbCAN1Speed.Size = new System.Drawing.Size(133, 21);
            this.cmbCAN1Speed.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "CAN2 Speed";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "CAN1 Speed";
            // 
            // propCfgEntry
            // 
            this.propCfgEntry.Location = new System.Drawing.Point(6, 276);
            this.propCfgEntry.Name = "propCfgEntry";
            this.propCfgEntry.Size = new System.Drawing.Size(220, 235);
            this.propCfgEntry.TabIndex = 1;
            this.propCfgEntry.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propCfgEntry_PropertyValueChanged);
            // 
            // lstCANCfgEntries
            // 
            this.lstCANCfgEntries.ContextMenuStrip = this.ctxConfigEntries;
            this.lstCANCfgEntries.FormattingEnabled = true;
            this.lstCANCfgEntries.Location = new System.Drawing.Point(6, 84);
            this.lstCANCfgEntries.Name = "lstCANCfgEntries";
            this.lstCANCfgEntries.Size = new System.Drawing.Size(220, 186);
            this.lstCANCfgEntries.TabIndex = 0;
            this.lstCANCfgEntries.SelectedIndexChanged += new System.EventHandler(this.lstCANCfgEntries_SelectedIndexChanged);
            // 
            // ctxConfigEntries
            // 
            this.ctxConfigEntries.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxAddCANEntry,
            this.removeToolStripMenuItem});
            this.ctxConfigEntries.Name = "ctxConfigEntries";
            this.ctxConfigEntries.Size = new System.Drawing.Size(153, 70);
            // 
            // ctxAddCANEntry
            // 
            this.ctxAddCANEntry.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiParamDate,
            this.tsmiParamTime,
            this.tsmiParamSerial,
            this.toolStripSeparator1,
            this.tsmiDLStatus,
            this.tsmiDLPN,
            this.tsmiDLAccelerometer,
            this.tsmiDLTemperature,
            this.tsmiDLTXUTC,
            this.tsmiDLRXUTC,
            this.tsmiDLTXLocal,
            this.tsmiDLRXLocal,
            this.toolStripSeparator2,
            this.tsmiWifiConnectedAPN,
            this.tsmiWifiStats});
            this.ctxAddCANEntry.Name = "ctxAddCANEntry";
            this.ctxAddCANEntry.Size = new System.Drawing.Size(152, 22);
            this.ctxAddCANEntry.Text = "Add";
            // 
            // tsmiParamDate
            // 
            this.tsmiParamDate.Name = "tsmiParamDate";
            this.tsmiParamDate.Size = new System.Drawing.Size(212, 22);
            this.tsmiParamDate.Text = "Parameter Date";
            this.tsmiParamDate.Click += new System.EventHandler(this.tsmiParamDate_Click);
            // 
            // tsmiParamTime
            // 
            this.tsmiParamTime.Name = "tsmiParamTime";
            this.tsmiParamTime.Size = new System.Drawing.Size(212, 22);
            this.tsmiParamTime.Text = "Parameter Time";
            this.tsmiParamTime.Click += new System.EventHandler(this.timeToolStripMenuItem_Click);
            // 
            // tsmiParamSerial
            // 
            this.tsmiParamSerial.Name = "tsmiParamSerial";
            this.tsmiParamSerial.Size = new System.Drawing.Size(212, 22);
            this.tsmiParamSerial.Text = "Parameter Serial";
            this.tsmiParamSerial.Click += new System.EventHandler(this.tsmiParamSerial_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(209, 6);
            // 
            // tsmiDLStatus
            // 
            this.tsmiDLStatus.Name = "tsmiDLStatus";
            this.tsmiDLStatus.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLStatus.Text = "Datalogger Status";
            this.tsmiDLStatus.Click += new System.EventHandler(this.tsmiDLStatus_Click);
            // 
            // tsmiDLPN
            // 
            this.tsmiDLPN.Name = "tsmiDLPN";
            this.tsmiDLPN.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLPN.Text = "Datalogger P/N";
            this.tsmiDLPN.Click += new System.EventHandler(this.tsmiDLPN_Click);
            // 
            // tsmiDLAccelerometer
            // 
            this.tsmiDLAccelerometer.Name = "tsmiDLAccelerometer";
            this.tsmiDLAccelerometer.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLAccelerometer.Text = "Datalogger Accelerometer";
            this.tsmiDLAccelerometer.Click += new System.EventHandler(this.dataloggerAccelorometerToolStripMenuItem_Click);
            // 
            // tsmiDLTemperature
            // 
            this.tsmiDLTemperature.Name = "tsmiDLTemperature";
            this.tsmiDLTemperature.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLTemperature.Text = "Datalogger Temperature";
            this.tsmiDLTemperature.Click += new System.EventHandler(this.tsmiDLTemperature_Click);
            // 
            // tsmiDLTXUTC
            // 
            this.tsmiDLTXUTC.Name = "tsmiDLTXUTC";
            this.tsmiDLTXUTC.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLTXUTC.Text = "Datalogger TX UTC";
            this.tsmiDLTXUTC.Click += new System.EventHandler(this.tsmiDLTXUTC_Click);
            // 
            // tsmiDLRXUTC
            // 
            this.tsmiDLRXUTC.Name = "tsmiDLRXUTC";
            this.tsmiDLRXUTC.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLRXUTC.Text = "Datalogger RX UTC";
            this.tsmiDLRXUTC.Click += new System.EventHandler(this.tsmiDLRXUTC_Click);
            // 
            // tsmiDLTXLocal
            // 
            this.tsmiDLTXLocal.Name = "tsmiDLTXLocal";
            this.tsmiDLTXLocal.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLTXLocal.Text = "Datalogger TX Local";
            this.tsmiDLTXLocal.Click += new System.EventHandler(this.tsmiDLTXLocal_Click);
            // 
            // tsmiDLRXLocal
            // 
            this.tsmiDLRXLocal.Name = "tsmiDLRXLocal";
            this.tsmiDLRXLocal.Size = new System.Drawing.Size(212, 22);
            this.tsmiDLRXLocal.Text = "Datalogger RX Local";
            this.tsmiDLRXLocal.Click += new System.EventHandler(this.tsmiDLRXLocal_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(209, 6);
            // 
            // tsmiWifiConnectedAPN
            // 
            this.tsmiWifiConnectedAPN.Name = "tsmiWifiConnectedAPN";
            this.tsmiWifiConnectedAPN.Size = new System.Drawing.Size(212, 22);
            this.tsmiWifiConnectedAPN.Text = "WiFi Connected APN";
            this.tsmiWifiConnectedAPN.Click += new System.EventHandler(this.tsmiWifiConnectedAPN_Click);
            // 
            // tsmiWifiStats
            // 
            this.tsmiWifiStats.Name = "tsmiWifiStats";
            this.tsmiWifiStats.Size = new System.Drawing.Size(212, 22);
            this.tsmiWifiStats.Text = "WiFi Stats";
            this.tsmiWifiStats.Click += new System.EventHandler(this.tsmiWifiStats_Click);
            // 
            // ProjectControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabProject);
            this.Name = "ProjectControl";
            this.Size = new System.Drawing.Size(240, 540);
            this.ctxVersionMenu.ResumeLayout(false);
            this.tabProject.ResumeLayout(false);
            this.tabPanelProject.ResumeLayout(false);
            this.tabPanelVersion.ResumeLayout(false);
            this.tabPanelVersion.PerformLayout();
            this.tabCANConfig.ResumeLayout(false);
            this.tabCANConfig.PerformLayout();
            this.ctxConfigEntries.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer-created controls. label13 captions the version list, and label1 and label2
        /// caption the two speed combos.
        /// </summary>
        private Label label13;
        private ListBox lstProjectVersion;
        private Button btnAddVersion;
        private PropertyGrid propGridProject;
        private TabControl tabProject;
        private TabPage tabPanelProject;
        private TabPage tabPanelVersion;
        private TextBox txtEditVersion;
        private Label lblInfo;
        private Button btnRemoveVersion;
        private TabPage tabCANConfig;
        private PropertyGrid propCfgEntry;
        private ListBox lstCANCfgEntries;
        private ContextMenuStrip ctxConfigEntries;
        private ToolStripMenuItem ctxAddCANEntry;
        private ToolStripMenuItem tsmiParamDate;
        private ToolStripMenuItem tsmiParamTime;
        private ToolStripMenuItem tsmiParamSerial;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tsmiDLStatus;
        private ToolStripMenuItem tsmiDLPN;
        private ToolStripMenuItem tsmiDLAccelerometer;
        private ToolStripMenuItem tsmiDLTemperature;
        private ToolStripMenuItem tsmiDLTXUTC;
        private ToolStripMenuItem tsmiDLRXUTC;
        private ToolStripMenuItem tsmiDLTXLocal;
        private ToolStripMenuItem tsmiDLRXLocal;
        /// <summary>
        /// The combo named CAN2 reads and writes CAN1Speed, and the combo named CAN1 reads and
        /// writes CAN0Speed.
        /// </summary>
        private ComboBox cmbCAN2SPeed;
        private ComboBox cmbCAN1Speed;
        private Label label2;
        private Label label1;
        private Button btnUpdateCANSpeed;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ContextMenuStrip ctxVersionMenu;
        private ToolStripMenuItem ctxSetAsDefault;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem tsmiWifiConnectedAPN;
        private ToolStripMenuItem tsmiWifiStats;

        /// <summary>
        /// Assigning a project rebuilds the version list, selects the default version (or the first
        /// one), binds the project to the property grid and refreshes the CAN entry list.
        /// </summary>
        public JoyProject ActiveProject
        {
            get
            {
                return _ActiveProject;
            }
            set
            {
                // A null project is ignored, so the previous project stays on screen.
                if (value == null)
                    return;

                _ActiveProject = value;
                lstProjectVersion.Items.Clear();
                VersionedMessage defaultMessage = null;
                if (_ActiveProject.MachineVersioning != null)
                {
                    foreach (VersionedMessage vMsg in _ActiveProject.MachineVersioning)
                    {
                        // Every version's Default flag is cleared and then set again only where
                        // VersionId equals DefaultVersion. For example, with DefaultVersion 2 and
                        // versions with ids 1 and 2, only the second is flagged and becomes
                        // defaultMessage.
                        vMsg.Default = false;
                        if (vMsg.VersionId == _ActiveProject.DefaultVersion)
                        {
                            defaultMessage = vMsg;
                            _ActiveProject.DefinitionVersion = defaultMessage.Version;
                            vMsg.Default = true;
                        }
                        lstProjectVersion.Items.Add(vMsg);
                    }
                }
                // No version matched DefaultVersion, so the first version in the project is used
                // instead, if there is one.
                if (defaultMessage == null)
                {
                    // just select the first message
                    if (_ActiveProject.MachineVersioning != null && _ActiveProject.MachineVersioning.Count >= 1)
                    {
                        defaultMessage = _ActiveProject.MachineVersioning[0];
                        _ActiveProject.CANConfiguration = defaultMessage.CANConfiguration;
                        if (defaultMessage.CANConfiguration != null)
                        {

                            // The combos list the strings "40" to "1000"; a stored speed that is
                            // not one of them still shows as typed text.
                            cmbCAN1Speed.Text = defaultMessage.CANConfiguration.CAN0Speed;
                            cmbCAN2SPeed.Text = defaultMessage.CANConfiguration.CAN1Speed;
                        }
                        // The list was just cleared, so selecting an item changes the index and
                        // raises SelectedIndexChanged. That handler repeats the CAN and version
                        // updates and notifies the controller.
                        lstProjectVersion.SelectedItem = defaultMessage;
                    }
                }
                else
                {

                    _ActiveProject.CANConfiguration = defaultMessage.CANConfiguration;
                    if (defaultMessage.CANConfiguration != null)
                    {

                        cmbCAN1Speed.Text = defaultMessage.CANConfiguration.CAN0Speed;
                        cmbCAN2SPeed.Text = defaultMessage.CANConfiguration.CAN1Speed;
                    }
                    lstProjectVersion.SelectedItem = defaultMessage;
                }

                // The grid edits the project object directly.
                propGridProject.SelectedObject = _ActiveProject;

                // If the chosen version has no CAN configuration, this creates an empty one and
                // attaches it to the selected version.
                refreshCANConfigList();
            }
        }

        private void btnAddVersion_Click(object sender, EventArgs e)
        {
            // The dialog is modal. Each message it reports is appended to the list box but not
            // selected.
            FormNewVersioning formNewVersioning = new FormNewVersioning(_ActiveProject);
            formNewVersioning.VersionMessageAdded += new VersionedMessage_Added(delegate(VersionedMessage msg)
            {
                lstProjectVersion.Items.Add(msg);
            });
            formNewVersioning.ShowDialog();
        }

        private void lstProjectVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list also gives a null selection here, and then only _LastSelected is
            // reset.
            VersionedMessage vMsg = lstProjectVersion.SelectedItem as VersionedMessage;
            _LastSelected = vMsg;
            if (vMsg != null)
            {
                // The controller is told about the new version before the project's CAN
                // configuration and version string are switched to it.
                ProjectController.Get().NotifyMachineActiveVersionChanged(vMsg);
                _ActiveProject.CANConfiguration = vMsg.CANConfiguration;
                _ActiveProject.DefinitionVersion = vMsg.Version;
                // Without a CAN configuration the combos keep their previous text, and
                // refreshCANConfigList then creates an empty configuration for this version.
                if (vMsg.CANConfiguration != null)
                {

                    cmbCAN1Speed.Text = vMsg.CANConfiguration.CAN0Speed;
                    cmbCAN2SPeed.Text = vMsg.CANConfiguration.CAN1Speed;
                }
                refreshCANConfigList();
            }
        }

        private void lstProjectVersion_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter arrives as the carriage-return character.
            if (e.KeyChar == '\r') // press enter
            {
                CreateEditBox(sender);
            }
        }

        private void lstProjectVersion_DoubleClick(object sender, EventArgs e)
        {
            CreateEditBox(sender);
        }

        private void lstProjectVersion_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
                CreateEditBox(sender);
        }

        /// <summary>
        /// Puts the edit box over the selected item. sender must be the list box. For example, an
        /// item rectangle at X 0, Y 26 with width 216 gives a box at (1, 24) with width 215.
        /// Nothing happens when no version is selected.
        /// </summary>
        private void CreateEditBox(object sender)
        {
            _LastSelected = lstProjectVersion.SelectedItem as VersionedMessage;
            if (_LastSelected != null)
            {
                ListBox listBox = sender as ListBox;
                Rectangle itemRect = listBox.GetItemRectangle(lstProjectVersion.SelectedIndex);
                txtEditVersion.Width = itemRect.Width - 1;
                txtEditVersion.Location = new Point(itemRect.X + 1, itemRect.Y - 2);
                txtEditVersion.Visible = true;
                txtEditVersion.Text = _LastSelected.Version;
                txtEditVersion.Focus();
                txtEditVersion.SelectAll();
            }
        }
        /// <summary>
        /// Enter only hides the box. Hiding the focused box moves focus away, and the LostFocus
        /// handler then commits the text.
        /// </summary>
        private void txtEditVersion_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') // press enter
            {
                txtEditVersion.Visible = false;
            }
        }

        private void txtEditVersion_LostFocus(object sender, EventArgs e)
        {
            ExitEditMode();
        }

        /// <summary>
        /// A rename is accepted only if no other version has exactly the same string; keeping the
        /// item's own current text is allowed. For example, with versions "1.0.0" and "1.0.1",
        /// renaming the second to "1.0.0" is refused, a warning appears and the old text stays.
        /// Nothing happens when MachineVersioning is null.
        /// </summary>
        private void ExitEditMode()
        {
            txtEditVersion.Visible = false;

            if (_LastSelected != null)
            {
                if (_ActiveProject.MachineVersioning != null)
                {
                    bool isUnique = true;
                    foreach (VersionedMessage vMsg in _ActiveProject.MachineVersioning)
                    {
                        if (vMsg != this._LastSelected)
                        {
                            if (vMsg.Version == txtEditVersion.Text)
                            {
                                isUnique = false;
                                break;
                            }
                        }
                    }
                    if (isUnique)
                    {
                        _LastSelected.Version = txtEditVersion.Text;
                        // Adding the items again makes the list redraw their text after the
                        // rename. Reselecting raises SelectedIndexChanged, which copies the new
                        // version string into DefinitionVersion.
                        lstProjectVersion.Items.Clear();
                        foreach (VersionedMessage vMsg in _ActiveProject.MachineVersioning)
                        {
                            lstProjectVersion.Items.Add(vMsg);
                        }
                        lstProjectVersion.SelectedItem = _LastSelected;
                        lblInfo.Text = "";
                    }
                    else
                    {
                        lblInfo.Text = "Version tag NOT unique!";
                    }
                }
            }
        }

        /// <summary>
        /// At least one version must remain. The item is removed from the project first and then
        /// from the list, and selecting the first remaining version raises the selection handler.
        /// </summary>
        private void btnRemoveVersion_Click(object sender, EventArgs e)
        {
            if (lstProjectVersion.SelectedItem != null && _ActiveProject != null)
            {
                if (_ActiveProject.MachineVersioning != null)
                {
                    if (_ActiveProject.MachineVersioning.Count > 1)
                    {
                        if (MessageBox.Show("Are you sure you want to remove this version?", "Remove version", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            _ActiveProject.MachineVersioning.Remove(lstProjectVersion.SelectedItem as VersionedMessage);
                            lstProjectVersion.Items.Remove(lstProjectVersion.SelectedItem);
                            lstProjectVersion.SelectedItem = _ActiveProject.MachineVersioning[0];
                        }
                    }
                    else
                    {
                        MessageBox.Show("Cannot remove the last version");
                    }
                }
            }
        }

        /// <summary>
        /// Each entry menu item passes one IDLNames constant to addCANConfigEntry.
        /// </summary>
        private void timeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.PARAM_TIME);
        }




        private void dataloggerAccelorometerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_ACCEL);
        }

        /// <summary>
        /// Makes sure the project has a CAN configuration, then lists its entries. A new empty
        /// configuration is attached to the selected version only if that version has none, so an
        /// existing configuration is never replaced.
        /// </summary>
        private void refreshCANConfigList()
        {
            if (_ActiveProject != null)
            {
                if (_ActiveProject.CANConfiguration == null)
                {
                    _ActiveProject.CANConfiguration = new CANConfig();
                    VersionedMessage selected = lstProjectVersion.SelectedItem as VersionedMessage;
                    if (selected != null && selected.CANConfiguration == null)
                        selected.CANConfiguration = _ActiveProject.CANConfiguration;
                }

                lstCANCfgEntries.BeginUpdate();
                lstCANCfgEntries.Items.Clear();

                // The list shows each entry as its own text, which is why a rename in the entry
                // grid triggers this refresh.
                foreach (BaseConfigEntry bce in _ActiveProject.CANConfiguration.ConfigEntries)
                {
                    lstCANCfgEntries.Items.Add(bce);
                }

                lstCANCfgEntries.EndUpdate();
            }
        }

        /// <summary>
        /// Adds one entry for a known datalogger name. If an entry with the same DLName already
        /// exists, or the name is not in KnownConfigTypes, nothing is added. For example, adding
        /// DL_TEMP a second time stops at the duplicate check.
        /// </summary>
        private void addCANConfigEntry(string name)
        {
            if (_ActiveProject != null)
            {
                if (_ActiveProject.CANConfiguration == null)
                    _ActiveProject.CANConfiguration = new CANConfig();

                // check if item already exists
                bool exists = false;
                foreach (BaseConfigEntry bce in _ActiveProject.CANConfiguration.ConfigEntries)
                {
                    if (bce.DLName == name)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    foreach (DataloggerConfig.ConfigTypes ct in DataloggerConfig.KnownConfigTypes)
                    {
                        if (ct.ConfigName == name)
                        {
                            if (ct.ConfigType == typeof(CANConfigEntry))
                            {
                                CANConfigEntry entry = new CANConfigEntry();
                                entry.DLName = name;
                                entry.Name = name;

                                // Restricted names take their log and sample rate units from the
                                // preset entry, while every other field keeps its default.
                                if (DataloggerConfig.RestrictedConfigEntries.ContainsKey(name))
                                {
                                    CANConfigEntry cer = DataloggerConfig.RestrictedConfigEntries[name];
                                    entry.LogRateUnit = cer.LogRateUnit;
                                    entry.SampleRateUnit = cer.SampleRateUnit;
                                }

                                _ActiveProject.CANConfiguration.ConfigEntries.Add(entry);
                                refreshCANConfigList();
                                // Stops at the first known type with this name, so at most one
                                // entry is added per call.
                                break;
                            }
                            else if (ct.ConfigType == typeof(CANConfigParameterEntry))
                            {
                                CANConfigParameterEntry entry = new CANConfigParameterEntry();
                                entry.DLName = name;
                                entry.Name = name;
                                _ActiveProject.CANConfiguration.ConfigEntries.Add(entry);
                                refreshCANConfigList();
                                break;
                            }
                        }
                    }
                }

            }
        }

        private void tsmiParamDate_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.PARAM_DATE);
        }

        private void lstCANCfgEntries_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The grid edits the selected entry object itself, so changes take effect without a
            // save step.
            propCfgEntry.SelectedObject = lstCANCfgEntries.SelectedItem;
        }

        private void tsmiParamSerial_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.PARAM_SN);
        }

        private void tsmiDLStatus_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_STATUS);
        }

        private void tsmiDLPN_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_PN);
        }

        private void tsmiDLTemperature_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_TEMP);
        }

        private void tsmiDLTXUTC_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_TX_UTC);
        }

        private void tsmiDLRXUTC_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_RX_UTC);
        }

        private void tsmiDLTXLocal_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_TX_LOCAL);
        }

        private void tsmiDLRXLocal_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.DL_RX_LOCAL);
        }

        /// <summary>
        /// Writes the combo text exactly as typed, with no check against the listed speeds. The
        /// last selected version is updated too when it has a configuration, which is often the
        /// same object the project already uses.
        /// </summary>
        private void btnUpdateCANSpeed_Click(object sender, EventArgs e)
        {
            if (_ActiveProject != null)
            {
                if (_ActiveProject.CANConfiguration == null)
                    _ActiveProject.CANConfiguration = new CANConfig();
                _ActiveProject.CANConfiguration.CAN0Speed = cmbCAN1Speed.Text;
                _ActiveProject.CANConfiguration.CAN1Speed = cmbCAN2SPeed.Text;

                if (_LastSelected != null && _LastSelected.CANConfiguration != null)
                {// update this version too
                    _LastSelected.CANConfiguration.CAN0Speed = cmbCAN1Speed.Text;
                    _LastSelected.CANConfiguration.CAN1Speed = cmbCAN2SPeed.Text;
                }
            }
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lstCANCfgEntries.SelectedItem != null)
            {
                if (_ActiveProject != null)
                {
                    if (_ActiveProject.CANConfiguration != null)
                    {
                        // Removes the entry by reference, then rebuilds the list. BeginUpdate
                        // calls on a ListBox are counted, so redrawing resumes only at the outer
                        // EndUpdate.
                        _ActiveProject.CANConfiguration.ConfigEntries.Remove(lstCANCfgEntries.SelectedItem as BaseConfigEntry);
                        lstCANCfgEntries.BeginUpdate();
                        lstCANCfgEntries.Items.Clear();
                        refreshCANConfigList();
                        lstCANCfgEntries.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Only a change to Name alters the list text, so other property changes skip the rebuild.
        /// </summary>
        private void propCfgEntry_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (e.ChangedItem.PropertyDescriptor.Name == "Name")
            {
                lstCANCfgEntries.BeginUpdate();
                lstCANCfgEntries.Items.Clear();
                refreshCANConfigList();
                lstCANCfgEntries.EndUpdate();
            }
        }

        /// <summary>
        /// Flags exactly the selected version as Default by reference and stores its id as
        /// DefaultVersion and its string as DefinitionVersion. Rebuilding the list clears its
        /// selection.
        /// </summary>
        private void ctxSetAsDefault_Click(object sender, EventArgs e)
        {
            if (lstProjectVersion.SelectedItem != null)
            {
                if (_ActiveProject != null)
                {
                    VersionedMessage vMsgDefault = lstProjectVersion.SelectedItem as VersionedMessage;
                    lstProjectVersion.BeginUpdate();
                    lstProjectVersion.Items.Clear();
                    foreach (VersionedMessage vMsg in _ActiveProject.MachineVersioning)
                    {
                        if (vMsg != vMsgDefault)
                            vMsg.Default = false;

                        else
                            vMsg.Default = true;

                        lstProjectVersion.Items.Add(vMsg);
                    }
                    lstProjectVersion.EndUpdate();

                    _ActiveProject.DefaultVersion = vMsgDefault.VersionId;
                    _ActiveProject.DefinitionVersion = vMsgDefault.Version;
                }
            }
        }

        /// <summary>
        /// The WiFi items go through the same duplicate and known-type checks as the datalogger
        /// items.
        /// </summary>
        private void tsmiWifiConnectedAPN_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.WIFI_CONNECTED_APN);
        }

        private void tsmiWifiStats_Click(object sender, EventArgs e)
        {
            addCANConfigEntry(IDLNames.WIFI_STATS);
        }
    }
}
