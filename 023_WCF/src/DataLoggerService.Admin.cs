/*
 * Implements the service's administration calls against persisted rows (users, machines, machine
 * configs, link history, NTP servers, WiFi access points and types, log files) through static
 * FindAll, FindFirst and TryFind queries with NHibernate criteria. Most calls locate a machine by
 * type, model and serial through FindFirstMachine, then reach its config, file and link rows by
 * its MachineId. SetConfig is the one path that also writes the joy.cfg and checksum into the FTP
 * folder and notifies each registered session in the background. Log operations keep the stored
 * FilePath and the file on disk in step, and every WiFi access point change drops that BaseID from
 * m_APCache. SetOutputTag loads the machine's tag definition, sets a CAN variable and sends the
 * message over UDP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using com.callevio.joy.can;
using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;
using NHibernate.Criterion;

namespace WCF
{
    /// <summary>
    /// The administration and file operations of the contract: users, machines, machine configs,
    /// NTP servers, WiFi access points, the stored log files and the output tags.
    /// </summary>
    public partial class DataLoggerService
    {
        #region Users

        public List<UserClass> GetUsers()
        {
            // The password field is always sent back empty, so no hash leaves the service.
            return Users.FindAll().Select(u => new UserClass(u.Username, "", (UserRoles)u.RoleTypeId, u.IsActive)).ToList();
        }

        public bool EditUser(UserClass user)
        {
            Users u = Users.TryFind(user.Username);
            if (u == null)
                return false;
            u.RoleTypeId = (int)user.Role;
            u.IsActive = user.Active;
            // An empty password keeps the stored hash, so an edit that changes only the role or
            // the active flag leaves the login unchanged; the username is the lookup key and
            // cannot be changed here.
            if (!String.IsNullOrEmpty(user.Password))
                u.Password = CustomUserNameValidator.GeneratePasswordHash(user.Password);
            u.Update();
            return true;
        }

        public bool DeleteUser(UserClass user)
        {
            Users u = Users.TryFind(user.Username);
            if (u == null)
                return false;
            u.Delete();
            return true;
        }

        #endregion

        #region Machines

        public List<Machine> GetMachines()
        {
            return Machines.FindAll().Select(ToMachine).ToList();
        }

        private static Machine ToMachine(Machines m)
        {
            MachineStatus status;
            // The stored status text is parsed ignoring case, and null or unrecognised text
            // becomes MachineStatus.Unknown.
            if (!Enum.TryParse(m.MachineStatus, true, out status))
                status = MachineStatus.Unknown;
            return new Machine
            {
                MachineId = m.MachineId,
                Type = m.MachineType,
                Model = m.MachineModel,
                Serial = m.MachineSerial,
                LastOnline = m.MachineLastOnline,
                LogDataFirstEntry = m.MachineLogDataFirstEntry,
                LogDataLastEntry = m.MachineLogDataLastEntry,
                Status = status
            };
        }

        public List<Guid> GetMachieGuid()
        {
            return Machines.FindAll().Select(m => m.MachineId).ToList();
        }

        /// <summary>Sets the state of the machines with this serial and records it in their link history.</summary>
        public void SetMachineState(string Serial, string State)
        {
            // One serial can match several machines of different type or model; each one is
            // updated and each gets its own LinkMonitor row.
            foreach (Machines m in Machines.FindAll(Restrictions.Eq("MachineSerial", Serial)))
            {
                m.MachineStatus = State;
                m.MachineLastOnline = DateTime.UtcNow;
                m.Update();
                new LinkMonitor { LinkStatusId = Guid.NewGuid(), MachineId = m.MachineId, LinkStatus = State, LinkDate = DateTime.UtcNow }.Create();
            }
        }

        public string GetMachineState(Guid MachineID)
        {
            Machines m = Machines.TryFind(MachineID);
            return m == null ? null : m.MachineStatus;
        }

        public DateTime GetMachineLastOnline(Guid MachineID)
        {
            Machines m = Machines.TryFind(MachineID);
            // A missing machine or one that has never been online both give DateTime.MinValue.
            return m == null || m.MachineLastOnline == null ? DateTime.MinValue : m.MachineLastOnline.Value;
        }

        /// <summary>The machine's link states, newest first, as "yyyy-MM-dd HH:mm:ss;STATUS".</summary>
        public List<string> GetLinkHostry(Guid guid)
        {
            return LinkMonitor.FindAll(Order.Desc("LinkDate"), Restrictions.Eq("MachineId", guid))
                .Select(l => l.LinkDate.ToString("yyyy-MM-dd HH:mm:ss") + ";" + l.LinkStatus).ToList();
        }

        /// <summary>Removes the machine and every row that refers to it; its log files stay on disk.</summary>
        public bool DeleteMachine(string type, string model, string Serial)
        {
            // Child rows are removed before the machine row so that no Files, LinkMonitor,
            // DataLoggerConfig or EventTags row is left pointing at a deleted MachineId.
            Machines m = FindFirstMachine(type, model, Serial);
            if (m == null)
                return false;
            foreach (Files f in Files.FindAll(Restrictions.Eq("MachineId", m.MachineId))) f.Delete();
            foreach (LinkMonitor l in LinkMonitor.FindAll(Restrictions.Eq("MachineId", m.MachineId))) l.Delete();
            foreach (DataLoggerConfig c in DataLoggerConfig.FindAll(Restrictions.Eq("MachineId", m.MachineId))) c.Delete();
            foreach (EventTags e in EventTags.FindAll(Restrictions.Eq("MachineId", m.MachineId))) e.Delete();
            m.Delete();
            return true;
        }

        /// <summary>The highest log sequence filed for a machine with this serial (0 when none).</summary>
        public int GetSequence(string SerialNum)
        {
            Machines[] m = Machines.FindAll(Restrictions.Eq("MachineSerial", SerialNum));
            // Max throws on an empty sequence, so the no-match case is answered first; several
            // machines with one serial give the largest of their sequences.
            return m.Length == 0 ? 0 : m.Max(x => x.MachineSequence);
        }

        public List<string> GetDirT()
        {
            // Together with GetDirM and GetDirS this lists machines as a tree: distinct types,
            // then the models of a type, then the serials of a type and model.
            return Machines.FindAll().Select(m => m.MachineType).Distinct().ToList();
        }

        public List<string> GetDirM(string Type)
        {
            return Machines.FindAll(Restrictions.Eq("MachineType", Type)).Select(m => m.MachineModel).Distinct().ToList();
        }

        public List<string> GetDirS(string Type, string Model)
        {
            return Machines.FindAll(Restrictions.Eq("MachineType", Type), Restrictions.Eq("MachineModel", Model))
                .Select(m => m.MachineSerial).Distinct().ToList();
        }

        #endregion

        #region Machine config

        // joy.cfg keys whose DataLoggerConfig column has another name; every other key is its column's name
        private static readonly Dictionary<string, string> ConfigColumns = new Dictionary<string, string>
        {
            { "FTP_Mode", "FTPmode" }, { "FTP_User", "FTPuser" }, { "FTP_Pass", "FTPpassword" },
            { "LOG_BUFF", "Log_Buff" }, { "LOG_ON_USB", "Log_on_USB" }
        };

        /// <summary>
        /// Stores a joy.cfg (key=value lines) for the machine its M_Type/M_Model/M_Serial lines name:
        /// the DataLoggerConfig row, the joy.cfg and checksum the datalogger fetches from the FTP
        /// config folder, and a MachineConfigUpdated to every session registered for the machine.
        /// </summary>
        public void SetConfig(string config)
        {
            var values = new Dictionary<string, string>();
            // Lines split on CRLF or LF, and empty lines are dropped; a line with no '=' or
            // starting with '=' is skipped, key and value are trimmed, and a repeated key keeps
            // its last value, e.g. " LMPort = 1 " gives key "LMPort" and value "1".
            foreach (string line in config.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                    values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            string type, model, serial;
            values.TryGetValue("M_Type", out type);
            values.TryGetValue("M_Model", out model);
            values.TryGetValue("M_Serial", out serial);
            // The three identifying keys are required because they pick both the machine row and
            // the FTP folder.
            if (String.IsNullOrEmpty(type) || String.IsNullOrEmpty(model) || String.IsNullOrEmpty(serial))
                throw new FaultException("The config names no M_Type, M_Model and M_Serial.");

            Machines mach = FindFirstMachine(type, model, serial);
            // A machine not seen before is created here with status Unknown, so a config can
            // register a new machine.
            if (mach == null)
            {
                mach = new Machines { MachineId = Guid.NewGuid(), MachineType = type, MachineModel = model, MachineSerial = serial, MachineStatus = MachineStatus.Unknown.ToString() };
                mach.Create();
            }
            DataLoggerConfig row = DataLoggerConfig.FindFirst(Restrictions.Eq("MachineId", mach.MachineId));
            bool isNew = row == null;
            if (isNew)
                row = new DataLoggerConfig { id = Guid.NewGuid(), MachineId = mach.MachineId };
            foreach (var kv in values)
            {
                string column;
                // Keys are translated through ConfigColumns, e.g. FTP_Pass to FTPpassword; a key
                // with no property of that exact name is skipped, and id and MachineId are never
                // written so the config cannot re-point the row.
                var p = typeof(DataLoggerConfig).GetProperty(ConfigColumns.TryGetValue(kv.Key, out column) ? column : kv.Key);
                if (p == null || p.Name == "id" || p.Name == "MachineId") continue;
                // A value that fails to convert is only logged, and the remaining keys are still
                // applied.
                try { p.SetValue(row, Convert.ChangeType(kv.Value, p.PropertyType)); }
                catch (Exception e) { logger.Warn("SetConfig - " + kv.Key + ": " + e.Message); }
            }
            // EntryVersion goes up on every call, even when no value changed.
            row.EntryVersion++;
            if (isNew) row.Create(); else row.Update();

            string dir = getFtpPath() + "/config/" + type + "/" + model + "/" + serial + "/";
            Directory.CreateDirectory(dir);
            // The file and its checksum are only rewritten when the text differs exactly, so
            // sending the same config again leaves both untouched.
            if (!File.Exists(dir + "joy.cfg") || File.ReadAllText(dir + "joy.cfg") != config)
            {
                File.WriteAllText(dir + "joy.cfg", config);
                GenerateCheckSumFile(dir);
            }

            // The checksum is read after the write so sessions receive the one matching the
            // current file.
            string checksum = GetMachineConfigChecksum(type, model, serial);
            var st = SingletonTest.Instance;
            // ToList takes a snapshot so that sessions registering or leaving during the loop do
            // not break the enumeration.
            foreach (var c in st.contexts.ToList())
            {
                if (st.ContainsMacine(c.guid, type, model, serial))
                    new DelMachineConfigChanged(DoMachineConfigWork).BeginInvoke(c.context, "Config", type, model, serial, checksum, null, null);
            }
        }

        // Tell one registered session that a machine's config changed.
        private object DoMachineConfigWork(OperationContext arg, string change, string type, string model, string serial, string checksum)
        {
            try
            {
                // Locking on the session's context keeps two callbacks to the same client from
                // running at once; a failed callback is only logged.
                lock (arg) arg.GetCallbackChannel<ICallback>().MachineConfigUpdated(change, type, model, serial, checksum);
            }
            catch (Exception e)
            {
                logger.Warn("MachineConfigUpdated failed. " + e.Message);
            }
            return null;
        }

        /// <summary>The machine's stored config in joy.cfg form (null when it has none).</summary>
        public string GetConfig(Guid machineid)
        {
            Machines m = Machines.TryFind(machineid);
            DataLoggerConfig row = DataLoggerConfig.FindFirst(Restrictions.Eq("MachineId", machineid));
            if (m == null || row == null)
                return null;
            var sb = new StringBuilder();
            sb.Append("M_Type=" + m.MachineType + "\r\nM_Model=" + m.MachineModel + "\r\nM_Serial=" + m.MachineSerial);
            // The reversed map writes a column under its joy.cfg key, e.g. FTPmode as FTP_Mode, so
            // the output can be fed back into SetConfig.
            var keys = ConfigColumns.ToDictionary(kv => kv.Value, kv => kv.Key);
            foreach (var p in typeof(DataLoggerConfig).GetProperties())
            {
                // Identity and bookkeeping columns and inherited properties are left out; a null
                // value is written as "Key=" with nothing after the '='.
                if (p.Name == "id" || p.Name == "MachineId" || p.Name == "Isdeleted" || p.Name == "EntryVersion" || p.DeclaringType != typeof(DataLoggerConfig))
                    continue;
                string key;
                sb.Append("\r\n" + (keys.TryGetValue(p.Name, out key) ? key : p.Name) + "=" + p.GetValue(row));
            }
            return sb.ToString();
        }

        public List<string> GetMachineConfigs()
        {
            // A config row whose machine row no longer exists gives null from GetConfig and is
            // dropped.
            return DataLoggerConfig.FindAll().Select(c => GetConfig(c.MachineId)).Where(c => c != null).ToList();
        }

        public MachineConfig GetMachineConfigClass(string type, string model, string serial)
        {
            Machines m = FindFirstMachine(type, model, serial);
            DataLoggerConfig row = m == null ? null : DataLoggerConfig.FindFirst(Restrictions.Eq("MachineId", m.MachineId));
            if (row == null)
                return null;
            var mc = new MachineConfig();
            foreach (var p in typeof(MachineConfig).GetProperties())
            {
                var from = typeof(DataLoggerConfig).GetProperty(p.Name);
                // Only properties with the same name, the same type and a setter are copied; the
                // others keep their defaults.
                if (from != null && p.CanWrite && p.PropertyType == from.PropertyType)
                    p.SetValue(mc, from.GetValue(row));
            }
            return mc;
        }

        public List<string> getNTP()
        {
            return NTPTable.FindAll().Select(n => n.IP).ToList();
        }

        public bool addNTP(string ip)
        {
            // An address already stored is rejected, so each IP appears once.
            if (NTPTable.FindFirst(Restrictions.Eq("IP", ip)) != null)
                return false;
            NTPTable[] all = NTPTable.FindAll();
            // The new id is the largest existing id plus one, 1 for an empty table; ids 1, 2 and 5
            // give 6.
            new NTPTable { id = all.Length == 0 ? 1 : all.Max(n => n.id) + 1, IP = ip }.Create();
            return true;
        }

        public bool remNTP(string ip)
        {
            NTPTable n = NTPTable.FindFirst(Restrictions.Eq("IP", ip));
            if (n == null)
                return false;
            n.Delete();
            return true;
        }

        #endregion

        #region WiFi access points

        private static WifiAPClass ToWifiAP(WifiAccessPoints ap)
        {
            WifiAccessPointType t = WifiAccessPointType.TryFind(ap.Type);
            // An access point whose type id matches no type row, including Guid.Empty, shows an
            // empty type name.
            return new WifiAPClass(ap.BaseID, t == null ? "" : t.Name, ap.HostEquipType, ap.HostEquipSerial);
        }

        // the id of the named type, Guid.Empty when there is none of that name
        private static Guid WifiAPTypeId(string name)
        {
            WifiAccessPointType t = WifiAccessPointType.FindFirst(Restrictions.Eq("Name", name));
            return t == null ? Guid.Empty : t.id;
        }

        public WifiAPClass GetWifiAP(string BaseID)
        {
            WifiAccessPoints ap = WifiAccessPoints.TryFind(BaseID);
            return ap == null ? null : ToWifiAP(ap);
        }

        public List<WifiAPClass> GetWifiAPs()
        {
            return WifiAccessPoints.FindAll().Select(ToWifiAP).ToList();
        }

        public bool AddWifiAP(WifiAPClass AP)
        {
            if (WifiAccessPoints.TryFind(AP.BaseID) != null)
                return false;
            // The type name is stored as its id; a name with no type row is stored as Guid.Empty.
            new WifiAccessPoints { BaseID = AP.BaseID, Type = WifiAPTypeId(AP.Type), HostEquipType = AP.HostEquipType, HostEquipSerial = AP.HostEquipSerial }.Create();
            // The BaseID's entry is removed from m_APCache after each change to that access point.
            m_APCache.Remove(AP.BaseID);
            return true;
        }

        public bool EditWifiAP(string BaseId, WifiAPClass AP)
        {
            WifiAccessPoints ap = WifiAccessPoints.TryFind(BaseId);
            if (ap == null)
                return false;
            if (AP.BaseID != BaseId)
            {
                // the key changes: the row is replaced
                ap.Delete();
                m_APCache.Remove(BaseId);
                // When the new BaseID is already taken, AddWifiAP returns false after the old row
                // has been deleted.
                return AddWifiAP(AP);
            }
            ap.Type = WifiAPTypeId(AP.Type);
            ap.HostEquipType = AP.HostEquipType;
            ap.HostEquipSerial = AP.HostEquipSerial;
            ap.Update();
            m_APCache.Remove(BaseId);
            return true;
        }

        public bool DeleteWifiAP(WifiAPClass AP)
        {
            WifiAccessPoints ap = WifiAccessPoints.TryFind(AP.BaseID);
            if (ap == null)
                return false;
            ap.Delete();
            m_APCache.Remove(AP.BaseID);
            return true;
        }

        public List<string> GetWifiAPTypes()
        {
            return WifiAccessPointType.FindAll().Select(t => t.Name).ToList();
        }

        public bool AddWifiAPType(string Name)
        {
            // Type names stay unique: adding an existing name fails, and so does renaming to one.
            if (WifiAPTypeId(Name) != Guid.Empty)
                return false;
            new WifiAccessPointType { id = Guid.NewGuid(), Name = Name }.Create();
            return true;
        }

        public bool EditWifiAPType(string Oldname, string Newname)
        {
            WifiAccessPointType t = WifiAccessPointType.FindFirst(Restrictions.Eq("Name", Oldname));
            if (t == null || WifiAPTypeId(Newname) != Guid.Empty)
                return false;
            t.Name = Newname;
            t.Update();
            return true;
        }

        public bool DeleteWifiAPType(string Name)
        {
            WifiAccessPointType t = WifiAccessPointType.FindFirst(Restrictions.Eq("Name", Name));
            if (t == null)
                return false;
            // Access points that use this type are left as they are and then show an empty type
            // name through ToWifiAP.
            t.Delete();
            return true;
        }

        #endregion

        #region Log files

        /// <summary>Files an uploaded log: its bytes where InsertDatabase_M records it, then the row.</summary>
        public void InsertFile_M(byte[] data, string type, string model, string serial, DateTime date, string Seq, string Version)
        {
            // The folder is type/model/serial/year/month/day with month and day padded to two
            // digits (March becomes "03"), and the file is named Seq, '_', the time as
            // yyyyMMddHHmm and FileType.
            string dir = LogDestPath + "/" + type + "/" + model + "/" + serial + "/" + date.Year + "/" + date.Month.ToString().PadLeft(2, '0') + "/" +
                date.Day.ToString().PadLeft(2, '0') + "/";
            Directory.CreateDirectory(dir);
            // The bytes are written before the row is inserted, so an exception from the write
            // leaves no row behind.
            File.WriteAllBytes(dir + Seq + "_" + date.ToString("yyyyMMddHHmm") + FileType, data);
            InsertDatabase_M(type, model, serial, date, Seq, Version);
        }

        /// <summary>For each path, in input order, whether a log is filed under it.</summary>
        public List<bool> FilesExist(List<string> filepaths)
        {
            // Each path is matched exactly against the stored FilePath.
            return filepaths.Select(p => Files.FindFirst(Restrictions.Eq("FilePath", p)) != null).ToList();
        }

        // the machine's Files rows with these sequence numbers
        private Files[] MachineFiles(string type, string model, string serial, List<int> Sequence)
        {
            Machines m = FindFirstMachine(type, model, serial);
            if (m == null)
                return new Files[0];
            // An unknown machine gives an empty array, which makes the callers return false.
            return Files.FindAll(Restrictions.Eq("MachineId", m.MachineId), Restrictions.In("FileSequence", Sequence.ToArray()));
        }

        /// <summary>Seq to "yyyy-MM-dd HH:mm:ss" (UTC) of the machine's logs with from &lt;= date &lt; to.</summary>
        public Dictionary<int, string> GetFileDates(DateTime from, DateTime to, string type, string model, string Serial)
        {
            var dates = new Dictionary<int, string>();
            Machines m = FindFirstMachine(type, model, Serial);
            if (m == null)
                return dates;
            // The range is half-open (from included, to excluded); if two rows share a sequence
            // number, the later one in date order wins.
            foreach (Files f in Files.FindAll(Order.Asc("FileDatetime"), Restrictions.Eq("MachineId", m.MachineId),
                Restrictions.Ge("FileDatetime", from), Restrictions.Lt("FileDatetime", to)))
                dates[f.FileSequence] = f.FileDatetime.ToString("yyyy-MM-dd HH:mm:ss");
            return dates;
        }

        /// <summary>"first;last" log date of the machine (UTC), ";" when it has none.</summary>
        public string GetDate(string Type, string Model, string SNum)
        {
            Machines m = FindFirstMachine(Type, Model, SNum);
            Files[] files = m == null ? new Files[0] : Files.FindAll(Restrictions.Eq("MachineId", m.MachineId));
            if (files.Length == 0)
                return ";";
            return files.Min(f => f.FileDatetime).ToString("yyyy-MM-dd HH:mm:ss") + ";" + files.Max(f => f.FileDatetime).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>Moves the recorded date of the given logs by ticks (a clock correction).</summary>
        public bool SetFileDates(long ticks, string type, string model, string Serial, List<int> Sequence)
        {
            Files[] files = MachineFiles(type, model, Serial, Sequence);
            foreach (Files f in files)
            {
                // Ticks may be negative to move dates back; 36000000000 ticks is one hour.
                f.FileDatetime = f.FileDatetime.AddTicks(ticks);
                f.Update();
            }
            // True when at least one requested sequence was found, even if others were not.
            return files.Length > 0;
        }

        /// <summary>Deletes the given logs from disk and from the store.</summary>
        public bool DeleteFiles(string type, string model, string Serial, List<int> Sequence)
        {
            Files[] files = MachineFiles(type, model, Serial, Sequence);
            foreach (Files f in files)
            {
                // A file already missing from disk still has its row removed.
                if (File.Exists(f.FilePath))
                    File.Delete(f.FilePath);
                f.Delete();
            }
            return files.Length > 0;
        }

        /// <summary>Moves the given logs into the folder path; the store follows them there.</summary>
        public bool MoveFiles(string type, string model, string Serial, List<int> Sequence, string path)
        {
            Files[] files = MachineFiles(type, model, Serial, Sequence);
            Directory.CreateDirectory(path);
            foreach (Files f in files)
            {
                string to = Path.Combine(path, Path.GetFileName(f.FilePath));
                // The file name is kept; File.Move throws if the target exists or the source is
                // missing, and files moved before that keep their updated paths.
                File.Move(f.FilePath, to);
                f.FilePath = to;
                f.Update();
            }
            return files.Length > 0;
        }

        #endregion

        #region Tags

        // the machine's tag definition (the .tdf its row names), null when it has none
        private com.callevio.joy.tag.TagDefinition MachineTagDefinition(string type, string model, string serial)
        {
            Machines m = FindFirstMachine(type, model, serial);
            if (m == null || String.IsNullOrEmpty(m.MachineTagPath))
                return null;
            // LogDestPath and MachineTagPath are joined with no separator, so the stored path has
            // to start with one.
            return new TagDefinitionImporter().ImportFromFile(LogDestPath + m.MachineTagPath);
        }

        public string GetTagVersion(string Type, string Model, string Serial)
        {
            var def = MachineTagDefinition(Type, Model, Serial);
            return def == null ? null : def.DefinitionVersion;
        }

        /// <summary>
        /// Sends an output tag's value to the machine: the CAN message that carries the tag's variable,
        /// with the value set, goes by SendUdpMsg to the machine's WiFi (else Ethernet) address on its
        /// LMPort, as the machine's config names them.
        /// </summary>
        public bool SetOutputTag(Machine m, TagVariable TagVars)
        {
            var def = MachineTagDefinition(m.Type, m.Model, m.Serial);
            // The output tag is matched by name, and its first dependency names the CAN variable
            // that carries it.
            var tag = def == null ? null : def.ConversionVariables.FirstOrDefault(t => t.IsOutputTag && t.TagVariableName == TagVars.TagVariableName);
            if (tag == null || tag.Dependencies.Count == 0)
                return false;
            string varName = tag.Dependencies[0].VariableName;
            // Only CANMessageSingle messages are searched, and the first one that holds the
            // variable is used.
            var msg = def.Messages.OfType<CANMessageSingle>().FirstOrDefault(x => x.MessageVariables.Any(v => v.Variable.VariableName == varName));
            if (msg == null)
                return false;
            CANVariable variable = msg.MessageVariables.First(v => v.Variable.VariableName == varName).Variable;
            var valueProp = variable.GetType().GetProperty("VariableValue");
            // The tag's Value is converted to the type of VariableValue and set before ToByteArray
            // below, so the sent bytes carry the new value.
            valueProp.SetValue(variable, Convert.ChangeType(TagVars.GetType().GetProperty("Value").GetValue(TagVars), valueProp.PropertyType));

            Machines mach = FindFirstMachine(m.Type, m.Model, m.Serial);
            DataLoggerConfig cfg = DataLoggerConfig.FindFirst(Restrictions.Eq("MachineId", mach.MachineId));
            if (cfg == null)
                return false;
            // LMPort is converted to an int for the UDP port.
            var output = new OutputData(m.Serial, msg.CANMessageId, msg.ToByteArray(), msg.PortNumber, cfg.W_IP_Address, cfg.E_IP_Address, Convert.ToInt32(cfg.LMPort));
            // The WiFi address is used when one is set, otherwise the Ethernet address.
            return SendUdpMsg(String.IsNullOrEmpty(output.WIP) ? output.EIP : output.WIP, output.Port, output.MessageID, output.Message, output.bus);
        }

        #endregion
    }
}
