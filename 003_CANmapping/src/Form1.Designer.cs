using System.Drawing;
using System.Windows.Forms;

namespace CANmapping
{
    partial class Form1
    {
        private MenuStrip menuStrip1;
        private TabControl tabControl1;
        private TabPage tabViewer, tabLink, tabUsb;
        private SplitContainer split;
        // data viewer
        private Button btnImportFile, btnImportDB, btnGetLogs, btnView, btnFilter;
        public Button btnExport;
        private Label lblCanDef, lblFilesFound;
        private ComboBox cbxType, cbxModel, cbxSerial;
        private DateTimePicker dtpFrom, dtpTo;
        private ListView lvwFiles, lvwData, lvwVars;
        private TextBox tbxFilter, tbxRows;
        private CheckBox cbxRaw;
        // link monitor
        private ListView lvwLink, lvwHistory;
        private Button btnRefresh, btnHistory;
        // usb sync
        private RadioButton rbUsb, rbFolder;
        private ComboBox cbxDrive;
        private TextBox tbxFolder;
        private Button btnBrowse, btnSync;
        private CheckBox cbxDelete;
        private Label lblSync;

        private void InitializeComponent()
        {
            Text = Labels["LOG_VIEWER"];
            ClientSize = new Size(1000, 640);
            StartPosition = FormStartPosition.CenterScreen;

            menuStrip1 = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem(Labels["FILE"]);
            file.DropDownItems.Add(Labels["USERS"], null, (s, e) => ShowUsers());
            file.DropDownItems.Add(Labels["SETTINGS"], null, (s, e) => ShowSettings());
            file.DropDownItems.Add(Labels["LOGOUT"], null, (s, e) => Logout());
            file.DropDownItems.Add(Labels["EXIT"], null, (s, e) => Close());
            ToolStripMenuItem about = new ToolStripMenuItem(Labels["ABOUT"], null, (s, e) => ShowAbout());
            menuStrip1.Items.AddRange(new ToolStripItem[] { file, about });

            tabControl1 = new TabControl { Dock = DockStyle.Fill };
            tabViewer = new TabPage(Labels["DATA_VIEWER"]);
            tabLink = new TabPage(Labels["LINK_MONITOR"]);
            tabUsb = new TabPage(Labels["USB_SYNC"]);
            tabControl1.TabPages.AddRange(new[] { tabViewer, tabLink, tabUsb });
            tabControl1.SelectedIndexChanged += (s, e) =>
            {
                if (tabControl1.SelectedTab == tabViewer) FillTypes();
                if (tabControl1.SelectedTab == tabLink) RefreshLink();
                if (tabControl1.SelectedTab == tabUsb && rbUsb.Checked) FillDrives();
            };

            // data viewer: CAN definition and machine, log files, decoded rows, filter and export
            FlowLayoutPanel top = Flow(DockStyle.Top);
            btnImportFile = Btn(top, Labels["IMPORT_CAN_FILE"], (s, e) => ImportFromFile());
            btnImportDB = Btn(top, Labels["IMPORT_CAN_DATABASE"], (s, e) => ImportFromDatabase());
            lblCanDef = Lbl(top, Labels["CAN_DEF"] + ": -");
            FlowLayoutPanel mach = Flow(DockStyle.Top);
            Lbl(mach, Labels["MACHINE_TYPE"]);
            cbxType = Combo(mach);
            Lbl(mach, Labels["MACHINE_MODEL"]);
            cbxModel = Combo(mach);
            Lbl(mach, Labels["MACHINE_SERIAL"]);
            cbxSerial = Combo(mach);
            Lbl(mach, Labels["FROM_DATE"]);
            dtpFrom = Dtp(mach);
            Lbl(mach, Labels["TO_DATE"]);
            dtpTo = Dtp(mach);
            btnGetLogs = Btn(mach, Labels["GET_LOGS"], (s, e) => GetLogs());
            cbxType.SelectedIndexChanged += (s, e) => FillModels();
            cbxModel.SelectedIndexChanged += (s, e) => FillSerials();
            cbxSerial.SelectedIndexChanged += (s, e) => FillDates();

            FlowLayoutPanel bottom = Flow(DockStyle.Bottom);
            Lbl(bottom, Labels["FILTER"]);
            tbxFilter = new TextBox { Width = 150 };
            bottom.Controls.Add(tbxFilter);
            btnFilter = Btn(bottom, Labels["FILTER"], (s, e) => ShowRows());
            Lbl(bottom, Labels["ENTER_NR_ROWS"]);
            tbxRows = new TextBox { Width = 70, Text = "65000" };
            bottom.Controls.Add(tbxRows);
            cbxRaw = new CheckBox { Text = Labels["RAW_MESSAGE"], AutoSize = true };
            bottom.Controls.Add(cbxRaw);
            btnExport = Btn(bottom, Labels["EXPORT"], (s, e) => Export());

            split = new SplitContainer { Dock = DockStyle.Fill };
            lvwFiles = List(Labels["SEQ"], Labels["FILE_DATE"]);
            lvwFiles.CheckBoxes = true;
            lblFilesFound = new Label { Dock = DockStyle.Top, Text = Labels["LOG_FILES_FOUND"] + ": 0" };
            btnView = new Button { Dock = DockStyle.Bottom, Text = Labels["VIEW_LOG_DATA"] };
            btnView.Click += (s, e) => ViewLogs();
            split.Panel1.Controls.AddRange(new Control[] { lvwFiles, lblFilesFound, btnView });
            lvwData = List(Labels["TIME"], Labels["DEVICE"], Labels["CAN_ID"], Labels["SEQ"], Labels["RAW_MESSAGE"]);
            lvwData.SelectedIndexChanged += (s, e) => ShowVars();
            lvwVars = List(Labels["NAME"], Labels["VALUE"], Labels["FINALVALUE"], Labels["FACTOR"], Labels["OFFSET"], Labels["TYPE"]);
            lvwVars.Dock = DockStyle.Bottom;
            lvwVars.Height = 180;
            split.Panel2.Controls.AddRange(new Control[] { lvwData, lvwVars });
            tabViewer.Controls.AddRange(new Control[] { split, bottom, mach, top });

            // link monitor: machines with status and last online, history of the chosen one
            FlowLayoutPanel link = Flow(DockStyle.Top);
            btnRefresh = Btn(link, Labels["NOW"], (s, e) => RefreshLink());
            btnHistory = Btn(link, Labels["GET_HISTORY"], (s, e) => GetHistory());
            lvwLink = List(Labels["MACHINE_TYPE"], Labels["MACHINE_MODEL"], Labels["MACHINE_SERIAL"], Labels["STATUS"], Labels["LAST_ONLINE"]);
            lvwHistory = List(Labels["DATE"], Labels["STATUS"]);
            lvwHistory.Dock = DockStyle.Bottom;
            lvwHistory.Height = 220;
            tabLink.Controls.AddRange(new Control[] { lvwLink, lvwHistory, link });

            // usb sync: log files from a USB disk or a folder to the service
            GroupBox grp = new GroupBox { Text = Labels["SYNC_LOG_FILES"], Dock = DockStyle.Top, Height = 170 };
            rbUsb = new RadioButton { Text = Labels["SYNC_FROM_USB"], Location = new Point(10, 20), Width = 150, Checked = true };
            cbxDrive = new ComboBox { Location = new Point(170, 20), Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
            rbFolder = new RadioButton { Text = Labels["SYNC_FROM_FOLDER"], Location = new Point(10, 55), Width = 150 };
            tbxFolder = new TextBox { Location = new Point(170, 55), Width = 350 };
            btnBrowse = new Button { Text = Labels["FOLDER"] + "...", Location = new Point(530, 54), Width = 90 };
            btnBrowse.Click += (s, e) => BrowseFolder();
            cbxDelete = new CheckBox { Text = Labels["DELETE_WHEN_SYNCED"], Location = new Point(10, 90), Width = 200 };
            btnSync = new Button { Text = Labels["SYNC"], Location = new Point(10, 125), Width = 120 };
            btnSync.Click += (s, e) => Sync();
            lblSync = new Label { Location = new Point(140, 130), Width = 600 };
            rbUsb.CheckedChanged += (s, e) => { if (rbUsb.Checked) FillDrives(); };
            grp.Controls.AddRange(new Control[] { rbUsb, cbxDrive, rbFolder, tbxFolder, btnBrowse, cbxDelete, btnSync, lblSync });
            tabUsb.Controls.Add(grp);

            Controls.Add(tabControl1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
        }

        private static FlowLayoutPanel Flow(DockStyle dock)
        {
            return new FlowLayoutPanel { Dock = dock, AutoSize = true, WrapContents = true };
        }

        private static Button Btn(Control parent, string text, System.EventHandler click)
        {
            Button b = new Button { Text = text, AutoSize = true };
            b.Click += click;
            parent.Controls.Add(b);
            return b;
        }

        private static Label Lbl(Control parent, string text)
        {
            Label l = new Label { Text = text, AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
            parent.Controls.Add(l);
            return l;
        }

        private static ComboBox Combo(Control parent)
        {
            ComboBox c = new ComboBox { Width = 110, DropDownStyle = ComboBoxStyle.DropDownList };
            parent.Controls.Add(c);
            return c;
        }

        private static DateTimePicker Dtp(Control parent)
        {
            DateTimePicker d = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Width = 140 };
            parent.Controls.Add(d);
            return d;
        }

        private static ListView List(params string[] columns)
        {
            ListView l = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
            foreach (string c in columns)
                l.Columns.Add(c, 120);
            return l;
        }
    }
}
