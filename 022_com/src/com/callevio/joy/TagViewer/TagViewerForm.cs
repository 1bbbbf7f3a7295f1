/*
 * Builds the main tag viewer window in code. Login fields and a date range sit on top, machines
 * and tags on the left, retrieved values on the right, and incoming machine logs below. The flow
 * runs from login (creating the DataloggerClient and reading the role) to machine selection
 * (listing tags and optionally registering a callback), then to retrieval (counting, then paging
 * values into data), then to a CSV export of that same data. Settings and repository changes are
 * saved to Program.ConfigFile, and machine-log callbacks are moved onto the UI thread with
 * BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using com.callevio.joy.tag;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using TagViewer;
using TagViewer.Properties;
using WCF;

namespace com.callevio.joy.TagViewer
{
    /// <summary>
    /// Main window: logs in to the DataLogger service at ConfigData.ServiceURL, lists the machines and their
    /// tags, retrieves tag data in the configured retrieval mode and exports it in the configured format.
    /// </summary>
    public class TagViewerForm : Form
    {
        /// <summary>
        /// Page size for retrieval; a count of 25000 is fetched as three calls starting at 0, 10000
        /// and 20000.
        /// </summary>
        const int PAGE = 10000;

        TextBox txtUser = new TextBox { Text = "Admin", Width = 90 };
        TextBox txtPassword = new TextBox { UseSystemPasswordChar = true, Width = 90 };
        ListBox lstMachines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, FormattingEnabled = true };
        ListBox lstTags = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, SelectionMode = SelectionMode.MultiExtended };
        DateTimePicker dtFrom = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 150 };
        DateTimePicker dtTo = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 150 };
        ListView lvData = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        ListBox lstLogs = new ListBox { Dock = DockStyle.Bottom, Height = 70 };
        ToolStripStatusLabel lblStatus = new ToolStripStatusLabel();

        DataloggerClient client;
        /// <summary>
        /// Stays Viewer until a login succeeds and goes back to Viewer when one fails; the settings
        /// dialog receives it.
        /// </summary>
        UserRoles role = UserRoles.Viewer;
        /// <summary>
        /// Holds the last successful retrieval, which Export writes; exporting before any retrieval
        /// writes a file with only the header.
        /// </summary>
        List<TagVariable> data = new List<TagVariable>();

        /// <summary>
        /// Read through Configuration on each access, so changes made in the settings dialog apply
        /// to the next call.
        /// </summary>
        ConfigData Config { get { return Configuration.Instance.Config; } }

        public TagViewerForm()
        {
            Text = "TagViewer " + BuildInfo.Instance.Version;
            Size = new System.Drawing.Size(900, 600);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Export...", Resources.go_next, (s, e) => ExportClick());
            file.DropDownItems.Add("Exit", Resources.system_log_out, (s, e) => Close());
            ToolStripMenuItem tools = new ToolStripMenuItem("Tools");
            tools.DropDownItems.Add("Settings...", Resources.applications_system, (s, e) => SettingsClick());
            tools.DropDownItems.Add("Repository...", null, (s, e) => RepositoryClick());
            menu.Items.AddRange(new ToolStripItem[] { file, tools });

            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            Button btnLogin = new Button { Text = "Login", AutoSize = true };
            btnLogin.Click += (s, e) => LoginClick();
            Button btnRetrieve = new Button { Text = "Retrieve", AutoSize = true, Image = Resources.view_refresh, TextImageRelation = TextImageRelation.ImageBeforeText };
            btnRetrieve.Click += (s, e) => RetrieveClick();
            // The default window runs from midnight yesterday to midnight tomorrow, local time.
            dtFrom.Value = DateTime.Now.Date.AddDays(-1);
            dtTo.Value = DateTime.Now.Date.AddDays(1);
            top.Controls.AddRange(new Control[] { new Label { Text = "User", AutoSize = true }, txtUser,
                new Label { Text = "Password", AutoSize = true }, txtPassword, btnLogin,
                new Label { Text = "From", AutoSize = true }, dtFrom, new Label { Text = "To", AutoSize = true }, dtTo, btnRetrieve });

            // Format changes only the displayed text, "type model serial", so SelectedItem stays a
            // Machine.
            lstMachines.Format += (s, e) => { Machine m = (Machine)e.ListItem; e.Value = m.Type + " " + m.Model + " " + m.Serial; };
            lstMachines.SelectedIndexChanged += (s, e) => MachineSelected();
            foreach (string c in new[] { "Time", "Tag", "Value", "Unit" })
                lvData.Columns.Add(c, 150);

            SplitContainer lists = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            lists.Panel1.Controls.Add(lstMachines);
            lists.Panel2.Controls.Add(lstTags);
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            // Applied on Load, once the form is sized; FixedPanel keeps the left pane's width when
            // the window is resized.
            Load += (s, e) => split.SplitterDistance = 250;
            split.Panel1.Controls.Add(lists);
            split.Panel2.Controls.Add(lvData);
            StatusStrip status = new StatusStrip();
            status.Items.Add(lblStatus);

            Controls.Add(split);
            Controls.Add(lstLogs);
            // Controls added later are docked first, so the status strip and the menu take the
            // outer edges, then the top bar and the log list, and split fills the rest.
            Controls.Add(top);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;

            Config.RepositoryChanged += RepositoryChanged;
            // Detached on FormClosed so the shared Callback instance stops calling into this form.
            Callback.Instance.MyFileCallback += NewMachineLog;
            FormClosed += (s, e) => Callback.Instance.MyFileCallback -= NewMachineLog;
            lblStatus.Text = "Service " + Config.ServiceURL;
        }

        void LoginClick()
        {
            try
            {
                // A new client is made on every login; a failure in ServerUp or getUserRole lands
                // in the catch, which leaves no client.
                client = new DataloggerClient(Config.ServiceURL, txtUser.Text, txtPassword.Text);
                client.ServerUp();
                role = (UserRoles)client.getUserRole();
            }
            catch (Exception ex)
            {
                client = null;
                role = UserRoles.Viewer;
                lblStatus.Text = "Login failed: " + ex.Message;
                return;
            }
            lblStatus.Text = "Logged in to " + Config.ServiceURL + " as " + txtUser.Text + " (" + role + ")";
            try
            {
                // A failure to list machines keeps the login and appends its message to the
                // status.
                lstMachines.DataSource = client.GetMachines();
            }
            catch (Exception ex)
            {
                lblStatus.Text += "; machines not listed: " + ex.Message;
            }
        }

        void MachineSelected()
        {
            Machine m = lstMachines.SelectedItem as Machine;
            // Does nothing until a login has succeeded and a machine is chosen.
            if (client == null || m == null) return;
            try
            {
                lstTags.Items.Clear();
                foreach (TagDetails td in client.GetTagDefinitions(m.Type, m.Model, m.Serial))
                    lstTags.Items.Add(new TagDetailView { TagDetails = td });
                // The machine is registered each time it is selected, but only while notifications
                // are switched on.
                if (Config.NotifyOnMachineLog)
                    client.RegisterMachineCallback(m);
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }

        void RetrieveClick()
        {
            Machine m = lstMachines.SelectedItem as Machine;
            // The cast holds because MachineSelected adds only TagDetailView items.
            List<TagDetails> tags = lstTags.SelectedItems.Cast<TagDetailView>().Select(v => v.TagDetails).ToList();
            if (client == null || m == null || tags.Count == 0)
            {
                lblStatus.Text = "Log in, choose a machine and its tags first.";
                return;
            }
            try
            {
                // On failure, the previous data and the shown rows stay as they were.
                data = Retrieve(client, m, tags, dtFrom.Value, dtTo.Value, Config);
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Retrieval failed: " + ex.Message;
                return;
            }
            // BeginUpdate and EndUpdate stop the list from redrawing after each added row.
            lvData.BeginUpdate();
            lvData.Items.Clear();
            foreach (TagVariable t in data)
                lvData.Items.Add(new ListViewItem(new[] { ShownTime(t.TagUTCTime, Config).ToString("yyyy-MM-dd HH:mm:ss.fff"), t.TagVariableName, ShownValue(t, Config), t.DisplayUnit }));
            lvData.EndUpdate();
            lblStatus.Text = data.Count + " values (" + Config.RetrievalMode + ")";
        }

        void ExportClick()
        {
            // Export may write further numbered files next to the chosen one when the rows exceed
            // the viewer limit.
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", InitialDirectory = Config.Repository })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    lblStatus.Text = "Exported to " + string.Join(", ", Export(data, dlg.FileName, Config));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Export", MessageBoxButtons.OK);
                }
            }
        }

        void SettingsClick()
        {
            using (TagViewerSettings dlg = new TagViewerSettings(role))
                dlg.ShowDialog(this);
            // Saves the configuration after the dialog closes, whichever button closed it.
            Configuration.SaveToFile(Program.ConfigFile);
            lblStatus.Text = "Service " + Config.ServiceURL;
        }

        void RepositoryClick()
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = Config.Repository })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    Config.Repository = dlg.SelectedPath;
        }

        /// <summary>
        /// Saves the whole configuration each time the repository changes.
        /// </summary>
        void RepositoryChanged(string repository)
        {
            Configuration.SaveToFile(Program.ConfigFile);
            lblStatus.Text = "Repository " + repository;
        }

        void NewMachineLog(string type, string model, string serial, DateTime date, string seq, string filename)
        {
            // Checked on every callback, so switching notifications off stops new entries even for
            // machines already registered; the IsDisposed check avoids BeginInvoke on a closed
            // form.
            if (!Config.NotifyOnMachineLog || IsDisposed) return;
            // The newest log is inserted at the top.
            BeginInvoke((Action)(() => lstLogs.Items.Insert(0, date.ToString("yyyy-MM-dd HH:mm:ss") + "  " + type + " " + model + " " + serial + "  log " + seq + "  " + filename)));
        }

        /// <summary>
        /// Reads the tags' data of the window [from, to] (given in the configured time zone) page by page in
        /// the configured retrieval mode and step interval.
        /// </summary>
        internal static List<TagVariable> Retrieve(DataloggerClient c, Machine m, List<TagDetails> tags, DateTime from, DateTime to, ConfigData conf)
        {
            // The time zone settings are set before any call, so the count and the page calls read
            // from and to the same way.
            c.WorkingTime = conf.TimeZoneUsed;
            c.DefinedTimeZone = conf.DefinedTimeZoneId;
            ulong total;
            // The count call matches the page call of the same mode below; the default branch
            // covers every mode other than the two on-change ones.
            switch (conf.RetrievalMode)
            {
                case ConfigData.RetrievalType.ONCHANGE: total = c.GetTagDataOnChangeCount(from, to, m, tags); break;
                case ConfigData.RetrievalType.INTERVALLED_ONCHANGE: total = c.GetTagDataOnChangeIntervalledCount(from, to, m, tags, conf.TimeInterval); break;
                default: total = c.GetTagDataIntervalledCount(from, to, m, tags, conf.TimeInterval); break;
            }
            List<TagVariable> all = new List<TagVariable>();
            // With a total of 0 no page call is made and the result is empty; start is passed as
            // an int offset.
            for (ulong start = 0; start < total; start += PAGE)
            {
                switch (conf.RetrievalMode)
                {
                    case ConfigData.RetrievalType.ONCHANGE: all.AddRange(c.GetTagDataOnChange(from, to, m, tags, (int)start, PAGE, conf.UserLanguageId)); break;
                    case ConfigData.RetrievalType.INTERVALLED_ONCHANGE: all.AddRange(c.GetTagDataOnChangeIntervalled(from, to, m, tags, conf.TimeInterval, (int)start, PAGE, conf.UserLanguageId)); break;
                    default: all.AddRange(c.GetTagDataIntervalled(from, to, m, tags, conf.TimeInterval, (int)start, PAGE, conf.UserLanguageId)); break;
                }
            }
            return all;
        }

        /// <summary>
        /// Converts a stored time to the zone the settings choose, for both display and export.
        /// </summary>
        internal static DateTime ShownTime(DateTime utc, ConfigData conf)
        {
            // Relabels the value as UTC without shifting it, because ConvertTimeFromUtc throws for
            // a Local-kind DateTime.
            utc = DateTime.SpecifyKind(utc, DateTimeKind.Utc);
            switch (conf.TimeZoneUsed)
            {
                case ClientConfiguration.TimeZoneType.SYSTEM: return TimeZoneInfo.ConvertTimeFromUtc(utc, TimeZoneInfo.Local);
                // FindSystemTimeZoneById throws TimeZoneNotFoundException for an id the system
                // does not know.
                case ClientConfiguration.TimeZoneType.SPECIFY: return TimeZoneInfo.ConvertTimeFromUtc(utc, TimeZoneInfo.FindSystemTimeZoneById(conf.DefinedTimeZoneId));
                // Any other setting shows the UTC time unchanged.
                default: return utc;
            }
        }

        internal static string ShownValue(TagVariable t, ConfigData conf)
        {
            // Booleans use the configured true and false words; other tags read their Value
            // property by reflection and format it with the invariant culture, so 3.5 shows as
            // "3.5" whatever the system's decimal separator.
            if (t is TagBoolean)
                return ((TagBoolean)t).Value ? conf.BooleanTrueString : conf.BooleanFalseString;
            object v = t.GetType().GetProperty("Value").GetValue(t, null);
            return v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the data as CSV, TAGGED (one row per value: time, tag, value, unit) or TABULAR (one row per
        /// time, one column per tag). A sheet of the configured viewer holds at most MaxRows rows (header
        /// included) and MaxColumns columns: more columns are refused, more rows go on in further files
        /// (name_2.csv, name_3.csv, ...). Returns the files written.
        /// </summary>
        internal static List<string> Export(List<TagVariable> data, string file, ConfigData conf)
        {
            // Limits are looked up per viewer type; a type missing from KnowExportLimitations
            // throws KeyNotFoundException.
            ExportLimitation.CellLimit limit = ExportLimitation.KnowExportLimitations[conf.ExportViewerType];
            List<string[]> rows = new List<string[]>();
            if (conf.ExportFormat == ConfigData.ExportFormatOption.TABULAR)
            {
                // Columns follow the order in which tags first appear in data; each header's unit
                // comes from that tag's first value.
                List<string> tags = data.Select(t => t.TagVariableName).Distinct().ToList();
                rows.Add(new[] { "Time" }.Concat(tags.Select(t => t + " [" + data.First(d => d.TagVariableName == t).DisplayUnit + "]")).ToArray());
                // Values with the same TagUTCTime form one row; a tag with no value at that time
                // leaves a null cell, which Csv writes as an empty field.
                foreach (var g in data.GroupBy(t => t.TagUTCTime))
                {
                    string[] row = new string[tags.Count + 1];
                    row[0] = ShownTime(g.Key, conf).ToString("yyyy-MM-dd HH:mm:ss.fff");
                    foreach (TagVariable t in g)
                        row[tags.IndexOf(t.TagVariableName) + 1] = ShownValue(t, conf);
                    rows.Add(row);
                }
            }
            else
            {
                rows.Add(new[] { "Time", "Tag", "Value", "Unit" });
                foreach (TagVariable t in data)
                    rows.Add(new[] { ShownTime(t.TagUTCTime, conf).ToString("yyyy-MM-dd HH:mm:ss.fff"), t.TagVariableName, ShownValue(t, conf), t.DisplayUnit });
            }
            // Only the header is checked: TABULAR has one column per tag plus Time, and TAGGED
            // always has four.
            if (rows[0].Length > limit.MaxColumns)
                throw new InvalidOperationException(rows[0].Length + " columns exceed the " + limit.MaxColumns + " columns the chosen viewer allows.");

            List<string> files = new List<string>();
            // Each file holds the header plus up to MaxRows - 1 data rows. Example: MaxRows 5 with
            // 10 data rows gives starts 1, 5 and 9, writing 4, 4 and 2 rows to name.csv,
            // name_2.csv and name_3.csv.
            int perFile = limit.MaxRows - 1;
            // The start == 1 test makes the first file be written even with no data rows, giving a
            // header-only file.
            for (int start = 1; start == 1 || start < rows.Count; start += perFile)
            {
                // The first file keeps the chosen name; the n-th adds _n before the extension, in
                // the same folder.
                string name = files.Count == 0 ? file : Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_" + (files.Count + 1) + Path.GetExtension(file));
                // Existing files are overwritten; Encoding.UTF8 writes a byte-order mark at the
                // start.
                using (StreamWriter w = new StreamWriter(name, false, Encoding.UTF8))
                    foreach (string[] row in new[] { rows[0] }.Concat(rows.Skip(start).Take(perFile)))
                        w.WriteLine(string.Join(",", row.Select(Csv)));
                files.Add(name);
            }
            return files;
        }

        static string Csv(string s)
        {
            if (s == null) return "";
            // A field containing a comma, a quote or a newline is quoted with its inner quotes
            // doubled; for example, a"b,c becomes "a""b,c".
            return s.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }
    }
}
