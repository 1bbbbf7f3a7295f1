/*
 * Hosts the DataLogger service once for the fixture and runs the FTP service against the same
 * scratch config folder, first as a stand-alone FTP server and then in client mode. Each test
 * writes FTPserver.config, then creates and starts the service by reflection. Because the service
 * comes up on its own threads, the tests poll with WaitFor. The stand-alone test logs in, uploads,
 * and stops the server to see the watchdog restart it. The client-mode test drops a gzip log into
 * the temp folder and expects the DataLogger service to file and list it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using FluentFTP;
using FluentFTP.Exceptions;
using NUnit.Framework;
using TestSupport;
using WCF;

namespace FTPService.Tests
{
    /// <summary>
    /// The 023 DataLogger service and the 014 FTP service hosted in this process, both reading one
    /// JOY config folder in a scratch directory; the FTP service is started as Topshelf starts it.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class FTPServiceTests
    {
        private string dir;
        private string address;
        private string logDest;
        private HostedDataLoggerService dataLogger;

        [OneTimeSetUp]
        public void StartDataLoggerService()
        {
            dataLogger = new HostedDataLoggerService();
            dir = dataLogger.Dir;
            address = dataLogger.Address;
            logDest = dataLogger.LogDest;
            // StartFtpService writes FTPserver.config into this folder, and the hosted DataLogger
            // service only creates JOY/Datalogger.
            Directory.CreateDirectory(Path.Combine(dir, "JOY", "FTPServer"));
        }

        [OneTimeTearDown]
        public void StopDataLoggerService() { dataLogger.Stop(); }

        /// <summary>Writes FTPserver.config and starts a FTPService the way Program.Main's Topshelf host does.</summary>
        private object StartFtpService(string ftpServerConfig)
        {
            File.WriteAllText(Path.Combine(dir, "JOY", "FTPServer", "FTPserver.config"), ftpServerConfig);
            Type t = typeof(FTPService.Program).Assembly.GetType("FTPService.FTPService");
            // The service type is looked up by name and built with nonPublic set to true, so a
            // non-public constructor is accepted; start is then invoked as the host would.
            object service = Activator.CreateInstance(t, true);
            t.GetMethod("start").Invoke(service, null);
            return service;
        }

        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                // Any exception counts as not yet, so a refused connection keeps the loop polling
                // every 500 ms until the deadline.
                try { if (condition()) return true; } catch (Exception) { }
                Thread.Sleep(500);
            }
            return false;
        }

        [Test]
        public void StandAloneServesUploadsChecksLoginsAndIsRestartedByTheWatchdog()
        {
            int ftpPort = HostedDataLoggerService.FreePort();
            object service = StartFtpService("StandAlone=1\nFTPPort=" + ftpPort + "\nUsername=logger\nPassword=secret\n");
            Func<FtpClient> login = () => { var c = new FtpClient("127.0.0.1", "logger", "secret", ftpPort); c.Connect(); return c; };
            // The server may not be listening yet when start returns, so logging in is retried for
            // up to 30 s.
            Assert.IsTrue(WaitFor(() => { login().Disconnect(); return true; }, 30));

            using (FtpClient c = login())
            {
                Assert.AreEqual(FtpStatus.Success, c.UploadBytes(Encoding.ASCII.GetBytes("M_Type=Hauler\n"), "/temp/7_upload.jlg"));
                CollectionAssert.Contains(c.GetListing("/temp").Select(i => i.Name).ToList(), "7_upload.jlg");
            }
            // The stand-alone server's root maps to logDest/ftp, so /temp/7_upload.jlg is expected
            // on disk under logDest/ftp/temp.
            Assert.IsTrue(File.Exists(logDest + "/ftp/temp/7_upload.jlg"));
            Assert.Throws<FtpAuthenticationException>(() => new FtpClient("127.0.0.1", "logger", "wrong", ftpPort).Connect());

            // the server stops answering; the watchdog (a pass about every 101 s) starts a new one
            object server = service.GetType().GetField("m_theFtpServer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            // The private m_theFtpServer field is stopped directly, which leaves the service
            // object itself running.
            server.GetType().GetMethod("Stop").Invoke(server, null);
            // Logins must fail within 2 s, proving the stop took effect. The restart is then
            // awaited for up to 150 s, more than one watchdog pass.
            Assert.IsFalse(WaitFor(() => { login().Disconnect(); return true; }, 2));
            Assert.IsTrue(WaitFor(() => { login().Disconnect(); return true; }, 150));
        }

        [Test]
        public void ClientModeHasTheDataLoggerServiceFileALogArrivingInTemp()
        {
            string ftpPath = Path.Combine(dir, "ftproot");
            string temp = ftpPath + "/temp/";
            Directory.CreateDirectory(temp);
            StartFtpService("StandAlone=0\nFTPPath=" + ftpPath + "\n");
            string published = Path.Combine(dir, "JOY", "Datalogger", "FTPPath.config");
            // In client mode the service publishes its FTPPath to the DataLogger side in
            // FTPPath.config, and the whole file text must equal the configured path.
            Assert.IsTrue(WaitFor(() => File.Exists(published), 60));
            Assert.AreEqual(ftpPath, File.ReadAllText(published));
            Thread.Sleep(2000);

            string text = "M_Type=Hauler\nM_Model=H1\nM_Serial=F1\nUptime=1600000000\nOffset=0\nSeq_num=3\nM_Version=1.2\n" +
                "1600000000.000 can0 18F 8 01 02 03 04 05 06 07 08\n";
            var ms = new MemoryStream();
            // Disposing the GZipStream flushes the gzip trailer into ms before ToArray. The text
            // is ASCII, one byte per character, so text.Length is the byte count.
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
                gz.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
            File.WriteAllBytes(temp + "3_upload.jlg", ms.ToArray());

            // The expected path follows the header: M_Type/M_Model/M_Serial, then the UTC date and
            // time of Uptime 1600000000 (12:26), and Seq_num 3 as the name's prefix.
            string stored = logDest + "/Hauler/H1/F1/2020/09/13/3_202009131226.jlg";
            Assert.IsTrue(WaitFor(() => File.Exists(stored) && !File.Exists(temp + "3_upload.jlg"), 60));
            // Sequence 0 and a date in 2000 reach back past the single filed log, which must be
            // the only row returned.
            var rows = new DataloggerClient(address, "Admin", "Admin").GetLogsFromSeq("Hauler", "H1", "F1", 0, new DateTime(2000, 1, 1));
            Assert.AreEqual(1, rows.Count);
            Assert.AreEqual(stored, rows[0].filename);
        }
    }
}
