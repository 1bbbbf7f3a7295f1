/*
 * A Quartz job that pulls event-type tags for one machine from the datalogging server and writes
 * them to an alarm CSV log. Execute finds the in-memory machine entry that matches the job's
 * "machine" data. It then runs GetAlarmData under that entry's MachineLock, the same lock
 * ClientScheduler takes, so alarm and client jobs for one machine run one at a time. GetAlarmData
 * and GetAlarmDataWithDate first probe the server. They keep only tag definitions whose name
 * contains "event", group the retrieved values by timestamp through PrepareOutput or
 * PrepareOutputWithDate, and pass the groups to the CSV writer. GetSeverityAndState and Get_Bits
 * decode status bits from an integer value.
 */
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using log4net;
using Quartz;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Reflection;

namespace SurfaceLogging.Quartz.TimeClasses
{
    public partial class AlarmScheduler : IJob
    {
        /// <summary>
        /// A single logger named after AlarmScheduler, shared by every instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public virtual System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            // The job data map must hold a Machine under "machine". If the entry is missing, the
            // cast yields null and the Type access below throws out of Execute.
            Machine machineObject = (Machine)(context.JobDetail.JobDataMap.Get("machine"));

            Models.MachineTagValues machine = null;

            // An entry matches only when Type, Model and Serial all match. If several entries
            // match, the last one wins. If none match, the job does nothing.
            foreach (Models.MachineTagValues machines in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                if (machineObject.Type.Equals(machines.MachineDetails.Type) && machineObject.Model.Equals(machines.MachineDetails.Model) && machineObject.Serial.Equals(machines.MachineDetails.Serial))
                {
                    machine = machines;
                }
            }
            
