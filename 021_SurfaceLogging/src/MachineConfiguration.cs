using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;
using Joy.TagDefinition.Client.data;
using Quartz.Impl;
using Quartz;
using SurfaceLogging.Quartz.TimeClasses;
using System.Text.RegularExpressions;
using SurfaceLogging.Models;
using SurfaceLogging.CSV;

namespace SurfaceLogging
{
    /// <summary>
    /// Schedules and runs the nightly export of one machine's configuration and tag definitions.
    /// Each instance keeps the scheduler it started, so StopSchedule only works after Scheduler has
    /// run on the same instance.
    /// </summary>
    public class MachineConfiguration
    {
        /// <summary>
        /// Null until Scheduler runs. Calling StopSchedule before that fails, and its catch logs
        /// the failure.
        /// </summary>
        IScheduler sched { get; set; }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public MachineConfiguration()
        {
         
        }

        /// <summary>
        /// Initialize scheduler, update job and trigger for the machine configuration schedule for the given machine instance
        /// </summary>
        /// <param name="machine"></param>
        public void Scheduler(Machine machine)
        {
            // construct a scheduler factory
            ISchedulerFactory schedFact = new StdSchedulerFactory();

            // get a scheduler
            sched = schedFact.GetScheduler().GetAwaiter().GetResult();

            //start scheduler
            sched.Start().GetAwaiter().GetResult();

            //initialize hashmap to store the machine object to be used in the job
            Dictionary<string, Machine> data = new Dictionary<string, Machine>();
            // The job data map carries the machine under the key "machine". A job that reads it
            // must use the same key.
            data.Add("machine", machine);

            //initialize data map to the builder
            JobDataMap descData = new JobDataMap(data);

            // construct job info
            IJobDetail job = JobBuilder.Create<MachineConfigurationScheduler>()
                .WithIdentity("machineConfigJob" + machine.Serial, "machineConfigGroup" + machine.Serial).UsingJobData(descData).Build();

            // fire this job every day at 23:59
            ITrigger trigger = TriggerBuilder.Create()
             .WithIdentity("machineConfigTrigger" + machine.Serial, "machineConfigGroup" + machine.Serial)
             .WithCronSchedule("0 59 23 * * ?")
             .Build();

            // Job and trigger names include the serial, so two machines never collide. Scheduling
            // the same serial twice in one scheduler throws here. That is only logged, and the
            // scheduler keeps running without a new job.
            try
            {
                //schedule job given trigger
                sched.ScheduleJob(job, trigger).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // Failure is logged only; the caller cannot tell that no job was scheduled.
                log.Error("Unable to create machine schedule : " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }

        }

        /// <summary>
        /// Kills scheduler on dispose
        /// </summary>
        public void StopSchedule()
        {
            // Pausing first stops further firings while Clear removes jobs and triggers. PauseAll
            // and Clear act on every job in this scheduler, not only this machine's. Shutdown does
            // not wait for a running export. A shut-down scheduler cannot be restarted, so the
            // next Scheduler call gets a new one from the factory.
            try
            {
                sched.PauseAll().GetAwaiter().GetResult();
                sched.Clear().GetAwaiter().GetResult();
                sched.Shutdown(waitForJobsToComplete: false).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                // Reached when Scheduler never ran (sched is null) or the scheduler is already
                // shut down.
                log.Error("Error occurred while stopping schedule, (could happen if schedule is already shutdown)");
            }
        }

        /// <summary>
        /// Gets the machine configuration string data and tag definitions data from the datalogging server and calls the methods to parse and begin the CSV writing and uploading
        /// </summary>
        /// <param name="machine"></param>
        public void GetMachineConfig(Machine machine)
        {
            // The shared client is null until logging has begun. While it is null, or while the
            // server reports down, the export does nothing and logs nothing.
            var client = LogMachineHandler.Instance.client;

            if (client != null)
            {
                if (client.ServerUp())
                {
                    // The configuration is fetched by MachineId, while the tag definitions are
                    // fetched by type, model and serial.
                    string configString = client.GetConfig(machine.MachineId); ;
                    List<TagDetails> tagDefinitions = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);

                    // Parsing needs a non-null string; Regex.Matches throws on null.
                    MachineConfigurationModel machineConfiguration = ParseMachineConfiguration(configString);

                    CsvWriting.WriteMachineConfiguration(machine, machineConfiguration, tagDefinitions);                  
                }
            }
            
        }


