/*
 * Hosts an FTP-related worker as a Windows service through Topshelf, where start only spawns a
 * thread that runs ftpstart. ftpstart reads AppDir.config to find the config folder, configures
 * log4net, copies WCFserver.config and FTPserver.config into that folder when they are absent, and
 * loads their key=value lines into the instance fields. When StandAlone is "1", it creates the log
 * folders and an FTP user, starts an FtpServer on FTPPort, and starts a watchdog thread that
 * restarts the server when the port stops answering. Otherwise it waits for a DataloggerClient
 * service to report ServerUp, publishes FTPPath to FTPPath.config, and polls FTPPath/temp, asking
 * the service to sync the folder whenever log files appear. The fields set by readconfig, along
 * with serverup, wcfclient and m_theFtpServer, are shared between these threads and methods.
 */
using System;
using Topshelf;
using WCF;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Assemblies.Ftp.FileSystem;
using Assemblies.Ftp;
using log4net;
using System.Collections.Generic;

namespace FTPService
{
    public class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // HostFactory.Run blocks for the life of the service and maps Topshelf's start and
                // stop events onto a new FTPService instance.
                HostFactory.Run(x =>
                {
                    x.Service<FTPService>(c =>
                    {
                        c.SetServiceName("DataLoggerFTPService");
                        c.ConstructUsing(() => new FTPService());
                        // start returns right after spawning the ftpstart thread, so the start
                        // event finishes at once while the long-running work continues on that
                        // thread.
                        c.WhenStarted(d => d.start());
                        c.WhenStopped(d => d.stop());
                    });
                    // Allows up to five minutes for the start and stop events before Topshelf
                    // gives up on them.
                    x.SetEventTimeout(TimeSpan.FromMinutes(5));
                    x.RunAsLocalSystem();
                    x.SetDescription("DataLoggerFTPService");
                    x.SetDisplayName("DataLoggerFTPService");
                    x.SetServiceName("DataLoggerFTPService");

                });
            }
            catch (Exception ex)
            {

            }
        }
    }

    /// <summary>
    /// Keeps the hard-coded defaults in its fields until readconfig overwrites them, so any key
    /// missing from both config files keeps its default value.
    /// </summary>
    class FTPService
    {
        /// <summary>
        /// Assigned in ftpstart after log4net is configured, and used afterwards by readconfig, the
        /// watchdog and the event handlers.
        /// </summary>
        private ILog logger;
        /// <summary>
        /// Replaced by readconfig's LogPath key with "/files" appended, so "D:/logs" becomes
        /// "D:/logs/files".
        /// </summary>
        private string LogDestPath = "C:\\Data\\logfiles";
        private string Port = "19002";
        private string Username = "zephyr";
        private string Password = "<password>";
        /// <summary>
        /// Only the exact string "1" selects the standalone FTP server branch, and any other value
        /// runs the sync client branch.
        /// </summary>
        private string StandAlone = "1";
        private string FTPPort = "21";
        private string FTPNatIP = string.Empty;
        /// <summary>
        /// These defaults are passed unchanged to FtpServer.ReceiveTimeout and SendTimeout unless
        /// the FTPReceiveTimeout or FTPSendTimeout keys override them.
        /// </summary>
        private int FTPReceiveTimeout = 30;
        private int FTPSendTimeout = 10;
        /// <summary>
        /// Replaced with a new instance by KeepAliveThread whenever the local port probe fails.
        /// </summary>
        private FtpServer m_theFtpServer;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set by getAppDir, and used as the base of every config path built in this class.
        /// </summary>
        private static string confpath;
        private string Host;
        private string FTPPath;
        /// <summary>
        /// Written by DoWorkHandler on the delegate's worker thread and read by ftpstart's retry
        /// loop.
        /// </summary>
        private bool serverup;
        /// <summary>
        /// Created anew by DoWorkHandler on each connection attempt, and used afterwards by the
        /// sync loop.
        /// </summary>
        private DataloggerClient wcfclient;
        /// <summary>
        /// Counts NewConnection events minus ConnectionClosed events and is never reset, including
        /// across watchdog restarts.
        /// </summary>
        private int connectionCount;

        public void stop()
        {
        }

        public void start()
        {
            // The setup work and the endless sync loop run on this thread, not on the Topshelf
            // thread.
            Thread service = new Thread(new ThreadStart(ftpstart));
            service.Start();
        }

        public void ftpstart()
        {
            try
            {
                // getAppDir must run first because every config path starts with confpath, and
                // log4net is configured only after it, so a failure here leaves logger null.
                getAppDir();
                // The settings default is the relative file name "log4net.xml", so it resolves
                // against the current working directory.
                log4net.Config.XmlConfigurator.Configure(new FileInfo(Properties.Settings.Default.log4net));
                logger = LogManager.GetLogger(typeof(Program));
                string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Starting FTP service");
                    logger.Debug("Executing from: " + path);
                }

                //update WCFserver.config
                if (!File.Exists(confpath + "/JOY/Datalogger/WCFserver.config"))
                {
                    if (!Directory.Exists(confpath + "/JOY/Datalogger/"))
                    {
                        Directory.CreateDirectory(confpath + "/JOY/Datalogger/");
                    }
                    // A bare file name such as "WCFserver.config" resolves against the working
                    // directory, not against the executable path logged above.
                    if (File.Exists("WCFserver.config"))
                    {
                        File.Copy("WCFserver.config", confpath + "/JOY/Datalogger/WCFserver.config", true);
                        logger.Debug("Copying WCFserver.config from install dir to appdata dir");
                    }
                    else
                    {
                        logger.Error("Start - Could not find file WCFserver.config  in install dir or appdata dir");
                    }
                }

                Console.WriteLine(confpath + "/JOY/Datalogger/WCFserver.config");
                // If this file is missing, StreamReader throws, and the outer catch logs the
                // error, waits 10 s, and ftpstart then returns.
                readconfig(confpath + "/JOY/Datalogger/WCFserver.config");

                // FTPPath.config is removed at each start and written again by setFtpPath only in
                // the non-standalone branch, after the service has answered.
                File.Delete(confpath + "/JOY/Datalogger/FTPPath.config");

                try
                {
                    // Failures in this block are only logged, so the values from WCFserver.config
                    // and the defaults stay in effect.
                    if (!File.Exists(confpath + "/JOY/FTPServer/FTPserver.config"))
                    {
                        if (!Directory.Exists(confpath + "/JOY/FTPServer/"))
                        {
                            Directory.CreateDirectory(confpath + "/JOY/FTPServer/");
                        }
                        File.Copy("FTPserver.config", confpath + "/JOY/FTPServer/FTPserver.config", true);
                    }
                    // Read after WCFserver.config, so any key present in both files takes this
                    // file's value.
                    readconfig(confpath + "/JOY/FTPServer/FTPserver.config");
                }
                catch (Exception ex)
                {
                    logger.Error("Start - Could not find file FTPserver.config ." + ex);
                }

                {
                    if (StandAlone.ToUpper() == "1")
                    {
                        // Rebuilds the folder path one segment at a time. For "C:\Data\logfiles" +
                        // "\temp\", the split gives C:, Data, logfiles, temp and an empty last
                        // element that the loop skips, and dirstring grows from "\C:" to "C:\Data"
                        // and then to "C:\Data\logfiles\temp", because TrimStart drops the leading
                        // backslash.
                        string[] dirs = (LogDestPath + "\\temp\\").Split('\\');
                        string dirstring = "";
                        for (int i = 0; i < dirs.Count() - 1; i++)
                        {
                            dirstring = dirstring.TrimStart('\\') + @"\" + dirs[i];
                        }
                        DirectoryInfo di = new DirectoryInfo(dirstring.Replace('\\', Path.DirectorySeparatorChar));
                        if (!di.Exists)
                            di.Create();

                        // Create a user using the local file system
                        if (!UserData.Get().HasUser(Username))
                        {

                            try
                            {

                                // Create password
                                UserData.Get().AddUser(Username);
                                UserData.Get().SetUserPassword(Username, Password);
                                // The FTP user's root is LogDestPath/ftp, which gets temp and
                                // config subfolders next to it.
                                UserData.Get().SetUserStartingDirectory(Username, LogDestPath + "/ftp");
                                if (!Directory.Exists(LogDestPath + "/ftp/temp"))
                                {
                                    Directory.CreateDirectory(LogDestPath + "/ftp/temp");
                                }
                                if (!Directory.Exists(LogDestPath + "/ftp/config"))
                                {
                                    Directory.CreateDirectory(LogDestPath + "/ftp/config");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // A failure while creating the user is only logged, and the server
                                // still starts below.
                                logger.Error("FTP Sync Function Error:" + ex.Message);

                            }
                        }
                        //Attach to FTP Server message capture
                        FtpServerMessageHandler.Message += new FtpServerMessageHandler.MessageEventHandler(MessageHandler_Message);
                        // Connect to the file system class that supplies individual user file system class instances
                        m_theFtpServer = new FtpServer(new StandardFileSystemClassFactory());
                        m_theFtpServer.FTPNatIP = FTPNatIP;
                        m_theFtpServer.ReceiveTimeout = FTPReceiveTimeout;
                        m_theFtpServer.SendTimeout = FTPSendTimeout;
                        m_theFtpServer.ConnectionClosed += new FtpServer.ConnectionHandler(m_theFtpServer_ConnectionClosed);
                        m_theFtpServer.NewConnection += new FtpServer.ConnectionHandler(m_theFtpServer_NewConnection);
                        // Int32.Parse throws on a non-numeric FTPPort, and the outer catch handles
                        // that error.
                        m_theFtpServer.Start(Int32.Parse(FTPPort));

                        Thread Watchdog = new Thread(new ThreadStart(KeepAliveThread));
                        Watchdog.Start();
                        // DoWork blocks until the service reports ServerUp, so ftpstart waits here
                        // while the FTP server and the watchdog keep running on their own threads.
                        DoWork("server up");
                    }
                    else
                    {
                        serverup = false;
                        while (!serverup)
                        {
                            try
                            {
                                // userdata.dat is created with a default localuser("FTP", "FTP")
                                // when missing and then read back, so later runs use whatever
                                // credentials the file holds.
                                if (!File.Exists(confpath + "/JOY/FTPServer/userdata.dat"))
                                {
                                    localuser user = new localuser("FTP", "FTP");
                                    ObjectToSerialize o = new ObjectToSerialize();
                                    o.Luser = user;
                                    Serializer ser = new Serializer();
                                    ser.SerializeObject(confpath + "/JOY/FTPServer/userdata.dat", o);
                                }

                                ObjectToSerialize o1 = new ObjectToSerialize();
                                Serializer ser1 = new Serializer();
                                o1 = ser1.DeSerializeObject(confpath + "/JOY/FTPServer/userdata.dat");
                                localuser user1 = o1.Luser;
                                string Username = user1.Username;
                                string Password = user1.Password;
                                try
                                {
                                    // DoWork builds the service client (an extra unused one here
                                    // would hold Mono's net.tcp listener on its idle connection),
                                    // retries until the service answers ServerUp and then
                                    // sets serverup, which ends this loop.
                                    DoWork("server up");
                                }
                                catch (System.Exception ex)
                                {
                                    logger.Error("FTP Sync Function Error:" + ex.Message);
                                    Console.WriteLine(ex.Message);
                                }
                                if (!serverup)
                                {
                                    Console.WriteLine("Error connecting to service: Server offline");
                                    logger.Error("Error connecting to service: Server offline");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Errors from the serializer or file access land here, and are
                                // followed by a 10 s pause before the loop tries again.
                                if (ex.InnerException == null || ex.InnerException.Message == null)
                                {
                                    logger.Error("Error connecting to service: " + ex.Message);
                                }
                                else
                                {
                                    logger.Error("Error connecting to service: " + ex.Message + "\r\n" + ex.InnerException.Message);
                                }
                                Thread.Sleep(10000);
                            }
                        }
                        // Written only after the service is reachable. FTPPath holds whatever
                        // readconfig last found for the key.
                        setFtpPath(FTPPath, confpath + "/JOY/Datalogger/FTPPath.config");

                        // An initial sync of the temp folder runs once before polling starts,
                        // whether or not any files are present.
                        wcfclient.FTPSyncFolder(FTPPath + "/temp/");
                        while (true)//start loop
                        {
                            // DirSearch returns full paths, and the comparison below is
                            // case-sensitive, so a file ending in ".GZ" is not treated as a match.
                            List<string> Files = DirSearch(FTPPath + "/temp/");
                            bool filesmarked = false;
                            foreach (string relativefile in Files)
                            {
                                FileInfo fi = new FileInfo(relativefile);
                                if (fi.Extension == ".gz" || fi.Extension == ".log" || fi.Extension == ".jlg")
                                {
                                    filesmarked = true;
                                    try
                                    {
                                        // A single sync call covers the whole temp folder, so the
                                        // loop breaks after the first matching file.
                                        wcfclient.FTPSyncFolder(FTPPath + "/temp/");
                                        break;
                                    }
                                    catch (System.Exception ex)
                                    {
                                        logger.Error("FTP Sync Function Error:" + ex.Message);
                                        // Recovery rereads AppDir.config and WCFserver.config,
                                        // closes the old client, builds a new one from the
                                        // credentials in userdata.dat, checks ServerUp and retries
                                        // the sync.
                                        try
                                        {
                                            getAppDir();
                                            readconfig(confpath + "/JOY/Datalogger/WCFserver.config");
                                            if (!File.Exists(confpath + "/JOY/FTPServer/userdata.dat"))
                                            {
                                                localuser user = new localuser("FTP", "FTP");
                                                ObjectToSerialize ob = new ObjectToSerialize();
                                                ob.Luser = user;
                                                Serializer serz = new Serializer();
                                                serz.SerializeObject(confpath + "/JOY/FTPServer/userdata.dat", ob);
                                            }
                                            ObjectToSerialize o1 = new ObjectToSerialize();
                                            Serializer ser1 = new Serializer();
                                            o1 = ser1.DeSerializeObject(confpath + "/JOY/FTPServer/userdata.dat");
                                            localuser user1 = o1.Luser;
                                            string Username = user1.Username;
                                            string Password = user1.Password;
                                            wcfclient.close();
                                            wcfclient = DataloggerClient.Instance;
                                            wcfclient = new DataloggerClient(Host + ":" + Port, Username, Password);
                                            wcfclient = DataloggerClient.Instance;
                                            wcfclient.ServerUp();
                                            wcfclient.FTPSyncFolder(FTPPath + "/temp/");
                                        }
                                        catch (Exception exr)
                                        {
                                            logger.Error("FTP Sync Function Error:" + ex.Message);
                                        }
                                    }
                                }
                            }
                            // The 30 s pause applies only when no file matched, so after a sync
                            // the folder is scanned again at once.
                            if (!filesmarked)
                            {
                                Thread.Sleep(30000);
                            }
                        }
                    }
                }
            }
            catch (System.Exception exep)
            {
                // logger is null here when getAppDir or the log4net setup failed.
                if (logger != null)
                {
                    logger.Error("Exception" + exep.Message);
                }
                Thread.Sleep(10000);
            }
        }
        /// <summary>
        /// Every cycle opens a TCP connection to localhost on FTPPort, and a SocketException on
        /// Connect counts as the server being down. The thread then stops the old server and starts
        /// a new one with the same settings. A cycle lasts about 101 s, a 1 s pause in finally plus
        /// the 100 s sleep.
        /// </summary>
        public void KeepAliveThread()
        {
            while (true)
            {
                try
                {
                    using (Socket testSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {

                        try
                        {
                            try
                            {
                                testSocket.Connect("localhost", Int32.Parse(FTPPort));
                            }
                            catch (SocketException ex)
                            {
                                logger.Error("Exception" + ex.Message);

                                logger.Error("SERVER RESTART ATTEMPT");

                                m_theFtpServer.Stop();
                                // Create instance of FTP server
                                m_theFtpServer = new FtpServer(new StandardFileSystemClassFactory());

                                m_theFtpServer.FTPNatIP = FTPNatIP;
                                m_theFtpServer.ReceiveTimeout = FTPReceiveTimeout;
                                m_theFtpServer.SendTimeout = FTPSendTimeout;
                                // Events belong to each FtpServer instance, so both handlers have
                                // to be attached again to the new server.
                                m_theFtpServer.ConnectionClosed += new FtpServer.ConnectionHandler(m_theFtpServer_ConnectionClosed);
                                m_theFtpServer.NewConnection += new FtpServer.ConnectionHandler(m_theFtpServer_NewConnection);
                                m_theFtpServer.Start(Int32.Parse(FTPPort));

                            }
                        }
                        finally
                        {
                            try
                            {
                                System.Threading.Thread.Sleep(1000);
                                // When Connect failed, Shutdown on the unconnected socket raises a
                                // SocketException, which is caught and logged just below.
                                testSocket.Shutdown(SocketShutdown.Both);
                            }
                            catch (SocketException ex)
                            {
                                logger.Error("Could not perform local socket test." + ex.Message);
                            }
                            catch (System.Exception ex)
                            {
                                logger.Error("Could not perform local socket test." + ex.Message);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    logger.Error("FTP Sync Function Error:" + ex.Message);
                }
                System.Threading.Thread.Sleep(100000);
            }
        }
        /// <summary>
        /// Collects the files directly in sDir and in each of its immediate subdirectories,
        /// skipping folders whose last path segment is "config" in any case. With "X/temp/", the
        /// trailing slash makes the last segment empty, so files in the root folder are included.
        /// If an exception occurs, the method returns the files gathered up to that point.
        /// </summary>
        List<string> DirSearch(string sDir)
        {
            List<string> files = new List<string>();
            string[] dirnames = sDir.Split('\\', '/');
            try
            {
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    string[] directoryname = d.Split('\\', '/');
                    if ((!((directoryname[directoryname.Count() - 1].ToUpper() == "CONFIG"))))
                    {
                        foreach (string f in Directory.GetFiles(d))
                        {
                            files.Add(f);
                        }
                    }
                    DirSearch(d);
                }
                if ((!((dirnames[dirnames.Count() - 1].ToUpper() == "CONFIG"))))
                {
                    foreach (string f in Directory.GetFiles(sDir))
                    {
                        files.Add(f);
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("FTP Sync Function Error:" + ex.Message);
                Console.WriteLine(ex.Message);
            }
            return files;
        }
        /// <summary>
        /// Works like DirSearch, but keeps only the files of a folder whose last path segment is
        /// "NC" in any case.
        /// </summary>
        List<string> DirConfSearch(string sDir)
        {
            List<string> files = new List<string>();
            string[] dirnames = sDir.Split('\\', '/');
            try
            {
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    string[] directoryname = d.Split('\\', '/');
                    if (directoryname[directoryname.Count() - 1].ToUpper() == "NC")
                    {
                        foreach (string f in Directory.GetFiles(d))
                        {
                            files.Add(f);
                        }
                    }
                    DirSearch(d);
                }
                if (dirnames[dirnames.Count() - 1].ToUpper() == "NC")
                {
                    foreach (string f in Directory.GetFiles(sDir))
                    {
                        files.Add(f);
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("FTP Sync Function Error:" + ex.Message);
                Console.WriteLine(ex.Message);
            }
            return files;
        }

        /// <summary>
        /// BeginInvoke followed at once by EndInvoke runs DoWorkHandler on a pool thread, while the
        /// caller blocks until it finishes, and EndInvoke rethrows any exception the handler
        /// raised.
        /// </summary>
        private delegate object WorkDelegate(string arg);
        public object DoWork(string arg)
        {
            WorkDelegate work = new WorkDelegate(DoWorkHandler);
            IAsyncResult R = work.BeginInvoke(arg, null, null);
            return work.EndInvoke((System.Runtime.Remoting.Messaging.AsyncResult)R);
        }
        /// <summary>
        /// Loops until ServerUp returns true, and on each pass rereads the credentials from
        /// userdata.dat and builds a new DataloggerClient. A false result or a ServerUp exception
        /// waits 1 s before the next try, and any other exception waits 10 s.
        /// </summary>
        private object DoWorkHandler(string arg)
        {

            serverup = false;
            while (!serverup)
            {
                try
                {
                    if (!File.Exists(confpath + "/JOY/FTPServer/userdata.dat"))
                    {
                        localuser user = new localuser("FTP", "FTP");

                        ObjectToSerialize o = new ObjectToSerialize();
                        o.Luser = user;

                        Serializer ser = new Serializer();
                        ser.SerializeObject(confpath + "/JOY/FTPServer/userdata.dat", o);
                    }

                    ObjectToSerialize o1 = new ObjectToSerialize();
                    Serializer ser1 = new Serializer();
                    o1 = ser1.DeSerializeObject(confpath + "/JOY/FTPServer/userdata.dat");
                    localuser user1 = o1.Luser;
                    string Username = user1.Username;
                    string Password = user1.Password;
                    // Host is set only by readconfig, so readconfig must have run first, and Host
                    // "localhost" with Port "19002" gives "localhost:19002".
                    wcfclient = new DataloggerClient(Host + ":" + Port, Username, Password);
                    try
                    {
                        serverup = wcfclient.ServerUp();
                    }
                    catch (System.Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        logger.Error(ex.Message);
                    }
                    if (!serverup)
                    {
                        Console.WriteLine("Error connecting to service: Server offline");
                        logger.Error("Error connecting to service: Server offline");
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (System.Exception ex)
                {
                    if (ex.InnerException == null || ex.InnerException.Message == null)
                    {
                        logger.Error("Error connecting to service: " + ex.Message);
                    }
                    else
                    {
                        logger.Error("Error connecting to service: " + ex.Message + "\r\n" + ex.InnerException.Message);
                    }
                    Thread.Sleep(10000);
                }
            }
            return false;
        }

        /// <summary>
        /// The parameters shadow System.IO.Path and the static confpath field, so here they mean
        /// the folder text and the target file.
        /// </summary>
        private void setFtpPath(string Path, string confpath)
        {
            if (File.Exists(confpath))
            {
                File.Delete(confpath);
            }
            File.WriteAllText(confpath, Path);
        }

        /// <summary>
        /// Splits each line at '=' and treats the text before the first '=' as a case-sensitive
        /// key, ignoring unknown keys. The value is only the text between the first and second '=',
        /// so "Password=a=b" yields "a". A known key with no '=' throws IndexOutOfRangeException,
        /// and the caller's catch then handles it.
        /// </summary>
        private void readconfig(string filename)
        {
            StreamReader reader = new StreamReader(filename);
            String line = String.Empty;

            while ((line = reader.ReadLine()) != null)
            {
                string[] strlist = line.Split('=');
                switch (strlist[0])
                {
                    case "Port":
                        Port = strlist[1];
                        break;
                    case "Username":
                        Username = strlist[1];
                        break;
                    case "Password":
                        Password = strlist[1];
                        break;
                    case "LogPath":
                        // The "/files" suffix is appended here, so the config file holds the
                        // parent folder.
                        LogDestPath = strlist[1] + "/files";
                        break;
                    case "StandAlone":
                        StandAlone = strlist[1];
                        break;
                    case "FTPPort":
                        FTPPort = strlist[1];
                        break;
                    case "FTPPath":
                        FTPPath = strlist[1];
                        break;
                    case "FTPNATIP":
                        FTPNatIP = strlist[1];
                        // The log call here relies on logger having been configured before
                        // readconfig runs.
                        if (logger.IsDebugEnabled) { logger.Debug("FTP NAT IP set to: " + FTPNatIP); }
                        break;
                    case "FTPReceiveTimeout":
                        // An unparsable number is logged, and FTPReceiveTimeout keeps its previous
                        // value.
                        try
                        {
                            FTPReceiveTimeout = Int32.Parse(strlist[1]);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Could not parse 'FTPReceiveTimeout' : " + strlist[1]);
                        }

                        break;
                    case "FTPSendTimeout":
                        // FTPSendTimeout follows the same rule: an unparsable value is logged and
                        // the previous value is kept.
                        try
                        {
                            FTPSendTimeout = Int32.Parse(strlist[1]);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Could not parse 'FTPSendTimeout' : " + strlist[1]);
                        }
                        break;
                }
            }
            reader.Close();
            // Host is always reset to "localhost" after reading, whatever the file contains.
            Host = "localhost";
        }

        private void MessageHandler_Message(int nId, string sMessage)
        {
            // Messages raised by the FTP server go to the debug log and the console, tagged with
            // the connection id and the current time.
            if (logger.IsDebugEnabled) { logger.Debug(string.Format("({0}) <{1}> {2}", nId, DateTime.Now, sMessage)); }
            Console.WriteLine(string.Format("({0}) <{1}> {2}", nId, DateTime.Now, sMessage));
        }
        // Delegate function for FTP log
        private void m_theFtpServer_ConnectionClosed(int nId)
        {
            // Together with NewConnection, this keeps connectionCount equal to the connections the
            // server currently has open.
            connectionCount--;
            Console.WriteLine(string.Format("ConnectionClosed {0}, count now {1}", nId, connectionCount));
            if (logger.IsDebugEnabled) { logger.Debug(string.Format("ConnectionClosed {0}, count now {1}", nId, connectionCount)); }
        }
        // Delegate function for FTP log
        private void m_theFtpServer_NewConnection(int nId)
        {
            connectionCount++;
            Console.WriteLine(string.Format("NewConnection {0}, count now {1}", nId, connectionCount));
            if (logger.IsDebugEnabled) { logger.Debug(string.Format("NewConnection {0}, count now {1}", nId, connectionCount)); }
        }

        /// <summary>
        /// Takes only the first line of AppDir.config, from the working directory, as the base
        /// folder for the JOY config tree shared with the logging service. An empty file leaves
        /// confpath null, and the paths built from it then start with "/JOY".
        /// </summary>
        private void getAppDir()
        {
            // Opening AppDir.config throws when the file is missing, and this runs before logger
            // exists, so ftpstart's catch cannot log that error.
            StreamReader reader = new StreamReader("AppDir.config");
            String line = String.Empty;
            line = reader.ReadLine();
            confpath = line;
            reader.Close();
        }
    }
}
