namespace com.callevio.joy.EIPmap {
    partial class MessageLayoutForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            com.callevio.joy.eip.project.EIPProjectController.Get().TreeNodeSelectedChange -= new com.callevio.joy.project.TreeNodeSelectedChangedHandler(this.HandleNodeSelected);
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.lblfontsize = new System.Windows.Forms.Label();
            this.numFontSize = new System.Windows.Forms.NumericUpDown();
            this.lblSelected = new System.Windows.Forms.Label();
            this.cbxColor = new System.Windows.Forms.ComboBox();
            this.btnDD = new System.Windows.Forms.Button();
            this.lblDD = new System.Windows.Forms.Label();
            this.cbxlevel = new System.Windows.Forms.ComboBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.numByteOffset = new System.Windows.Forms.NumericUpDown();

            ((System.ComponentModel.ISupportInitialize)(numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numByteOffset)).BeginInit();

            this.SuspendLayout();

            this.vScrollBar1.Location = new System.Drawing.Point(900, 15);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(20, 400);
            this.vScrollBar1.TabIndex = 0;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
            // 
            // lblfontsize
            // 
            this.lblfontsize.AutoSize = true;
            this.lblfontsize.Location = new System.Drawing.Point(946, 15);
            this.lblfontsize.Name = "lblfontsize";
            this.lblfontsize.Size = new System.Drawing.Size(51, 13);
            this.lblfontsize.TabIndex = 1;
            this.lblfontsize.Text = "Font Size";
            // 
            // numFontSize
            // 
            this.numFontSize.Location = new System.Drawing.Point(949, 31);
            this.numFontSize.Name = "numFontSize";
            this.numFontSize.Size = new System.Drawing.Size(48, 20);
            this.numFontSize.TabIndex = 2;
            this.numFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numFontSize.ValueChanged += new System.EventHandler(this.numFontSize_ValueChanged);
            // 
            // lblSelected
            // 
            this.lblSelected.AutoSize = true;
            this.lblSelected.Location = new System.Drawing.Point(960, 101);
            this.lblSelected.Name = "lblSelected";
            this.lblSelected.Size = new System.Drawing.Size(0, 13);
            this.lblSelected.TabIndex = 3;

            // 
            // cbxColor
            // 
            this.cbxColor.FormattingEnabled = true;

            this.cbxColor.Location = new System.Drawing.Point(949, 117);
            this.cbxColor.Name = "cbxColor";
            this.cbxColor.Size = new System.Drawing.Size(74, 21);
            this.cbxColor.TabIndex = 5;
            this.cbxColor.SelectedIndexChanged += new System.EventHandler(this.cbxColor_SelectedIndexChanged_1);
            // 
            // btnDD
            // 
            this.btnDD.Location = new System.Drawing.Point(949, 179);
            this.btnDD.Name = "btnDD";
            this.btnDD.Size = new System.Drawing.Size(75, 51);
            this.btnDD.TabIndex = 6;
            this.btnDD.Text = "Toggle Draw Direction";
            this.btnDD.UseVisualStyleBackColor = true;
            this.btnDD.Click += new System.EventHandler(this.btnDD_Click);
            // 
            // lblDD
            // 
            this.lblDD.AutoSize = true;
            this.lblDD.Location = new System.Drawing.Point(969, 233);
            this.lblDD.Name = "lblDD";
            this.lblDD.Size = new System.Drawing.Size(28, 13);
            this.lblDD.TabIndex = 7;
            this.lblDD.Text = "LTR";
            // 
            // cbxlevel
            // 
            this.cbxlevel.FormattingEnabled = true;
            this.cbxlevel.Items.AddRange(new object[] {
            "0",
            "1"});
            this.cbxlevel.Location = new System.Drawing.Point(954, 270);
            this.cbxlevel.Name = "cbxlevel";
            this.cbxlevel.Size = new System.Drawing.Size(43, 21);
            this.cbxlevel.TabIndex = 8;
            this.cbxlevel.SelectedIndexChanged += new System.EventHandler(this.cbxlevel_SelectedIndexChanged);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(954, 297);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(46, 20);
            this.numericUpDown1.TabIndex = 9;
            this.numericUpDown1.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});

            this.numericUpDown1.Maximum = new decimal(255);
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // numByteOffset
            // 
            this.numByteOffset.Location = new System.Drawing.Point(960, 379);
            this.numByteOffset.Name = "numByteOffset";
            this.numByteOffset.Size = new System.Drawing.Size(40, 20);
            this.numByteOffset.TabIndex = 10;
            this.numByteOffset.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numByteOffset.ValueChanged += new System.EventHandler(this.numByteOffset_ValueChanged);
            
            // canMessageCanvas21
            // 
            this.canMessageCanvas21 = new global::EIPmap.CANMessageCanvas2(this);
            this.canMessageCanvas21.BackColor = System.Drawing.SystemColors.Control;
            this.canMessageCanvas21.Location = new System.Drawing.Point(12, 12);
            this.canMessageCanvas21.Name = "canMessageCanvas21";
            this.canMessageCanvas21.Size = new System.Drawing.Size(1000, 8000);
            this.canMessageCanvas21.TabIndex = 0;
            // 
            // MessageLayoutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1105, 493);
            this.Controls.Add(this.numByteOffset);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.cbxlevel);
            this.Controls.Add(this.lblDD);
            this.Controls.Add(this.btnDD);
            this.Controls.Add(this.cbxColor);
            this.Controls.Add(this.lblSelected);
            this.Controls.Add(this.numFontSize);
            this.Controls.Add(this.lblfontsize);
            this.Controls.Add(this.vScrollBar1);
            this.Controls.Add(this.canMessageCanvas21);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MessageLayoutForm";
            this.Text = "Assembly Layout";

            ((System.ComponentModel.ISupportInitialize)(numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numByteOffset)).EndInit();

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private global::EIPmap.CANMessageCanvas2 canMessageCanvas21;
        private System.Windows.Forms.Label lblfontsize;
        private System.Windows.Forms.NumericUpDown numFontSize;
        private System.Windows.Forms.Label lblSelected;
        private System.Windows.Forms.ComboBox cbxColor;
        private System.Windows.Forms.Button btnDD;
        private System.Windows.Forms.Label lblDD;
        private System.Windows.Forms.ComboBox cbxlevel;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.NumericUpDown numByteOffset;
        private System.Windows.Forms.VScrollBar vScrollBar1;
    }
}
