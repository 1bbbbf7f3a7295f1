/*
 * Docked panel that shows the messages held by the shared InfoController. A read-only grid is
 * bound to ActiveMessages and a 60-pixel list at the bottom to OutputMessages. The controls only
 * display what the controller holds; they add nothing themselves.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EIPmap
{
    /// <summary>
    /// Docked list of the validation errors and warnings (InfoController.ActiveMessages) above the
    /// output lines (InfoController.OutputMessages).
    /// </summary>
    public class NotificationForm : DockContent
    {
        public NotificationForm()
        {
            Text = "Notifications";
            DataGridView messages = new DataGridView();
            messages.Name = "dgvMessages";
            messages.Dock = DockStyle.Fill;
            messages.ReadOnly = true;
            messages.AllowUserToAddRows = false;
            messages.RowHeadersVisible = false;
            messages.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            messages.DataSource = InfoController.Instance.ActiveMessages;

            ListBox output = new ListBox();
            output.Name = "lstOutput";
            output.Dock = DockStyle.Bottom;
            output.Height = 60;
            output.DataSource = InfoController.Instance.OutputMessages;

            // The filling grid is added before the bottom list, so it is docked last and takes the
            // space left over.
            Controls.Add(messages);
            Controls.Add(output);
        }
    }
}
