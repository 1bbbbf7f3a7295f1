/*
 * Builds a fixed-size About dialog. It shows a product line with the version read from the
 * BuildInfo singleton, and an OK button that closes the dialog.
 */
using System.Windows.Forms;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Help > About: product name and version.
    /// </summary>
    public class CANdefAbout : Form
    {
        public CANdefAbout()
        {
            Text = "About CANdef";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(300, 110);

            Label info = new Label
            {
                Text = "CANdef - CAN definition editor\nVersion " + BuildInfo.Instance.Version,
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            // Because the button has a DialogResult, clicking it ends a modal ShowDialog without a
            // click handler; as AcceptButton, Enter does the same.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = ok;
            // The Fill label is added before the bottom-docked button; WinForms docks later-added
            // controls first, so the button gets its strip and the label fills the rest.
            Controls.Add(info);
            Controls.Add(ok);
        }
    }
}
