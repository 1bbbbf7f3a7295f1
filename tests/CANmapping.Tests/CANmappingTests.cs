/*
 * Drives the log viewer through its real windows and code paths. A hosted DataLogger service acts
 * as the server, and the viewer's configuration folder is moved into scratch storage. Drive runs a
 * start-up or a command while a UI-thread timer records and answers each window that appears. The
 * login tests check the recorded "Type|caption|text" lines in order. The decoding test exports a
 * CAN definition with the project library, and Form1 imports it before reading log lines. The sync
 * test writes gzip logs to disk and checks what the service filed through a WCF client. All tests
 * share one service and one scratch folder, and NonParallelizable keeps them from running at the
 * same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.project;
using NUnit.Framework;
using TestSupport;
using CANmapping;

namespace CANmapping.Tests
{
    /// <summary>
    /// The log viewer as its user drives it: the 023 service hosted in this process on a free
    /// loopback port, the viewer's %APPDATA% in a scratch folder, and every window that opens
    /// answered by a timer on the UI thread (login dialog filled in, message boxes read and closed).
    /// </summary>
    [TestFixture, NonParallelizable]
    public class CANmappingTests
    {
        /// <summary>
        /// Scratch folder owned by the hosted service; the redirected appdata tree and the test
        /// files live inside it.
        /// </summary>
        private string dir;
        private string address;
        private HostedDataLoggerService service;

        [OneTimeSetUp]
        public void StartService()
        {
            service = new HostedDataLoggerService();
            dir = service.Dir;
            address = service.Address;
            // the viewer's %APPDATA% (Mono: XDG_CONFIG_HOME), holding LogViewer.config and LMuserdata.dat
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "appdata"));
            // Created first, because File.WriteAllText does not create missing directories.
            Directory.CreateDirectory(Path.Combine(dir, "appdata", "ACME", "Datalogger"));
            // The Host and Port lines point the viewer at the hosted service, whose port is only
            // known once the service has started.
            File.WriteAllText(Path.Combine(dir, "appdata", "ACME", "Datalogger", "LogViewer.config"), "Host=127.0.0.1\nPort=" + service.Port + "\n");
            // the viewer's texts, loaded as a start that is closed at the login dialog loads them
            File.Delete(UserFile);
            // With no user file there is no remembered login, so the login dialog opens and
            // CloseOthers closes it, which ends this first start.
            Drive(() => new runner(), CloseOthers);
        }

        [OneTimeTearDown]
        public void StopService() { service.Stop(); }

        /// <summary>
        /// Runs action while each window that opens is written down ("Type|caption|text") and then
        /// answered by respond.
        /// </summary>
        private static List<string> Drive(Action action, Action<Form> respond)
        {
            // One "Type|caption|text" line per form, in the order the forms first became the top
            // visible window.
            var seen = new List<string>();
            // Makes sure each form is logged only once, even though it is answered on every tick
            // while it stays on top.
            var done = new HashSet<Form>();
            // A WinForms timer ticks on this thread's message loop. Modal dialogs and message
            // boxes run their own loop, so ticks keep arriving while action is blocked inside one
            // of them.
            var t = new System.Windows.Forms.Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                // the top window answers; answering again on the next tick is harmless (a closed
                // login dialog is no longer visible)
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible);
                if (f == null)
                    return;
                // HashSet.Add returns false for a form that was already logged.
                if (done.Add(f))
                {
                    // A form with a private instance field named msgbox_text contributes that
                    // value as the third part of its line; for any other form the part is empty.
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(f.GetType().Name + "|" + f.Text + "|" + (text == null ? "" : text.GetValue(f)));
                }
                // respond runs on every tick while the form is the top visible one, not only on
                // the first.
                respond(f);
            };
            t.Start();
            // The finally block stops the timer even if action throws, so it cannot go on
            // answering windows during the next test.
            try { action(); }
            finally { t.Stop(); }
            return seen;
        }

        private static void CloseOthers(Form f)
        {
            // BeginInvoke queues the Close on the form's message loop, so it runs after the tick
            // handler returns instead of inside it.
            f.BeginInvoke((Action)f.Close);
        }

        private string UserFile { get { return Path.Combine(dir, "appdata", "ACME", "Datalogger", "LMuserdata.dat"); } }

        [Test]
        public void LoginAsksAgainAfterAWrongPasswordAndRemembersTheRightOne()
        {
            // Removed so this start is a first login with nothing remembered.
            File.Delete(UserFile);
            int logins = 0;
            // Any window that isn't the login dialog, such as the error box or the viewer, is
            // closed. The login dialog is filled in and saved: the wrong password on the first
            // visit, the right one afterwards.
            Action<Form> answer = f =>
            {
                Settings login = f as Settings;
                if (login == null) { CloseOthers(f); return; }
                logins++;
                login.tbxUsername.Text = "Admin";
                login.tbxPassword.Text = logins == 1 ? "wrong" : "Admin";
                // Keep-me-logged-in is checked, which the user-file check below relies on.
                login.cbxStayLogin.Checked = true;
                login.btnSave.PerformClick();
            };

            List<string> seen = Drive(() => new runner(), answer);
            // Expected sequence: the login dialog, the server error box, the login dialog again,
            // and the viewer somewhere later.
            Assert.AreEqual("Settings", seen[0].Split('|')[0]);
            StringAssert.Contains("Server error occured.", seen[1]);
            Assert.AreEqual("Settings", seen[2].Split('|')[0]);
            Assert.IsTrue(seen.Any(s => s.StartsWith("Form1|Log Viewer")), string.Join("\n", seen));
            Assert.AreEqual(2, logins);
            Assert.IsTrue(File.Exists(UserFile));

            // the next start goes straight to the viewer with the remembered login
            seen = Drive(() => new runner(), answer);
            // logins is still 2, so no login dialog opened during the second start.
            Assert.AreEqual(2, logins, string.Join("\n", seen));
            Assert.IsTrue(seen.Any(s => s.StartsWith("Form1|Log Viewer")), string.Join("\n", seen));
        }

        [Test]
        public void CloseInTheLoginDialogEndsTheStart()
        {
            File.Delete(UserFile);
            int clicks = 0;
            List<string> seen = Drive(() => new runner(), f =>
            {
                Settings login = f as Settings;
                // After five clicks the window is simply closed. A dialog that keeps coming back
                // then ends the run and fails the count of 1 instead of looping forever.
                if (login == null || ++clicks > 5) { CloseOthers(f); return; }
                login.btnclose.PerformClick();
            });
            Assert.AreEqual(1, clicks, string.Join("\n", seen));
            Assert.IsFalse(seen.Any(s => s.StartsWith("Form1")), string.Join("\n", seen));
        }

        // a gzip-compressed datalogger log: header lines, then CAN frames
        private static byte[] Log(string serial, int seq, long uptime, params string[] frames)
        {
            // Key=value header lines come first, then each frame on its own line. With no frames
            // the text ends in an empty line.
            string text = "M_Type=Hauler\nM_Model=H1\nM_Serial=" + serial + "\nUptime=" + uptime + "\nOffset=0\nSeq_num=" + seq + "\nM_Version=1.2\n" +
                string.Join("\n", frames) + "\n";
            var ms = new MemoryStream();
            // Disposing the GZipStream writes the gzip trailer and also closes ms. ToArray still
            // works on a closed MemoryStream.
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
            {
                byte[] b = Encoding.ASCII.GetBytes(text);
                gz.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        [Test]
        public void LogRowsAreDecodedWithTheImportedCanDefinition()
        {
            // Id 0x181 matches the first log frame's "181". The second frame's 3FF has no
            // definition.
            CANMessageSingle engine = new CANMessageSingle { CANMessageId = 0x181, MessageName = "Engine" };
            CANUInt16 speed = new CANUInt16 { VariableName = "EngineSpeed", ConversionFactor = 0.5f, ConversionOffset = -10 };
            // Start bit 8 places the 16-bit value in data bytes 1 and 2, which hold 64 00 and read
            // as 0x0064 = 100 raw. The physical value is 100 * 0.5 - 10 = 40, matching the oValue
            // and nValue the assertion expects.
            engine.MessageVariables.Add(new CANMessageVariable(engine, speed) { VariableStartBit = 8 });
            string jcm = Path.Combine(dir, "engine.jcm");
            // The .jcm file written here is the same one Form1 imports on the next lines.
            new MessageExporterXML().ExportMessages(new List<CANMessage> { engine }, new LookupTables(), new CANConfig(), jcm, false);

            Form1 viewer = new Form1();
            viewer.ImportCanDefinition(jcm);
            List<LogData> rows = viewer.ReadLog(new[] { "M_Serial=S1", "Offset=10", "Seq_num=4",
                "1600000000.250 can0 181 8 00 64 00 00 00 00 00 00", "1600000001.000 can1 3FF 2 01 02" }, false);

            Assert.AreEqual(2, rows.Count);
            // 1600000000 seconds after the Unix epoch is 2020-09-13 12:26:40 UTC. The expected
            // 12:26:50.250 is that stamp moved by the header's Offset=10, and sequence 4 comes
            // from Seq_num=4.
            Assert.AreEqual("2020-09-13 12:26:50.250 can0 181 1 4", rows[0].TimeStamp + " " + rows[0].Device + " " + rows[0].Can_ID + " " + rows[0].Nr + " " + rows[0].sequence);
            VarData v = rows[0].vlist.Single();
            Assert.AreEqual("EngineSpeed 100 40 0.5 -10", v.Name + " " + v.oValue + " " + v.nValue + " " + v.Factor + " " + v.Offset);
            // a frame the definition does not know is shown raw
            Assert.AreEqual("01 02", rows[1].data);
            Assert.AreEqual(0, rows[1].vlist.Count);
        }

        [Test]
        public void ExportIsRefusedWithoutALicenceKey()
        {
            Form1 viewer = new Form1();
            // Export runs on the test thread while the timer records and closes whatever window it
            // opens.
            List<string> seen = Drive(() => viewer.Export(), CloseOthers);
            // the key text, and no file dialog after it
            Assert.AreEqual(1, seen.Count, string.Join("\n", seen));
            StringAssert.Contains("|Key Info|No key present.", seen[0]);
            StringAssert.Contains("You need a Customer key to Export data.", seen[0]);
        }

        [Test]
        public void SyncFromAFolderFilesItsLogsInTheService()
        {
            // A client of the same hosted service the viewer uses; it checks afterwards what the
            // sync filed.
            WCF.DataloggerClient c = new WCF.DataloggerClient(address, "Admin", "Admin");
            c.ServerUp();
            string usb = Path.Combine(dir, "usb", "logs");
            Directory.CreateDirectory(usb);
            // Two logs for serial S9 with sequence numbers 3 and 4. The first holds one frame, the
            // second none, and readme.txt is present so the sync has something to skip.
            File.WriteAllBytes(Path.Combine(usb, "3_a.jlg"), Log("S9", 3, 1600000000, "1600000000.000 can0 181 8 00 64 00 00 00 00 00 00"));
            File.WriteAllBytes(Path.Combine(usb, "4_a.jlg"), Log("S9", 4, 1600000600));
            File.WriteAllText(Path.Combine(usb, "readme.txt"), "not a log");

            Form1 viewer = new Form1();
            // Given the folder that holds logs; the return value counts the files filed, here both
            // .jlg files.
            int n = viewer.SyncFolder(Path.Combine(dir, "usb"), true);
            Assert.AreEqual(2, n);
            // The log with Uptime 1600000000 and Offset 0 is looked up by 12:26:40, that instant's
            // UTC clock time.
            Assert.IsTrue(c.FileExist_M("Hauler", "H1", "S9", new DateTime(2020, 9, 13, 12, 26, 40)));
            Assert.IsTrue(c.FileSeqExist("Hauler", "H1", "S9", 4));
            // Only readme.txt is left, so both filed logs were removed from the folder and the
            // text file was left alone.
            CollectionAssert.AreEquivalent(new[] { "readme.txt" }, Directory.GetFiles(usb).Select(Path.GetFileName));
            // a second sync files nothing again
            File.WriteAllBytes(Path.Combine(usb, "4_a.jlg"), Log("S9", 4, 1600000600));
            // Sequence 4 for S9 is already filed, so rewriting the same log files nothing and the
            // count is 0.
            Assert.AreEqual(0, viewer.SyncFolder(usb, false));
        }
    }
}
