/*
 * Coordinates the whole logging service through one shared instance. It loads the config, creates
 * the output folders and the five logging components, and subscribes to the datalogger's file and
 * machine-config callbacks. A machine's first file callback builds its in-memory entry and starts
 * its schedules. Later callbacks record the log time and, when the file falls inside the last
 * server outage, fetch the missed data. Config-change callbacks re-export the machine
 * configuration on a separate thread.
 */
using SurfaceLogging.Config;
using SurfaceLogging.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using System.Threading;
using WCF;
using DotNetZip = Ionic.Zip;
using System.IO;
using System.Reflection;
using log4net;
using SurfaceLogging.Quartz.TimeClasses;

namespace SurfaceLogging
{
    public class LogMachineHandler
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created on first access to Instance; InitializeLogging and the callbacks work on this
        /// shared instance.
        /// </summary>
        private static LogMachineHandler instance;
        public static LogMachineHandler Instance
        {
            get
            {
                if (instance == null)
                    instance = new LogMachineHandler();
                return instance;
            }
        }

        public DataLogging dataLogging { get; set; }
        public Alarm alarm { get; set; }
        public Parameters parameters { get; set; }
        public Client clientTag { get; set; }
        public MachineConfiguration machineConfiguration { get; set; }

        /// <summary>
        /// Taken by every file callback and around each backfill fetch, so backfill waits until the
        /// callback that started it has returned.
        /// </summary>
        private readonly Object machineLock = new Object();
        /// <summary>
        /// Serialises machine configuration exports in CompleteMachineCallback.
        /// </summary>
        public readonly object LockObj = new object();

        public WCF.DataloggerClient client;
        private Callback m_DataloggerCB;

        public List<Machine> _MachineList;

        public ConfigModel _Config { get; set; }

        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public string ConfigFileLocation { get; set; }

        /// <summary>
        /// Keys made of type+model+serial for machines that have had a file callback;
        /// RetryConnection reads it to decide which schedules to restore.
        /// </summary>
        public List<string> machinesAdded = new List<string>();
        public bool ServerUp { get; set; }
        public DateTime ServerOnline { get; set; }
        public DateTime ServerOffline { get; set; }

        public Dictionary<Machine, List<DateTime>> MachineLogBackfill;
        private DateTime? m_LatestLogFile;

        public LogMachineHandler()
        {
        }

        public void Beginlogging(DataloggerClient client)
        {
            this.client = client;
            InitializeLogging(client);
        }

        public void LoadConfiguration(Parser Configuration)
        {
            // The config file path is the first line of the app config file with
            // "surfacelogging.config" appended.
            ConfigFileLocation = File.ReadLines(PathUtils.GetAppConfig()).First() + "surfacelogging.config";
            // ExclusionList splits on commas without trimming, so "A, B" yields "A" and " B".
            var config = new ConfigModel
            {
                Server_Ip = Configuration.GetString("Server", "Server_Ip"),
                Server_Port = Configuration.GetString("Server", "Server_Port"),
                UserName = Configuration.GetString("Server", "UserName"),
                Password = Configuration.GetString("Server", "Password"),

                DataLogging = Configuration.GetString("OutputFormat", "DataLog"),
                AlarmLogging = Configuration.GetString("OutputFormat", "AlarmLog"),
                ParameterLogging = Configuration.GetString("OutputFormat", "ParameterLog"),
                ClientLogging = Configuration.GetString("OutputFormat", "ClientLog"),

                DataLogInterval = Configuration.GetString("LogInterval", "DataLogInterval"),
                ParameterLogInterval = Configuration.GetString("LogInterval", "ParameterLogInterval"),
                AlarmLogInterval = Configuration.GetString("LogInterval", "AlarmLogInterval"),

                InitialDir = Configuration.GetString("OutputDirectory", "InitialDir"),
                MachineConfigDir = Configuration.GetString("OutputDirectory", "MachineConfigDir"),
                AlarmDir = Configuration.GetString("OutputDirectory", "AlarmDir"),
                ClientDir = Configuration.GetString("OutputDirectory", "ClientDir"),
                DataDir = Configuration.GetString("OutputDirectory", "DataDir"),
                ParameterDir = Configuration.GetString("OutputDirectory", "ParameterDir"),

                ExclusionList = Configuration.GetString("ExcludedTags", "Tags").Split(',')
            };
            _Config = config;
        }

