using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.LibJoyEIP.can;
using Joy.TagDefinition.Client.data;
using SenitnelKeyLib;

namespace CANmapping
{
    /// <summary>
    /// The log viewer: decoded CAN log data of a machine (data viewer), machine link status (link
    /// monitor), log files from a USB disk or folder to the service (USB sync), users, settings.
    /// </summary>
    public partial class Form1 : Form
    {
        private Dictionary<string, string> Labels = LangLib.LangImporter.Instance.Labels;
        private WCF.DataloggerClient wcfclient = WCF.DataloggerClient.Instance;
        private Dictionary<int, CANMessage> candef = new Dictionary<int, CANMessage>();
        private List<LogData> rows = new List<LogData>();
        private List<Machine> machines = new List<Machine>();

        public Form1()
        {
            InitializeComponent();
            Dictionary<string, string> conf = ReadConfig();
            if (wcfclient != null && conf.ContainsKey("TimeZone") && conf["TimeZone"] == "Local")
                wcfclient.WorkingTime = ClientConfiguration.TimeZoneType.Local;
            dtpFrom.Value = DateTime.Today.AddDays(-7);
            dtpTo.Value = DateTime.Today.AddDays(1);
            Load += (s, e) =>
            {
                split.SplitterDistance = 260;
                FillTypes();
            };
        }

        private void Try(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private static void Fill(ComboBox c, List<string> items)
        {
            c.Items.Clear();
            c.Items.AddRange(items.ToArray());
            if (c.Items.Count > 0)
                c.SelectedIndex = 0;
        }

        #region data viewer
        private string Type { get { return (string)cbxType.SelectedItem; } }
        private string Model { get { return (string)cbxModel.SelectedItem; } }
        private string Serial { get { return (string)cbxSerial.SelectedItem; } }

        private void FillTypes() { Try(() => Fill(cbxType, wcfclient.GetDirTypes())); }
        private void FillModels() { Try(() => Fill(cbxModel, wcfclient.GetDirModels(Type))); }
        private void FillSerials() { Try(() => Fill(cbxSerial, wcfclient.GetDirSerials(Type, Model))); }

        private void FillDates()
        {
            Try(() =>
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                if (wcfclient.GetDate(Type, Model, Serial, ref from, ref to))
                {
                    dtpFrom.Value = from;
                    dtpTo.Value = to.AddMinutes(1);
                }
            });
        }

        private void ImportFromFile()
        {
            OpenFileDialog d = new OpenFileDialog { Title = Labels["IMPORT_CAN_FILE"], Filter = "CAN definition (*.jcm)|*.jcm|*.*|*.*" };
            if (d.ShowDialog() == DialogResult.OK)
                Try(() => ImportCanDefinition(d.FileName));
        }

        private void ImportFromDatabase()
        {
            Try(() =>
            {
                string temp = Path.GetTempFileName();
                File.WriteAllBytes(temp, wcfclient.GetCanDefinition(Type, Model, Serial));
                ImportCanDefinition(temp);
                File.Delete(temp);
                lblCanDef.Text = Labels["CAN_DEF"] + ": " + Type + " " + Model + " " + Serial;
            });
        }

        /// <summary>Reads a .jcm CAN definition (016's importer); its single messages by CAN id decode the rows.</summary>
        public void ImportCanDefinition(string file)
        {
            CANDefinition def = new CANDefinitionImporter().FromCANDefinitionFile(file);
            candef = new Dictionary<int, CANMessage>();
            foreach (CANMessage m in def.ProjectCANMessages)
                if (!candef.ContainsKey(m.CANMessageId))
                    candef.Add(m.CANMessageId, m);
            lblCanDef.Text = Labels["CAN_DEF"] + ": " + Path.GetFileName(file);
        }

