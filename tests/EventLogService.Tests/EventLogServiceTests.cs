/*
 * Integration tests in which a data logger service, hosted in the test process, files gzipped
 * loader logs for two machines. The event log service runs under mono as a child process and
 * stores alarm events in its own SQLite database. The tests read that database directly with SQL
 * and poll for results with WaitFor. OneTimeSetUp uploads the tag definitions, files a first log
 * for each machine, starts the event logger and waits for the first stored events. The ordered
 * tests then share that state, stopping and restarting the child to test the backlog and the age
 * clean-up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using Joy.TagDefinition.Client.data;
using Mono.Data.Sqlite;
using NUnit.Framework;
using TestSupport;
using WCF;

namespace EventLogService.Tests
{
    /// <summary>
    /// The 023 DataLogger service hosted in this process with loader logs of two machines (T1, T2) filed by
    /// FTPSyncFolder; the 011 event log service run as its start command runs it (mono EventLogService.exe)
    /// in its own folder and database, read back with plain SQL.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class EventLogServiceTests
    {
        /// <summary>
        /// Base time of every log; sequence n starts n hours later.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2021, 3, 1, 10, 0, 0);
        private string dir, elDir, logDest;
        private int port;
        private HostedDataLoggerService dataLogger;
        private DataloggerClient admin;
        private Process eventLogger;

        [OneTimeSetUp]
        public void StartServices()
        {
            // The hosted service supplies a temporary folder, its port, the FTP destination and an
            // admin client.
            dataLogger = new HostedDataLoggerService();
            dir = dataLogger.Dir;
            port = dataLogger.Port;
            logDest = dataLogger.LogDest;
            admin = dataLogger.Admin;
            string bin = TestContext.CurrentContext.TestDirectory;
            elDir = Path.Combine(dir, "el");
            Directory.CreateDirectory(Path.Combine(elDir, "JOY", "EventLogger"));
            // The child reads these files from its own working folder.
            foreach (string f in new[] { "AppDir.config", "log4net.xml", "JOY/EventLogger/castlefig.xml" })
                File.Copy(Path.Combine(bin, f), Path.Combine(elDir, f));

            byte[] tdf = File.ReadAllBytes(Path.Combine(bin, "data", "loader.tdf"));
            foreach (string serial in new[] { "T1", "T2" })
            {
                // The same tag file is uploaded for both serials under type Loader and model L2.
                Assert.IsTrue(admin.UploadTag_M(tdf, "Loader", "L2", serial, "joy.tdf"));
                FileLog(serial, 1, 10, 11);
            }
            // The Alarms tags of both machines are marked as event tags.
            admin.SetEventTags(new List<EventTag> { new EventTag("Loader", "L2", "T1", "Alarms"), new EventTag("Loader", "L2", "T2", "Alarms") });

            // first start: both machines are stored; a machine first seen has no position yet, so its
            // position comes from the next file the callback brings
            StartEventLogger(30);
            FileLog("T1", 2, 10, 11);
            FileLog("T2", 2, 11);
            // Three rows: T1's two events and T2's one from sequence 2. Sequence 1 isn't stored.
            Assert.IsTrue(WaitFor(() => Count("select count(*) from EventLog") == 3, 60));
        }

        [OneTimeTearDown]
        public void StopServices()
        {
            StopEventLogger();
            dataLogger.Stop();
        }

        private void StartEventLogger(int timeDelete)
        {
            // TimeDelete is the age limit that the clean-up test lowers to 7 on restart.
            File.WriteAllText(Path.Combine(elDir, "JOY", "EventLogger", "ELConfig.config"),
                "ServerIp=127.0.0.1\nServerPort=" + port + "\nSizeDelete=1000\nTimeDelete=" + timeDelete + "\n");
            // The exe path is quoted so that a folder with spaces stays one argument. The child
            // works in elDir, so its config and database live there.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "EventLogService.exe") + "\"")
            { WorkingDirectory = elDir, UseShellExecute = false, RedirectStandardOutput = true };
            eventLogger = Process.Start(psi);
            // Output is redirected and read asynchronously with an empty handler, which keeps the
            // pipe draining so the child doesn't stall on a full buffer.
            eventLogger.OutputDataReceived += (s, e) => { };
            eventLogger.BeginOutputReadLine();
            // Up to 90 s for both machines to appear in the child's database.
            Assert.IsTrue(WaitFor(() => Count("select count(*) from Machines") == 2, 90));
            Thread.Sleep(3000);   // machine callbacks are registered after the machines are stored
        }

        private void StopEventLogger()
        {
            if (eventLogger != null && !eventLogger.HasExited)
            {
                eventLogger.Kill();
                // Waits for the exit before the tests write logs or rows themselves.
                eventLogger.WaitForExit();
            }
        }

        // a loader log whose frames are alarms (severity 2) raised a second apart, filed by the service
        private void FileLog(string serial, int seq, params int[] events)
        {
            // Sequence 2 starts at Day plus 2 h. The first event is stamped 1 s after the start
            // and each later one 1 s after the one before.
            DateTime start = Day.AddHours(seq);
            var text = new StringBuilder("M_Type=Loader\nM_Model=L2\nM_Serial=" + serial + "\nUptime=" + Unix(start) +
                "\nOffset=0\nTimeZone=1\nSeq_num=" + seq + "\nM_Version=1.0\n");
            for (int i = 0; i < events.Length; i++)
            {
                long t = Unix(start) + i + 1;
                // Each line carries the time and a can0 frame whose first data byte is the event
                // id in hex (event 10 gives 0A), followed by the low four bytes of t, lowest
                // first.
                text.Append(t + ".000 can0 102 8 " + events[i].ToString("X2") + " 00 " + (t & 0xFF).ToString("X2") + " " + ((t >> 8) & 0xFF).ToString("X2") + " " +
                    ((t >> 16) & 0xFF).ToString("X2") + " " + (t >> 24).ToString("X2") + " 00 A0\n");
            }
            string temp = logDest + "/ftp/temp/";
            Directory.CreateDirectory(temp);
            // The file name is the serial followed by the sequence, e.g. T12.jlg for T1, sequence
            // 2.
            using (var gz = new GZipStream(File.Create(temp + serial + seq + ".jlg"), CompressionMode.Compress))
            {
                byte[] b = Encoding.ASCII.GetBytes(text.ToString());
                gz.Write(b, 0, b.Length);
            }
            // Asks the service to file every log in the folder.
            admin.FTPSyncFolder(temp);
        }

        /// <summary>
        /// Seconds since 1970, with no time-zone conversion.
        /// </summary>
        private static long Unix(DateTime t) { return (long)(t - new DateTime(1970, 1, 1)).TotalSeconds; }

        private object Sql(string sql, params object[] args)
        {
            // A new connection for each call, so nothing stays open while the child uses the
            // database.
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(elDir, "eventlogger.db") + ";Version=3"))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.Add(new SqliteParameter("@p" + i, args[i]));
                // Update statements return the number of rows affected; any other statement
                // returns the first column of the first row.
                return sql.StartsWith("update") ? cmd.ExecuteNonQuery() : cmd.ExecuteScalar();
            }
        }

        private long Count(string sql, params object[] args) { return Convert.ToInt64(Sql(sql, args)); }

        private long Events(string serial)
        {
            return Count("select count(*) from EventLog e join Machines m on m.MachineId = e.MachineId where trim(m.MachineSerial) = @p0", serial);
        }

        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                // Any exception, such as a table not created yet, counts as not done yet.
                try { if (condition()) return true; } catch (Exception) { }
                Thread.Sleep(500);
            }
            return false;
        }

        [Test, Order(1)]
        public void ANewLogArrivesByCallbackAndItsEventsAreStoredOnce()
        {
            long t1 = Events("T1");
            FileLog("T1", 3, 11, 10);
            Assert.IsTrue(WaitFor(() => Events("T1") == t1 + 2, 60));
            // Three more seconds with no new rows shows that each event was stored only once.
            Thread.Sleep(3000);
            Assert.AreEqual(t1 + 2, Events("T1"));
            // The machine's stored sequence follows the newest log.
            Assert.AreEqual(3, Count("select MachineSequence from Machines where MachineSerial = 'T1'"));
        }

        [Test, Order(2)]
        public void StartedAgainItStoresBothMachinesAndTheBacklogWithTexts()
        {
            // Logs filed while the event logger is down must be picked up as a backlog on restart.
            StopEventLogger();
            long t1 = Events("T1"), t2 = Events("T2");
            FileLog("T1", 4, 10);
            FileLog("T2", 4, 11, 10);
            StartEventLogger(30);

            Assert.IsTrue(WaitFor(() => Events("T1") == t1 + 1 && Events("T2") == t2 + 2, 60));
            Assert.AreEqual(2, Count("select count(*) from Machines"));
            Assert.AreEqual(4, Count("select MachineSequence from Machines where MachineSerial = 'T2'"));
            // Event texts come from the uploaded tag file; this checks the French text for event
            // 10.
            Assert.AreEqual("surchauffe", Sql("select t.Text from EventText t join Machines m on m.MachineId = t.MachineId where m.MachineSerial = 'T2' and t.EventId = 10 and t.LangId = 'fr'"));
            Assert.AreEqual(1, Count("select count(*) from Lang where LangId = 'fr'"));
        }

        [Test, Order(3)]
        public void AgeCleanUpDeletesRowsOlderThanTimeDeleteDays()
        {
            StopEventLogger();
            long all = Count("select count(*) from EventLog");
            long old = Count("select min(id) from EventLog"), recent = Count("select max(id) from EventLog");
            // The oldest row is backdated 8 days and the newest 6 days, on either side of the
            // 7-day limit given at restart.
            Sql("update EventLog set dbEntryCreated = @p0 where id = @p1", DateTime.UtcNow.AddDays(-8), old);
            Sql("update EventLog set dbEntryCreated = @p0 where id = @p1", DateTime.UtcNow.AddDays(-6), recent);
            StartEventLogger(7);

            // Only the row older than 7 days is deleted.
            Assert.IsTrue(WaitFor(() => Count("select count(*) from EventLog where id = @p0", old) == 0, 30));
            Assert.AreEqual(all - 1, Count("select count(*) from EventLog"));
            Assert.AreEqual(1, Count("select count(*) from EventLog where id = @p0", recent));
        }
    }
}
