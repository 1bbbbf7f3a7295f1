/*
 * Hosts the data logger service in the test process through HostedDataLoggerService, which
 * supplies a scratch folder, a loopback address and a log folder that these tests and AdminTests
 * read. StartService and StopService bracket the fixture. The tests act through DataloggerClient
 * and check the files on disk, the database through WCF.Users and WCF.SiteConfig, and events
 * raised on the shared Callback.Instance. Logs reach the service by being written to ftp/temp and
 * handed to FTPSyncFolder, which files them by type, model, serial and date. Several tests share
 * serial S3 but use different sequence numbers and uptimes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Joy.TagDefinition.Client.data;
using NUnit.Framework;
using TestSupport;
using WCF;

namespace DataLoggerService.Tests
{
    /// <summary>
    /// The 023 service hosted in this process on a free loopback port, with its shipped config in a
    /// scratch folder, driven through the 024 client library as the other programs drive it.
    /// </summary>
    [TestFixture, NonParallelizable]
    public partial class DataLoggerServiceTests
    {
        private string dir;
        /// <summary>
        /// These fields are internal so that AdminTests can read the address and log folder.
        /// </summary>
        internal string address;
        internal string logDest;
        private HostedDataLoggerService service;

        [OneTimeSetUp]
        public void StartService()
        {
            // StartService only constructs the host and copies its folder, address and log
            // location into the fields.
            service = new HostedDataLoggerService();
            dir = service.Dir;
            address = service.Address;
            logDest = service.LogDest;
        }

        [OneTimeTearDown]
        public void StopService() { service.Stop(); }

        /// <summary>
        /// Unlike AdminTests.Login, this does not call ServerUp, so bad credentials fail only at
        /// the first call.
        /// </summary>
        private DataloggerClient Admin() { return new DataloggerClient(address, "Admin", "Admin"); }

        private static Machine NewMachine(string serial)
        {
            return new Machine { Type = "Hauler", Model = "H1", Serial = serial };
        }

        // a datalogger log: header lines, then CAN frames, gzip-compressed as the loggers upload it
        private static byte[] Log(int seq, long uptime)
        {
            // The serial is always S3, whatever the arguments. Each log has LF-separated header
            // keys followed by one CAN frame line stamped with the uptime.
            string text = "M_Type=Hauler\nM_Model=H1\nM_Serial=S3\nUptime=" + uptime + "\nOffset=0\nSeq_num=" + seq + "\nM_Version=1.2\n" +
                uptime + ".000 can0 18F 8 01 02 03 04 05 06 07 08\n";
            // The GZipStream must be disposed before ToArray so that its trailer is written.
            // MemoryStream.ToArray still works after the stream is closed.
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
            {
                byte[] b = Encoding.ASCII.GetBytes(text);
                gz.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        private string FileLog(DataloggerClient c, int seq, long uptime)
        {
            string temp = logDest + "/ftp/temp/";
            Directory.CreateDirectory(temp);
            File.WriteAllBytes(temp + seq + "_upload.jlg", Log(seq, uptime));
            // The sync moves the file out of temp, so the returned path is where the upload was,
            // not where it ends up.
            c.FTPSyncFolder(temp);
            return temp + seq + "_upload.jlg";
        }

        [Test]
        public void ServiceStartsWithItsDatabaseAndDefaultUsers()
        {
            Assert.IsTrue(File.Exists(Path.Combine(dir, "datalogger.db")));
            // This maps each username to its role id, read straight from the database in this
            // process.
            var users = WCF.Users.FindAll().ToDictionary(u => u.Username, u => u.RoleTypeId);
            Assert.AreEqual(1, users["Admin"]);
            Assert.AreEqual(5, users["Customer"]);
            Assert.AreEqual(6, users["FTP"]);
            Assert.AreEqual(7, users["LinkMonitor"]);
            Assert.IsNotNull(WCF.SiteConfig.FindAll());
        }

        [Test]
        public void LoginGivesTheUsersRoleAndAWrongPasswordIsRefused()
        {
            DataloggerClient c = Admin();
            Assert.IsTrue(c.ServerUp());
            Assert.AreEqual(1, c.getUserRole());
            Assert.AreEqual("1.3.0", c.GetServiceVersion());
            Assert.Greater(c.GetServerDetails().DiskTotalSize, 0);
            Assert.AreEqual(6, new DataloggerClient(address, "FTP", "FTP").getUserRole());

            // A wrong password fails on ServerUp, and an unknown user fails on getUserRole.
            Assert.Catch(() => new DataloggerClient(address, "Admin", "wrong").ServerUp());
            Assert.Catch(() => new DataloggerClient(address, "Nobody", "Admin").getUserRole());
        }

        [Test]
        public void FtpSyncFilesALogAndNotifiesRegisteredClients()
        {
            DataloggerClient c = Admin();
            var got = new ManualResetEvent(false);
            string notified = null;
            Callback.newFileCallback h = (t, m, s, date, seq, file) => { if (s == "S3") { notified = file; got.Set(); } };
            Callback.Instance.MyFileCallback += h;
            try
            {
                c.RegisterMachineCallback(new Machine { Type = "Hauler", Model = "H1", Serial = "S3" });
                string upload = FileLog(c, 5, 1600000000);

                // The folder and stamp show Uptime 1600000000 read as Unix seconds, giving a 12:26
                // stamp. Uptime 1600000200 later gives 12:30 for sequence 6.
                string stored = logDest + "/Hauler/H1/S3/2020/09/13/5_202009131226.jlg";
                Assert.IsTrue(File.Exists(stored));
                Assert.IsFalse(File.Exists(upload));
                // A log that is already gzip-compressed is stored byte-for-byte as uploaded.
                CollectionAssert.AreEqual(Log(5, 1600000000), File.ReadAllBytes(stored));
                // Sequence 0 and a start date in the year 2000 take in every log for the machine.
                var rows = c.GetLogsFromSeq("Hauler", "H1", "S3", 0, new DateTime(2000, 1, 1));
                Assert.AreEqual(1, rows.Count);
                Assert.AreEqual(stored, rows[0].filename);
                Assert.IsTrue(c.FileSeqExist("Hauler", "H1", "S3", 5));
                Assert.IsTrue(got.WaitOne(10000));
                Assert.AreEqual(stored, notified);

                // the same sequence again is not filed a second time
                FileLog(c, 5, 1600000100);
                // The repeat upload has an uptime 100 s later, which would stamp 12:28, yet the
                // count stays 1. Duplicates are therefore caught by sequence number, not by time.
                Assert.AreEqual(1, c.GetLogsFromSeq("Hauler", "H1", "S3", 0, new DateTime(2000, 1, 1)).Count);

                // a plain-text log is stored gzip-compressed
                var text = new MemoryStream();
                // The gzip log is decompressed to plain text and written with a .txt name.
                using (var gz = new GZipStream(new MemoryStream(Log(6, 1600000200)), CompressionMode.Decompress)) gz.CopyTo(text);
                File.WriteAllBytes(logDest + "/ftp/temp/6_upload.txt", text.ToArray());
                c.FTPSyncFolder(logDest + "/ftp/temp/");
                var stored6 = new MemoryStream();
                // The stored file still gets the .jlg name and decompresses back to the uploaded
                // text.
                using (var gz = new GZipStream(File.OpenRead(logDest + "/Hauler/H1/S3/2020/09/13/6_202009131230.jlg"), CompressionMode.Decompress)) gz.CopyTo(stored6);
                CollectionAssert.AreEqual(text.ToArray(), stored6.ToArray());
            }
            finally
            {
                Callback.Instance.MyFileCallback -= h;
            }
        }

        [Test]
        public void UploadedDefinitionsAreStoredAndGivenBack()
        {
            DataloggerClient c = Admin();
            Machine m = NewMachine("S4");
            var got = new ManualResetEvent(false);
            Callback.newTagCallback h = (t, mo, s) => { if (s == "S4") got.Set(); };
            Callback.Instance.MyTagCallback += h;
            try
            {
                c.RegisterMachineCallback(m);
                byte[] tdf = File.ReadAllBytes(Path.Combine(TestContext.CurrentContext.TestDirectory, "data", "joy.tdf"));
                // The CAN definition is XML with a byte-order mark. It is stored as joy.dlm in the
                // machine's config folder.
                byte[] jcm = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<project><variables /></project>")).ToArray();
                byte[] peers = Encoding.UTF8.GetBytes("<peers><peer ip=\"127.0.0.1\"/></peers>");

                Assert.IsTrue(c.UploadTag_M(tdf, m.Type, m.Model, m.Serial, "joy.tdf"));
                Assert.IsTrue(c.UploadCAN_M(jcm, m.Type, m.Model, m.Serial));
                Assert.IsTrue(c.UploadPeers_M(peers, m.Type, m.Model, m.Serial));

                Assert.IsTrue(got.WaitOne(10000));
                // Each definition comes back byte-for-byte as uploaded, including any byte-order
                // mark.
                CollectionAssert.AreEqual(tdf, c.GetTagDefinition(m.Type, m.Model, m.Serial));
                CollectionAssert.AreEqual(jcm, c.GetCanDefinition(m.Type, m.Model, m.Serial));
                CollectionAssert.AreEqual(peers, c.GetPeerDefinition(m.Type, m.Model, m.Serial));
                // The test tdf defines exactly Eng.speed and Eng.fuel. Both calls list those
                // names, in any order.
                CollectionAssert.AreEquivalent(new[] { "Eng.speed", "Eng.fuel" }, c.GetTagDefinitions(m.Type, m.Model, m.Serial).Select(t => t.TagName));
                CollectionAssert.AreEquivalent(new[] { "Eng.speed", "Eng.fuel" }, c.GetTags(m.Type, m.Model, m.Serial));

                string config = logDest + "/ftp/config/Hauler/H1/S4/";
                Assert.IsTrue(File.Exists(config + "joy.tdf"));
                Assert.IsTrue(File.Exists(config + "joy.dlm"));
                Assert.IsTrue(File.Exists(config + "peers.xml"));
                // The checksum file in the config folder names joy.tdf.
                StringAssert.Contains("joy.tdf", File.ReadAllText(config + "checksum"));
            }
            finally
            {
                Callback.Instance.MyTagCallback -= h;
            }
        }

        [Test]
        public void SiteConfigEventTagsAndLogFileDetails()
        {
            DataloggerClient c = Admin();
            c.SetSiteConfig("W_SSID=plant\r\nTimeZone=2\r\nLOG_BUFF=64");
            string site = c.GetSiteConfig();
            // Each key read back ends in CRLF except the last, whose check has no line break.
            StringAssert.Contains("W_SSID=plant\r\n", site);
            StringAssert.Contains("TimeZone=2\r\n", site);
            StringAssert.Contains("LOG_BUFF=64", site);

            // an uploaded config that names no machine does not stop the sync
            string machineDir = logDest + "/ftp/config/Hauler/H1/S3/";
            // The NC subfolder holds a config that names no machine type, model or serial.
            Directory.CreateDirectory(machineDir + "NC");
            File.WriteAllText(machineDir + "joy.cfg", "M_Type=Hauler\r\nM_Model=H1\r\nM_Serial=S3\r\n");
            File.WriteAllText(machineDir + "NC/joy.cfg", "W_SSID=other\r\n");
            FileLog(c, 7, 1600003600);
            // After the sync the NC config is gone, and the machine's own joy.cfg is left exactly
            // as written.
            Assert.IsFalse(File.Exists(machineDir + "NC/joy.cfg"));
            Assert.AreEqual("M_Type=Hauler\r\nM_Model=H1\r\nM_Serial=S3\r\n", File.ReadAllText(machineDir + "joy.cfg"));
            FileLog(c, 8, 1600007200);
            c.SetEventTags(new List<EventTag> { new EventTag("Hauler", "H1", "S6", "Eng.speed") });
            // An event tag for S6, a machine never filed, is not reported by GetEventMachines.
            Assert.AreEqual(0, c.GetEventMachines().Count(x => x.Serial == "S6"));
            c.SetEventTags(new List<EventTag> { new EventTag("Hauler", "H1", "S3", "Eng.speed") });
            var machines = c.GetEventMachines();
            Assert.AreEqual(1, machines.Count);
            Assert.AreEqual("S3", machines[0].Serial);
            // Single shows that only one event tag remains after the second SetEventTags.
            Assert.AreEqual("Eng.speed", c.GetEventTags().Single().tag);

            List<SeqFile> after7 = c.GetLogsFromSeq("Hauler", "H1", "S3", 7, new DateTime(2000, 1, 1));
            // Only sequences above 7 are returned, so just 8.
            Assert.AreEqual(new[] { 8 }, after7.Select(s => s.seq).ToArray());

            // Uptimes 1600003600 and 1600007200 stamp 13:26 and 14:26, inside this 13:00–15:00
            // window. Sequences 5 and 6, stamped 12:26 and 12:30, fall outside it.
            List<LogFileDetails> details = c.GetMachineLogFileDetails(new DateTime(2020, 9, 13, 13, 0, 0), new DateTime(2020, 9, 13, 15, 0, 0), "Hauler", "H1", "S3");
            CollectionAssert.AreEqual(new uint[] { 7, 8 }, details.Select(d => d.SequenceNo).ToArray());
        }
    }
}
