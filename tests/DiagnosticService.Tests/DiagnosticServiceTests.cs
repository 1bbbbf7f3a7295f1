/*
 * Starts a broker, snmpd, a copied DataLogger service and a copied DiagnosticService under Mono,
 * then acts as front end and dataloggers against them. StartService sets everything up once. The
 * ordered tests share one logged-in FrontEnd, the registered OIDs, the silent datalogger and the
 * start time, while each test opens its own short-lived Datalogger connections. Rows reads the
 * service's SQLite file directly to confirm deletions that the replies don't show. StopService
 * stops both processes and keeps the run folder only when a test failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using DiagnosticSharedModels.Objects;
using DiagnosticSharedModels.Replies;
using DiagnosticSharedModels.Requests;
using Mono.Data.Sqlite;
using NUnit.Framework;

namespace DiagnosticService.Tests
{
    /// <summary>
    /// Runs DiagnosticService.exe (a copy of the build output, fresh seeded DB) against the real broker,
    /// snmpd on 127.0.0.1 and the DataLogger service, and drives it as dataloggers and front ends do.
    /// Needs root (the service's admin check).
    /// </summary>
    [TestFixture, NonParallelizable]
    public class DiagnosticServiceTests
    {
        /// <summary>
        /// Eight hex characters unique to this run. They are appended to serials, names and the
        /// temp folder, so records left by earlier runs against the same broker are not mistaken
        /// for this run's.
        /// </summary>
        static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);
        string base_dir, run_dir;
        Process service, datalogger_service;
        DateTime started;
        FrontEnd fe;
        List<RegisteredOid> oids;
        Datalogger silent;

        /// <summary>
        /// Walks up from the test output folder until it finds the solution file. Script and build
        /// paths are relative to that folder.
        /// </summary>
        static string Repo()
        {
            var dir = new DirectoryInfo(TestContext.CurrentContext.TestDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Joy.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// Runs a script through bash and waits for it. A non-zero exit fails the setup, with the
        /// script path as the message.
        /// </summary>
        static void Sh(string script)
        {
            var p = Process.Start(new ProcessStartInfo("bash", script) { UseShellExecute = false });
            p.WaitForExit();
            Assert.AreEqual(0, p.ExitCode, script);
        }

        /// <summary>
        /// File.Copy without overwrite throws if a target exists; the per-run folder starts empty,
        /// so it never does.
        /// </summary>
        static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (var d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>
        /// Counts one machine's rows in a table straight from the service's database. The 10-second
        /// timeout lets the read wait while the service holds a lock, and the machine id is bound
        /// in its string form.
        /// </summary>
        long Rows(string table, Guid machine)
        {
            using (var db = new SqliteConnection("Data Source=" + Path.Combine(run_dir, "Veltrano", "DiagnosticService", "DiagnosticService.db") + ";Default Timeout=10"))
            {
                db.Open();
                var cmd = db.CreateCommand();
                cmd.CommandText = "select count(*) from " + table + " where MachineID = @m";
                cmd.Parameters.AddWithValue("@m", machine.ToString());
                return (long)cmd.ExecuteScalar();
            }
        }

        static Process Mono(string exe, string dir)
        {
            var psi = new ProcessStartInfo("mono", exe) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // MONO_IOMAP=all makes Mono map file paths case-insensitively and accept backslashes,
            // for paths written Windows-style.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            var p = Process.Start(psi);
            // Output is redirected and read asynchronously with empty handlers, so the pipes keep
            // draining and the child never blocks on a full buffer.
            p.OutputDataReceived += (s, e) => { };
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        /// <summary>
        /// Succeeds when a TCP connect completes, meaning something listens on that port.
        /// </summary>
        static bool Answers(int port)
        {
            try { new TcpClient("127.0.0.1", port).Close(); return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// Sends SIGTERM so the process can shut down, waits up to 15 s, then kills it. Null or
        /// already exited processes are skipped, so teardown also works after a failed start.
        /// </summary>
        static void Stop(Process p)
        {
            if (p == null || p.HasExited) return;
            Process.Start("kill", "-TERM " + p.Id).WaitForExit();
            if (!p.WaitForExit(15000)) p.Kill();
        }

        [OneTimeSetUp]
        public void StartService()
        {
            // Both helper scripts must exit 0 before any service starts.
            string repo = Repo();
            Sh(Path.Combine(repo, "stubs/Apache.NMS/broker/start-broker.sh"));
            Sh(Path.Combine(repo, "006_DiagnosticService/snmpd/start-snmpd.sh"));
            base_dir = Path.Combine(Path.GetTempPath(), "DiagnosticService.Tests-" + Run);

            // the DataLogger service (023) for the logins: a copy of its build output, fresh DB, a free port
            var wcf_dir = Path.Combine(base_dir, "dataloggerservice");
            // Copies the DataLogger service build for the same configuration as these tests, taken
            // from the test folder's parent name, then deletes its database so it starts empty.
            CopyDir(Path.Combine(repo, "023_WCF", "bin", new DirectoryInfo(TestContext.CurrentContext.TestDirectory).Parent.Name, "net48"), wcf_dir);
            File.Delete(Path.Combine(wcf_dir, "datalogger.db"));
            // Binding port 0 lets the OS pick a free port. The listener stops right away so the
            // service can bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int wcf_port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var wcf_config = Path.Combine(wcf_dir, "JOY", "Datalogger", "WCFserver.config");
            // The DataLogger service config and the DiagnosticService config both carry the
            // default port, and each is rewritten to the chosen one.
            File.WriteAllText(wcf_config, File.ReadAllText(wcf_config).Replace("Port=18000", "Port=" + wcf_port));
            datalogger_service = Mono("DataLoggerService.exe", wcf_dir);

            // 006: a copy of the build output (seeded DB), polling every 2 s, logins on that port
            run_dir = Path.Combine(base_dir, "service");
            // The test output holds the DiagnosticService build with its seeded database. The copy
            // leaves the build output untouched across runs.
            CopyDir(TestContext.CurrentContext.TestDirectory, run_dir);
            var config = Path.Combine(run_dir, "Veltrano", "DiagnosticService", "DiagnosticService.config");
            // Sets polling to every 2 s; "." does not match newlines, so the element must sit on
            // one line. Later waits of 3, 5 and 6 s are sized to this interval.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "<Intervals>.*</Intervals>", "<Intervals>2</Intervals>")
                .Replace(">18000<", ">" + wcf_port + "<"));
            // The DiagnosticService checks logins against the DataLogger service, whose port must
            // answer before the DiagnosticService starts; the wait is up to 90 s.
            var deadline = DateTime.Now.AddSeconds(90);
            while (!Answers(wcf_port) && DateTime.Now < deadline) Thread.Sleep(200);
            Assert.IsTrue(Answers(wcf_port), "the DataLogger service did not start");

            service = Mono("DiagnosticService.exe", run_dir);
            // started is the reference for MachineCleaner's two-minute cycle, which the last test
            // waits on.
            started = DateTime.Now;

            fe = new FrontEnd();
            // The first machines reply proves that the service and the broker are both reachable.
            Assert.IsNotNull(fe.Poll<ReplyMachines>(() => new ReqMachines(), r => true, 90),
                "the service does not answer" + (service.HasExited ? " (it exited; it must run as root)" : ""));
            // stays connected but never pings again: MachineCleaner must set it offline (job 5)
            silent = Datalogger.Start("Silent" + Run);
            silent.Ping();

            // Logs the shared front end in with the DataLogger service's admin credentials.
            fe.Send(new FrontendRegister { Username = DataloggerUser, Password = DataloggerPassword, IsRegister = true });
            Assert.IsTrue(fe.Next<ReplyIsRegistered>(r => true).IsLoginSuccess, "login");
            // Maps OID names such as sysName to the ids that ReqSnmpResults needs.
            oids = fe.Next<List<RegisteredOid>>(l => true);
        }

        const string DataloggerUser = "Admin", DataloggerPassword = "Admin";

        [OneTimeTearDown]
        public void StopService()
        {
            if (silent != null) silent.Dispose();
            if (fe != null) fe.Dispose();
            Stop(service);
            Stop(datalogger_service);
            // The run folder holds both services' copies, databases and logs. It is removed only
            // when no test failed; otherwise its path is printed.
            if (TestContext.CurrentContext.Result.FailCount == 0) Directory.Delete(base_dir, true);
            else TestContext.Progress.WriteLine("DiagnosticService run kept in " + base_dir);
        }

        /// <summary>
        /// Returns null when the reply has no machine with that serial, which tests use to wait for
        /// registration or deletion.
        /// </summary>
        Machine MachineIn(ReplyMachines r, string serial) { return r.Machines.FirstOrDefault(m => m.Serial == serial); }

        /// <summary>
        /// Creates a script test and waits for the published list that contains it. Names carry
        /// Run, so Single finds exactly one.
        /// </summary>
        Guid ScriptTestNamed(string name, string contents = "print('ok')")
        {
            fe.Send(new RequestNewScriptTest { new_script_test = new NewScriptTest { Name = name, ParameterLine = "Host('a','b')", Contents = contents } });
            var tests = fe.Next<List<ScriptTest>>(l => l.Any(t => t.Name == name));
            Assert.IsNotNull(tests, "new script test not published");
            return tests.Single(t => t.Name == name).Id;
        }

        [Test, Order(1)]
        public void FrontendLogsInWithDataloggerServiceUser()
        {
            // Two separate front ends keep the failed login apart from the shared session.
            using (var good = new FrontEnd())
            using (var bad = new FrontEnd())
            {
                good.Send(new FrontendRegister { Username = DataloggerUser, Password = DataloggerPassword, IsRegister = true });
                var reply = good.Next<ReplyIsRegistered>(r => true);
                Assert.IsTrue(reply.IsLoginSuccess);
                // After a successful login the service sends the script tests, the OIDs and the
                // schedules.
                Assert.IsNotNull(good.Next<List<ScriptTest>>(l => true), "script tests after login");
                var sent_oids = good.Next<List<RegisteredOid>>(l => true);
                Assert.IsTrue(sent_oids.Any(o => o.Name == "sysUpTime"), "seeded OIDs after login");
                Assert.IsNotNull(good.Next<List<Schedule>>(l => true), "schedules after login");

                bad.Send(new FrontendRegister { Username = DataloggerUser, Password = DataloggerPassword + "x", IsRegister = true });
                reply = bad.Next<ReplyIsRegistered>(r => true);
                Assert.IsFalse(reply.IsLoginSuccess);
            }
        }

        [Test, Order(2)]
        public void PingRegistersMachineAndSnmpValuesAreStored()
        {
            using (var dl = Datalogger.Start("Snmp" + Run))
            {
                dl.Ping();
                var machines = fe.Next<ReplyMachines>(r => MachineIn(r, dl.Serial) != null);
                Assert.IsNotNull(machines, "machine not registered");
                var machine = MachineIn(machines, dl.Serial);
                Assert.IsTrue(machine.IsOnline);

                var sysName = oids.Single(o => o.Name == "sysName").Id;
                var sysUpTime = oids.Single(o => o.Name == "sysUpTime").Id;
                Func<FrontendRequest> request = () => new ReqSnmpResults
                {
                    MachineID = machine.Id, FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today,
                    RequestedOIDs = new List<Guid> { sysName, sysUpTime }
                };
                // Polls for up to 30 until the first row's sysName column holds the name the local
                // snmpd reports. Column 1 is sysName and column 2 is sysUpTime, in the order
                // requested.
                var table = fe.Poll<ReplySnmpResults>(request, r => r.Data.Count > 0 && (string)r.Data[0][1] == "datalogger-standin", 30);
                Assert.IsNotNull(table, "no SNMP values from snmpd");
                Assert.AreEqual(dl.Serial, table.MachineSerial);
                Assert.AreEqual("sysUpTime", table.ColumnNameDescriptions[1].Item2);
                // Uptime is stored in a colon-separated form with at least four numeric fields.
                StringAssert.IsMatch(@"^\d+:\d+:\d+:\d+", (string)table.Data[0][2]);

                // the datalogger now reports addresses where no agent answers: polling must follow them
                dl.Ping("127.0.0.2", "127.0.0.3");
                // Waiting past one 2 s round lets polling switch before the first column is
                // sampled. Five seconds later, more than two rounds on, an unchanged value shows
                // that nothing new came from the old address.
                Thread.Sleep(3000);
                var sampled = fe.Ask<ReplySnmpResults>(request(), r => true).Data[0][0];
                Thread.Sleep(5000);
                Assert.AreEqual(sampled, fe.Ask<ReplySnmpResults>(request(), r => true).Data[0][0], "still polling the old address");
            }
        }

        [Test, Order(3)]
        public void ScriptTestsSchedulesAndMachinesAreManaged()
        {
            var name = "Manage" + Run;
            var test_id = ScriptTestNamed(name);

            // A yearly cron expression and no machines, so this schedule never fires during the
            // run.
            var schedule = new Schedule
            {
                ID = Guid.NewGuid(), Name = "Yearly" + Run, CrontabExpression = "0 0 1 1 *", Parameters = "@a@",
                ScriptTestId = test_id, MachineIDs = new List<Guid>(), Description = "d"
            };
            fe.Send(new ReqUpsertSchedule { schedule = schedule });
            Assert.IsNotNull(fe.Next<List<Schedule>>(l => l.Any(s => s.ID == schedule.ID && s.ScriptTestName == name)), "upserted schedule");
            Assert.IsNotNull(fe.Ask<List<Schedule>>(new ReqSchedules(), l => l.Any(s => s.ID == schedule.ID)), "ReqSchedules");
            // an upsert naming an unknown script test leaves the stored schedule as it was
            fe.Send(new ReqUpsertSchedule { schedule = new Schedule { ID = schedule.ID, Name = "Lost" + Run, CrontabExpression = "0 0 1 1 *", Parameters = "@a@", ScriptTestId = Guid.NewGuid(), MachineIDs = new List<Guid>(), Description = "d" } });
            // The stored name still matches the first upsert.
            Assert.IsNotNull(fe.Ask<List<Schedule>>(new ReqSchedules(), l => l.Any(s => s.ID == schedule.ID && s.Name == schedule.Name)), "schedule lost by a failed upsert");
            fe.Send(new ReqDeleteSchedule { ScheduleId = schedule.ID });
            Assert.IsNotNull(fe.Next<List<Schedule>>(l => l.All(s => s.ID != schedule.ID)), "deleted schedule");

            // Disabling keeps the test listed with IsActive false; deleting it next removes it
            // from the list.
            fe.Send(new RequestEditScriptTest { Id = test_id, IsDisable = true });
            Assert.IsNotNull(fe.Next<List<ScriptTest>>(l => l.Any(t => t.Id == test_id && !t.IsActive)), "disabled test");
            Assert.IsNotNull(fe.Ask<List<ScriptTest>>(new ReqScriptTests(), l => l.Any(t => t.Id == test_id && !t.IsActive)), "ReqScriptTests");
            fe.Send(new RequestEditScriptTest { Id = test_id, IsDelete = true });
            Assert.IsNotNull(fe.Next<List<ScriptTest>>(l => l.All(t => t.Id != test_id)), "deleted test");

            // a machine with a result: deleting it removes machine, result and its SNMP polling
            var kept_test = ScriptTestNamed("Kept" + Run);
            // Before the delete, the machine has a pending result from a sent test and SNMP values
            // from polling, so the test can show that both go.
            using (var dl = Datalogger.Start("Deleted" + Run))
            {
                dl.Ping();
                var machine = MachineIn(fe.Next<ReplyMachines>(r => MachineIn(r, dl.Serial) != null), dl.Serial);
                fe.Send(new ReqSendTest { MachineIDs = new List<Guid> { machine.Id }, TestID = kept_test, TestParams = "" });
                Assert.IsNotNull(dl.NextTest("", 20), "test not sent");
                var results = new ReqTestResults { FromDate = DateTime.Today, ToDate = DateTime.Today, ScriptTestsIds = new List<Guid> { kept_test }, MachineIds = new List<Guid> { machine.Id } };
                Assert.IsNotNull(fe.Ask<ReplyScriptTestResult>(results, r => r.ScriptTestResults.Any(x => x.MachineSerial == dl.Serial)), "pending result");
                Assert.IsNotNull(fe.Ask<ReplyMachines>(new ReqMachines(), r => MachineIn(r, dl.Serial) != null), "ReqMachines");
                Assert.Greater(Rows("DiagSNMPStaticCurrVals", machine.Id), 0, "no SNMP values before the delete");

                fe.Send(new ReqDeleteMachine { MachineId = machine.Id });
                Assert.IsNotNull(fe.Next<ReplyMachines>(r => MachineIn(r, dl.Serial) == null), "machine not deleted");
                Assert.AreEqual(0, Rows("DiagScriptTestResults", machine.Id), "result not deleted");
                // Three 2 s polling rounds; any row now means polling went on for the deleted
                // machine.
                Thread.Sleep(6000);
                Assert.AreEqual(0, Rows("DiagSNMPStaticCurrVals", machine.Id), "deleted machine still polled");
            }
        }

        [Test, Order(4)]
        public void TestIsSentScriptFetchedAndResultStored()
        {
            // The contents use CRLF line ends, which come back as LF when the script is fetched.
            var test_id = ScriptTestNamed("Run" + Run, "line1\r\nline2\r\n");
            using (var dl = Datalogger.Start("Run" + Run))
            {
                dl.Ping();
                var machine = MachineIn(fe.Next<ReplyMachines>(r => MachineIn(r, dl.Serial) != null), dl.Serial);
                fe.Send(new ReqSendTest { MachineIDs = new List<Guid> { machine.Id }, TestID = test_id, TestParams = "@x@" });
                // An empty prefix accepts any test message; the wait is up to 20.
                var sent = dl.NextTest("", 20);
                Assert.IsNotNull(sent, "test not sent to the datalogger");
                // The sent line is split on semicolons: a first field that the result quotes back,
                // then the test id, then the parameters.
                var parts = sent.Split(';');
                Assert.AreEqual(test_id.ToString(), parts[1]);
                Assert.AreEqual("@x@", parts[2]);

                // The datalogger asks for the script by test id and gets back "id;script".
                dl.SendText("ReqTest", test_id.ToString());
                Assert.AreEqual(test_id + ";line1\nline2\n", dl.NextScript(20));

                // a request whose body is no test id is logged with that body
                dl.SendText("ReqTest", "no-such-test");
                string log = "";
                // Polls the service log every 0.5 s for up to 20 s. FileShare.ReadWrite is needed
                // because the service keeps the file open for writing.
                for (var until = DateTime.Now.AddSeconds(20); !log.Contains("ID: no-such-test.") && DateTime.Now < until; Thread.Sleep(500))
                    using (var reader = new StreamReader(new FileStream(Path.Combine(run_dir, "logs", "DiagnosticService.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        log = reader.ReadToEnd();
                StringAssert.Contains("requested a test with ID: no-such-test. An exception occured", log);

                var run_time = new DateTime(2024, 6, 1, 12, 0, 0, DateTimeKind.Utc);
                // The result line carries the sent line's first field, the run time in Unix
                // seconds, return code 3 and then the message. Everything after the third
                // semicolon is the message, semicolons included.
                dl.SendText("Results", parts[0] + ";" + (long)(run_time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + ";3;out;with;semicolons");
                var results = fe.Poll<ReplyScriptTestResult>(() => new ReqTestResults
                {
                    FromDate = DateTime.Today, ToDate = DateTime.Today,
                    ScriptTestsIds = new List<Guid> { test_id }, MachineIds = new List<Guid> { machine.Id }
                }, r => r.ScriptTestResults.Any(x => x.ReceivedTime != null), 20);
                Assert.IsNotNull(results, "result not stored");
                var result = results.ScriptTestResults.Single();
                Assert.AreEqual(3, result.ReturnCode);
                Assert.AreEqual("out;with;semicolons", result.ReturnMessage);
                // The stored run time is the UTC instant converted to local time.
                Assert.AreEqual(run_time.ToLocalTime(), result.RunTime);

                // a schedule due every minute sends the test by itself
                var schedule = new Schedule
                {
                    ID = Guid.NewGuid(), Name = "Minutely" + Run, CrontabExpression = "* * * * *", Parameters = "@cron@",
                    ScriptTestId = test_id, MachineIDs = new List<Guid> { machine.Id }, Description = ""
                };
                fe.Send(new ReqUpsertSchedule { schedule = schedule });
                // Waits for a test message with this id and the schedule's parameters. The wait of
                // 130 allows for the next minute boundary plus slack.
                var scheduled = dl.NextTest(";" + test_id + ";@cron@", 130);
                // The schedule is deleted before the assert, so a failure doesn't leave it sending
                // tests for the rest of the run.
                fe.Send(new ReqDeleteSchedule { ScheduleId = schedule.ID });
                Assert.IsNotNull(scheduled, "scheduled test not sent");
            }
        }

        [Test, Order(5)]
        public void MachineGoesOfflineOnDisconnectAndSilence()
        {
            var dl = Datalogger.Start("Gone" + Run);
            dl.Ping();
            Assert.IsNotNull(fe.Next<ReplyMachines>(r => MachineIn(r, dl.Serial) != null && MachineIn(r, dl.Serial).IsOnline), "not online");
            dl.Dispose();
            // Closing the connection alone marks the machine offline, without waiting for the
            // cleaner.
            Assert.IsNotNull(fe.Next<ReplyMachines>(r => MachineIn(r, dl.Serial) != null && !MachineIn(r, dl.Serial).IsOnline), "not offline after disconnect");

            // MachineCleaner runs every 2 min from the start and drops machines silent for over a minute
            var left = (int)(started.AddSeconds(200) - DateTime.Now).TotalSeconds;
            // The silent machine pinged just after start, so the cleaner's first run at about 120
            // s finds it silent for over a minute, and the 200 s deadline leaves slack. At least 5
            // is waited if that time has already passed.
            Assert.IsNotNull(fe.Poll<ReplyMachines>(() => new ReqMachines(), r => !MachineIn(r, silent.Serial).IsOnline, Math.Max(left, 5)), "silent machine still online");
        }
    }
}
