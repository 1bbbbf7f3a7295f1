/*
 * Edits a data-logger configuration in form fields and moves it between the form, a USB drive and
 * a database service. Each USB action opens a fresh USB dialog and wires its button1 to a
 * different handler. That handler reads the chosen drive from the dialog's list and writes under
 * DirectoryPath on that drive. Configuration exports write the text from getdata as joy.cfg. CAN
 * and tag exports copy the file at ImportPath. Every successful write ends by rebuilding a
 * checksum file in the same folder. Imports feed text from the drive or from the database dialog
 * into setdata. The constructor must run readconfig first, because it can replace the log paths
 * and connection settings before any handler uses them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Security.Cryptography;

using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;
using com.callevio.joy.LibJoyEIP.can;

namespace DataLogConf
{
    public partial class Form1 : Form
    {
        bool Save = true;

        /// <summary>
        /// Filename and DirectoryPath are appended to a drive name, for example "E:" + "/config/" +
        /// "joy.cfg", by both usbexport and readsettings, so changing either one moves import and
        /// export together. readLog declares a local Filename that hides this field.
        /// </summary>
        string Filename = "joy.cfg";
        string DirectoryPath = "/config/";
        /// <summary>
        /// LogSrcPath and File_Type are defaults that readconfig replaces when its file has LogPath
        /// or FileType lines. LogSrcPath is appended to a drive name when readLog looks for logs.
        /// </summary>
        string LogSrcPath = @"\LOGS\";
        string File_Type = ".log";
        /// <summary>
        /// readLog builds a folder tree under this root from each log file's name.
        /// </summary>
        string LogDestPath = @"\logserver.example\public\projects\Customer\Logs";
        /// <summary>
        /// Port and Host keep these values unless readconfig finds Port or Host lines.
        /// </summary>
        String Port = "18000";
        String Host = "localhost";

        /// <summary>
        /// All visible text comes from this shared instance's Labels table, looked up by key.
        /// </summary>
        LangLib.LangImporter LangImp = LangLib.LangImporter.Instance;
        /// <summary>
        /// usbexport appends each non-empty entry to the exported text as an NTP_Alt line.
        /// btnDBE_Click sends getdata output without them, so the database copy has no NTP_Alt
        /// lines from this list.
        /// </summary>
        public List<String> AltNtpServers { get; set; }

        /// <summary>
        /// InitializeComponent has to come before SetLanguage and every control access below,
        /// because the controls are created there. readconfig opens confpath with a StreamReader,
        /// so a missing file throws out of the constructor and the form is not built.
        /// </summary>
        public Form1(int rle)
        {
            role = rle;
            InitializeComponent();
            SetLanguage();
            tbxWID.Select();
            readconfig(confpath);

            // A role of 0 disposes every database import and export menu item, which removes them
            // from the menu for that user.
            if (role == 0)
            {
                fromDatabaseToolStripMenuItem.Dispose();
                toDatabaseToolStripMenuItem.Dispose();
                fromUSBToDatabaseToolStripMenuItem.Dispose();
                fromUSBToDatabaseToolStripMenuItem1.Dispose();
                fromFileToDatabaseToolStripMenuItem.Dispose();
                fromFileToDatabaseToolStripMenuItem1.Dispose();
            }

            // Starting selections are set before defaultdatafile runs, so the combo boxes already
            // hold a value when the defaults are applied.
            cbxWType.SelectedIndex = 0;
            cbxESpeed.SelectedIndex = 0;

            cbxDeviceCAN1Speed.SelectedIndex = 1;
            cbxDeviceCAN2Speed.SelectedIndex = 3;
            cbxAllow.SelectedIndex = 0;
            // Each time zone is listed by its display name in the order the system returns them.
            foreach (TimeZoneInfo z in TimeZoneInfo.GetSystemTimeZones())
            {
                cbxTimezone.Items.Add((object)z.DisplayName);
            }
            // Runs last so the defaults fill fields that already have their items and starting
            // selections.
            defaultdatafile();
        }

        /// <summary>
        /// Sets the text of each label, tab, group box and menu item from the language table. A few
        /// text boxes and combo boxes also get their starting text here from the same table. The
        /// local LangImp refers to the same singleton as the field.
        /// </summary>
        public void SetLanguage() 
        {
            LangLib.LangImporter LangImp = LangLib.LangImporter.Instance;

            lblFTP.Text = LangImp.Labels["FTP_IP_ADDRESS"];
            btnExport.Text = LangImp.Labels["EXPORT_USB"];
            btnDBI.Text = LangImp.Labels["IMPORT_DB"];
            btnDBE.Text = LangImp.Labels["EXPORT_DB"];
            btnImport.Text = LangImp.Labels["IMPORT_USB"];
            label24.Text = LangImp.Labels["DNS_SERVER"];
            label1.Text = LangImp.Labels["MINIMUM_CONNECTION_SPEED"];
            label2.Text = LangImp.Labels["IP_GATEWAY"];
            tbxESunbet.Text = LangImp.Labels["255.255.0.0"];
            label3.Text = LangImp.Labels["IP_SUBNET_MASK"];
            tbxEIP.Text = LangImp.Labels["203.0.113.91"];
            label4.Text = LangImp.Labels["IP_ADDRESS"];
            label8.Text = LangImp.Labels["KBPS"];
            label7.Text = LangImp.Labels["KBPS"];
            label5.Text = LangImp.Labels["CAN1_SPEED"];
            label6.Text = LangImp.Labels["CAN2_SPEED"];
            label16.Text = LangImp.Labels["NTP_DNS_SERVER"];
            label14.Text = LangImp.Labels["NTP_IP_ADDRESS"];
            label10.Text = LangImp.Labels["TIMEZONE"];
            label9.Text = LangImp.Labels["ALLOW_NETWORK_ADJUST_OF_PARAMETERS"];
            label13.Text = LangImp.Labels["SERIAL_NUMBER"];
            label12.Text = LangImp.Labels["MODEL"];
            label11.Text = LangImp.Labels["TYPE"];
            btnClear.Text = LangImp.Labels["CLEAR"];
            btnDefault.Text = LangImp.Labels["DEFAULT"];
            menuStrip1.Text = LangImp.Labels["MENUSTRIP1"];
            fileToolStripMenuItem.Text = LangImp.Labels["FILE"];
            newToolStripMenuItem.Text = LangImp.Labels["NEW"];
            defaultToolStripMenuItem.Text = LangImp.Labels["DEFAULT"];
            importFromDatabaseToolStripMenuItem.Text = LangImp.Labels["IMPORT_CONFIG"];
            exportToDatabaseToolStripMenuItem.Text = LangImp.Labels["EXPORT_CONFIG"];
            exportCANDefToUSBToolStripMenuItem.Text = LangImp.Labels["EXPORT_CANDEF"];
            exportTagDefToUSBToolStripMenuItem.Text = LangImp.Labels["EXPORT_TAGDEF"];
            logoutToolStripMenuItem.Text = LangImp.Labels["LOGOUT"];
            exitToolStripMenuItem.Text = LangImp.Labels["EXIT"];
            aboutToolStripMenuItem.Text = LangImp.Labels["ABOUT"];
            testToolStripMenuItem.Text = LangImp.Labels["TEST"];
            label25.Text = LangImp.Labels["FTP_DNS_SERVER"];
            label22.Text = LangImp.Labels["FTP_MODE"];
            label21.Text = LangImp.Labels["FTP_PASSWORD"];
            label20.Text = LangImp.Labels["FTP_USERNAME"];
            tabPage1.Text = LangImp.Labels["WIRELESS"];
            label23.Text = LangImp.Labels["DNS_SERVER"];
            tbxWKEY.Text = LangImp.Labels["JM"];
            lblKey.Text = LangImp.Labels["WIRELESS_KEY"];
            lblID.Text = LangImp.Labels["ESSID"];
            label19.Text = LangImp.Labels["SERVER_IP"];
            tbxWID.Text = LangImp.Labels["IXRINIX"];
            lblWType.Text = LangImp.Labels["SECURITY_TYPE"];
            label18.Text = LangImp.Labels["PORT"];
            lblWIP.Text = LangImp.Labels["IP_ADDRESS"];
            label17.Text = LangImp.Labels["ENCRYPTION_TYPE"];
            tbxWIP.Text = LangImp.Labels["203.0.113.90"];
            lblWSUb.Text = LangImp.Labels["IP_SUBNET_MASK"];
            label15.Text = LangImp.Labels["TIMEOUT"];
            tbxWSUB.Text = LangImp.Labels["255.255.0.0"];
            lblWIPG.Text = LangImp.Labels["IP_GATEWAY"];
            lblWMin.Text = LangImp.Labels["MINIMUM_CONNECTION_SPEED"];
            tabPage2.Text = LangImp.Labels["ETHERNET"];
            label48.Text = LangImp.Labels["DUPLEX"];
            tabPage3.Text = LangImp.Labels["FTP"];
            label50.Text = LangImp.Labels["FTP_PORT"];
            tabPage4.Text = LangImp.Labels["CAN"];
            tabPage7.Text = LangImp.Labels["RTC_UTC"];
            groupBox3.Text = LangImp.Labels["RX"];
            // Each CAN ID caption joins two table entries, with the hex marker in square brackets
            // after the main text.
            label28.Text = LangImp.Labels["CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label29.Text = LangImp.Labels["PORT"];
            label30.Text = LangImp.Labels["ACTIVE"];
            groupBox4.Text = LangImp.Labels["TX"];
            label34.Text = LangImp.Labels["CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label35.Text = LangImp.Labels["PORT"];
            label36.Text = LangImp.Labels["ACTIVE"];
            tabPage8.Text = LangImp.Labels["RTC_LOCAL"];
            groupBox2.Text = LangImp.Labels["RX"];
            label33.Text = LangImp.Labels["CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label40.Text = LangImp.Labels["PORT"];
            label41.Text = LangImp.Labels["ACTIVE"];
            groupBox1.Text = LangImp.Labels["TX"];
            label32.Text = LangImp.Labels["CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label31.Text = LangImp.Labels["PORT"];
            label27.Text = LangImp.Labels["ACTIVE"];
            tabPage5.Text = LangImp.Labels["GENERAL"];
            groupBox8.Text = LangImp.Labels["NTP"];
            grpMonitorDiagnostics.Text = LangImp.Labels["LINK_MONITOR"];
            label26.Text = LangImp.Labels["SERVER_IP"];
            label49.Text = LangImp.Labels["LINK_MONITOR_PORT"];
            tabPage6.Text = LangImp.Labels["MACHINE"];
            tabPage9.Text = LangImp.Labels["PARAMETER"];
            label55.Text = LangImp.Labels["SERIAL_PARAMETER_ID"];
            label56.Text = LangImp.Labels["SERIAL_CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label54.Text = LangImp.Labels["RESPOND_TO_SERIAL_REQUEST"];
            label52.Text = LangImp.Labels["TIME_PARAMETER_ID"];
            label51.Text = LangImp.Labels["DATALOGGER_CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label42.Text = LangImp.Labels["TIMEZONE_PARAMETER_ID"];
            label39.Text = LangImp.Labels["DATETIME_CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label38.Text = LangImp.Labels["DATE_PARAMETER_ID"];
            label37.Text = LangImp.Labels["RESPOND_TO_DATE_TIME_REQUEST"];
            tabPage10.Text = LangImp.Labels["DATALOGGER"];
            groupBox6.Text = LangImp.Labels["PN_INFO"];
            label46.Text = LangImp.Labels["CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label47.Text = LangImp.Labels["ACTIVE"];
            groupBox5.Text = LangImp.Labels["STATUS"];
            label45.Text = LangImp.Labels["CAN_ID"] + "[" + LangImp.Labels["HEX"] + "]";
            label44.Text = LangImp.Labels["ACTIVE"];
            toUSBToolStripMenuItem.Text = LangImp.Labels["TO_USB"];
            fromUSBToDatabaseToolStripMenuItem.Text = LangImp.Labels["FROM_USB_TO_DATABASE"];
            fromFileToDatabaseToolStripMenuItem.Text = LangImp.Labels["FROM_FILE_TO_DATABASE"];
            fromDatabaseToolStripMenuItem.Text = LangImp.Labels["FROM_DATABASE"];
            fromUSBToolStripMenuItem.Text = LangImp.Labels["FROM_USB"];
            toDatabaseToolStripMenuItem.Text = LangImp.Labels["TO_DATABASE"];
            toUSBToolStripMenuItem1.Text = LangImp.Labels["TO_USB"];
            toUSBToolStripMenuItem2.Text = LangImp.Labels["TO_USB"];
            fromUSBToDatabaseToolStripMenuItem1.Text = LangImp.Labels["FROM_USB_TO_DATABASE"];
            fromFileToDatabaseToolStripMenuItem1.Text = LangImp.Labels["FROM_FILE_TO_DATABASE"];
            groupBox9.Text = LangImp.Labels["ACCELEROMETER"];
            label43.Text = LangImp.Labels["BUS"];
            label53.Text = LangImp.Labels["MESSAGE_ID"];
            groupBox10.Text = LangImp.Labels["TEMPERATURE"];
            label57.Text = LangImp.Labels["BUS"];
            label58.Text = LangImp.Labels["MESSAGE_ID"];
            tbxDLMinLog.Text = LangImp.Labels["0"];
            tbxDLMinStream.Text = LangImp.Labels["0"];
            label59.Text = LangImp.Labels["MIN_STREAM_RATE"];
            label60.Text = LangImp.Labels["MIN_LOG_RATE"];
            label61.Text = LangImp.Labels["MS"];
            label62.Text = LangImp.Labels["MS"];
            tabPage11.Text = LangImp.Labels["WIFI_LOGGING"];
            // Long explanatory notes use their whole sentence as the lookup key.
            label70.Text = LangImp.Labels["THE_SETTINGS_ON_THIS_PAGE_CONTROLS_HOW_THE_DATALOGGER_SAMPLES_AND_LOGS_INFORMATION_ABOUT_THE_WIFI_ACCESS_POINTS_IN_THE_AREA._THIS_FEATURE_DOES_NOT_WORK_IF_WIFI_IS_NOT_CONNECTED_AND_UTILIZED."];
            label69.Text = LangImp.Labels["NOTE:_DECREASING_THE_SCAN_INTERVAL_WILL_NEGATIVELY_EFFECTDATA_THROUGHPUT."];
            cbxWSampleRate.Text = LangImp.Labels["2:00"];
            cbxWSampleEn.Text = LangImp.Labels["NO"];
            label66.Text = LangImp.Labels["WIFI_OVERRIDE_DEFAULT_SCAN_INTERVAL"];
            label65.Text = LangImp.Labels["WIFI_SCAN_INTERVAL"];
            label68.Text = LangImp.Labels["MIN"];
            label67.Text = LangImp.Labels["SEC"];
            cbxWTransRate.Text = LangImp.Labels["10.0"];
            label64.Text = LangImp.Labels["WIFI_LOG_INTERVAL"];
            cbxWTransEn.Text = LangImp.Labels["NO"];
            label63.Text = LangImp.Labels["WIFI_OVERRIDE_DEFAULT_LOG_INTERVAL"];

            // The window title is also taken from the table.
            this.Text = LangImp.Labels["CONFIG_FORM"];

            lblDiagnosticsEnabled.Text = LangImp.Labels["DIAG_ENABLED"];
            lblWifiScanningEnabled.Text = LangImp.Labels["WIFI_SCANNING_ENABLED"];
            lblGenLogBuff.Text = LangImp.Labels["LOG_INTERNAL_BUFFER_LIMIT"];
            lblLogToUSB.Text = LangImp.Labels["LOG_TO_USB"];
        }

        /// <summary>
        /// Copies the CAN definition file at ImportPath to joy.jcm in the config folder of the
        /// selected drive, replacing any file already there. The copy is skipped when ImportPath
        /// already is that target. If the copy or folder creation fails, the error is shown, the
        /// dialog closes and nothing else runs. Afterwards the handler warns when the drive has no
        /// .cfg or .tdf file, so the user knows what still has to be exported.
        /// </summary>
        private void CanExport(object sender, EventArgs e) 
        {
            // Stays empty when no drive is selected. That case is handled by the check after this
            // block.
            string outputdr = "";
            if (USBForm.lvwUSB.SelectedItems.Count > 0)
            {
                outputdr = USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath + "joy.jcm";

                try
                {
                    Directory.CreateDirectory(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath);
                    if (ImportPath != outputdr)
                    {
                        if (File.Exists(outputdr))
                        {
                            File.Delete(outputdr);
                        }
                        File.Copy(ImportPath, outputdr);
                    }
                }
                catch (Exception f)
                {
                    MessageBox.Show(LangImp.Labels["ERROR_OCCURED"] + "\r\n" + f.Message);
                    USBForm.Close();
                    return;
                }

                try
                {
                    DirectoryInfo di = new DirectoryInfo(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                    // ImportPath is parsed and the result is discarded, so a file that does not
                    // read as a CAN definition ends in the error message below. The copy made
                    // above is already on the drive by then.
                    CANDefinitionImporter cdi = new CANDefinitionImporter();
                    cdi.FromCANDefinitionFile(ImportPath);
                    MessageBox.Show(LangImp.Labels["CAN_DEF_COPPIED_TO"] + outputdr);

                    #region Generate checksum file
                    // The checksum is rebuilt after the copy, so it hashes the new joy.jcm.
                    GenerateCheckSumFile(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath);
                    #endregion
                }
                catch (Exception f)
                {
                    MessageBox.Show(LangImp.Labels["ERROR_OCCURED"] + "\r\n" + f.Message);
                }
            }

            // Without a selection there is no drive to inspect, so the dialog just closes.
            if (USBForm.lvwUSB.SelectedItems.Count == 0)
            {
                USBForm.Close();
                return;
            }

            bool Conf = true, Tag = true;

            // The literal "/config/" matches the default DirectoryPath. Only the presence of files
            // is checked, not their names.
            if (Directory.GetFiles(USBForm.lvwUSB.SelectedItems[0].Text + "/config/", "*.cfg").Count() == 0)
            {
                Conf = false;
            }
            if (Directory.GetFiles(USBForm.lvwUSB.SelectedItems[0].Text + "/config/", "*.tdf").Count() == 0)
            {
                Tag = false;
            }

            // At most one message is shown: the combined one when both file kinds are missing,
            // otherwise the one for the missing kind.
            if (!Conf && !Tag)
                MessageBox.Show(LangImp.Labels["NO_CONF_AND_TAG"]);
            else if (!Conf)
                MessageBox.Show(LangImp.Labels["NO_CONF"]);
            else if (!Tag)
                MessageBox.Show(LangImp.Labels["NO_TAG"]);

            USBForm.Close();
        }

        /// <summary>
        /// Copies the tag definition at ImportPath to joy.tdf on the selected drive. It then
        /// rebuilds joy.dlm from the tags read out of ImportPath and rewrites the checksum.
        /// Afterwards it warns when the drive has no .cfg or .jcm file.
        /// </summary>
        private void TagExport(object sender, EventArgs e) 
        {
            string outputdr = "";
            if (USBForm.lvwUSB.SelectedItems.Count > 0)
            {
                outputdr = USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath + "joy.tdf";

                try
                {
                    DirectoryInfo di = new DirectoryInfo(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                }
                catch (Exception f) 
                {
                    MessageBox.Show(LangImp.Labels["ERROR_OCCURED"] + "\r\n" + f.Message);
                }
            }

            USBForm.Close();
            
            try
            {
                if (ImportPath != outputdr)
                {
                    if (File.Exists(outputdr))
                    {
                        File.Delete(outputdr);
                    }
                    File.Copy(ImportPath, outputdr);
                    // An earlier joy.dlm is deleted first, so the export below starts without it.
                    if (File.Exists(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath + "joy.dlm"))
                    {
                        File.Delete(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath + "joy.dlm");
                    }
                    // The tags are read from ImportPath, the same source just copied, so joy.tdf
                    // and joy.dlm describe the same definition.
                    TagDefinitionImporter tdi = new TagDefinitionImporter();
                    com.callevio.joy.tag.TagDefinition tags = tdi.ImportFromFile(ImportPath);
                    CANDefinitionImporter cand = new CANDefinitionImporter();
                    cand.ExportDatalogger(tags, USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath + "joy.dlm");

                    MessageBox.Show(LangImp.Labels["TAG_DEF_COPPIED_TO"] + outputdr);

                    #region Generate checksum file
                    // The checksum is written last so it covers the new joy.tdf and joy.dlm.
                    GenerateCheckSumFile(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath);
                    #endregion
                }
            }
            catch (Exception f)
            {
                MessageBox.Show(f.Message);
            }

            if (USBForm.lvwUSB.SelectedItems.Count == 0)
                return;

            // These checks look for the other two kinds of file, the configuration and CAN
            // definition, that the drive still needs.
            bool Conf = true, Can = true;

            if (Directory.GetFiles(USBForm.lvwUSB.SelectedItems[0].Text + "/config/", "*.cfg").Count() == 0)
            {
                Conf = false;
            }
            if (Directory.GetFiles(USBForm.lvwUSB.SelectedItems[0].Text + "/config/", "*.jcm").Count() == 0)
            {
                Can = false;
            }

            if (!Conf && !Can)
                MessageBox.Show(LangImp.Labels["NO_CONF_AND_CAN"]);
            else if (!Conf)
                MessageBox.Show(LangImp.Labels["NO_CONF"]);
            else if (!Can)
                MessageBox.Show(LangImp.Labels["NO_CAN"]);
        }

        /// <summary>
        /// Path is used as a plain prefix, so it must end with a separator. For example
        /// "E:/config/" gives "E:/config/checksum". The first line is the number of seconds since
        /// 1970-01-01, taken from local time. Then comes one line per file kind, in the order cfg,
        /// tdf, dlm, jcm, xml. Each line is the MD5 hex, two spaces and a fixed name, the layout
        /// md5sum prints. A kind with no file adds no line. With several files of one kind, only
        /// the first one GetFiles returns is hashed, but it is listed under the fixed name whatever
        /// its real name is.
        /// </summary>
        private void GenerateCheckSumFile(string Path)
        {
            string FilePath = Path + "checksum";
            string output = "";

            #region TimeStamp
            // The cast truncates the fractional seconds, so 12.9 seconds past a whole minute is
            // written as 12.
            int timestamp = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            output = timestamp.ToString() + "\n";

            #region Config File
            string[] Filenames = Directory.GetFiles(Path, "*.cfg");
            if (Filenames.Count() != 0)
            {
                output += GenetareMD5(Filenames[0]) + "  joy.cfg\n";
            }

            Filenames = Directory.GetFiles(Path, "*.tdf");
            if (Filenames.Count() != 0)
            {
                output += GenetareMD5(Filenames[0]) + "  joy.tdf\n";
            }

            Filenames = Directory.GetFiles(Path, "*.dlm");
            if (Filenames.Count() != 0)
            {
                output += GenetareMD5(Filenames[0]) + "  joy.dlm\n";
            }

            Filenames = Directory.GetFiles(Path, "*.jcm");
            if (Filenames.Count() != 0)
            {
                output += GenetareMD5(Filenames[0]) + "  joy.jcm\n";
            }

            Filenames = Directory.GetFiles(Path, "*.xml");
            if (Filenames.Count() != 0)
            {
                output += GenetareMD5(Filenames[0]) + "  peers.xml\n";
            }
            #endregion

            if (!File.Exists(FilePath))
            {
                using (File.Create(FilePath))
                {
                    // Empty Content
                }
            }

            // A StreamWriter opened on a path overwrites the file, so the checksum file holds only
            // the lines built in this call.
            using (StreamWriter outfile = new StreamWriter(FilePath))
            {
                outfile.Write(output);
            }
            #endregion

        }

        /// <summary>
        /// Hashes the whole file and returns the 16-byte digest as 32 lower-case hex characters.
        /// For example, BitConverter turns the bytes AB 01 into "AB-01", and the replace and
        /// lower-case steps make that "ab01". A missing or locked file throws to the caller.
        /// </summary>
        private string GenetareMD5(string filename)
        {
            string result = "";
            using (MD5 md5 = MD5.Create())
            {
                using (FileStream stream = File.OpenRead(filename))
                {
                    result = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
                }
            }


            return result;
        }

        /// <summary>
        /// Writes the form's configuration as joy.cfg to the selected drive, then rewrites the
        /// checksum. Afterwards it warns when the drive has no CAN or tag definition file. The
        /// dialog is closed on every path through the handler.
        /// </summary>
        private void usbexport(Object sender, EventArgs e)
        {

            // Uses && between the checks, so the export is refused only when model, serial number
            // and type are all blank. One filled field is enough to continue.
            if (tbxMModel.Text.Trim() == "" && tbxMSNum.Text.Trim() == "" && cbxMType.Text.Trim() == "")
                MessageBox.Show(LangImp.Labels["ENTER_MACHINE_DATA"]);
            else
            {
                if (USBForm.lvwUSB.SelectedItems.Count > 0)
                {

                    string output;
                    output = getdata();
                    string outputdr;
                    // Written as DirectoryPath + Filename on the chosen drive, e.g. "E:" +
                    // "/config/" + "joy.cfg".
                    outputdr = USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath + Filename;
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath);
                        if (!di.Exists)
                        {
                            di.Create();
                        }

                        // An empty file is created first if none exists. The StreamWriter below
                        // then overwrites the file's whole content.
                        if (!File.Exists(outputdr))
                        {
                            using (File.Create(outputdr))
                            {
                                // Empty Content
                            }
                        }

                        // For example, the list ["a", "", "b"] adds "\r\nNTP_Alt=a\r\nNTP_Alt=b"
                        // after the getdata text. Empty entries add nothing.
                        if (AltNtpServers != null && AltNtpServers.Count > 0)
                        {
                            foreach (string s in AltNtpServers)
                            {
                                if (!string.IsNullOrEmpty(s))
                                    output = output + "\r\n" + "NTP_Alt" + "=" + s;
                            }
                        }

                        using (StreamWriter outfile = new StreamWriter(outputdr))
                        {
                            outfile.Write(output);
                            MessageBox.Show(LangImp.Labels["EXPORTED_TO"] + "\r\n " + outputdr);
                        }
                        #region Generate checksum file
                        // This runs only after the write succeeded, because any exception above
                        // jumps to the catch and skips it.
                        GenerateCheckSumFile(USBForm.lvwUSB.SelectedItems[0].Text + DirectoryPath);
                        #endregion
                    }
                    catch (Exception f)
                    {
                        MessageBox.Show(LangImp.Labels["ERROR_OCCURED"] + "\r\n" + f.Message);
                    }
                }

                // Closes the dialog and returns when no drive was picked, so the file checks below
                // always have a drive to read from.
                if (USBForm.lvwUSB.SelectedItems.Count == 0)
                {
                    USBForm.Close();
                    return;
                }

                bool Can = true, Tag = true;

                // These checks look for CAN and tag definition files, the two kinds this export
                // does not write.
                if (Directory.GetFiles(USBForm.lvwUSB.SelectedItems[0].Text + "/config/", "*.jcm").Count() == 0)
                {
                    Can = false;
                }
                if (Directory.GetFiles(USBForm.lvwUSB.SelectedItems[0].Text + "/config/", "*.tdf").Count() == 0)
                {
                    Tag = false;
                }

                if (!Can && !Tag)
                    MessageBox.Show(LangImp.Labels["NO_CAN_AND_TAG"]);
                else if (!Can)
                    MessageBox.Show(LangImp.Labels["NO_CAN"]);
                else if (!Tag)
                    MessageBox.Show(LangImp.Labels["NO_TAG"]);
            }
            USBForm.Close();
        }

        /// <summary>
        /// A new dialog is made on every click, so usbexport is subscribed only once per dialog.
        /// USBForm holds the dialog so the handler can read its drive list while the modal dialog
        /// is still open.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            USBForm = new USB(LangImp.Labels["EXPORT"]);
            USBForm.button1.Click += new System.EventHandler(usbexport);
            USBForm.ShowDialog();
        }

        /// <summary>
        /// Returns whatever IPAddress.TryParse accepts. That includes IPv6 text and short IPv4
        /// forms such as "10.1", which is read as 10.0.0.1.
        /// </summary>
        public bool IsAddressValid(String addrString)
        {
            IPAddress address;
            return IPAddress.TryParse(addrString, out address);
        }

        public bool IsPassValid(String KeyString)
        {
            return false;
        }

        /// <summary>
        /// Fields are cleared first so settings absent from the file end up blank and not left from
        /// the last load. A read error is written to the console and passed on to the caller.
        /// </summary>
        private void readsettings(string drive)
        {
            cleardata();

            try
            {
                // Reads the same drive + DirectoryPath + Filename path that usbexport writes.
                string text = File.ReadAllText(drive + DirectoryPath + Filename);
                setdata(text);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Copies each .txt log from the drive into a folder tree under LogDestPath built from
        /// parts of the file name. Files already at the destination are not copied again. An error
        /// is written to the console and passed on to the caller, as readsettings does.
        /// </summary>
        private void readLog(string drive)
        {
            try
            {
                // Only .txt files directly in the log folder are read, not files in subfolders.
                string[] Files = Directory.GetFiles(drive + LogSrcPath, "*.txt");
                foreach (string Filepath in Files)
                {
                    string LogDir = "";
                    // The full path is split on backslashes, and the last part is taken as the
                    // file name.
                    string[] SubPath = Filepath.Split('\\');
                    string Filename = SubPath[SubPath.Count() - 1];
                    SubPath = Filename.Split('_');
                    // Folder levels come from name characters 0-1, 2-7, 9-12, 13-14 and 15-16, so
                    // a name shorter than 17 characters throws. That exception stops the remaining
                    // files and is passed on to the caller.
                    LogDir = @"\" + Filename.Substring(0, 2) + @"\" + Filename.Substring(2, 6) + @"\" + Filename.Substring(9, 4) +
                        @"\" + Filename.Substring(13, 2) + @"\" + Filename.Substring(15, 2) + @"\";

                    Console.WriteLine(Filename);

                    string src = Filepath;
                    // For example, the name "AB123456_CCCCDDEE.txt" gives the folders
                    // \AB\123456\CCCC\DD\EE\, and the file is copied into that folder under its
                    // own name.
                    string dst = LogDestPath + LogDir + Filename;

                    DirectoryInfo di = new DirectoryInfo(LogDestPath + LogDir);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                    // Logs already at the destination are left alone, so running this again copies
                    // only new files. Their folder is still created if missing.
                    if (!File.Exists(dst))
                    {
                        File.Copy(src, dst);
                        Console.WriteLine("file copied:" + LogDir);
                    }
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
                throw;
            }
        }

        /// <summary>
        /// Settings are read only when exactly one drive is selected. readsettings passes its read
        /// errors on, so they show the failure message here.
        /// </summary>
        private void usbimport(Object sender, EventArgs e)
        {
            try
            {
                // With no drive, or more than one, selected, nothing is read and the success
                // message is still shown.
                if (USBForm.lvwUSB.SelectedItems.Count == 1)
                    readsettings(USBForm.lvwUSB.SelectedItems[0].Text);

                USBForm.Close();
                MessageBox.Show(LangImp.Labels["SUCCESSFULLY_IMPORT"]);
            }
            catch (Exception e1)
            {
                USBForm.Close();
                MessageBox.Show(LangImp.Labels["FILE_NOT_IMPORTED"]);
            }
        }

        /// <summary>
        /// Follows the same pattern as btnExport_Click, with usbimport as the button's handler.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            USBForm = new USB(LangImp.Labels["IMPORT"]);
            USBForm.button1.Click += new System.EventHandler(usbimport);
            USBForm.ShowDialog();
        }
        /// <summary>
        /// Empties every field.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            cleardata();
        }

        /// <summary>
        /// Reloads the default values into the fields.
        /// </summary>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            defaultdatafile();
        }

        /// <summary>
        /// Each line is split on '=', and only the keys Port, Host, LogPath and FileType are used.
        /// Other keys are ignored, and when a key appears more than once the last value wins. The
        /// value is only the text between the first and second '=', so "Host=a=b" sets Host to "a".
        /// A listed key with no '=' after it has no second part, and reading it throws.
        /// </summary>
        private void readconfig(string filename)
        {
            List<string> outconf = new List<string>();
            StreamReader sr = new StreamReader(filename);
            String line = String.Empty;

            while ((line = sr.ReadLine()) != null)
            {
                string[] conf = line.Split('=');
                switch (conf[0])
                {
                    case "Port":
                        Port = conf[1];
                        break;
                    case "Host":
                        Host = conf[1];
                        break;
                    case "LogPath":
                        LogSrcPath = conf[1];
                        break;
                    case "FileType":
                        File_Type = conf[1];
                        break;
                    default:
                        break;
                }
            }

            sr.Close();
        }

        private void btnDBE_Click(object sender, EventArgs e)
        {
            // Uses the same rule as usbexport: the export is refused only when all three machine
            // fields are blank.
            if (tbxMModel.Text.Trim() == "" && tbxMSNum.Text.Trim() == "" && cbxMType.Text.Trim() == "")
            {
                MessageBox.Show(LangImp.Labels["ENTER_MACHINE_DATA"]);
                return;
            }

            string output = getdata();

            try
            {
                // The configuration text from getdata goes to the database through the shared
                // client's SetConfig. Any failure there is shown with its message.
                wcfclient = WCF.DataloggerClient.Instance;
                wcfclient.SetConfig(output);
                MessageBox.Show(LangImp.Labels["EXPORTED_TO_DATABASE"]);
            }
            catch (Exception f)
            {
                MessageBox.Show(LangImp.Labels["ERROR_OCCURED"] + "\r\n" + f.Message);
            }
        }

        /// <summary>
        /// The form is cleared before the dialog opens, so closing it without fetching leaves the
        /// fields empty. getimportdata is wired to the dialog's btnGet and fills the fields when it
        /// is pressed.
        /// </summary>
        private void btnDBI_Click(object Sender, EventArgs e)
        {
            cleardata();
            try
            {
                sync = new MachineConfigs(true);
                sync.btnGet.Click += new System.EventHandler(getimportdata);
                sync.ShowDialog();
            }
            catch (Exception f)
            {
                Console.WriteLine(f.Message);
            }
        }

        /// <summary>
        /// Takes the text from the dialog before closing it, then loads that text into the fields.
        /// A setdata failure is only written to the console, and in that case no success message
        /// appears.
        /// </summary>
        private void getimportdata(Object sender, EventArgs e)
        {
            Importdata = sync.Importdata;
            sync.Close();

            try
            {
                setdata(Importdata);
                MessageBox.Show(LangImp.Labels["SUCCESSFULLY_IMPORT"]);
            }
            catch (Exception f)
            {
                Console.WriteLine(f.Message);
            }
        }

        /// <summary>
        /// Does the same as the Clear button.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cleardata();
        }

        /// <summary>
        /// Does the same as the Default button.
        /// </summary>
        private void defaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            defaultdatafile();
        }

        private void importFromDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void exportToDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void importFromUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void exportToUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// WPA and WPA2 show the encryption-type selector. The EAP fields (port, server IP, timeout
        /// and their labels) are shown only if the selector already reads "EAP" at that moment.
        /// Picking WPA while the selector reads something else leaves the EAP fields as they were.
        /// Any other security type hides all of these fields.
        /// </summary>
        private void cbxWType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxWType.Text == "WPA" || cbxWType.Text == "WPA2")
            {
                cbxWPA.Visible = true;
                label17.Visible = true;
                if (cbxWPA.Text.Trim() == "EAP")
                {
                    txbPort.Visible = true;
                    tbxWServerIP.Visible = true;
                    tbxTimeout.Visible = true;
                    cbxWPA.Visible = true;
                    label15.Visible = true;
                    label18.Visible = true;
                    label19.Visible = true;
                }
            }
            else
            {
                cbxWPA.Visible = false;
                label17.Visible = false;
                txbPort.Visible = false;
                tbxWServerIP.Visible = false;
                tbxTimeout.Visible = false;
                label15.Visible = false;
                label18.Visible = false;
                label19.Visible = false;
            }
        }

        /// <summary>
        /// A change of encryption type is handled by WPAselect.
        /// </summary>
        private void cbxWPA_SelectedIndexChanged(object sender, EventArgs e)
        {
            WPAselect();
        }
    }
}
