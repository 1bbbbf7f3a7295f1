namespace DataLogConf
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFromDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromUSBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toUSBToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.exportCANDefToUSBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toUSBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromUSBToDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromFileToDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportTagDefToUSBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toUSBToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.fromUSBToDatabaseToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fromFileToDatabaseToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.tabPage10 = new System.Windows.Forms.TabPage();
            this.tabPage11 = new System.Windows.Forms.TabPage();
            this.lblID = new System.Windows.Forms.Label();
            this.tbxWID = new System.Windows.Forms.TextBox();
            this.lblWType = new System.Windows.Forms.Label();
            this.cbxWType = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.cbxWPA = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.tbxTimeout = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.tbxWServerIP = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.txbPort = new System.Windows.Forms.TextBox();
            this.lblKey = new System.Windows.Forms.Label();
            this.tbxWKEY = new System.Windows.Forms.TextBox();
            this.lblWIP = new System.Windows.Forms.Label();
            this.tbxWIP = new System.Windows.Forms.TextBox();
            this.lblWSUb = new System.Windows.Forms.Label();
            this.tbxWSUB = new System.Windows.Forms.TextBox();
            this.lblWIPG = new System.Windows.Forms.Label();
            this.tbxWGateway = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.tbxW_DNS = new System.Windows.Forms.TextBox();
            this.lblWMin = new System.Windows.Forms.Label();
            this.cbxWSpeed = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbxEIP = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxESunbet = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txbEGateway = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.tbxE_DNS = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxESpeed = new System.Windows.Forms.ComboBox();
            this.label48 = new System.Windows.Forms.Label();
            this.cbxDuplex = new System.Windows.Forms.ComboBox();
            this.lblFTP = new System.Windows.Forms.Label();
            this.tbxFTPIP = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.tbxFTPDNS = new System.Windows.Forms.TextBox();
            this.label50 = new System.Windows.Forms.Label();
            this.tbxFTPPort = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txbFTPUser = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txbFTPPass = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.cbxFTPMode = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbxDeviceCAN1Speed = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbxDeviceCAN2Speed = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.tbxNTP = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tbxNTPDNS = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbxTimezone = new System.Windows.Forms.ComboBox();
            this.grpMonitorDiagnostics = new System.Windows.Forms.GroupBox();
            this.label26 = new System.Windows.Forms.Label();
            this.tbxServerIP = new System.Windows.Forms.TextBox();
            this.label49 = new System.Windows.Forms.Label();
            this.tbxLMPort = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbxAllow = new System.Windows.Forms.ComboBox();
            this.lblWifiScanningEnabled = new System.Windows.Forms.Label();
            this.cmbWifiScanningEnabled = new System.Windows.Forms.ComboBox();
            this.lblDiagnosticsEnabled = new System.Windows.Forms.Label();
            this.cmbDiagnosticsEnabled = new System.Windows.Forms.ComboBox();
            this.lblLogToUSB = new System.Windows.Forms.Label();
            this.cbxLogUSB = new System.Windows.Forms.ComboBox();
            this.lblGenLogBuff = new System.Windows.Forms.Label();
            this.sedGenLogBuff = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.cbxMType = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.tbxMModel = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.tbxMSNum = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.tbxRTCUTCRXCANID = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.tbxRTCUTCRXPort = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.cbxRTCUTCRXActive = new System.Windows.Forms.ComboBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label34 = new System.Windows.Forms.Label();
            this.tbxRTCUTCTXCANID = new System.Windows.Forms.TextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.tbxRTCUTCTXPort = new System.Windows.Forms.TextBox();
            this.label36 = new System.Windows.Forms.Label();
            this.cbxRTCUTCTXActive = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label33 = new System.Windows.Forms.Label();
            this.tbxRTCLocalRXCANID = new System.Windows.Forms.TextBox();
            this.label40 = new System.Windows.Forms.Label();
            this.tbxRTCLocalRXPort = new System.Windows.Forms.TextBox();
            this.label41 = new System.Windows.Forms.Label();
            this.cbxRTCLocalRXActive = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label32 = new System.Windows.Forms.Label();
            this.tbxRTCLocalTXCANID = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.tbxRTCLocalTXPort = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.cbxRTCLocalTXActive = new System.Windows.Forms.ComboBox();
            this.label37 = new System.Windows.Forms.Label();
            this.cbxParaRespond = new System.Windows.Forms.ComboBox();
            this.label39 = new System.Windows.Forms.Label();
            this.tbxParaDateCANID = new System.Windows.Forms.TextBox();
            this.label38 = new System.Windows.Forms.Label();
            this.tbxParaDateId = new System.Windows.Forms.TextBox();
            this.label52 = new System.Windows.Forms.Label();
            this.tbxParaTimeId = new System.Windows.Forms.TextBox();
            this.label42 = new System.Windows.Forms.Label();
            this.tbxParaTZId = new System.Windows.Forms.TextBox();
            this.label51 = new System.Windows.Forms.Label();
            this.tbxParaDLCANID = new System.Windows.Forms.TextBox();
            this.label54 = new System.Windows.Forms.Label();
            this.cbxParaRespondS = new System.Windows.Forms.ComboBox();
            this.label56 = new System.Windows.Forms.Label();
            this.tbxParaSNCANID = new System.Windows.Forms.TextBox();
            this.label55 = new System.Windows.Forms.Label();
            this.tbxParaSNId = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label45 = new System.Windows.Forms.Label();
            this.tbxDLStatusCANID = new System.Windows.Forms.TextBox();
            this.label44 = new System.Windows.Forms.Label();
            this.cbxDLStatusActive = new System.Windows.Forms.ComboBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label46 = new System.Windows.Forms.Label();
            this.tbxDLPNCANID = new System.Windows.Forms.TextBox();
            this.label47 = new System.Windows.Forms.Label();
            this.cbxDLPNActive = new System.Windows.Forms.ComboBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label43 = new System.Windows.Forms.Label();
            this.cbxACCELBus = new System.Windows.Forms.ComboBox();
            this.label53 = new System.Windows.Forms.Label();
            this.tbxDLACCELMsg = new System.Windows.Forms.TextBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.label57 = new System.Windows.Forms.Label();
            this.cbxTempBus = new System.Windows.Forms.ComboBox();
            this.label58 = new System.Windows.Forms.Label();
            this.tbxTempMsg = new System.Windows.Forms.TextBox();
            this.label59 = new System.Windows.Forms.Label();
            this.tbxDLMinStream = new System.Windows.Forms.TextBox();
            this.label61 = new System.Windows.Forms.Label();
            this.label60 = new System.Windows.Forms.Label();
            this.tbxDLMinLog = new System.Windows.Forms.TextBox();
            this.label62 = new System.Windows.Forms.Label();
            this.label70 = new System.Windows.Forms.Label();
            this.label63 = new System.Windows.Forms.Label();
            this.cbxWTransEn = new System.Windows.Forms.ComboBox();
            this.label64 = new System.Windows.Forms.Label();
            this.cbxWTransRate = new System.Windows.Forms.ComboBox();
            this.label67 = new System.Windows.Forms.Label();
            this.label66 = new System.Windows.Forms.Label();
            this.cbxWSampleEn = new System.Windows.Forms.ComboBox();
            this.label65 = new System.Windows.Forms.Label();
            this.cbxWSampleRate = new System.Windows.Forms.ComboBox();
            this.label68 = new System.Windows.Forms.Label();
            this.label69 = new System.Windows.Forms.Label();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnDBI = new System.Windows.Forms.Button();
            this.btnDBE = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tabPage8.SuspendLayout();
            this.tabPage9.SuspendLayout();
            this.tabPage10.SuspendLayout();
            this.tabPage11.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.grpMonitorDiagnostics.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sedGenLogBuff)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.fileToolStripMenuItem, this.importFromDatabaseToolStripMenuItem, this.exportToDatabaseToolStripMenuItem, this.exportCANDefToUSBToolStripMenuItem, this.exportTagDefToUSBToolStripMenuItem, this.testToolStripMenuItem, this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(624, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.newToolStripMenuItem, this.defaultToolStripMenuItem, this.logoutToolStripMenuItem, this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // defaultToolStripMenuItem
            // 
            this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
            this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
            // 
            // logoutToolStripMenuItem
            // 
            this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
            this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // importFromDatabaseToolStripMenuItem
            // 
            this.importFromDatabaseToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.fromDatabaseToolStripMenuItem, this.fromUSBToolStripMenuItem});
            this.importFromDatabaseToolStripMenuItem.Name = "importFromDatabaseToolStripMenuItem";
            // 
            // fromDatabaseToolStripMenuItem
            // 
            this.fromDatabaseToolStripMenuItem.Name = "fromDatabaseToolStripMenuItem";
            this.fromDatabaseToolStripMenuItem.Click += new System.EventHandler(this.fromDatabaseToolStripMenuItem_Click);
            // 
            // fromUSBToolStripMenuItem
            // 
            this.fromUSBToolStripMenuItem.Name = "fromUSBToolStripMenuItem";
            this.fromUSBToolStripMenuItem.Click += new System.EventHandler(this.fromUSBToolStripMenuItem_Click);
            // 
            // exportToDatabaseToolStripMenuItem
            // 
            this.exportToDatabaseToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.toDatabaseToolStripMenuItem, this.toUSBToolStripMenuItem1});
            this.exportToDatabaseToolStripMenuItem.Name = "exportToDatabaseToolStripMenuItem";
            // 
            // toDatabaseToolStripMenuItem
            // 
            this.toDatabaseToolStripMenuItem.Name = "toDatabaseToolStripMenuItem";
            this.toDatabaseToolStripMenuItem.Click += new System.EventHandler(this.toDatabaseToolStripMenuItem_Click);
            // 
            // toUSBToolStripMenuItem1
            // 
            this.toUSBToolStripMenuItem1.Name = "toUSBToolStripMenuItem1";
            this.toUSBToolStripMenuItem1.Click += new System.EventHandler(this.toUSBToolStripMenuItem1_Click);
            // 
            // exportCANDefToUSBToolStripMenuItem
            // 
            this.exportCANDefToUSBToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.toUSBToolStripMenuItem, this.fromUSBToDatabaseToolStripMenuItem, this.fromFileToDatabaseToolStripMenuItem});
            this.exportCANDefToUSBToolStripMenuItem.Name = "exportCANDefToUSBToolStripMenuItem";
            // 
            // toUSBToolStripMenuItem
            // 
            this.toUSBToolStripMenuItem.Name = "toUSBToolStripMenuItem";
            this.toUSBToolStripMenuItem.Click += new System.EventHandler(this.toUSBToolStripMenuItem_Click);
            // 
            // fromUSBToDatabaseToolStripMenuItem
            // 
            this.fromUSBToDatabaseToolStripMenuItem.Name = "fromUSBToDatabaseToolStripMenuItem";
            this.fromUSBToDatabaseToolStripMenuItem.Click += new System.EventHandler(this.fromUSBToDatabaseToolStripMenuItem_Click);
            // 
            // fromFileToDatabaseToolStripMenuItem
            // 
            this.fromFileToDatabaseToolStripMenuItem.Name = "fromFileToDatabaseToolStripMenuItem";
            this.fromFileToDatabaseToolStripMenuItem.Click += new System.EventHandler(this.fromFileToDatabaseToolStripMenuItem_Click);
            // 
            // exportTagDefToUSBToolStripMenuItem
            // 
            this.exportTagDefToUSBToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.toUSBToolStripMenuItem2, this.fromUSBToDatabaseToolStripMenuItem1, this.fromFileToDatabaseToolStripMenuItem1});
            this.exportTagDefToUSBToolStripMenuItem.Name = "exportTagDefToUSBToolStripMenuItem";
            // 
            // toUSBToolStripMenuItem2
            // 
            this.toUSBToolStripMenuItem2.Name = "toUSBToolStripMenuItem2";
            this.toUSBToolStripMenuItem2.Click += new System.EventHandler(this.toUSBToolStripMenuItem2_Click);
            // 
            // fromUSBToDatabaseToolStripMenuItem1
            // 
            this.fromUSBToDatabaseToolStripMenuItem1.Name = "fromUSBToDatabaseToolStripMenuItem1";
            this.fromUSBToDatabaseToolStripMenuItem1.Click += new System.EventHandler(this.fromUSBToDatabaseToolStripMenuItem1_Click);
            // 
            // fromFileToDatabaseToolStripMenuItem1
            // 
            this.fromFileToDatabaseToolStripMenuItem1.Name = "fromFileToDatabaseToolStripMenuItem1";
            this.fromFileToDatabaseToolStripMenuItem1.Click += new System.EventHandler(this.fromFileToDatabaseToolStripMenuItem1_Click);
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Click += new System.EventHandler(this.testToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage6);
            this.tabControl1.Controls.Add(this.tabPage7);
            this.tabControl1.Controls.Add(this.tabPage8);
            this.tabControl1.Controls.Add(this.tabPage9);
            this.tabControl1.Controls.Add(this.tabPage10);
            this.tabControl1.Controls.Add(this.tabPage11);
            this.tabControl1.Location = new System.Drawing.Point(12, 30);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(600, 420);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lblID);
            this.tabPage1.Controls.Add(this.tbxWID);
            this.tabPage1.Controls.Add(this.lblWType);
            this.tabPage1.Controls.Add(this.cbxWType);
            this.tabPage1.Controls.Add(this.label17);
            this.tabPage1.Controls.Add(this.cbxWPA);
            this.tabPage1.Controls.Add(this.label15);
            this.tabPage1.Controls.Add(this.tbxTimeout);
            this.tabPage1.Controls.Add(this.label19);
            this.tabPage1.Controls.Add(this.tbxWServerIP);
            this.tabPage1.Controls.Add(this.label18);
            this.tabPage1.Controls.Add(this.txbPort);
            this.tabPage1.Controls.Add(this.lblKey);
            this.tabPage1.Controls.Add(this.tbxWKEY);
            this.tabPage1.Controls.Add(this.lblWIP);
            this.tabPage1.Controls.Add(this.tbxWIP);
            this.tabPage1.Controls.Add(this.lblWSUb);
            this.tabPage1.Controls.Add(this.tbxWSUB);
            this.tabPage1.Controls.Add(this.lblWIPG);
            this.tabPage1.Controls.Add(this.tbxWGateway);
            this.tabPage1.Controls.Add(this.label23);
            this.tabPage1.Controls.Add(this.tbxW_DNS);
            this.tabPage1.Controls.Add(this.lblWMin);
            this.tabPage1.Controls.Add(this.cbxWSpeed);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(592, 394);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.tbxEIP);
            this.tabPage2.Controls.Add(this.label3);
            this.tabPage2.Controls.Add(this.tbxESunbet);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.txbEGateway);
            this.tabPage2.Controls.Add(this.label24);
            this.tabPage2.Controls.Add(this.tbxE_DNS);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.cbxESpeed);
            this.tabPage2.Controls.Add(this.label48);
            this.tabPage2.Controls.Add(this.cbxDuplex);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(592, 394);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lblFTP);
            this.tabPage3.Controls.Add(this.tbxFTPIP);
            this.tabPage3.Controls.Add(this.label25);
            this.tabPage3.Controls.Add(this.tbxFTPDNS);
            this.tabPage3.Controls.Add(this.label50);
            this.tabPage3.Controls.Add(this.tbxFTPPort);
            this.tabPage3.Controls.Add(this.label20);
            this.tabPage3.Controls.Add(this.txbFTPUser);
            this.tabPage3.Controls.Add(this.label21);
            this.tabPage3.Controls.Add(this.txbFTPPass);
            this.tabPage3.Controls.Add(this.label22);
            this.tabPage3.Controls.Add(this.cbxFTPMode);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(592, 394);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.label5);
            this.tabPage4.Controls.Add(this.cbxDeviceCAN1Speed);
            this.tabPage4.Controls.Add(this.label8);
            this.tabPage4.Controls.Add(this.label6);
            this.tabPage4.Controls.Add(this.cbxDeviceCAN2Speed);
            this.tabPage4.Controls.Add(this.label7);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(592, 394);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.groupBox8);
            this.tabPage5.Controls.Add(this.grpMonitorDiagnostics);
            this.tabPage5.Controls.Add(this.label9);
            this.tabPage5.Controls.Add(this.cbxAllow);
            this.tabPage5.Controls.Add(this.lblWifiScanningEnabled);
            this.tabPage5.Controls.Add(this.cmbWifiScanningEnabled);
            this.tabPage5.Controls.Add(this.lblDiagnosticsEnabled);
            this.tabPage5.Controls.Add(this.cmbDiagnosticsEnabled);
            this.tabPage5.Controls.Add(this.lblLogToUSB);
            this.tabPage5.Controls.Add(this.cbxLogUSB);
            this.tabPage5.Controls.Add(this.lblGenLogBuff);
            this.tabPage5.Controls.Add(this.sedGenLogBuff);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(592, 394);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.label11);
            this.tabPage6.Controls.Add(this.cbxMType);
            this.tabPage6.Controls.Add(this.label12);
            this.tabPage6.Controls.Add(this.tbxMModel);
            this.tabPage6.Controls.Add(this.label13);
            this.tabPage6.Controls.Add(this.tbxMSNum);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(592, 394);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.groupBox3);
            this.tabPage7.Controls.Add(this.groupBox4);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage7.Size = new System.Drawing.Size(592, 394);
            this.tabPage7.TabIndex = 6;
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // tabPage8
            // 
            this.tabPage8.Controls.Add(this.groupBox2);
            this.tabPage8.Controls.Add(this.groupBox1);
            this.tabPage8.Location = new System.Drawing.Point(4, 22);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage8.Size = new System.Drawing.Size(592, 394);
            this.tabPage8.TabIndex = 7;
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // tabPage9
            // 
            this.tabPage9.Controls.Add(this.label37);
            this.tabPage9.Controls.Add(this.cbxParaRespond);
            this.tabPage9.Controls.Add(this.label39);
            this.tabPage9.Controls.Add(this.tbxParaDateCANID);
            this.tabPage9.Controls.Add(this.label38);
            this.tabPage9.Controls.Add(this.tbxParaDateId);
            this.tabPage9.Controls.Add(this.label52);
            this.tabPage9.Controls.Add(this.tbxParaTimeId);
            this.tabPage9.Controls.Add(this.label42);
            this.tabPage9.Controls.Add(this.tbxParaTZId);
            this.tabPage9.Controls.Add(this.label51);
            this.tabPage9.Controls.Add(this.tbxParaDLCANID);
            this.tabPage9.Controls.Add(this.label54);
            this.tabPage9.Controls.Add(this.cbxParaRespondS);
            this.tabPage9.Controls.Add(this.label56);
            this.tabPage9.Controls.Add(this.tbxParaSNCANID);
            this.tabPage9.Controls.Add(this.label55);
            this.tabPage9.Controls.Add(this.tbxParaSNId);
            this.tabPage9.Location = new System.Drawing.Point(4, 22);
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage9.Size = new System.Drawing.Size(592, 394);
            this.tabPage9.TabIndex = 8;
            this.tabPage9.UseVisualStyleBackColor = true;
            // 
            // tabPage10
            // 
            this.tabPage10.Controls.Add(this.groupBox5);
            this.tabPage10.Controls.Add(this.groupBox6);
            this.tabPage10.Controls.Add(this.groupBox9);
            this.tabPage10.Controls.Add(this.groupBox10);
            this.tabPage10.Controls.Add(this.label59);
            this.tabPage10.Controls.Add(this.tbxDLMinStream);
            this.tabPage10.Controls.Add(this.label61);
            this.tabPage10.Controls.Add(this.label60);
            this.tabPage10.Controls.Add(this.tbxDLMinLog);
            this.tabPage10.Controls.Add(this.label62);
            this.tabPage10.Location = new System.Drawing.Point(4, 22);
            this.tabPage10.Name = "tabPage10";
            this.tabPage10.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage10.Size = new System.Drawing.Size(592, 394);
            this.tabPage10.TabIndex = 9;
            this.tabPage10.UseVisualStyleBackColor = true;
            // 
            // tabPage11
            // 
            this.tabPage11.Controls.Add(this.label70);
            this.tabPage11.Controls.Add(this.label63);
            this.tabPage11.Controls.Add(this.cbxWTransEn);
            this.tabPage11.Controls.Add(this.label64);
            this.tabPage11.Controls.Add(this.cbxWTransRate);
            this.tabPage11.Controls.Add(this.label67);
            this.tabPage11.Controls.Add(this.label66);
            this.tabPage11.Controls.Add(this.cbxWSampleEn);
            this.tabPage11.Controls.Add(this.label65);
            this.tabPage11.Controls.Add(this.cbxWSampleRate);
            this.tabPage11.Controls.Add(this.label68);
            this.tabPage11.Controls.Add(this.label69);
            this.tabPage11.Location = new System.Drawing.Point(4, 22);
            this.tabPage11.Name = "tabPage11";
            this.tabPage11.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage11.Size = new System.Drawing.Size(592, 394);
            this.tabPage11.TabIndex = 10;
            this.tabPage11.UseVisualStyleBackColor = true;
            // 
            // lblID
            // 
            this.lblID.AutoSize = true;
            this.lblID.Location = new System.Drawing.Point(10, 13);
            this.lblID.Name = "lblID";
            this.lblID.TabIndex = 0;
            // 
            // tbxWID
            // 
            this.tbxWID.Location = new System.Drawing.Point(210, 10);
            this.tbxWID.Name = "tbxWID";
            this.tbxWID.Size = new System.Drawing.Size(160, 20);
            this.tbxWID.TabIndex = 1;
            // 
            // lblWType
            // 
            this.lblWType.AutoSize = true;
            this.lblWType.Location = new System.Drawing.Point(10, 40);
            this.lblWType.Name = "lblWType";
            this.lblWType.TabIndex = 2;
            // 
            // cbxWType
            // 
            this.cbxWType.Items.AddRange(new object[] {"None", "WEP", "WPA", "WPA2"});
            this.cbxWType.Location = new System.Drawing.Point(210, 37);
            this.cbxWType.Name = "cbxWType";
            this.cbxWType.Size = new System.Drawing.Size(160, 21);
            this.cbxWType.TabIndex = 3;
            this.cbxWType.SelectedIndexChanged += new System.EventHandler(this.cbxWType_SelectedIndexChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(10, 67);
            this.label17.Name = "label17";
            this.label17.TabIndex = 4;
            // 
            // cbxWPA
            // 
            this.cbxWPA.Items.AddRange(new object[] {"PSK", "EAP"});
            this.cbxWPA.Location = new System.Drawing.Point(210, 64);
            this.cbxWPA.Name = "cbxWPA";
            this.cbxWPA.Size = new System.Drawing.Size(160, 21);
            this.cbxWPA.TabIndex = 5;
            this.cbxWPA.SelectedIndexChanged += new System.EventHandler(this.cbxWPA_SelectedIndexChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(10, 94);
            this.label15.Name = "label15";
            this.label15.TabIndex = 6;
            // 
            // tbxTimeout
            // 
            this.tbxTimeout.Location = new System.Drawing.Point(210, 91);
            this.tbxTimeout.Name = "tbxTimeout";
            this.tbxTimeout.Size = new System.Drawing.Size(160, 20);
            this.tbxTimeout.TabIndex = 7;
            this.tbxTimeout.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(10, 121);
            this.label19.Name = "label19";
            this.label19.TabIndex = 8;
            // 
            // tbxWServerIP
            // 
            this.tbxWServerIP.Location = new System.Drawing.Point(210, 118);
            this.tbxWServerIP.Name = "tbxWServerIP";
            this.tbxWServerIP.Size = new System.Drawing.Size(160, 20);
            this.tbxWServerIP.TabIndex = 9;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(10, 148);
            this.label18.Name = "label18";
            this.label18.TabIndex = 10;
            // 
            // txbPort
            // 
            this.txbPort.Location = new System.Drawing.Point(210, 145);
            this.txbPort.Name = "txbPort";
            this.txbPort.Size = new System.Drawing.Size(160, 20);
            this.txbPort.TabIndex = 11;
            this.txbPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // lblKey
            // 
            this.lblKey.AutoSize = true;
            this.lblKey.Location = new System.Drawing.Point(10, 175);
            this.lblKey.Name = "lblKey";
            this.lblKey.TabIndex = 12;
            // 
            // tbxWKEY
            // 
            this.tbxWKEY.Location = new System.Drawing.Point(210, 172);
            this.tbxWKEY.Name = "tbxWKEY";
            this.tbxWKEY.Size = new System.Drawing.Size(160, 20);
            this.tbxWKEY.TabIndex = 13;
            // 
            // lblWIP
            // 
            this.lblWIP.AutoSize = true;
            this.lblWIP.Location = new System.Drawing.Point(10, 202);
            this.lblWIP.Name = "lblWIP";
            this.lblWIP.TabIndex = 14;
            // 
            // tbxWIP
            // 
            this.tbxWIP.Location = new System.Drawing.Point(210, 199);
            this.tbxWIP.Name = "tbxWIP";
            this.tbxWIP.Size = new System.Drawing.Size(160, 20);
            this.tbxWIP.TabIndex = 15;
            // 
            // lblWSUb
            // 
            this.lblWSUb.AutoSize = true;
            this.lblWSUb.Location = new System.Drawing.Point(10, 229);
            this.lblWSUb.Name = "lblWSUb";
            this.lblWSUb.TabIndex = 16;
            // 
            // tbxWSUB
            // 
            this.tbxWSUB.Location = new System.Drawing.Point(210, 226);
            this.tbxWSUB.Name = "tbxWSUB";
            this.tbxWSUB.Size = new System.Drawing.Size(160, 20);
            this.tbxWSUB.TabIndex = 17;
            // 
            // lblWIPG
            // 
            this.lblWIPG.AutoSize = true;
            this.lblWIPG.Location = new System.Drawing.Point(10, 256);
            this.lblWIPG.Name = "lblWIPG";
            this.lblWIPG.TabIndex = 18;
            // 
            // tbxWGateway
            // 
            this.tbxWGateway.Location = new System.Drawing.Point(210, 253);
            this.tbxWGateway.Name = "tbxWGateway";
            this.tbxWGateway.Size = new System.Drawing.Size(160, 20);
            this.tbxWGateway.TabIndex = 19;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(10, 283);
            this.label23.Name = "label23";
            this.label23.TabIndex = 20;
            // 
            // tbxW_DNS
            // 
            this.tbxW_DNS.Location = new System.Drawing.Point(210, 280);
            this.tbxW_DNS.Name = "tbxW_DNS";
            this.tbxW_DNS.Size = new System.Drawing.Size(160, 20);
            this.tbxW_DNS.TabIndex = 21;
            // 
            // lblWMin
            // 
            this.lblWMin.AutoSize = true;
            this.lblWMin.Location = new System.Drawing.Point(10, 310);
            this.lblWMin.Name = "lblWMin";
            this.lblWMin.TabIndex = 22;
            // 
            // cbxWSpeed
            // 
            this.cbxWSpeed.Items.AddRange(new object[] {"Best(automatic)", "1", "2", "5.5", "11", "54"});
            this.cbxWSpeed.Location = new System.Drawing.Point(210, 307);
            this.cbxWSpeed.Name = "cbxWSpeed";
            this.cbxWSpeed.Size = new System.Drawing.Size(160, 21);
            this.cbxWSpeed.TabIndex = 23;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 13);
            this.label4.Name = "label4";
            this.label4.TabIndex = 0;
            // 
            // tbxEIP
            // 
            this.tbxEIP.Location = new System.Drawing.Point(210, 10);
            this.tbxEIP.Name = "tbxEIP";
            this.tbxEIP.Size = new System.Drawing.Size(160, 20);
            this.tbxEIP.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 40);
            this.label3.Name = "label3";
            this.label3.TabIndex = 2;
            // 
            // tbxESunbet
            // 
            this.tbxESunbet.Location = new System.Drawing.Point(210, 37);
            this.tbxESunbet.Name = "tbxESunbet";
            this.tbxESunbet.Size = new System.Drawing.Size(160, 20);
            this.tbxESunbet.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 67);
            this.label2.Name = "label2";
            this.label2.TabIndex = 4;
            // 
            // txbEGateway
            // 
            this.txbEGateway.Location = new System.Drawing.Point(210, 64);
            this.txbEGateway.Name = "txbEGateway";
            this.txbEGateway.Size = new System.Drawing.Size(160, 20);
            this.txbEGateway.TabIndex = 5;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(10, 94);
            this.label24.Name = "label24";
            this.label24.TabIndex = 6;
            // 
            // tbxE_DNS
            // 
            this.tbxE_DNS.Location = new System.Drawing.Point(210, 91);
            this.tbxE_DNS.Name = "tbxE_DNS";
            this.tbxE_DNS.Size = new System.Drawing.Size(160, 20);
            this.tbxE_DNS.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 121);
            this.label1.Name = "label1";
            this.label1.TabIndex = 8;
            // 
            // cbxESpeed
            // 
            this.cbxESpeed.Items.AddRange(new object[] {"Auto", "10", "100"});
            this.cbxESpeed.Location = new System.Drawing.Point(210, 118);
            this.cbxESpeed.Name = "cbxESpeed";
            this.cbxESpeed.Size = new System.Drawing.Size(160, 21);
            this.cbxESpeed.TabIndex = 9;
            this.cbxESpeed.SelectedIndexChanged += new System.EventHandler(this.cbxESpeed_SelectedIndexChanged);
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(10, 148);
            this.label48.Name = "label48";
            this.label48.TabIndex = 10;
            // 
            // cbxDuplex
            // 
            this.cbxDuplex.Items.AddRange(new object[] {"Full", "Half"});
            this.cbxDuplex.Location = new System.Drawing.Point(210, 145);
            this.cbxDuplex.Name = "cbxDuplex";
            this.cbxDuplex.Size = new System.Drawing.Size(160, 21);
            this.cbxDuplex.TabIndex = 11;
            // 
            // lblFTP
            // 
            this.lblFTP.AutoSize = true;
            this.lblFTP.Location = new System.Drawing.Point(10, 13);
            this.lblFTP.Name = "lblFTP";
            this.lblFTP.TabIndex = 0;
            // 
            // tbxFTPIP
            // 
            this.tbxFTPIP.Location = new System.Drawing.Point(210, 10);
            this.tbxFTPIP.Name = "tbxFTPIP";
            this.tbxFTPIP.Size = new System.Drawing.Size(160, 20);
            this.tbxFTPIP.TabIndex = 1;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(10, 40);
            this.label25.Name = "label25";
            this.label25.TabIndex = 2;
            // 
            // tbxFTPDNS
            // 
            this.tbxFTPDNS.Location = new System.Drawing.Point(210, 37);
            this.tbxFTPDNS.Name = "tbxFTPDNS";
            this.tbxFTPDNS.Size = new System.Drawing.Size(160, 20);
            this.tbxFTPDNS.TabIndex = 3;
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(10, 67);
            this.label50.Name = "label50";
            this.label50.TabIndex = 4;
            // 
            // tbxFTPPort
            // 
            this.tbxFTPPort.Location = new System.Drawing.Point(210, 64);
            this.tbxFTPPort.Name = "tbxFTPPort";
            this.tbxFTPPort.Size = new System.Drawing.Size(160, 20);
            this.tbxFTPPort.TabIndex = 5;
            this.tbxFTPPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 94);
            this.label20.Name = "label20";
            this.label20.TabIndex = 6;
            // 
            // txbFTPUser
            // 
            this.txbFTPUser.Location = new System.Drawing.Point(210, 91);
            this.txbFTPUser.Name = "txbFTPUser";
            this.txbFTPUser.Size = new System.Drawing.Size(160, 20);
            this.txbFTPUser.TabIndex = 7;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(10, 121);
            this.label21.Name = "label21";
            this.label21.TabIndex = 8;
            // 
            // txbFTPPass
            // 
            this.txbFTPPass.Location = new System.Drawing.Point(210, 118);
            this.txbFTPPass.Name = "txbFTPPass";
            this.txbFTPPass.Size = new System.Drawing.Size(160, 20);
            this.txbFTPPass.TabIndex = 9;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(10, 148);
            this.label22.Name = "label22";
            this.label22.TabIndex = 10;
            // 
            // cbxFTPMode
            // 
            this.cbxFTPMode.Items.AddRange(new object[] {"Passive", "Active"});
            this.cbxFTPMode.Location = new System.Drawing.Point(210, 145);
            this.cbxFTPMode.Name = "cbxFTPMode";
            this.cbxFTPMode.Size = new System.Drawing.Size(160, 21);
            this.cbxFTPMode.TabIndex = 11;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 13);
            this.label5.Name = "label5";
            this.label5.TabIndex = 0;
            // 
            // cbxDeviceCAN1Speed
            // 
            this.cbxDeviceCAN1Speed.Items.AddRange(new object[] {"50", "125", "250", "500", "1000"});
            this.cbxDeviceCAN1Speed.Location = new System.Drawing.Point(210, 10);
            this.cbxDeviceCAN1Speed.Name = "cbxDeviceCAN1Speed";
            this.cbxDeviceCAN1Speed.Size = new System.Drawing.Size(160, 21);
            this.cbxDeviceCAN1Speed.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(376, 13);
            this.label8.Name = "label8";
            this.label8.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 40);
            this.label6.Name = "label6";
            this.label6.TabIndex = 3;
            // 
            // cbxDeviceCAN2Speed
            // 
            this.cbxDeviceCAN2Speed.Items.AddRange(new object[] {"50", "125", "250", "500", "1000"});
            this.cbxDeviceCAN2Speed.Location = new System.Drawing.Point(210, 37);
            this.cbxDeviceCAN2Speed.Name = "cbxDeviceCAN2Speed";
            this.cbxDeviceCAN2Speed.Size = new System.Drawing.Size(160, 21);
            this.cbxDeviceCAN2Speed.TabIndex = 4;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(376, 40);
            this.label7.Name = "label7";
            this.label7.TabIndex = 5;
            // 
            // groupBox8
            // 
            this.groupBox8.Location = new System.Drawing.Point(8, 10);
            this.groupBox8.Controls.Add(this.label14);
            this.groupBox8.Controls.Add(this.tbxNTP);
            this.groupBox8.Controls.Add(this.label16);
            this.groupBox8.Controls.Add(this.tbxNTPDNS);
            this.groupBox8.Controls.Add(this.label10);
            this.groupBox8.Controls.Add(this.cbxTimezone);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(430, 106);
            this.groupBox8.TabIndex = 0;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(10, 23);
            this.label14.Name = "label14";
            this.label14.TabIndex = 0;
            // 
            // tbxNTP
            // 
            this.tbxNTP.Location = new System.Drawing.Point(210, 20);
            this.tbxNTP.Name = "tbxNTP";
            this.tbxNTP.Size = new System.Drawing.Size(160, 20);
            this.tbxNTP.TabIndex = 1;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(10, 50);
            this.label16.Name = "label16";
            this.label16.TabIndex = 2;
            // 
            // tbxNTPDNS
            // 
            this.tbxNTPDNS.Location = new System.Drawing.Point(210, 47);
            this.tbxNTPDNS.Name = "tbxNTPDNS";
            this.tbxNTPDNS.Size = new System.Drawing.Size(160, 20);
            this.tbxNTPDNS.TabIndex = 3;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(10, 77);
            this.label10.Name = "label10";
            this.label10.TabIndex = 4;
            // 
            // cbxTimezone
            // 
            this.cbxTimezone.Location = new System.Drawing.Point(210, 74);
            this.cbxTimezone.Name = "cbxTimezone";
            this.cbxTimezone.Size = new System.Drawing.Size(160, 21);
            this.cbxTimezone.TabIndex = 5;
            // 
            // grpMonitorDiagnostics
            // 
            this.grpMonitorDiagnostics.Location = new System.Drawing.Point(8, 124);
            this.grpMonitorDiagnostics.Controls.Add(this.label26);
            this.grpMonitorDiagnostics.Controls.Add(this.tbxServerIP);
            this.grpMonitorDiagnostics.Controls.Add(this.label49);
            this.grpMonitorDiagnostics.Controls.Add(this.tbxLMPort);
            this.grpMonitorDiagnostics.Name = "grpMonitorDiagnostics";
            this.grpMonitorDiagnostics.Size = new System.Drawing.Size(430, 79);
            this.grpMonitorDiagnostics.TabIndex = 1;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(10, 23);
            this.label26.Name = "label26";
            this.label26.TabIndex = 0;
            // 
            // tbxServerIP
            // 
            this.tbxServerIP.Location = new System.Drawing.Point(210, 20);
            this.tbxServerIP.Name = "tbxServerIP";
            this.tbxServerIP.Size = new System.Drawing.Size(160, 20);
            this.tbxServerIP.TabIndex = 1;
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(10, 50);
            this.label49.Name = "label49";
            this.label49.TabIndex = 2;
            // 
            // tbxLMPort
            // 
            this.tbxLMPort.Location = new System.Drawing.Point(210, 47);
            this.tbxLMPort.Name = "tbxLMPort";
            this.tbxLMPort.Size = new System.Drawing.Size(160, 20);
            this.tbxLMPort.TabIndex = 3;
            this.tbxLMPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(10, 214);
            this.label9.Name = "label9";
            this.label9.TabIndex = 2;
            // 
            // cbxAllow
            // 
            this.cbxAllow.Items.AddRange(new object[] {"Yes", "No"});
            this.cbxAllow.Location = new System.Drawing.Point(210, 211);
            this.cbxAllow.Name = "cbxAllow";
            this.cbxAllow.Size = new System.Drawing.Size(160, 21);
            this.cbxAllow.TabIndex = 3;
            // 
            // lblWifiScanningEnabled
            // 
            this.lblWifiScanningEnabled.AutoSize = true;
            this.lblWifiScanningEnabled.Location = new System.Drawing.Point(10, 241);
            this.lblWifiScanningEnabled.Name = "lblWifiScanningEnabled";
            this.lblWifiScanningEnabled.TabIndex = 4;
            // 
            // cmbWifiScanningEnabled
            // 
            this.cmbWifiScanningEnabled.Items.AddRange(new object[] {"Yes", "No"});
            this.cmbWifiScanningEnabled.Location = new System.Drawing.Point(210, 238);
            this.cmbWifiScanningEnabled.Name = "cmbWifiScanningEnabled";
            this.cmbWifiScanningEnabled.Size = new System.Drawing.Size(160, 21);
            this.cmbWifiScanningEnabled.TabIndex = 5;
            this.cmbWifiScanningEnabled.SelectedIndexChanged += new System.EventHandler(this.cmbWifiScanningEnabled_SelectedIndexChanged);
            // 
            // lblDiagnosticsEnabled
            // 
            this.lblDiagnosticsEnabled.AutoSize = true;
            this.lblDiagnosticsEnabled.Location = new System.Drawing.Point(10, 268);
            this.lblDiagnosticsEnabled.Name = "lblDiagnosticsEnabled";
            this.lblDiagnosticsEnabled.TabIndex = 6;
            // 
            // cmbDiagnosticsEnabled
            // 
            this.cmbDiagnosticsEnabled.Items.AddRange(new object[] {"Yes", "No"});
            this.cmbDiagnosticsEnabled.Location = new System.Drawing.Point(210, 265);
            this.cmbDiagnosticsEnabled.Name = "cmbDiagnosticsEnabled";
            this.cmbDiagnosticsEnabled.Size = new System.Drawing.Size(160, 21);
            this.cmbDiagnosticsEnabled.TabIndex = 7;
            // 
            // lblLogToUSB
            // 
            this.lblLogToUSB.AutoSize = true;
            this.lblLogToUSB.Location = new System.Drawing.Point(10, 295);
            this.lblLogToUSB.Name = "lblLogToUSB";
            this.lblLogToUSB.TabIndex = 8;
            // 
            // cbxLogUSB
            // 
            this.cbxLogUSB.Items.AddRange(new object[] {"Yes", "No"});
            this.cbxLogUSB.Location = new System.Drawing.Point(210, 292);
            this.cbxLogUSB.Name = "cbxLogUSB";
            this.cbxLogUSB.Size = new System.Drawing.Size(160, 21);
            this.cbxLogUSB.TabIndex = 9;
            // 
            // lblGenLogBuff
            // 
            this.lblGenLogBuff.AutoSize = true;
            this.lblGenLogBuff.Location = new System.Drawing.Point(10, 322);
            this.lblGenLogBuff.Name = "lblGenLogBuff";
            this.lblGenLogBuff.TabIndex = 10;
            // 
            // sedGenLogBuff
            // 
            this.sedGenLogBuff.Location = new System.Drawing.Point(210, 319);
            this.sedGenLogBuff.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.sedGenLogBuff.Name = "sedGenLogBuff";
            this.sedGenLogBuff.Size = new System.Drawing.Size(160, 21);
            this.sedGenLogBuff.TabIndex = 11;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(10, 13);
            this.label11.Name = "label11";
            this.label11.TabIndex = 0;
            // 
            // cbxMType
            // 
            this.cbxMType.Location = new System.Drawing.Point(210, 10);
            this.cbxMType.Name = "cbxMType";
            this.cbxMType.Size = new System.Drawing.Size(160, 21);
            this.cbxMType.TabIndex = 1;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(10, 40);
            this.label12.Name = "label12";
            this.label12.TabIndex = 2;
            // 
            // tbxMModel
            // 
            this.tbxMModel.Location = new System.Drawing.Point(210, 37);
            this.tbxMModel.Name = "tbxMModel";
            this.tbxMModel.Size = new System.Drawing.Size(160, 20);
            this.tbxMModel.TabIndex = 3;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(10, 67);
            this.label13.Name = "label13";
            this.label13.TabIndex = 4;
            // 
            // tbxMSNum
            // 
            this.tbxMSNum.Location = new System.Drawing.Point(210, 64);
            this.tbxMSNum.Name = "tbxMSNum";
            this.tbxMSNum.Size = new System.Drawing.Size(160, 20);
            this.tbxMSNum.TabIndex = 5;
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(8, 10);
            this.groupBox3.Controls.Add(this.label28);
            this.groupBox3.Controls.Add(this.tbxRTCUTCRXCANID);
            this.groupBox3.Controls.Add(this.label29);
            this.groupBox3.Controls.Add(this.tbxRTCUTCRXPort);
            this.groupBox3.Controls.Add(this.label30);
            this.groupBox3.Controls.Add(this.cbxRTCUTCRXActive);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(430, 106);
            this.groupBox3.TabIndex = 0;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(10, 23);
            this.label28.Name = "label28";
            this.label28.TabIndex = 0;
            // 
            // tbxRTCUTCRXCANID
            // 
            this.tbxRTCUTCRXCANID.Location = new System.Drawing.Point(210, 20);
            this.tbxRTCUTCRXCANID.Name = "tbxRTCUTCRXCANID";
            this.tbxRTCUTCRXCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCUTCRXCANID.TabIndex = 1;
            this.tbxRTCUTCRXCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(10, 50);
            this.label29.Name = "label29";
            this.label29.TabIndex = 2;
            // 
            // tbxRTCUTCRXPort
            // 
            this.tbxRTCUTCRXPort.Location = new System.Drawing.Point(210, 47);
            this.tbxRTCUTCRXPort.Name = "tbxRTCUTCRXPort";
            this.tbxRTCUTCRXPort.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCUTCRXPort.TabIndex = 3;
            this.tbxRTCUTCRXPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(10, 77);
            this.label30.Name = "label30";
            this.label30.TabIndex = 4;
            // 
            // cbxRTCUTCRXActive
            // 
            this.cbxRTCUTCRXActive.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxRTCUTCRXActive.Location = new System.Drawing.Point(210, 74);
            this.cbxRTCUTCRXActive.Name = "cbxRTCUTCRXActive";
            this.cbxRTCUTCRXActive.Size = new System.Drawing.Size(160, 21);
            this.cbxRTCUTCRXActive.TabIndex = 5;
            // 
            // groupBox4
            // 
            this.groupBox4.Location = new System.Drawing.Point(8, 124);
            this.groupBox4.Controls.Add(this.label34);
            this.groupBox4.Controls.Add(this.tbxRTCUTCTXCANID);
            this.groupBox4.Controls.Add(this.label35);
            this.groupBox4.Controls.Add(this.tbxRTCUTCTXPort);
            this.groupBox4.Controls.Add(this.label36);
            this.groupBox4.Controls.Add(this.cbxRTCUTCTXActive);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(430, 106);
            this.groupBox4.TabIndex = 1;
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(10, 23);
            this.label34.Name = "label34";
            this.label34.TabIndex = 0;
            // 
            // tbxRTCUTCTXCANID
            // 
            this.tbxRTCUTCTXCANID.Location = new System.Drawing.Point(210, 20);
            this.tbxRTCUTCTXCANID.Name = "tbxRTCUTCTXCANID";
            this.tbxRTCUTCTXCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCUTCTXCANID.TabIndex = 1;
            this.tbxRTCUTCTXCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(10, 50);
            this.label35.Name = "label35";
            this.label35.TabIndex = 2;
            // 
            // tbxRTCUTCTXPort
            // 
            this.tbxRTCUTCTXPort.Location = new System.Drawing.Point(210, 47);
            this.tbxRTCUTCTXPort.Name = "tbxRTCUTCTXPort";
            this.tbxRTCUTCTXPort.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCUTCTXPort.TabIndex = 3;
            this.tbxRTCUTCTXPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(10, 77);
            this.label36.Name = "label36";
            this.label36.TabIndex = 4;
            // 
            // cbxRTCUTCTXActive
            // 
            this.cbxRTCUTCTXActive.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxRTCUTCTXActive.Location = new System.Drawing.Point(210, 74);
            this.cbxRTCUTCTXActive.Name = "cbxRTCUTCTXActive";
            this.cbxRTCUTCTXActive.Size = new System.Drawing.Size(160, 21);
            this.cbxRTCUTCTXActive.TabIndex = 5;
            // 
            // groupBox2
            // 
            this.groupBox2.Location = new System.Drawing.Point(8, 10);
            this.groupBox2.Controls.Add(this.label33);
            this.groupBox2.Controls.Add(this.tbxRTCLocalRXCANID);
            this.groupBox2.Controls.Add(this.label40);
            this.groupBox2.Controls.Add(this.tbxRTCLocalRXPort);
            this.groupBox2.Controls.Add(this.label41);
            this.groupBox2.Controls.Add(this.cbxRTCLocalRXActive);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(430, 106);
            this.groupBox2.TabIndex = 0;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(10, 23);
            this.label33.Name = "label33";
            this.label33.TabIndex = 0;
            // 
            // tbxRTCLocalRXCANID
            // 
            this.tbxRTCLocalRXCANID.Location = new System.Drawing.Point(210, 20);
            this.tbxRTCLocalRXCANID.Name = "tbxRTCLocalRXCANID";
            this.tbxRTCLocalRXCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCLocalRXCANID.TabIndex = 1;
            this.tbxRTCLocalRXCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(10, 50);
            this.label40.Name = "label40";
            this.label40.TabIndex = 2;
            // 
            // tbxRTCLocalRXPort
            // 
            this.tbxRTCLocalRXPort.Location = new System.Drawing.Point(210, 47);
            this.tbxRTCLocalRXPort.Name = "tbxRTCLocalRXPort";
            this.tbxRTCLocalRXPort.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCLocalRXPort.TabIndex = 3;
            this.tbxRTCLocalRXPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(10, 77);
            this.label41.Name = "label41";
            this.label41.TabIndex = 4;
            // 
            // cbxRTCLocalRXActive
            // 
            this.cbxRTCLocalRXActive.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxRTCLocalRXActive.Location = new System.Drawing.Point(210, 74);
            this.cbxRTCLocalRXActive.Name = "cbxRTCLocalRXActive";
            this.cbxRTCLocalRXActive.Size = new System.Drawing.Size(160, 21);
            this.cbxRTCLocalRXActive.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(8, 124);
            this.groupBox1.Controls.Add(this.label32);
            this.groupBox1.Controls.Add(this.tbxRTCLocalTXCANID);
            this.groupBox1.Controls.Add(this.label31);
            this.groupBox1.Controls.Add(this.tbxRTCLocalTXPort);
            this.groupBox1.Controls.Add(this.label27);
            this.groupBox1.Controls.Add(this.cbxRTCLocalTXActive);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(430, 106);
            this.groupBox1.TabIndex = 1;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(10, 23);
            this.label32.Name = "label32";
            this.label32.TabIndex = 0;
            // 
            // tbxRTCLocalTXCANID
            // 
            this.tbxRTCLocalTXCANID.Location = new System.Drawing.Point(210, 20);
            this.tbxRTCLocalTXCANID.Name = "tbxRTCLocalTXCANID";
            this.tbxRTCLocalTXCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCLocalTXCANID.TabIndex = 1;
            this.tbxRTCLocalTXCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(10, 50);
            this.label31.Name = "label31";
            this.label31.TabIndex = 2;
            // 
            // tbxRTCLocalTXPort
            // 
            this.tbxRTCLocalTXPort.Location = new System.Drawing.Point(210, 47);
            this.tbxRTCLocalTXPort.Name = "tbxRTCLocalTXPort";
            this.tbxRTCLocalTXPort.Size = new System.Drawing.Size(160, 20);
            this.tbxRTCLocalTXPort.TabIndex = 3;
            this.tbxRTCLocalTXPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(10, 77);
            this.label27.Name = "label27";
            this.label27.TabIndex = 4;
            // 
            // cbxRTCLocalTXActive
            // 
            this.cbxRTCLocalTXActive.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxRTCLocalTXActive.Location = new System.Drawing.Point(210, 74);
            this.cbxRTCLocalTXActive.Name = "cbxRTCLocalTXActive";
            this.cbxRTCLocalTXActive.Size = new System.Drawing.Size(160, 21);
            this.cbxRTCLocalTXActive.TabIndex = 5;
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(10, 13);
            this.label37.Name = "label37";
            this.label37.TabIndex = 0;
            // 
            // cbxParaRespond
            // 
            this.cbxParaRespond.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxParaRespond.Location = new System.Drawing.Point(210, 10);
            this.cbxParaRespond.Name = "cbxParaRespond";
            this.cbxParaRespond.Size = new System.Drawing.Size(160, 21);
            this.cbxParaRespond.TabIndex = 1;
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(10, 40);
            this.label39.Name = "label39";
            this.label39.TabIndex = 2;
            // 
            // tbxParaDateCANID
            // 
            this.tbxParaDateCANID.Location = new System.Drawing.Point(210, 37);
            this.tbxParaDateCANID.Name = "tbxParaDateCANID";
            this.tbxParaDateCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxParaDateCANID.TabIndex = 3;
            this.tbxParaDateCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(10, 67);
            this.label38.Name = "label38";
            this.label38.TabIndex = 4;
            // 
            // tbxParaDateId
            // 
            this.tbxParaDateId.Location = new System.Drawing.Point(210, 64);
            this.tbxParaDateId.Name = "tbxParaDateId";
            this.tbxParaDateId.Size = new System.Drawing.Size(160, 20);
            this.tbxParaDateId.TabIndex = 5;
            this.tbxParaDateId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(10, 94);
            this.label52.Name = "label52";
            this.label52.TabIndex = 6;
            // 
            // tbxParaTimeId
            // 
            this.tbxParaTimeId.Location = new System.Drawing.Point(210, 91);
            this.tbxParaTimeId.Name = "tbxParaTimeId";
            this.tbxParaTimeId.Size = new System.Drawing.Size(160, 20);
            this.tbxParaTimeId.TabIndex = 7;
            this.tbxParaTimeId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(10, 121);
            this.label42.Name = "label42";
            this.label42.TabIndex = 8;
            // 
            // tbxParaTZId
            // 
            this.tbxParaTZId.Location = new System.Drawing.Point(210, 118);
            this.tbxParaTZId.Name = "tbxParaTZId";
            this.tbxParaTZId.Size = new System.Drawing.Size(160, 20);
            this.tbxParaTZId.TabIndex = 9;
            this.tbxParaTZId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Location = new System.Drawing.Point(10, 148);
            this.label51.Name = "label51";
            this.label51.TabIndex = 10;
            // 
            // tbxParaDLCANID
            // 
            this.tbxParaDLCANID.Location = new System.Drawing.Point(210, 145);
            this.tbxParaDLCANID.Name = "tbxParaDLCANID";
            this.tbxParaDLCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxParaDLCANID.TabIndex = 11;
            this.tbxParaDLCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Location = new System.Drawing.Point(10, 175);
            this.label54.Name = "label54";
            this.label54.TabIndex = 12;
            // 
            // cbxParaRespondS
            // 
            this.cbxParaRespondS.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxParaRespondS.Location = new System.Drawing.Point(210, 172);
            this.cbxParaRespondS.Name = "cbxParaRespondS";
            this.cbxParaRespondS.Size = new System.Drawing.Size(160, 21);
            this.cbxParaRespondS.TabIndex = 13;
            // 
            // label56
            // 
            this.label56.AutoSize = true;
            this.label56.Location = new System.Drawing.Point(10, 202);
            this.label56.Name = "label56";
            this.label56.TabIndex = 14;
            // 
            // tbxParaSNCANID
            // 
            this.tbxParaSNCANID.Location = new System.Drawing.Point(210, 199);
            this.tbxParaSNCANID.Name = "tbxParaSNCANID";
            this.tbxParaSNCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxParaSNCANID.TabIndex = 15;
            this.tbxParaSNCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(10, 229);
            this.label55.Name = "label55";
            this.label55.TabIndex = 16;
            // 
            // tbxParaSNId
            // 
            this.tbxParaSNId.Location = new System.Drawing.Point(210, 226);
            this.tbxParaSNId.Name = "tbxParaSNId";
            this.tbxParaSNId.Size = new System.Drawing.Size(160, 20);
            this.tbxParaSNId.TabIndex = 17;
            this.tbxParaSNId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // groupBox5
            // 
            this.groupBox5.Location = new System.Drawing.Point(8, 10);
            this.groupBox5.Controls.Add(this.label45);
            this.groupBox5.Controls.Add(this.tbxDLStatusCANID);
            this.groupBox5.Controls.Add(this.label44);
            this.groupBox5.Controls.Add(this.cbxDLStatusActive);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(430, 79);
            this.groupBox5.TabIndex = 0;
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(10, 23);
            this.label45.Name = "label45";
            this.label45.TabIndex = 0;
            // 
            // tbxDLStatusCANID
            // 
            this.tbxDLStatusCANID.Location = new System.Drawing.Point(210, 20);
            this.tbxDLStatusCANID.Name = "tbxDLStatusCANID";
            this.tbxDLStatusCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxDLStatusCANID.TabIndex = 1;
            this.tbxDLStatusCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(10, 50);
            this.label44.Name = "label44";
            this.label44.TabIndex = 2;
            // 
            // cbxDLStatusActive
            // 
            this.cbxDLStatusActive.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxDLStatusActive.Location = new System.Drawing.Point(210, 47);
            this.cbxDLStatusActive.Name = "cbxDLStatusActive";
            this.cbxDLStatusActive.Size = new System.Drawing.Size(160, 21);
            this.cbxDLStatusActive.TabIndex = 3;
            // 
            // groupBox6
            // 
            this.groupBox6.Location = new System.Drawing.Point(8, 97);
            this.groupBox6.Controls.Add(this.label46);
            this.groupBox6.Controls.Add(this.tbxDLPNCANID);
            this.groupBox6.Controls.Add(this.label47);
            this.groupBox6.Controls.Add(this.cbxDLPNActive);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(430, 79);
            this.groupBox6.TabIndex = 1;
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(10, 23);
            this.label46.Name = "label46";
            this.label46.TabIndex = 0;
            // 
            // tbxDLPNCANID
            // 
            this.tbxDLPNCANID.Location = new System.Drawing.Point(210, 20);
            this.tbxDLPNCANID.Name = "tbxDLPNCANID";
            this.tbxDLPNCANID.Size = new System.Drawing.Size(160, 20);
            this.tbxDLPNCANID.TabIndex = 1;
            this.tbxDLPNCANID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(10, 50);
            this.label47.Name = "label47";
            this.label47.TabIndex = 2;
            // 
            // cbxDLPNActive
            // 
            this.cbxDLPNActive.Items.AddRange(new object[] {"ON", "OFF"});
            this.cbxDLPNActive.Location = new System.Drawing.Point(210, 47);
            this.cbxDLPNActive.Name = "cbxDLPNActive";
            this.cbxDLPNActive.Size = new System.Drawing.Size(160, 21);
            this.cbxDLPNActive.TabIndex = 3;
            // 
            // groupBox9
            // 
            this.groupBox9.Location = new System.Drawing.Point(8, 184);
            this.groupBox9.Controls.Add(this.label43);
            this.groupBox9.Controls.Add(this.cbxACCELBus);
            this.groupBox9.Controls.Add(this.label53);
            this.groupBox9.Controls.Add(this.tbxDLACCELMsg);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(430, 79);
            this.groupBox9.TabIndex = 2;
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(10, 23);
            this.label43.Name = "label43";
            this.label43.TabIndex = 0;
            // 
            // cbxACCELBus
            // 
            this.cbxACCELBus.Items.AddRange(new object[] {"can0", "can1"});
            this.cbxACCELBus.Location = new System.Drawing.Point(210, 20);
            this.cbxACCELBus.Name = "cbxACCELBus";
            this.cbxACCELBus.Size = new System.Drawing.Size(160, 21);
            this.cbxACCELBus.TabIndex = 1;
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Location = new System.Drawing.Point(10, 50);
            this.label53.Name = "label53";
            this.label53.TabIndex = 2;
            // 
            // tbxDLACCELMsg
            // 
            this.tbxDLACCELMsg.Location = new System.Drawing.Point(210, 47);
            this.tbxDLACCELMsg.Name = "tbxDLACCELMsg";
            this.tbxDLACCELMsg.Size = new System.Drawing.Size(160, 20);
            this.tbxDLACCELMsg.TabIndex = 3;
            this.tbxDLACCELMsg.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // groupBox10
            // 
            this.groupBox10.Location = new System.Drawing.Point(8, 271);
            this.groupBox10.Controls.Add(this.label57);
            this.groupBox10.Controls.Add(this.cbxTempBus);
            this.groupBox10.Controls.Add(this.label58);
            this.groupBox10.Controls.Add(this.tbxTempMsg);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(430, 79);
            this.groupBox10.TabIndex = 3;
            // 
            // label57
            // 
            this.label57.AutoSize = true;
            this.label57.Location = new System.Drawing.Point(10, 23);
            this.label57.Name = "label57";
            this.label57.TabIndex = 0;
            // 
            // cbxTempBus
            // 
            this.cbxTempBus.Items.AddRange(new object[] {"can0", "can1"});
            this.cbxTempBus.Location = new System.Drawing.Point(210, 20);
            this.cbxTempBus.Name = "cbxTempBus";
            this.cbxTempBus.Size = new System.Drawing.Size(160, 21);
            this.cbxTempBus.TabIndex = 1;
            // 
            // label58
            // 
            this.label58.AutoSize = true;
            this.label58.Location = new System.Drawing.Point(10, 50);
            this.label58.Name = "label58";
            this.label58.TabIndex = 2;
            // 
            // tbxTempMsg
            // 
            this.tbxTempMsg.Location = new System.Drawing.Point(210, 47);
            this.tbxTempMsg.Name = "tbxTempMsg";
            this.tbxTempMsg.Size = new System.Drawing.Size(160, 20);
            this.tbxTempMsg.TabIndex = 3;
            this.tbxTempMsg.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HEX_KeyPress);
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(10, 361);
            this.label59.Name = "label59";
            this.label59.TabIndex = 4;
            // 
            // tbxDLMinStream
            // 
            this.tbxDLMinStream.Location = new System.Drawing.Point(210, 358);
            this.tbxDLMinStream.Name = "tbxDLMinStream";
            this.tbxDLMinStream.Size = new System.Drawing.Size(160, 20);
            this.tbxDLMinStream.TabIndex = 5;
            this.tbxDLMinStream.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label61
            // 
            this.label61.AutoSize = true;
            this.label61.Location = new System.Drawing.Point(376, 361);
            this.label61.Name = "label61";
            this.label61.TabIndex = 6;
            // 
            // label60
            // 
            this.label60.AutoSize = true;
            this.label60.Location = new System.Drawing.Point(10, 388);
            this.label60.Name = "label60";
            this.label60.TabIndex = 7;
            // 
            // tbxDLMinLog
            // 
            this.tbxDLMinLog.Location = new System.Drawing.Point(210, 385);
            this.tbxDLMinLog.Name = "tbxDLMinLog";
            this.tbxDLMinLog.Size = new System.Drawing.Size(160, 20);
            this.tbxDLMinLog.TabIndex = 8;
            this.tbxDLMinLog.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Dec_KeyPress);
            // 
            // label62
            // 
            this.label62.AutoSize = true;
            this.label62.Location = new System.Drawing.Point(376, 388);
            this.label62.Name = "label62";
            this.label62.TabIndex = 9;
            // 
            // label70
            // 
            this.label70.AutoSize = true;
            this.label70.Location = new System.Drawing.Point(8, 10);
            this.label70.Name = "label70";
            this.label70.TabIndex = 0;
            // 
            // label63
            // 
            this.label63.AutoSize = true;
            this.label63.Location = new System.Drawing.Point(10, 98);
            this.label63.Name = "label63";
            this.label63.TabIndex = 1;
            // 
            // cbxWTransEn
            // 
            this.cbxWTransEn.Items.AddRange(new object[] {"Yes", "No"});
            this.cbxWTransEn.Location = new System.Drawing.Point(210, 95);
            this.cbxWTransEn.Name = "cbxWTransEn";
            this.cbxWTransEn.Size = new System.Drawing.Size(160, 21);
            this.cbxWTransEn.TabIndex = 2;
            this.cbxWTransEn.SelectedIndexChanged += new System.EventHandler(this.cbxWTransEn_SelectedIndexChanged);
            // 
            // label64
            // 
            this.label64.AutoSize = true;
            this.label64.Location = new System.Drawing.Point(10, 125);
            this.label64.Name = "label64";
            this.label64.TabIndex = 3;
            // 
            // cbxWTransRate
            // 
            this.cbxWTransRate.Items.AddRange(new object[] {"1.0", "2.5", "5.0", "10.0"});
            this.cbxWTransRate.Location = new System.Drawing.Point(210, 122);
            this.cbxWTransRate.Name = "cbxWTransRate";
            this.cbxWTransRate.Size = new System.Drawing.Size(160, 21);
            this.cbxWTransRate.TabIndex = 4;
            // 
            // label67
            // 
            this.label67.AutoSize = true;
            this.label67.Location = new System.Drawing.Point(376, 125);
            this.label67.Name = "label67";
            this.label67.TabIndex = 5;
            // 
            // label66
            // 
            this.label66.AutoSize = true;
            this.label66.Location = new System.Drawing.Point(10, 152);
            this.label66.Name = "label66";
            this.label66.TabIndex = 6;
            // 
            // cbxWSampleEn
            // 
            this.cbxWSampleEn.Items.AddRange(new object[] {"Yes", "No"});
            this.cbxWSampleEn.Location = new System.Drawing.Point(210, 149);
            this.cbxWSampleEn.Name = "cbxWSampleEn";
            this.cbxWSampleEn.Size = new System.Drawing.Size(160, 21);
            this.cbxWSampleEn.TabIndex = 7;
            // 
            // label65
            // 
            this.label65.AutoSize = true;
            this.label65.Location = new System.Drawing.Point(10, 179);
            this.label65.Name = "label65";
            this.label65.TabIndex = 8;
            // 
            // cbxWSampleRate
            // 
            this.cbxWSampleRate.Items.AddRange(new object[] {"0:30", "1:00", "2:00", "5:00"});
            this.cbxWSampleRate.Location = new System.Drawing.Point(210, 176);
            this.cbxWSampleRate.Name = "cbxWSampleRate";
            this.cbxWSampleRate.Size = new System.Drawing.Size(160, 21);
            this.cbxWSampleRate.TabIndex = 9;
            // 
            // label68
            // 
            this.label68.AutoSize = true;
            this.label68.Location = new System.Drawing.Point(376, 179);
            this.label68.Name = "label68";
            this.label68.TabIndex = 10;
            // 
            // label69
            // 
            this.label69.AutoSize = true;
            this.label69.Location = new System.Drawing.Point(8, 213);
            this.label69.Name = "label69";
            this.label69.TabIndex = 11;
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(12, 458);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(94, 23);
            this.btnImport.TabIndex = 2;
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(112, 458);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(94, 23);
            this.btnExport.TabIndex = 3;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnDBI
            // 
            this.btnDBI.Location = new System.Drawing.Point(212, 458);
            this.btnDBI.Name = "btnDBI";
            this.btnDBI.Size = new System.Drawing.Size(94, 23);
            this.btnDBI.TabIndex = 4;
            this.btnDBI.UseVisualStyleBackColor = true;
            this.btnDBI.Click += new System.EventHandler(this.btnDBI_Click);
            // 
            // btnDBE
            // 
            this.btnDBE.Location = new System.Drawing.Point(312, 458);
            this.btnDBE.Name = "btnDBE";
            this.btnDBE.Size = new System.Drawing.Size(94, 23);
            this.btnDBE.TabIndex = 5;
            this.btnDBE.UseVisualStyleBackColor = true;
            this.btnDBE.Click += new System.EventHandler(this.btnDBE_Click);
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(412, 458);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(94, 23);
            this.btnDefault.TabIndex = 6;
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(512, 458);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(94, 23);
            this.btnClear.TabIndex = 7;
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 492);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.btnDBE);
            this.Controls.Add(this.btnDBI);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.grpMonitorDiagnostics.ResumeLayout(false);
            this.grpMonitorDiagnostics.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.tabPage11.ResumeLayout(false);
            this.tabPage11.PerformLayout();
            this.tabPage10.ResumeLayout(false);
            this.tabPage10.PerformLayout();
            this.tabPage9.ResumeLayout(false);
            this.tabPage9.PerformLayout();
            this.tabPage8.ResumeLayout(false);
            this.tabPage8.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sedGenLogBuff)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importFromDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromUSBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toUSBToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exportCANDefToUSBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toUSBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromUSBToDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromFileToDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportTagDefToUSBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toUSBToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem fromUSBToDatabaseToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fromFileToDatabaseToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.TabPage tabPage9;
        private System.Windows.Forms.TabPage tabPage10;
        private System.Windows.Forms.TabPage tabPage11;
        private System.Windows.Forms.Label lblID;
        private System.Windows.Forms.TextBox tbxWID;
        private System.Windows.Forms.Label lblWType;
        private System.Windows.Forms.ComboBox cbxWType;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox cbxWPA;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox tbxTimeout;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox tbxWServerIP;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txbPort;
        private System.Windows.Forms.Label lblKey;
        private System.Windows.Forms.TextBox tbxWKEY;
        private System.Windows.Forms.Label lblWIP;
        private System.Windows.Forms.TextBox tbxWIP;
        private System.Windows.Forms.Label lblWSUb;
        private System.Windows.Forms.TextBox tbxWSUB;
        private System.Windows.Forms.Label lblWIPG;
        private System.Windows.Forms.TextBox tbxWGateway;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox tbxW_DNS;
        private System.Windows.Forms.Label lblWMin;
        private System.Windows.Forms.ComboBox cbxWSpeed;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbxEIP;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxESunbet;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txbEGateway;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox tbxE_DNS;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbxESpeed;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.ComboBox cbxDuplex;
        private System.Windows.Forms.Label lblFTP;
        private System.Windows.Forms.TextBox tbxFTPIP;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.TextBox tbxFTPDNS;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.TextBox tbxFTPPort;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txbFTPUser;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox txbFTPPass;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.ComboBox cbxFTPMode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbxDeviceCAN1Speed;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbxDeviceCAN2Speed;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox tbxNTP;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox tbxNTPDNS;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbxTimezone;
        private System.Windows.Forms.GroupBox grpMonitorDiagnostics;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox tbxServerIP;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.TextBox tbxLMPort;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbxAllow;
        private System.Windows.Forms.Label lblWifiScanningEnabled;
        private System.Windows.Forms.ComboBox cmbWifiScanningEnabled;
        private System.Windows.Forms.Label lblDiagnosticsEnabled;
        private System.Windows.Forms.ComboBox cmbDiagnosticsEnabled;
        private System.Windows.Forms.Label lblLogToUSB;
        private System.Windows.Forms.ComboBox cbxLogUSB;
        private System.Windows.Forms.Label lblGenLogBuff;
        private System.Windows.Forms.NumericUpDown sedGenLogBuff;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbxMType;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox tbxMModel;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox tbxMSNum;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox tbxRTCUTCRXCANID;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.TextBox tbxRTCUTCRXPort;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.ComboBox cbxRTCUTCRXActive;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox tbxRTCUTCTXCANID;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TextBox tbxRTCUTCTXPort;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.ComboBox cbxRTCUTCTXActive;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox tbxRTCLocalRXCANID;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.TextBox tbxRTCLocalRXPort;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.ComboBox cbxRTCLocalRXActive;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TextBox tbxRTCLocalTXCANID;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox tbxRTCLocalTXPort;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.ComboBox cbxRTCLocalTXActive;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.ComboBox cbxParaRespond;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.TextBox tbxParaDateCANID;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.TextBox tbxParaDateId;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.TextBox tbxParaTimeId;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.TextBox tbxParaTZId;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.TextBox tbxParaDLCANID;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.ComboBox cbxParaRespondS;
        private System.Windows.Forms.Label label56;
        private System.Windows.Forms.TextBox tbxParaSNCANID;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.TextBox tbxParaSNId;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.TextBox tbxDLStatusCANID;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.ComboBox cbxDLStatusActive;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.TextBox tbxDLPNCANID;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.ComboBox cbxDLPNActive;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.ComboBox cbxACCELBus;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.TextBox tbxDLACCELMsg;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.Label label57;
        private System.Windows.Forms.ComboBox cbxTempBus;
        private System.Windows.Forms.Label label58;
        private System.Windows.Forms.TextBox tbxTempMsg;
        private System.Windows.Forms.Label label59;
        private System.Windows.Forms.TextBox tbxDLMinStream;
        private System.Windows.Forms.Label label61;
        private System.Windows.Forms.Label label60;
        private System.Windows.Forms.TextBox tbxDLMinLog;
        private System.Windows.Forms.Label label62;
        private System.Windows.Forms.Label label70;
        private System.Windows.Forms.Label label63;
        private System.Windows.Forms.ComboBox cbxWTransEn;
        private System.Windows.Forms.Label label64;
        private System.Windows.Forms.ComboBox cbxWTransRate;
        private System.Windows.Forms.Label label67;
        private System.Windows.Forms.Label label66;
        private System.Windows.Forms.ComboBox cbxWSampleEn;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.ComboBox cbxWSampleRate;
        private System.Windows.Forms.Label label68;
        private System.Windows.Forms.Label label69;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnDBI;
        private System.Windows.Forms.Button btnDBE;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnClear;

        // fields the other parts of Form1 share
        int role;
        WCF.DataloggerClient wcfclient;
        USB USBForm;
        MachineConfigs sync;
        string ImportPath;
        string[] filePaths;
        string Importdata;
        // used only by the login handlers left in Form1.Menus.cs
        CANmapping.Settings frmChild;
        string Username;
        string Password;
        bool keeplogedin;
        bool serverup;
    }
}