        private void GetLogs()
        {
            Try(() =>
            {
                Dictionary<int, string> files = wcfclient.GetFileDates(dtpFrom.Value, dtpTo.Value, Type, Model, Serial);
                lvwFiles.Items.Clear();
                foreach (KeyValuePair<int, string> f in files.OrderBy(f => f.Key))
                    lvwFiles.Items.Add(new ListViewItem(new[] { f.Key.ToString(), f.Value }));
                lblFilesFound.Text = Labels["LOG_FILES_FOUND"] + ": " + files.Count;
                if (files.Count == 0)
                    MessageBox.Show(Labels["NO_LOGFILES"]);
            });
        }

        private void ViewLogs()
        {
            if (lvwFiles.CheckedItems.Count == 0)
            {
                MessageBox.Show(Labels["SELECT_LOG_FILES"]);
                return;
            }
            Try(() =>
            {
                rows = new List<LogData>();
                foreach (ListViewItem f in lvwFiles.CheckedItems)
                {
                    // one file: its stored date to the next second
                    DateTime date = DateTime.ParseExact(f.SubItems[1].Text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    rows.AddRange(ReadLog(wcfclient.GetData(date, date.AddSeconds(1), Type, Model, Serial, ""),
                        wcfclient.WorkingTime != ClientConfiguration.TimeZoneType.UTC));
                }
                ShowRows();
                if (rows.Count == 0)
                    MessageBox.Show(Labels["NO_DATA_ENTRIES"]);
            });
        }

        /// <summary>
        /// Turns the lines of datalogger logs (header "key=value" lines, then frames
        /// "uptime bus canid dlc b0 .. b7") into rows; frames of a single message of the CAN
        /// definition get its variables with raw value, final value (raw * factor + offset),
        /// factor and offset.
        /// </summary>
        public List<LogData> ReadLog(IEnumerable<string> lines, bool local)
        {
            List<LogData> result = new List<LogData>();
            double offset = 0;
            string seq = "";
            foreach (string line in lines)
            {
                if (line.Contains("="))
                {
                    string[] kv = line.Split('=');
                    if (kv[0] == "Offset")
                        offset = double.Parse(kv[1], CultureInfo.InvariantCulture);
                    else if (kv[0] == "Seq_num")
                        seq = kv[1];
                    continue;
                }
                string[] f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 4)
                    continue;
                DateTime ts = new DateTime(621355968000000000L + (long)((double.Parse(f[0], CultureInfo.InvariantCulture) + offset) * 10000000), DateTimeKind.Utc);
                byte[] data = new byte[8];
                for (int i = 4; i < f.Length && i < 12; i++)
                    data[i - 4] = Convert.ToByte(f[i], 16);

                List<VarData> vars = new List<VarData>();
                CANMessage msg;
                if (candef.TryGetValue(Convert.ToInt32(f[2], 16), out msg) && msg is CANMessageSingle)
                {
                    CANMessageSingle single = (CANMessageSingle)msg;
                    single.UpdateVariableData(data);
                    foreach (CANMessageVariable mv in single.MessageVariables)
                    {
                        CANVariable v = mv.Variable;
                        object raw = v.GetType().GetProperty("VariableValue").GetValue(v, null);
                        string sraw = raw is byte[] ? BitConverter.ToString((byte[])raw) : Convert.ToString(raw, CultureInfo.InvariantCulture);
                        string final = raw is string || raw is byte[] ? sraw
                            : (Convert.ToDouble(raw, CultureInfo.InvariantCulture) * v.ConversionFactor + v.ConversionOffset).ToString(CultureInfo.InvariantCulture);
                        vars.Add(new VarData(v.VariableName, sraw, final, v.VariableType.ToString(),
                            v.ConversionFactor.ToString(CultureInfo.InvariantCulture), v.ConversionOffset.ToString(CultureInfo.InvariantCulture)));
                    }
                }
                result.Add(new LogData((local ? ts.ToLocalTime() : ts).ToString("yyyy-MM-dd HH:mm:ss.fff"), f[1], f[2], result.Count + 1,
                    string.Join(" ", f, 4, f.Length - 4), vars, seq));
            }
            return result;
        }

