/*
 * Quartz job that, for the machine named in its job data, asks that machine's datalogger client
 * for tag definitions and a raw key=value configuration text. It parses the text into a
 * MachineConfigurationModel and hands both to CsvWriting.WriteMachineConfiguration. Execute finds
 * the in-memory MachineTagValues entry matching the job's machine and runs GetMachineConfiguration
 * while holding that entry's MachineLock, the same lock the tag and parameter jobs take, so their
 * work on one machine does not overlap. GetMachineConfiguration first probes the server with a
 * 30-second limit; on timeout it may flip the handler's shared ServerUp flag, record ServerOffline
 * and start a reconnect thread instead of fetching. ParseMachineConfiguration turns a string into
 * a model using only its own locals.
 */
using Joy.TagDefinition.Client.data;
using log4net;
using Quartz;
using SurfaceLogging.CSV;
using SurfaceLogging.Models;
using SurfaceLogging.Tags;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using WCF;

namespace SurfaceLogging.Quartz.TimeClasses
{
    /// <summary>
    /// Holds no instance fields; everything a run needs comes from the job data map and the
    /// LogMachineHandler singleton, so nothing in this class carries over from one execution to the
    /// next.
    /// </summary>
    public class MachineConfigurationScheduler : IJob
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region IJob Members

        /// <summary>
        /// Runs synchronously and returns an already completed task, so Quartz sees the job as
        /// finished only after the configuration has been fetched and written or the attempt has
        /// failed.
        /// </summary>
        public virtual System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            // The job data map must hold a Machine under the key "machine"; its Type, Model and
            // Serial select the in-memory entry below.
            Machine machine = (Machine)context.JobDetail.JobDataMap.Get("machine");

            MachineTagValues machineTag = null;

