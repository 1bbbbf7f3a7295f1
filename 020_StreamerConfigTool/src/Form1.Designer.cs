namespace StreamerConfigTool
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAddPeer = new System.Windows.Forms.Button();
            this.tbxIP = new System.Windows.Forms.TextBox();
            this.tbxPort = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lvwAll = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.lvwAdd = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.tvwPeers = new System.Windows.Forms.TreeView();
            this.btnRemovePeer = new System.Windows.Forms.Button();
            this.btnRemoveMsg = new System.Windows.Forms.Button();
            this.btnAddMsg = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importCANFromDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importCANFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToUSBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.importPeerFromDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importPeerFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label3 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAddPeer
            // 
            this.btnAddPeer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddPeer.AutoEllipsis = true;
            this.btnAddPeer.Location = new System.Drawing.Point(20, 461);
            this.btnAddPeer.Name = "btnAddPeer";
            this.btnAddPeer.Size = new System.Drawing.Size(96, 23);
            this.btnAddPeer.TabIndex = 1;
            this.btnAddPeer.Text = "Add Peer";
            this.btnAddPeer.UseVisualStyleBackColor = true;
            this.btnAddPeer.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // tbxIP
            // 
            this.tbxIP.Enabled = false;
            this.tbxIP.Location = new System.Drawing.Point(299, 51);
            this.tbxIP.Name = "tbxIP";
            this.tbxIP.Size = new System.Drawing.Size(121, 20);
            this.tbxIP.TabIndex = 2;
            this.tbxIP.TextChanged += new System.EventHandler(this.tbxIP_TextChanged);
            // 
            // tbxPort
            // 
            this.tbxPort.Enabled = false;
            this.tbxPort.Location = new System.Drawing.Point(426, 54);
            this.tbxPort.Name = "tbxPort";
            this.tbxPort.Size = new System.Drawing.Size(120, 20);
            this.tbxPort.TabIndex = 3;
            this.tbxPort.TextChanged += new System.EventHandler(this.tbxPort_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.Location = new System.Drawing.Point(296, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Peer IP:";
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.Location = new System.Drawing.Point(426, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Peer Port:";
            // 
            // lvwAll
            // 
            this.lvwAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lvwAll.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvwAll.Enabled = false;
            this.lvwAll.Location = new System.Drawing.Point(299, 80);
            this.lvwAll.Name = "lvwAll";
            this.lvwAll.Size = new System.Drawing.Size(261, 375);
            this.lvwAll.TabIndex = 6;
            this.lvwAll.UseCompatibleStateImageBehavior = false;
            this.lvwAll.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "CAN Message";
            this.columnHeader1.Width = 241;
            // 
            // lvwAdd
            // 
            this.lvwAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwAdd.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.lvwAdd.Enabled = false;
            this.lvwAdd.Location = new System.Drawing.Point(566, 80);
            this.lvwAdd.Name = "lvwAdd";
            this.lvwAdd.Size = new System.Drawing.Size(260, 375);
            this.lvwAdd.TabIndex = 7;
            this.lvwAdd.UseCompatibleStateImageBehavior = false;
            this.lvwAdd.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "CAN Message";
            this.columnHeader2.Width = 239;
            // 
            // tvwPeers
            // 
            this.tvwPeers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.tvwPeers.Location = new System.Drawing.Point(20, 51);
            this.tvwPeers.Name = "tvwPeers";
            this.tvwPeers.Size = new System.Drawing.Size(273, 404);
            this.tvwPeers.TabIndex = 8;
            this.tvwPeers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // btnRemovePeer
            // 
            this.btnRemovePeer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemovePeer.AutoEllipsis = true;
            this.btnRemovePeer.Enabled = false;
            this.btnRemovePeer.Location = new System.Drawing.Point(122, 461);
            this.btnRemovePeer.Name = "btnRemovePeer";
            this.btnRemovePeer.Size = new System.Drawing.Size(83, 23);
            this.btnRemovePeer.TabIndex = 9;
            this.btnRemovePeer.Text = "Remove Peer";
            this.btnRemovePeer.UseVisualStyleBackColor = true;
            this.btnRemovePeer.Click += new System.EventHandler(this.btnRemovePeer_Click);
            // 
            // btnRemoveMsg
            // 
            this.btnRemoveMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemoveMsg.AutoEllipsis = true;
            this.btnRemoveMsg.Enabled = false;
            this.btnRemoveMsg.Location = new System.Drawing.Point(566, 461);
            this.btnRemoveMsg.Name = "btnRemoveMsg";
            this.btnRemoveMsg.Size = new System.Drawing.Size(165, 23);
            this.btnRemoveMsg.TabIndex = 10;
            this.btnRemoveMsg.Text = "<< Remove CAN Message";
            this.btnRemoveMsg.UseVisualStyleBackColor = true;
            this.btnRemoveMsg.Click += new System.EventHandler(this.btnRemoveMsg_Click);
            // 
            // btnAddMsg
            // 
            this.btnAddMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddMsg.AutoEllipsis = true;
            this.btnAddMsg.Enabled = false;
            this.btnAddMsg.Location = new System.Drawing.Point(396, 461);
            this.btnAddMsg.Name = "btnAddMsg";
            this.btnAddMsg.Size = new System.Drawing.Size(164, 23);
            this.btnAddMsg.TabIndex = 11;
            this.btnAddMsg.Text = "Add CAN Message >>";
            this.btnAddMsg.UseVisualStyleBackColor = true;
            this.btnAddMsg.Click += new System.EventHandler(this.btnAddMsg_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(836, 24);
            this.menuStrip1.TabIndex = 59;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importCANFromDatabaseToolStripMenuItem,
            this.importCANFromFileToolStripMenuItem,
            this.toolStripSeparator1,
            this.exportToUSBToolStripMenuItem,
            this.exportToDatabaseToolStripMenuItem,
            this.toolStripSeparator2,
            this.importPeerFromDatabaseToolStripMenuItem,
            this.importPeerFromFileToolStripMenuItem,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // importCANFromDatabaseToolStripMenuItem
            // 
            this.importCANFromDatabaseToolStripMenuItem.Name = "importCANFromDatabaseToolStripMenuItem";
            this.importCANFromDatabaseToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.importCANFromDatabaseToolStripMenuItem.Text = "Import CAN from Database";
            this.importCANFromDatabaseToolStripMenuItem.Click += new System.EventHandler(this.importCANFromDatabaseToolStripMenuItem_Click);
            // 
            // importCANFromFileToolStripMenuItem
            // 
            this.importCANFromFileToolStripMenuItem.Name = "importCANFromFileToolStripMenuItem";
            this.importCANFromFileToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.importCANFromFileToolStripMenuItem.Text = "Import CAN from file";
            this.importCANFromFileToolStripMenuItem.Click += new System.EventHandler(this.importCANFromFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(218, 6);
            // 
            // exportToUSBToolStripMenuItem
            // 
            this.exportToUSBToolStripMenuItem.Name = "exportToUSBToolStripMenuItem";
            this.exportToUSBToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.exportToUSBToolStripMenuItem.Text = "Export Peers to USB";
            this.exportToUSBToolStripMenuItem.Click += new System.EventHandler(this.exportToUSBToolStripMenuItem_Click);
            // 
            // exportToDatabaseToolStripMenuItem
            // 
            this.exportToDatabaseToolStripMenuItem.Name = "exportToDatabaseToolStripMenuItem";
            this.exportToDatabaseToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.exportToDatabaseToolStripMenuItem.Text = "Export Peers to Database";
            this.exportToDatabaseToolStripMenuItem.Click += new System.EventHandler(this.exportToDatabaseToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(218, 6);
            // 
            // importPeerFromDatabaseToolStripMenuItem
            // 
            this.importPeerFromDatabaseToolStripMenuItem.Name = "importPeerFromDatabaseToolStripMenuItem";
            this.importPeerFromDatabaseToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.importPeerFromDatabaseToolStripMenuItem.Text = "Import Peers from Database";
            this.importPeerFromDatabaseToolStripMenuItem.Click += new System.EventHandler(this.importPeerFromDatabaseToolStripMenuItem_Click);
            // 
            // importPeerFromFileToolStripMenuItem
            // 
            this.importPeerFromFileToolStripMenuItem.Name = "importPeerFromFileToolStripMenuItem";
            this.importPeerFromFileToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.importPeerFromFileToolStripMenuItem.Text = "Import Peers from File";
            this.importPeerFromFileToolStripMenuItem.Click += new System.EventHandler(this.importPeerFromFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(218, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.Location = new System.Drawing.Point(17, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 60;
            this.label3.Text = "Peers:";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(836, 500);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnAddMsg);
            this.Controls.Add(this.btnRemoveMsg);
            this.Controls.Add(this.btnRemovePeer);
            this.Controls.Add(this.tvwPeers);
            this.Controls.Add(this.lvwAdd);
            this.Controls.Add(this.lvwAll);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbxPort);
            this.Controls.Add(this.tbxIP);
            this.Controls.Add(this.btnAddPeer);
            this.Controls.Add(this.menuStrip1);
            this.Icon = global::StreamerConfigTool.Properties.Resources.World_ORG_BLK1;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "Streamer ConfigTool";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnAddPeer;
        private System.Windows.Forms.TextBox tbxIP;
        private System.Windows.Forms.TextBox tbxPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView lvwAll;
        private System.Windows.Forms.ListView lvwAdd;
        private System.Windows.Forms.TreeView tvwPeers;
        private System.Windows.Forms.Button btnRemovePeer;
        private System.Windows.Forms.Button btnRemoveMsg;
        private System.Windows.Forms.Button btnAddMsg;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToUSBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importCANFromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importCANFromDatabaseToolStripMenuItem;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importPeerFromDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importPeerFromFileToolStripMenuItem;
    }
}