        /// <summary>
        /// Parse responses from datalogging server, parses and retrieves limited set of parameters if the message contains parameter string
        /// </summary>
        /// <param name="paramDetail"></param>
        /// <returns>Returns the parsed parameter name, or an empty string if it is not a parameter</returns>
        public string GetParameterName(TagDetails paramDetail)
        {
            string firstWordToken = string.Empty;

            // Matches a word plus the one character after it. The loop joins every match except
            // the last, so the trailing word is dropped. "Parameter Pump Speed" gives "Parameter
            // Pump " with its trailing space, and that is returned. A one-word name such as
            // "Parameter", or a name with no word characters, joins nothing and returns empty.
            Regex wordPattern = new Regex(@"\b(?<word>\w+).", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            MatchCollection matches = wordPattern.Matches(paramDetail.TagName);
            for (int i = 0; i < matches.Count - 1; i++)
            {
                firstWordToken = firstWordToken + matches[i].ToString();
            }

            // Case-insensitive, and "parameter" may appear anywhere in the joined text, not only
            // as the first word.
            if (firstWordToken.ToLower().Contains("parameter"))
            {
                return firstWordToken;
            }
            else
            {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Parses entire raw string into key value pairs via regex, extracts portions relevant and assigns them to class properties of the machine configuration
        /// </summary>
        /// <param name="machineConfigurationString"></param>
        /// <returns>Returns machine configuration model with parsed key/value data</returns>
        public MachineConfigurationModel ParseMachineConfiguration(string machineConfigurationString)
        {
            // Each pair must end in "\n", so a last line without one is not matched. The key group
            // is lazy, so a line splits at its first "=": "A=b=c" gives key "A" and value "b=c".
            // \b skips whitespace before the key, but spaces around "=" stay: "W_SSID = x" gives
            // key "W_SSID " and value " x".
            Regex wordPattern = new Regex(@"\b(.+?)=(.+)\n", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            MatchCollection matches = wordPattern.Matches(machineConfigurationString);

            MachineConfigurationModel machineConfig = new MachineConfigurationModel();

            foreach (var match in matches)
            {
                GroupCollection t = ((Match)match).Groups;

                //key of the pair and its value stripped of tabs and line breaks
                string key = t[1].ToString();
                // With CRLF text the "\r" lands in group 2 ahead of "\n". Tabs and line breaks are
                // removed anywhere in the value; spaces are kept.
                string value = Regex.Replace(t[2].ToString(), @"\t|\n|\r", "");

                // Keys must match exactly and case-sensitively. Unknown keys are ignored and a
                // repeated key keeps its last value. A key that never appears leaves the property
                // at the model's default.
                switch (key)
                {
                    case "W_SSID": machineConfig.W_SSID = value; break;
                    case "W_Security_Type": machineConfig.W_Security_Type = value; break;
                    case "W_Encryption_Type": machineConfig.W_Encryption_Type = value; break;
                    case "W_EAP_Timeout": machineConfig.W_EAP_Timeout = value; break;
                    case "W_EAP_ServerIP": machineConfig.W_EAP_ServerIP = value; break;
                    case "W_EAP_Port": machineConfig.W_EAP_Port = value; break;
                    case "W_Encryption_Key": machineConfig.W_Encryption_Key = value; break;
                    case "W_Key": machineConfig.W_Key = value; break;
                    case "W_IP_Address": machineConfig.W_IP_Address = value; break;
                    case "W_Subnet_mask": machineConfig.W_Subnet_mask = value; break;
                    case "W_Gateway": machineConfig.W_Gateway = value; break;
                    case "W_Min_Speed": machineConfig.W_Min_Speed = value; break;
                    case "E_IP_Address": machineConfig.E_IP_Address = value; break;
                    case "E_Subnet_mask": machineConfig.E_Subnet_mask = value; break;
                    case "E_Gateway": machineConfig.E_Gateway = value; break;
                    case "E_Link_Speed": machineConfig.E_Link_Speed = value; break;
                    case "E_Link_Duplex": machineConfig.E_Link_Duplex = value; break;
                    case "CAN1_Speed": machineConfig.CAN1_Speed = value; break;
                    case "CAN2_Speed": machineConfig.CAN2_Speed = value; break;
                    case "Allow_Network_Adjust": machineConfig.Allow_Network_Adjust = value; break;
                    case "TimeZone": machineConfig.TimeZone = value; break;
                    case "TimeZone_id": machineConfig.TimeZone_id = value; break;
                    case "M_Type": machineConfig.M_Type = value; break;
                    case "M_Serial": machineConfig.M_Serial = value; break;
                    case "M_Model": machineConfig.M_Model = value; break;
                    case "FTP_IP": machineConfig.FTP_IP = value; break;
                    case "NTP_IP": machineConfig.NTP_IP = value; break;
                    case "E_DNS": machineConfig.E_DNS = value; break;
                    case "W_DNS": machineConfig.W_DNS = value; break;
                    case "FTP_User": machineConfig.FTP_User = value; break;
                    case "FTP_Pass": machineConfig.FTP_Pass = value; break;
                    case "FTP_Mode": machineConfig.FTP_Mode = value; break;
                    case "FTP_DNS": machineConfig.FTP_DNS = value; break;
                    case "FTPPort": machineConfig.FTPPort = value; break;
                    case "NTP_DNS": machineConfig.NTP_DNS = value; break;
                    case "ServerIP": machineConfig.ServerIP = value; break;
                    case "Parameter_Active": machineConfig.Parameter_Active = value; break;
                    case "Parameter_DL_CANID": machineConfig.Parameter_DL_CANID = value; break;
                    case "Parameter_Time_CANID": machineConfig.Parameter_Time_CANID = value; break;
                    case "Parameter_Time_ID": machineConfig.Parameter_Time_ID = value; break;
                    case "Parameter_Date_ID": machineConfig.Parameter_Date_ID = value; break;
                    case "Parameter_TZ_ID": machineConfig.Parameter_TZ_ID = value; break;
                    case "Parameter_SN_Active": machineConfig.Parameter_SN_Active = value; break;
                    case "Parameter_SN_CANID": machineConfig.Parameter_SN_CANID = value; break;
                    case "Parameter_SN_ID": machineConfig.Parameter_SN_ID = value; break;
                    case "DL_Status_Active": machineConfig.DL_Status_Active = value; break;
                    case "DL_Status_CANID": machineConfig.DL_Status_CANID = value; break;
                    case "DL_PN_Active": machineConfig.DL_PN_Active = value; break;
                    case "DL_PN_CANID": machineConfig.DL_PN_CANID = value; break;
                    case "RTC_Local_RX_Active": machineConfig.RTC_Local_RX_Active = value; break;
                    case "RTC_Local_RX_Port": machineConfig.RTC_Local_RX_Port = value; break;
                    case "RTC_Local_RX_CANID": machineConfig.RTC_Local_RX_CANID = value; break;
                    case "RTC_Local_TX_Active": machineConfig.RTC_Local_TX_Active = value; break;
                    case "RTC_Local_TX_Port": machineConfig.RTC_Local_TX_Port = value; break;
                    case "RTC_Local_TX_CANID": machineConfig.RTC_Local_TX_CANID = value; break;
                    case "RTC_UTC_RX_Active": machineConfig.RTC_UTC_RX_Active = value; break;
                    case "RTC_UTC_RX_Port": machineConfig.RTC_UTC_RX_Port = value; break;
                    case "RTC_UTC_RX_CANID": machineConfig.RTC_UTC_RX_CANID = value; break;
                    case "RTC_UTC_TX_Active": machineConfig.RTC_UTC_TX_Active = value; break;
                    case "RTC_UTC_TX_Port": machineConfig.RTC_UTC_TX_Port = value; break;
                    case "RTC_UTC_TX_CANID": machineConfig.RTC_UTC_TX_CANID = value; break;
                    case "LMPort": machineConfig.LMPort = value; break;
                    case "DL_Accelerometer_Bus": machineConfig.DL_Accelerometer_Bus = value; break;
                    case "DL_Accelerometer_CAN_ID": machineConfig.DL_Accelerometer_CAN_ID = value; break;
                    case "DL_Temperature_Bus": machineConfig.DL_Temperature_Bus = value; break;
                    case "DL_Temperature_CAN_ID": machineConfig.DL_Temperature_CAN_ID = value; break;
                    case "DL_Min_Streamrate": machineConfig.DL_Min_Streamrate = value; break;
                    case "DL_Min_Lograte": machineConfig.DL_Min_Lograte = value; break;
                    case "Wifi_Transmit": machineConfig.Wifi_Transmit = value; break;
                    case "Wifi_Transmit_Enabled": machineConfig.Wifi_Transmit_Enabled = value; break;
                    case "Wifi_Sample": machineConfig.Wifi_Sample = value; break;
                    case "Wifi_Sample_Enabled": machineConfig.Wifi_Sample_Enabled = value; break;
                    case "Wifi_Scanning_Enabled": machineConfig.Wifi_Scanning_Enabled = value; break;
                    case "Test_Diagnostics_Enabled": machineConfig.Test_Diagnostics_Enabled = value; break;
                }
            }
            // Input with no matching lines returns an unfilled model, not null.
            return machineConfig;
        }
    }
}
