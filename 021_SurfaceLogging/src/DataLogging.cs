using SurfaceLogging.Quartz.TimeClasses;
using SurfaceLogging.Models;
using SurfaceLogging.Tags;
using SurfaceLogging.Writers;
using Joy.TagDefinition;
using Quartz.Impl;
using System;
using System.Collections.Generic;
using System.Reflection;
using Quartz;
using Joy.TagDefinition.Client.data;
using Joy.TagDefinition.Client.data.Event;
using WCF;
using log4net;

namespace SurfaceLogging
{
    /// <summary>
    /// Holds the data-log schedule and the in-memory machine entries that reconnect and backfill
    /// work from.
    /// </summary>
    public class DataLogging
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IScheduler sched { get; set; }
        /// <summary>
        /// Read by RetryConnection to close and reconnect each entry's client. CompleteBackfill and
        /// RecordLogTime also read it and match entries on type, model and serial.
        /// </summary>
        public List<MachineTagValues> _MemoryMachines = new List<MachineTagValues>();

        public DataLogging()
        {
        }

        public void Scheduler(Machine machine)
        {
            ISchedulerFactory schedFact = new StdSchedulerFactory();


            // This is the same shared default scheduler the other schedule classes use.
            sched = schedFact.GetScheduler();
            sched.Start();

            JobDataMap parameters = new JobDataMap(new Dictionary<string, Machine>(1) { { "machine", machine } });
            IJobDetail job = JobBuilder.Create<TagScheduler>().WithIdentity("dataLoggingJob" + machine.Serial, "dataLoggingGroup" + machine.Serial).UsingJobData(parameters).Build();
            ITrigger trigger = TriggerBuilder.Create().WithIdentity("dataLoggingTrigger" + machine.Serial, "dataLoggingGroup" + machine.Serial)

                .WithSimpleSchedule(x => x.WithIntervalInMinutes(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval)).RepeatForever()).Build();

            try
            {
                sched.ScheduleJob(job, trigger);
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
                // Clear empties the shared scheduler, jobs of the other classes included. A null
                // sched is logged by the catch.
                sched.PauseAll();
                sched.Clear();
                sched.Shutdown(false);
            }
            catch (Exception)
            {
                log.Error("Error occurred while stopping schedule, (could happen if schedule is already shutdown)");
            }
        }
    }
}
