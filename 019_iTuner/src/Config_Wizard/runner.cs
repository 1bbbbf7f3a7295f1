/*
 * Reads connection settings from a config file, then shows a Settings dialog in a loop until a
 * server check passes or the user leaves. The Save handler copies the dialog's fields into the
 * connection settings. The constructor then builds a client from them and checks the server
 * through DoWork, which waits up to 30 seconds. Continue ends the loop without a check, and
 * closing without Save or Continue sets bclose, so no main form runs. Static flags carry the
 * dialog's outcome from the handlers back to the constructor.
 */
using JOY.TagDefinition;
using DataLoggerConfigWizard;
namespace Config_Wizard
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.Remoting.Messaging;
    using WCF;
    using System.IO;

    public class runner
    {

        public runner()
        {
            // Port and Host from the file replace the defaults "localhost" and "18000", and the
            // file must exist or the StreamReader constructor throws.
            readconfig(confpath);
            serverup = false;
            bclose = false;
            Save = true;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            
            while (!serverup)
            {
                // Resetting Save on every pass means only a Save click in this dialog lets the
                // loop go on to the server check.
                Save = false;
                frmChild = new Settings();
                frmChild.btnSave.Click += save;
                frmChild.btnclose.Click += close;
                frmChild.btnContinue.Click += cont;
                // Hooking FormClosing lets a title-bar close reach the same handler, which sets
                // bclose only if neither Save nor Continue was clicked.
                frmChild.FormClosing += close;
                frmChild.ShowDialog();
                // For example, after Continue, Save is false, so the loop exits and Form1 gets 0;
                // after Save, the server is checked.
                if (!Save) { break; }
                    wcfclient = new DataloggerClient(Host + ":" + Port, Username, Password);
                    try
                    {
                        DoWork("server up");
                        // A role number above 3 is refused, and clearing serverup shows the dialog
                        // again.
                        if (wcfclient.getUserRole() > 3)
                        {
                            MessageBox.Show("USER_NO_PERMISION");
                            serverup = false;
                        }
                    }
                    catch (Exception e)
                    {
                        if (e.InnerException != null)
                        {
                            MessageBox.Show("Server error occured. \r\n" + e.Message + "\r\n" + "Inner message: " + e.InnerException.Message);                                                                                                                                                   
                        }
                        else
                        {
                            MessageBox.Show("Server error occured. \r\n" + e.Message);                                                                                                                                                   
                        }
                    }
                
            }
            // Form1 gets 1 when the loop ended after a successful saved check, and 0 when Continue
            // ended it.
            if (!bclose)
            {
                if (Save)
                {
                    Application.Run(new Form1(1));
                }
                else
                {
                    Application.Run(new Form1(0));
                }
            }
        }

        private static void close(object sender, EventArgs e)
        {
            if (!Save && !Cont)
            {
                bclose = true;
            }

        }

        private void cont(object sender, EventArgs e)
        {
            Cont = true;
            Save = false;
            serverup = true;
            frmChild.Close();
        }

        /// <summary>
        /// Runs DoWorkHandler on another thread through the delegate and blocks for up to 30000 ms;
        /// EndInvoke returns its result or rethrows its exception.
        /// </summary>
        public object DoWork(string arg)
        {
            WorkDelegate dlgt = DoWorkHandler;
            IAsyncResult tag = dlgt.BeginInvoke(arg, null, null);

            if (!tag.IsCompleted)
            {
                tag.AsyncWaitHandle.WaitOne(30000, false);

                if (!tag.IsCompleted)
                {
                    throw new ApplicationException("Timeout");
                }
            }

            return dlgt.EndInvoke(tag);
        }

        private object DoWorkHandler(string arg)
        {
            // The loop condition reads this field as a side effect, so a false answer makes the
            // dialog show again.
            serverup = wcfclient.ServerUp();
            return serverup; // The result
        }

        private static string confpath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\JOY\Datalogger\ConfigTool.config";
        private static bool Save = false;
        private static bool Cont = false;
        private static bool bclose = false;

        private Settings frmChild;
        private bool keeploggedin = false;
        private bool serverup;
        private WCF.DataloggerClient wcfclient;
        private delegate object WorkDelegate(string arg);

        private string Host = "localhost";
        private string Langfile = "";
        private string Password = "";
        private string Port = "18000";
        private string Username = "";

        /// <summary>
        /// Each line is split at '=' and its first part is the key, so "Host=a=b" gives Host "a",
        /// and any other key is ignored.
        /// </summary>
        private void readconfig(string filename)
        {
            StreamReader sr = new StreamReader(filename);
            string line = string.Empty;

                while ((line = sr.ReadLine()) != null)
                {
                    string[] data = line.Split('=');
                    switch (data[0])
                    {
                        case "Port":
                            Port = data[1];
                            break;
                        case "Host":
                            Host = data[1];
                            break;
                        case "Languagefile":
                            Langfile = data[1];
                            break;
                        default:
                            break;
                    }
                }


            sr.Close();
        }

        /// <summary>
        /// Copies all four connection fields from the dialog and sets Save before closing, so the
        /// close handler does not set bclose.
        /// </summary>
        private void save(object sender, EventArgs e)
        {
            Save = true;
            Port = frmChild.tbxPort.Text;
            Host = frmChild.tbxHost.Text;
            Username = frmChild.tbxUsername.Text;
            Password = frmChild.tbxPassword.Text;
            keeploggedin = frmChild.cbxStayLogin.Checked;
            frmChild.FormClosed -= close;
            frmChild.Close();
        }

    }
}
