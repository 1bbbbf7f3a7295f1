using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NUnit.Framework;

namespace TestSupport
{
    /// <summary>
    /// The 023 service hosted in this process on a free loopback port, with its shipped config in a
    /// scratch folder (Dir, also the current directory) and its logs under LogDest.
    /// </summary>
    public class HostedDataLoggerService
    {
        public readonly string Dir, Address, LogDest;
        public readonly int Port = FreePort();
        // kept referenced: a client's finalizer clears DataloggerClient.Instance, which the programs use
        public readonly WCF.DataloggerClient Admin;
        private readonly WCF.DataLoggerService service = new WCF.DataLoggerService();

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public HostedDataLoggerService()
        {
            string bin = TestContext.CurrentContext.TestDirectory;
            Dir = Path.Combine(Path.GetTempPath(), "dls-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Dir, "JOY", "Datalogger"));
            foreach (string f in new[] { "AppDir.config", "castlefig.xml", "log4net.xml" })
                File.Copy(Path.Combine(bin, f), Path.Combine(Dir, f));
            File.WriteAllText(Path.Combine(Dir, "JOY", "Datalogger", "WCFserver.config"),
                "Port=" + Port + "\nLogPath=" + Path.Combine(Dir, "data") + "\nFile_type=.jlg\nFlatFileStructure=no\nCopyLogFileLocation=\n");
            Environment.CurrentDirectory = Dir;
            LogDest = Path.Combine(Dir, "data") + "/files";
            Address = "127.0.0.1:" + Port;

            // start() opens the service host before it sets up the database, and a call in between can
            // hang the client for its whole send timeout: wait for the database (state of an earlier start cleared)
            WCF.SingletonTest.Instance.SetServerState(false);
            service.start();
            DateTime until = DateTime.Now.AddSeconds(90);
            while (!WCF.SingletonTest.Instance.GetServerState())
            {
                if (DateTime.Now > until)
                    throw new TimeoutException("the DataLogger service did not set up its database");
                Thread.Sleep(200);
            }
            Admin = new WCF.DataloggerClient(Address, "Admin", "Admin");
            Assert.IsTrue(Admin.ServerUp());
        }

        public void Stop()
        {
            try { service.stop(); } catch (Exception) { }
        }
    }
}