        public void InitializeLogging(DataloggerClient client)
        {
            // ServerUp is set to true before the server is contacted, even when the check below
            // fails.
            Instance.ServerUp = true;

            // CreateDirectory does nothing for a folder that already exists, so repeated
            // initialisation is harmless here.
            Directory.CreateDirectory(Instance._Config.MachineConfigDir);
            Directory.CreateDirectory(Instance._Config.AlarmDir);
            Directory.CreateDirectory(Instance._Config.ClientDir);
            Directory.CreateDirectory(Instance._Config.DataDir);
            Directory.CreateDirectory(Instance._Config.ParameterDir);

            // New components replace any earlier ones; schedules are not created here but per
            // machine in CompleteCallback.
            dataLogging = new DataLogging();
            alarm = new Alarm();
            parameters = new Parameters();
            clientTag = new Client();
            machineConfiguration = new MachineConfiguration();

            try
            {
                if (client.ServerUp())
                {
                    client.WorkingTime = Joy.TagDefinition.Client.data.ClientConfiguration.TimeZoneType.UTC;
                    log.Debug("Server Up");
                    m_DataloggerCB = Callback.Instance;
                    // Unsubscribing first keeps a repeated InitializeLogging from attaching each
                    // handler twice.
                    m_DataloggerCB.MyFileCallback -= m_DataloggerCB_MyFileCallback;
                    m_DataloggerCB.MachineConfigChanged -= Instance_MachineConfigChanged;

                    m_DataloggerCB.MyFileCallback += m_DataloggerCB_MyFileCallback;
                    m_DataloggerCB.MachineConfigChanged += Instance_MachineConfigChanged;

                    // The machine list is fetched only when the server is up; otherwise
                    // _MachineList keeps its previous value.
                    _MachineList = client.GetMachines();
                    foreach (Machine machine in _MachineList)
                    {
                        log.Debug("Logging callback for machine : " + machine.MachineId + ", " + machine.Model + ", " + machine.Serial);
                        client.RegisterMachineCallback(machine);
                    }
                    log.Debug("Done registering callbacks.");
                }
            }
            catch (Exception e)
            {
                log.Error("Error while initializing logging: " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
            }
        }

        protected void UpdateAccordingToTimeZone(ref DateTime date)
        {
            // With no client, or with a working time other than UTC or Server, date is returned
            // unchanged.
            if (Instance.client != null)
            {
                switch (Instance.client.WorkingTime)
                {
                    case (Joy.TagDefinition.Client.data.ClientConfiguration.TimeZoneType.UTC):
                        // Treats the input as local time, e.g. 10:00 at UTC+2 becomes 08:00 UTC.
                        date = TimeZoneInfo.ConvertTimeToUtc(date, TimeZoneInfo.Local);
                        break;
                    case (Joy.TagDefinition.Client.data.ClientConfiguration.TimeZoneType.Server):
                        if (!String.IsNullOrEmpty(client.DefinedTimeZone))
                        {
                            TimeZoneInfo foundTimeZone = TimeZoneInfo.FindSystemTimeZoneById(client.DefinedTimeZone);
                            if (foundTimeZone != null)
                            {
                                try
                                {
                                    // Adds the server zone's offset and marks the result as UTC
                                    // without changing its ticks, e.g. 10:00 with a +02:00 offset
                                    // becomes 12:00 Kind Utc; an ArgumentException from the offset
                                    // lookup leaves date at its input value.
                                    date = date.Add(foundTimeZone.GetUtcOffset(date));
                                    date = new System.DateTime(date.Ticks, DateTimeKind.Utc);
                                }
                                catch (ArgumentException)
                                {
                                    log.Debug("Could not convert to specified timezone");
                                }
                            }
                        }
                        else
                        {
                            log.Debug("Using UTC");
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public void m_DataloggerCB_MyFileCallback(string type, string model, string serial, DateTime date, string seq, string filename)
        {
            // The whole callback runs under machineLock, so file callbacks are handled one at a
            // time.
            lock (Instance.machineLock)
            {
                bool backfilled = false;
                string machine = type + model + serial;

                // The first callback for a machine only registers its key and takes the new-file
                // path below.
                if (!machinesAdded.Contains(machine))
                {
                    machinesAdded.Add(machine);
                }
                else
                {
                    // The callback date is taken as UTC and compared in local time with the outage
                    // bounds.
                    DateTime callbackDate = DateTime.SpecifyKind(date, DateTimeKind.Utc);
                    DateTime localDate = callbackDate.ToLocalTime();


                    // Set for every repeat callback, whether or not a backfill starts, so the
                    // new-file block runs only on a machine's first callback.
                    backfilled = true;

                    // Backfill runs only for files strictly between ServerOffline and
                    // ServerOnline: with an outage from 09:00 to 09:30, a 09:15 file is backfilled
                    // and a 09:40 file is not.
                    if (localDate.Ticks > Instance.ServerOffline.Ticks)
                    {
                        if (localDate.Ticks < Instance.ServerOnline.Ticks)
                        {
                            log.Debug("Running backfill for date : " + localDate + " , ServerOffline: " + Instance.ServerOffline + ", ServerOnline: " + Instance.ServerOnline);
                            // Receives the raw callback date, not the local one used for the
                            // window check.
                            Thread backfillThread = new Thread(() => CompleteBackfill(type, model, serial, date));
                            backfillThread.Start();
                        }
                    }

                    // Every repeat callback records its log time on a separate thread, backfilled
                    // or not.
                    Thread thread = new Thread(() => RecordLogTime(type, model, serial, date));
                    thread.Start();

                }
                
                if (!backfilled)
                {
                    log.Debug(string.Format("New log file uploaded for {0}/{1}/{2}.", type, model, serial));

                    DateTime deviceDate = date;
                    UpdateAccordingToTimeZone(ref deviceDate);
                    // m_LatestLogFile is only updated on a machine's first callback.
                    m_LatestLogFile = deviceDate;

                    log.Debug(string.Format("Log file time: {0}", deviceDate.ToString()));

                    Machine currentMachine = null;

                    // A machine missing from _MachineList stays in machinesAdded without
                    // schedules, so its later callbacks take the repeat path.
                    foreach (Machine machineInfo in Instance._MachineList)
                    {
                        if (machineInfo.Type == type &&
                           machineInfo.Model == model &&
                           machineInfo.Serial == serial)
                        {
                            currentMachine = machineInfo;
                            break;
                        }
                    }
                    if (currentMachine != null)
                    {
                        // Schedules are set up on another thread so the callback returns, and
                        // releases machineLock, without waiting.
                        Thread thread = new Thread(() => CompleteCallback(currentMachine));
                        thread.Start();
                    }
                }
            }
        }

        public void CompleteBackfill(string type, string model, string serial, DateTime date)
        {
            // Handles every in-memory entry matching type, model and serial; each log kind is
            // checked on its own.
            foreach (MachineTagValues machine in Instance.dataLogging._MemoryMachines)
            {
                if (machine.MachineDetails.Type.Equals(type) && machine.MachineDetails.Model.Equals(model) && machine.MachineDetails.Serial.Equals(serial))
                {
                    log.Debug("Server Offline : " + Instance.ServerOffline + ", ServerOnline : " + Instance.ServerOnline + ", Callback Date : " + date + ", Data File Record : " + machine.DataLogLastRetrieved + ", Parameter File Record : " + machine.ParameterLogLastRetrieved + ", Alarm File Record : " + machine.AlarmLogLastRetrieved );

                    // A fetch happens when date minus that kind's last retrieval is at most the
                    // kind's interval: with DataLogInterval "15" and a last retrieval at 10:00, a
                    // 10:10 date fetches and a 10:20 date does not; a date before the last
                    // retrieval also fetches.
                    long dateDifference = date.Ticks - machine.DataLogLastRetrieved.Ticks;
                    TimeSpan difference = TimeSpan.FromMinutes(Convert.ToInt32(Instance._Config.DataLogInterval));
                    if (dateDifference <= difference.Ticks)
                    {
                        // Each fetch takes machineLock separately, so other callbacks can run
                        // between the data, client, parameter and alarm fetches.
                        lock (Instance.machineLock)
                        {
                            TagScheduler tagScheduler = new TagScheduler();
                            tagScheduler.GetTagDataWithDate(machine, date);
                        }

                        lock (Instance.machineLock)
                        {
                            ClientScheduler clientScheduler = new ClientScheduler();
                            clientScheduler.GetClientTagDataWithDate(machine, date);
                        }
                    }

                    // The parameter fetch uses the same rule with ParameterLogLastRetrieved and
                    // ParameterLogInterval.
                    dateDifference = date.Ticks - machine.ParameterLogLastRetrieved.Ticks;
                    difference = TimeSpan.FromMinutes(Convert.ToInt32(Instance._Config.ParameterLogInterval));
                    if (dateDifference <= difference.Ticks)
                    {
                        lock (Instance.machineLock)
                        {
                            ParameterScheduler parameterScheduler = new ParameterScheduler();
                            parameterScheduler.GetParameterDataWithDate(machine, date);
                        }
                    }

                    // The alarm fetch uses the same rule with AlarmLogLastRetrieved and
                    // AlarmLogInterval.
                    dateDifference = date.Ticks - machine.AlarmLogLastRetrieved.Ticks;
                    difference = TimeSpan.FromMinutes(Convert.ToInt32(Instance._Config.AlarmLogInterval));

                    if (dateDifference <= difference.Ticks)
                    {
                        lock (Instance.machineLock)
                        {
                            AlarmScheduler alarmScheduler = new AlarmScheduler();
                            alarmScheduler.GetAlarmDataWithDate(machine, date);
                        }
                    }
                }
            }
        }

        public void CompleteCallback(Machine machine)
        {
            //Setup schedules
            try
            {
                // The in-memory entry is created before any job is scheduled; an exception here,
                // or in a Scheduler call before its try, skips every later step and is logged
                // below.
                dataLogging.PopulateMachineValue(machine);
                dataLogging.Scheduler(machine);
                parameters.Scheduler(machine);
                alarm.Scheduler(machine);
                clientTag.Scheduler(machine);
                machineConfiguration.Scheduler(machine);


                // Exports the machine configuration once right away, in addition to its scheduled
                // runs.
                CompleteMachineCallback(machine);

            }
            catch (Exception e)
            {
                log.Error("Error occurred while setting up machine schedules, " + e.StackTrace + e.Message + e.ToString());
            }
        }

        private void RecordLogTime(string type, string model, string serial, DateTime date)
        {
            // Stamps LogDataLastEntry with the raw callback date on every matching machine; this
            // runs on its own thread without taking a lock.
            for (int i = 0; i < _MachineList.Count; i++)
            {
                if (type.Equals(_MachineList[i].Type) && model.Equals(_MachineList[i].Model) && serial.Equals(_MachineList[i].Serial))
                {
                    _MachineList[i].LogDataLastEntry = date;
                }
            }

            // Also stamps in-memory entries, covering any whose MachineDetails is a different
            // object from the _MachineList entry.
            for (int i = 0; i < dataLogging._MemoryMachines.Count; i++)
            {
                if (type.Equals(dataLogging._MemoryMachines[i].MachineDetails.Type) && model.Equals(dataLogging._MemoryMachines[i].MachineDetails.Model) && serial.Equals(dataLogging._MemoryMachines[i].MachineDetails.Serial))
                {
                    dataLogging._MemoryMachines[i].MachineDetails.LogDataLastEntry = date;
                }
            }
        }

        public void Instance_MachineConfigChanged(Callback.eChangeType change, string type, string model, string serial, string checksum)
        {
            log.Debug(string.Format("Machine [{0}-{1}-{2}] config {3}. Checksum now [{4}]", type, model, serial, change, checksum));
            
            Machine currentMachine = null;

            // Only machines in _MachineList are handled; the change type is logged but does not
            // alter what happens.
            foreach (Machine machineInfo in Instance._MachineList)
            {
                if (machineInfo.Type == type &&
                   machineInfo.Model == model &&
                   machineInfo.Serial == serial)
                {
                    currentMachine = machineInfo;
                    break;
                }
            }
            if (currentMachine != null)
            {
                // The export runs on a separate thread so the callback returns at once; exports
                // queue on LockObj.
                Thread thread = new Thread(() => CompleteMachineCallback(currentMachine));
                thread.Start();
            }
        }

        public void CompleteMachineCallback(Machine machine)
        {
            lock (Instance.LockObj)
            {
                // This runs on its own thread, so a failed export is logged here; a file that
                // could not be zipped stays on disk.
                try
                {
                    machineConfiguration.GetMachineConfig(machine);
                }
                catch (Exception e)
                {
                    log.Error("Error occurred while exporting machine configuration : " + e.Message);
                }
            }
        }

        public void StopCallback()
        {
            // Callbacks are removed before the schedules stop; any of these calls throws if
            // InitializeLogging never created the client or components.
            Instance.client.DeRegisterMachineCallback();

            Instance.alarm.StopSchedule();
            Instance.parameters.StopSchedule();
            Instance.dataLogging.StopSchedule();
            Instance.machineConfiguration.StopSchedule();
            Instance.clientTag.StopSchedule();
        }
    }
}
