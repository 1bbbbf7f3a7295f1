/*
 * Runs the front end's own connection, listener and state classes against real processes the
 * fixture starts: an ActiveMQ broker on its own port, the DataLogger service from its build
 * output, and the diagnostic service from this test's output folder. Each one is configured by
 * rewriting port values in its copied config files. Setup waits for every process to answer on its
 * port and for the diagnostic service to answer a machines request, then has a simulated
 * datalogger ping the broker. Order fixes the test sequence: the first test logs in, and the later
 * ones rely on that login and on the pinged machine being listed. Teardown disconnects, stops the
 * processes and deletes the scratch folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ActiveMqManager;
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;
using DiagnosticManager.Models;
using DiagnosticManager.Services;
using DiagnosticSharedModels.Objects;
using DiagnosticSharedModels.Requests;
using NUnit.Framework;

namespace DiagnosticManager.Tests
{
    /// <summary>
    /// The front end's own ServerConnection, BackendListener and BackendStateResources against the
    /// diagnostic service (a copy of 006's build output with its seeded DB) and a datalogger on the
    /// broker. Broker and service are this fixture's own (port 61626), so no other diagnostic
    /// service takes the requests from the shared "Backend" queue. The DataLogger service (023) that
    /// the login goes through is run from its build output on a free port. Needs root (the
    /// service's admin check).
    /// </summary>
    [TestFixture, NonParallelizable]
    public class ServiceTests
    {
        /// <summary>
        /// Port is kept as text for Manager and the config rewrites; Answers gets it through
        /// int.Parse.
        /// </summary>
        const string Port = "61626", User = "Admin", Password = "Admin";
        string dir;
        Process broker, wcf, service;
        int wcf_port;
        BackendStateResources state;
        ServerConnection connection;
        Datalogger datalogger;

        /// <summary>
        /// Polls every 100 ms and tests the condition first, so a condition that is already true
        /// returns at once. It returns false only after the deadline passes with the condition
        /// still false.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int seconds)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > deadline) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        static Process Start(string file, string args, string working_dir)
        {
            // Both output streams are redirected and read asynchronously below by handlers that
            // discard the lines. Draining them keeps a chatty child from blocking on a full pipe
            // buffer.
            var psi = new ProcessStartInfo(file, args) { WorkingDirectory = working_dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // MONO_IOMAP=all makes Mono's file access in the child tolerant of case and
            // path-separator mismatches.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            var p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { };
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        static bool Answers(int port)
        {
            // A completed TCP connect means something listens on the port; a refused connect
            // throws SocketException and gives false.
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        [OneTimeSetUp]
        public void StartBrokerServiceAndFrontEnd()
        {
            var repo = new DirectoryInfo(TestContext.CurrentContext.TestDirectory);
            while (!File.Exists(Path.Combine(repo.FullName, "Joy.sln"))) repo = repo.Parent;
            dir = Path.Combine(Path.GetTempPath(), "DiagnosticManager.Tests-" + Guid.NewGuid().ToString("N"));

            // the suite's broker config on another port
            var conf = Path.Combine(dir, "broker");
            Directory.CreateDirectory(Path.Combine(conf, "data"));
            var suite_conf = Path.Combine(repo.FullName, "stubs", "Apache.NMS", "broker");
            // The suite's broker config, with every "61616" replaced by this fixture's port.
            File.WriteAllText(Path.Combine(conf, "activemq.xml"), File.ReadAllText(Path.Combine(suite_conf, "activemq.xml")).Replace("61616", Port));
            File.Copy(Path.Combine(suite_conf, "log4j.properties"), Path.Combine(conf, "log4j.properties"));
            // Runs the broker jar with its base, conf and data directories all pointing into the
            // scratch folder.
            broker = Start("java", "-Xms64m -Xmx256m -Dactivemq.home=/usr/share/activemq -Dactivemq.base=" + conf + " -Dactivemq.conf=" + conf
                + " -Dactivemq.data=" + conf + "/data -Dactivemq.classpath=/usr/share/activemq/lib/ -Dlog4j.configuration=file:" + conf + "/log4j.properties"
                + " -jar /usr/share/activemq/bin/activemq.jar start xbean:file:" + conf + "/activemq.xml", conf);
            Assert.IsTrue(WaitFor(() => Answers(int.Parse(Port)), 120), "broker did not start");

            // the DataLogger service (023) for the login: its build output on a free port, fresh DB
            var configuration = new DirectoryInfo(TestContext.CurrentContext.TestDirectory).Parent.Name;
            var wcf_dir = Path.Combine(dir, "dataloggerservice");
            CopyDir(Path.Combine(repo.FullName, "023_WCF", "bin", configuration, "net48"), wcf_dir);
            // The copied database is deleted so the DataLogger service starts with a fresh one.
            File.Delete(Path.Combine(wcf_dir, "datalogger.db"));
            // Port 0 gets a free port from the OS, and the listener is stopped so the service can
            // bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            wcf_port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var wcf_config = Path.Combine(wcf_dir, "JOY", "Datalogger", "WCFserver.config");
            // Replaces the default Port=18000 line with the free port.
            File.WriteAllText(wcf_config, File.ReadAllText(wcf_config).Replace("Port=18000", "Port=" + wcf_port));
            wcf = Start("mono", "DataLoggerService.exe", wcf_dir);

            // 006's build output, its broker and DataLogger service ports changed
            var run = Path.Combine(dir, "service");
            CopyDir(TestContext.CurrentContext.TestDirectory, run);
            var service_config = Path.Combine(run, "Veltrano", "DiagnosticService", "DiagnosticService.config");
            // Replaces the element values 61616 and 18000, the broker port and the DataLogger
            // service port, in the diagnostic service's config.
            File.WriteAllText(service_config, File.ReadAllText(service_config).Replace(">61616<", ">" + Port + "<").Replace(">18000<", ">" + wcf_port + "<"));
            Assert.IsTrue(WaitFor(() => Answers(wcf_port), 90), "DataLogger service did not start");
            // Started only after the DataLogger service answers on its port.
            service = Start("mono", "DiagnosticService.exe", run);

            // the front end's config file (%APPDATA% is $XDG_CONFIG_HOME under Mono)
            var config = Path.Combine(dir, "config");
            // Redirects this process's application data folder; the config written below points
            // the front end at the fixture's broker.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Directory.CreateDirectory(Path.Combine(config, "ExampleVendor", "DiagnosticManager"));
            File.WriteAllText(Path.Combine(config, "ExampleVendor", "DiagnosticManager", "DiagnosticManager.config"),
                "<config><broker_server_addr>127.0.0.1</broker_server_addr><broker_server_port>" + Port + "</broker_server_port></config>");

            // The serial is "Serial-" plus the first 8 hex digits of a GUID, fresh every run, so
            // Machine() matches only this run's datalogger.
            datalogger = new Datalogger("Serial-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            state = new BackendStateResources();
            connection = new ServerConnection(state);
            // Item1 tells whether the connect succeeded, and Item2 becomes the failure text of the
            // assertion.
            var connected = connection.SyncConnect();
            Assert.IsTrue(connected.Item1, connected.Item2);

            // the service is up once it answers a machines request
            int replies = 0;
            // keepSubscriberReferenceAlive: true keeps a strong reference to the handler, so the
            // counting lambda stays subscribed even though nothing else holds it.
            state.EventAggregator.GetEvent<DiagnosticManager.Events.AvailableMachinesEvent>().Subscribe(e => replies++, keepSubscriberReferenceAlive: true);
            // Each outer pass sends one machines request and waits up to 2 s for any reply. The
            // outer wait repeats this for up to 120 s, covering the diagnostic service's start-up.
            Assert.IsTrue(WaitFor(() => { connection.RequestMachines(); return WaitFor(() => replies > 0, 2); }, 120), "the service does not answer");
            // The ping goes out only once the service answers; the tests then wait for the machine
            // to show up.
            datalogger.Ping();
        }

        static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            // Copies the files, then recurses into each subfolder. File.Copy throws on an existing
            // target, so the destination has to be new, as the per-run scratch folder is.
            foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (var d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        [OneTimeTearDown]
        public void Stop()
        {
            if (connection != null)
            {
                connection.SyncDisconnectBackend();
                connection.Dispose();
            }
            if (datalogger != null) datalogger.Dispose();
            // Stops the processes in reverse start order: the diagnostic service, then the
            // DataLogger service, then the broker.
            foreach (var p in new[] { service, wcf, broker })
            {
                if (p == null || p.HasExited) continue;
                // Sends SIGTERM first and falls back to Kill if the process hasn't exited within
                // 20 s.
                Process.Start("kill", "-TERM " + p.Id).WaitForExit();
                if (!p.WaitForExit(20000)) p.Kill();
            }
            // Deletion errors are swallowed so teardown always completes.
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>
        /// Returns null until the service lists a machine with this run's serial.
        /// </summary>
        Machine Machine() { return state.AvailableMachines.FirstOrDefault(m => m.Serial == datalogger.Serial); }

        [Test, Order(1)]
        public void LogsInAndLoadsMachinesTestsAndSchedules()
        {
            // Appending "x" makes the password wrong; a refusal is expected to come with a
            // non-null message.
            var refused = connection.SyncConnectBackend(User, Password + "x");
            Assert.IsFalse(refused.Item1, "wrong password accepted");
            Assert.IsNotNull(refused.Item2);

            var login = connection.SyncConnectBackend(User, Password);
            Assert.IsTrue(login.Item1, login.Item2);
            Assert.IsTrue(state.IsSuperUser);

            // as MainWindowViewModel.start does after the login
            lock (BackendListener.InitResourcesLock)
            {
                connection.RequestSchedules();
                connection.RequestMachines();
                connection.RequestScriptTests();
            }
            Assert.IsTrue(WaitFor(() => { lock (BackendListener.InitResourcesLock) return BackendListener.HasAllInits(); }, 10));
            Assert.IsTrue(WaitFor(() => Machine() != null, 20), "pinged machine not listed");
            // sysUpTime comes from the diagnostic service's seeded database.
            Assert.IsTrue(state.RegisteredOids.Any(o => o.Name == "sysUpTime"), "seeded OIDs");
            Assert.IsNotNull(state.AvailableScriptTests);
            Assert.IsNotNull(state.Schedules);
        }

        [Test, Order(2)]
        public void SendsATestAndReadsItsResult()
        {
            Assert.IsTrue(WaitFor(() => Machine() != null, 20), "pinged machine not listed");
            var name = "Check " + datalogger.Serial;
            // The contents carry the #TestName and #Parameters NONE header lines, with an empty
            // parameter line.
            connection.RequestNewScriptTest(new NewScriptTest { Name = name, ParameterLine = "", Contents = "#TestName " + name + "\n#Parameters NONE\n" });
            Assert.IsTrue(WaitFor(() => state.AvailableScriptTests.Any(t => t.Name == name), 20), "new script test not listed");
            var test = state.AvailableScriptTests.Single(t => t.Name == name);

            connection.RequestSendTest(new ReqSendTest { MachineIDs = new List<Guid> { Machine().Id }, TestID = test.Id, TestParams = "@fast@" });
            string sent;
            // The test reaches the datalogger as text on its Tests queue, with ';'-separated
            // fields. Field 1 is the test id and field 2 the parameters; field 0 is sent back with
            // the result.
            Assert.IsTrue(datalogger.Tests.TryTake(out sent, 20000), "test not sent to the datalogger");
            var parts = sent.Split(';');
            Assert.AreEqual(test.Id.ToString(), parts[1]);
            Assert.AreEqual("@fast@", parts[2]);

            // The result text is field 0 of the received test, whole seconds since the Unix epoch
            // in UTC, 0, and the message, sent to the Results queue.
            datalogger.Send("Results", parts[0] + ";" + (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + ";0;all good");
            // Limited to today, to this test and to this machine.
            var request = new ReqTestResults
            {
                FromDate = DateTime.Today, ToDate = DateTime.Today,
                ScriptTestsIds = new List<Guid> { test.Id }, MachineIds = new List<Guid> { Machine().Id }
            };
            // Each pass asks for results again and waits 2 s for one with a ReceivedTime, for up
            // to 30 s in all.
            Assert.IsTrue(WaitFor(() =>
            {
                connection.RequestScriptTestResults(request);
                return WaitFor(() => state.ScriptTestResults.Any(r => r.ReceivedTime != null), 2);
            }, 30), "result not read back");
            // Single holds because both the test and the machine were created in this run.
            var result = state.ScriptTestResults.Single();
            Assert.AreEqual("all good", result.ReturnMessage);
            Assert.AreEqual(datalogger.Serial, result.MachineSerial);
            Assert.AreEqual(name, result.ScriptTestName);
        }

        [Test, Order(3)]
        public void UpsertedScheduleComesBack()
        {
            Assert.IsTrue(WaitFor(() => state.AvailableScriptTests.Count > 0 && Machine() != null, 20));
            var test = state.AvailableScriptTests[0];
            // The crontab 0 1 * * * means 01:00 every day.
            var schedule = new Schedule
            {
                ID = Guid.NewGuid(), Name = "Nightly", Description = "d", CrontabExpression = "0 1 * * *", Parameters = "",
                ScriptTestId = test.Id, ScriptTestName = test.Name, MachineIDs = new List<Guid> { Machine().Id }
            };
            connection.RequestUpsertSchedule(schedule);
            Assert.IsTrue(WaitFor(() => state.Schedules.Any(s => s.ID == schedule.ID && s.CrontabExpression == "0 1 * * *"), 20), "schedule not listed");
            connection.RequestDeleteSchedule(schedule.ID);
            // All is true on an empty list, so a schedule list with nothing in it counts as
            // deleted.
            Assert.IsTrue(WaitFor(() => state.Schedules.All(s => s.ID != schedule.ID), 20), "schedule not deleted");
        }

        /// <summary>A datalogger on the broker: pings, and takes the tests sent to it.</summary>
        class Datalogger : IDisposable
        {
            public readonly string Serial;
            public readonly BlockingCollection<string> Tests = new BlockingCollection<string>();
            readonly Manager mq;

            public Datalogger(string serial)
            {
                Serial = serial;
                // Each simulated datalogger gets its own Manager, with a client id built from its
                // serial.
                mq = new Manager("127.0.0.1", Port, "Datalogger-" + serial);
                // The queue name ends in the same type, model and serial that Ping sends as
                // properties. The callback adds each message's text to Tests.
                mq.AddSubscriber(new QueueSubscriber("Tests.DL.X1." + serial, m => Tests.Add(((ActiveMQTextMessage)m).Text)));
                mq.Connect();
            }

            public void Ping()
            {
                // A producer on the Manager's session, disposed after its single send.
                using (var producer = mq.Session.CreateProducer(new ActiveMQQueue("Ping")))
                {
                    // The body is empty; the datalogger's identity and addresses travel as string
                    // properties.
                    var message = producer.CreateBytesMessage(new byte[0]);
                    message.Properties.SetString("M_TYPE", "DL");
                    message.Properties.SetString("M_MODEL", "X1");
                    message.Properties.SetString("M_SERIAL", Serial);
                    message.Properties.SetString("E_IP_Address", "127.0.0.1");
                    message.Properties.SetString("W_IP_Address", "127.0.0.1");
                    // Persistent, with a one-minute time to live on the broker.
                    producer.Send(message, MsgDeliveryMode.Persistent, MsgPriority.Normal, TimeSpan.FromMinutes(1));
                }
            }

            public void Send(string queue, string text)
            {
                using (var producer = mq.Session.CreateProducer(new ActiveMQQueue(queue)))
                    producer.Send(producer.CreateTextMessage(text), MsgDeliveryMode.Persistent, MsgPriority.Normal, TimeSpan.FromMinutes(1));
            }

            public void Dispose() { mq.Dispose(); }
        }
    }
}
