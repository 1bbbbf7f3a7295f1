/*
 * Moves the single stored site configuration record to and from CRLF-separated key=value text, and
 * loads service settings from a key=value file when the service is constructed. GetSiteConfig
 * turns the record into text, and SetSiteConfig parses text of the same shape back onto the record
 * before persisting it. The constructor finds the configuration folder through AppDir.config and
 * copies in a default WCFserver.config if none is there. It then reads port, log path, file type,
 * certificate and copy settings into fields that keep their defaults when reading fails. The
 * remaining helpers support log handling: directory listings filtered by folder name, whole-file
 * and line reads, gzip compression and decompression, and readers for a file's last line or its
 * leading header lines.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Castle.ActiveRecord;
using Joy.TagDefinition.Client;
using log4net;
using System.Text;
using Joy.TagDefinition.Client.data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using Jint;
using JintEngine = Jint.Engine;



namespace WCF
{
    public partial class DataLoggerService : IDataLoggerService
    {

        #region Network Config
        /// <summary>
        /// Builds the reply from the first stored SiteConfig record. Each property becomes one
        /// "Key=Value" line, joined with CRLF and with no trailing line break, so SetSiteConfig can
        /// read the same text back.
        /// </summary>
        public String GetSiteConfig()
        {

            // Stays empty unless the record is read, so any exception below makes the method
            // return an empty string rather than partial text.
            String sitelist = "";

            try
            {
                List<String> configArray = new List<string>();
                // Only the first record is used, and SetSiteConfig updates that same record, so
                // the two methods always work on one row.
                SiteConfig sc = SiteConfig.FindFirst();
                if (sc == null)
                {
                    // With no stored record, callers get a template in which every key has an
                    // empty value. They get blank fields rather than an error or an empty string.
                    return "W_SSID=\r\nW_Security_Type=\r\nW_Encryption_Type=\r\nW_EAP_Timeout=\r\nW_EAP_ServerIP=\r\n" +
                          "W_EAP_Port=\r\nW_Encryption_Key=\r\nW_Key=\r\nW_IP_Address=\r\nW_Subnet_mask=\r\nW_Gateway=\r\nW_Min_Speed=\r\n" +
                         "E_IP_Address=\r\nE_Subnet_mask=\r\nE_Gateway=\r\nE_Link_Speed=\r\nE_Link_Duplex=\r\nCAN1_Speed=\r\nCAN2_Speed=\r\n" +
                         "Allow_Network_Adjust=\r\nTimeZone=\r\nTimeZone_id=\r\nM_Type=\r\nM_Serial=\r\nM_Model=\r\nFTP_IP=\r\nNTP_IP=\r\n" +
                         "E_DNS=\r\nW_DNS=\r\nFTP_User=\r\nFTP_Pass=\r\nFTP_Mode=\r\nFTP_DNS=\r\nNTP_DNS=";
                }
                // Values are appended with string concatenation, so a null property appears as an
                // empty value, for example "W_DNS=". A value that itself contains CR or LF would
                // split into extra lines when parsed back.
                sitelist = "W_SSID=" + sc.W_SSID
                            + "\r\nW_Security_Type=" + sc.W_Security_Type
                            + "\r\nW_Encryption_Type=" + sc.W_Encryption_Type
                            + "\r\nW_EAP_Timeout=" + sc.W_EAP_Timeout
                            + "\r\nW_EAP_ServerIP=" + sc.W_EAP_ServerIP
                            + "\r\nW_EAP_Port=" + sc.W_EAP_Port
                            + "\r\nW_Encryption_Key=" + sc.W_Encryption_Key
                            + "\r\nW_Key=" + sc.W_Key
                            + "\r\nW_Subnet_mask=" + sc.W_Subnet_mask
                            + "\r\nW_Gateway=" + sc.W_Gateway
                            + "\r\nW_Min_Speed=" + sc.W_Min_Speed
                            + "\r\nE_Subnet_mask=" + sc.E_Subnet_mask
                            + "\r\nE_Gateway=" + sc.E_Gateway
                            + "\r\nE_Link_Speed=" + sc.E_Link_Speed
                            + "\r\nE_Link_Duplex=" + sc.E_Link_Duplex
                            + "\r\nAllow_Network_Adjust=" + sc.Allow_Network_Adjust
                            + "\r\nTimeZone=" + sc.TimeZone
                            + "\r\nTimeZone_id=" + sc.TimeZone_id
                            + "\r\nFTP_IP=" + sc.FTP_IP
                            + "\r\nNTP_IP=" + sc.NTP_IP
                            + "\r\nE_DNS=" + sc.E_DNS
                            + "\r\nW_DNS=" + sc.W_DNS
                            + "\r\nFTP_User=" + sc.FTPuser
                            + "\r\nFTP_Pass=" + sc.FTPpassword
                            + "\r\nFTP_Mode=" + sc.FTPmode
                            + "\r\nFTP_DNS=" + sc.FTP_DNS
                            + "\r\nFTPPort="+sc.FTPPort
                            + "\r\nNTP_DNS=" + sc.NTP_DNS
                            + "\r\nServerIP=" + sc.ServerIP

                            + "\r\nParameter_Active=" + sc.Parameter_Active
                            + "\r\nParameter_DL_CANID=" + sc.Parameter_DL_CANID
                            + "\r\nParameter_Time_CANID=" + sc.Parameter_Time_CANID
                            + "\r\nParameter_Time_ID=" + sc.Parameter_Time_ID
                            + "\r\nParameter_Date_ID=" + sc.Parameter_Date_ID
                            + "\r\nParameter_TZ_ID=" + sc.Parameter_TZ_ID
                            + "\r\nParameter_SN_Active=" + sc.Parameter_SN_Active
                            + "\r\nParameter_SN_CANID=" + sc.Parameter_SN_CANID
                            + "\r\nParameter_SN_ID=" + sc.Parameter_SN_ID
                            + "\r\nDL_Status_Active=" + sc.DL_Status_Active
                            + "\r\nDL_Status_CANID=" + sc.DL_Status_CANID
                            + "\r\nDL_PN_Active=" + sc.DL_PN_Active
                            + "\r\nDL_PN_CANID=" + sc.DL_PN_CANID
                            + "\r\nRTC_Local_RX_Active=" + sc.RTC_Local_RX_Active
                            + "\r\nRTC_Local_RX_Port=" + sc.RTC_Local_RX_Port
                            + "\r\nRTC_Local_RX_CANID=" + sc.RTC_Local_RX_CANID
                            + "\r\nRTC_Local_TX_Active=" + sc.RTC_Local_TX_Active
                            + "\r\nRTC_Local_TX_Port=" + sc.RTC_Local_TX_Port
                            + "\r\nRTC_Local_TX_CANID=" + sc.RTC_Local_TX_CANID
                            + "\r\nRTC_UTC_RX_Active=" + sc.RTC_UTC_RX_Active
                            + "\r\nRTC_UTC_RX_Port=" + sc.RTC_UTC_RX_Port
                            + "\r\nRTC_UTC_RX_CANID=" + sc.RTC_UTC_RX_CANID
                            + "\r\nRTC_UTC_TX_Active=" + sc.RTC_UTC_TX_Active
                            + "\r\nRTC_UTC_TX_Port=" + sc.RTC_UTC_TX_Port
                            + "\r\nRTC_UTC_TX_CANID=" + sc.RTC_UTC_TX_CANID
                            + "\r\nLMPort=" + sc.LMPort

                            //Sensors
                            + "\r\nDL_Accelerometer_Bus=" + sc.DL_Accelerometer_Bus
                            + "\r\nDL_Accelerometer_CAN_ID=" + sc.DL_Accelerometer_CAN_ID
                            + "\r\nDL_Temperature_Bus=" + sc.DL_Temperature_Bus
                            + "\r\nDL_Temperature_CAN_ID=" + sc.DL_Temperature_CAN_ID
                            + "\r\nWifi_Transmit=" + sc.Wifi_Transmit
                            + "\r\nWifi_Transmit_Enabled=" + sc.Wifi_Transmit_Enabled
                            + "\r\nWifi_Sample=" + sc.Wifi_Sample
                            + "\r\nWifi_Sample_Enabled=" + sc.Wifi_Sample_Enabled
                            + "\r\nLOG_BUFF=" + sc.Log_Buff
                            + "\r\nWifi_Scanning_Enabled=" + sc.Wifi_Scanning_Enabled
                            + "\r\nTest_Diagnostics_Enabled=" + sc.Test_Diagnostics_Enabled
                            ;
                return sitelist;
            }
            catch (Exception e)
            {
                // The inner exception is printed as well because persistence errors often carry
                // their real cause there. The full exception then goes to the log.
                Console.WriteLine("ERROR : " + e.Message);
                if (e.InnerException != null)
                {
                    Console.WriteLine("ERROR : " + e.InnerException.Message);
                }
                logger.Error("GetConfig - Could not retrieve data from table. Could be empty." + e);
            }

            // Reached only after a failure, and returns the empty string set at the start.
            return sitelist;


        }
        #endregion

        #region Set Site Config
        /// <summary>
        /// Parses CRLF- or LF-separated key=value lines and copies each recognised key onto the
        /// single SiteConfig record, then saves it once at the end. Unknown keys are ignored. A
        /// failure on one line is printed and skipped, so the remaining lines are still applied.
        /// </summary>
        public void SetSiteConfig(String config)
        {
            try
            {
                // CRLF is tried first. If the text produces one piece, there was no CRLF, and it
                // is split again on LF. For example, "A=1\nB=2" gives one piece on the first split
                // and two pieces on the second.
                string[] configArray = Regex.Split(config, "\r\n");
                if (configArray.Count() == 1)
                {
                    configArray = Regex.Split(config, "\n");
                }
               
                // Creates the record when none exists, so later lines have an object to set. The
                // new object is assigned before Create runs, so sc is not null even if Create
                // throws, and the loop and the final Update still run.
                SiteConfig sc = SiteConfig.FindFirst();
                if (sc == null)
                {
                    try
                    {
                        sc = new SiteConfig();
                        sc.id = 3;
                        sc.Create();
                    }
                    catch (Exception e)
                    {
                    }
                }

                // Keys are applied in input order, so a key given twice ends with its last value.
                for (int i = 0; i < configArray.Count(); i++)
                {
                    // The limit of 2 splits only on the first '=', so values may contain '='.
                    // "FTP_Pass=a=b" stores "a=b". A line with no '=' gives one element, and
                    // reading sections[1] for a known key throws, which the per-line catch
                    // handles.
                    string[] sections = configArray[i].Split(new char[] { '=' }, 2);
                    try
                    {
                        switch (sections[0])
                        {
                            case "W_SSID":
                                sc.W_SSID = sections[1];
                                break;
                            case "W_Security_Type":
                                sc.W_Security_Type = sections[1];
                                break;
                            case "W_Encryption_Type":
                                sc.W_Encryption_Type = sections[1];
                                break;
                            case "W_EAP_Timeout":
                                sc.W_EAP_Timeout = sections[1];
                                break;
                            case "W_EAP_ServerIP":
                                sc.W_EAP_ServerIP = sections[1];
                                break;
                            case "W_EAP_Port":
                                sc.W_EAP_Port = sections[1];
                                break;
                            case "W_Key":
                                // A value beginning with 's' has its first two characters removed
                                // before storing: "s:abc" stores "abc", while "abc" is stored as
                                // given. An empty value throws on the index, so W_Key is left
                                // unchanged.
                                if (sections[1][0] == 's') //found extra area
                                {
                                    sc.W_Key = sections[1].Substring(2);
                                }
                                else
                                {
                                    sc.W_Key = sections[1];
                                }
                                break;
                            case "W_Subnet_mask":
                                sc.W_Subnet_mask = sections[1];
                                break;
                            case "W_Gateway":
                                sc.W_Gateway = sections[1];
                                break;
                            case "W_Min_Speed":
                                sc.W_Min_Speed = sections[1];
                                break;
                            case "E_Subnet_mask":
                                sc.E_Subnet_mask = sections[1];
                                break;
                            case "E_Gateway":
                                sc.E_Gateway = sections[1];
                                break;
                            case "E_Link_Speed":
                                sc.E_Link_Speed = sections[1];
                                break;
                            case "E_Link_Duplex":
                                sc.E_Link_Duplex = sections[1];
                                break;
                            case "Allow_Network_Adjust":
                                sc.Allow_Network_Adjust = sections[1];
                                break;
                            case "TimeZone":
                                sc.TimeZone = sections[1];
                                break;
                            case "TimeZone_id":
                                sc.TimeZone_id = sections[1];
                                break;
                            case "FTP_IP":
                                sc.FTP_IP = sections[1];
                                break;
                            case "NTP_IP":
                                sc.NTP_IP = sections[1];
                                break;

                            case "NTP_DNS":
                                sc.NTP_DNS = sections[1];
                                break;
                            case "FTP_DNS":
                                sc.FTP_DNS = sections[1];
                                break;

                            case "FTP_Mode":
                                sc.FTPmode = sections[1];
                                break;
                            case "FTP_User":
                                sc.FTPuser = sections[1];
                                break;
                            case "FTP_Pass":
                                sc.FTPpassword = sections[1];
                                break;
                            case "FTPPort":
                                sc.FTPPort = sections[1];
                                break;
                            case "W_DNS":
                                sc.W_DNS = sections[1];
                                break;
                            case "E_DNS":
                                sc.E_DNS = sections[1];
                                break;
                          //New SCM section
                            case "ServerIP":
                                sc.ServerIP = sections[1];
                                break;
                            case "Parameter_Active":
                                sc.Parameter_Active = sections[1];
                                break;
                            case "Parameter_DL_CANID":
                                sc.Parameter_DL_CANID = sections[1];
                                break;
                            case "Parameter_Time_CANID":
                                sc.Parameter_Time_CANID = sections[1];
                                break;
                            case "Parameter_Time_ID":
                                sc.Parameter_Time_ID = sections[1];
                                break;
                            case "Parameter_Date_ID":
                                sc.Parameter_Date_ID = sections[1];
                                break;
                            case "Parameter_TZ_ID":
                                sc.Parameter_TZ_ID = sections[1];
                                break;
                            case "Parameter_SN_Active":
                                sc.Parameter_SN_Active = sections[1];
                                break;
                            case "Parameter_SN_CANID":
                                sc.Parameter_SN_CANID = sections[1];
                                break;
                            case "Parameter_SN_ID":
                                sc.Parameter_SN_ID = sections[1];
                                break;
                            case "DL_Status_Active":
                                sc.DL_Status_Active = sections[1];
                                break;
                            case "DL_Status_CANID":
                                sc.DL_Status_CANID = sections[1];
                                break;
                            case "DL_PN_Active":
                                sc.DL_PN_Active = sections[1];
                                break;
                            case "DL_PN_CANID":
                                sc.DL_PN_CANID = sections[1];
                                break;
                            
                            case "RTC_Local_RX_Active":
                                sc.RTC_Local_RX_Active = sections[1];
                                break;
                            case "RTC_Local_RX_Port":
                                sc.RTC_Local_RX_Port = sections[1];
                                break;
                            case "RTC_Local_RX_CANID":
                                sc.RTC_Local_RX_CANID = sections[1];
                                break;
                            case "RTC_Local_TX_Active":
                                sc.RTC_Local_TX_Active = sections[1];
                                break;
                            case "RTC_Local_TX_Port":
                                sc.RTC_Local_TX_Port = sections[1];
                                break;
                            case "RTC_Local_TX_CANID":
                                sc.RTC_Local_TX_CANID = sections[1];
                                break;
                            case "RTC_UTC_RX_Active":
                                sc.RTC_UTC_RX_Active = sections[1];
                                break;
                            case "RTC_UTC_RX_Port":
                                sc.RTC_UTC_RX_Port = sections[1];
                                break;
                            case "RTC_UTC_RX_CANID":
                                sc.RTC_UTC_RX_CANID = sections[1];
                                break;
                            case "RTC_UTC_TX_Active":
                                sc.RTC_UTC_TX_Active = sections[1];
                                break;
                            case "RTC_UTC_TX_Port":
                                sc.RTC_UTC_TX_Port = sections[1];
                                break;
                            case "RTC_UTC_TX_CANID":
                                sc.RTC_UTC_TX_CANID = sections[1];
                                break;
                            case "LMPort":
                                sc.LMPort = sections[1];
                                break;
                            //Sensors
                            case "DL_Accelerometer_Bus":
                                sc.DL_Accelerometer_Bus = sections[1];
                                break;
                            case "DL_Accelerometer_CAN_ID":
                                sc.DL_Accelerometer_CAN_ID = sections[1];
                                break;
                            case "DL_Temperature_Bus":
                                sc.DL_Temperature_Bus = sections[1];
                                break;
                            case "DL_Temperature_CAN_ID":
                                sc.DL_Temperature_CAN_ID = sections[1];
                                break;
                            case "Wifi_Transmit":
                                sc.Wifi_Transmit = sections[1];
                                break;
                            case "Wifi_Transmit_Enabled":
                                sc.Wifi_Transmit_Enabled = sections[1];
                                break;
                            case "Wifi_Sample":
                                sc.Wifi_Sample = sections[1];
                                break;
                            case "Wifi_Sample_Enabled":
                                sc.Wifi_Sample_Enabled = sections[1];
                                break;
                            case "LOG_BUFF":
                                // The only numeric field here. A non-numeric value such as "abc"
                                // makes Convert.ToInt32 throw a FormatException, which the
                                // per-line catch prints, and Log_Buff keeps its previous value.
                                sc.Log_Buff = Convert.ToInt32(sections[1]);
                                break;

                            case "Wifi_Scanning_Enabled":
                                sc.Wifi_Scanning_Enabled = sections[1];
                                break;
                            case "Test_Diagnostics_Enabled":
                                sc.Test_Diagnostics_Enabled = sections[1];
                                break;
                        

                        }
                    }
                    catch (Exception e)
                    {
                        // Only the message is printed, and the loop continues with the next line.
                        Console.WriteLine(e.Message);
                    }

                }
                // Persists every assignment made above in one call. Nothing is saved if the method
                // fails before this point.
                sc.Update();
            }

            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // The bare throw keeps the original stack trace and passes the failure to the
                // caller, unlike GetSiteConfig, which returns a value instead.
                throw;
            }
        }
        #endregion

        #region Log Read in Blocks

        private bool dbup = true;
        /// <summary>
        /// The default destination is kept when WCFserver.config has no LogPath entry or cannot be
        /// read. When LogPath is present, readconfig sets this to that path with "/files" appended.
        /// </summary>
        private string LogDestPath = @"C:\Data\logfiles";
        /// <summary>
        /// Kept as text because it is copied directly from the config file without conversion.
        /// </summary>
        private string Port = "18000";
        private string FileType = ".jlg";
        // the password of mycertificate.p12, from WCFserver.config
        private string CertificatePassword;
        /// <summary>
        /// Starts at -1 until another part of the class sets it.
        /// </summary>
        private int UserRoleTypeId = -1;
        /// <summary>
        /// Empty by default. readconfig logs the destination only when this is non-empty.
        /// </summary>
        private string CopyLogFileLocation = String.Empty;
        private List<Joy.TagDefinition.TagVariable> OutputTags = new List<Joy.TagDefinition.TagVariable>();
        private List<OutputData> OutputList = new List<OutputData>();
        private Dictionary<string, WifiAPClass> m_APCache = new Dictionary<string, WifiAPClass>();

        /// <summary>
        /// One script engine is created with each service instance and is never reassigned.
        /// </summary>
        readonly JintEngine engine = new JintEngine( );

        /// <summary>
        /// The logger is assigned before the try block, so the catch below can always log. Any
        /// failure while locating, copying or reading WCFserver.config leaves the remaining fields
        /// at their declared defaults. Settings read before the failure keep the values they were
        /// given.
        /// </summary>
        public DataLoggerService()
        {
            // The relative file name resolves against the process's current working directory, so
            // the service must start in the folder that holds log4net.xml.
            log4net.Config.XmlConfigurator.Configure(new FileInfo("log4net.xml"));
            logger = LogManager.GetLogger(typeof(Program));
            try
            {
                // Must run first, because confpath is built here and used by every step below.
                getAppDir();
                // The first run seeds the configuration folder with the WCFserver.config from the
                // working directory. Later runs leave the copy in confpath alone, so edits made
                // there persist.
                if (!File.Exists(confpath + "WCFserver.config"))
                {
                    if (!Directory.Exists(confpath))
                    {
                        Directory.CreateDirectory(confpath);
                    }
                    // Passing true overwrites any file of that name. Because of the check above,
                    // this only happens when the target was missing.
                    File.Copy("WCFserver.config", confpath + "WCFserver.config", true);
                    logger.Info("copy file " + confpath + " WCFserver.config");
                }
                logger.Info("confpath " + confpath);
                // The file is read from confpath, so the copy in the working directory is only a
                // template.
                readconfig(confpath + "WCFserver.config");
            }
            catch (Exception e)
            {
                // The message matches the defaults the fields keep when this happens.
                logger.Error("Start - Could not find file WCFserver.config . Default port set to 18000 and log path to C:\\Data\\logfiles " + e);
            }
        }

        /// <summary>
        /// Reads the first line of AppDir.config from the working directory as the base folder. A
        /// base of "C:\ProgramData" gives "C:\ProgramData/JOY/Datalogger/". An empty file makes
        /// ReadLine return null, and null concatenates as empty, giving "/JOY/Datalogger/".
        /// </summary>
        private void getAppDir()
        {
            StreamReader reader = new StreamReader("AppDir.config");
            string appDir = String.Empty;
            appDir = reader.ReadLine();
            confpath = appDir + "/JOY/Datalogger/";
            reader.Close();
        }

        /// <summary>
        /// Reads key=value lines and splits each on the first '=' only. Unknown keys are skipped,
        /// and a repeated key keeps its last value. A line without '=' whose text matches a known
        /// key throws here and is caught by the constructor, so settings later in the file are not
        /// read.
        /// </summary>
        private void readconfig(string filename)
        {
            List<string> configList = new List<string>();
            StreamReader reader = new StreamReader(filename);
            string line = String.Empty;
            while ((line = reader.ReadLine()) != null)
            {
                string[] sections = line.Split(new char[] { '=' }, 2);
                switch (sections[0])
                {
                    case "Port":
                        Port = sections[1];
                        logger.Info("Port=" + Port);
                        break;
                    case "LogPath":
                        // "/files" is appended to the configured path, so "D:\logs" becomes
                        // "D:\logs/files".
                        LogDestPath = sections[1] + "/files";
                        logger.Info("LogDestPath=" + LogDestPath);
                        break;
                    case "File_type":
                        FileType = sections[1];
                        logger.Info("FileType=" + FileType);
                        break;
                    case "X509":
                        Host = sections[1];
                        logger.Info("X509=" + Host);
                        break;
                    case "CertificatePassword":
                        CertificatePassword = sections[1];
                        break;
                    case "FlatFileStructure":
                        // Only the exact lowercase strings "yes" and "true" enable it. "Yes",
                        // "TRUE" or "1" leave it false.
                        FlatFileStructure = sections[1] == "yes" || sections[1] == "true";
                        break;
                    case "CopyLogFileLocation":
                        CopyLogFileLocation = sections[1];
                        // The IsInfoEnabled check skips building the formatted message when info
                        // logging is off.
                        if (!String.IsNullOrEmpty(CopyLogFileLocation) && logger.IsInfoEnabled)
                        {
                            logger.Info(String.Format("Copy log files to [{0}]", CopyLogFileLocation));
                        }
                        break;
                }
            }
            reader.Close();
        }

        private void PopulateTestData(string exedir)
        {
        }

        /// <summary>
        /// Collects files from each immediate subdirectory of sDir and from sDir itself. It skips
        /// any directory whose last path segment is "config" in any letter case. A subdirectory
        /// that fails to list is skipped. A failure listing sDir is printed, and the files gathered
        /// so far are returned.
        /// </summary>
        private List<string> DirSearch(string sDir)
        {
            List<string> files = new List<string>();
            // The name test uses the last segment after splitting on both separators. A path
            // ending in a separator has an empty last segment, which never equals "CONFIG".
            string[] dirParts = sDir.Split('\\', '/');
            try
            {
                foreach (string dir in Directory.GetDirectories(sDir))
                {
                    try
                    {
                        string[] subParts = dir.Split('\\', '/');
                        // Upper-casing makes "Config", "config" and "CONFIG" all match.
                        if (subParts[subParts.Count() - 1].ToUpper() != "CONFIG")
                        {
                            foreach (string f in Directory.GetFiles(dir))
                            {
                                try
                                {
                                    files.Add(f);
                                }
                                catch
                                {
                                }
                            }
                        }
                        DirSearch(dir);
                    }
                    catch
                    {
                    }
                }
                // The root folder's own files are excluded when the root itself is named config.
                if (dirParts[dirParts.Count() - 1].ToUpper() != "CONFIG")
                {
                    foreach (string f in Directory.GetFiles(sDir))
                    {
                        try
                        {
                            files.Add(f);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return files;
        }

        /// <summary>
        /// Returns every file anywhere under sDir whose immediate parent folder is named "NC" in
        /// any letter case. For example, root/a/nc/x.cfg is included but root/NC/b/y.cfg is not. If
        /// the recursive listing throws, the result is empty.
        /// </summary>
        private List<string> DirConfSearch(string sDir)
        {
            List<string> files = new List<string>();
            try
            {
                // AllDirectories builds the full file array before the loop starts, so one
                // unreadable subfolder fails the whole call.
                foreach (string f in Directory.GetFiles(sDir, "*", SearchOption.AllDirectories))
                {
                    try
                    {
                        FileInfo info = new FileInfo(f);
                        if (info.Directory.Name.ToString().ToUpper() == "NC")
                        {
                            files.Add(f);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return files;
        }

        /// <summary>
        /// Loads the whole file into a buffer sized to the file's length. FileMode.Open throws if
        /// the file does not exist.
        /// </summary>
        private byte[] Readbin(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open);
            byte[] data = new byte[fs.Length];
            fs.Read(data, 0, data.Length);
            fs.Close();
            fs.Dispose();
            return data;
        }

        /// <summary>
        /// Inflates gzip data fully into memory in 4096-byte chunks until Read returns 0. The bytes
        /// are then treated as ISO-8859-1 text, in which each byte is one character. Re-encoding to
        /// UTF-8 and decoding again means byte 0xE9 becomes 'é'.
        /// </summary>
        private static string Decompress(byte[] gzip)
        {
            using (GZipStream stream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
            {
                byte[] buffer = new byte[4096];
                using (MemoryStream memory = new MemoryStream())
                {
                    int count = 0;
                    do
                    {
                        count = stream.Read(buffer, 0, 4096);
                        if (count > 0)
                        {
                            memory.Write(buffer, 0, count);
                        }
                    } while (count > 0);
                    // ISO-8859-1 maps all 256 byte values, so this conversion never fails on
                    // arbitrary bytes.
                    byte[] utf8Bytes = Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, memory.ToArray());
                    return Encoding.UTF8.GetString(utf8Bytes);
                }
            }
        }

        /// <summary>
        /// Gzips infile into outfile and creates the output folder if needed. File.Create replaces
        /// any existing outfile.
        /// </summary>
        private static void Compress(string infile, string outfile)
        {
            FileInfo inInfo = new FileInfo(infile);
            FileInfo outInfo = new FileInfo(outfile);
            if (!Directory.Exists(outInfo.Directory.ToString()))
            {
                Directory.CreateDirectory(outInfo.Directory.ToString());
            }
            using (FileStream inStream = inInfo.OpenRead())
            {
                using (FileStream outStream = File.Create(outfile))
                {
                    // The gzip stream is disposed before outStream, so the gzip footer is written
                    // before the file is closed. If this order is changed, the output is
                    // truncated.
                    using (GZipStream zipStream = new GZipStream(outStream, CompressionMode.Compress))
                    {
                        inStream.CopyTo(zipStream);
                    }
                }
            }
        }

        /// <summary>
        /// Runs startThread on a new thread and returns immediately. The thread is a foreground
        /// thread by default, so it keeps the process alive until startThread returns.
        /// </summary>
        public void start()
        {
            Thread thread = new Thread(new ThreadStart(startThread));
            thread.Start();
        }

        /// <summary>
        /// Returns every line of the file as an array. A read exception ends the loop early, and
        /// the lines gathered so far are returned.
        /// </summary>
        private string[] ReadLine(string Logfile)
        {
            List<string> output = new List<string>();

            string[] path = Logfile.Split('\\', '/');
            string fname = path[path.Count() - 1];
            string[] fnameparts = fname.Split('.');
            string filetype = "." + fnameparts[fnameparts.Count() - 1];

                StreamReader f = new StreamReader(Logfile);
                bool lreadFile = true;
                while (lreadFile)
                {
                    try
                    {

                        string line = f.ReadLine();
                        if (line != null)
                        {
                            output.Add(line);
                        }
                        else
                        {
                            lreadFile = false;
                        }

                    }
                    catch (Exception e)
                    {
                        break;
                    }

                }
                f.Close();
            

            return output.ToArray();
        }

        /// <summary>
        /// Reads the last line of a file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string ReadLastLine(string path)
        {
            // Scans backwards from the end one ASCII byte at a time, looking for a '\n'. The last
            // byte is examined first and is skipped because count is still 0, so a trailing
            // newline does not count. For "ab\ncd\n", the newline at offset 2 is found and "cd\n"
            // is returned, including its trailing newline.
            const int bytesToRead = sizeof(char);
            const char seperator = '\n';

            var count = 0;
            var encoding = Encoding.ASCII;
            var seperatorString = seperator.ToString();
            var seperatorLength = encoding.GetByteCount(seperatorString);
            var firstSeperator = encoding.GetBytes(seperatorString);

            using (var stream = new FileStream(path, FileMode.Open))
            {
                //Length of your content after encoded 
                var maxCount = stream.Length / seperatorLength;

                // The loop stops before reaching offset 0, so text with no earlier newline, such
                // as "abc", returns null.
                for (long index = seperatorLength; index < maxCount; index += seperatorLength)
                {
                    stream.Seek(-index, SeekOrigin.End);
                    stream.Read(firstSeperator, 0, firstSeperator.Length);
                    var contents = encoding.GetString(firstSeperator);
                    // count is 0 only on the first pass, when the final byte is being examined.
                    if (encoding.GetString(firstSeperator) == seperatorString && count > 0)
                    {
                        // After the one-byte read, Position is just past the newline, so this
                        // buffer holds everything from there to the end of the file.
                        firstSeperator = new byte[stream.Length - stream.Position];
                        stream.Read(firstSeperator, 0, firstSeperator.Length);
                        return encoding.GetString(firstSeperator);
                    }
                    count++;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the leading header lines of a log: lines are collected until the first line with
        /// four or more space-separated tokens. Files with a .gz or .jlg extension are decompressed
        /// in memory first, and any other file is read as plain text.
        /// </summary>
        private List<string> ReadLines(string Logfile)
        {
            List<string> output = new List<string>();

            string[] path = Logfile.Split('\\', '/');
            string extension = path[path.Count() - 1];
            string[] fnameparts = extension.Split('.');
            // Takes the text after the last '.' in the file name, so "run.log.gz" gives "gz". The
            // comparison below is case-sensitive, so "GZ" is read as plain text.
            extension = fnameparts[fnameparts.Count() - 1];

            if (extension == "gz" || extension == "jlg")
            {
                // Splitting on each character of Environment.NewLine breaks the text at both CR
                // and LF.
                string[] lines = Decompress(File.ReadAllBytes(Logfile)).Split(Environment.NewLine.ToCharArray());
                int index = 0;
                bool lreadFile = true;
                while (lreadFile)
                {
                    try
                    {
                        string line = lines[index];
                        if (line != null)
                        {
                            // Leading spaces are trimmed, but repeated spaces inside the line
                            // produce empty tokens. "a  b" splits into three tokens and is kept,
                            // while "12:00 1 2 3" has four tokens and ends the header.
                            if (line.TrimStart(' ').Split(' ').Count() < 4)
                            {
                                output.Add(line);
                                index++;
                            }
                            else
                            {
                                lreadFile = false;
                            }
                        }
                        else
                        {
                            lreadFile = false;
                        }
                    }
                    catch (Exception e)
                    {
                        // When every line passes the token test, the index eventually runs past
                        // the array. The resulting IndexOutOfRangeException is what ends the loop
                        // in that case.
                        break;
                    }
                }
            }
            else
            {
                // Same stopping rule as the gzip branch, but the loop ends on ReadLine returning
                // null at end of file.
                StreamReader f = new StreamReader(Logfile);
                bool lreadFile = true;
                while (lreadFile)
                {
                    try
                    {
                        string line = f.ReadLine();
                        if (line != null)
                        {
                            if (line.TrimStart(' ').Split(' ').Count() < 4)
                            {
                                output.Add(line);
                            }
                            else
                            {
                                lreadFile = false;
                            }
                        }
                        else
                        {
                            lreadFile = false;
                        }
                    }
                    catch (Exception e)
                    {
                        break;
                    }
                }
                f.Close();
            }

            return output;
        }

        /// <summary>
        /// 50 ticks of 100 nanoseconds each, which is 5 microseconds.
        /// </summary>
        private TimeSpan _LastParseTimeSpan = new TimeSpan( 50 );
        List<FileDetails> _FileEventDetails = new List<FileDetails>( );
        List<FileDetails> _FileDetails = new List<FileDetails>( );
        List<FileDetails> _FileOnChangeIndex = new List<FileDetails>( );
      #endregion
    }
}
