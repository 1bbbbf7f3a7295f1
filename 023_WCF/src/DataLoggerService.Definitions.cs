/*
 * Stores and serves per-machine definition files: tag definitions, CAN definitions and peer lists,
 * each machine being keyed by type, model and serial. Uploads are written under LogDestPath with a
 * GUID name and recorded in the Machines table plus a history table through InsertTag, InsertCan
 * or InsertPeer. The upload methods then copy the file into the machine's FTP config folder under
 * a fixed name (joy.tdf, joy.jcm, peers.xml), rebuild derived files there and rewrite the checksum
 * file. Readers look up the stored path with an HQL query and return the file's bytes or its
 * parsed tag list. GetTagDefinitions and GetTags share the CurrentMachine field.
 */
namespace WCF
{
    #region Imports

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using Castle.ActiveRecord;
    using com.callevio.joy.can;
    using com.callevio.joy.tag;
    using com.callevio.joy.tag.importer;
    using log4net;
    using NHibernate.Criterion;
    using Joy.TagDefinition.Client;
    using Joy.TagDefinition.Client;
    using NUnit.Framework;
    using Joy.TagDefinition.Client.data;
    using com.callevio.joy.LibJoyEIP.can;
    using System.Security.Permissions;
    

    #endregion

    public partial class DataLoggerService : IDataLoggerService
    {
	    /// <summary>
	    /// Hashes the whole file as a stream with MD5 and returns it as 32 lowercase hex characters
	    /// with no dashes, for example "d41d8cd98f00b204e9800998ecf8427e" for an empty file.
	    /// </summary>
	    private static string GenetareMD5(string filename){

            string s ;
            using (var md5 = MD5.Create()) using (var stream = File.OpenRead(filename)){
                s = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
            }

            return s;
	    }
        /// <summary>
        /// Returns true when basePath + relativePath, once resolved with GetFullPath, lies at or
        /// below basePath. relativePath is appended as it stands, so it needs a leading separator:
        /// with basePath "C:\data", "/a/../b" resolves to "C:\data\b" and passes, "/../x" resolves
        /// to "C:\x" and fails, and "x" gives "C:\datax" and fails.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string relativePath)
        {
            string root = System.IO.Path.GetFullPath(basePath + "/");
            // The root must end with a separator so that a sibling such as "C:\data2\f" does not
            // pass a prefix test against "C:\data".
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root = root + System.IO.Path.DirectorySeparatorChar;
            }
            string full = System.IO.Path.GetFullPath(basePath + relativePath);
            // The comparison ignores case, so "C:\DATA\f" counts as inside "C:\data\".
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes a "checksum" file in the folder. Its first line is whole seconds since 1970-01-01
        /// from the local clock. It then has one "hash  name" line for each of the extensions cfg,
        /// tdf, dlm, jcm and xml that has a matching file. The line uses the MD5 of the first match
        /// but always the fixed names joy.cfg, joy.tdf, joy.dlm, joy.jcm and peers.xml, whatever
        /// the file is actually called. An extension with no file adds no line.
        /// </summary>
        private void GenerateCheckSumFile(string Path)
        {
            string CheckSumPath = Path + "/checksum";
            // The cast to int drops the fraction of a second, and the seconds value ends with a
            // newline of its own.
            string s = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds + "\n";
            // Only f[0] is hashed, so if a second *.cfg file exists it is ignored; which file
            // comes first depends on the order Directory.GetFiles returns.
            string[] f = Directory.GetFiles(Path, "*.cfg");
            if (f.Count() != 0)
            {
                s = s + GenetareMD5(f[0]) + "  joy.cfg\n";
            }
            f = Directory.GetFiles(Path, "*.tdf");
            if (f.Count() != 0)
            {
                s = s + GenetareMD5(f[0]) + "  joy.tdf\n";
            }
            f = Directory.GetFiles(Path, "*.dlm");
            if (f.Count() != 0)
            {
                s = s + GenetareMD5(f[0]) + "  joy.dlm\n";
            }
            f = Directory.GetFiles(Path, "*.jcm");
            if (f.Count() != 0)
            {
                s = s + GenetareMD5(f[0]) + "  joy.jcm\n";
            }
            f = Directory.GetFiles(Path, "*.xml");
            if (f.Count() != 0)
            {
                s = s + GenetareMD5(f[0]) + "  peers.xml\n";
            }
            
           
           
     
           if (!File.Exists(CheckSumPath))
            {
                using (File.Create(CheckSumPath)) ;
            }
            // StreamWriter opened on a path replaces any earlier content, so the file holds only
            // the lines built in this call.
            using (StreamWriter sw = new StreamWriter(CheckSumPath))
            {
                sw.Write(s);
            }
        }

