/*
 * Shows a connection dialog, checks the Data Logger service, and then starts the main
 * configuration form. The runner constructor does all the work. It reads host, port and
 * language-file settings from a per-user config file and loads the label texts. It then shows the
 * Settings dialog in a loop until the service answers, the user picks Continue, or the user closes
 * the dialog. The dialog's button handlers only set the shared Save, Cont and bclose flags. The
 * loop reads those flags after ShowDialog returns to decide whether to retry, run Form1, or exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WCF;
using System.IO;

namespace DataLogConf
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The whole application runs inside this constructor, so Main returns only after the
            // Form1 message loop ends or the user leaves the connection dialog.
            new runner();
        }
    }

    /// <summary>
    /// Holds the connection settings and the dialog state for one start-up run, and gets the
    /// server's NTP list before the main form opens.
    /// </summary>
    public class runner
    {
        bool keeploggedin = false;
        /// <summary>
        /// Replaced with a new dialog on every pass of the connection loop. The save and cont
        /// handlers read its text boxes and close it.
        /// </summary>
        CANmapping.Settings frmChild;

        /// <summary>
        /// Created again after each Save, using the host, port and credentials typed on that pass.
        /// </summary>
        DataloggerClient wcfclient;
        /// <summary>
        /// Save, Cont and bclose are static because the static close handler reads them, and close
        /// cannot reach instance fields.
        /// </summary>
        static bool Cont = false;
        static bool Save = false;
        static bool bclose = false;
        bool serverup = false;

        /// <summary>
        /// Defaults used when the config file is missing or has no matching key. They prefill the
        /// dialog's host and port boxes.
        /// </summary>
        string Port = "18000";
        string Host = "localhost";
        string Username = "";
        string Password = "";
        string Langfile = "";
        
        /// <summary>
        /// Fixed path under the user's roaming application-data folder. It is computed once, when
        /// the class is first used.
        /// </summary>
        static string confpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JOY", "Datalogger", "ConfigTool.config");
        private LangLib.LangImporter LangImp = LangLib.LangImporter.Instance;

        public runner()
        {
            // Settings from the config file override the defaults above; a missing file keeps the
            // defaults.
            readconfig(confpath);

            // Built-in text for each label key, passed to the importer together with the language
            // file named in the config. Keys must be unique, because Dictionary.Add throws on a
            // duplicate.
            Dictionary<String, String> LangDefs = new Dictionary<String, String>();

            LangDefs.Add("IMPORT_DB", "From DB");
            LangDefs.Add("EXPORT_DB", "To DB");
            LangDefs.Add("IMPORT_USB", "From USB");
            LangDefs.Add("255.255.0.0", "255.255.0.0");
            LangDefs.Add("203.0.113.91", "203.0.113.91");
            LangDefs.Add("MENUSTRIP1", "Menu strip");
            LangDefs.Add("TEST", "Test");
            LangDefs.Add("JM", "JM");
            LangDefs.Add("IXRINIX", "Contoso Mining");
            LangDefs.Add("203.0.113.90", "203.0.113.90");
            LangDefs.Add("HEX", "Hex");
            LangDefs.Add("ACCELEROMETER", "Accelerometer");
            LangDefs.Add("BUS", "Bus");
            LangDefs.Add("MESSAGE_ID", "Message ID");
            LangDefs.Add("TEMPERATURE", "Temperature");
            LangDefs.Add("0", "0");
            LangDefs.Add("MIN_STREAM_RATE", "Min Stream Rate");
            LangDefs.Add("MIN_LOG_RATE", "Min Log Rate");
            LangDefs.Add("MS", "ms");
            LangDefs.Add("WIFI_LOGGING", "WiFi Logging");
            LangDefs.Add("THE_SETTINGS_ON_THIS_PAGE_CONTROLS_HOW_THE_DATALOGGER_SAMPLES_AND_LOGS_INFORMATION_ABOUT_THE_WIFI_ACCESS_POINTS_IN_THE_AREA._THIS_FEATURE_DOES_NOT_WORK_IF_WIFI_IS_NOT_CONNECTED_AND_UTILIZED.", "The settings on this page controls how the datalogger\r\nsamples and logs information about the WiFi access\npoints in the area. This feature does NOT work if WiFi\nis NOT connected and utilized.");
            LangDefs.Add("NOTE:_DECREASING_THE_SCAN_INTERVAL_WILL_NEGATIVELY_EFFECTDATA_THROUGHPUT.", "NOTE: Decreasing the scan interval will negatively\neffect data throughput.");
            LangDefs.Add("2:00", "2:00");
            LangDefs.Add("NO", "No");
            LangDefs.Add("WIFI_OVERRIDE_DEFAULT_SCAN_INTERVAL", "WiFi override default scan interval");
            LangDefs.Add("WIFI_SCAN_INTERVAL", "WiFi scan interval");
            LangDefs.Add("MIN", "Min");
            LangDefs.Add("SEC", "Sec");
            LangDefs.Add("10.0", "10.0");
            LangDefs.Add("WIFI_LOG_INTERVAL", "WiFi log interval");
            LangDefs.Add("WIFI_OVERRIDE_DEFAULT_LOG_INTERVAL", "WiFi override default log interval");
            LangDefs.Add("LOGGING_TO_USB", "Logging to USB");
            LangDefs.Add("ABOUT", "About");
            LangDefs.Add("ABOUT_GENERAL", "This application is used to generate config files for the machines. The configuration of a machine can be Exported and Imported from and to a USB device, or the Data Logger Service, which stores it on the Database.");
            LangDefs.Add("ACTIVE", "Active");
            LangDefs.Add("ALLOW_NETWORK_ADJUST_OF_PARAMETERS", "Allow Network Adjust of Parameters");
            LangDefs.Add("CAN_DEF_COPPIED_TO", "CAN Definition Copied to");
            LangDefs.Add("CAN_ID", "CAN ID");
            LangDefs.Add("CAN", "CAN");
            LangDefs.Add("CAN1_SPEED", "CAN1 Speed");
            LangDefs.Add("CAN2_SPEED", "CAN2 Speed");
            LangDefs.Add("CANEXPORT", "CanExport");
            LangDefs.Add("CLEAR", "Clear");
            LangDefs.Add("CLOSE", "Close");
            LangDefs.Add("CONFIG_FORM", "Config Form ");
            LangDefs.Add("DATALOGGER_CAN_ID", "DataLogger CAN ID");
            LangDefs.Add("DATALOGGER", "DataLogger");
            LangDefs.Add("DATE_PARAMETER_ID", "Date Parameter ID");
            LangDefs.Add("DATE_TIME", "Date Time");
            LangDefs.Add("DATETIME_CAN_ID", "DateTime CAN ID");
            LangDefs.Add("DEFAULT", "Default");
            LangDefs.Add("DETAILS", "Details");
            LangDefs.Add("DID_NOT_EXPORT_TO_DATABASE", "Did not Export to database.");
            LangDefs.Add("DNS_SERVER", "DNS Server");
            LangDefs.Add("DRIVE", "Drive");
            LangDefs.Add("DUPLEX", "Duplex");
            LangDefs.Add("ENCRYPTION_TYPE", "Encryption Type");
            LangDefs.Add("ENTER_MACHINE_DATA", "Enter Machine Data.");
            LangDefs.Add("ERROR_OCCURED", "Error Occurred");
            LangDefs.Add("ESSID", "Essid");
            LangDefs.Add("ETHERNET", "Ethernet");
            LangDefs.Add("EXIT", "Exit");
            LangDefs.Add("EXPORT_CANDEF", "Export CanDef");
            LangDefs.Add("EXPORT_CONFIG", "Export Config");
            LangDefs.Add("EXPORT_FAILED", "Export Failed.");
            LangDefs.Add("EXPORT_TAGDEF", "Export TagDef");
            LangDefs.Add("EXPORT_USB", "Export USB");
            LangDefs.Add("EXPORT", "Export");
            LangDefs.Add("EXPORTED_TO_DATABASE", "Exported to Database");
            LangDefs.Add("EXPORTED_TO", "Exported to");
            LangDefs.Add("FILE_NOT_IMPORTED", "File not imported.");
            LangDefs.Add("FILE", "File");
            LangDefs.Add("FROM_DATABASE", "From Database");
            LangDefs.Add("FROM_FILE_TO_DATABASE", "From File to Database");
            LangDefs.Add("FROM_USB_TO_DATABASE", "From USB to Database");
            LangDefs.Add("FROM_USB", "From USB");
            LangDefs.Add("FTP_DNS_SERVER", "FTP DNS Server");
            LangDefs.Add("FTP_IP_ADDRESS", "FTP IP Address");
            LangDefs.Add("FTP_MODE", "FTP Mode");
            LangDefs.Add("FTP_PASSWORD", "FTP Password");
            LangDefs.Add("FTP_PORT", "FTP Port");
            LangDefs.Add("FTP_USERNAME", "FTP Username");
            LangDefs.Add("FTP", "FTP");
            LangDefs.Add("GENERAL", "General");
            LangDefs.Add("HOST", "Host");
            LangDefs.Add("IMPORT_CONFIG", "Import Config");
            LangDefs.Add("IMPORT", "Import");
            LangDefs.Add("IP_ADDRESS", "IP Address");
            LangDefs.Add("IP_GATEWAY", "IP Gateway");
            LangDefs.Add("IP_SUBNET_MASK", "IP Subnet mask");
            LangDefs.Add("JOY_CONFIG_TOOL_VERSION", "Contoso Config Tool Version");
            LangDefs.Add("KBPS", "Kbps");
            LangDefs.Add("KEEP_ME_LOGGED_IN", "Keep me logged in");
            LangDefs.Add("LINK_MONITOR_PORT", "Port");
            LangDefs.Add("LINK_MONITOR", "Monitor/Diagnostics");
            LangDefs.Add("LOGIN", "Login");
            LangDefs.Add("LOGOUT", "Logout");
            LangDefs.Add("MACHINE", "Machine");
            LangDefs.Add("MINIMUM_CONNECTION_SPEED", "Minimum Connection Speed");
            LangDefs.Add("MODE", "Mode");
            LangDefs.Add("MODEL", "Model");
            LangDefs.Add("NAME", "Name");
            LangDefs.Add("NEW", "New");
            LangDefs.Add("NO_CAN_AND_TAG", "No CAN and TAG definitions were found.");
            LangDefs.Add("NO_CAN", "No CAN definition was found.");
            LangDefs.Add("NO_CONF_AND_CAN", "No Config and CAN definition were found.");
            LangDefs.Add("NO_CONF_AND_TAG", "No Config and TAG definition were found.");
            LangDefs.Add("NO_CONF", "No Config file was found.");
            LangDefs.Add("NO_TAG", "No TAG definition was found.");
            LangDefs.Add("NTP_DNS_SERVER", "NTP DNS Server");
            LangDefs.Add("NTP_IP_ADDRESS", "NTP IP Address");
            LangDefs.Add("NTP", "NTP");
            LangDefs.Add("PARAMETER", "Parameter");
            LangDefs.Add("PASSWORD", "Password");
            LangDefs.Add("PN_INFO", "PN Info");
            LangDefs.Add("PORT", "Port");
            LangDefs.Add("RESPOND_TO_DATE_TIME_REQUEST", "Respond to Date-Time request");
            LangDefs.Add("RESPOND_TO_SERIAL_REQUEST", "Respond to serial");
            LangDefs.Add("RTC_LOCAL", "RTC Local");
            LangDefs.Add("RTC_UTC", "RTC UTC");
            LangDefs.Add("RX", "RX");
            LangDefs.Add("SECURITY_TYPE", "Security Type");
            LangDefs.Add("SELECT_A_MACHINE", "Select a machine");
            LangDefs.Add("SELECT", "Select");
            LangDefs.Add("SERIAL_CAN_ID", "Serial CAN ID");
            LangDefs.Add("SERIAL_NUMBER", "Serial Number");
            LangDefs.Add("SERIAL_PARAMETER_ID", "Serial Parameter ID");
            LangDefs.Add("SERIAL", "Serial");
            LangDefs.Add("SERVER_IP", "Server IP");
            LangDefs.Add("SERVER", "Server");
            LangDefs.Add("SETTINGS", "Settings");
            LangDefs.Add("STAND_ALONE", "Stand Alone");
            LangDefs.Add("STATUS", "Status");
            LangDefs.Add("SUCCESSFULLY_IMPORT", "Successfully imported configuration.");
            LangDefs.Add("TAG_DEF_COPPIED_TO", "Tag Definition Copied to");
            LangDefs.Add("TAGEXPORT", "TagExport");
            LangDefs.Add("TIME_PARAMETER_ID", "Time Parameter ID");
            LangDefs.Add("TIMEOUT", "Time-out");
            LangDefs.Add("TIMEZONE_PARAMETER_ID", "Time-zone Parameter ID");
            LangDefs.Add("TIMEZONE", "Time-zone");
            LangDefs.Add("TO_DATABASE", "To Database");
            LangDefs.Add("TO_USB", "To USB");
            LangDefs.Add("TX", "TX");
            LangDefs.Add("TYPE", "Type");
            LangDefs.Add("USB", "USB");
            LangDefs.Add("USER_NO_PERMISION", "The user does not have the permission to use the Config tool with access to the Data Logger Service.");
            LangDefs.Add("USERNAME", "Username");
            LangDefs.Add("VERSION", "1.4.2");
            LangDefs.Add("WEBSITE", "http://www.contoso.example/");
            LangDefs.Add("WIRELESS_KEY", "Wireless Key");
            LangDefs.Add("WIRELESS", "Wireless");
            LangDefs.Add("LANGUAGE", "Language");
            LangDefs.Add("WIFI_SCANNING_ENABLED", "WiFi scanning enabled");
            LangDefs.Add("DIAG_ENABLED", "Diagnostics enabled");
            LangDefs.Add("LOG_INTERNAL_BUFFER_LIMIT", "Internal log buffer");
            LangDefs.Add("LOG_TO_USB", "Log to USB");

            LangImp.Import(Langfile, LangDefs);
            LangImp.Import("", LangDefs);

            // Resets the state before the loop, so that only the dialog handlers and the server
            // check can change it.
            serverup = false;
            bclose = false;
            Save = true;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Each pass ends in one of three ways: the server check sets serverup and the loop
            // ends; Continue sets serverup with Save false and the loop breaks; a close without
            // Save or Continue sets bclose and the loop breaks. A failed check or a role above 3
            // repeats the dialog.
            while (!serverup)
            {
                // Cleared on every pass so that a Save from an earlier pass cannot carry over.
                // Only the save handler sets it again before ShowDialog returns.
                Save = false;
                // A fresh form each pass means the handlers below are attached once per form and
                // do not pile up.
                frmChild = new CANmapping.Settings();
                frmChild.tbxHost.Text = Host;
                frmChild.tbxPort.Text = Port;
                frmChild.btnSave.Click += new EventHandler(save);
                frmChild.btnclose.Click += new EventHandler(close);
                frmChild.btnContinue.Click += new EventHandler(cont);
                // Closing by the title bar also goes through close. Because of its flag test, a
                // close that follows Save or Continue does not set bclose.
                frmChild.FormClosing += new FormClosingEventHandler(close);
                // Blocks until the dialog closes. The button handlers run during this call and set
                // the flags read just below.
                frmChild.ShowDialog();
                // False after Continue, after a plain close, or after any other way of closing the
                // dialog without Save. In every such case no server check is made.
                if (Save == false)
                {
                    break;
                }
                // With the defaults this connects to "localhost:18000".
                wcfclient = new DataloggerClient(Host + ":" + Port, Username, Password);

                try
                {
                    // Fails with an exception if the check takes longer than 30 seconds or the
                    // service call throws. Either way the catch below reports it and the loop runs
                    // again.
                    DoWork("server up");
                    var role = wcfclient.getUserRole();
                    // A role above 3 sets serverup back to false, so the loop runs again and the
                    // user must enter other credentials.
                    if (role > 3)
                    {
                        MessageBox.Show(LangImp.Labels["USER_NO_PERMISION"]);
                        serverup = false;
                    }
                }
                catch (Exception ex)
                {
                    // Includes the inner exception's message when there is one, because service
                    // faults often carry the useful detail there.
                    if (ex.InnerException != null)
                        MessageBox.Show("Server error occured. \r\n" + ex.Message + "\r\nInner message: " + ex.InnerException.Message);
                    else
                        MessageBox.Show("Server error occured. \r\n" + ex.Message);
                }

            }
            // Skipped only when the user closed the dialog without Save or Continue, so the
            // application then exits without the main form.
            if (!bclose)
            {
                // Save is still true here only when the loop ended after a successful server
                // check. After Continue it is false, so Form1 gets 0 instead of 1.
                if (Save)
                {
                    Application.Run(new Form1(1) { AltNtpServers = AltNtpServers });
                }
                else
                {
                    Application.Run(new Form1(0) { AltNtpServers = AltNtpServers });
                }
            }
            
        }

        /// <summary>
        /// Stays null unless DoWorkHandler reached getNTP. After Continue, Form1 therefore receives
        /// null.
        /// </summary>
        private List<String> AltNtpServers;

        // A function that includes a timeout, in case the server hangs or network goes down.
        // usage of a delegate BeginInvoke and EndInvoke seemed like the easiest way to do this.
        public object DoWork(string arg)
        {
            // BeginInvoke runs DoWorkHandler on a thread-pool thread, so the caller can stop
            // waiting without the call having finished.
            WorkDelegate workDel = new WorkDelegate(DoWorkHandler);
            IAsyncResult ar = workDel.BeginInvoke(arg, null, null);

            // wait for the delegate to complete
            if (!ar.IsCompleted)
            {
                // Wait up to 30 seconds
                ar.AsyncWaitHandle.WaitOne(30000, false);
                //if ar is not completed, throw timeout
                if (!ar.IsCompleted)
                {
 
                    // The delegate call itself is not stopped. It may still finish later and
                    // assign serverup and AltNtpServers.
                    throw new ApplicationException("Timeout");
                }
            }

            // Returns the boxed result of ServerUp. EndInvoke also rethrows any exception raised
            // inside DoWorkHandler, which the connection loop then catches.
            return workDel.EndInvoke(ar);
        }

        private delegate object WorkDelegate(string arg);

        /// <summary>
        /// Runs on the worker thread. It writes the runner fields directly instead of passing
        /// values back through the return value alone.
        /// </summary>
        private object DoWorkHandler(string arg)
        {
            // Assigned before getNTP is called, so if getNTP throws, serverup may already be true.
            // The loop then ends after the error message.
            serverup = wcfclient.ServerUp();

            if (serverup)
            {
                AltNtpServers = wcfclient.getNTP();
            }

            return serverup;
        }

        /// <summary>
        /// Copies the dialog fields into the runner and closes the dialog. The constructor then
        /// builds a new client from these values and tests it.
        /// </summary>
        private void save(object sender, EventArgs e)
        {
            // Set before Close so that the close handler, which also runs on FormClosing, sees
            // Save and does not mark the run as cancelled.
            Save = true;
            Port = frmChild.tbxPort.Text;
            Host = frmChild.tbxHost.Text;
            Username = frmChild.tbxUsername.Text;
            Password = frmChild.tbxPassword.Text;
            this.keeploggedin = frmChild.cbxStayLogin.Checked;
            frmChild.FormClosed -= new FormClosedEventHandler(close);
            frmChild.Close();
        }

        /// <summary>
        /// Handles both the Close button and FormClosing. It marks a cancel only when neither Save
        /// nor Continue happened first.
        /// </summary>
        private static void close(object sender, EventArgs e)
        {
            if (Save == false && Cont == false)
            {
                bclose = true;
            }
        }

        /// <summary>
        /// Goes on without a server. It sets serverup so that the loop cannot repeat, and Save
        /// false so that Form1 gets 0.
        /// </summary>
        private void cont(object sender, EventArgs e)
        {
            // Set before Close so the FormClosing call to close does not set bclose.
            Cont = true;
            Save = false;
            serverup = true;
            frmChild.Close();

        }


        /// <summary>
        /// Reads lines in key=value form. Only the keys Port, Host and Languagefile are used,
        /// matched exactly and case-sensitively, with no trimming. A later line overrides an
        /// earlier one with the same key.
        /// </summary>
        private void readconfig(string filename)
        {
            List<string> ip = new List<string>();
            // A missing file leaves the field defaults untouched.
            if (!File.Exists(filename))
                return;
            StreamReader sr = new StreamReader(filename);
            string read = string.Empty;
            // For example, the line "Port=18001" sets Port to "18001". A blank line or an unknown
            // key matches no case and is skipped.
            while ((read = sr.ReadLine()) != null)
            {
                // The value is all the text after the first '='. A known key with no '=' makes
                // temp[1] throw.
                string[] temp = read.Split(new char[] { '=' }, 2);
                switch (temp[0])
                {
                    case "Port":
                        Port = temp[1];
                        break;
                    case "Host":
                        Host = temp[1];
                        break;
                    case "Languagefile":
                        Langfile = temp[1];
                        break;
                }


            }
            // Not reached if an exception is thrown inside the loop, so the reader is then left
            // open.
            sr.Close();
        }


    }


}
