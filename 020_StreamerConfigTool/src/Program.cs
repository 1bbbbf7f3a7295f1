/*
 * Registers the English UI labels, reads host and port from the shared config file, then loops on
 * the login dialog until the user continues stand-alone, dismisses it, or logs in with a permitted
 * role, and runs Form1 with the database features on or off to match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WCF;

namespace StreamerConfigTool
{
    static class Program
    {
        /// <summary>
        /// Login as in the config tool: Login opens Form1 logged in once the DataLogger service
        /// answers (role 3 or lower), Stand Alone opens it without the database menus, Close quits.
        /// Host and Port come from the config tool's ConfigTool.config when it is there.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Dictionary<string, string> l = LangLib.LangImporter.Instance.Labels;
            LangLib.LangImporter.Instance.Import("", new Dictionary<string, string> {
                { "LOGIN", "Login" }, { "HOST", "Host" }, { "PORT", "Port" }, { "USERNAME", "Username" }, { "PASSWORD", "Password" },
                { "KEEP_ME_LOGGED_IN", "Keep me logged in" }, { "STAND_ALONE", "Stand Alone" }, { "CLOSE", "Close" },
                { "USER_NO_PERMISION", "The user does not have the permission to use the Streamer Config tool with access to the Data Logger Service." },
                { "ABOUT", "About" }, { "JOY_CONFIG_TOOL_VERSION", "Contoso Streamer Config Tool Version" }, { "VERSION", "1.0" },
                { "ABOUT_GENERAL", "This application edits the CAN streamer's peers and the CAN messages each may receive, and writes them as peers.xml to a USB device or to the Data Logger Service." },
                { "WEBSITE", "http://www.contoso.example/" } });

            // These defaults stay when the config file is missing or has no Host= or Port= line.
            string host = "localhost", port = "18000";
            string conf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JOY", "Datalogger", "ConfigTool.config");
            if (File.Exists(conf))
                foreach (string line in File.ReadAllLines(conf))
                {
                    // Both prefixes are five characters long, so Substring(5) keeps the rest of
                    // the line untrimmed, and a later line with the same key overrides an earlier
                    // one.
                    if (line.StartsWith("Host=")) host = line.Substring(5);
                    if (line.StartsWith("Port=")) port = line.Substring(5);
                }

            // Each pass builds a fresh dialog prefilled with the last host and port, so after a
            // failed login the user sees what they typed.
            while (true)
            {
                bool save = false, cont = false;
                CANmapping.Settings login = new CANmapping.Settings();
                login.tbxHost.Text = host;
                login.tbxPort.Text = port;
                // The flags record which button closed the dialog; the Close button or the
                // window's own close box leave both false.
                login.btnSave.Click += (s, e) => { save = true; login.Close(); };
                login.btnContinue.Click += (s, e) => { cont = true; login.Close(); };
                login.btnclose.Click += (s, e) => login.Close();
                login.ShowDialog();
                if (cont)
                {
                    Application.Run(new Form1(false));
                    return;
                }
                // With neither flag set the dialog was dismissed, and the program ends without
                // opening Form1.
                if (!save)
                    return;
                host = login.tbxHost.Text;
                port = login.tbxPort.Text;
                try
                {
                    // The endpoint is passed as "host:port", e.g. "localhost:18000" with the
                    // defaults.
                    DataloggerClient client = new DataloggerClient(host + ":" + port, login.tbxUsername.Text, login.tbxPassword.Text);
                    // A server that is not up gets the same no-permission message as a role above
                    // 3, and the loop then reopens the dialog.
                    if (client.ServerUp() && client.getUserRole() <= 3)
                    {
                        Application.Run(new Form1(true));
                        return;
                    }
                    MessageBox.Show(l["USER_NO_PERMISION"]);
                }
                catch (Exception ex)
                {
                    // Any exception from connecting or querying is shown together with its inner
                    // message, and the loop offers the login again.
                    MessageBox.Show("Server error occured. \r\n" + ex.Message + (ex.InnerException != null ? "\r\nInner message: " + ex.InnerException.Message : ""));
                }
            }
        }
    }
}