            // Scans every in-memory machine without stopping at the first hit, so if several
            // entries share the same Type, Model and Serial the last one in the list is used.
            foreach (MachineTagValues model in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                // String Equals here is ordinal and case-sensitive: a job for serial "ab12" does
                // not match an entry whose serial is "AB12".
                if (machine.Type.Equals(model.MachineDetails.Type) && machine.Model.Equals(model.MachineDetails.Model) && machine.Serial.Equals(model.MachineDetails.Serial))
                {
                    machineTag = model;
                }
            }
            // Logged before the null check and before the lock is taken, so this line appears even
            // when no entry matched or while another job still holds the lock.
            log.Debug("Running machine configuration timed job on machine, " + machine.Type + ", " + machine.Model + ", " + machine.Serial + " (before lock)");
            // When no entry matched, the run does nothing further and still completes normally.
            if (machineTag != null)
            {
                // Waits without a time limit for any other block locked on the same entry's
                // MachineLock; the tag job can hold it for up to 30 plus 180 seconds of waiting,
                // which delays this run by as much.
                lock (machineTag.MachineLock)
                {
                    GetMachineConfiguration(machineTag);
                }
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Takes no lock itself; Execute calls it while holding the entry's MachineLock. Every
        /// failure inside the try is logged and swallowed, so no exception leaves this method.
        /// </summary>
        public void GetMachineConfiguration(MachineTagValues machineTagValue)
        {
            LogMachineHandler lmh = LogMachineHandler.Instance;
            try
            {
                DataloggerClient client = machineTagValue.Client;

                // The probe runs on a pool thread so its duration can be capped; Wait with a
                // timeout does not cancel it, so after a timeout the ServerUp call may still be
                // running in the background.
                Task<bool> taskFromResult = Task.Factory.StartNew<bool>(() => client.ServerUp());
                // Example: a probe answering in 2 seconds passes; one still blocked at 30 seconds
                // takes the else branch and the run ends without fetching anything.
                if (taskFromResult.Wait(TimeSpan.FromSeconds(30.0)))
                {
                    // Reading Result rethrows a faulted probe's exception wrapped in an
                    // AggregateException, which the catch logs; whether the fetch goes ahead is
                    // decided by the direct ServerUp call further down.
                    bool result = taskFromResult.Result;
                }
                else
                {
                    // Only a run that finds the shared flag still true marks the server down and
                    // starts a retry; while the flag is false, later timeouts just return.
                    if (LogMachineHandler.Instance.ServerUp)
                    {
                        LogMachineHandler.Instance.ServerUp = false;
                        // ServerOffline records the local time at which this run noticed the
                        // outage.
                        LogMachineHandler.Instance.ServerOffline = DateTime.Now;
                        log.Error("Server not up, GetTagData(), TagScheduler");
                        // RetryConnection runs on a new dedicated thread, so this run does not
                        // wait for the reconnection and releases the machine lock at the return
                        // below.
                        Connection connection = new Connection();
                        Thread thread = new Thread(delegate ()
                        {
                            connection.RetryConnection();
                        });
                        thread.Start();
                    }
                    // A timed-out probe ends this run with nothing written, whether or not a retry
                    // was started.
                    return;
                }

                // Calls the server again directly, without a time limit; when it answers false the
                // method ends without writing and without touching the shared flag.
                if (client.ServerUp())
                {
                    log.Debug("DataloggerClient server online.");

                    // Tag definitions are looked up by Type, Model and Serial, while the
                    // configuration text below is looked up by MachineId; both come from the same
                    // MachineDetails.
                    List<TagDetails> tagDefinitions = client.GetTagDefinitions(machineTagValue.MachineDetails.Type, machineTagValue.MachineDetails.Model, machineTagValue.MachineDetails.Serial);
                    string conf = client.GetConfig(machineTagValue.MachineDetails.MachineId);
                    // A null configuration string makes Regex.Matches throw ArgumentNullException
                    // inside the parser, which the catch below logs; an empty string yields a
                    // model with nothing set.
                    MachineConfigurationModel machineConfiguration = ParseMachineConfiguration(conf);

                    // Writing happens only after both remote calls and the parse succeed; an
                    // exception in any of them skips the write for this run.
                    CsvWriting.WriteMachineConfiguration(machineTagValue.MachineDetails, machineConfiguration, tagDefinitions);

                    log.Debug("Done Writing Machine Configuration for machine : "+machineTagValue.MachineDetails.Serial);
                    
                }
            }
            catch (Exception e)
            {
                // Logs and swallows every exception from the probe, the remote calls, the parse
                // and the CSV write, so none of them reaches Quartz.
                log.Error("Error occurred while getting machine configuration. " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
            }
            return;
        }

        /// <summary>
        /// Turns key=value text into a model by matching each line and copying the cleaned value of
        /// each recognized key into the property of the same name. 74 keys are recognized, tested
        /// one by one in the if/else chain; lines with any other key are ignored.
        /// </summary>
        public MachineConfigurationModel ParseMachineConfiguration(string machineConfigurationString)
        {
            // The key group is lazy and . does not match \n, so a match stays inside one line and
            // the key ends at the line's first '='. For "W_SSID=ab=c\r\n" the key is "W_SSID" and
            // the value "ab=c". Only lines ending in \n match, so a final line
            // without one is dropped. "Key=\n" is skipped, but with CRLF endings "Key=\r\n"
            // matches and sets an empty string. \b lets a match start at the first word character,
            // so "#W_SSID=x\n" still sets W_SSID. Key matching is done by the exact,
            // case-sensitive Equals below, whatever the regex options.
            Regex r = new Regex(@"\b(.+?)=(.+)\n", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            MatchCollection mc;

            // Each local below receives one cleaned value and is copied straight into the model in
            // the same branch; none is read anywhere else, so the model alone carries the result.
            string W_SSID;
            string W_Security_Type;
            string W_Encryption_Type;
            string W_EAP_Timeout;
            string W_EAP_ServerIP;
            string W_EAP_Port;
            string W_Encryption_Key;
            string W_Key;
            string W_IP_Address;
            string W_Subnet_mask;
            string W_Gateway;
            string W_Min_Speed;
            string E_IP_Address;
            string E_Subnet_mask;
            string E_Gateway;
            string E_Link_Speed;
            string E_Link_Duplex;
            string CAN1_Speed;
            string CAN2_Speed;
            string Allow_Network_Adjust;
            // Inside this method the name TimeZone refers to this local string, which hides the
            // System.TimeZone type brought in by the using System directive.
            string TimeZone;
            string TimeZone_id;
            string M_Type;
            string M_Serial;
            string M_Model;
            string FTP_IP;
            string NTP_IP;
            string E_DNS;
            string W_DNS;
            string FTP_User;
            string FTP_Pass;
            string FTP_Mode;
            string FTP_DNS;
            string FTPPort;
            string NTP_DNS;
            string ServerIP;
            string Parameter_Active;
            string Parameter_DL_CANID;
            string Parameter_Time_CANID;
            string Parameter_Time_ID;
            string Parameter_Date_ID;
            string Parameter_TZ_ID;
            string Parameter_SN_Active;
            string Parameter_SN_CANID;
            string Parameter_SN_ID;
            string DL_Status_Active;
            string DL_Status_CANID;
            string DL_PN_Active;
            string DL_PN_CANID;
            string RTC_Local_RX_Active;
            string RTC_Local_RX_Port;
            string RTC_Local_RX_CANID;
            string RTC_Local_TX_Active;
            string RTC_Local_TX_Port;
            string RTC_Local_TX_CANID;
            string RTC_UTC_RX_Active;
            string RTC_UTC_RX_Port;
            string RTC_UTC_RX_CANID;
            string RTC_UTC_TX_Active;
            string RTC_UTC_TX_Port;
            string RTC_UTC_TX_CANID;
            string LMPort;
            string DL_Accelerometer_Bus;
            string DL_Accelerometer_CAN_ID;
            string DL_Temperature_Bus;
            string DL_Temperature_CAN_ID;
            string DL_Min_Streamrate;
            string DL_Min_Lograte;
            string Wifi_Transmit;
            string Wifi_Transmit_Enabled;
            string Wifi_Sample;
            string Wifi_Sample_Enabled;
            string Wifi_Scanning_Enabled;
            string Test_Diagnostics_Enabled;

            // Matches never overlap and each ends after a \n, so each line yields at most one
            // pair. Example: "CAN1_Speed=250\r\nnoise\nM_Type=X\n" gives two matches, keys
            // CAN1_Speed and M_Type; the line without '=' produces none.
            mc = r.Matches(machineConfigurationString);

            // Properties whose keys never appear keep whatever value a new
            // MachineConfigurationModel starts with, so a partial text gives a partially filled
            // model rather than an error.
            MachineConfigurationModel machineConfigurationModel = new MachineConfigurationModel();

            // Lines are applied in text order, so if a key appears twice the later line's value
            // overwrites the earlier one: "FTP_Mode=A\n" followed later by "FTP_Mode=B\n" leaves
            // FTP_Mode as "B".
            foreach (var i in mc)
            {
                // Group 1 is the key and group 2 the raw value; ToString on a Group returns its
                // captured text.
                GroupCollection g = ((System.Text.RegularExpressions.Match)i).Groups;

                // Keys are compared by ordinal, case-sensitive Equals against literal names that
                // are all distinct, so at most one branch runs per line and the order of the
                // branches does not change the result.
                if (g[1].ToString().Equals("W_SSID"))
                {
                    // Every tab, CR and LF anywhere in the value is deleted, not just at the ends;
                    // other characters, spaces included, are kept. Example: " ab\tc\r" becomes "
                    // abc".
                    W_SSID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_SSID = W_SSID;
                }
                else if (g[1].ToString().Equals("W_Security_Type"))
                {
                    // A space before '=' becomes part of the key: "W_Security_Type =x\n" yields
                    // key "W_Security_Type " with a trailing space, which matches no branch, so
                    // the property stays unset.
                    W_Security_Type = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_Security_Type = W_Security_Type;
                }
                else if (g[1].ToString().Equals("W_Encryption_Type"))
                {
                    W_Encryption_Type = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_Encryption_Type = W_Encryption_Type;
                }
                else if (g[1].ToString().Equals("W_EAP_Timeout"))
                {
                    W_EAP_Timeout = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_EAP_Timeout = W_EAP_Timeout;
                }
                else if (g[1].ToString().Equals("W_EAP_ServerIP"))
                {
                    W_EAP_ServerIP = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_EAP_ServerIP = W_EAP_ServerIP;
                }
                else if (g[1].ToString().Equals("W_EAP_Port"))
                {
                    W_EAP_Port = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_EAP_Port = W_EAP_Port;
                }
                else if (g[1].ToString().Equals("W_Encryption_Key"))
                {
                    W_Encryption_Key = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_Encryption_Key = W_Encryption_Key;
                }
                else if (g[1].ToString().Equals("W_Key"))
                {
                    W_Key = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_Key = W_Key;
                }
                else if (g[1].ToString().Equals("W_IP_Address"))
                {
                    W_IP_Address = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_IP_Address = W_IP_Address;
                }
                else if (g[1].ToString().Equals("W_Subnet_mask"))
                {
                    // The key must match exactly, so a line with "W_Subnet_Mask" (capital M) is
                    // not recognized and W_Subnet_mask stays unset.
                    W_Subnet_mask = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_Subnet_mask = W_Subnet_mask;
                }
                else if (g[1].ToString().Equals("W_Gateway"))
                {
                    W_Gateway = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_Gateway = W_Gateway;
                }
                else if (g[1].ToString().Equals("W_Min_Speed"))
                {
                    W_Min_Speed = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_Min_Speed = W_Min_Speed;
                }
                else if (g[1].ToString().Equals("E_IP_Address"))
                {
                    // Each E_ name is distinct from its W_ counterpart, so "E_Gateway" and
                    // "W_Gateway" lines fill separate properties.
                    E_IP_Address = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.E_IP_Address = E_IP_Address;
                }
                else if (g[1].ToString().Equals("E_Subnet_mask"))
                {
                    E_Subnet_mask = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.E_Subnet_mask = E_Subnet_mask;
                }
                else if (g[1].ToString().Equals("E_Gateway"))
                {
                    E_Gateway = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.E_Gateway = E_Gateway;
                }
                else if (g[1].ToString().Equals("E_Link_Speed"))
                {
                    E_Link_Speed = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.E_Link_Speed = E_Link_Speed;
                }
                else if (g[1].ToString().Equals("E_Link_Duplex"))
                {
                    E_Link_Duplex = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.E_Link_Duplex = E_Link_Duplex;
                }
                else if (g[1].ToString().Equals("CAN1_Speed"))
                {
                    // Values are stored as text with no parsing or range check: "CAN1_Speed=abc\n"
                    // stores "abc".
                    CAN1_Speed = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.CAN1_Speed = CAN1_Speed;
                }
                else if (g[1].ToString().Equals("CAN2_Speed"))
                {
                    CAN2_Speed = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.CAN2_Speed = CAN2_Speed;
                }
                else if (g[1].ToString().Equals("Allow_Network_Adjust"))
                {
                    Allow_Network_Adjust = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Allow_Network_Adjust = Allow_Network_Adjust;
                }
                else if (g[1].ToString().Equals("TimeZone"))
                {
                    // Because the key ends at the first '=', a "TimeZone_id=3\n" line has key
                    // "TimeZone_id" and lands only in the next branch, never in this one.
                    TimeZone = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.TimeZone = TimeZone;
                }
                else if (g[1].ToString().Equals("TimeZone_id"))
                {
                    TimeZone_id = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.TimeZone_id = TimeZone_id;
                }
                else if (g[1].ToString().Equals("M_Type"))
                {
                    // M_Type, M_Serial and M_Model are copied as given; the parser does not
                    // compare them with the MachineDetails used to fetch this text.
                    M_Type = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.M_Type = M_Type;
                }
                else if (g[1].ToString().Equals("M_Serial"))
                {
                    M_Serial = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.M_Serial = M_Serial;
                }
                else if (g[1].ToString().Equals("M_Model"))
                {
                    M_Model = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.M_Model = M_Model;
                }
                else if (g[1].ToString().Equals("FTP_IP"))
                {
                    FTP_IP = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.FTP_IP = FTP_IP;
                }
                else if (g[1].ToString().Equals("NTP_IP"))
                {
                    NTP_IP = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.NTP_IP = NTP_IP;
                }
                else if (g[1].ToString().Equals("E_DNS"))
                {
                    E_DNS = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.E_DNS = E_DNS;
                }
                else if (g[1].ToString().Equals("W_DNS"))
                {
                    W_DNS = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.W_DNS = W_DNS;
                }
                else if (g[1].ToString().Equals("FTP_User"))
                {
                    FTP_User = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.FTP_User = FTP_User;
                }
                else if (g[1].ToString().Equals("FTP_Pass"))
                {
                    FTP_Pass = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.FTP_Pass = FTP_Pass;
                }
                else if (g[1].ToString().Equals("FTP_Mode"))
                {
                    FTP_Mode = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.FTP_Mode = FTP_Mode;
                }
                else if (g[1].ToString().Equals("FTP_DNS"))
                {
                    FTP_DNS = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.FTP_DNS = FTP_DNS;
                }
                else if (g[1].ToString().Equals("FTPPort"))
                {
                    // This key has no underscore between FTP and Port, so a line spelled
                    // "FTP_Port" is ignored.
                    FTPPort = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.FTPPort = FTPPort;
                }
                else if (g[1].ToString().Equals("NTP_DNS"))
                {
                    NTP_DNS = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.NTP_DNS = NTP_DNS;
                }
                else if (g[1].ToString().Equals("ServerIP"))
                {
                    ServerIP = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.ServerIP = ServerIP;
                }
                else if (g[1].ToString().Equals("Parameter_Active"))
                {
                    // Nine keys share the Parameter_ prefix; each is matched as a whole name, so
                    // the shared prefix plays no part in matching.
                    Parameter_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_Active = Parameter_Active;
                }
                else if (g[1].ToString().Equals("Parameter_DL_CANID"))
                {
                    Parameter_DL_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_DL_CANID = Parameter_DL_CANID;
                }
                else if (g[1].ToString().Equals("Parameter_Time_CANID"))
                {
                    Parameter_Time_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_Time_CANID = Parameter_Time_CANID;
                }
                else if (g[1].ToString().Equals("Parameter_Time_ID"))
                {
                    Parameter_Time_ID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_Time_ID = Parameter_Time_ID;
                }
                else if (g[1].ToString().Equals("Parameter_Date_ID"))
                {
                    Parameter_Date_ID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_Date_ID = Parameter_Date_ID;
                }
                else if (g[1].ToString().Equals("Parameter_TZ_ID"))
                {
                    Parameter_TZ_ID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_TZ_ID = Parameter_TZ_ID;
                }
                else if (g[1].ToString().Equals("Parameter_SN_Active"))
                {
                    Parameter_SN_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_SN_Active = Parameter_SN_Active;
                }
                else if (g[1].ToString().Equals("Parameter_SN_CANID"))
                {
                    Parameter_SN_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_SN_CANID = Parameter_SN_CANID;
                }
                else if (g[1].ToString().Equals("Parameter_SN_ID"))
                {
                    Parameter_SN_ID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Parameter_SN_ID = Parameter_SN_ID;
                }
                else if (g[1].ToString().Equals("DL_Status_Active"))
                {
                    DL_Status_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Status_Active = DL_Status_Active;
                }
                else if (g[1].ToString().Equals("DL_Status_CANID"))
                {
                    DL_Status_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Status_CANID = DL_Status_CANID;
                }
                else if (g[1].ToString().Equals("DL_PN_Active"))
                {
                    DL_PN_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_PN_Active = DL_PN_Active;
                }
                else if (g[1].ToString().Equals("DL_PN_CANID"))
                {
                    DL_PN_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_PN_CANID = DL_PN_CANID;
                }
                else if (g[1].ToString().Equals("RTC_Local_RX_Active"))
                {
                    // Twelve RTC_ keys follow: an Active, a Port and a CANID key for each of
                    // Local_RX, Local_TX, UTC_RX and UTC_TX.
                    RTC_Local_RX_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_Local_RX_Active = RTC_Local_RX_Active;
                }
                else if (g[1].ToString().Equals("RTC_Local_RX_Port"))
                {
                    RTC_Local_RX_Port = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_Local_RX_Port = RTC_Local_RX_Port;
                }
                else if (g[1].ToString().Equals("RTC_Local_RX_CANID"))
                {
                    RTC_Local_RX_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_Local_RX_CANID = RTC_Local_RX_CANID;
                }
                else if (g[1].ToString().Equals("RTC_Local_TX_Active"))
                {
                    RTC_Local_TX_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_Local_TX_Active = RTC_Local_TX_Active;
                }
                else if (g[1].ToString().Equals("RTC_Local_TX_Port"))
                {
                    RTC_Local_TX_Port = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_Local_TX_Port = RTC_Local_TX_Port;
                }
                else if (g[1].ToString().Equals("RTC_Local_TX_CANID"))
                {
                    RTC_Local_TX_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_Local_TX_CANID = RTC_Local_TX_CANID;
                }
                else if (g[1].ToString().Equals("RTC_UTC_RX_Active"))
                {
                    RTC_UTC_RX_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_UTC_RX_Active = RTC_UTC_RX_Active;
                }
                else if (g[1].ToString().Equals("RTC_UTC_RX_Port"))
                {
                    RTC_UTC_RX_Port = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_UTC_RX_Port = RTC_UTC_RX_Port;
                }
                else if (g[1].ToString().Equals("RTC_UTC_RX_CANID"))
                {
                    RTC_UTC_RX_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_UTC_RX_CANID = RTC_UTC_RX_CANID;
                }
                else if (g[1].ToString().Equals("RTC_UTC_TX_Active"))
                {
                    RTC_UTC_TX_Active = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_UTC_TX_Active = RTC_UTC_TX_Active;
                }
                else if (g[1].ToString().Equals("RTC_UTC_TX_Port"))
                {
                    RTC_UTC_TX_Port = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_UTC_TX_Port = RTC_UTC_TX_Port;
                }
                else if (g[1].ToString().Equals("RTC_UTC_TX_CANID"))
                {
                    RTC_UTC_TX_CANID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.RTC_UTC_TX_CANID = RTC_UTC_TX_CANID;
                }
                else if (g[1].ToString().Equals("LMPort"))
                {
                    LMPort = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.LMPort = LMPort;
                }
                else if (g[1].ToString().Equals("DL_Accelerometer_Bus"))
                {
                    DL_Accelerometer_Bus = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Accelerometer_Bus = DL_Accelerometer_Bus;
                }
                else if (g[1].ToString().Equals("DL_Accelerometer_CAN_ID"))
                {
                    DL_Accelerometer_CAN_ID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Accelerometer_CAN_ID = DL_Accelerometer_CAN_ID;
                }
                else if (g[1].ToString().Equals("DL_Temperature_Bus"))
                {
                    DL_Temperature_Bus = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Temperature_Bus = DL_Temperature_Bus;
                }
                else if (g[1].ToString().Equals("DL_Temperature_CAN_ID"))
                {
                    DL_Temperature_CAN_ID = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Temperature_CAN_ID = DL_Temperature_CAN_ID;
                }
                else if (g[1].ToString().Equals("DL_Min_Streamrate"))
                {
                    DL_Min_Streamrate = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Min_Streamrate = DL_Min_Streamrate;
                }
                else if (g[1].ToString().Equals("DL_Min_Lograte"))
                {
                    DL_Min_Lograte = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.DL_Min_Lograte = DL_Min_Lograte;
                }
                else if (g[1].ToString().Equals("Wifi_Transmit"))
                {
                    // Wifi_Transmit is tested before Wifi_Transmit_Enabled, but exact comparison
                    // keeps a "Wifi_Transmit_Enabled=1" line out of this branch.
                    Wifi_Transmit = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Wifi_Transmit = Wifi_Transmit;
                }
                else if (g[1].ToString().Equals("Wifi_Transmit_Enabled"))
                {
                    Wifi_Transmit_Enabled = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Wifi_Transmit_Enabled = Wifi_Transmit_Enabled;
                }
                else if (g[1].ToString().Equals("Wifi_Sample"))
                {
                    Wifi_Sample = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Wifi_Sample = Wifi_Sample;
                }
                else if (g[1].ToString().Equals("Wifi_Sample_Enabled"))
                {
                    Wifi_Sample_Enabled = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Wifi_Sample_Enabled = Wifi_Sample_Enabled;
                }
                else if (g[1].ToString().Equals("Wifi_Scanning_Enabled"))
                {
                    Wifi_Scanning_Enabled = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Wifi_Scanning_Enabled = Wifi_Scanning_Enabled;
                }
                else if (g[1].ToString().Equals("Test_Diagnostics_Enabled"))
                {
                    // Last name in the chain; a key equal to none of the names falls through every
                    // branch and changes nothing.
                    Test_Diagnostics_Enabled = Regex.Replace(g[2].ToString(), @"\t|\n|\r", "");
                    machineConfigurationModel.Test_Diagnostics_Enabled = Test_Diagnostics_Enabled;
                }
            }

            // Always a new model, never null; an empty or key-free text returns one with no
            // property set by this method.
            return machineConfigurationModel;

        }

        #endregion
    }

}
