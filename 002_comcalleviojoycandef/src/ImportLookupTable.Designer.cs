namespace com.callevio.joy.candef
{
	partial class ImportLookupTable {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.dgImportLookupTable = new System.Windows.Forms.DataGridView();
			this.btnAddColumnHeader = new System.Windows.Forms.Button();
			this.btnRemoveHeader = new System.Windows.Forms.Button();
			this.ctxEditColumn = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmbEventTables = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnLoadFile = new System.Windows.Forms.Button();
			this.lblFileName = new System.Windows.Forms.Label();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.txtNotification = new System.Windows.Forms.ToolStripStatusLabel();
			this.tsmiProgParse = new System.Windows.Forms.ToolStripProgressBar();
			this.chkEventIdInHex = new System.Windows.Forms.CheckBox();
			this.chkOverwriteLanguage = new System.Windows.Forms.CheckBox();
			this.EventId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Severity = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dgImportLookupTable)).BeginInit();
			this.ctxEditColumn.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgImportLookupTable
			// 
			this.dgImportLookupTable.AllowUserToAddRows = false;
			this.dgImportLookupTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dgImportLookupTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgImportLookupTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.EventId,
            this.Severity});
			this.dgImportLookupTable.Location = new System.Drawing.Point(12, 12);
			this.dgImportLookupTable.Name = "dgImportLookupTable";
			this.dgImportLookupTable.Size = new System.Drawing.Size(572, 107);
			this.dgImportLookupTable.TabIndex = 0;
			// 
			// btnAddColumnHeader
			// 
			this.btnAddColumnHeader.Location = new System.Drawing.Point(12, 125);
			this.btnAddColumnHeader.Name = "btnAddColumnHeader";
			this.btnAddColumnHeader.Size = new System.Drawing.Size(107, 23);
			this.btnAddColumnHeader.TabIndex = 1;
			this.btnAddColumnHeader.Text = "Add Column";
			this.btnAddColumnHeader.UseVisualStyleBackColor = true;
			this.btnAddColumnHeader.Click += new System.EventHandler(this.btnAddColumnHeader_Click);
			// 
			// btnRemoveHeader
			// 
			this.btnRemoveHeader.Location = new System.Drawing.Point(125, 124);
			this.btnRemoveHeader.Name = "btnRemoveHeader";
			this.btnRemoveHeader.Size = new System.Drawing.Size(107, 23);
			this.btnRemoveHeader.TabIndex = 2;
			this.btnRemoveHeader.Text = "Remove Column";
			this.btnRemoveHeader.UseVisualStyleBackColor = true;
			this.btnRemoveHeader.Click += new System.EventHandler(this.btnRemoveHeader_Click);
			// 
			// ctxEditColumn
			// 
			this.ctxEditColumn.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem});
			this.ctxEditColumn.Name = "ctxEditColumn";
			this.ctxEditColumn.Size = new System.Drawing.Size(108, 26);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// cmbEventTables
			// 
			this.cmbEventTables.FormattingEnabled = true;
			this.cmbEventTables.Location = new System.Drawing.Point(79, 158);
			this.cmbEventTables.Name = "cmbEventTables";
			this.cmbEventTables.Size = new System.Drawing.Size(153, 21);
			this.cmbEventTables.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 161);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(61, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Event table";
			// 
			// btnLoadFile
			// 
			this.btnLoadFile.Enabled = false;
			this.btnLoadFile.Location = new System.Drawing.Point(12, 211);
			this.btnLoadFile.Name = "btnLoadFile";
			this.btnLoadFile.Size = new System.Drawing.Size(107, 23);
			this.btnLoadFile.TabIndex = 6;
			this.btnLoadFile.Text = "Load file";
			this.btnLoadFile.UseVisualStyleBackColor = true;
			this.btnLoadFile.Click += new System.EventHandler(this.btnLoadFile_Click);
			// 
			// lblFileName
			// 
			this.lblFileName.AutoSize = true;
			this.lblFileName.Location = new System.Drawing.Point(125, 194);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(0, 13);
			this.lblFileName.TabIndex = 7;
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.txtNotification,
            this.tsmiProgParse});
			this.statusStrip1.Location = new System.Drawing.Point(0, 300);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(595, 22);
			this.statusStrip1.TabIndex = 8;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// txtNotification
			// 
			this.txtNotification.Name = "txtNotification";
			this.txtNotification.Size = new System.Drawing.Size(0, 17);
			// 
			// tsmiProgParse
			// 
			this.tsmiProgParse.MarqueeAnimationSpeed = 0;
			this.tsmiProgParse.Name = "tsmiProgParse";
			this.tsmiProgParse.Size = new System.Drawing.Size(100, 16);
			this.tsmiProgParse.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.tsmiProgParse.Visible = false;
			// 
			// chkEventIdInHex
			// 
			this.chkEventIdInHex.AutoSize = true;
			this.chkEventIdInHex.Location = new System.Drawing.Point(15, 188);
			this.chkEventIdInHex.Name = "chkEventIdInHex";
			this.chkEventIdInHex.Size = new System.Drawing.Size(96, 17);
			this.chkEventIdInHex.TabIndex = 9;
			this.chkEventIdInHex.Text = "Event id in hex";
			this.chkEventIdInHex.UseVisualStyleBackColor = true;
			// 
			// chkOverwriteLanguage
			// 
			this.chkOverwriteLanguage.AutoSize = true;
			this.chkOverwriteLanguage.Location = new System.Drawing.Point(131, 190);
			this.chkOverwriteLanguage.Name = "chkOverwriteLanguage";
			this.chkOverwriteLanguage.Size = new System.Drawing.Size(122, 17);
			this.chkOverwriteLanguage.TabIndex = 10;
			this.chkOverwriteLanguage.Text = "Overwrite Language";
			this.chkOverwriteLanguage.UseVisualStyleBackColor = true;
			// 
			// EventId
			// 
			this.EventId.HeaderText = "Id";
			this.EventId.Name = "EventId";
			this.EventId.ReadOnly = true;
			// 
			// Severity
			// 
			this.Severity.HeaderText = "Severity";
			this.Severity.Name = "Severity";
			// 
			// ImportLookupTable
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(595, 322);
			this.Controls.Add(this.chkOverwriteLanguage);
			this.Controls.Add(this.lblFileName);
			this.Controls.Add(this.chkEventIdInHex);
			this.Controls.Add(this.btnRemoveHeader);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnAddColumnHeader);
			this.Controls.Add(this.btnLoadFile);
			this.Controls.Add(this.cmbEventTables);
			this.Controls.Add(this.dgImportLookupTable);
			this.Controls.Add(this.statusStrip1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportLookupTable";
			this.Text = "ImportLookupTable";
			this.Load += new System.EventHandler(this.ImportLookupTable_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgImportLookupTable)).EndInit();
			this.ctxEditColumn.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.DataGridView dgImportLookupTable;
		private System.Windows.Forms.Button btnAddColumnHeader;
		private System.Windows.Forms.Button btnRemoveHeader;
		private System.Windows.Forms.ContextMenuStrip ctxEditColumn;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ComboBox cmbEventTables;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnLoadFile;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel txtNotification;
		private System.Windows.Forms.CheckBox chkEventIdInHex;
		private System.Windows.Forms.CheckBox chkOverwriteLanguage;
		private System.Windows.Forms.ToolStripProgressBar tsmiProgParse;
		private System.Windows.Forms.DataGridViewTextBoxColumn EventId;
		private System.Windows.Forms.DataGridViewTextBoxColumn Severity;
	}
}
