namespace com.callevio.joy.gui
{
    partial class FormNewVersioning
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
            this.comboBasedOnVersion = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnBaseOnCreate = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtVersionTag = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // comboBasedOnVersion
            // 
            this.comboBasedOnVersion.FormattingEnabled = true;
            this.comboBasedOnVersion.Location = new System.Drawing.Point(107, 6);
            this.comboBasedOnVersion.Name = "comboBasedOnVersion";
            this.comboBasedOnVersion.Size = new System.Drawing.Size(113, 21);
            this.comboBasedOnVersion.TabIndex = 0;
            this.comboBasedOnVersion.SelectedIndexChanged += new System.EventHandler(this.comboBasedOnVersion_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Based on version";
            // 
            // btnBaseOnCreate
            // 
            this.btnBaseOnCreate.Location = new System.Drawing.Point(12, 72);
            this.btnBaseOnCreate.Name = "btnBaseOnCreate";
            this.btnBaseOnCreate.Size = new System.Drawing.Size(75, 23);
            this.btnBaseOnCreate.TabIndex = 2;
            this.btnBaseOnCreate.Text = "Create";
            this.btnBaseOnCreate.UseVisualStyleBackColor = true;
            this.btnBaseOnCreate.Click += new System.EventHandler(this.btnBaseOnCreate_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Version tag";
            // 
            // txtVersionTag
            // 
            this.txtVersionTag.Location = new System.Drawing.Point(107, 33);
            this.txtVersionTag.Name = "txtVersionTag";
            this.txtVersionTag.Size = new System.Drawing.Size(187, 20);
            this.txtVersionTag.TabIndex = 4;
            // 
            // FormNewVersioning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(306, 107);
            this.Controls.Add(this.txtVersionTag);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnBaseOnCreate);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBasedOnVersion);
            this.Name = "FormNewVersioning";
            this.Text = "FormNewVersioning";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox comboBasedOnVersion;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnBaseOnCreate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtVersionTag;
    }
}