            log.Debug("Running AlarmScheduler (before lock)");
            if (machine != null)
            {
                // The lock stays held through the whole retrieval, including the 30-second and
                // 180-second waits. Another job for this machine blocks until the retrieval
                // finishes.
                lock (machine.MachineLock)
                {
                    GetAlarmData(machine);
                }
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public void GetAlarmDataWithDate(Models.MachineTagValues machineTagValues, DateTime dateTime)
        {
            // SpecifyKind relabels the value as UTC without shifting it. The local conversion is
            // used only in the log line; the unchanged dateTime is what gets passed on.
            DateTime utc = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            DateTime local = utc.ToLocalTime();

            log.Debug("Get alarm data with date : For Date = " + local + " , and DateTime.Now = " + DateTime.Now);

            try
            {
                WCF.DataloggerClient client = machineTagValues.Client;

                // ServerUp runs on a pool task so a hung call can be abandoned after 30 seconds.
                // The task is not cancelled and may keep running after the wait gives up.
                Task<bool> connectionCheck = Task.Factory.StartNew<bool>(() => 
                {
                    return client.ServerUp();
                });

                // Only a timeout stops the run here, because the returned bool is read but never
                // tested. If the task faulted, Wait throws AggregateException, and the catch below
                // logs it.
                if (connectionCheck.Wait(TimeSpan.FromSeconds(30)))
                {
                    var result = connectionCheck.Result;
                }
                else
                {
                    // Unlike GetAlarmData, a timeout here does not flag the server as down and
                    // does not start a reconnection.
                    return;
                }

                Dictionary<string, List<TagVariable>> alarmTags = new Dictionary<string, List<TagVariable>>();
                List<TagDetails> tagDetails = new List<TagDetails>();

                // A second, synchronous ServerUp call decides whether any work happens. If it
                // returns false, nothing is retrieved or written.
                if (client.ServerUp())
                {
                    foreach (var item in client.GetTagDefinitions(machineTagValues.MachineDetails.Type, machineTagValues.MachineDetails.Model, machineTagValues.MachineDetails.Serial))
                    {
                        // The match is a case-insensitive substring test through ToLower, so names
                        // such as "Event1" or "LastEVENT" both qualify.
                        if (item.TagName.ToLower().Contains("event"))
                        {
                            tagDetails.Add(item);
                        }                        
                    }

                    // With no event tags, no CSV is written and AlarmLogLastRetrieved keeps its
                    // previous value.
                    if (tagDetails.Count > 0)
                    {
                        alarmTags = PrepareOutputWithDate(client, tagDetails, machineTagValues.MachineDetails, dateTime);
                         //Write Csv File
                         CSV.CsvWriting.WriteAlarmLogCsvFile(GetAlarmOutputVariables(alarmTags), machineTagValues.MachineDetails);

                         // The timestamp is set only on the entry passed in, and only after the
                         // CSV write returned without throwing.
                         machineTagValues.AlarmLogLastRetrieved = DateTime.Now;
                         log.Info("Done writing csv file for machine (Alarm Tags With Date) : " + machineTagValues.MachineDetails.Type + "_" + machineTagValues.MachineDetails.Model + "_" + machineTagValues.MachineDetails.Serial);                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here and is only logged, including the 180-second timeout
                // thrown by PrepareOutputWithDate.
                log.Error("Error while retrieving alarm data with dates : " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
        }

        /// <summary>
        /// prepare output
        /// </summary>
        public Dictionary<string, List<TagVariable>> PrepareOutputWithDate(WCF.DataloggerClient client, List<TagDetails> alarmDetails, Machine machine, DateTime dateTime)
        {
            // Groups the alarms returned from dateTime by their TagLocalTime. Retrieval goes
            // through the machine's own client, not the shared LogMachineHandler client.
            Task<List<TagVariable>> alarmTask;

            // Each key is a timestamp string, and its value is every alarm that shares that
            // timestamp.
            Dictionary<string, List<TagVariable>> alarmMachine = new Dictionary<string, List<TagVariable>>();

            alarmTask = Task.Factory.StartNew<List<TagVariable>>(() =>
            {
                return Tags.TagRetriever.RetrieveAlarmDetailedWithDateIntervalledTags(client, machine, alarmDetails, dateTime);
            });

            List<TagVariable> AlarmData;

            // On timeout the retrieval task is abandoned, not cancelled. The thrown exception
            // reaches the catch in GetAlarmDataWithDate, so no CSV is written.
            if (alarmTask.Wait(TimeSpan.FromSeconds(180)))
            {
                AlarmData = alarmTask.Result;
            }
            else
            {
                throw new Exception("Failed to retrieve ALARM tags in specified time");
            }

            if (AlarmData != null)
            {
                foreach (TagVariable alarm in AlarmData)
                {
                    var alarmlocalTime = alarm.TagLocalTime;
                    // Keys come from TagLocalTime's default ToString, which follows the current
                    // culture. The same instant therefore gets a differently formatted key here
                    // than under PrepareOutput's fixed pattern.
                    if (alarmMachine.ContainsKey(alarmlocalTime.ToString()))
                    {
                        alarmMachine[alarmlocalTime.ToString()].Add(alarm);
                    }
                    else
                    {

                        alarmMachine.Add(alarmlocalTime.ToString(), new List<TagVariable>() {alarm });
                    }
                }
            }

            return alarmMachine;
        }

        /// <summary>
        /// The scheduled counterpart of GetAlarmDataWithDate. It retrieves without a start date,
        /// and when the probe times out it also triggers a server-wide reconnection.
        /// </summary>
        public void GetAlarmData(Models.MachineTagValues machineTagValue)
        {
            try
            {
                WCF.DataloggerClient client = machineTagValue.Client;

                Task<bool> connectionCheck = Task.Factory.StartNew<bool>(() =>
                {
                    return client.ServerUp();
                });

                if (connectionCheck.Wait(TimeSpan.FromSeconds(30)))
                {
                    var result = connectionCheck.Result;
                }
                else
                {
                    // The reconnection thread starts only while the shared ServerUp flag is still
                    // true, and the flag is cleared at once. Later timeouts just return until
                    // something sets the flag back to true.
                    if (LogMachineHandler.Instance.ServerUp == true)
                    {
                        LogMachineHandler.Instance.ServerUp = false;
                        LogMachineHandler.Instance.ServerOffline = DateTime.Now;
                        log.Error("Server not up, GetTagData(), TagScheduler");
                        Connection connController = new Connection();
                        // RetryConnection runs on its own thread so this job can return and
                        // release the machine lock instead of waiting for the server.
                        System.Threading.Thread connectionThread = new System.Threading.Thread(() => connController.RetryConnection());
                        connectionThread.Start();
                    }

                    return;
                }

                Dictionary<string, List<TagVariable>> alarmTags = new Dictionary<string, List<TagVariable>>();
                List<TagDetails> tagDetails = new List<TagDetails>();

                if (client.ServerUp())
                {
                    foreach (var item in client.GetTagDefinitions(machineTagValue.MachineDetails.Type, machineTagValue.MachineDetails.Model, machineTagValue.MachineDetails.Serial))
                    {
                        if (item.TagName.ToLower().Contains("event"))
                        {
                            tagDetails.Add(item);
                        }
                    }
                   
                    if (tagDetails.Count > 0)
                    {
                        // PrepareOutput throws after 180 seconds without data. The catch below
                        // logs that, and the CSV write and timestamp update are skipped.
                        alarmTags = PrepareOutput(tagDetails, machineTagValue.MachineDetails);
                        //Write Csv File
                        CSV.CsvWriting.WriteAlarmLogCsvFile(GetAlarmOutputVariables(alarmTags), machineTagValue.MachineDetails);

                        //Determine what's the last retrieved datetime for alarm tags
                        foreach (Models.MachineTagValues item in LogMachineHandler.Instance.dataLogging._MemoryMachines)
                        {
                            // Every in-memory entry with the same Type, Model and Serial gets the
                            // timestamp, not just the object passed in.
                            if (machineTagValue.MachineDetails.Type.Equals(item.MachineDetails.Type) && machineTagValue.MachineDetails.Model.Equals(item.MachineDetails.Model) && machineTagValue.MachineDetails.Serial.Equals(item.MachineDetails.Serial))
                            {
                                item.AlarmLogLastRetrieved = DateTime.Now;
                            }
                        }

                        log.Info("Done writing csv file for machine (Alarm Tags) : " + machineTagValue.MachineDetails.Type + "_" + machineTagValue.MachineDetails.Model + "_" + machineTagValue.MachineDetails.Serial);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed run does not stop later Quartz
                // firings of this job.
                log.Error("Error while retrieving alarm data : " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
        }

        /// <summary>
        /// Get the tags from the server
        /// </summary>
        /// <param name="alarmDetails">
        ///     alarm tag definitions
        /// </param>
        /// <param name="machine">
        ///     data from WCF
        /// </param>
        /// <returns>
        ///     result for client TagVariable List
        /// </returns>
        public Dictionary<string, List<TagVariable>> PrepareOutput(List<TagDetails> alarmDetails, Machine machine)
        {
            Task<List<TagVariable>> alarmTask;

            Dictionary<string, List<TagVariable>> alarmMachine = new Dictionary<string, List<TagVariable>>();

            alarmTask = Task.Factory.StartNew<List<TagVariable>>(() =>
            {
                // Retrieval uses the shared LogMachineHandler client, not the machine's own client
                // that the probe above checked.
                return Tags.TagRetriever.RetrieveAlarmDetailedIntervalledTags(LogMachineHandler.Instance.client, machine, alarmDetails);
            });

            List<TagVariable> AlarmData;

            // The wait is capped at 180 seconds. On timeout the thrown exception reaches
            // GetAlarmData's catch, and the task is left running.
            if (alarmTask.Wait(TimeSpan.FromSeconds(180)))
            {
                AlarmData = alarmTask.Result;
            } 
            else
            {
                throw new Exception("Failed to retrieve ALARM tags in specified time");
            }

            // A null result produces an empty dictionary, which is still returned and written.
            if (AlarmData != null)
            {
                foreach (TagVariable alarm in AlarmData)
                {
                    var alarmlocalTime = alarm.TagLocalTime;
                    // The invariant "yyyy-MM-dd HH:mm:ss.fff" key groups alarms that are equal to
                    // the millisecond, so two alarms 1 ms apart land under separate keys. The key
                    // text does not depend on the host's culture.
                    if (alarmMachine.ContainsKey(alarmlocalTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)))
                    {
                        alarmMachine[alarmlocalTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)].Add(alarm);
                    }
                    else
                    {
                        
                        alarmMachine.Add(alarmlocalTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), new List<TagVariable>() { alarm });
                    }
                }
            }

            return alarmMachine;
        }

        /// <summary>
        /// Get printed severity and state as a string
        /// </summary>
        /// <param name="value"></param>
        /// <returns>"severity bits,state bit"</returns>
        public string GetSeverityAndState(int value)
        {
            // Get_Bits is asked for the low 16 bits of value, but only bits 5 to 7 are read.
            int bits = 16;
            int[] a = Get_Bits(value, bits);
            // Severity is bit 7 followed by bit 6, and state is bit 5. For example, 224 (bits 7, 6
            // and 5 set) gives "11,1", and 64 (bit 6 only) gives "01,0".
            string severity = a[7].ToString() + a[6].ToString();
            string state = a[5].ToString();

            return severity + "," + state;
        }

        public string GetEventName(string tagVariableName)
        {
            // The named group is empty, so each match is simply a run of word characters starting
            // at a word boundary. The first run is returned, so "Alarm_3.Value" gives "Alarm_3".
            // An input with no word characters has no match, and the [0] index throws
            // ArgumentOutOfRangeException.
            Regex re = new Regex(@"\b(?<word>)\w+", RegexOptions.Compiled | RegexOptions.IgnoreCase);

            return re.Matches(tagVariableName)[0].ToString();
        }

        static int[] Get_Bits(int n, int bitswanted)
        {
            // The array is four times bitswanted long, but only the first bitswanted slots are
            // filled; the rest stay 0. With 16 bits, any index from 16 to 63 reads 0.
            int[] bits = new int[bitswanted * 4];
            for (int c = 0; c < bitswanted; c++)
            {
                int k = 1 << c;
                // Masks bit c and shifts it down, so each slot holds 0 or 1. For example, n = 224
                // and c = 5 gives (224 & 32) >> 5 = 1.
                int tmp = (n & k) >> c;

                bits[c] = tmp;
            }
            return bits;
        }
    }
}
