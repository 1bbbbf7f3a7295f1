namespace EIPmap
{
   partial class CANMessageCanvas2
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CANMessageCanvas2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScrollMargin = new System.Drawing.Size(800, 400);
            this.Name = "CANMessageCanvas2";
            this.Size = new System.Drawing.Size(892, 8000);
            this.Load += new System.EventHandler(this.CANMessageCanvas2_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