        /// <summary>The rows whose CAN id or a variable name holds the filter text.</summary>
        private IEnumerable<LogData> Filtered()
        {
            string t = tbxFilter.Text.Trim();
            return rows.Where(r => t == "" || r.Can_ID.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0 ||
                r.vlist.Any(v => v.Name.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        private void ShowRows()
        {
            lvwData.BeginUpdate();
            lvwData.Items.Clear();
            lvwVars.Items.Clear();
            foreach (LogData r in Filtered())
                lvwData.Items.Add(new ListViewItem(new[] { r.TimeStamp, r.Device, r.Can_ID, r.sequence, r.data }) { Tag = r });
            lvwData.EndUpdate();
        }

        private void ShowVars()
        {
            lvwVars.Items.Clear();
            if (lvwData.SelectedItems.Count == 0)
                return;
            foreach (VarData v in ((LogData)lvwData.SelectedItems[0].Tag).vlist)
                lvwVars.Items.Add(new ListViewItem(new[] { v.Name, v.oValue, v.nValue, v.Factor, v.Offset, v.Type }));
        }

        /// <summary>
        /// Export is licensed: a customer key exports the values, the raw messages need an
        /// engineering key (017 SentinelKeyClass: 0 none, 1 customer, 2 engineering).
        /// </summary>
        public void Export()
        {
            int permission = new SentinelKeyClass().GetPermision();
            if (permission == 0)
            {
                MessageBox.Show(Labels["NO_KEY"] + "\r\n" + Labels["NO_CUST_KEY"], Labels["KEY_INFO"]);
                return;
            }
            if (cbxRaw.Checked && permission < 2)
            {
                MessageBox.Show(Labels["NO_ENG_KEY"], Labels["KEY_INFO"]);
                return;
            }
            int perFile;
            if (!int.TryParse(tbxRows.Text, out perFile) || perFile < 1)
            {
                MessageBox.Show(Labels["ENTER_INTEGER"], Labels["ENTER_NR_ROWS"]);
                return;
            }
            SaveFileDialog d = new SaveFileDialog { Title = Labels["ENTER_EXPORT_FILENAME"], Filter = "CSV (*.csv)|*.csv" };
            if (d.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                WriteExport(d.FileName, perFile, cbxRaw.Checked);
                MessageBox.Show(Labels["EXPORT_COMPLETE"]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Labels["EXPORT_INCOMPLETE"] + "\r\n" + ex.Message);
            }
        }

        // one line per variable (a frame without variables: one line), a new file every perFile lines
        private void WriteExport(string file, int perFile, bool raw)
        {
            string head = Labels["TIME"] + ";" + Labels["DEVICE"] + ";" + Labels["CAN_ID"] + ";" + Labels["SEQ"] + ";" +
                (raw ? Labels["RAW_MESSAGE"] + ";" : "") + Labels["NAME"] + ";" + Labels["VALUE"] + ";" + Labels["FINALVALUE"];
            List<string> lines = new List<string>();
            foreach (LogData r in Filtered())
            {
                string start = r.TimeStamp + ";" + r.Device + ";" + r.Can_ID + ";" + r.sequence + ";" + (raw ? r.data + ";" : "");
                if (r.vlist.Count == 0)
                    lines.Add(start + ";;");
                foreach (VarData v in r.vlist)
                    lines.Add(start + v.Name + ";" + v.oValue + ";" + v.nValue);
            }
            for (int part = 0; part * perFile < lines.Count || part == 0; part++)
            {
                string name = part == 0 ? file : Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_" + (part + 1) + Path.GetExtension(file));
                File.WriteAllLines(name, new[] { head }.Concat(lines.Skip(part * perFile).Take(perFile)));
            }
        }
        #endregion

        #region link monitor
        private void RefreshLink()
        {
            Try(() =>
            {
                machines = wcfclient.GetMachines();
                lvwLink.Items.Clear();
                foreach (Machine m in machines)
                {
                    string status = m.Status.ToString().ToUpper();
                    lvwLink.Items.Add(new ListViewItem(new[] { m.Type, m.Model, m.Serial, Labels.ContainsKey(status) ? Labels[status] : status,
                        m.LastOnline.HasValue ? m.LastOnline.Value.ToString("yyyy-MM-dd HH:mm:ss") : "" }) { Tag = m });
                }
            });
        }

        private void GetHistory()
        {
            if (lvwLink.SelectedItems.Count == 0)
                return;
            Try(() =>
            {
                lvwHistory.Items.Clear();
                foreach (string h in wcfclient.GetLinkHostry(((Machine)lvwLink.SelectedItems[0].Tag).MachineId))
                    lvwHistory.Items.Add(new ListViewItem(h.Split(';')));
            });
        }
        #endregion

        #region usb sync
        private void FillDrives()
        {
            cbxDrive.Items.Clear();
            foreach (DriveInfo d in DriveInfo.GetDrives())
                if (d.DriveType == DriveType.Removable && d.IsReady)
                    cbxDrive.Items.Add(d.RootDirectory.FullName);
            if (cbxDrive.Items.Count == 0)
                MessageBox.Show(Labels["NO_USB_FOUND"]);
            else
                cbxDrive.SelectedIndex = 0;
        }

        private void BrowseFolder()
        {
            FolderBrowserDialog d = new FolderBrowserDialog { Description = Labels["FOLDER_PATH"] };
            if (d.ShowDialog() == DialogResult.OK)
                tbxFolder.Text = d.SelectedPath;
        }

        private void Sync()
        {
            string path = rbUsb.Checked ? (string)cbxDrive.SelectedItem : tbxFolder.Text;
            if (string.IsNullOrEmpty(path))
            {
                MessageBox.Show(rbUsb.Checked ? Labels["NO_USB_FOUND"] : Labels["FOLDER_PATH"]);
                return;
            }
            Try(() =>
            {
                int n = SyncFolder(path, cbxDelete.Checked);
                lblSync.Text = Labels["SYNC_LOG_FILES"] + ": " + n;
            });
        }

        /// <summary>
        /// Files every datalogger log under path in the service (InsertFile_M) unless the service
        /// has it already, reading type, model, serial, date, sequence and version from its header
        /// as the service's own FTP sync does; deletes the synced files when asked.
        /// </summary>
        public int SyncFolder(string path, bool delete)
        {
            int n = 0;
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                lblSync.Text = Labels["READING_FILE"] + Path.GetFileName(file);
                byte[] data = File.ReadAllBytes(file);
                Dictionary<string, string> h = ReadHeader(data);
                if (!h.ContainsKey("M_Type") || !h.ContainsKey("M_Model") || !h.ContainsKey("M_Serial") || !h.ContainsKey("Uptime"))
                    continue;
                DateTime date = new DateTime(621355968000000000L + (long)((double.Parse(h["Uptime"], CultureInfo.InvariantCulture) +
                    (h.ContainsKey("Offset") ? double.Parse(h["Offset"], CultureInfo.InvariantCulture) : 0)) * 10000000));
                lblSync.Text = Labels["COPYING_FILE"] + Path.GetFileName(file);
                Application.DoEvents();
                if (!wcfclient.FileExist_M(h["M_Type"], h["M_Model"], h["M_Serial"], date))
                {
                    wcfclient.InsertFile_M(data, h["M_Type"], h["M_Model"], h["M_Serial"], date,
                        h.ContainsKey("Seq_num") ? h["Seq_num"] : "0", h.ContainsKey("M_Version") ? h["M_Version"] : "");
                    n++;
                }
                if (delete)
                    File.Delete(file);
            }
            return n;
        }

        // the "key=value" lines at the start of a log, gzip-compressed or plain
        private static Dictionary<string, string> ReadHeader(byte[] data)
        {
            Dictionary<string, string> h = new Dictionary<string, string>();
            Stream s = new MemoryStream(data);
            if (data.Length > 1 && data[0] == 0x1f && data[1] == 0x8b)
                s = new GZipStream(s, CompressionMode.Decompress);
            try
            {
                using (StreamReader r = new StreamReader(s, Encoding.ASCII))
                {
                    string line;
                    while ((line = r.ReadLine()) != null && line.Contains("="))
                    {
                        string[] kv = line.Split('=');
                        h[kv[0]] = kv[1].Trim();
                    }
                }
            }
            catch (InvalidDataException)
            {
            }
            return h;
        }
        #endregion

        #region users, settings, about, logout
        private void ShowUsers()
        {
            Form f = new Form { Text = Labels["USERFORM"], ClientSize = new Size(560, 360), StartPosition = FormStartPosition.CenterParent };
            ListView lvw = List(Labels["USERNAME"], Labels["ROLE"], Labels["ACTIVE"]);
            lvw.Dock = DockStyle.Left;
            lvw.Width = 320;
            Panel p = new Panel { Dock = DockStyle.Fill };
            TextBox tbxUser = new TextBox { Location = new Point(100, 10), Width = 120 };
            TextBox tbxPass = new TextBox { Location = new Point(100, 40), Width = 120, UseSystemPasswordChar = true };
            ComboBox cbxRole = new ComboBox { Location = new Point(100, 70), Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
            cbxRole.Items.AddRange(Enum.GetNames(typeof(UserRoles)));
            cbxRole.SelectedIndex = 0;
            CheckBox cbxActive = new CheckBox { Text = Labels["ACTIVE"], Location = new Point(100, 100), Checked = true };
            p.Controls.AddRange(new Control[] {
                new Label { Text = Labels["USERNAME"], Location = new Point(5, 13), Width = 90 }, tbxUser,
                new Label { Text = Labels["PASSWORD"], Location = new Point(5, 43), Width = 90 }, tbxPass,
                new Label { Text = Labels["ROLE"], Location = new Point(5, 73), Width = 90 }, cbxRole, cbxActive });

            Action load = () => Try(() =>
            {
                lvw.Items.Clear();
                foreach (UserClass u in wcfclient.GetUsers())
                    lvw.Items.Add(new ListViewItem(new[] { u.Username, u.Role.ToString(), u.Active.ToString() }));
            });
            lvw.SelectedIndexChanged += (s, e) =>
            {
                if (lvw.SelectedItems.Count == 0)
                    return;
                tbxUser.Text = lvw.SelectedItems[0].Text;
                tbxPass.Text = "";
                cbxRole.SelectedItem = lvw.SelectedItems[0].SubItems[1].Text;
                cbxActive.Checked = lvw.SelectedItems[0].SubItems[2].Text == true.ToString();
            };
            Func<UserClass> user = () => new UserClass(tbxUser.Text, tbxPass.Text, (UserRoles)Enum.Parse(typeof(UserRoles), (string)cbxRole.SelectedItem), cbxActive.Checked);
            Func<string, Func<UserClass, bool>, Button> act = (key, call) =>
            {
                Button b = new Button { Text = Labels[key], Location = new Point(5 + 75 * p.Controls.OfType<Button>().Count(), 140), Width = 70 };
                b.Click += (s, e) => Try(() =>
                {
                    string result = key == "ADD" ? "ADDING_USER" : key == "EDIT" ? "EDITING_USER" : "DELETE_USER";
                    MessageBox.Show(Labels[result + (call(user()) ? "_SUCCESSFUL" : "_UNSUCCESSFUL")]);
                    load();
                });
                p.Controls.Add(b);
                return b;
            };
            act("ADD", u => wcfclient.AddUser(u));
            act("EDIT", u => wcfclient.EditUser(u));
            act("DELETE", u => wcfclient.DeleteUser(u));
            Button close = new Button { Text = Labels["CLOSE"], Location = new Point(5, 180), Width = 70 };
            close.Click += (s, e) => f.Close();
            p.Controls.Add(close);
            f.Controls.AddRange(new Control[] { p, lvw });
            f.Load += (s, e) => load();
            f.ShowDialog(this);
        }

        /// <summary>Host, port, language file and time zone, kept in LogViewer.config (read at the next start).</summary>
        private void ShowSettings()
        {
            Dictionary<string, string> conf = ReadConfig();
            Form f = new Form { Text = Labels["SYSTSETTINGS"], ClientSize = new Size(420, 200), StartPosition = FormStartPosition.CenterParent };
            Func<string, int, string, TextBox> field = (label, y, value) =>
            {
                f.Controls.Add(new Label { Text = Labels[label], Location = new Point(10, y + 3), Width = 90 });
                TextBox t = new TextBox { Location = new Point(110, y), Width = 290, Text = value };
                f.Controls.Add(t);
                return t;
            };
            TextBox host = field("HOST", 10, conf.ContainsKey("Host") ? conf["Host"] : "");
            TextBox port = field("PORT", 40, conf.ContainsKey("Port") ? conf["Port"] : "");
            TextBox lang = field("LANGUAGE", 70, conf.ContainsKey("Languagefile") ? conf["Languagefile"] : "");
            f.Controls.Add(new Label { Text = Labels["TIMEZONE"], Location = new Point(10, 103), Width = 90 });
            ComboBox tz = new ComboBox { Location = new Point(110, 100), Width = 290, DropDownStyle = ComboBoxStyle.DropDownList };
            tz.Items.AddRange(new[] { Labels["UTC_DATETIME"], Labels["LOCAL_DATETIME"] });
            tz.SelectedIndex = wcfclient.WorkingTime == ClientConfiguration.TimeZoneType.UTC ? 0 : 1;
            f.Controls.Add(tz);
            Button save = new Button { Text = Labels["SAVE"], Location = new Point(110, 140) };
            save.Click += (s, e) =>
            {
                if (lang.Text != "" && !File.Exists(lang.Text))
                {
                    MessageBox.Show(Labels["LANG_NOT_FOUND"]);
                    return;
                }
                wcfclient.WorkingTime = tz.SelectedIndex == 0 ? ClientConfiguration.TimeZoneType.UTC : ClientConfiguration.TimeZoneType.Local;
                SaveConfig(new Dictionary<string, string> { { "Host", host.Text }, { "Port", port.Text }, { "Languagefile", lang.Text },
                    { "TimeZone", tz.SelectedIndex == 0 ? "UTC" : "Local" } });
                f.Close();
            };
            f.Controls.Add(save);
            f.ShowDialog(this);
        }

        internal static Dictionary<string, string> ReadConfig()
        {
            Dictionary<string, string> conf = new Dictionary<string, string>();
            if (File.Exists(runner.confpath))
                foreach (string line in File.ReadAllLines(runner.confpath))
                    if (line.Contains("="))
                        conf[line.Split('=')[0]] = line.Split('=')[1];
            return conf;
        }

        /// <summary>Sets the given keys in LogViewer.config, keeping the others.</summary>
        internal static void SaveConfig(Dictionary<string, string> values)
        {
            Dictionary<string, string> conf = ReadConfig();
            foreach (KeyValuePair<string, string> v in values)
                conf[v.Key] = v.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(runner.confpath));
            File.WriteAllLines(runner.confpath, conf.Select(c => c.Key + "=" + c.Value));
        }

        private void ShowAbout()
        {
            MessageBox.Show(Labels["JOY_LOG_VIEWER_VERSION"] + " " + Labels["VERSION"] + "\r\n\r\n" + Labels["ABOUT_GENERAL"] + "\r\n\r\n" +
                Labels["ABOUT_VIEWER"] + "\r\n" + Labels["ABOUT_LINK"] + "\r\n" + Labels["ABOUT_USB"] + "\r\n" + Labels["ABOUT_USERS"] + "\r\n\r\n" +
                Labels["WEBSITE"], Labels["ABOUT"]);
        }

        /// <summary>Ends the session and forgets the remembered login, so the next start asks again.</summary>
        private void Logout()
        {
            try
            {
                wcfclient.logout();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            File.Delete(runner.userfile);
            Close();
        }
        #endregion
    }
}
