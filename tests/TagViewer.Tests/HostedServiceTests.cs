/*
 * Hosts the DataLogger service once, uploads a tag definition for Hauler/H1/S9, and files one
 * three-sample log through the FTP temp folder. The test then drives TagViewerForm against the
 * service. The form is configured through Configuration.Instance before it is created, and its
 * private controls and click handlers are reached by reflection. Do pumps the message loop after
 * each handler, so list and grid updates land before the asserts.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using com.callevio.joy.TagViewer;
using Joy.TagDefinition.Client.data;
using NUnit.Framework;
using TestSupport;
using WCF;

namespace TagViewer.Tests
{
    /// <summary>
    /// The 023 service hosted in this process on a free loopback port (as tests/DataLoggerService.Tests
    /// does), with a machine's tag definition and one log filed; the TagViewer main window logs in to it.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class HostedServiceTests
    {
        string address;
        HostedDataLoggerService service;

        [OneTimeSetUp]
        public void StartService()
        {
            service = new HostedDataLoggerService();
            address = service.Address;
            string bin = TestContext.CurrentContext.TestDirectory;

            // the machine's tag definition and one log: speed 385 kph, 385 again, then 390
            DataloggerClient c = new DataloggerClient(address, "Admin", "Admin");
            c.ServerUp();
            c.UploadTag_M(File.ReadAllBytes(Path.Combine(bin, "data", "joy.tdf")), "Hauler", "H1", "S9", "joy.tdf");
            string text = "M_Type=Hauler\nM_Model=H1\nM_Serial=S9\nUptime=1600000000\nOffset=0\nSeq_num=1\nM_Version=1.2\n" +
                "1600000000.000 can0 18F 8 01 02 03 04 05 06 07 08\n" +
                "1600000001.000 can0 18F 8 01 02 03 04 05 06 07 08\n" +
                "1600000002.000 can0 18F 8 01 0C 03 04 05 06 07 08\n";
            string temp = service.LogDest + "/ftp/temp/";
            Directory.CreateDirectory(temp);
            // Disposing the GZipStream also closes the file, so the log is complete before the
            // folder is synced.
            using (var gz = new GZipStream(File.Create(temp + "1_upload.jlg"), CompressionMode.Compress))
            {
                byte[] b = Encoding.ASCII.GetBytes(text);
                gz.Write(b, 0, b.Length);
            }
            // Has the service file the logs found in the temp folder.
            c.FTPSyncFolder(temp);
        }

        [OneTimeTearDown]
        public void StopService() { service.Stop(); }

        static T Ctl<T>(Form f, string name)
        {
            return (T)f.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
        }

        static void Do(Form f, string method)
        {
            f.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, null);
            Application.DoEvents();
        }

        [Test]
        public void LogInListAndRetrieveOnChange()
        {
            ConfigData conf = new ConfigData { HostAddress = "127.0.0.1", HostPort = ushort.Parse(address.Split(':')[1]),
                RetrievalMode = ConfigData.RetrievalType.ONCHANGE, TimeZoneUsed = ClientConfiguration.TimeZoneType.UTC };
            // UTC makes the displayed times the samples' UTC times, and ONCHANGE is the mode whose
            // rows the final assert expects.
            Configuration.Instance.Config = conf;
            using (TagViewerForm form = new TagViewerForm())
            {
                form.Show();
                Ctl<TextBox>(form, "txtPassword").Text = "Admin";
                Do(form, "LoginClick");
                ListBox machines = Ctl<ListBox>(form, "lstMachines");
                // Single requires exactly one listed machine with serial S9. Selecting it and
                // pumping events fills lstTags from the uploaded definition.
                Machine m = machines.Items.Cast<Machine>().Single(x => x.Serial == "S9");
                machines.SelectedItem = m;
                Application.DoEvents();
                ListBox tags = Ctl<ListBox>(form, "lstTags");
                CollectionAssert.AreEquivalent(new[] { "Eng.speed", "Eng.fuel" }, tags.Items.Cast<object>().Select(t => t.ToString()));
                tags.SelectedItem = tags.Items.Cast<object>().Single(t => t.ToString() == "Eng.speed");
                // The window from 12:00 to 13:00 contains the three samples at 12:26:40, :41 and
                // :42 UTC, which are Uptime 1600000000 plus 0, 1 and 2 s.
                Ctl<DateTimePicker>(form, "dtFrom").Value = new DateTime(2020, 9, 13, 12, 0, 0);
                Ctl<DateTimePicker>(form, "dtTo").Value = new DateTime(2020, 9, 13, 13, 0, 0);
                Do(form, "RetrieveClick");

                ListView data = Ctl<ListView>(form, "lvData");
                var rows = data.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray();
                // In on-change mode the second 385 repeats the first and yields no row, leaving
                // 385 at :40 and 390 at :42. The status label text serves as the failure message.
                CollectionAssert.AreEqual(new[] { "2020-09-13 12:26:40.000 Eng.speed 385", "2020-09-13 12:26:42.000 Eng.speed 390" }, rows,
                    Ctl<ToolStripStatusLabel>(form, "lblStatus").Text);
            }
        }
    }
}
