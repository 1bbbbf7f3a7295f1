/*
 * Runs the SurfaceLogging service end to end against a DataLogger service hosted in the same
 * process. One-time setup builds a scratch folder, writes both services' configs and the encrypted
 * zip password, and starts the DataLogger. It then uploads a tag file and machine config per
 * serial, files a window of logs through FTPSyncFolder, and starts SurfaceLogging. The ordered
 * tests poll the export folders until new files appear, comparing against counts taken beforehand.
 * They share the running services, the in-memory machines and the seq counter, so each test relies
 * on what earlier ones left behind, and the last test stops and restarts the DataLogger.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NUnit.Framework;
using SurfaceLogging;
using SurfaceLogging.Models;
using SurfaceLogging.Quartz.TimeClasses;
using WCF;

namespace SurfaceLogging.Tests
{
    /// <summary>
    /// The SurfaceLogging service against the 023 DataLogger service hosted in this process on a free
    /// loopback port, with logs of two drills (S1, S2) filed by FTPSyncFolder and 1-minute intervals.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class SurfaceLoggingTests
    {
        /// <summary>
        /// Export unzips with this password, and setup encrypts the same value into sl + "file", so
        /// both must stay equal.
        /// </summary>
        private const string ZipPassword = "zip-secret";
        private static readonly string[] Serials = { "S1", "S2" };
        /// <summary>
        /// sl keeps its trailing slash because paths below are built by plain concatenation;
        /// logDest is where FileLog creates the ftp/temp folder it syncs.
        /// </summary>
        private string dir, sl, address, logDest;
        private WCF.DataLoggerService service;
        /// <summary>
        /// Incremented before each FileLog and never reset, so every filed log across all tests
        /// gets its own Seq_num and file name (serial + seq).
        /// </summary>
        private int seq;

        /// <summary>
        /// Order matters: configs and working directory first, then the DataLogger, tag uploads and
        /// the first window, and only then SurfaceLogging, whose first callback per machine comes
        /// from the trailing logs.
        /// </summary>
        [OneTimeSetUp]
        public void Start()
        {
            string bin = TestContext.CurrentContext.TestDirectory;
            dir = Path.Combine(Path.GetTempPath(), "sls-" + Guid.NewGuid().ToString("N"));
            sl = dir + "/sl/";
            Directory.CreateDirectory(Path.Combine(dir, "JOY", "Datalogger"));
            Directory.CreateDirectory(sl);
            foreach (string f in new[] { "castlefig.xml", "log4net.xml" })
                File.Copy(Path.Combine(bin, f), Path.Combine(dir, f));
            // Binds to port 0 so the OS picks a free loopback port, reads it, and releases it for
            // the DataLogger config.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            // the DataLogger service reads AppDir.config from its working folder, SurfaceLogging beside its assembly
            File.WriteAllText(Path.Combine(dir, "AppDir.config"), ".");
            // This overwrites the AppDir.config in the test binary folder, so the shared
            // HostedDataLoggerService helper, which copies that file, would get the sl path from
            // here on.
            File.WriteAllText(Path.Combine(bin, "AppDir.config"), sl);
            // The service is given LogPath dir/data, and logDest below assumes it keeps its files
            // under LogPath + "/files".
            File.WriteAllText(Path.Combine(dir, "JOY", "Datalogger", "WCFserver.config"),
                "Port=" + port + "\nLogPath=" + dir + "/data\nFile_type=.jlg\nFlatFileStructure=no\nCopyLogFileLocation=\n");
            // Every interval is 1, so exports repeat quickly; Drive.temp is excluded, which the
            // first test checks by its absence.
            File.WriteAllText(sl + "surfacelogging.config",
                "[Server]\nServer_Ip=127.0.0.1\nServer_Port=" + port + "\nUserName=Admin\nPassword=Admin\n" +
                "[OutputFormat]\nDataLog=Row\nAlarmLog=Row\nParameterLog=Row\nClientLog=Row\n" +
                "[LogInterval]\nDataLogInterval=1\nParameterLogInterval=1\nAlarmLogInterval=1\n" +
                "[OutputDirectory]\nInitialDir=" + sl + "initial/\nMachineConfigDir=" + sl + "mcg/\nAlarmDir=" + sl + "alarm/\n" +
                "ClientDir=" + sl + "client/\nDataDir=" + sl + "data/\nParameterDir=" + sl + "par/\n" +
                "[ExcludedTags]\nTags=Drive.temp\n");
            // the zip password, AES-encrypted with the all-zero key and IV the service decrypts it with
            using (Aes aes = Aes.Create())
            using (var enc = aes.CreateEncryptor(new byte[32], new byte[16]))
            {
                byte[] plain = Encoding.UTF8.GetBytes(ZipPassword);
                File.WriteAllBytes(sl + "file", enc.TransformFinalBlock(plain, 0, plain.Length));
            }
            // Must precede StartDataLogger, since the DataLogger reads its AppDir.config and
            // config folder relative to the working directory.
            Environment.CurrentDirectory = dir;
            address = "127.0.0.1:" + port;
            logDest = dir + "/data/files";
            StartDataLogger();

            DataloggerClient c = Admin();
            byte[] tdf = File.ReadAllBytes(Path.Combine(bin, "data", "surface.tdf"));
            // One UTC anchor shared by the first window and the first callback logs; Unix()
            // subtracts the epoch without converting, so times must already be UTC.
            DateTime now = DateTime.UtcNow;
            foreach (string s in Serials)
            {
                // Each serial gets the same tag file, then a config whose W_SSID the config-export
                // tests look for.
                Assert.IsTrue(c.UploadTag_M(tdf, "Drill", "D1", s, "joy.tdf"), "upload");
                c.SetConfig("M_Type=Drill\r\nM_Model=D1\r\nM_Serial=" + s + "\r\nW_SSID=plant\r\nTimeZone=0\r\n");
            }
            // Filed before SurfaceLogging starts, so its first data export holds speeds 1200 and
            // 1201.
            FileWindow(c, now, 1200);

            Assert.IsTrue(new SurfaceLoggingService().Start(null), "start");
            // the first new-file callback per machine starts its exports
            foreach (string s in Serials)
                FileLog(c, s, now.AddSeconds(5), Drive(now.AddSeconds(5), 1, 0, 0, 0));
        }

        [OneTimeTearDown]
        public void Stop()
        {
            // Each step swallows its own exception so a failing callback stop still lets the
            // DataLogger stop.
            try { LogMachineHandler.Instance.StopCallback(); } catch (Exception) { }
            try { service.stop(); } catch (Exception) { }
        }

        /// <summary>
        /// Used at setup and again after the restart test stops the service.
        /// </summary>
        private void StartDataLogger()
        {
            // under Mono a DataloggerClient leaves an ambient transaction on its thread (see 19.needs),
            // which the service's start thread would take over
            System.Transactions.Transaction.Current = null;
            // A new instance each time, replacing the one stopped earlier.
            service = new WCF.DataLoggerService();
            service.start();
            DateTime until = DateTime.Now.AddSeconds(90);
            while (true)
            {
                // Exceptions before the 90-second deadline are swallowed and retried each second;
                // after the deadline the last one is rethrown.
                try { if (Admin().ServerUp()) break; }
                catch (Exception) { if (DateTime.Now > until) throw; }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// A fresh client per call, so no connection is kept between calls.
        /// </summary>
        private DataloggerClient Admin() { return new DataloggerClient(address, "Admin", "Admin"); }

        /// <summary>
        /// Seconds since the epoch with three decimals in invariant culture, for example 1.5
        /// seconds after the epoch gives "1.500".
        /// </summary>
        private static string Unix(DateTime t) { return (t - new DateTime(1970, 1, 1)).TotalSeconds.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture); }

        private static string Frame(DateTime t, string id, params int[] bytes)
        {
            // Builds one CAN line "time can0 id count hex-bytes", for example Frame(t, "100",
            // 0xB0, 4) gives "... can0 100 2 B0 04".
            return Unix(t) + " can0 " + id + " " + bytes.Length + " " + string.Join(" ", bytes.Select(b => b.ToString("X2"))) + "\n";
        }

        // speed, temp, secret, limit: 16 bits each, little endian
        private static string Drive(DateTime t, int speed, int temp, int secret, int limit)
        {
            // Speed 1200 is 0x04B0, so its two bytes are B0 then 04.
            return Frame(t, "100", speed & 0xFF, speed >> 8, temp & 0xFF, temp >> 8, secret & 0xFF, secret >> 8, limit & 0xFF, limit >> 8);
        }

        private static string Alarm(DateTime t, int id, bool on, int severity)
        {
            int sec = (int)(t - new DateTime(1970, 1, 1)).TotalSeconds;
            // Byte 0 is the id, bytes 2 to 5 the seconds little endian, byte 7 the flags; shift
            // binds tighter than |, so on with severity 2 gives 0x20 | 0x80 = 0xA0.
            return Frame(t, "102", id, 0, sec & 0xFF, (sec >> 8) & 0xFF, (sec >> 16) & 0xFF, sec >> 24, 0, (on ? 0x20 : 0) | severity << 6);
        }

        private void FileLog(DataloggerClient c, string serial, DateTime start, string frames)
        {
            // Header lines precede the frames; Uptime drops the fractional part of the Unix time.
            string text = "M_Type=Drill\nM_Model=D1\nM_Serial=" + serial + "\nUptime=" + Unix(start).Split('.')[0] +
                "\nOffset=0\nTimeZone=0\nSeq_num=" + (++seq) + "\nM_Version=1.0\n" + frames;
            string temp = logDest + "/ftp/temp/";
            Directory.CreateDirectory(temp);
            // The gzip stream is disposed before FTPSyncFolder, so the service sees a complete
            // file.
            using (var gz = new GZipStream(File.Create(temp + serial + seq + ".jlg"), CompressionMode.Compress))
            {
                byte[] b = Encoding.ASCII.GetBytes(text);
                gz.Write(b, 0, b.Length);
            }
            c.FTPSyncFolder(temp);
        }

        // An export window ends 2 minutes before the machine's last log: a log of values 2.5 minutes
        // before anchor, then a log at anchor.
        private void FileWindow(DataloggerClient c, DateTime anchor, int speed)
        {
            // With anchor 12:00:00 the first log starts at 11:57:30 with values at :31 and :32 and
            // an alarm at :33, before a window ending at 11:58:00.
            DateTime t = anchor.AddMinutes(-2.5);
            foreach (string s in Serials)
                FileLog(c, s, t, Drive(t.AddSeconds(1), speed, 300, 77, 900) + Drive(t.AddSeconds(2), speed + 1, 301, 77, 900) + Alarm(t.AddSeconds(3), 10, true, 2));
            Thread.Sleep(2000);
            foreach (string s in Serials)
                FileLog(c, s, anchor, Drive(anchor, 1, 0, 0, 0));
        }

        /// <summary>The newest export of the machine in folder (unzipped with the password), once there are more than after of them.</summary>
        private static string Export(string folder, string serial, int after = 0)
        {
            DateTime until = DateTime.Now.AddSeconds(150);
            while (true)
            {
                // Sorting by name orders by the timestamp prefix (yyyyMMdd_HHmmssfff), so the last
                // entry is the newest.
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*_Drill_" + serial + ".*").OrderBy(f => f).ToArray() : new string[0];
                if (files.Length > after)
                {
                    Thread.Sleep(500);
                    string last = files.Last();
                    if (!last.EndsWith(".zip"))
                        return File.ReadAllText(last);
                    using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(last))
                    using (var ms = new MemoryStream())
                    {
                        zip.Entries.Single().ExtractWithPassword(ms, ZipPassword);
                        return zip.Entries.Single().FileName + "\n" + Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
                // Fails the test once 150 seconds pass without more than after files.
                Assert.Less(DateTime.Now, until, "no export in " + folder);
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Returns 0 for a missing folder, giving the baseline that Export's after parameter waits
        /// past.
        /// </summary>
        private static int Count(string folder, string serial)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*_Drill_" + serial + ".*").Length : 0;
        }

        [Test, Order(1)]
        public void FirstCallbackExportsDataClientAlarmParameterAndConfigFiles()
        {
            foreach (string s in Serials)
            {
                string data = Export(sl + "data/", s);
                StringAssert.EndsWith("_Drill_" + s + ".csv", data.Split('\n')[0]);
                StringAssert.Contains("Time Stamp,Tag Alias,Sensor Value,Display Unit", data);
                StringAssert.Contains(",Drive.speed,1200,rpm", data);
                StringAssert.Contains(",Drive.speed,1201,rpm", data);
                StringAssert.Contains(",Drive.secret,77,", data);
                // Excluded by the [ExcludedTags] setting written in setup.
                StringAssert.DoesNotContain("Drive.temp", data);
                // an event tag's value is its number
                StringAssert.Contains(",Alarm.event,10,", data);

                string client = Export(sl + "client/", s);
                StringAssert.Contains(",Drive.speed,1200,rpm", client);
                StringAssert.DoesNotContain("Drive.secret", client);
                StringAssert.DoesNotContain("TagEventData", client);

                string alarm = Export(sl + "alarm/", s);
                StringAssert.EndsWith(".alm", alarm.Split('\n')[0]);
                StringAssert.Contains(",1,10,10,overheat", alarm);

                string parameters = Export(sl + "par/", s);
                StringAssert.EndsWith(".par", parameters.Split('\n')[0]);
                StringAssert.Contains(",Parameter.Limit,900,rpm", parameters);

                string config = Export(sl + "mcg/", s);
                StringAssert.EndsWith(".mcg", config.Split('\n')[0]);
                StringAssert.Contains("Serial Number," + s, config);
                StringAssert.Contains("W_SSID,plant", config);
                StringAssert.Contains("Drive.speed,UINT16,rpm", config);
            }
            // milliseconds padded: yyyyMMdd_HHmmssfff
            StringAssert.IsMatch(@"/\d{8}_\d{9}_Drill_S\d\.zip$", Directory.GetFiles(sl + "data/").First());

            // the column layout, by config
            LogMachineHandler.Instance._Config.DataLogging = "Column";
            try
            {
                // The in-memory state of S1, handed straight to the scheduler below instead of
                // waiting for the next interval.
                MachineTagValues s1 = LogMachineHandler.Instance.dataLogging._MemoryMachines.Single(m => m.MachineDetails.Serial == "S1");
                int before = Count(sl + "data/", "S1");
                Thread.Sleep(1000);
                new TagScheduler().GetTagData(s1);
                string column = Export(sl + "data/", "S1", before);
                StringAssert.Contains("Time Stamp,Tag Alias,Tag Value,Tag Display Unit", column);
                StringAssert.Contains(",Drive.speed,1200,rpm,", column);
            }
            finally
            {
                // Restored in finally so later tests still get row layout even if an assert fails.
                LogMachineHandler.Instance._Config.DataLogging = "Row";
            }
        }

        [Test, Order(2)]
        public void MachineConfigChangeWritesANewConfigurationAtOnce()
        {
            // Waits for a first config export, so the baseline count is not taken before one
            // exists.
            Export(sl + "mcg/", "S2");
            int before = Count(sl + "mcg/", "S2");
            // The SSID value itself holds '=', so the export must keep everything after the first
            // one.
            Admin().SetConfig("M_Type=Drill\r\nM_Model=D1\r\nM_Serial=S2\r\nW_SSID=mine=7\r\nTimeZone=0\r\n");
            StringAssert.Contains("W_SSID,mine=7", Export(sl + "mcg/", "S2", before));
            // Exactly one new config file, not a repeat per change.
            Assert.AreEqual(before, Count(sl + "mcg/", "S2") - 1);
        }

        /// <summary>
        /// The alarm backfill of a log dated inside an outage goes through the machine's own client: the
        /// shared one delivers the callbacks, and the next callback may hold it while it waits for the
        /// machine lock that the backfill holds.
        /// </summary>
        [Test, Order(3)]
        public void AlarmBackfillDoesWithoutTheSharedClient()
        {
            // Ten minutes back, so the alarm log is dated about 12.5 minutes ago.
            DateTime t = DateTime.UtcNow.AddMinutes(-10);
            FileLog(Admin(), "S1", t.AddMinutes(-2.5), Alarm(t.AddMinutes(-2.5), 12, true, 2));
            // once this old log is the machine's last, the scheduled alarm export has nothing to write
            MachineTagValues s1 = LogMachineHandler.Instance.dataLogging._MemoryMachines.Single(m => m.MachineDetails.Serial == "S1");
            DateTime until = DateTime.Now.AddSeconds(60);
            // Waits until the old log has become the machine's last entry.
            while (s1.MachineDetails.LogDataLastEntry > t)
            {
                Assert.Less(DateTime.Now, until, "the log was not recorded");
                Thread.Sleep(500);
            }
            Thread.Sleep(2000);
            int alarms = Count(sl + "alarm/", "S1");
            DataloggerClient shared = LogMachineHandler.Instance.client;
            // With the shared client null, the backfill can only succeed through the machine's own
            // client; finally puts it back even if the backfill throws.
            LogMachineHandler.Instance.client = null;
            try { LogMachineHandler.Instance.CompleteBackfill("Drill", "D1", "S1", t); }
            finally { LogMachineHandler.Instance.client = shared; }
            // Exactly one new alarm file, and it carries alarm id 12.
            Assert.AreEqual(alarms + 1, Count(sl + "alarm/", "S1"));
            StringAssert.Contains(",12,", Export(sl + "alarm/", "S1", alarms));
        }

        [Test, Order(4)]
        public void AfterTheDataLoggerRestartsTheServiceReconnectsAndExportsGoOn()
        {
            // A new window at speed 2400, so the post-restart export can be told apart from
            // earlier ones.
            FileWindow(Admin(), DateTime.UtcNow, 2400);
            Thread.Sleep(3000);
            int configs = Count(sl + "mcg/", "S1"), data = Count(sl + "data/", "S1");
            service.stop();

            DateTime until = DateTime.Now.AddSeconds(150);
            // Waits until SurfaceLogging marks the server down before restarting it.
            while (LogMachineHandler.Instance.ServerUp)
            {
                Assert.Less(DateTime.Now, until, "the outage was not noticed");
                Thread.Sleep(1000);
            }
            StartDataLogger();

            // the reconnect restarts the schedules: a configuration at once, and the data of the last window
            Export(sl + "mcg/", "S1", configs);
            string after = Export(sl + "data/", "S1", data);
            StringAssert.Contains(",Drive.speed,2400,rpm", after);
            until = DateTime.Now.AddSeconds(30);
            // The export alone does not prove the handler finished reconnecting, so ServerUp is
            // awaited as well.
            while (!LogMachineHandler.Instance.ServerUp)
            {
                Assert.Less(DateTime.Now, until, "the reconnect did not finish");
                Thread.Sleep(500);
            }
        }

    }
}
