/*
 * Reads a machine's tag definitions from the datalogger client and runs a repeating
 * ClientScheduler job per machine. LogClientData writes a debug line for each tag that is not
 * internal-only and logs any failure instead of throwing. Scheduler and StopSchedule follow the
 * same Quartz pattern as the alarm logger: keys are built from the serial, and the job is timed by
 * DataLogInterval.
 */
using System;
using System.Collections.Generic;
using WCF;
using Joy.TagDefinition.Client.data;
using Joy.TagDefinition;
using Quartz;
using System.Reflection;
using Quartz.Impl;
using SurfaceLogging.Quartz.TimeClasses;
using log4net;

namespace SurfaceLogging
{
    public class Client
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private IScheduler sched { get; set; }

        public Client()
        {
        }

        public void LogClientData(DataloggerClient client, Machine machine)
        {
            try
            {
                // Any exception from the definition lookup or from the loop lands in the catch
                // below, so the caller never sees it.
                List<TagDetails> tags = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);

                foreach (TagDetails internalTag in tags)
                {
                    if(!internalTag.InternalOnly)
                    {
                        log.Debug("Tag accessible by clients");
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Error occurred during client logging :" + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
            }
        }

        public void Scheduler(Machine machine)
        {
            ISchedulerFactory schedFact = new StdSchedulerFactory();

            sched = schedFact.GetScheduler().GetAwaiter().GetResult();
            sched.Start().GetAwaiter().GetResult();

            JobDataMap parameters = new JobDataMap(new Dictionary<string, Machine>(1) { { "machine", machine } });
            // Keys are "clientJob" and "clientGroup" plus the serial; a second schedule for the
            // same serial on the same scheduler fails in ScheduleJob and is only logged.
            IJobDetail job = JobBuilder.Create<ClientScheduler>().WithIdentity("clientJob" + machine.Serial, "clientGroup" + machine.Serial).UsingJobData(parameters).Build();
            // Uses DataLogInterval, the same interval as the tag data job; the string is converted
            // before the try, so a non-numeric value throws to the caller.
            ITrigger trigger = TriggerBuilder.Create().WithIdentity("clientTrigger" + machine.Serial, "clientGroup" + machine.Serial)

                .WithSimpleSchedule(x => x.WithIntervalInMinutes(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval)).RepeatForever()).Build();
                

            try
            {
                sched.ScheduleJob(job, trigger).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                log.Error("Unable to create schedule : " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
            }
        }

        public void StopSchedule()
        {
            try
            {
                // Any failure here, such as sched still being null because Scheduler never ran, is
                // logged and swallowed.
                sched.PauseAll().GetAwaiter().GetResult();
                sched.Clear().GetAwaiter().GetResult();
                sched.Shutdown(false).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                log.Error("Error occurred while stopping schedule, (could happen if schedule is already shutdown)");
            }
        }
    }
}
