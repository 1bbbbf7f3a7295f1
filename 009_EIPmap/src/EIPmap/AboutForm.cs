/*
 * Fixed-size dialog built in code. It shows the program name with the version and build date read
 * from BuildInfo.Instance, and an OK button closes it.
 */
using System.Drawing;
using System.Windows.Forms;
using com.callevio.joy;

namespace EIPmap
{
    /// <summary>
    /// About box: program name, version and build date from BuildInfo.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Text = "About EIPmap";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 120);
            Label details = new Label();
            details.Dock = DockStyle.Fill;
            details.TextAlign = ContentAlignment.MiddleCenter;
            details.Text = "EIPmap\nVersion " + BuildInfo.Instance.Version + "\nBuilt " + BuildInfo.Instance.BuildDate;
            // The button's OK result closes the form when it is shown modally; AcceptButton makes
            // Enter press it.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = ok;
            // The fill label is added first, so it is docked last and takes the space left above
            // the bottom button.
            Controls.Add(details);
            Controls.Add(ok);
        }
    }
}
