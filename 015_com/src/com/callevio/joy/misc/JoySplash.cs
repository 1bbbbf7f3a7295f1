using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.callevio.joy.misc
{
    /// <summary>
    /// Start-up splash shown by CANdef and EIPmap while the main window loads; shows the version it is given.
    /// </summary>
    public class JoySplash : Form
    {
        public JoySplash(string version)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(360, 160);
            BackColor = Color.White;
            Label title = new Label { Text = "JOY", Font = new Font(FontFamily.GenericSansSerif, 28f, FontStyle.Bold), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Label ver = new Label { Text = "Version " + version, Dock = DockStyle.Bottom, Height = 30, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(title);
            Controls.Add(ver);
        }

        /// <summary>
        /// Closes the splash; called through Invoke from another thread.
        /// </summary>
        public void KillMe(object sender, EventArgs e)
        {
            Close();
        }
    }
}
