/*
 * A modal dialog that edits Configuration.Instance.Config: the import mode, the start page switch,
 * and the repository, key location and log4net file paths. The values are copied into the controls
 * once, in the constructor. Only the OK click writes them back, field by field, into that same
 * ConfigData object, so Cancel or closing the window leaves the configuration as it was. AddRow
 * lays out the two-column table one label and control pair at a time.
 */
using System;
using System.Windows.Forms;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Options > Settings: edits the application configuration (written to its file when CANdef
    /// closes).
    /// </summary>
    public class Settings : Form
    {
        public Settings()
        {
            // The dialog edits this object directly rather than a copy; it is the instance the
            // summary says is written out when CANdef closes.
            ConfigData config = Configuration.Instance.Config;
            Text = "Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(460, 210);

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            ComboBox import = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            import.Items.AddRange(new object[] { ConfigData.eImportCANDefition.ADD_ALL, ConfigData.eImportCANDefition.ADD_MISSING });
            import.SelectedItem = config.ImportCANDefinition;
            CheckBox startup = new CheckBox { Text = "Show start page", Checked = config.ShowStartup, AutoSize = true };
            TextBox repository = new TextBox { Text = config.Repository, Dock = DockStyle.Fill };
            TextBox rseKey = new TextBox { Text = config.RSEKeyLocation, Dock = DockStyle.Fill };
            TextBox log4netFile = new TextBox { Text = config.log4net, Dock = DockStyle.Fill };

            AddRow(table, "Import CAN definition", import);
            // The empty label keeps the checkbox in the control column, aligned with the fields
            // below it.
            AddRow(table, "", startup);
            AddRow(table, "Repository", repository);
            AddRow(table, "RSE key location", rseKey);
            AddRow(table, "log4net configuration", log4netFile);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;

            // Runs before the dialog closes with DialogResult.OK, so the caller sees the new
            // values once ShowDialog returns.
            ok.Click += (s, e) =>
            {
                config.ImportCANDefinition = (ConfigData.eImportCANDefition)import.SelectedItem;
                config.ShowStartup = startup.Checked;
                // The Repository setter runs only when the text really changed; the other fields
                // are assigned every time OK is pressed.
                if (config.Repository != repository.Text)
                    config.Repository = repository.Text;
                config.RSEKeyLocation = rseKey.Text;
                config.log4net = log4netFile.Text;
            };

            Controls.Add(table);
            Controls.Add(buttons);
        }

        /// <summary>
        /// The table has ColumnCount 2 and places controls in the order they are added, so each
        /// call fills one row: a label in the fixed 150-pixel column and the control stretched
        /// across the other.
        /// </summary>
        static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }
    }
}
