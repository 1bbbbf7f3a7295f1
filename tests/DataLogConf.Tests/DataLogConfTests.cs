/*
 * Runs the config tool end to end through its runner class. A hosted data-logger service listens
 * on a loopback port, a temp config root supplies the settings, and a folder acts as the USB
 * stick. Drive starts a WinForms timer and then calls new runner(), which blocks in the program's
 * own message loops. Every 250 ms the timer hands each visible, unhandled form to a test's step
 * delegate, records and closes message boxes, and after 60 seconds closes whatever is still open.
 * Steps move through stage counters and post clicks with BeginInvoke, so those clicks run after
 * the tick.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.project;
using NUnit.Framework;
using TestSupport;
using WCF;

namespace DataLogConf.Tests
{
    /// <summary>
    /// The config tool started as its README starts it (new runner(): login dialog, then Form1),
    /// with the 023 service hosted in this process on a free loopback port and a folder standing
    /// in for the USB stick. A timer on the test thread plays the user: each tick it hands every
    /// open window to the test's step, and closes message boxes, keeping their texts.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class DataLogConfTests
    {
        private string dir, stick, address;
        private HostedDataLoggerService service;

        [OneTimeSetUp]
        public void Start()
        {
            // The service supplies the temp folder and port that the tool's own config points to.
            service = new HostedDataLoggerService();
            dir = service.Dir;
            address = service.Address;
            string bin = TestContext.CurrentContext.TestDirectory;
            stick = Path.Combine(dir, "stick");
            // The tool reads its files from JOY/Datalogger under the config root, which
            // XDG_CONFIG_HOME redirects here.
            string conf = Path.Combine(dir, "config", "JOY", "Datalogger");
            Directory.CreateDirectory(conf);
            Directory.CreateDirectory(stick);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            // the shipped defaults, with a Wi-Fi key that holds '='
            File.WriteAllText(Path.Combine(conf, "ConfigDefault.config"), File.ReadAllText(Path.Combine(bin, "config", "ConfigDefault.config")).Replace("W_Key=YOUR_WIFI_KEY", "W_Key=YOUR=KEY"));
            // Newline-separated key=value settings that send the tool to the loopback service and
            // make the stick folder its USB drive.
            File.WriteAllText(Path.Combine(conf, "ConfigTool.config"), "Host=127.0.0.1\nPort=" + service.Port + "\nUsbFolder=" + stick + "\n");
        }

        [OneTimeTearDown]
        public void Stop() { service.Stop(); }

        private static object Get(object o, string name)
        {
            // Public or non-public instance fields, because some controls read here are public
            // fields and some private.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        private static object Call(object o, string method, params object[] args)
        {
            // Non-public instance methods only.
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        private static void Login(CANmapping.Settings s, string user)
        {
            // Each test account uses its own name as its password.
            s.tbxUsername.Text = user;
            s.tbxPassword.Text = user;
            // The click is posted rather than made inside the tick, so the handler it starts runs
            // from the message loop.
            s.BeginInvoke((MethodInvoker)(() => s.btnSave.PerformClick()));
        }

        // picks the first stick the USB dialog lists, once it lists one
        private static bool PickStick(USB usb)
        {
            // False keeps the dialog undone, so Drive offers it again on the next tick until a
            // stick is listed.
            if (usb.lvwUSB.Items.Count == 0)
                return false;
            usb.lvwUSB.Items[0].Selected = true;
            usb.BeginInvoke((MethodInvoker)(() => usb.button1.PerformClick()));
            return true;
        }

        /// <summary>
        /// Runs the program's start; step gets each open window once per tick and returns true when
        /// it has handled it for good. Gives back the texts of the message boxes shown.
        /// </summary>
        private List<string> Drive(Func<Form, bool> step)
        {
            List<string> texts = new List<string>();
            // Forms already handled for good; they are skipped on every later tick.
            HashSet<Form> done = new HashSet<Form>();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 250 };
            DateTime until = DateTime.Now.AddSeconds(60);
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Past the deadline, every open form is closed and recorded as "stuck at" its
                    // type, which then shows in the assertion messages.
                    if (DateTime.Now > until)
                    {
                        texts.Add("stuck at " + f.GetType().Name);
                        f.Close();
                        continue;
                    }
                    if (done.Contains(f) || !f.Visible)
                        continue;
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        // A message box's text is taken from all of its private string fields,
                        // joined by spaces, so the checks use Contains.
                        texts.Add(string.Join(" ", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f))));
                        done.Add(f);
                        f.Close();
                    }
                    else if (step(f))
                        done.Add(f);
                }
            };
            t.Start();
            // Returns only when the program's windows are gone. The finally block stops the timer
            // even if the program throws.
            try { new runner(); }
            finally { t.Stop(); }
            return texts;
        }

        [Test, Apartment(ApartmentState.STA)]
        public void LoginRefusesRoleAbove3WithItsTextAndOpensForm1ForAdmin()
        {
            int logins = 0;
            Form1 opened = null;
            bool dbMenus = false;
            WCF.DataloggerClient client = null;
            List<string> texts = Drive(f =>
            {
                if (f is CANmapping.Settings)
                {
                    // The first login uses FTP, which the test expects to be refused; the Settings
                    // dialog then reappears and Admin is used.
                    Login((CANmapping.Settings)f, logins++ == 0 ? "FTP" : "Admin");
                    return true;
                }
                if (f is Form1)
                {
                    opened = (Form1)f;
                    // For Admin, the database menu item must still exist, that is, not be
                    // disposed.
                    dbMenus = !((ToolStripMenuItem)Get(f, "toDatabaseToolStripMenuItem")).IsDisposed;
                    // the refused login's client, finalized, leaves the live one in place
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    client = WCF.DataloggerClient.Instance;
                    f.BeginInvoke((MethodInvoker)f.Close);
                    return true;
                }
                return false;
            });
            Assert.IsNotNull(client);
            // Exactly two login attempts: the refused one and the accepted one.
            Assert.AreEqual(2, logins);
            Assert.That(texts.Any(x => x.Contains("The user does not have the permission to use the Config tool")), string.Join(" | ", texts));
            Assert.IsNotNull(opened);
            Assert.IsTrue(dbMenus);
        }

        /// <summary>
        /// Stand alone, under a comma culture: the edited fields go to the stick as joy.cfg (+
        /// checksum) with Export, and Import after Clear gives them back.
        /// </summary>
        [Test, Apartment(ApartmentState.STA)]
        public void JoyCfgExportedToTheStickIsImportedBackIntoTheSameFields()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma. The exported file must still hold
            // Wifi_Transmit=250, and the culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            string[] boxes = { "tbxWID", "tbxWKEY", "tbxTimeout", "cbxWTransRate", "cbxWSampleRate", "tbxFTPPort", "tbxRTCUTCRXCANID", "tbxMSNum", "tbxDLMinStream", "cbxLogUSB", "txbFTPPass" };
            // the key and password hold '=', which a setting's value may
            string[] values = { "Pit", "Key=123", "45", "2.5", "0:30", "2121", "1AB", "S9", "100", "No", "p=w" };
            Dictionary<string, string> read = new Dictionary<string, string>();
            int stage = 0;
            string cfg = Path.Combine(stick, "config", "joy.cfg");
            try
            {
                Drive(f =>
                {
                    if (f is CANmapping.Settings)
                    {
                        CANmapping.Settings s = (CANmapping.Settings)f;
                        // Continue opens Form1 stand alone, without a login.
                        s.BeginInvoke((MethodInvoker)(() => s.btnContinue.PerformClick()));
                        return true;
                    }
                    USB usb = f as USB;
                    if (usb != null)
                        return PickStick(usb);
                    // Form1 is acted on only while it is the sole open form, so no dialog it
                    // started is still pending.
                    if (!(f is Form1) || Application.OpenForms.Count > 1)
                        return false;
                    if (stage == 0)
                    {
                        // Read before any edit: the key shown is the default from
                        // ConfigDefault.config, with its '=' kept.
                        read["default"] = ((Control)Get(f, "tbxWKEY")).Text;
                        for (int i = 0; i < boxes.Length; i++)
                            ((Control)Get(f, boxes[i])).Text = values[i];
                        ((NumericUpDown)Get(f, "sedGenLogBuff")).Value = 64;
                        stage = 1;
                        // The Export click opens the USB dialog, which PickStick answers; stage 1
                        // runs on a later tick, once Form1 is alone again.
                        f.BeginInvoke((MethodInvoker)(() => ((Button)Get(f, "btnExport")).PerformClick()));
                    }
                    else if (stage == 1)
                    {
                        read["file"] = File.ReadAllText(cfg);
                        read["checksum"] = File.ReadAllText(Path.Combine(stick, "config", "checksum"));
                        ((Button)Get(f, "btnClear")).PerformClick();
                        read["cleared"] = ((Control)Get(f, "tbxWID")).Text;
                        stage = 2;
                        f.BeginInvoke((MethodInvoker)(() => ((Button)Get(f, "btnImport")).PerformClick()));
                    }
                    else
                    {
                        foreach (string b in boxes)
                            read[b] = ((Control)Get(f, b)).Text;
                        // Formatted with the invariant culture, so the value compares as "64"
                        // under de-DE.
                        read["sedGenLogBuff"] = ((NumericUpDown)Get(f, "sedGenLogBuff")).Value.ToString(CultureInfo.InvariantCulture);
                        f.BeginInvoke((MethodInvoker)f.Close);
                        return true;
                    }
                    return false;
                });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The whole key, '=' included, follows the setting name, and lines end with CRLF.
            StringAssert.Contains("W_Encryption_Key=Key=123\r\n", read["file"]);
            StringAssert.Contains("Wifi_Transmit=250\r\n", read["file"]);
            StringAssert.Contains("  joy.cfg\n", read["checksum"]);
            Assert.AreEqual("", read["cleared"]);
            Assert.AreEqual("YOUR=KEY", read["default"]);
            for (int i = 0; i < boxes.Length; i++)
                Assert.AreEqual(values[i], read[boxes[i]], boxes[i]);
            Assert.AreEqual("64", read["sedGenLogBuff"]);
        }

        // The USB dialog built without a caption starts no list thread, and still closes.
        [Test, Apartment(ApartmentState.STA)]
        public void UsbDialogWithoutItsListThreadCloses()
        {
            // Built with the parameterless constructor, so there is no caption and no list thread;
            // Close must not throw.
            USB usb = new USB();
            usb.Show();
            Assert.DoesNotThrow(usb.Close);
        }

        /// <summary>
        /// The CAN definition on the stick goes to the service for the picked machine (Export CanDef,
        /// From USB to Database: USB dialog, machine picker, UploadCAN_M), and the service gives the
        /// same file back.
        /// </summary>
        [Test, Apartment(ApartmentState.STA)]
        public void CanDefinitionFromTheStickIsUploadedToTheService()
        {
            Directory.CreateDirectory(Path.Combine(stick, "config"));
            // A one-message CAN definition is written where the stick's config files live, for the
            // upload to pick up.
            string jcm = Path.Combine(stick, "config", "joy.jcm");
            CANMessageSingle m = new CANMessageSingle();
            m.CANMessageId = 0x18F;
            m.MessageName = "Engine";
            new MessageExporterXML().ExportMessages(new List<CANMessage> { m }, new LookupTables(), new CANConfig(), jcm, false);
            bool started = false, picked = false;
            List<string> texts = Drive(f =>
            {
                if (f is CANmapping.Settings)
                {
                    Login((CANmapping.Settings)f, "Admin");
                    return true;
                }
                USB usb = f as USB;
                if (usb != null)
                    return PickStick(usb);
                MachineConfigs sync = f as MachineConfigs;
                // On the second visit, after Get was clicked, the picker is closed.
                if (sync != null && picked)
                {
                    sync.Close();
                    return true;
                }
                if (sync != null)
                {
                    picked = true;
                    // The machine with serial S7 is picked, or a row for it is added. False brings
                    // the picker back on the next tick.
                    ListViewItem machine = sync.lvwConfig.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[2].Text == "S7")
                        ?? sync.lvwConfig.Items.Add(new ListViewItem(new[] { "Hauler", "H1", "S7" }));
                    machine.Selected = true;
                    sync.BeginInvoke((MethodInvoker)(() => sync.btnGet.PerformClick()));
                    return false;
                }
                if (!(f is Form1) || Application.OpenForms.Count > 1)
                    return false;
                // The first time Form1 is alone it starts From USB to Database; the next time it
                // is closed.
                if (!started)
                {
                    started = true;
                    f.BeginInvoke((MethodInvoker)(() => ((ToolStripMenuItem)Get(f, "fromUSBToDatabaseToolStripMenuItem")).PerformClick()));
                    return false;
                }
                f.BeginInvoke((MethodInvoker)f.Close);
                return true;
            });
            Assert.That(texts.Any(x => x.Contains("Exported to Database")), string.Join(" | ", texts));
            // The service returns the uploaded file byte for byte for Hauler, H1 and S7.
            CollectionAssert.AreEqual(File.ReadAllBytes(jcm), DataloggerClient.Instance.GetCanDefinition("Hauler", "H1", "S7"));
        }

        /// <summary>
        /// Logged in: To DB sends the form's config (SetConfig); From DB lists the machine configs
        /// (GetMachineConfigs), and the picked one fills the cleared form again.
        /// </summary>
        [Test, Apartment(ApartmentState.STA)]
        public void ConfigSentToTheServiceComesBackFromIt()
        {
            int stage = 0;
            string ssid = null, serial = null;
            List<string> texts = Drive(f =>
            {
                if (f is CANmapping.Settings)
                {
                    Login((CANmapping.Settings)f, "Admin");
                    return true;
                }
                MachineConfigs sync = f as MachineConfigs;
                if (sync != null)
                {
                    // The picker is answered only once its list holds the C5 machine that To DB
                    // sent.
                    ListViewItem machine = sync.lvwConfig.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[2].Text == "C5");
                    if (machine == null)
                        return false;
                    machine.Selected = true;
                    sync.BeginInvoke((MethodInvoker)(() => sync.btnGet.PerformClick()));
                    return true;
                }
                if (!(f is Form1) || Application.OpenForms.Count > 1)
                    return false;
                // Stage 0 fills the fields and sends them with To DB; stage 1 asks for them with
                // From DB; stage 2 reads back what the picked config filled in.
                if (stage == 0)
                {
                    ((Control)Get(f, "tbxWID")).Text = "Shaft";
                    ((Control)Get(f, "tbxMModel")).Text = "H1";
                    ((Control)Get(f, "tbxMSNum")).Text = "C5";
                    f.BeginInvoke((MethodInvoker)(() => ((Button)Get(f, "btnDBE")).PerformClick()));
                }
                else if (stage == 1)
                    f.BeginInvoke((MethodInvoker)(() => ((Button)Get(f, "btnDBI")).PerformClick()));
                else
                {
                    ssid = ((Control)Get(f, "tbxWID")).Text;
                    serial = ((Control)Get(f, "tbxMSNum")).Text;
                    f.BeginInvoke((MethodInvoker)f.Close);
                    return true;
                }
                stage++;
                return false;
            });
            Assert.That(texts.Any(x => x.Contains("Exported to Database")), string.Join(" | ", texts));
            Assert.AreEqual("Shaft", ssid, string.Join(" | ", texts));
            Assert.AreEqual("C5", serial);
        }

        /// <summary>
        /// Export TagDef, To USB (past its file dialog): the tag definition goes to the stick as joy.tdf with the joy.dlm
        /// built from it (+ checksum); From USB to Database then uploads it for a machine
        /// (UploadTag_M) and the service gives it back.
        /// </summary>
        [Test, Apartment(ApartmentState.STA)]
        public void TagDefinitionGoesToTheStickWithItsDlmAndFromThereToTheService()
        {
            // A tag definition shipped with the tests in their data folder.
            string tdf = Path.Combine(TestContext.CurrentContext.TestDirectory, "data", "joy.tdf");
            int stage = 0;
            List<string> texts = Drive(f =>
            {
                if (f is CANmapping.Settings)
                {
                    Login((CANmapping.Settings)f, "Admin");
                    return true;
                }
                USB usb = f as USB;
                if (usb != null)
                    return PickStick(usb);
                MachineConfigs sync = f as MachineConfigs;
                if (sync != null)
                {
                    // No machine is listed for this serial, so a row is added and selected before
                    // Get.
                    sync.lvwConfig.Items.Add(new ListViewItem(new[] { "Hauler", "H1", "T3" })).Selected = true;
                    sync.BeginInvoke((MethodInvoker)(() => sync.btnGet.PerformClick()));
                    return true;
                }
                if (!(f is Form1) || Application.OpenForms.Count > 1)
                    return false;
                if (stage == 0)
                {
                    // To USB after its file dialog (which the timer cannot reach) picked the file
                    f.GetType().GetField("ImportPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, tdf);
                    f.BeginInvoke((MethodInvoker)(() =>
                    {
                        // A USB dialog is built with the "TagExport" caption and its button is
                        // wired to Form1's private TagExport handler. ShowDialog blocks inside
                        // this posted call while PickStick answers the dialog.
                        USB u = new USB("TagExport");
                        f.GetType().GetField("USBForm", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, u);
                        u.button1.Click += (s, e) => Call(f, "TagExport", s, e);
                        u.ShowDialog();
                    }));
                }
                else if (stage == 1)
                    f.BeginInvoke((MethodInvoker)(() => ((ToolStripMenuItem)Get(f, "fromUSBToDatabaseToolStripMenuItem1")).PerformClick()));
                else
                {
                    f.BeginInvoke((MethodInvoker)f.Close);
                    return true;
                }
                stage++;
                return false;
            });
            string config = Path.Combine(stick, "config");
            // The stick's joy.tdf must equal the source byte for byte, with a joy.dlm beside it
            // that the checksum file lists.
            CollectionAssert.AreEqual(File.ReadAllBytes(tdf), File.ReadAllBytes(Path.Combine(config, "joy.tdf")), string.Join(" | ", texts));
            Assert.IsTrue(File.Exists(Path.Combine(config, "joy.dlm")));
            StringAssert.Contains("  joy.dlm\n", File.ReadAllText(Path.Combine(config, "checksum")));
            // The service returns the uploaded tag definition for Hauler, H1 and T3.
            CollectionAssert.AreEqual(File.ReadAllBytes(tdf), DataloggerClient.Instance.GetTagDefinition("Hauler", "H1", "T3"), string.Join(" | ", texts));
        }
    }
}
