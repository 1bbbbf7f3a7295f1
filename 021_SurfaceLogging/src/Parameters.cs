using System;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using Joy.TagDefinition.Client;
using Joy.TagDefinition.Client.data;
using Quartz.Impl;
using Quartz;
using SurfaceLogging.Quartz.TimeClasses;

namespace SurfaceLogging
{
    /// <summary>
    /// Schedules the repeating parameter-logging job for one machine. The instance keeps the
    /// scheduler it started so that StopSchedule can use it.
    /// </summary>
    public class Parameters
    {
        /// <summary>
        /// Quartz scheduler object for schedule jobs and triggers
        /// </summary>
        public IScheduler sched { get; set; }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public Parameters()
        {
           
        }

        /// <summary>
        /// Initializes scheduler, created updates job and trigger for the machine schedule for the given machine instance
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
            // A job that reads the machine from its data map must use this same key.
            data.Add("machine", machine);

            //initialize data map to the builder
            JobDataMap descData = new JobDataMap(data);

            // construct job info
            IJobDetail job = JobBuilder.Create<ParameterScheduler>()
                .WithIdentity("parametersJob" + machine.Serial, "parametersGroup" + machine.Serial).UsingJobData(descData).Build();

            // fire this job repeatedly at the configured parameter log interval (minutes)
            ITrigger trigger = TriggerBuilder.Create()
             .WithIdentity("parametersTrigger" + machine.Serial, "parametersGroup" + machine.Serial)
             .WithSimpleSchedule(x => {
                 // The interval is read once, when the trigger is built, so later changes do not
                 // affect it. It must convert to a whole number above zero. A failed conversion
                 // throws here, outside the try below. With no start time, the first run comes as
                 // soon as the job is scheduled.
                 x.WithIntervalInMinutes(System.Convert.ToInt32(LogMachineHandler.Instance._Config.ParameterLogInterval)).RepeatForever();
             })
             .Build();

            // The identity includes the serial. A second schedule for the same serial throws and
            // is only logged.
            try
            {
                //schedule job given trigger
                sched.ScheduleJob(job, trigger).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                log.Error("Unable to create schedule : " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }

        }

        /// <summary>
        /// End the parameters logging schedule
        /// </summary>
        public void StopSchedule()
        {
            try
            {
                // Acts on every job in this scheduler and does not wait for running jobs. The
                // scheduler cannot be restarted after this.
                sched.PauseAll().GetAwaiter().GetResult();
                sched.Clear().GetAwaiter().GetResult();
                sched.Shutdown(waitForJobsToComplete: false).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                // Also reached when Scheduler never ran on this instance (sched is null).
                log.Error("Error occurred while stopping schedule, (could happen if schedule is already shutdown)");
            }
        }

    }
}
