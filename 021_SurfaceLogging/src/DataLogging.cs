/*
 * Keeps the in-memory per-machine tag state and runs one repeating TagScheduler job per machine.
 * PopulateMachineValue adds a machine's entry, with its tag names and its own server connection,
 * to _MemoryMachines. Other code reads that list to reconnect, backfill and record log times.
 * Scheduler and StopSchedule use the same Quartz pattern as the other loggers, timed by
 * DataLogInterval.
 */
using SurfaceLogging.Quartz.TimeClasses;
using SurfaceLogging.Models;
using SurfaceLogging.Tags;
using Joy.TagDefinition;
using Quartz.Impl;
using System;
using System.Collections.Generic;
using System.Reflection;
using Quartz;
using Joy.TagDefinition.Client.data;
using WCF;
using log4net;

namespace SurfaceLogging
{
    public class DataLogging
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IScheduler sched { get; set; }
        /// <summary>
        /// Public and read directly by Connection and LogMachineHandler; PopulateMachineValue locks
        /// on the list itself while adding.
        /// </summary>
        public List<MachineTagValues> _MemoryMachines = new List<MachineTagValues>();

        public DataLogging()
        {
        }

        public void Scheduler(Machine machine)
        {
            ISchedulerFactory schedFact = new StdSchedulerFactory();


            sched = schedFact.GetScheduler().GetAwaiter().GetResult();
            sched.Start().GetAwaiter().GetResult();

            JobDataMap parameters = new JobDataMap(new Dictionary<string, Machine>(1) { { "machine", machine } });
            // Keys use the serial, so a repeat call for the same machine on the same scheduler
            // fails in ScheduleJob and is only logged.
            IJobDetail job = JobBuilder.Create<TagScheduler>().WithIdentity("dataLoggingJob" + machine.Serial, "dataLoggingGroup" + machine.Serial).UsingJobData(parameters).Build();
            ITrigger trigger = TriggerBuilder.Create().WithIdentity("dataLoggingTrigger" + machine.Serial, "dataLoggingGroup" + machine.Serial)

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

        /// <summary>
        /// Adds the machine's in-memory entry (one per type, model and serial): its tags from the
        /// definitions and its own server client.
        /// </summary>
        public void PopulateMachineValue(Machine machine)
        {
            lock (_MemoryMachines)
            {
                // A machine already present, matched on type, model and serial, keeps its existing
                // entry and client, so repeat calls add nothing.
                foreach (MachineTagValues memoryMachine in _MemoryMachines)
                {
                    if (memoryMachine.MachineDetails.Type == machine.Type && memoryMachine.MachineDetails.Model == machine.Model && memoryMachine.MachineDetails.Serial == machine.Serial)
                        return;
                }

                ConfigModel config = LogMachineHandler.Instance._Config;
                // Starts with empty tag lists; only _TagData is filled below, and _ClientTagData
                // stays empty here.
                MachineTagValues machineTagValues = new MachineTagValues { MachineDetails = machine, _TagData = new List<TagData>(), _ClientTagData = new List<TagData>() };
                foreach (TagDetails details in LogMachineHandler.Instance.client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial))
                {
                    // Each entry holds only the tag name taken from the definitions.
                    machineTagValues._TagData.Add(new TagData { TagName = details.TagName });
                }
                // Connects before Add, so if the definition lookup or the connect throws, nothing
                // is added and the exception leaves the lock to the caller.
                machineTagValues.ConnectClient(config.Server_Ip + ":" + config.Server_Port, config.UserName, config.Password);
                _MemoryMachines.Add(machineTagValues);
            }
        }

        public void StopSchedule()
        {
            try
            {
                // Failures, including a null sched when Scheduler never ran, are logged and
                // swallowed.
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
