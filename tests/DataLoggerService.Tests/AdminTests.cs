/*
 * Exercises the service's user, machine, config, Wi-Fi access point, NTP, file-store and
 * output-tag calls through DataloggerClient. All of it runs against one service instance that a
 * DataLoggerServiceTests object starts once for the fixture and stops at the end. Each test logs
 * in afresh through Login, which calls ServerUp so that bad credentials fail at once. The tests
 * share the service's database and log folder, so each one uses machine serials and names that no
 * other test here uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using NUnit.Framework;
using WCF;

namespace DataLoggerService.Tests
{
    /// <summary>
    /// The administration and file operations, through the 024 client against the service hosted
    /// in this process by DataLoggerServiceTests' start-up.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class AdminTests
    {
        /// <summary>
        /// This is a plain instance of the other fixture, used only to start the service and read
        /// its address and log folder. NUnit does not run that fixture's OneTimeSetUp for an object
        /// made with new, so Start calls StartService itself.
        /// </summary>
        private DataLoggerServiceTests host;

        [OneTimeSetUp]
        public void Start()
        {
            host = new DataLoggerServiceTests();
            host.StartService();
        }

        [OneTimeTearDown]
        public void Stop() { host.StopService(); }

        /// <summary>
        /// ServerUp is called at once, so a wrong password or an unknown user throws here. The
        /// Assert.Catch checks around Login rely on that.
        /// </summary>
        private DataloggerClient Login(string user, string password)
        {
            var c = new DataloggerClient(host.address, user, password);
            c.ServerUp();
            return c;
        }

        private DataloggerClient Admin() { return Login("Admin", "Admin"); }

        /// <summary>
        /// The file store names logs after this time to the minute. Later checks can therefore
        /// build exact paths from it, such as the 1020 stamp in 1_202103041020.jlg.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2021, 3, 4, 10, 20, 0);

        [Test]
        public void AdminManagesUsersAndAViewerIsRefusedAdminCalls()
        {
            DataloggerClient admin = Admin();
            Assert.IsTrue(admin.AddUser(new UserClass("Vic", "pw1", UserRoles.Viewer, true)));
            // A second user with an existing name is refused with false rather than replacing the
            // first, whatever its password.
            Assert.IsFalse(admin.AddUser(new UserClass("Vic", "other", UserRoles.Viewer, true)));

            DataloggerClient vic = Login("Vic", "pw1");
            // the login leaves no ambient transaction for the caller's own database work
            Assert.IsNull(System.Transactions.Transaction.Current);
            Assert.AreEqual((int)UserRoles.Viewer, vic.getUserRole());
            // Admin-only calls made by a viewer throw LoginException rather than returning false.
            Assert.Throws<WCF.Exceptions.LoginException>(() => vic.GetUsers());
            Assert.Throws<WCF.Exceptions.LoginException>(() => vic.DeleteUser(new UserClass("Admin", "", UserRoles.AdminPortal, true)));

            // an edit without a password keeps the old one
            Assert.IsTrue(admin.EditUser(new UserClass("Vic", "", UserRoles.CustomerPortal, true)));
            // The new role shows on a fresh login that still uses the old password.
            Assert.AreEqual((int)UserRoles.CustomerPortal, Login("Vic", "pw1").getUserRole());
            Assert.IsTrue(admin.EditUser(new UserClass("Vic", "pw2", UserRoles.CustomerPortal, true)));
            // Once the password is changed, the old one no longer logs in.
            Assert.Catch(() => Login("Vic", "pw1"));
            Assert.AreEqual((int)UserRoles.CustomerPortal, Login("Vic", "pw2").getUserRole());
            Assert.IsTrue(admin.GetUsers().Any(u => u.Username == "Vic" && u.Role == UserRoles.CustomerPortal && u.Active));

            Assert.IsTrue(admin.DeleteUser(new UserClass("Vic", "", UserRoles.CustomerPortal, true)));
            // Deleting a user that is already gone returns false without throwing.
            Assert.IsFalse(admin.DeleteUser(new UserClass("Vic", "", UserRoles.CustomerPortal, true)));
            Assert.IsFalse(admin.GetUsers().Any(u => u.Username == "Vic"));
            Assert.Catch(() => Login("Vic", "pw2"));
        }

        [Test]
        public void MachinesAppearWhenALogIsFiledAndCanBeSetAndDeleted()
        {
            DataloggerClient c = Admin();
            // Filing a log is the only step here that registers the machine. The sequence is
            // passed as the string "4", and GetSequence later reports 4 back.
            c.InsertFile_M(new byte[] { 1, 2, 3 }, "Loader", "L9", "M1", Day, "4", "2.0");
            Machine m = c.GetMachines().Single(x => x.Serial == "M1");
            Assert.AreEqual("Loader", m.Type);
            Assert.AreEqual("L9", m.Model);
            CollectionAssert.Contains(c.GetMachineGuid(), m.MachineId);
            CollectionAssert.Contains(c.GetDirTypes(), "Loader");
            CollectionAssert.AreEqual(new[] { "M1" }, c.GetDirSerials("Loader", "L9"));
            Assert.AreEqual(4, c.GetSequence("M1"));

            // The state is sent as the enum's name. It reads back both as that string and as the
            // parsed MachineStatus.
            c.SetMachineState("M1", MachineStatus.Logging.ToString());
            Assert.AreEqual("Logging", c.GetMachineState(m.MachineId));
            Assert.AreEqual(MachineStatus.Logging, c.GetMachines().Single(x => x.Serial == "M1").Status);
            // Last-online is compared with UtcNow, so the service must report it in UTC for the
            // five-minute bound to hold.
            Assert.Less((DateTime.UtcNow - c.GetMachineLastOnline(m.MachineId)).TotalMinutes, 5);
            StringAssert.EndsWith(";Logging", c.GetLinkHostry(m.MachineId).First());

            // Deleting the machine also removes its filed log, which FileExist_M checks for the
            // same Day.
            Assert.IsTrue(c.DeleteMachine("Loader", "L9", "M1"));
            Assert.IsFalse(c.GetMachines().Any(x => x.Serial == "M1"));
            Assert.IsFalse(c.FileExist_M("Loader", "L9", "M1", Day));
        }

        [Test]
        public void SetConfigStoresTheMachineConfigAndTellsRegisteredClients()
        {
            DataloggerClient c = Admin();
            var m = new Machine { Type = "Drill", Model = "D2", Serial = "C1" };
            var got = new ManualResetEvent(false);
            Callback.eChangeType change = Callback.eChangeType.Unknown;
            string checksum = null;
            // Callback.Instance is shared by every test, so the handler reacts only to serial C1.
            // Events for other machines would otherwise set the wait handle.
            Callback.machineConfigChanged h = (ch, t, mo, s, sum) => { if (s == "C1") { change = ch; checksum = sum; got.Set(); } };
            Callback.Instance.MachineConfigChanged += h;
            try
            {
                c.RegisterMachineCallback(m);
                // Config is CRLF-separated key=value text. The type, model and serial inside it
                // identify the machine to store it for.
                c.SetConfig("W_SSID=plant\r\nM_Type=Drill\r\nM_Serial=C1\r\nM_Model=D2\r\nFTP_User=ftp\r\nLOG_BUFF=64\r\nM_Seq=20");
                // The callback arrives asynchronously, so the test waits up to 10 seconds before
                // failing.
                Assert.IsTrue(got.WaitOne(10000));
                Assert.AreEqual(Callback.eChangeType.Config, change);
                StringAssert.IsMatch("^[0-9a-f]{32}$", checksum);
            }
            finally
            {
                // Unsubscribing in finally keeps the handler from outliving this test, even when
                // an assert above fails.
                Callback.Instance.MachineConfigChanged -= h;
            }
            // The config is written under ftp/config/type/model/serial as joy.cfg.
            Assert.IsTrue(File.Exists(host.logDest + "/ftp/config/Drill/D2/C1/joy.cfg"));

            Machine configured = c.GetMachines().Single(x => x.Serial == "C1");
            // a machine known only by its config has no log data dates
            Assert.IsNull(configured.LogDataLastEntry);
            Guid id = configured.MachineId;
            string config = c.GetConfig(id);
            foreach (string line in new[] { "M_Type=Drill", "M_Model=D2", "M_Serial=C1", "W_SSID=plant", "FTP_User=ftp", "LOG_BUFF=64" })
                CollectionAssert.Contains(config.Split(new[] { "\r\n" }, StringSplitOptions.None), line);
            CollectionAssert.Contains(c.GetMachineConfigs(), config);
            Assert.AreEqual("plant", c.GetMachineConfigClass("Drill", "D2", "C1").W_SSID);
        }

        [Test]
        public void WifiAccessPointsTheirTypesAndNtpServers()
        {
            DataloggerClient c = Admin();
            Assert.IsTrue(c.AddWifiAPType("Mesh"));
            Assert.IsTrue(c.AddWifiAPType("Tower"));
            Assert.IsFalse(c.AddWifiAPType("Mesh"));
            Assert.IsTrue(c.EditWifiAPType("Tower", "Mast"));
            // The rename replaced Tower with Mast. AreEquivalent ignores the order of the returned
            // list.
            CollectionAssert.AreEquivalent(new[] { "Mesh", "Mast" }, c.GetWifiAPTypes());

            Assert.IsTrue(c.AddWifiAP(new WifiAPClass("00:11:22:33:44:55", "Mesh", "Shovel", "SH1")));
            // The edit is keyed by the access point's MAC and changes both its type and its host
            // serial.
            Assert.IsTrue(c.EditWifiAP("00:11:22:33:44:55", new WifiAPClass("00:11:22:33:44:55", "Mast", "Shovel", "SH2")));
            WifiAPClass ap = c.GetWifiAP("00:11:22:33:44:55");
            Assert.AreEqual("Mast", ap.Type);
            Assert.AreEqual("SH2", ap.HostEquipSerial);
            Assert.AreEqual(1, c.GetWifiAPs().Count);
            Assert.IsTrue(c.DeleteWifiAP(ap));
            // An unknown MAC yields null rather than an exception.
            Assert.IsNull(c.GetWifiAP("00:11:22:33:44:55"));
            Assert.IsTrue(c.DeleteWifiAPType("Mesh"));
            CollectionAssert.AreEqual(new[] { "Mast" }, c.GetWifiAPTypes());

            Assert.IsTrue(c.addNTP("127.0.0.1"));
            Assert.IsTrue(c.addNTP("127.0.0.2"));
            // Adding an NTP server that is already listed returns false, and so does removing one
            // that is gone.
            Assert.IsFalse(c.addNTP("127.0.0.1"));
            Assert.IsTrue(c.remNTP("127.0.0.1"));
            Assert.IsFalse(c.remNTP("127.0.0.1"));
            CollectionAssert.AreEqual(new[] { "127.0.0.2" }, c.getNTP());
        }

        [Test]
        public void FilesAreAnsweredForAndDeletedOrMovedInTheStore()
        {
            DataloggerClient c = Admin();
            c.InsertFile_M(new byte[] { 1 }, "Dozer", "Z1", "F1", Day, "1", "1.0");
            c.InsertFile_M(new byte[] { 2 }, "Dozer", "Z1", "F1", Day.AddHours(1), "2", "1.0");
            // Files land at type/model/serial/yyyy/MM/dd/seq_yyyyMMddHHmm.jlg. Sequence 1 at Day
            // gives stamp 1020, and sequence 2 an hour later gives 1120.
            string first = host.logDest + "/Dozer/Z1/F1/2021/03/04/1_202103041020.jlg";
            string second = host.logDest + "/Dozer/Z1/F1/2021/03/04/2_202103041120.jlg";
            CollectionAssert.AreEqual(new byte[] { 2 }, File.ReadAllBytes(second));

            Assert.IsTrue(c.FileExist_M("Dozer", "Z1", "F1", Day));
            // The date must match to the minute, so one minute after Day finds nothing.
            Assert.IsFalse(c.FileExist_M("Dozer", "Z1", "F1", Day.AddMinutes(1)));
            // FilesExist answers per path in the given order. The path with an added .x suffix
            // does not exist, giving false, true, true.
            CollectionAssert.AreEqual(new[] { false, true, true }, c.FilesExist(new List<string> { first + ".x", second, first }));
            // GetDate gives the earliest and latest log times joined by ";". A serial with no logs
            // gives just ";".
            Assert.AreEqual("2021-03-04 10:20:00;2021-03-04 11:20:00", c.GetDate("Dozer", "Z1", "F1"));
            Assert.AreEqual(";", c.GetDate("Dozer", "Z1", "none"));
            // The window starts one minute after Day, which leaves out sequence 1. The dictionary
            // is keyed by sequence number.
            CollectionAssert.AreEqual(new Dictionary<int, string> { { 2, "2021-03-04 11:20:00" } },
                c.GetFileDates(Day.AddMinutes(1), Day.AddDays(1), "Dozer", "Z1", "F1"));

            Assert.IsTrue(c.DeleteFiles("Dozer", "Z1", "F1", new List<int> { 1 }));
            Assert.IsFalse(File.Exists(first));
            Assert.IsFalse(c.FileExist_M("Dozer", "Z1", "F1", Day));

            string moved = Path.Combine(host.logDest, "archive");
            // The moved file keeps its name but sits directly in the target folder, without the
            // type/model/serial/date folders.
            Assert.IsTrue(c.MoveFiles("Dozer", "Z1", "F1", new List<int> { 2 }, moved));
            Assert.IsFalse(File.Exists(second));
            Assert.IsTrue(File.Exists(Path.Combine(moved, "2_202103041120.jlg")));
            CollectionAssert.AreEqual(new[] { false, true }, c.FilesExist(new List<string> { second, Path.Combine(moved, "2_202103041120.jlg") }));
            // Deleting a sequence whose file is already gone returns false.
            Assert.IsFalse(c.DeleteFiles("Dozer", "Z1", "F1", new List<int> { 1 }));
        }

        [Test]
        public void SetOutputTagSendsTheMessageToTheMachinesAddress()
        {
            DataloggerClient c = Admin();
            // Binding to port 0 gets a free port from the OS. Its number goes into the machine's
            // config as LMPort, next to W_IP_Address, so the service sends to this listener.
            using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;
                c.SetConfig("M_Type=Hauler\r\nM_Model=H1\r\nM_Serial=O1\r\nW_IP_Address=127.0.0.1\r\nLMPort=" + port);
                // Only the in-memory text is changed, marking Eng.fuel as an output. The test file
                // on disk stays as it is.
                string tdf = File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "data", "joy.tdf"))
                    .Replace("name=\"Eng.fuel\" prefix=\"Eng\" type=\"UINT8\" unit=\"gal\" is_output=\"False\"",
                             "name=\"Eng.fuel\" prefix=\"Eng\" type=\"UINT8\" unit=\"gal\" is_output=\"True\"");
                // The UTF-8 byte-order mark is put in front of the text before uploading.
                Assert.IsTrue(c.UploadTag_M(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(tdf)).ToArray(), "Hauler", "H1", "O1", "joy.tdf"));
                Assert.AreEqual("1.0.0", c.GetTagVersion("Hauler", "H1", "O1"));

                var m = new Machine { Type = "Hauler", Model = "H1", Serial = "O1" };
                // The request for Eng.speed, which the edit above did not mark as output, is
                // refused with false.
                Assert.IsFalse(c.SetOutputTag(m, new TagUint16 { TagVariableName = "Eng.speed", Value = 3 }));
                Assert.IsTrue(c.SetOutputTag(m, new TagUint8 { TagVariableName = "Eng.fuel", Value = 0x2A }));

                // Receive blocks until a datagram arrives. The 10-second timeout makes a missing
                // datagram throw instead of hanging.
                listener.Client.ReceiveTimeout = 10000;
                IPEndPoint from = null;
                byte[] datagram = listener.Receive(ref from);
                Assert.AreEqual(1, datagram[0]);
                // Bytes 25 to 28 must be 00 00 01 8F, and byte 29 is a length n with the datagram
                // n + 31 bytes long. The written value 0x2A is expected at index 35, which is 30 +
                // 5.
                CollectionAssert.AreEqual(new byte[] { 0, 0, 0x01, 0x8F }, datagram.Skip(25).Take(4).ToArray());
                int length = datagram[29];
                Assert.AreEqual(31 + length, datagram.Length);
                Assert.AreEqual(0x2A, datagram[30 + 5]);
            }
        }
    }
}
