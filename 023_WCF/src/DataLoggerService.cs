/*
 * Implements the data logger service operations for machine log files, event tags, output tag
 * definitions, config checksums and callback registration, using Castle ActiveRecord entities
 * queried through NHibernate criteria. Most operations first locate a machine by type, model and
 * serial. They then read its Files or EventTags rows, or import its tag definition file from
 * LogDestPath plus the machine's tag path. In several operations a database lookup failure is
 * logged and turned into a FaultException with code DB_MACHINE_ERROR. Instance fields link calls
 * together: FTPSync uses ftpThread and ftpQue to track one sync thread, GetOutputTagDefinitions
 * stores CurrentMachine, and both callback methods share one guid.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Net;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

using System.ServiceModel;
using System.ServiceModel.Description;

using Castle.ActiveRecord;
using NHibernate.Criterion;

using com.callevio.joy.can;
using com.callevio.joy.project;
using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;


using Joy.TagDefinition;

using log4net;
using log4net.Config;
using NUnit.Framework;


using System.Collections.Generic;
using DorbeDex.can;






namespace WCF {
    public partial class DataLoggerService :  IDataLoggerService {

        private readonly ILog logger;

        private int tel = 0;
        private string confpath;
        /// <summary>
        /// Only read here by GetOutputTagDefinitions, where a null value selects the fixed
        /// NO_TAG_FOUND fault reason instead of passing the exception message to the client.
        /// </summary>
        private StreamReader file;
        private string Host;
        private System.ServiceModel.ServiceHost myServiceHost;
        private Boolean FTPCONFIG = false;
        private Boolean FlatFileStructure = false;
        /// <summary>
        /// Set by GetOutputTagDefinitions to the machine it looked up, before the definition
        /// import, so it can hold null when no machine matched.
        /// </summary>
        private Machines CurrentMachine;
        private string result;
        /// <summary>
        /// Key for this instance's callback registration. RegisterMachineCallback creates it on
        /// first use and reuses it afterwards, and DeRegisterMachineCallback removes the entry
        /// under it, which is Guid.Empty if no registration happened.
        /// </summary>
        private Guid guid = Guid.Empty;
        private Thread ftpThread;
        /// <summary>
        /// Raised by FTPSync when a sync thread is still alive; FTPSync itself only sets it and
        /// never clears it.
        /// </summary>
        private bool ftpQue = false;
        private ulong m_GetTagEventDataCount = 0;
        private int m_GetTagEventDataCountHash = 0;
        private ulong m_GetTagDataIntervalledCount = 0;
        private int m_GetTagDataIntervalledCountHash = 0;

        /// <summary>
        /// Returns one machine's log files whose timestamp is later than date and whose sequence is
        /// greater than Seq, oldest first. Both bounds are strict: with Seq 10 and files 10, 11 and
        /// 12 all dated after date, only 11 and 12 come back. An unknown machine gives an empty
        /// list, while a database error during the machine lookup becomes a DB_MACHINE_ERROR fault.
        /// </summary>
        public List<Joy.TagDefinition.Client.data.SeqFile> GetLogsFromSeq(string type, string model, string serial, int Seq, DateTime date) {

            List<Joy.TagDefinition.Client.data.SeqFile> SeqList = new List<Joy.TagDefinition.Client.data.SeqFile>();



            ICriterion[] machineCriteria = new ICriterion[] {
                Restrictions.Eq("MachineType", type),
                Restrictions.Eq("MachineModel", model) ,
                Restrictions.Eq("MachineSerial", serial)
            };

            Machines mac = null;

            try {
                 mac = Machines.FindFirst(machineCriteria);            
            } catch(Exception  ex) {

                logger.Error("Could not find the machine on the system." + ex);
                throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
            }

            if (mac == null) {
                return SeqList;
            }

            ICriterion[] fileCriteria = new ICriterion[] { 
                Restrictions.Gt("FileDatetime", date), 
                Restrictions.Gt("FileSequence", Seq), 
                Restrictions.Eq("MachineId", mac.MachineId)
            };

            // The three criteria must all hold, and Order.Asc on FileDatetime puts the oldest file
            // first in the list.
            Files[] files = Files.FindAll(new Order[] { Order.Asc("FileDatetime") }, fileCriteria);


            foreach (Files elem in files) {
                SeqList.Add(new Joy.TagDefinition.Client.data.SeqFile(elem.FilePath, elem.FileSequence, elem.FileDatetime));
            }


            return SeqList;
        }

        /// <summary>
        /// Replaces the whole event-tag configuration. Every EventTags row is deleted and every
        /// machine's EventLogEnabled flag is cleared. Then each incoming tag whose type, model and
        /// serial match a machine creates a new row and turns that machine's flag back on. Tags
        /// with no matching machine are dropped without a log entry. The deletion runs before the
        /// machine query, so if that query fails the method returns with the old tags already gone.
        /// </summary>
        public void SetEventTags(List<Joy.TagDefinition.Client.data.EventTag> tags) {

            foreach (EventTags tagObj in EventTags.FindAll()) {
                tagObj.Delete();
            }
            Machines[] machines = null;
            try {
                machines = Machines.FindAll();
            } catch (Exception ex) {
                logger.Error("Could not find the machine on the system." + ex);
                return;
            }

            if (machines == null) {
                logger.Error("Could not find the machine on the system.");
                return;
            }

            foreach (Machines mac in machines) {
                mac.EventLogEnabled = false;
                mac.Update();
            }


            foreach (Joy.TagDefinition.Client.data.EventTag tag in tags) {

                Machines mach = null;

                // Matching uses exact string equality on all three fields and stops at the first
                // hit. The same tag sent twice for one machine creates two rows.
                foreach (Machines mac in machines) {
                    if (mac.MachineType == tag.type && mac.MachineSerial == tag.serial && mac.MachineModel == tag.model) {
                        mach = mac;

                        mac.EventLogEnabled = true;
                        mac.Update();

                        break;
                    }
                }

                if (mach != null) {
                    EventTags tagObj = new EventTags();
                    tagObj.MachineId = mach.MachineId;
                    tagObj.Tag = tag.tag;
                    tagObj.Create();
                }

            }
        }

        /// <summary>
        /// Builds the event text list for one machine from its tag definition file. When the
        /// caller's TagPath equals the machine's stored tag path after trimming, the method returns
        /// an empty list without importing anything. An unknown machine or a null import result
        /// returns null. For each CAN event message, the lookup table named by its event-id
        /// variable is flattened into one EventLogText per inner entry.
        /// </summary>
        public List<Joy.TagDefinition.Client.data.EventLogText> GetMachineEventTags(string type, string model, string serial, string TagPath) {
            List<Joy.TagDefinition.Client.data.EventLogText> ltags = new List<Joy.TagDefinition.Client.data.EventLogText>();

            TagDefinition tagDef;
            ICriterion[] machineCriteria = new ICriterion[] {
                Restrictions.Eq("MachineType", type),
                Restrictions.Eq("MachineModel", model) ,
                Restrictions.Eq("MachineSerial", serial)
            };

            Machines mach = null;
            try {
                mach = Machines.FindFirst(machineCriteria);
            } catch (Exception ex) {
                logger.Error("Could not find the machine on the system." + ex);
                throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
            }

            if (mach == null) {
                logger.Error("Could not find the machine on the system.");
                return null;
            }


            try {
                // A null TagPath always goes on to the import.
                if (TagPath != null && TagPath.Trim() == mach.MachineTagPath.Trim()) {
                    return ltags;
                }

                TagDefinitionImporter tagImporter = new TagDefinitionImporter();
                // LogDestPath and the stored path are joined without a separator, so one of them
                // must supply it. Only FileNotFoundException becomes the
                // REP_MACHINE_DEF_LOAD_FAULT fault, and other import errors propagate unchanged.
                tagDef = tagImporter.ImportFromFile(this.LogDestPath + mach.MachineTagPath);
            } catch (FileNotFoundException ex) {
                logger.Error("Definition file could not be loaded for the specified machine." + ex);
                throw new FaultException("Defintion file could not be loaded for machine", new FaultCode("REP_MACHINE_DEF_LOAD_FAULT"));
            }

            if (tagDef == null) {
                logger.Error("Definition file could not be loaded for the specified machine.");
                return null;
            }

            foreach (var message in tagDef.Messages) {

                if (message is CANMessageEvent) {

                    foreach (var messageVariable in (message as CANMessageEvent).MessageVariables) {
                        // The event-id variable is found by comparing its UniqueId with the
                        // CANEventId singleton's, and the variable is then treated as a
                        // CANLookUpUInt16.
                        if (messageVariable.Variable.UniqueId == CANEventId.Instance.UniqueId) {
                            TagEventData eventData = new TagEventData();
                            eventData.EventId = (messageVariable.Variable as CANLookUpUInt16).VariableValue;

                            ushort eventId = eventData.EventId;

                            string lookuptable = (messageVariable.Variable as CANLookUpUInt16).LookupTable;
                            // The whole table is emitted regardless of the event id value. The
                            // outer key is the event number and each inner entry adds a row, so
                            // event number 5 with two inner entries yields two rows numbered 5,
                            // each passing the inner key as both tag arguments. Every event
                            // message that names the same table adds the full table again.
                            if (tagDef.Lookups.ContainsKey(lookuptable)) {
                                foreach (var luptable in tagDef.Lookups[lookuptable]) {
                                    foreach (var v in tagDef.Lookups[lookuptable][luptable.Key]) {
                                        string eventText = v.Value;
                                        string eventTag = v.Key;
                                        uint eventNo = luptable.Key;
                                        Joy.TagDefinition.Client.data.EventLogText evenText = new Joy.TagDefinition.Client.data.EventLogText(type, model, serial, eventNo, eventTag, eventTag,  eventText, mach.MachineTagPath);
                                        ltags.Add(evenText);                              
                                    }                              
                                }
                            } else {
                                Console.WriteLine("Error");
                            }

                           
                        }
                    }

                }
            }
      


            return ltags;
        }



        //File Sync
        public Boolean FileSeqExist(string type, string model, string serial, int Seq) {
            // Looks only at the machine row with the highest MachineVersion for this type, model
            // and serial, then checks for a file with exactly that sequence. Any exception is
            // logged and the method answers true, so a database failure reports the sequence as
            // already present rather than missing.
            try {
                // Check if matching Machine Type/Model/Serial exists
                ICriterion[] machineCriteria = new ICriterion[] { 
                 Restrictions.Eq("MachineType", type),
                Restrictions.Eq("MachineModel", model) ,
                Restrictions.Eq("MachineSerial", serial)
                };

                Order[] MachineOrder = new Order[] { Order.Desc("MachineVersion") };

                // SlicedFindAll from index 0 with size 1 returns at most one row, the one with the
                // newest version.
                Machines[] machine = Machines.SlicedFindAll(0, 1, MachineOrder, machineCriteria);

                if (machine.Count() > 0) {
                    // Check if Seq num exists for the machine id
                    ICriterion[] fileCriteria = new ICriterion[] { 
                    Restrictions.Eq("MachineId", machine[0].MachineId), 
                    Restrictions.Eq("FileSequence", Seq) 
                };

                    Files[] files = Files.FindAll(fileCriteria);

                    if (files.Count() > 0) {
                        return true;
                    }
                }

                return false;

            } catch (Exception ex) {
                logger.Error("FileExists - Could not determine if file already exists." + ex);
            }

            return true;
        }

        /// <summary>
        /// Starts FTPSyncThread on a new thread unless the tracked thread is still alive, in which
        /// case only ftpQue is raised. The call returns as soon as the thread is started or the
        /// flag is set.
        /// </summary>
        public void FTPSync(){

            if (ftpThread == null || !ftpThread.IsAlive) {
                ftpThread = new Thread(FTPSyncThread);
                ftpThread.Start();
            } else {
                ftpQue = true;//initiate backlogged update
            }

        }

        /// <summary>
        /// Acts only when a file with this sequence is already recorded for the newest version of
        /// the machine. It then raises M_Seq in the machine's joy.cfg to MachineSequence + 20 when
        /// the file's value is lower, regenerates the checksum file, deletes fileName and returns
        /// true. For example, with MachineSequence 100 and M_Seq=90 the line becomes M_Seq=120,
        /// while M_Seq=150 leaves the file untouched. An unknown machine or sequence returns false
        /// and leaves fileName in place.
        /// </summary>
        private Boolean MachineConfigUpdateForSequence(string fileName, string M_Type, string M_Model, string M_Serial, string M_Sequence) {
            Boolean returnValue = false;

            ICriterion[] machineCriteria = new ICriterion[] { 
                Restrictions.Eq("MachineType", M_Type),
                Restrictions.Eq("MachineModel", M_Model) ,
                Restrictions.Eq("MachineSerial", M_Serial)
            };

            Order[] MachineOrder = new Order[] { Order.Desc("MachineVersion") };

            Machines[] machine = Machines.SlicedFindAll(0, 1, MachineOrder, machineCriteria);

            DateTime SingleFileLimit = new DateTime(2012, 1, 1, 0, 0, 0);


            if (machine.Count() != 0) {
                Guid machineid = machine[0].MachineId;

                // M_Sequence must parse as an int; a FormatException from Convert.ToInt32 is not
                // caught here.
                ICriterion[] fileCriteria = new ICriterion[] { Restrictions.Eq("FileSequence", Convert.ToInt32(M_Sequence)), Restrictions.Eq("MachineId", machineid) };
                if (Files.FindFirst(fileCriteria) != null)
                {
                    string dataloggerdir;
                    dataloggerdir = getFtpPath() + "/config/" + M_Type + "/" + M_Model + "/" + M_Serial + "/";

                    if (File.Exists(dataloggerdir + "joy.cfg")) {
                        string content = File.ReadAllText(dataloggerdir + "joy.cfg");

                        // Splits on CRLF first and falls back to LF when that yields a single
                        // element, so both line-ending styles are handled.
                        string[] contentlines = Regex.Split(content, "\r\n");
                        if (contentlines.Count() == 1)
                            contentlines = Regex.Split(content, "\n");

                        for (int j = 0; j < contentlines.Count(); j++) {
                            // For "M_Seq=5", lines[0] is "M_Seq" and lines[1] is "5". Only the
                            // value is trimmed, so a key with leading spaces does not match.
                            string[] lines = contentlines[j].Split('=');
                            if (lines.Length < 2)
                                continue;
                            lines[1] = lines[1].Trim();

                            try {
                                if (lines[0] == "M_Seq") {
                                    if (Convert.ToInt32(lines[1]) < machine[0].MachineSequence) {
                                        // Replace swaps every occurrence of that line's text in
                                        // the whole file, and the rewritten content then
                                        // overwrites joy.cfg.
                                        content = content.Replace(contentlines[j], "M_Seq=" + (machine[0].MachineSequence + 20));

                                        StreamWriter streamwriter = new StreamWriter(dataloggerdir + "joy.cfg");
                                        streamwriter.WriteLine(content);
                                        streamwriter.Close();

                                        GenerateCheckSumFile(dataloggerdir);
                                    }

                                    // The loop stops at the first M_Seq line whether or not it was
                                    // rewritten.
                                    break;
                                }
                            } catch {
                                logger.Error(String.Format("Could not update machine {0}:{1}:{2} config file with new sequence", M_Type, M_Model, M_Serial));
                            }
                        }
                    }

                    try {
                        // The source file is deleted whether or not the config changed, as long as
                        // the sequence record exists; a delete failure is only logged and still
                        // returns true.
                        File.Delete(fileName);
                    } catch (IOException ex) {
                        logger.Error(ex.Message);
                    }

                    returnValue = true;
                }
            }
            return returnValue;
        }



        /// <summary>
        /// Returns the lowercase hex MD5 of the machine's joy.cfg under the FTP config folder, or
        /// "unknown" when the machine row or the file is missing. The machine check goes through
        /// FindFirstMachine, so a database error becomes a DB_MACHINE_ERROR fault.
        /// </summary>
        public string GetMachineConfigChecksum(string type, string model, string serial) {
            //annoying - we need to check the machines table for the type/model/serial. that way we can list the machines in the GUI.

            string result = "unknown";
            Machines mach = this.FindFirstMachine(type, model, serial);
            if(mach == null) {
                logger.Warn(String.Format("Requesting checksum for unknown machine. [{0}-{1}-{2}]", type, model, serial));
                return result;
            }

            string checksumFile = this.getFtpPath() + @"/config/" + type + @"/" + model + @"/" + serial + @"/" + "joy.cfg";
            FileInfo finfo = new FileInfo(checksumFile);
            if(!finfo.Exists){
                logger.Warn(String.Format("Could not find config file @ [{0}]", checksumFile));
                return result;                
            }

            // The text is decoded by StreamReader and then re-encoded as ASCII, where non-ASCII
            // characters turn into '?'. The result matches a hash of the raw file bytes only for
            // pure ASCII content.
            using(StreamReader sr = new StreamReader(checksumFile)){
                string str = sr.ReadToEnd();
                result = this.ComputeContentMD5(str);
            }

            return result;
        }

        /// <summary>
        /// Produces the 32-character lowercase hex form: for example, bytes 0xAB, 0x01 become
        /// "AB-01" from BitConverter, then "ab01" after the dashes are removed and the text is
        /// lowercased.
        /// </summary>
        private string ComputeContentMD5(string content){
            string result = String.Empty;
            using (MD5 md5 = MD5.Create()){
                byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(content));
                result = BitConverter.ToString(hash).Replace("-", "").ToLower();
            }

            return result;
        }

        /// <summary>
        /// Shared type, model and serial lookup: returns null when no row matches and turns any
        /// database exception into a DB_MACHINE_ERROR fault.
        /// </summary>
        private Machines FindFirstMachine(string type, string model, string serial){
             ICriterion[] machineCriteria = new ICriterion[] { 
                Restrictions.Eq("MachineType", type),
                Restrictions.Eq("MachineModel", model) ,
                Restrictions.Eq("MachineSerial", serial)
            };

             Machines mac = null;

             try {
                mac = Machines.FindFirst(machineCriteria);
             } catch (Exception ex) {
                logger.Error("Could not find the machine on the system." + ex);
                throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
            }

             return mac; 
        }

        /// <summary>
        /// Stores the current OperationContext, which carries this session's callback channel,
        /// together with machine m in the process-wide SingletonTest instance under this instance's
        /// guid. Repeated calls on one instance pass the same key.
        /// </summary>
        public void RegisterMachineCallback(Joy.TagDefinition.Client.data.Machine m) {
            SingletonTest instance = SingletonTest.Instance;
            
            if (guid == Guid.Empty) {
                guid = Guid.NewGuid();
            }

            instance.addContext(guid, OperationContext.Current, m);
        }

        /// <summary>
        /// Uses the same guid as registration, so it is Guid.Empty when RegisterMachineCallback was
        /// never called on this instance.
        /// </summary>
        public void DeRegisterMachineCallback() {            
            SingletonTest instance = SingletonTest.Instance;
            instance.removeContext(guid);
        }        

        
        /// <summary>
        /// Lists the output tags of a machine's tag definition, hiding any tag that has an
        /// internal-use-only dependency when the caller's role number is above 2. Any failure is
        /// logged and rethrown as a MyFaultException fault. This includes no matching machine,
        /// where mac is null, a missing file, or a definition that fails the NUnit checks.
        /// </summary>
        public List<Joy.TagDefinition.Client.data.TagDetails> GetOutputTagDefinitions(Joy.TagDefinition.Client.data.Machine Machine) {
            List<Joy.TagDefinition.Client.data.TagDetails> outputtags = new List<Joy.TagDefinition.Client.data.TagDetails>();

            if (logger.IsDebugEnabled) {
                logger.Debug("GetTagDefinitions starting...");
            }

            ICriterion[] machineCriteria = new ICriterion[] { 
                Restrictions.Eq("MachineType", Machine.Type),
                Restrictions.Eq("MachineModel", Machine.Model) ,
                Restrictions.Eq("MachineSerial", Machine.Serial)
            };
            try {


                Machines mac;

                mac = Machines.FindFirst(machineCriteria);

                CurrentMachine = mac;

                string MachineTagPath = mac.MachineTagPath;
                MachineTagPath = this.LogDestPath + MachineTagPath;

                TagDefinitionImporter tagImporter = new TagDefinitionImporter();
                TagDefinition tagDef =tagImporter.ImportFromFile(MachineTagPath);
                // NUnit asserts throw when the definition has no conversion variables or no
                // messages, and the catch below turns that into a fault.
                Assert.IsTrue(tagDef.ConversionVariables.Count != 0);
                Assert.IsTrue(tagDef.Messages.Count !=0 );

                //Get role of current user
                int userRole = this.getUserRole();

                foreach (var TagConversionVar in tagDef.ConversionVariables) {


                    Joy.TagDefinition.Client.data.TagDetails tag = new Joy.TagDefinition.Client.data.TagDetails();
                    tag.TagName = TagConversionVar.TagVariableName;
                    tag.TagType = com.callevio.joy.tag.TagVariableType.TAGMAPPING[TagConversionVar.TagVariableType];

                    bool isRestricted = false;
                    foreach (var depensdency in TagConversionVar.Dependencies) {
                        // With role 3, any internal-use dependency hides the tag, while roles 1
                        // and 2 still see it. A tag must also have IsOutputTag set to be listed.
                        if (depensdency.InternalUseOnly && userRole>2) {
                            isRestricted = true;
                            break;
                        }                        
                    }

                    if (!isRestricted && TagConversionVar.IsOutputTag) {                        
                        outputtags.Add(tag);                        
                    }
                }//end of foreach variable

                if (logger.IsDebugEnabled) {
                    logger.Debug("GetTagDefinitions ended...returning: " + outputtags.Count + " tags.");
                }
            } catch (Exception ex) {

                logger.Error(String.Format("Could not return defined tags for machine. Type {0} Model {1} Serial {2}. {3}", Machine.Type, Machine.Model, Machine.Serial, ex.Message));
                if (file == null)
                    throw new FaultException<MyFaultException>(new MyFaultException() { Reason = "NO_TAG_FOUND" }, new FaultReason("NO_TAG_FOUND"));
                else
                    throw new FaultException<MyFaultException>(new MyFaultException() { Reason = ex.Message }, new FaultReason(ex.Message));

            }


            return outputtags;
        }

        /// <summary>
        /// Returns type, model and serial for every machine whose EventLogEnabled flag is set,
        /// which is the flag SetEventTags maintains. A database error becomes a DB_MACHINE_ERROR
        /// fault.
        /// </summary>
        public List<Joy.TagDefinition.Client.data.Machine> GetEventMachines() {

            List<Joy.TagDefinition.Client.data.Machine> machines = new List<Joy.TagDefinition.Client.data.Machine>();

            Machines[] mach = null;

            try {
                     mach = Machines.FindAll();
            }
            catch (Exception ex) {
                 logger.Error("Could not find the machine on the system." + ex);
                 throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
            }
        
            if(mach == null){
                logger.Error("Could not find the machine on the system.");                
                return null;
            }

            for(int i=0; i < mach.Count(); i++){
                if(mach[i].EventLogEnabled){
                    Joy.TagDefinition.Client.data.Machine machine = new Joy.TagDefinition.Client.data.Machine();
                    machine.Serial = mach[i].MachineSerial;
                    machine.Model = mach[i].MachineModel;
                    machine.Type = mach[i].MachineType;
                    machines.Add(machine);
                }
            }
            
            

            return machines;
        }

        /// <summary>
        /// Maps each stored EventTags row to its machine's trimmed type, model and serial plus the
        /// trimmed tag, with one machine query per row. A row whose machine no longer exists is
        /// logged and skipped.
        /// </summary>
        public List<Joy.TagDefinition.Client.data.EventTag> GetEventTags(){                             

            List<Joy.TagDefinition.Client.data.EventTag> eventtags = new List<Joy.TagDefinition.Client.data.EventTag>();


            
            EventTags[] tags = null;

            try {
                 tags = EventTags.FindAll();
            } catch (Exception ex) {
                 logger.Error("Could not find the machine on the system." + ex);
                 throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
            }                      

            foreach (EventTags tag in tags) {    
            
            
                    ICriterion[] machineCriteria = new ICriterion[] { 
                    Restrictions.Eq("MachineId", tag.MachineId)                    
                    };

                    Machines mac = null;

                    try {
                        mac = Machines.FindFirst(machineCriteria);
                    } catch (Exception ex) {
                        logger.Error("Could not find the machine on the system." + ex);
                        throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
                    }

                    if (mac == null) {
                        logger.Error("Could not find the machine on the system.");                        
                    }else{
                        eventtags.Add(new Joy.TagDefinition.Client.data.EventTag(mac.MachineType.Trim(), mac.MachineModel.Trim(), mac.MachineSerial.Trim(), tag.Tag.Trim()));
                    }
            }

            return eventtags;
        }

        /// <summary>
        /// Lists, for every machine, the name of each CAN event message in its tag definition file.
        /// A missing definition file skips just that machine, but a null import result makes the
        /// whole call return null and discards tags already gathered.
        /// </summary>
        public List<Joy.TagDefinition.Client.data.EventTag> GetAllEventTags() {

            List<Joy.TagDefinition.Client.data.EventTag> eventtags = new List<Joy.TagDefinition.Client.data.EventTag>();

            

            Machines[] machines = null;

            try {
                machines = Machines.FindAll();
            } catch (Exception ex) {
                logger.Error("Could not find the machine on the system." + ex);
                throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
            }

            if (machines == null) {
                logger.Error("Could not find the machines on the system.");
            }

            foreach (Machines mac in machines) {
                TagDefinition tagDef;
                try {
                   
                    TagDefinitionImporter tagImporter = new TagDefinitionImporter();
                    tagDef = tagImporter.ImportFromFile(this.LogDestPath + mac.MachineTagPath);
                } catch (FileNotFoundException ex) {
                    logger.Error("Definition file could not be loaded for the specified machine." + ex);                  
                    continue;
                }

                if (tagDef == null) {                    
                    logger.Error("Definition file could not be loaded for the specified machine.");
                    return null;
                }

                foreach (var message in tagDef.Messages) {

                    if (message is CANMessageEvent) {
                        eventtags.Add(new Joy.TagDefinition.Client.data.EventTag(mac.MachineType, mac.MachineModel, mac.MachineSerial, message.MessageName));
                    }
                }


            }
            return eventtags;
        }

        /// <summary>
        /// Decodes one event message's variables into a TagEventData by comparing each variable's
        /// UniqueId with the event id, seconds, milliseconds, alarm status and severity singletons;
        /// other variables are ignored. The text comes from lutables[table][eventId][langid]. It
        /// falls back to the first entry when langid is empty, and to fixed messages for a missing
        /// language, value or table. Seconds and milliseconds start at 0 and are only overwritten
        /// when those variables are present.
        /// </summary>
        private TagEventData GetTagEventData(List<CANMessageVariable> vars, LookupTables lutables, string langid) {
            TagEventData tagEvent = new TagEventData();
            uint sec = 0;
            ushort milli = 0;

            foreach (var variable in vars) {

                if (variable.Variable.UniqueId == CANEventId.Instance.UniqueId) {
                    
                    CANLookUpUInt16 var = (variable.Variable as CANLookUpUInt16);
                     
                    tagEvent.EventId = (variable.Variable as CANLookUpUInt16).VariableValue;

                     
                    ushort eventId = tagEvent.EventId;

                    string lookuptable = (variable.Variable as CANLookUpUInt16).LookupTable;
                    tagEvent.EventTable = lookuptable;




                    // Stays "Unknown" when lutables is null or the variable names no table.
                    string eventtext = "Unknown";

                    if (lutables != null && !String.IsNullOrEmpty(lookuptable)) {
                        if (lutables.ContainsKey(lookuptable)) {
                            if (lutables[lookuptable].ContainsKey((uint)eventId)) {

                                if (String.IsNullOrEmpty(langid)) {
                                    // First() takes whichever language entry comes first in the
                                    // table's enumeration order.
                                    eventtext = lutables[lookuptable][(uint)eventId].First().Value;
                                } else if (lutables[lookuptable][(uint)eventId].ContainsKey(langid)) {
                                    eventtext = lutables[lookuptable][(uint)eventId][langid];
                                } else {
                                    eventtext = "Language not found.";
                                }

                            } else {
                                eventtext = "Unkown lookup value.";
                            }

                        } else {
                            eventtext = "Unkown lookup table.";
                        }
                    }

                    tagEvent.EventText = eventtext;


                } else if (variable.Variable.UniqueId == CANEventSeconds.Instance.UniqueId) {
                    sec = (variable.Variable as CANUInt32).VariableValue;                    
                } else if (variable.Variable.UniqueId == CANEventMilliSeconds.Instance.UniqueId) {
                    milli = (ushort)((variable.Variable as CANFragmentedUInt).VariableValue);
                } else if (variable.Variable.UniqueId == CANEventAlarmStatus.Instance.UniqueId) {
                    CANBoolean var = (variable.Variable as CANBoolean);
                    tagEvent.EventAlarmStatus = var.VariableValue;
                } else if (variable.Variable.UniqueId == CANEventSeverity.Instance.UniqueId) {
                    CANFragmentedUInt var = (variable.Variable as CANFragmentedUInt);
                    // The cast keeps only the low 8 bits in the default unchecked context, so 300
                    // would become 44.
                    tagEvent.Severity = (byte)var.VariableValue;

                }


            }

            DateTime eventDatetime = TimeUtils.DateTimeFromUnixTimestampSeconds((long)sec, milli);


            

            tagEvent.EventTimestamp = eventDatetime;



            return tagEvent;




        }

        /// <summary>
        /// Extracts channel, MAC address and signal strength from a WiFi log message, then attaches
        /// access point details found by MAC. Lookups go through m_APCache, so GetWifiAP runs once
        /// per MAC. A null result is cached too, and later calls for that MAC get the "Unkown"
        /// placeholder without another query.
        /// </summary>
        private TagWiFiLogData GetWiFiLogData(List<CANMessageVariable> vars) {
            TagWiFiLogData wifiLogData = new TagWiFiLogData();

            foreach (var variable in vars) {

                if (variable.Variable.UniqueId == CANWifiChannel.Instance.UniqueId) {

                    CANUInt8 var = (variable.Variable as CANUInt8);

                    wifiLogData.WifiChannelNo = (ushort)(var.VariableValue);
                }else if (variable.Variable.UniqueId == CANWifiMAC.Instance.UniqueId) {

                    CANWifiMAC var = (variable.Variable as CANWifiMAC);
                    var tag = new TagMACAddress();
                    tag.Value = var.VariableValue;
                    tag.TagVariableName = var.VariableName;
                    wifiLogData.WifiMacAddress = tag.ToString();

                    
                } else if (variable.Variable.UniqueId == CANWifiSignal.Instance.UniqueId) {

                    CANInt8 var = (variable.Variable as CANInt8);

                    wifiLogData.WifiSignalStrength = (Int16) (var.VariableValue);
                }
            }


            Joy.TagDefinition.Client.data.WifiAPClass AP = null;
            
            if(this.m_APCache.ContainsKey(wifiLogData.WifiMacAddress)){
                AP = this.m_APCache[wifiLogData.WifiMacAddress];
            } else {
                AP = this.GetWifiAP(wifiLogData.WifiMacAddress);
                this.m_APCache.Add(wifiLogData.WifiMacAddress, AP );
            }

            if (AP == null) {
                wifiLogData.WifiAP = new Joy.TagDefinition.Client.data.WifiAPClass(wifiLogData.WifiMacAddress, "Unkown", "Unkown", "Unkown");
            } else {

                // Cached AP objects are shared, so setting BaseID here changes the same instance
                // for every entry that came from the cache.
                AP.BaseID = wifiLogData.WifiMacAddress;
                wifiLogData.WifiAP = AP;
            }
            return wifiLogData;
        }

        //Send the UDP message
        private Boolean SendUdpMsg(string Host, int Port, int MessageID, byte[] Message,string bus) {
            // Builds a packet of payload length + 31 bytes. Byte 0 is 1, bytes 25 to 28 hold
            // MessageID reversed from BitConverter's order, byte 29 holds the payload length, the
            // payload starts at byte 30, and the last byte is the bus id: 0 for can0 or an unknown
            // name, 1 for can1, 0x80 for int0. Bytes 1 to 24 stay zero. A 3-byte payload gives 34
            // bytes, with the payload at 30 to 32 and the bus id at 33.
            try {
                Console.WriteLine("Send UDPMESSAGE to " + Host +':' + Port);
                byte bus_id = 0;
                switch (bus) {
                    case "can0":
                        bus_id = 0x00;
                        break;
                    case "can1":
                        bus_id = 0x01;
                        break;
                    case "int0":
                        bus_id = 0x80;
                        break;
                }

                byte[] udpMessage = new byte[Message.Length + 31];//the size of the entire UDP message is lenth of the payload + 31 bytes
                byte[] messagebytes = BitConverter.GetBytes(MessageID);
                Array.Reverse(messagebytes);

                for (int i = 0; i < 4; i++) {
                    udpMessage[i + 25] = messagebytes[i];
                }

                // byte.Parse throws OverflowException for payloads over 255 bytes, and the catch
                // then returns false, as it does for a host that is not an IP literal.
                udpMessage[29] = byte.Parse(Message.Count().ToString());

                for (int i = 0; i < Message.Count(); i++) {
                    udpMessage[i + 30] = Message[i];//data
                }

                udpMessage[0] = (byte)1;
                udpMessage[udpMessage.Length - 1] = bus_id;//used to decide which can bus or int bus to use


                System.Net.Sockets.Socket sck = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
                IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse(Host), Port);

                sck.SendTo(udpMessage, remoteEndPoint);
                sck.Close();

            }
            catch {
                return false;
            }
            return true;
        }
    }
}
