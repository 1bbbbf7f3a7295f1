/*
 * Runs one repeating AlarmScheduler job per machine on a Quartz scheduler. Scheduler starts the
 * scheduler, hands the Machine to the job under the key "machine" and fires it every
 * AlarmLogInterval minutes. StopSchedule pauses, empties and shuts that scheduler down.
 */
using log4net;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Generic;
using Joy.TagDefinition.Client.data;
using System.Reflection;
using SurfaceLogging.Quartz.TimeClasses;
using WCF;

namespace SurfaceLogging
{
    public class Alarm
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IScheduler sched { get; set; }

        public Alarm()
        {
        }

        public void Scheduler(Machine machine)
        {
            ISchedulerFactory schedFact = new StdSchedulerFactory();

            sched = schedFact.GetScheduler().GetAwaiter().GetResult();
            sched.Start().GetAwaiter().GetResult();

            JobDataMap parameters = new JobDataMap(new Dictionary<string, Machine>(1) { { "machine", machine } });
            // Job and trigger keys carry the serial, so each machine gets its own job; scheduling
            // the same serial again on the same scheduler makes ScheduleJob fail, and the catch
            // below only logs that.
            IJobDetail job = JobBuilder.Create<AlarmScheduler>().WithIdentity("alarmJob" + machine.Serial, "alarmGroup" + machine.Serial).UsingJobData(parameters).Build();
            // AlarmLogInterval is a string converted here, before the try, so a non-numeric value
            // throws to the caller instead of being logged.
            ITrigger trigger = TriggerBuilder.Create().WithIdentity("alarmTrigger" + machine.Serial, "alarmGroup" + machine.Serial)
                .WithSimpleSchedule(x => x.WithIntervalInMinutes(Convert.ToInt32(LogMachineHandler.Instance._Config.AlarmLogInterval)).RepeatForever()).Build();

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
                // Any failure, including a null sched when Scheduler never ran, is logged and
                // swallowed; Shutdown(false) does not wait for running jobs to finish.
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
