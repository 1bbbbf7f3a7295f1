/*
 * Moves data-logger uploads from FTP folders into a dated log store and applies uploaded
 * configuration files. FTPSyncFolder and FTPSyncThread read each log file's key=value header and
 * build a destination path from type, model, serial and uptime plus offset. They record the file
 * through FileExist_M and InsertDatabase_M, write it (compressed unless it is .gz or .jlg) and
 * delete the upload. Config uploads (.cfg, .tdf, .jcm, .dlm, .xml) are compared by SHA-1 with the
 * stored copy one folder up, replace it under a fixed name, feed SetConfig or an Upload*_M method
 * and get a new checksum file. DBTest probes nine ActiveRecord tables, records the outcome in
 * SingletonTest and reinitialises ActiveRecord when any probe fails.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography.X509Certificates;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework.Config;
using NHibernate.Criterion;
using System.IO.Compression;

using log4net.Config;
using System.Security.Cryptography;
#endregion

namespace WCF
{
    public partial class DataLoggerService : IDataLoggerService
    {
        // Ftp sync config
        private void FTPSyncConfig()
        {
           
            // The upload folder here comes from getFtpPath(), while FTPSyncThread reads
            // LogDestPath/ftp/config. Each upload is matched against the stored file in the parent
            // of the folder it sits in. For an upload at .../A/B/C/up/new.cfg, the stored copy is
            // looked up among the *.cfg files of C, and the upload becomes C/joy.cfg.
            List<string> filedip = DirConfSearch(getFtpPath() + "/config");
            foreach (string param in filedip)
            {
              // Each upload gets its own try, so an exception while handling one path only reaches
              // the catch for that path.
              try
              {
                FileInfo fi = new FileInfo(param);

                // The extension test is exact and case-sensitive. An upload named ".CFG", or with
                // any other extension, matches no branch and is removed by the File.Exists check
                // after the branches.
                if (fi.Extension == ".cfg")
                {

                    // Only the first *.cfg that GetFiles returns is compared and replaced. Any
                    // other .cfg files in that folder are left where they are.
                    FileInfo[] files = fi.Directory.Parent.GetFiles("*.cfg");
                    if (files.Count() > 0)
                    {
                        String path = files[0].FullName;
                        Byte[] bytearray = File.ReadAllBytes(path);
                        Byte[] bytearraynew = File.ReadAllBytes(param);
                        string newhash, oldhash;
                        // SHA-1 is used here only to detect identical content. Equal Base64
                        // digests of the stored and the uploaded bytes mean the upload is a
                        // repeat.
                        using (var sha1C = new SHA1CryptoServiceProvider())
                        { 
                            newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                            oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                        }

                        // Same content: the upload is deleted, SetConfig is not called and the
                        // checksum file is not regenerated.
                        if (oldhash == newhash)
                        {
                            Console.WriteLine("Same file upoloaded.");
                            File.Delete(param);
                        }
                        else
                        {
                            string strcfg = File.ReadAllText(param);
                            // The config is applied before the old file is replaced. If SetConfig
                            // throws, the stored joy.cfg stays in place.
                            SetConfig(strcfg);
                            File.Delete(path);
                            File.Move(param, fi.Directory.Parent.FullName + "/joy.cfg");
                            // The checksum file is rebuilt for the whole folder each time a stored
                            // file in it is replaced or first created.
                            GenerateCheckSumFile(fi.Directory.Parent.FullName);
                        }
                    }
                    else
                    {
                        // With no stored .cfg, the upload is moved before SetConfig runs. If
                        // SetConfig throws here, the new file already sits in place as joy.cfg,
                        // and the catch below finds nothing left to delete.
                        File.Move(param, fi.Directory.Parent.FullName + "/joy.cfg");
                        string strcfg = File.ReadAllText(fi.Directory.Parent.FullName + "/joy.cfg");
                        SetConfig(strcfg);
                        GenerateCheckSumFile(fi.Directory.Parent.FullName);
                    }

                }
                else if (fi.Extension == ".tdf")
                {
                    // .tdf follows the same compare-and-replace pattern as .cfg. The stored name
                    // is joy.tdf, and the content goes to UploadTag_M instead of SetConfig.
                    FileInfo[] files = fi.Directory.Parent.GetFiles("*.tdf");
                    if (files.Count() > 0)
                    {
                        String path = files[0].FullName;
                        Byte[] bytearray = File.ReadAllBytes(path);
                        Byte[] bytearraynew = File.ReadAllBytes(param);
                        string newhash, oldhash;
                        using (var sha1C = new SHA1CryptoServiceProvider())
                        {
                            newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                            oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                        }
                        if (oldhash == newhash)
                        {
                            Console.WriteLine("Same file upoloaded.");
                            File.Delete(param);
                        }
                        else
                        {

                         
                            // The old stored file is deleted first so that the move below does not
                            // collide with it.
                            File.Delete(path);
                            File.Move(param, fi.Directory.Parent.FullName + "/joy.tdf");
                            byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.tdf");
                            // UploadTag_M gets the bytes read back from the stored joy.tdf, the
                            // names of the three folders above the upload folder and the stored
                            // path. For .../A/B/C/up/new.tdf it is called with A, B, C and
                            // .../A/B/C/joy.tdf.
                            UploadTag_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name, (fi.Directory.Parent.FullName) + "/joy.tdf");
                            File.Delete(param);
                            GenerateCheckSumFile(fi.Directory.Parent.FullName);
                        }
                    }
                    else
                    {
                        // First .tdf for this folder: it is stored as joy.tdf and uploaded without
                        // any comparison.
                        File.Move(param, fi.Directory.Parent.FullName + "/joy.tdf");
                        byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.tdf");
                        UploadTag_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name, (fi.Directory.Parent.FullName) + "/joy.tdf");
                        File.Delete(param);
                        GenerateCheckSumFile(fi.Directory.Parent.FullName);
                    }

                }
                else if (fi.Extension == ".jcm")
                {
                    // .jcm uploads are stored as joy.jcm. UploadCAN_M gets the same three folder
                    // names as UploadTag_M, but no file path.
                    FileInfo[] files = fi.Directory.Parent.GetFiles("*.jcm");

                    if (files.Count() > 0)
                    {
                        String path = files[0].FullName;
                        Byte[] bytearray = File.ReadAllBytes(path);
                        Byte[] bytearraynew = File.ReadAllBytes(param);

                        string newhash, oldhash;

                        // Hashing the old bytes first instead of the new ones makes no difference
                        // to the equality test below.
                        using (var sha1C = new SHA1CryptoServiceProvider())
                        {
                            oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                            newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                       }
                        if (oldhash == newhash)
                        {
                            Console.WriteLine("Same file upoloaded.");
                            File.Delete(param);
                        }
                        else
                        {
                            File.Delete(path);
                            File.Move(param, fi.Directory.Parent.FullName + "/joy.jcm");
                            byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.jcm");
                            // UploadCAN_M runs only after joy.jcm has replaced the old file, so if
                            // it throws, the new file is already stored but no new checksum is
                            // generated.
                            UploadCAN_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                            File.Delete(param);
                            GenerateCheckSumFile(fi.Directory.Parent.FullName);
                        }
                    }
                    else
                    {
                        File.Move(param, fi.Directory.Parent.FullName + "/joy.jcm");
                        byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.jcm");
                        UploadCAN_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                        GenerateCheckSumFile(fi.Directory.Parent.FullName);
                    }

                }
                else if (fi.Extension == ".dlm")
                {
                    // .dlm uploads are only stored as joy.dlm and checksummed. No upload or config
                    // method is called for them.
                    FileInfo[] files = fi.Directory.Parent.GetFiles("*.dlm");

                    if (files.Count() > 0)
                    {
                        string path = files[0].FullName;
                        Byte[] bytearray = File.ReadAllBytes(path);
                        Byte[] bytearraynew = File.ReadAllBytes(param);

                        string newhash, oldhash;
                        using (var sha1C = new SHA1CryptoServiceProvider())
                        {
                            newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                            oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                        }
                        if (oldhash == newhash)
                        {
                            Console.WriteLine("Same file upoloaded.");
                            File.Delete(param);
                        }
                        else
                        {

                            File.Delete(path);
                            File.Move(param, fi.Directory.Parent.FullName + "/joy.dlm");
                            File.Delete(param);
                            GenerateCheckSumFile(fi.Directory.Parent.FullName);
                        }
                    }
                    else
                    {
                        File.Move(param, fi.Directory.Parent.FullName + "/joy.dlm");
                        GenerateCheckSumFile(fi.Directory.Parent.FullName);
                    }

                }

                else if (fi.Extension == ".xml")
                {

                    // .xml uploads are stored as peers.xml, not under the joy. prefix used for the
                    // other types.
                    FileInfo[] files = fi.Directory.Parent.GetFiles("*.xml");
                    if (files.Count() > 0)
                    {
                        string path = files[0].FullName;
                        Byte[] bytearray = File.ReadAllBytes(path);
                        Byte[] bytearraynew = File.ReadAllBytes(param);


                        // Here the comparison and the replacement run inside the using block. The
                        // result matches the other branches.
                        using (var sha1C = new SHA1CryptoServiceProvider())
                        {

                            string newhash, oldhash;
                            newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                            oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));

                            if (oldhash == newhash)
                            {
                                Console.WriteLine("Same file upoloaded.");
                                File.Delete(param);
                            }
                            else
                            {
                             
                                File.Delete(path);
                                File.Move(param, fi.Directory.Parent.FullName + "/peers.xml");
                                byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/peers.xml");
                                // UploadPeers_M gets the stored peers.xml bytes and the same three
                                // folder names.
                                UploadPeers_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                                GenerateCheckSumFile(fi.Directory.Parent.FullName);
                            }
                        }
                    }
                    else
                    {
                        File.Move(param, fi.Directory.Parent.FullName + "/peers.xml");
                        byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/peers.xml");
                        UploadPeers_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                        GenerateCheckSumFile(fi.Directory.Parent.FullName);
                    }
                }
                // Anything still at the upload path is removed here. This covers unmatched
                // extensions and any branch that left the upload where it was.
                if (File.Exists(param))
                {
                    File.Delete(param);
                }
              }
              catch (Exception e)
              {
                // An upload that cannot be applied is logged and removed, as a failed log file
                // is, so it does not stop the sync of the logs and uploads after it.
                logger.Error("FTP Sync config " + param + ": " + e.Message);
                // Only IOException is swallowed on this delete. Any other exception from
                // File.Delete leaves the method and ends the loop over the remaining uploads.
                try { File.Delete(param); } catch (IOException) { }
              }
            }
        }

        
        //Ftp Sync
        public void FTPSyncFolder(string FTPPath)
        {
            // Every file DirSearch returns under FTPPath is handled as a possible log upload.
            List<string> filedip = DirSearch(FTPPath);
             // One copy handler is created per call and shared by all files in this run.
             CopyLogFileHandler copyFiles = new CopyLogFileHandler(CopyLogFileLocation, FlatFileStructure);
            foreach (string str in filedip)
            {
                // The extension is the text after the last '.' of the last path segment. For
                // "x/17_a.b.log" it is "log". A file name with no '.' yields the whole name.
                String[] strlist = str.Split('\\', '/');
                string strextention = strlist[strlist.Count() - 1];
                string[] extarr = strextention.Split('.');
                strextention = extarr[extarr.Count() - 1];

                // Files ending in .tmp are skipped here and left in place. FTPSyncThread deletes
                // them once they are old enough.
                if (strextention != "tmp")
                {

                    try
                    {

                        int counter = 0;
                        List<string> lines = new List<string>();
                        // The header is read as key=value lines. Only the keys matched in the
                        // switch below are used.
                        lines = ReadLines(str);
                        // Uptime and offset default to "0", so a missing value counts as zero
                        // seconds. Seqno "0" triggers the fallback to the file name further down.
                        string type = "", model = "", serial = "", uptime = "0", offset = "0", timezone="0", version="0",seqno="0";
                        if (lines.Count > 0)
                        {

                            foreach (string line in lines)
                            {

                                // Only the text between the first and second '=' is kept:
                                // "M_Type=A=B" yields "A". A line with no '=' whose whole text
                                // equals a key throws at arr[1], which lands in the catch below.
                                string[] arr = line.Split('=');

                                // Keys are matched exactly and case-sensitively. Unknown keys are
                                // ignored.
                                switch (arr[0])
                                {
                                    // Five keys raise counter: M_Type, M_Model, M_Serial, Uptime
                                    // and Seq_num. Offset, TimeZone and M_Version are optional.
                                    case "M_Type":
                                        type = arr[1];
                                        counter++;
                                        break;

                                    case "M_Model":
                                        model = arr[1];
                                        counter++;
                                        break;
                                    case "M_Serial":
                                        serial = arr[1];
                                        counter++;

                                        break;
                                    case "Uptime":
                                        uptime = arr[1];
                                        counter++;
                                        break;
                                    case "Offset":
                                        offset = arr[1];
                                        break;

                                    case "TimeZone":
                                        timezone = arr[1];
                                        break;
                            case "M_Version":
                                        version = arr[1];
                                        break;
                            case "Seq_num":
                                        seqno = arr[1];
                            counter++;
                                        break;
                                 default:
                                        break;



                                }
                            }

                            // counter > 4 needs at least five counted lines, and a repeated key
                            // counts again. The IsPlainPathSegment checks keep type, model, serial
                            // and seqno from adding or leaving folder levels, because they are
                            // joined into destination paths below.
                            if (counter > 4 && IsPlainPathSegment(type) && IsPlainPathSegment(model) && IsPlainPathSegment(serial) && IsPlainPathSegment(seqno))
                            {
                                // When MachineConfigUpdateForSequence returns true, the continue
                                // also skips the deletion below and the FTPSyncConfig call at the
                                // end of the loop for this file.
                                if (MachineConfigUpdateForSequence(str, type, model, serial, seqno) == true)
                                {
                                    continue;
                                }

                                // Tick 621355968000000000 is the Unix epoch, and seconds are
                                // scaled by 10,000,000 ticks. Uptime and offset are parsed with
                                // the invariant culture, so "." is the decimal mark. For example,
                                // Uptime=86400 and Offset=3600 give the epoch plus 25 hours.
                                // Fractions below a tick are truncated by the cast, and a
                                // non-numeric value throws FormatException into the catch.
                                DateTime dt = new DateTime(621355968000000000 + (long)((Double.Parse(uptime, System.Globalization.CultureInfo.InvariantCulture) * 10000000) + (Double.Parse(offset, System.Globalization.CultureInfo.InvariantCulture) * 10000000)));

                                string strdatetime = "";

                                // The folder is LogDestPath/type/model/serial/year/month/day, with
                                // month and day padded to two digits. Day 2 becomes "02".
                                strdatetime = LogDestPath + "/" + type + "/" + model + "/" + serial + "/" + dt.Year + "/" + dt.Month.ToString().PadLeft(2, '0') + "/" + dt.Day.ToString().PadLeft(2, '0') + "/";
                                
                                String[] newfile = str.Split('\\', '/');
                                string joyfile = newfile[newfile.Count() - 1];

                                // Seqno is "0" when Seq_num is absent or literally 0. It is then
                                // taken from the file name, before the first '.' and then before
                                // the first '_': "17_abc.log" gives "17".
                                if (seqno == "0")
                                {
                                    String[] newfile1 = joyfile.Split('.');
                                    String[] newfile2 = newfile1[0].Split('_');
                                    seqno = newfile2[0];
                                }



                                // The name has minute precision (yyyyMMddHHmm) after the seqno,
                                // followed by the FileType suffix. Two uploads with the same seqno
                                // in the same minute map to the same destFile.
                                string destFile = (strdatetime + seqno + "_" + dt.ToString("yyyyMMddHHmm") + FileType).ToString();

                                // Duplicates are judged by type, model, serial and dt, not by
                                // seqno. If a row already exists, nothing is written and the
                                // upload is only deleted below.
                                bool isinserted = FileExist_M(type, model, serial, dt);
                       
                                if (!isinserted)
                                {
                                    // The insert is repeated until FileExist_M reports the row.
                                    // The loop has no other exit.
                                    do
                                    {

                                        InsertDatabase_M(type, model, serial, dt, seqno, version);
                                        isinserted = FileExist_M(type, model, serial, dt);
                                    
                                    }while (!isinserted);

                                    // CreateDirectory creates every missing level of the dated
                                    // path in one call.
                                    if (!System.IO.Directory.Exists(strdatetime))
                                    {
                                        System.IO.Directory.CreateDirectory(strdatetime);
                                    }

                                    // compr records that Compress has already been tried for this
                                    // file, so the loop below falls back to a plain copy on its
                                    // next turn.
                                    bool compr = false;
                                    // The write is repeated until the destination exists. A .gz or
                                    // .jlg file is stored byte for byte. Other files are
                                    // compressed once; only if that left no destFile is the
                                    // source copied as it is.
                                    while (!System.IO.File.Exists(destFile))
                                    {
                                        
                                        if (strextention == "gz" || strextention == "jlg")
                                        {

                                            Byte[] byteSrcFile = Readbin(str);
                                            FileStream fs = new FileStream(destFile, FileMode.Create);
                                            fs.Write(byteSrcFile, 0, byteSrcFile.Length);
                                            fs.Close();

                                        }
                                        else
                                        {
                                            if(compr == false)
                                            {
                                                Compress(str, destFile);
                                                compr = true;

                                            }
                                            else
                                                System.IO.File.Copy(str, destFile, true);
                                     }
                                       
                                    }
                                    // The extra copy is made only after destFile exists, and only
                                    // when CopyLogFileLocation is set.
                                    if(!String.IsNullOrEmpty(CopyLogFileLocation))
                                        copyFiles.HandleCopy(type, model,serial, dt, seqno, destFile);
                                }

                            }
                            // This delete sits inside the lines.Count > 0 block, so a file with no
                            // lines stays in place for the next run. A file with an incomplete
                            // header is deleted here without being stored. An IOException leaves
                            // the file for a later run.
                            try
                            {

                                File.Delete(str);
                            }
                            catch (System.IO.IOException)
                            {
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Parse, database and IO errors for one file end up here. The file is
                        // deleted so it is not parsed again on the next run.
                        logger.Error(string.Format("tmp compare: {0}", e.Message));
                        try
                        {
                            File.Delete(str);
                        }
                        catch (System.IO.IOException x)
                        {
                            logger.Error(string.Format("Could not delete file {0}. {1}", str, x.Message));
                        }
                    }
                }
                // Config uploads are processed after every listed file, tmp files included, so
                // they are applied between log files and not held back until the end.
                FTPSyncConfig();
            }
            // This runs once more after the loop, so config uploads are processed even when
            // FTPPath holds no files.
            FTPSyncConfig();
        }

        // Call database to check if database is accessible and update SingletonTest for result
        void DBTest()
        {
            try {
                // result starts true and becomes false when any table probe below throws. Each
                // probe is separate, so every failing table is logged.
                bool result = true;

                try {
                    // FindFirst serves only as a connectivity probe. The returned record is not
                    // used.
                    Files filetest = Files.FindFirst();
                } catch (Exception e){
                    logger.Error("Start - Could not connect to Database table Files  " + e);
                    result = false;
                }

                try {
                    DataLoggerConfig dataloggertest = DataLoggerConfig.FindFirst();

                }
                catch (Exception e){
                    logger.Error("Start - Could not connect to Database table DataLoggerConfig  " + e);
                    result = false;
                }

                try {
                    LinkMonitor linkMonitortest = LinkMonitor.FindFirst();

                }
                catch (Exception e){
                    logger.Error("Start - Could not connect to Database table LinkMonitor  " + e);
                    result = false;
                }

                try {
                    Users userstest = Users.FindFirst();

                }
                catch (Exception e){
                    logger.Error("Start - Could not connect to Database table LinkMonitor  " + e);
                    result = false;
                }

                try
                {
                    Machines machinestest = Machines.FindFirst();

                }
                catch (Exception e) {
                    logger.Error("Start - Could not connect to Database table Machines  " + e);
                    result = false;
                }

                try {
                    CanHistory canHitory = CanHistory.FindFirst();

                } catch (Exception e) {
                    logger.Error("Start - Could not connect to Database table Machines  " + e);
                    result = false;
                }

                try {
                    TagHistory tagH = TagHistory.FindFirst();

                } catch (Exception e) {
                    logger.Error("Start - Could not connect to Database table TagHistory  " + e);
                    result = false;
                }

                try {
                    PeerHistory peerH = PeerHistory.FindFirst();

                } catch (Exception e) {
                    logger.Error("Start - Could not connect to Database table PeerHistory  " + e);
                    result = false;
                }

                try {
                    Versioning versions = Versioning.FindFirst();

                } catch (Exception e) {
                    logger.Error("Start - Could not connect to Database table Versioning  " + e);
                    result = false;
                }


                // Any failed probe marks the server as down before ActiveRecord is reinitialised.
                // Nothing here sets it back to true, so only a later call in which all nine probes
                // pass does that.
                if (!result)
                {
                    SingletonTest.Instance.SetServerState(false);
                    // The mapping configuration is read from castlefig.xml under confpath.
                    XmlConfigurationSource source = new XmlConfigurationSource(confpath + "castlefig.xml");
                    // The flag is reset so that ActiveRecordStarter.Initialize can run again in
                    // the same process.
                    ActiveRecordStarter.ResetInitializationFlag();
                    // Fourteen record types are registered, more than the nine probed above.
                    ActiveRecordStarter.Initialize(source, typeof(Files), typeof(Machines), typeof(DataLoggerConfig), typeof(LinkMonitor), typeof(Users), typeof(CanHistory), typeof(TagHistory), typeof(PeerHistory), typeof(Versioning), typeof(EventTags), typeof(WifiAccessPoints), typeof(WifiAccessPointType), typeof(SiteConfig), typeof(NTPTable));
                }
                else
                {
                    // result is true on this path, so the server is marked up.
                    SingletonTest.Instance.SetServerState(result);
                }

            } catch (Exception e) {
                // Errors from the reinitialisation land here and are logged at Debug level only.
                // The server state stays false, as set above.
                logger.Debug(e.Message);
            }
        }

        // A header value used as a single folder or file name part
        private static bool IsPlainPathSegment(string name)
        {
            // An empty string passes, while null fails. "a/b" fails because '/' is an invalid
            // file-name character. "." and ".." contain only valid characters but name the current
            // and parent folders, so they are rejected explicitly.
            return name != null
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "."
                && name != "..";
        }

        /// <summary>
        /// Runs whole passes over the temp log folder and then over the config folder. Another pass
        /// follows whenever ftpQue has been set true again by the time a pass ends.
        /// </summary>
        private void FTPSyncThread()
        {
            do
            {
                // ftpQue is cleared before scanning, so a request that arrives during this pass
                // sets it again and causes one more pass.
                ftpQue = false;

                // Log uploads are read from LogDestPath/ftp/temp, not from getFtpPath().
                List<string> filedip = DirSearch(LogDestPath + "/ftp/temp");
                // A new copy handler is created for each pass.
                CopyLogFileHandler copyFiles = new CopyLogFileHandler(CopyLogFileLocation, FlatFileStructure);

                foreach (string str in filedip)
                {
                    String[] strlist = str.Split('\\', '/');
                    string strextention = strlist[strlist.Count() - 1];
                    string[] extarr = strextention.Split('.');
                    strextention = extarr[extarr.Count() - 1];

                    // Files ending in .tmp are never parsed. One whose creation time is more than
                    // 10 minutes old is deleted, and a younger one is left for a later pass.
                    if (strextention == "tmp") {
                        FileInfo tempfile = new FileInfo(str);
                        if (tempfile.CreationTime.AddMinutes(10) < DateTime.Now) {
                            try {
                                System.IO.File.Delete(str);
                            } catch (Exception e){
                                // A failed delete of an old tmp file is logged, and the pass
                                // continues with the next file.
                                logger.Error("FTP Delete of old tmp file error:" + e.Message);
                            }
                        }
                        continue;
                    }
                    else
                    {
                        try
                        {
                            int counter = 0;
                            List<string> lines = new List<string>();
                            // From here on, parsing and storage match FTPSyncFolder: same keys,
                            // counter rule, time formula and destination layout.
                            lines = ReadLines(str);
                            // Missing Uptime and Offset count as zero seconds, and seqno "0" falls
                            // back to the file name further down.
                            string type = "", model = "", serial = "", uptime = "0", offset = "0", timezone = "0", version = "0",seqno="0";
                            if (lines.Count > 0)
                            {

                                foreach (string line in lines)
                                {

                                    string[] arr = line.Split('=');

                                    switch (arr[0])
                                    {
                                        case "M_Type":
                                            type = arr[1];
                                            counter++;
                                            break;

                                        case "M_Model":
                                            model = arr[1];
                                            counter++;
                                            break;
                                        case "M_Serial":
                                            serial = arr[1];
                                            counter++;
                                            break;

                                        case "Uptime":
                                            uptime = arr[1];
                                            counter++;
                                            break;
                                        case "Offset":
                                            offset = arr[1];
                                            break;

                                        case "TimeZone":
                                            timezone = arr[1];
                                            break;

                                        case "M_Version":
                                            version = arr[1];
                                            break;
                                        case "Seq_num":
                                            seqno = arr[1];
                                            counter++;
                                            break;
                                       
                                        default:
                                            break;
                                    }
                                }

                                // Five counted header lines are required, and the path-segment
                                // checks keep header values from adding or leaving folder levels
                                // in the destination path.
                                if (counter > 4 && IsPlainPathSegment(type) && IsPlainPathSegment(model) && IsPlainPathSegment(serial) && IsPlainPathSegment(seqno))
                                {
                                    // A true result skips the delete below, so the file stays in
                                    // the temp folder.
                                    if (MachineConfigUpdateForSequence(str, type, model, serial, seqno))
                                    {
                                        continue;
                                    }
                                    // Epoch ticks plus (uptime + offset) seconds times 10,000,000.
                                    // For example, Uptime=90 and Offset=30 give two minutes past
                                    // the epoch.
                                    DateTime dt = new DateTime(621355968000000000 + (long)((Double.Parse(uptime, System.Globalization.CultureInfo.InvariantCulture) * 10000000) + (Double.Parse(offset, System.Globalization.CultureInfo.InvariantCulture) * 10000000)));

                                    string strdatetime = "";

                                    strdatetime = LogDestPath + "/" + type + "/" + model + "/" + serial + "/" + dt.Year + "/" + dt.Month.ToString().PadLeft(2, '0') + "/" + dt.Day.ToString().PadLeft(2, '0') + "/";

                                    String[] newfile = str.Split('\\', '/');
                                    string destFile = "";



                                    string joyfile = newfile[newfile.Count() - 1];

                                    // As in FTPSyncFolder, "17_abc.log" with no usable Seq_num
                                    // gives seqno "17".
                                    if (seqno == "0")
                                    {
                                        String[] newfile1 = joyfile.Split('.');
                                        String[] newfile2 = newfile1[0].Split('_');
                                        seqno = newfile2[0];
                                    }

                                    // Minute-precision stamp: files with the same seqno and minute
                                    // share one destination name.
                                    destFile = strdatetime + seqno + "_" + dt.ToString("yyyyMMddHHmm") + FileType;


                                    // A row already in the database means the file counts as
                                    // stored. It is not written again, only deleted below.
                                    bool isinserted = FileExist_M(type, model, serial, dt);

                                    if (!isinserted)
                                    {
                                        // Repeats until FileExist_M finds the row. There is no
                                        // retry limit.
                                        do
                                        {
                                            InsertDatabase_M(type, model, serial, dt, seqno,version);
                                            isinserted = FileExist_M(type, model, serial, dt);
                                        } while (!isinserted);

                                        if (!System.IO.Directory.Exists(strdatetime))
                                        {
                                            System.IO.Directory.CreateDirectory(strdatetime);
                                        }

                                        // Lets Compress run once per file before the loop falls
                                        // back to File.Copy.
                                        bool compr = false;
                                        // Same rule as in FTPSyncFolder: .gz and .jlg are copied
                                        // byte for byte. Other files go through Compress once;
                                        // File.Copy runs only if that left no destFile.
                                        while (!System.IO.File.Exists(destFile))
                                        {

                                            if (strextention == "gz" || strextention == "jlg")
                                            {
                                                Byte[] byteSrcFile = Readbin(str);
                                                FileStream fs = new FileStream(destFile, FileMode.Create);
                                                fs.Write(byteSrcFile, 0, byteSrcFile.Length);
                                                fs.Close();
                                            }
                                            else
                                            {
                                                if(compr==false)
                                                { 
                                                    Compress(str, destFile);
                                                    compr = true;
                                                }
                                                else
                                                    System.IO.File.Copy(str, destFile, true);

                                            }
                                        }
                                        // The extra copy is made only when CopyLogFileLocation is
                                        // set, after destFile exists.
                                        if (!String.IsNullOrEmpty(CopyLogFileLocation))
                                            copyFiles.HandleCopy(type, model, serial, dt, seqno, destFile);
                                    }

                                }
                                // Unlike FTPSyncFolder, a failed delete is logged here. The file
                                // then stays for the next pass.
                                try {
                                    System.IO.File.Delete(str);
                                } catch (System.IO.IOException e) {
                                    logger.Error("FTP Sync Function Error:"+e.Message);
                                }
                            }
                        }
                        catch (Exception e)
                        {

                            try
                            {
                                // The failing file is deleted so the next pass does not parse it
                                // again.
                                System.IO.File.Delete(str);
                            }
                            catch (System.IO.IOException x)
                            {
                                logger.Error("FTP SyncFunction Error:" + x.Message);
                            }

                            // The original error is written only to the console, not to the
                            // logger.
                            Console.WriteLine("CatCH"+e.Message);
                        }
                    }

                }

                // Config uploads are read once per pass, after all log files, from
                // LogDestPath/ftp/config.
                List<string> ConfigList = DirConfSearch(LogDestPath + "/ftp/config");
                // One try covers the whole loop. The first exception ends the remaining config
                // uploads for this pass, and the failing upload is not deleted, so it is listed
                // again on the next pass.
                try
                {

                    foreach (string param in ConfigList)
                    {

                        FileInfo fi = new FileInfo(param);


                        // The same compare-and-replace rules as in FTPSyncConfig: the stored copy
                        // lives in the parent of the upload's folder, under a fixed name.
                        if (fi.Extension == ".cfg")
                        {

                            FileInfo[] files = fi.Directory.Parent.GetFiles("*.cfg");
                            if (files.Count() > 0)
                            {
                                String path = files[0].FullName;
                                Byte[] bytearray = File.ReadAllBytes(path);
                                Byte[] bytearraynew = File.ReadAllBytes(param);
                                // Equal SHA-1 digests mean the upload repeats the stored file and
                                // is discarded.
                                string newhash, oldhash;
                                using (var sha1C = new SHA1CryptoServiceProvider())
                                {
                                    newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                                    oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                                }
                                if (oldhash == newhash)
                                {
                                    Console.WriteLine("Same file upoloaded.");
                                    File.Delete(param);
                                }
                                else
                                {
                                    // SetConfig runs before the old file is deleted, so a throwing
                                    // SetConfig leaves the stored joy.cfg and the upload in place.
                                    string strcfg = File.ReadAllText(param);
                                    SetConfig(strcfg);
                                    File.Delete(path);
                                    File.Move(param, fi.Directory.Parent.FullName + "/joy.cfg");
                                    GenerateCheckSumFile(fi.Directory.Parent.FullName);
                                }
                            }
                            else
                            {
                                // With no stored .cfg, the upload becomes joy.cfg first and is
                                // applied after. A throwing SetConfig leaves it stored but
                                // unapplied.
                                File.Move(param, fi.Directory.Parent.FullName + "/joy.cfg");
                                string strcfg = File.ReadAllText(fi.Directory.Parent.FullName + "/joy.cfg");
                                SetConfig(strcfg);
                                GenerateCheckSumFile(fi.Directory.Parent.FullName);
                            }

                        }
                        else if (fi.Extension == ".tdf")
                        {
                            // .tdf uploads are stored as joy.tdf and passed to UploadTag_M.
                            FileInfo[] files = fi.Directory.Parent.GetFiles("*.tdf");

                            if (files.Count() > 0)
                            {
                                String path = files[0].FullName;
                                Byte[] bytearray = File.ReadAllBytes(path);
                                Byte[] bytearraynew = File.ReadAllBytes(param);
                                string newhash, oldhash;
                                using (var sha1C = new SHA1CryptoServiceProvider())
                                {
                                    newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                                    oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                                }
                                if (oldhash == newhash)
                                {
                                    Console.WriteLine("Same file upoloaded.");
                                    File.Delete(param);
                                }
                                else
                                {

                                    File.Delete(path);
                                    File.Move(param, fi.Directory.Parent.FullName + "/joy.tdf");
                                    byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.tdf");
                                    // UploadTag_M gets the three folder names above the upload
                                    // folder, nearest last, plus the stored path.
                                    UploadTag_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name, (fi.Directory.Parent.FullName) + "/joy.tdf");
                                    GenerateCheckSumFile(fi.Directory.Parent.FullName);
                                }
                            }
                            else
                            {
                                File.Move(param, fi.Directory.Parent.FullName + "/joy.tdf");
                                byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.tdf");
                                UploadTag_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name, (fi.Directory.Parent.FullName) + "/joy.tdf");
                                GenerateCheckSumFile(fi.Directory.Parent.FullName);
                            }

                        }
                        else if (fi.Extension == ".jcm")
                        {
                            // .jcm uploads are stored as joy.jcm and passed to UploadCAN_M without
                            // a path.
                            FileInfo[] files = fi.Directory.Parent.GetFiles("*.jcm");

                            if (files.Count() > 0)
                            {
                                String path = files[0].FullName;
                                Byte[] bytearray = File.ReadAllBytes(path);
                                Byte[] bytearraynew = File.ReadAllBytes(param);
                                string newhash, oldhash;
                                using (var sha1C = new SHA1CryptoServiceProvider())
                                {
                                    newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                                    oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                                }
                                if (oldhash == newhash)
                                {
                                    Console.WriteLine("Same file upoloaded.");
                                    File.Delete(param);
                                }
                                else
                                {
                                    File.Delete(path);
                                    File.Move(param, fi.Directory.Parent.FullName + "/joy.jcm");
                                    byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.jcm");
                                    // The stored file is already replaced when UploadCAN_M runs.
                                    // If it throws, the checksum is not regenerated.
                                    UploadCAN_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                                    GenerateCheckSumFile(fi.Directory.Parent.FullName);
                                }
                            }
                            else
                            {
                                File.Move(param, fi.Directory.Parent.FullName + "/joy.jcm");
                                byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/joy.jcm");
                                UploadCAN_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                                GenerateCheckSumFile(fi.Directory.Parent.FullName);
                            }

                        }
                        else if (fi.Extension == ".dlm")
                        {
                            // .dlm uploads are only stored and checksummed.
                            FileInfo[] files = fi.Directory.Parent.GetFiles("*.dlm");

                            if (files.Count() > 0)
                            {
                                String path = files[0].FullName;
                                Byte[] bytearray = File.ReadAllBytes(path);
                                Byte[] bytearraynew = File.ReadAllBytes(param);
                                string newhash, oldhash;
                                using (var sha1C = new SHA1CryptoServiceProvider())
                                {
                                    newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                                    oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                                }
                                if (oldhash == newhash)
                                {
                                    Console.WriteLine("Same file upoloaded.");
                                    File.Delete(param);
                                }
                                else
                                {

                                    File.Delete(path);
                                    File.Move(param, fi.Directory.Parent.FullName + "/joy.dlm");
                                    GenerateCheckSumFile(fi.Directory.Parent.FullName);
                                }
                            }
                            else
                            {

                                File.Move(param, fi.Directory.Parent.FullName + "/joy.dlm");
                                GenerateCheckSumFile(fi.Directory.Parent.FullName);
                            }

                        }

                        else if (fi.Extension == ".xml")
                        {
                            // .xml uploads are stored as peers.xml and passed to UploadPeers_M.
                            FileInfo[] files = fi.Directory.Parent.GetFiles("*.xml");

                            if (files.Count() > 0)
                            {

                                String path = files[0].FullName;
                                Byte[] bytearray = File.ReadAllBytes(path);
                                Byte[] bytearraynew = File.ReadAllBytes(param);
                                string newhash, oldhash;
                                using (var sha1C = new SHA1CryptoServiceProvider())
                                {
                                    newhash = Convert.ToBase64String(sha1C.ComputeHash(bytearraynew));
                                    oldhash = Convert.ToBase64String(sha1C.ComputeHash(bytearray));
                                }
                                if (oldhash == newhash)
                                {
                                    Console.WriteLine("Same file upoloaded.");
                                    File.Delete(param);
                                }
                                else
                                {
                                    File.Delete(path);
                                    // The old first .xml is deleted before the move, so peers.xml
                                    // does not collide with it.
                                    File.Move(param, fi.Directory.Parent.FullName + "/peers.xml");
                                    byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/peers.xml");
                                    UploadPeers_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                                    GenerateCheckSumFile(fi.Directory.Parent.FullName);
                                }
                            }
                            else
                            {
                                File.Move(param, fi.Directory.Parent.FullName + "/peers.xml");
                                byte[] byteFile = File.ReadAllBytes(fi.Directory.Parent.FullName + "/peers.xml");
                                UploadPeers_M(byteFile, fi.Directory.Parent.Parent.Parent.Name, fi.Directory.Parent.Parent.Name, fi.Directory.Parent.Name);
                                GenerateCheckSumFile(fi.Directory.Parent.FullName);
                            }
                        }
                        // Clears uploads no branch moved or deleted, such as unmatched or
                        // upper-case extensions.
                        if (File.Exists(param))
                        {
                            File.Delete(param);
                        }

                        
                    }


                }
                catch(Exception)
                {

                    // Only a fixed message is logged, with no file name or exception text.
                    logger.Error("FTP CONFIG SYNC error");

                }
            }
            while (ftpQue);
        }
    }
}