	    /// <summary>
	    /// Looks up the first Machines row matching type, model and serial and loads its tag
	    /// definition file from LogDestPath plus the stored relative path. It returns one
	    /// TagDetails for each conversion variable that is not an output tag. The user's role
	    /// decides whether internal-only tags are dropped or only flagged. Any failure is logged
	    /// and turned into a FaultException for the client.
	    /// </summary>
	    public List<TagDetails> GetTagDefinitions(string type, string model, string serial)
	    {
		    var listTag = new List<TagDetails>();
            if (logger.IsDebugEnabled)
            {
                logger.Debug("GetTagDefinitions starting...");
            }

            var criterias = new ICriterion[]
                {Restrictions.Eq("MachineType", type), Restrictions.Eq("MachineModel", model), Restrictions.Eq("MachineSerial", serial)};
            try
            {
                var machine = Machines.FindFirst(criterias); 
                 // Stores the matched machine in the shared CurrentMachine field; GetTags later
                 // writes into this same object.
                 CurrentMachine = machine;
                 string MachineTagPath = machine.MachineTagPath;
                 MachineTagPath = LogDestPath + MachineTagPath;

                TagDefinitionImporter tagDefinitionImporter = new TagDefinitionImporter();
                TagDefinition tag = tagDefinitionImporter.ImportFromFile(MachineTagPath);
                // These NUnit asserts throw when the file has no conversion variables or no
                // messages, which sends control to the catch below and becomes a fault.
                Assert.IsTrue(tag.ConversionVariables.Count != 0);
                Assert.IsTrue(tag.Messages.Count != 0);
                // Read once before the loop. Below, a role above 2 hides internal tags, while a
                // role of 2 or less keeps them but marks them.
                int UserRole = getUserRole();
                foreach (var conversionTag in tag.ConversionVariables)
                {
                    if (!conversionTag.IsOutputTag)
                    {
                        var tagDetails = new TagDetails();
                        tagDetails.TagName = conversionTag.TagVariableName;
                        // The raw variable type is translated through TagVariableType.TAGMAPPING
                        // into the value sent to the client.
                        tagDetails.TagType = TagVariableType.TAGMAPPING[conversionTag.TagVariableType];
                        tagDetails.TagDisplayUnit = conversionTag.DisplayUnit;
                        bool AddToList = false;
                        // For role > 2, the first dependency with InternalUseOnly sets AddToList
                        // and ends the loop, which keeps the tag out of the list. For other roles,
                        // any internal dependency sets InternalOnly, and it is logged only the
                        // first time.
                        foreach (var tagdepends in conversionTag.Dependencies)
                        {
                            if (UserRole > 2)
                            {
                                
                                if (tagdepends.InternalUseOnly)
                                {
                                    AddToList = true;
                                    break;
                                }
                               
                               
                                continue;
                            }
                           
                                if (!tagDetails.InternalOnly && tagdepends.InternalUseOnly)
                                {
                                    if (logger.IsDebugEnabled)
                                    {
                                        logger.Debug(string.Format("{0} is for internal use only.", tagDetails.TagName));
                                    }
                                    tagDetails.InternalOnly = tagdepends.InternalUseOnly;
                                }
                            
                           
                        }
                        // AddToList really means "skip": it is true only when an internal
                        // dependency was found for a role above 2.
                        if (!AddToList)
                            listTag.Add(tagDetails);
                    }
                }
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("GetTagDefinitions ended...returning: " + listTag.Count + " tags.");
                }
            }
            catch (Exception x)
            {
                logger.Error(
                    string.Format("Could not return defined tags for machine. Type {0} Model {1} Serial {2}. {3}", type, model, serial, x));
                // The fault reason is "NO_TAG_FOUND" when the file field is null; otherwise it is
                // the exception message.
                if (file == null)
                    throw new FaultException<MyFaultException>(new MyFaultException() { Reason = "NO_TAG_FOUND" }, new FaultReason("NO_TAG_FOUND"));
                else
                    throw new FaultException<MyFaultException>(new MyFaultException() { Reason = x.Message }, new FaultReason(x.Message));
            }

		    return listTag;
	    }

