/*
 * Watches the server connection and rebuilds logging after the server is lost. Scheduler runs a
 * ConnectionScheduler job every 5 minutes. RetryConnection closes every client, stops all five
 * per-machine schedules, and keeps building a new DataloggerClient until ServerUp returns true. It
 * then reconnects each in-memory machine and records ServerOnline, which the file callback uses to
 * decide on backfill. Finally it re-registers machine callbacks, restores schedules for machines
 * that had been logging, and re-adds this watchdog job.
 */
using log4net;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using SurfaceLogging.Quartz.TimeClasses;
using SurfaceLogging.Models;
using Joy.TagDefinition.Client.data;

namespace SurfaceLogging
{
    public class Connection
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private IScheduler sched { get; set; }

        public void Scheduler()
        {
            log.Info("Setting up connection scheduler.");
            ISchedulerFactory schedFact = new StdSchedulerFactory();

            sched = schedFact.GetScheduler().GetAwaiter().GetResult();
            sched.Start().GetAwaiter().GetResult();

            // Fixed job and trigger names, unlike the per-machine jobs, so only one connection job
            // exists per scheduler.
            IJobDetail job = JobBuilder.Create<ConnectionScheduler>().WithIdentity("ConnectionJob").Build();
            ITrigger trigger = TriggerBuilder.Create().WithIdentity("ConnectionTrigger")
                .WithSimpleSchedule(x => x.WithIntervalInMinutes(5).RepeatForever()).Build();

            try
            {
                sched.ScheduleJob(job, trigger).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                log.Error("Unable to create schedule for connection : " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
            }
        }

        public void RetryConnection()
        {
            // Both the shared client and each machine's own client are closed before reconnecting,
            // so no old connection stays open.
            if(LogMachineHandler.Instance.client != null)
            {
                LogMachineHandler.Instance.client.CloseConnection();
            }
                foreach (MachineTagValues memoryMachineData in LogMachineHandler.Instance.dataLogging._MemoryMachines)
                {
                    if(memoryMachineData.Client != null)
                    {
                        memoryMachineData.Client.CloseConnection();
                    }
                }

            // Needs InitializeLogging to have created the five components; none of these calls is
            // guarded against null.
            StopAllSchedules();

            ConfigModel config = LogMachineHandler.Instance._Config;

            bool serverUp = false;
            // Retries with no upper limit; the loop only ends once ServerUp has returned true.
            do
            {
                // The constructor runs on a task so a hanging connect can be abandoned after 30
                // seconds.
                Task<WCF.DataloggerClient> clientTask = Task.Factory.StartNew(() => new WCF.DataloggerClient(config.Server_Ip + ":" + config.Server_Port, config.UserName, config.Password));
                // On timeout Instance.client is left unchanged, so the ServerUp check below runs
                // against whichever client it already holds.
                if (clientTask.Wait(TimeSpan.FromSeconds(30)))
                {
                    LogMachineHandler.Instance.client = clientTask.Result;
                }
                else
                {
                    log.Error("Failed to connect to datalogger client within timespan, retrying...");
                }

                // The ServerUp call is also run on a task with a 30-second limit; a timeout leaves
                // serverUp false and the loop tries again at once.
                Task<bool> serverUpTask = Task.Factory.StartNew(() => LogMachineHandler.Instance.client.ServerUp());
                try
                {
                    if (serverUpTask.Wait(TimeSpan.FromSeconds(30)))
                    {
                        serverUp = serverUpTask.Result;
                    }
                    else
                    {
                        log.Error("Unable to connect to the server, retrying...");
                    }
                }
                catch (AggregateException ex)
                {
                    // A faulted task is waited for 5 seconds before the next attempt; a timeout
                    // above has no such pause.
                    log.Error("Unable to connect to the server (" + ex.InnerException.Message + "), retrying...");
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                }
            } while (!serverUp);

            log.Info("Server connected.");

            foreach (MachineTagValues memoryMachineData in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                memoryMachineData.ConnectClient(config.Server_Ip + ":" + config.Server_Port, config.UserName, config.Password);
            }
            // ServerOnline is the upper bound of the backfill window checked in
            // m_DataloggerCB_MyFileCallback.
            LogMachineHandler.Instance.ServerOnline = DateTime.Now;
            LogMachineHandler.Instance.client.WorkingTime = Joy.TagDefinition.Client.data.ClientConfiguration.TimeZoneType.UTC;
            // Old registrations are dropped first so each machine is registered once in the loop
            // below.
            LogMachineHandler.Instance.client.DeRegisterMachineCallback();

            // Copied so the loop below reads a fixed list while file callbacks, which add to
            // machinesAdded, may run during registration.
            List<string> oldMachines = new List<string>();
            foreach (string machine in LogMachineHandler.Instance.machinesAdded)
            {
                oldMachines.Add(machine);
            }

            foreach (Machine machine in LogMachineHandler.Instance._MachineList)
            {
                LogMachineHandler.Instance.client.RegisterMachineCallback(machine);
                // Waits 100 ms after each registration before moving to the next machine.
                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(100));

                foreach (string oldMachine in oldMachines)
                {
                    // Keys are the plain concatenation of type, model and serial, e.g. type "A",
                    // model "B1", serial "2" gives "AB12". Only machines that had already logged
                    // get their schedules rebuilt here; new ones get them on their first file
                    // callback.
                    if ((machine.Type + machine.Model + machine.Serial).Equals(oldMachine))
                    {
                        LogMachineHandler.Instance.CompleteCallback(machine);
                    }
                }
            }
            LogMachineHandler.Instance.ServerUp = true;
            // StopAllSchedules removed the watchdog with every other job
            Scheduler();
        }

        /// <summary>
        /// Stops the schedules of the five logging components held by the handler, in a fixed
        /// order; each StopSchedule logs its own failures.
        /// </summary>
        private void StopAllSchedules()
        {
            LogMachineHandler Handler = LogMachineHandler.Instance;
            DataLogging dataLogging = Handler.dataLogging;
            Alarm alarm = Handler.alarm;
            Parameters parameters = Handler.parameters;
            MachineConfiguration machineConfiguration = Handler.machineConfiguration;
            Client clientTag = Handler.clientTag;
   
            dataLogging.StopSchedule();
            alarm.StopSchedule();
            parameters.StopSchedule();
            machineConfiguration.StopSchedule();
            clientTag.StopSchedule();
        }
    }
}
