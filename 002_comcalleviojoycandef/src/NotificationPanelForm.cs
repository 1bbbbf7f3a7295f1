/*
 * A docked notification panel. Its two toolbar toggles write straight into InfoController's
 * ErrorEnabled and WarningEnabled, its grid is bound to ActiveMessages and its list to
 * OutputMessages. The controls hold no copies of the data, so what they show follows those data
 * sources through data binding.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Notification panel: the errors and warnings of InfoController (filtered by its switches)
    /// above its output lines.
    /// </summary>
    public class NotificationPanelForm : DockContent
    {
        public NotificationPanelForm()
        {
            Text = "Notifications";

            ToolStrip bar = new ToolStrip();
            // The buttons take the controller's flags once, when the panel is created; nothing
            // here updates them if the flags are changed elsewhere later.
            ToolStripButton errors = new ToolStripButton("Errors") { CheckOnClick = true, Checked = InfoController.Instance.ErrorEnabled };
            ToolStripButton warnings = new ToolStripButton("Warnings") { CheckOnClick = true, Checked = InfoController.Instance.WarningEnabled };
            errors.CheckedChanged += (s, e) => InfoController.Instance.ErrorEnabled = errors.Checked;
            warnings.CheckedChanged += (s, e) => InfoController.Instance.WarningEnabled = warnings.Checked;
            bar.Items.AddRange(new ToolStripItem[] { errors, warnings });

            DataGridView grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                DataSource = InfoController.Instance.ActiveMessages
            };

            ListBox output = new ListBox { Dock = DockStyle.Bottom, Height = 60, DataSource = InfoController.Instance.OutputMessages };

            // The grid is added first so it fills what is left after the later-added output list
            // (bottom) and toolbar (top) have been docked.
            Controls.Add(grid);
            Controls.Add(output);
            Controls.Add(bar);
        }
    }
}