        /// <summary>
        /// Returns the names of every conversion variable in the machine's tag file, output tags
        /// included, with no role filtering. Errors are logged only, and the list is returned
        /// either way, so a failure reaches the caller as an empty list instead of a fault.
        /// </summary>
        public List<string> GetTags(string type, string model, string serial)
        {
        
            var listTag = new List<string>();
            if (logger.IsDebugEnabled)
            {
                logger.Debug("GetTags starting...");
            } 
            try
            {
               
                // The HQL query returns the MachineTagPath of every matching row, and the loop
                // keeps the last one; with no rows the path stays "" and LogDestPath alone is
                // passed to the importer.
                ArrayList resultquery = (ArrayList)ActiveRecordMediator.ExecuteQuery(new global::Castle.ActiveRecord.Queries.HqlBasedQuery(typeof(Machines), "select MachineTagPath from  Machines where MachineType=? and MachineModel=? and MachineSerial=?", type, model, serial));
          
                string MachineTagPath = "";
                foreach (object row in resultquery)
                {
                    MachineTagPath = (string)row;
                
                }

                // These lines write into the CurrentMachine object set by GetTagDefinitions; they
                // do not look up or replace it.
                CurrentMachine.MachineSerial = serial;
                CurrentMachine.MachineType = type;
                CurrentMachine.MachineModel = model;

                TagDefinitionImporter tagDefinitionImporter = new TagDefinitionImporter();
                TagDefinition tag = tagDefinitionImporter.ImportFromFile(LogDestPath + MachineTagPath);
                Assert.IsTrue(tag.ConversionVariables.Count != 0);
                Assert.IsTrue(tag.Messages.Count != 0);
                foreach (var conversionTag in tag.ConversionVariables)
                {
                    listTag.Add(conversionTag.TagVariableName);
                }
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("GetTags ending...return " + listTag.Count + " tags.");
                }
              
            }
            catch (Exception x)
            {
                logger.Error(
                    string.Format(
                        "GetTags - Could not return defined tags for machine. Type {0} Model {1} Serial {2}. {3}",
                        type, model, serial, x));
            }
            return listTag;
	    }

        /// <summary>
        /// Stores raw bytes at LogDestPath + filepath, creating parent folders as needed. It then
        /// records the path for the machine through InsertTag. Failures, including a path that
        /// resolves outside LogDestPath, are only logged, so the caller gets no signal.
        /// </summary>
        public void UploadTag(byte[] data, string type, string model, string serial, string filepath)
        {

            if (logger.IsDebugEnabled)
            {
                logger.Debug("InsertTag starting...");
            }

            try
            {
                // A null filepath or one that resolves outside LogDestPath is rejected before
                // anything is written.
                if (filepath == null || !IsInsideFolder(LogDestPath, filepath))
                {
                    throw new ArgumentException("File path is outside the storage folder.", "filepath");
                }
                // The parent folder is rebuilt from the path's pieces. For example, "D:\logs" +
                // "/T/a/b/f" splits into D:, logs, T, a, b, f, and the loop joins all but the last
                // into "D:\logs\T\a\b".
                string[] arrPath = (LogDestPath + filepath).Split('\\', '/');

                string finalPath = "";
                for (int i = 0; i < arrPath.Count() - 1; i++)
                {
                    finalPath = (i == 0) ? arrPath[0] : finalPath + System.IO.Path.DirectorySeparatorChar + arrPath[i];
                }
                DirectoryInfo d = new DirectoryInfo(finalPath);
                if (!d.Exists)
                {
                    d.Create();
                }
                // FileMode.Create overwrites an existing file at that path.
                FileStream fs = new FileStream(LogDestPath + filepath, FileMode.Create);
                fs.Write(data, 0, data.Length);
                fs.Close();
                InsertTag(type, model, serial, filepath);
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Inserted new tag.");
                }


            }
            catch (Exception ex)
            {
                logger.Error(
                    string.Format(
                        "UploadTag - Could not store definition file to: {0}. Type {1} Model {2} Serial {3}. {4}",
                        filepath, type, model, serial, ex));
                
            }

        }

        /// <summary>
        /// Uploads a tag definition and publishes it to the machine's FTP config folder. It returns
        /// true when the bytes equal the SHA-1 of the file already recorded for the machine, and in
        /// that case stores nothing. Otherwise it saves a new GUID-named copy and records it in the
        /// database. If joy.tdf there differs or is absent, it replaces joy.tdf, regenerates
        /// joy.dlm from it and rewrites the checksum file. Any error in the duplicate check is
        /// ignored and the upload goes ahead; an error after that returns false.
        /// </summary>
        public Boolean UploadTag_M(byte[] data, string type, string model, string serial, string filename)
        {
            try
            {
                // The last matching row's MachineTagPath is the one compared.
                ArrayList resultquery = (ArrayList)ActiveRecordMediator.ExecuteQuery(new global::Castle.ActiveRecord.Queries.HqlBasedQuery(typeof(Machines), "select MachineTagPath from  Machines where MachineType=? and MachineModel=? and MachineSerial=?", type, model, serial));

                if (resultquery.Count > 0)
                {
                    string MachineTagPath = "";
                    foreach (object row in resultquery)
                    {
                        MachineTagPath = (string)row;

                    }

                    if (MachineTagPath != "" && MachineTagPath != null)
                    {
                        byte[] fileinsvr = File.ReadAllBytes(LogDestPath + MachineTagPath);
                        string cli_data, peer_data;
                        using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                        {
                            cli_data = Convert.ToBase64String(sha1.ComputeHash(data));
                            peer_data = Convert.ToBase64String(sha1.ComputeHash(fileinsvr));
                        }
                        // Both hashes are Base64 strings of SHA-1 digests, so equal strings mean
                        // identical bytes and the call ends early with success.
                        if (peer_data == cli_data)
                        {
                            Console.WriteLine("Same file upoloaded.");
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug("InsertTag starting...");
            }

            // A fresh GUID as file name means every upload gets its own stored copy and earlier
            // versions stay on disk.
            string toPath  = "/TagDefinitions/" + type + "/" + model + "/" + serial + "/" + Guid.NewGuid();
            try
            {
                // Both the storage path and the FTP config folder are built from type, model and
                // serial, so both are checked against their base folders before any write.
                if (!IsInsideFolder(LogDestPath, toPath) || !IsInsideFolder(getFtpPath(), "/config/" + type + "/" + model + "/" + serial + "/"))
                {
                    throw new ArgumentException("Machine identification leads outside the storage folder.");
                }
               
                // Same parent-folder rebuild as in UploadTag; the GUID segment is the one left
                // out.
                string[] arrPath = (LogDestPath + toPath).Split('\\', '/');

                string finalPath = "";
                for (int i = 0; i < arrPath.Count() - 1; i++)
                {
                    finalPath = (i == 0) ? arrPath[0] : finalPath + System.IO.Path.DirectorySeparatorChar + arrPath[i];
                }
                DirectoryInfo d = new DirectoryInfo(finalPath);
                if (!d.Exists)
                {
                    d.Create();
                }
                FileStream fs = new FileStream(LogDestPath + toPath, FileMode.Create);
                fs.Write(data, 0, data.Length);
                fs.Close();
                // InsertTag catches and logs its own errors, so a database failure there does not
                // make this method return false.
                InsertTag(type, model, serial, toPath);
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Inserted new tag.");
                }

                // Resolved under getFtpPath(), e.g. "<ftp>/config/T1/M1/S1/" for type T1, model
                // M1, serial S1; it is created when missing.
                string ftpPath = getFtpPath() + "/config/" + type + "/" + model + "/" + serial + "/";

                DirectoryInfo ftpDir = new DirectoryInfo(ftpPath);
                if (!ftpDir.Exists)
                {
                    ftpDir.Create();
                }
                // When joy.tdf already holds the same bytes, the derived files and checksum are
                // left untouched.
                if (File.Exists(ftpPath + "joy.tdf"))
                {
                    byte[] FtpData = File.ReadAllBytes(ftpPath + "joy.tdf");
                    string cli_data = "", peer_data ="";

                    using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                    {
                        cli_data = Convert.ToBase64String(sha1.ComputeHash(data));
                        peer_data = Convert.ToBase64String(sha1.ComputeHash(FtpData));
                    }
                    if (peer_data == cli_data)
                    {
                        Console.WriteLine("Same file upoloaded.");
                    }
                    else
                    {
						// joy.dlm is deleted along with joy.tdf so a stale datalogger file cannot
						// remain if the export below fails.
						File.Delete(ftpPath + "joy.tdf");
                        File.Delete(ftpPath + "joy.dlm");

                        File.Copy(LogDestPath + toPath, ftpPath + "joy.tdf");
                        
                        
                        // The copied joy.tdf is parsed and exported as joy.dlm, so the datalogger
                        // file always comes from the definition now in the folder.
                        TagDefinitionImporter tagDefinitionImporter = new TagDefinitionImporter();
                        TagDefinition tag = tagDefinitionImporter.ImportFromFile(ftpPath + "joy.tdf");

                        var dlmImporter = new com.callevio.joy.LibJoyEIP.can.CANDefinitionImporter();
                        dlmImporter.ExportDatalogger(tag, ftpPath + "joy.dlm");

                        // The checksum is rebuilt last so that it hashes the new joy.tdf and
                        // joy.dlm.
                        GenerateCheckSumFile(ftpPath);
                        
                    }
                }
                else
                {
                    // With no joy.tdf present, File.Delete on missing files does not throw, so
                    // this branch runs the same replace-and-export steps unconditionally.
                    File.Delete(ftpPath + "joy.tdf");
                    File.Delete(ftpPath + "joy.dlm");
                    File.Copy(LogDestPath + toPath, ftpPath + "joy.tdf");


                    TagDefinitionImporter tagDefinitionImporter = new TagDefinitionImporter();
                    TagDefinition tag = tagDefinitionImporter.ImportFromFile(ftpPath + "joy.tdf");

                    var dlmImporter = new com.callevio.joy.LibJoyEIP.can.CANDefinitionImporter();
                    dlmImporter.ExportDatalogger(tag, ftpPath + "joy.dlm");

                    GenerateCheckSumFile(ftpPath);
                }


            }
            catch (Exception x)
            {
                
                    logger.Error(string.Format("UploadTag - Could not store definition file to: {0}. Type {1} Model {2} Serial {3}. {4}", toPath, type, model, serial, x));
                
               
                return false;
            }

            return true;
        }


        /// <summary>
        /// Uploads a CAN definition and follows the same duplicate check, storage, database record
        /// and FTP publish steps as UploadTag_M. The published name is joy.jcm, and no derived file
        /// is generated from it. For users whose role id is below 6, the published file is also
        /// parsed. Parse errors are written to the console only and do not change the result.
        /// </summary>
        public Boolean UploadCAN_M(byte[] data, string type, string model, string serial)
        {
            Console.WriteLine("userrole = " + UserRoleTypeId);
            logger.Debug("userrole = " + UserRoleTypeId);
            Console.WriteLine("UploadCAN_M run ");
            logger.Debug("UploadCAN_M run ");
            try
            {
                // Compares against the last matching MachineCanPath; a null or empty path skips
                // the duplicate check.
                ArrayList resultquery = (ArrayList)ActiveRecordMediator.ExecuteQuery(new global::Castle.ActiveRecord.Queries.HqlBasedQuery(typeof(Machines), "select MachineCanPath from  Machines where MachineType=? and MachineModel=? and MachineSerial=?", type, model, serial));

                if (resultquery.Count > 0)
                {
                    string MachineCANPath = "";
                    foreach (object row in resultquery)
                    {
                        MachineCANPath = (string)row;

                    }

                    if (MachineCANPath != "" && MachineCANPath != null)
                    {
                        byte[] fileinsvr = File.ReadAllBytes(LogDestPath + MachineCANPath);
                        string cli_data, peer_data;
                        using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                        {
                            cli_data = Convert.ToBase64String(sha1.ComputeHash(data));
                            peer_data = Convert.ToBase64String(sha1.ComputeHash(fileinsvr));
                        }
                        if (peer_data == cli_data)
                        {
                            Console.WriteLine("Same file upoloaded.");
                            return true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug("InsertTag starting...");
            }

            // The stored copy goes under /CanDefinitions/type/model/serial/ with a GUID name.
            string toPath = "/CanDefinitions/" + type + "/" + model + "/" + serial + "/" + Guid.NewGuid();

            try
            {
                if (!IsInsideFolder(LogDestPath, toPath) || !IsInsideFolder(getFtpPath(), "/config/" + type + "/" + model + "/" + serial + "/"))
                {
                    throw new ArgumentException("Machine identification leads outside the storage folder.");
                }

                string[] arrPath = (LogDestPath + toPath).Split('\\', '/');

                string finalPath = "";
                for (int i = 0; i < arrPath.Count() - 1; i++)
                {
                    finalPath = (i == 0) ? arrPath[0] : finalPath + System.IO.Path.DirectorySeparatorChar + arrPath[i];
                }
                DirectoryInfo d = new DirectoryInfo(finalPath);
                if (!d.Exists)
                {
                    d.Create();
                }
                FileStream fs = new FileStream(LogDestPath + toPath, FileMode.Create);
                fs.Write(data, 0, data.Length);
                fs.Close();
                // InsertCan creates or updates the Machines row and adds a CanHistory entry, and
                // it logs its own failures.
                InsertCan(type, model, serial, toPath);
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Inserted new CAN.");
                }

                string ftpPath = getFtpPath() + "/config/" + type + "/" + model + "/" + serial + "/";

                DirectoryInfo ftpDir = new DirectoryInfo(ftpPath);
                if (!ftpDir.Exists)
                {
                    ftpDir.Create();
                }
                // An identical joy.jcm leaves the folder and its checksum file unchanged.
                if (System.IO.File.Exists(ftpPath + "joy.jcm"))
                {
                    byte[] FtpData = File.ReadAllBytes(ftpPath + "joy.jcm");
                    string cli_data = "", peer_data = "";

                    using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                    {
                        cli_data = Convert.ToBase64String(sha1.ComputeHash(data));
                        peer_data = Convert.ToBase64String(sha1.ComputeHash(FtpData));
                    }
                    if (peer_data == cli_data)
                    {
                        Console.WriteLine("Same file upoloaded.");
                    }
                    else
                    {
                        File.Delete(ftpPath + "joy.jcm");
                        File.Copy(LogDestPath + toPath, ftpPath + "joy.jcm");
                        // The checksum is rewritten before the parse check, so it reflects the new
                        // joy.jcm even if parsing then fails.
                        GenerateCheckSumFile(ftpPath);
                        // The parsed result is not used; the call serves only to check that the
                        // file can be read as a CAN definition.
                        if (UserRoleTypeId < 6)
                            try
                            {
                                var dlmCanImporter = new com.callevio.joy.LibJoyEIP.can.CANDefinitionImporter();
                                var can = dlmCanImporter.FromCANDefinitionFile(ftpPath + "joy.jcm");
                            }
                            catch (Exception ee)
                            {

                                Console.WriteLine("userrole = " + UserRoleTypeId + "\r\n" + ee.Message + "\r\n" + ee.InnerException.Message);
                            }


                    }
                }
                else
                {
                    // Without an existing joy.jcm the file is copied in, and the checksum and
                    // optional parse check follow, as in the branch above.
                    File.Delete(ftpPath + "joy.jcm");

                    File.Copy(LogDestPath + toPath, ftpPath + "joy.jcm");
                    GenerateCheckSumFile(ftpPath);
                    if (UserRoleTypeId < 6)
                        try
                        {
                            var dlmCanImporter = new com.callevio.joy.LibJoyEIP.can.CANDefinitionImporter();
                            var can = dlmCanImporter.FromCANDefinitionFile(ftpPath + "joy.jcm");
                        }
                        catch (Exception ee)
                        {

                            Console.WriteLine("userrole = " + UserRoleTypeId + "\r\n" + ee.Message + "\r\n" + ee.InnerException.Message);
                        }
                }


            }
            catch (Exception x)
            {
                // Only the exception message is logged here, unlike the other upload methods,
                // which log the whole exception.
                logger.Error(string.Format("UploadCan - Could not store definition file to: {0}. Type {1} Model {2} Serial {3}. {4}", toPath, type, model, serial, x.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uploads a peer list. It follows the same duplicate check, GUID-named storage and
        /// InsertPeer record as the other upload methods, then publishes the list as peers.xml in
        /// the machine's FTP config folder. The checksum file is rewritten only when that copy
        /// changes. Returns false only for errors after the duplicate check.
        /// </summary>
        public Boolean UploadPeers_M(byte[] data, string type, string model, string serial)
        {
            try
            {
                ArrayList resultquery = (ArrayList)ActiveRecordMediator.ExecuteQuery(new global::Castle.ActiveRecord.Queries.HqlBasedQuery(typeof(Machines), "select MachinePeersPath from  Machines where MachineType=? and MachineModel=? and MachineSerial=?", type, model, serial));

                if (resultquery.Count > 0)
                {
                    string MachinePersPath = "";
                    foreach (object row in resultquery)
                    {
                        MachinePersPath = (string)row;

                    }

                    if (MachinePersPath != "" && MachinePersPath != null)
                    {
                        byte[] fileinsvr = File.ReadAllBytes(LogDestPath + MachinePersPath);
                        string cli_data, peer_data;
                        using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                        {
                            cli_data = Convert.ToBase64String(sha1.ComputeHash(data));
                            peer_data = Convert.ToBase64String(sha1.ComputeHash(fileinsvr));
                        }
                        if (peer_data == cli_data)
                        {
                            Console.WriteLine("Same file upoloaded.");

                            return true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }

            if (logger.IsDebugEnabled)
            {
                logger.Debug("InsertTag starting...");
            }

            // The stored copy goes under /PeerDefinitions/type/model/serial/ with a GUID name.
            string toPath = "/PeerDefinitions/" + type + "/" + model + "/" + serial + "/" + Guid.NewGuid();

            try
            {
                if (!IsInsideFolder(LogDestPath, toPath) || !IsInsideFolder(getFtpPath(), "/config/" + type + "/" + model + "/" + serial + "/"))
                {
                    throw new ArgumentException("Machine identification leads outside the storage folder.");
                }

                string[] arrPath = (LogDestPath + toPath).Split('\\', '/');

                string finalPath = "";
                for (int i = 0; i < arrPath.Count() - 1; i++)
                {
                    finalPath = (i == 0) ? arrPath[0] : finalPath + System.IO.Path.DirectorySeparatorChar + arrPath[i];
                }
                DirectoryInfo d = new DirectoryInfo(finalPath);
                if (!d.Exists)
                {
                    d.Create();
                }
                FileStream fs = new FileStream(LogDestPath + toPath, FileMode.Create);
                fs.Write(data, 0, data.Length);
                fs.Close();
                InsertPeer(type, model, serial, toPath);
                if (logger.IsDebugEnabled)
                {
                    logger.Debug("Inserted new peer.");
                }

                string ftpPath = getFtpPath() + "/config/" + type + "/" + model + "/" + serial + "/";

                DirectoryInfo ftpDir = new DirectoryInfo(ftpPath);
                if (!ftpDir.Exists)
                {
                    ftpDir.Create();
                }
                // Peer files need no conversion, so publishing is only compare, replace and
                // rewrite the checksum file.
                if (System.IO.File.Exists(ftpPath + "peers.xml"))
                {
                    byte[] FtpData = File.ReadAllBytes(ftpPath + "peers.xml");
                    string cli_data = "", peer_data = "";

                    using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                    {
                        cli_data = Convert.ToBase64String(sha1.ComputeHash(data));
                        peer_data = Convert.ToBase64String(sha1.ComputeHash(FtpData));
                    }
                    if (peer_data == cli_data)
                    {
                        Console.WriteLine("Same file upoloaded.");
                    }
                    else
                    {
                        File.Delete(ftpPath + "peers.xml");
                        File.Copy(LogDestPath + toPath, ftpPath + "peers.xml");
                        GenerateCheckSumFile(ftpPath);
                    }
                }
                else
                {
                    File.Delete(ftpPath + "peers.xml");

                    File.Copy(LogDestPath + toPath, ftpPath + "peers.xml");
                    GenerateCheckSumFile(ftpPath);
                }


            }
            catch (Exception x)
            {
                logger.Error(string.Format("UploadPeer - Could not store definition file to: {0}. Type {1} Model {2} Serial {3}. {4}", toPath, type, model, serial, x));
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Records filepath as the machine's current tag file. A new Machines row with status
        /// Unknown and a LinkMonitor row are created if none matches. Otherwise only the first
        /// match's MachineTagPath is updated. A TagHistory row with the session user and UTC time
        /// is then added. Every registered context watching this machine is then notified through
        /// DoNewTagWork. All errors are logged and not rethrown.
        /// </summary>
        public void InsertTag(string type, string model, string serial, string filepath)
        {
            try
            {

                // Matches on all three keys; only the first result is used below when there are
                // duplicates.
                var machines = Machines.FindAll(new[]
                                                {
                                                    Restrictions.Eq("MachineType", type),
                                                    Restrictions.Eq("MachineModel", model),
                                                    Restrictions.Eq("MachineSerial", serial)
                                                });

                var machineId = Guid.NewGuid();


                // Does machine already exist
                if (machines.Count() == 0)
                {


                    // The new machine gets its own GUID here, and machineId is set from it only
                    // after Create succeeds.
                    Machines machine = new Machines();

                    machine.MachineId = Guid.NewGuid();
                    machine.MachineType = type;
                    machine.MachineModel = model;
                    machine.MachineSerial = serial;
                    machine.MachineTagPath = filepath;
                    machine.MachineStatus = MachineStatus.Unknown.ToString();
                    try
                    {
                        machine.Create();

                        // Each newly created machine also gets a LinkMonitor row with status
                        // Unknown, timestamped in UTC.
                        var lm1 = new LinkMonitor()
                        {
                            MachineId = machine.MachineId,
                            LinkStatus = MachineStatus.Unknown.ToString(),
                            LinkDate = DateTime.UtcNow
                        };
                        lm1.Create();

                        machineId = machine.MachineId;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else
                {                   
                    // The row is loaded again by id before changing it, and Update persists only
                    // the new tag path.
                    var m12 = Machines.Find(machines[0].MachineId);
                    m12.MachineTagPath = filepath;
                    m12.Update();
                    machineId = machines[0].MachineId;

                }


                // Each call adds a history row, so repeated uploads for one machine build up a
                // list of paths with user names.
                var th = new TagHistory()
                {
                    MachineId = machineId,
                    TagFilePath = filepath,
                    Username = SessionUserName,
                    EntryDatetime = DateTime.UtcNow
                };
                th.Create();

                // SingletonTest holds the contexts currently registered; ContainsMacine decides
                // whether a context follows this type, model and serial.
                var st = SingletonTest.Instance;

                var toRemove = new List<Guid>();

                for (int j = 0; j < st.contexts.Count; j++)
                {
                    try
                    {

                        if (st.ContainsMacine(st.contexts[j].guid, type, model, serial))
                        {
                            DoNewTagWork(st.contexts[j].context, type, model, serial);
                        }
                    }
                    catch (Exception)
                    {
                        // A context whose check or notification throws is treated as gone and
                        // queued for removal; other contexts are still notified.
                        toRemove.Add(st.contexts[j].guid);
                    }
                }

                // Removal waits until after the loop so that indices into st.contexts do not shift
                // during the notification pass.
                for (int j = 0; j < toRemove.Count; j++)
                {
                    st.removeContext(toRemove[j]);
                }


            }
            catch (Exception x)
            {
                logger.Error(
                    string.Format("InsertTag - Could not insert tag for machine. Type {0} Model {1} Serial {2}. {3}", type, model, serial, x));
            }
		    
	    }


        /// <summary>
        /// Records filepath as the machine's current peer file. It creates the machine and
        /// LinkMonitor rows when no machine matches, or else updates the first match's
        /// MachinePeersPath. It adds a PeerHistory row, and errors are logged. Unlike InsertTag it
        /// notifies no contexts.
        /// </summary>
        public void InsertPeer(string type, string model, string serial, string filepath)
        {
            try
            {

                var machines = Machines.FindAll(new[]
                                                {
                                                    Restrictions.Eq("MachineType", type),
                                                    Restrictions.Eq("MachineModel", model),
                                                    Restrictions.Eq("MachineSerial", serial)
                                                });

                var machineId = Guid.NewGuid();


                // Does machine already exist
                if (machines.Count() == 0)
                {


                    Machines machine = new Machines();

                    machine.MachineId = Guid.NewGuid();
                    machine.MachineType = type;
                    machine.MachineModel = model;
                    machine.MachineSerial = serial;
                    machine.MachinePeersPath = filepath;
                    machine.MachineStatus = MachineStatus.Unknown.ToString();
                    try
                    {
                        machine.Create();

                        var lm1 = new LinkMonitor()
                        {
                            MachineId = machine.MachineId,
                            LinkStatus = MachineStatus.Unknown.ToString(),
                            LinkDate = DateTime.UtcNow
                        };
                        lm1.Create();

                        machineId = machine.MachineId;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else
                {
                    var m12 = Machines.Find(machines[0].MachineId);
                    m12.MachinePeersPath = filepath;
                    m12.Update();
                    machineId = machines[0].MachineId;
                }


                var th = new PeerHistory()
                {
                    MachineId = machineId,
                    PeerFilePath = filepath,
                    Username = SessionUserName,
                    EntryDatetime = DateTime.UtcNow
                };
                th.Create();
            }
            catch (Exception x)
            {
                logger.Error(
                    string.Format("InsertPeer - Could not insert Peer for machine. Type {0} Model {1} Serial {2}. {3}", type, model, serial, x));
            }

        }


        /// <summary>
        /// Records filepath as the machine's current CAN file in the same create-or-update way as
        /// InsertPeer. It adds a CanHistory row, and its errors are logged under the InsertTag
        /// wording.
        /// </summary>
        public void InsertCan(string type, string model, string serial, string filepath)
        {
            try
            {

                var machines = Machines.FindAll(new[]
                                                {
                                                    Restrictions.Eq("MachineType", type),
                                                    Restrictions.Eq("MachineModel", model),
                                                    Restrictions.Eq("MachineSerial", serial)
                                                });

                var machineId = Guid.NewGuid();


                // Does machine already exist
                if (machines.Count() == 0)
                {


                    Machines machine = new Machines();

                    machine.MachineId = Guid.NewGuid();
                    machine.MachineType = type;
                    machine.MachineModel = model;
                    machine.MachineSerial = serial;
                    machine.MachineCanPath = filepath;
                    machine.MachineStatus = MachineStatus.Unknown.ToString();
                    try
                    {
                        machine.Create();

                        var lm1 = new LinkMonitor()
                        {
                            MachineId = machine.MachineId,
                            LinkStatus = MachineStatus.Unknown.ToString(),
                            LinkDate = DateTime.UtcNow
                        };
                        lm1.Create();

                        machineId = machine.MachineId;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else
                {
                    var m12 = Machines.Find(machines[0].MachineId);
                    m12.MachineCanPath = filepath;
                    m12.Update();
                    machineId = machines[0].MachineId;
                }


                var th = new CanHistory()
                {
                    MachineId = machineId,
                    CanFilePath = filepath,
                    Username = SessionUserName,
                    EntryDatetime = DateTime.UtcNow
                };
                th.Create();
            }
            catch (Exception x)
            {
                logger.Error(
                    string.Format("InsertTag - Could not insert tag for machine. Type {0} Model {1} Serial {2}. {3}", type, model, serial, x));
            }

        }

        /// <summary>
        /// Returns the bytes of the CAN file recorded for the machine, read from LogDestPath plus
        /// the last matching MachineCanPath. It returns null when no row matches, the path is empty
        /// or any step throws.
        /// </summary>
        public byte[] GetCanDefinition(string type, string model, string serial)
        {
            byte[] definitionFile = null;
            try
            {
                ArrayList resultquery = (ArrayList)ActiveRecordMediator.ExecuteQuery(new global::Castle.ActiveRecord.Queries.HqlBasedQuery(typeof(Machines), "select MachineCanPath from  Machines where MachineType=? and MachineModel=? and MachineSerial=?", type, model, serial));
                if (resultquery.Count > 0)
                {

                    string machineCANPath = "";
                    foreach (object row in resultquery)
                    {
                        machineCANPath = (string) row;

                    }
                    // An empty path leaves definitionFile null instead of reading LogDestPath
                    // itself.
                    if (machineCANPath != "")
                        definitionFile = File.ReadAllBytes(LogDestPath + machineCANPath);

                }
            }
            catch (Exception ex)
            {

            }
            return definitionFile;
        }

        /// <summary>
        /// Same lookup as GetCanDefinition, but on MachineTagPath: the tag file's bytes, or null on
        /// no row, an empty path or any error.
        /// </summary>
        public byte[] GetTagDefinition(string type, string model, string serial)
        {
            byte[] definitionFile = null;
            try
            {
                ArrayList resultquery = (ArrayList)ActiveRecordMediator.ExecuteQuery(new global::Castle.ActiveRecord.Queries.HqlBasedQuery(typeof(Machines), "select MachineTagPath from  Machines where MachineType=? and MachineModel=? and MachineSerial=?", type, model, serial));
                if (resultquery.Count > 0)
                {

                    string machineTAGPath = "";
                    foreach (object row in resultquery)
                    {
                        machineTAGPath = (string)row;

                    }
                    if(machineTAGPath != "")
                        definitionFile = File.ReadAllBytes(LogDestPath + machineTAGPath);

                }
            }
            catch (Exception ex)
            {
            
            }
            return definitionFile;
        }

        /// <summary>
        /// Same lookup on MachinePeersPath: the peer file's bytes, or null on no row, an empty path
        /// or any error.
        /// </summary>
        public byte[] GetPeerDefinition(string type, string model, string serial)
        {
            byte[] definitionFile = null;
            try
            {
                ArrayList resultquery = (ArrayList)ActiveRecordMediator.ExecuteQuery(new global::Castle.ActiveRecord.Queries.HqlBasedQuery(typeof(Machines), "select MachinePeersPath from  Machines where MachineType=? and MachineModel=? and MachineSerial=?", type, model, serial));
                if (resultquery.Count > 0)
                {

                    string machineTAGPath = "";
                    foreach (object row in resultquery)
                    {
                        machineTAGPath = (string) row;

                    }
                    if (machineTAGPath != "")
                        definitionFile = File.ReadAllBytes(LogDestPath + machineTAGPath);

                }
            }
            catch (Exception ex)
            {
                
            }
            return definitionFile;
        }
    }
}
