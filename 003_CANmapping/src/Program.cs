/*
 * Starts the desktop viewer by loading host, port and language file from a key=value config file
 * and registering default UI strings. It then loops until a data server answers or the user gives
 * up. Each pass takes credentials either from a serialized user file, whose password is
 * DPAPI-encrypted for the current Windows user, or from a modal Settings dialog whose Save and
 * close handlers set the shared static flags Save and bclose. A server check runs on a delegate
 * thread with a 30-second limit. On success Form1 runs; on a negative answer Settings is shown
 * again; on an exception the user file is deleted so the next pass asks for fresh credentials.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Text;
using System.Security.Cryptography;

namespace CANmapping
{
    /// <summary>
    /// Main only builds a runner, because all startup work, dialogs and the main form run inside
    /// runner's constructor; Main returns once that constructor finishes.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            runner appRunner = new runner();
        }
    }
    /// <summary>
    /// Holds the startup state that the constructor loop shares with the Settings button and close
    /// handlers.
    /// </summary>
    public class runner
    {
        /// <summary>
        /// The current Settings dialog; save reads its text boxes, so it must be the instance whose
        /// button raised the event.
        /// </summary>
        private Settings frmChild;
        private LangLib.LangImporter Lang = LangLib.LangImporter.Instance;
        /// <summary>
        /// Set by save or when a stored user file is found; close reads it to tell a close after
        /// saving apart from a cancel, and the loop continues only while it is true.
        /// </summary>
        private static bool Save = false;
        /// <summary>
        /// Set by close when the dialog ends without saving; it makes the constructor return, which
        /// ends the application.
        /// </summary>
        private static bool bclose = false;
        /// <summary>
        /// Cleared by any failure in the current pass so that Form1 is not started in that pass.
        /// </summary>
        private static bool errorfree = true;
        internal static string confpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ACME", "Datalogger", "LogViewer.config");
        internal static string userfile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ACME", "Datalogger", "LMuserdata.dat");
        private bool keeploggedin = false;
        /// <summary>
        /// Defaults used when the config file lacks these keys; readconfig or save overwrite them.
        /// </summary>
        private string Port = "16000";
        private string Host = "10.15.1.141";
        private string Username = "";
        private string Password = "";
        private string Langfile = "";
        public runner()
        {
            // The config is read first so that Langfile is known when Lang.Import runs and Host
            // and Port can prefill the dialog.
            if (File.Exists(confpath))
                readconfig(confpath);
            // Default English texts for each key, passed together with Langfile to Lang.Import;
            // Dictionary.Add throws on a repeated key, so every key here must be unique.
            Dictionary<string, string> langAry = new Dictionary<string, string>();
            langAry.Add("ABOUT","About"); 
            langAry.Add("ABOUT_GENERAL", "This application is used to view the logged CAN data from the machines.");
            langAry.Add("ABOUT_LINK", "The link monitor displays the current status of the machines.");
            langAry.Add("ABOUT_USB", "The USB Sync, syncs log files, that has been stored on an USB device.");
            langAry.Add("ABOUT_USERS", "Users Can be added and deleted using the Users File strip menu.");
            langAry.Add("ABOUT_VIEWER", "The user must import a CAN definition file, choose the machine, the date, and log files to view.");
            langAry.Add("ACTIVE","Active");
            langAry.Add("ADD_EDIT","Add/Edit");
            langAry.Add("ADD","Add");
            langAry.Add("ADDING_USER_SUCCESSFUL","Adding user successful");
            langAry.Add("ADDING_USER_UNSUCCESSFUL","Adding user unsuccessful");
            langAry.Add("ALL","All");
            langAry.Add("BACK","Back");
            langAry.Add("CAN_DEF","CAN Definition");
            langAry.Add("CAN_ID","CAN ID");
            langAry.Add("CLOSE","Close");
            langAry.Add("COPYING_FILE","Copying file: ");
            langAry.Add("DATA_VIEWER","Data Viewer");
            langAry.Add("DATE","Date");
            langAry.Add("DELETE_USER_SUCCESSFUL","Deleting user successful.");
            langAry.Add("DELETE_USER_UNSUCCESSFUL","Deleting user unsuccessful.");
            langAry.Add("DELETE_WHEN_SYNCED","Delete when Synced");
            langAry.Add("DELETE","Delete");
            langAry.Add("DETAILS","Details");
            langAry.Add("DEVICE","Device");
            langAry.Add("DISABLE","Disable");
            langAry.Add("DRIVE","Drive");
            langAry.Add("EDIT","Edit");
            langAry.Add("EDITING_USER_SUCCESSFUL","Editing user successful");
            langAry.Add("EDITING_USER_UNSUCCESSFUL","Editing user unsuccessful");
            langAry.Add("ENABLE","Enable");
            langAry.Add("ENTER_EXPORT_FILENAME","Enter Export File name");
            langAry.Add("ENTER_INTEGER","Enter an Integer");
            langAry.Add("ENTER_NR_ROWS","Enter the number of rows per file.");
            langAry.Add("EXIT","Exit");
            langAry.Add("EXPORT","Export");
            langAry.Add("EXPORT_COMPLETE","Export Complete");
            langAry.Add("EXPORT_INCOMPLETE","Export Incomplete");
            langAry.Add("FACTOR","Factor");
            langAry.Add("FILE_DATE","File Date");
            langAry.Add("FILE_NAME","File Name");
            langAry.Add("FILE","File");
            langAry.Add("FILEFORM","File Form");
            langAry.Add("FILTER","Filter");
            langAry.Add("FINALVALUE","Final Value");
            langAry.Add("FOLDER_PATH","Folder Path");
            langAry.Add("FOLDER","Folder");
            langAry.Add("FROM_DATE","From Date:");
            langAry.Add("FROM","From");
            langAry.Add("GET_HISTORY","Get History");
            langAry.Add("GET_LOGS","Get Logs");
            langAry.Add("HOST","Host");
            langAry.Add("IMPORT_CAN_DATABASE","Import Can Definition From Database");
            langAry.Add("IMPORT_CAN_FILE","Import Can Definition From file");
            langAry.Add("JOY_LOG_VIEWER_VERSION","Acme Log Viewer Version");
            langAry.Add("KEEP_ME_LOGGED_IN","Keep me logged in");
            langAry.Add("KEY_INFO","Key Info");
            langAry.Add("LANG_NOT_FOUND","Language not found.");
            langAry.Add("LANGUAGE","Language");
            langAry.Add("LAST_ONLINE","Last Online");
            langAry.Add("LINK_MONITOR","Link Monitor");
            langAry.Add("LINKMONITOR","Link Monitor");
            langAry.Add("LOCAL_DATETIME","Local Date Time");
            langAry.Add("LOG_FILES_FOUND","Log Files Found");
            langAry.Add("LOG_VIEWER","Log Viewer");
            langAry.Add("LOGIN","Login");
            langAry.Add("LOGOUT","Logout");
            langAry.Add("MACHINE_DETAILS","Machine Details");
            langAry.Add("MACHINE_MODEL","Machine Model");
            langAry.Add("MACHINE_SERIAL","Machine Serial Number");
            langAry.Add("MACHINE_TYPE","Machine Type");
            langAry.Add("MACHINE","Machine");
            langAry.Add("MESSAGE_ID","Message ID:");
            langAry.Add("MODEL","Model");
            langAry.Add("NAME","Name");
            langAry.Add("NO_CUST_KEY","You need a Customer key to Export data.");
            langAry.Add("NO_DATA_ENTRIES","No Data Entries");
            langAry.Add("NO_ENG_KEY","You need an Engineering key to Export data.");
            langAry.Add("NO_KEY","No key present. This functionality will be added in the near future.");
            langAry.Add("NO_LOGFILES","No Log Files found.");
            langAry.Add("NO_USB_FOUND","No USB devices found.");
            langAry.Add("NOW","Now");
            langAry.Add("OFFSET","Offset");
            langAry.Add("PASSWORD","Password");
            langAry.Add("PORT","Port");
            langAry.Add("RAW_MESSAGE","Raw Message");
            langAry.Add("READING_FILE","Reading file: ");
            langAry.Add("RETURN","Return");
            langAry.Add("ROLE","Role");
            langAry.Add("SAVE","Save");
            langAry.Add("SELECT_LOG_FILES","Select the log files you want to view.");
            langAry.Add("SEQ","Seq");
            langAry.Add("SERIAL","Serial");
            langAry.Add("SETTINGS","Settings");
            langAry.Add("STATUS","Status");
            langAry.Add("SYNC_FROM_FOLDER","Sync from Folder");
            langAry.Add("SYNC_FROM_USB","Sync from USB");
            langAry.Add("SYNC_LOG_FILES","Sync Log Files");
            langAry.Add("SYNC","Sync");
            langAry.Add("SYSTSETTINGS","System Settings");
            langAry.Add("TIME","Time");
            langAry.Add("TIMEZONE","Time Zone");
            langAry.Add("TO_DATE","To Date");
            langAry.Add("TO","To");
            langAry.Add("TYPE","Type");
            langAry.Add("UNK_LOOKUP_EVENT","Unknown Event Lookup.");
            langAry.Add("UNK_LOOKUP_TABLE","Unknown lookup table.");
            langAry.Add("UNK_LOOKUP_VAL","Unknown lookup value.");
            langAry.Add("USB_DISK","USB Disk");
            langAry.Add("USB_SYNC","USB Sync");
            langAry.Add("USERFORM","User Form");
            langAry.Add("USERNAME","Username");
            langAry.Add("USERS","Users");
            langAry.Add("UTC_DATETIME","UTC Date Time");
            langAry.Add("VALUE","Value");
            langAry.Add("VERSION","1.0.4.4");
            langAry.Add("VIEW_LOG_DATA","View Log Data");
            langAry.Add("WEBSITE","http://www.acme.example/");
            
            // Status keys whose default text is the key itself.
            langAry.Add("COMMUNICATING","COMMUNICATING");
            langAry.Add("OUT_OF_RANGE","OUT_OF_RANGE");
            langAry.Add("NO_COMMUNICATION","NO_COMMUNICATION");
            langAry.Add("DISABLED","DISABLED");

            Lang.Import(Langfile, langAry);

            // WinForms requires these calls before the first window is created, so they come
            // before any Settings or Form1 instance.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Save starts true only so that the loop body runs the first time; each pass clears it
            // again at its start.
            serverup = false;
            bclose = false;
            Save = true;
            while (!serverup && Save && !bclose)
            {
                Save = false;
                errorfree = true;
                WCF.ObjectToSerialize storeuser;
                WCF.Serializer Ser;
                WCF.localuser user;
                // A stored login sets Save to true, which both lets Form1 start after a good check
                // and lets the loop retry after an exception deletes the file.
                if (File.Exists(userfile))
                {
                    Save = true;
                    storeuser = new WCF.ObjectToSerialize();
                    Ser = new WCF.Serializer();
                    storeuser = Ser.DeSerializeObject(userfile);
                    user = storeuser.Luser;
                    Username = user.Username;
                    Password = UnprotectPassword(user.Password);
                }
                else
                {
                    // With no stored login, a blocking dialog is shown; by the time ShowDialog
                    // returns, save or close has set the flags.
                    frmChild = new Settings();
                    frmChild.tbxHost.Text = Host;
                    frmChild.tbxPort.Text = Port;
                    frmChild.btnSave.Click += new EventHandler(save);
                    frmChild.btnclose.Click += new EventHandler(close);
                    frmChild.FormClosing +=new FormClosingEventHandler(close);
                    frmChild.ShowDialog();
                    // Closing the dialog without saving sets bclose, and returning here ends the
                    // application.
                    if (bclose)
                        return;
                }

                // Host and Port come from LogViewer.config or the Settings dialog; a remembered
                // login restores just the username and password (its save wrote Host and Port to
                // LogViewer.config).
                wcfclient = new WCF.DataloggerClient(Host+":"+Port,Username,Password);
                
                // DoWork throws ApplicationException after 30 seconds without an answer, and this
                // is handled by the catch below like any other server error.
                try
                {
                    DoWork("server up.");
                    // When the server answers false, errorfree is cleared so Form1 is skipped;
                    // Settings then runs its own message loop, and if the user saves, Save is true
                    // again and the loop retries with the new Host and Port.
                    if (!serverup)
                    {
                        System.Windows.Forms.MessageBox.Show("Data Server Not Accessable.\n\rMake sure it is online.");
                        try
                        {
                            errorfree = false;
                            Save = false;
                            frmChild = new Settings();
                            frmChild.tbxHost.Text = Host;
                            frmChild.tbxPort.Text = Port;
                            frmChild.btnSave.Click += new EventHandler(save);
                            frmChild.btnclose.Click += new EventHandler(close);
                            frmChild.FormClosing += new FormClosingEventHandler(close);
                            Application.Run(frmChild);
                           
                        }
                        catch (Exception)
                        {
                        }

                    }
                
                }
                catch (Exception ex)
                {
                    errorfree = false;
                    if (ex.InnerException != null)
                        System.Windows.Forms.MessageBox.Show("Server error occured. \r\n" + ex.Message + "\r\nInner message: " + ex.InnerException.Message);
                    else
                        System.Windows.Forms.MessageBox.Show("Server error occured. \r\n" + ex.Message);
                    // Deleting the user file forces the next pass to show Settings instead of
                    // reusing the credentials. Trace: stored login, then an exception, leaves Save
                    // true and errorfree false, so Form1 is skipped; serverup is still false, so
                    // the loop repeats and finds no file.
                    System.IO.File.Delete(userfile);
                }
                // Form1 starts only when this pass has saved or stored credentials and no error;
                // once Form1 closes, serverup is true and the loop ends.
                if (!bclose && Save && errorfree)
                {
                    try
                    {
                        // An exception from the role request or from Form1 is written to the
                        // console only; the loop still ends because serverup is already true.
                        int role = wcfclient.getUserRole();
                        Application.Run(new Form1());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
           }
        }
        delegate object WorkDelegate(string arg);
        /// <summary>
        /// Runs DoWorkHandler on a thread-pool thread through the delegate's BeginInvoke and waits
        /// up to 30000 ms. If it is still running after that, it throws. Otherwise EndInvoke
        /// returns the handler's boxed bool or rethrows any exception the handler raised.
        /// </summary>
        public object DoWork(string arg)
        {
            WorkDelegate worker = new WorkDelegate(DoWorkHandler);
            IAsyncResult result = worker.BeginInvoke(arg, null, null);
            if (!result.IsCompleted)
            {
                result.AsyncWaitHandle.WaitOne(30000, false);
                if (!result.IsCompleted)
                    throw new ApplicationException("Timeout");
            }
            return (worker.EndInvoke(result));
        }

        bool serverup = false;
        WCF.DataloggerClient wcfclient;
        /// <summary>
        /// Stores the answer in the serverup field, which the constructor reads instead of DoWork's
        /// return value.
        /// </summary>
        private object DoWorkHandler(string arg)
        {
            serverup = wcfclient.ServerUp();
            return serverup;
        }

        /// <summary>
        /// Copies the dialog fields into this instance and unhooks close before closing the form,
        /// so closing through Save never passes through close.
        /// </summary>
        private void save(object sender, EventArgs e)
        {
            Save = true;
            Port = frmChild.tbxPort.Text;
            Host = frmChild.tbxHost.Text;
            Username = frmChild.tbxUsername.Text;
            Password = frmChild.tbxPassword.Text;
            keeploggedin = frmChild.cbxStayLogin.Checked;
            frmChild.FormClosing -= new FormClosingEventHandler(close);
            frmChild.Close();
            // With keep-logged-in checked, Host and Port go to the config through Form1.SaveConfig
            // and the user file gets the protected password; otherwise any stored user is removed
            // so the next start asks again.
            if (keeploggedin)
            {
                WCF.localuser user = new WCF.localuser(Username, ProtectPassword(Password));
                WCF.ObjectToSerialize storeuser = new WCF.ObjectToSerialize();
                storeuser.Luser = user;
                WCF.Serializer Ser = new WCF.Serializer();
                // CreateDirectory does nothing if the folder exists and is needed before the first
                // write of the user file.
                Directory.CreateDirectory(Path.GetDirectoryName(userfile));
                Form1.SaveConfig(new Dictionary<string, string> { { "Host", Host }, { "Port", Port } });
                Ser.SerializeObject(userfile, storeuser);
            }
            else
            {
                if (File.Exists(userfile))
                {
                    System.IO.File.Delete(userfile);
                }
            }
        }
        /// <summary>
        /// Marks a cancel only when Save has not been set, so a close that follows a save does not
        /// end the application.
        /// </summary>
        private static void close(object sender, EventArgs e)
        {
            if (!Save)
                bclose = true;
        }

        /// <summary>
        /// Treats null as empty, encrypts the UTF-8 bytes with DPAPI for the current Windows user
        /// without extra entropy, and returns Base64 text so the result fits a string field; only
        /// the same user account can decrypt it.
        /// </summary>
        private static string ProtectPassword(string password)
        {
            byte[] data = Encoding.UTF8.GetBytes(password ?? string.Empty);
            return Convert.ToBase64String(ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Reverses ProtectPassword. Null or empty input is returned unchanged. If the text is not
        /// Base64 or will not decrypt, for example when written by another user or without
        /// protection, the stored text is returned as it is and used as the password.
        /// </summary>
        private static string UnprotectPassword(string stored)
        {
            if (string.IsNullOrEmpty(stored))
                return stored;
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return stored;
            }
            catch (CryptographicException)
            {
                return stored;
            }
        }

        /// <summary>
        /// Splits each line on '=' and takes the first piece as key and the second as value, so
        /// "Port=16001" sets Port to "16001" and "Host=a=b" sets Host to "a". Other keys are
        /// ignored, and a later line for the same key overrides an earlier one.
        /// </summary>
        private void readconfig(string filename)
        {
            List<string> lookuptables = new List<string>();
            StreamReader streamReader = new StreamReader(filename);
            string filestringall = string.Empty;
            while ((filestringall = streamReader.ReadLine()) != null)
            {
                string[] filestring = filestringall.Split('=');
                switch (filestring[0])
                {
                    case "Port":
                        Port = filestring[1];
                        break;
                    case "Host":
                        Host = filestring[1];
                        break;
                    case "Languagefile":
                        Langfile = filestring[1];
                        break;
               }
            }
            streamReader.Close();
        }
    }

}
