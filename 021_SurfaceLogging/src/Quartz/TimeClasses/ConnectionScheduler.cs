/*
 * A Quartz watchdog job that probes the shared datalogging client and, when the probe times out,
 * rebuilds every connection on a background thread. The first timeout while LogMachineHandler's
 * ServerUp flag is true clears the flag, records the offline time and starts RetryConnection.
 * RetryConnection closes the shared and per-machine clients and stops the five schedules. It loops
 * until a fresh client reports the server up, then reconnects machine clients, re-registers
 * machine callbacks, sets the flag back to true and calls Connection.Scheduler.
 */
using log4net;
using Quartz;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace SurfaceLogging.Quartz.TimeClasses
{
    public class ConnectionScheduler : IJob
    {
        /// <summary>
        /// A single logger named after ConnectionScheduler, shared by every instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public virtual System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            CheckConnection();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Check that the server is still up
        /// </summary>
        private void CheckConnection()
        {
            // The probe runs on a pool task so a hung ServerUp call can be abandoned after 30
            // seconds.
            Task<bool> serverUpTask = Task.Factory.StartNew<bool>(() =>
            {
                return LogMachineHandler.Instance.client.ServerUp();
            });
            // Only a timeout counts as an outage, because the returned bool is not examined. A
            // faulted probe makes Wait throw AggregateException, which is not caught here and
            // leaves Execute.
            if (serverUpTask.Wait(TimeSpan.FromSeconds(30)))
            {
                var result = serverUpTask.Result;
                log.Info("Server still up.");
            }
            else
            {
                // The reconnection starts only while the shared flag is still true. AlarmScheduler
                // and ClientScheduler use the same check when their probes time out.
                if (LogMachineHandler.Instance.ServerUp == true)
                {
                    LogMachineHandler.Instance.ServerUp = false;
                    LogMachineHandler.Instance.ServerOffline = DateTime.Now;
                    log.Error("Server not up, timed server up");
                    // RetryConnection runs on its own thread so this job returns at once while the
                    // retries go on.
                    System.Threading.Thread connectionThread = new System.Threading.Thread(() => RetryConnection());                    
                    connectionThread.Start();
                }
            }
        }

        private void RetryConnection()
        {
            // The shared client is closed before a replacement is built; if it is null, the close
            // is skipped.
            if (LogMachineHandler.Instance.client != null)
            {
                LogMachineHandler.Instance.client.CloseConnection();
            }

            foreach (var machines in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                if (machines.Client != null)
                {
                    machines.Client.CloseConnection();
                }
            }

            // Stopping the schedules means no scheduled job runs against the closed clients while
            // the loop below retries.
            StopAllSchedules();

            Models.ConfigModel config = LogMachineHandler.Instance._Config;
            bool isConnected = false;

            // Retries with no attempt limit, pausing only after a failed ServerUp. The loop
            // ends only when ServerUp returns true.
            do
            {
                Task<WCF.DataloggerClient> getDataloggerTask = Task.Factory.StartNew<WCF.DataloggerClient>(() =>
                {
                    // The address is built as Server_Ip, a colon, then Server_Port, and the
                    // credentials come from the same config.
                    return new WCF.DataloggerClient(config.Server_Ip + ":" + config.Server_Port, config.UserName, config.Password);
                });

                if (getDataloggerTask.Wait(TimeSpan.FromSeconds(30)))
                {
                    // If creation times out, the shared client stays the previous, closed
                    // instance, and the probe below runs against that instance.
                    LogMachineHandler.Instance.client = getDataloggerTask.Result;
                }
                else
                {
                    log.Error("Failed to connect to datalogger client within timesspan, retrying...");
                }

                Task<bool> serverUpTask = Task.Factory.StartNew<bool>(() =>
                {
                    return LogMachineHandler.Instance.client.ServerUp();
                });
                                
                try
                {
                    // A probe timeout or a false result retries straight away. Only a faulted
                    // probe, caught below, adds the 5-second pause.
                    if (serverUpTask.Wait(TimeSpan.FromSeconds(30)))
                    {
                        isConnected = serverUpTask.Result;
                    }
                    else
                    {
                        log.Error("Unable to connect to the server, retrying...");
                    }
                }
                catch (AggregateException ex)
                {
                    log.Error("Unable to connect to the server (" + ex.InnerException.Message + "), retrying...");
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
                }
            } while (isConnected == false);

            log.Info("Server connected.");

            foreach (var machines in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                // Each machine's own client is reconnected to the same address once the shared
                // client reports the server up.
                machines.ConnectClient(config.Server_Ip + ":" + config.Server_Port, config.UserName, config.Password);
            }

            LogMachineHandler.Instance.ServerOnline = DateTime.Now;

            // The shared client is switched to UTC working time before the callbacks are
            // registered.
            LogMachineHandler.Instance.client.WorkingTime = Joy.TagDefinition.Client.data.ClientConfiguration.TimeZoneType.UTC;
            // All machine callbacks are cleared before every machine in _MachineList is registered
            // again on the new client.
            LogMachineHandler.Instance.client.DeRegisterMachineCallback();
            List<string> machinesAdded = new List<string>();
            // The loop below reads a copy, so changes to the original list while CompleteCallback
            // runs cannot break that enumeration.
            foreach (string msn in LogMachineHandler.Instance.machinesAdded)
            {
                machinesAdded.Add(msn);
            }
            foreach (var machine in LogMachineHandler.Instance._MachineList)
            {
                LogMachineHandler.Instance.client.RegisterMachineCallback(machine);
                // Registrations are spaced 100 ms apart.
                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(100));

                foreach (string msn in machinesAdded)
                {
                    // The match compares Type, Model and Serial joined with no separator, so
                    // entries in machinesAdded must use that same form.
                    if (((machine.Type) + (machine.Model) + (machine.Serial)).Equals(msn))
                    {
                        LogMachineHandler.Instance.CompleteCallback(machine);
                    }
                }
            }

            // The flag is set only after every callback is re-registered. From then on, timeouts
            // in any of the three jobs can trigger a reconnection again.
            LogMachineHandler.Instance.ServerUp = true;
            // StopAllSchedules removed this watchdog with every other job
            new Connection().Scheduler();
        }

        /// <summary>
        /// Stops the five schedules held by LogMachineHandler, in this order. Each handle must be
        /// non-null, or the matching StopSchedule call throws.
        /// </summary>
        private void StopAllSchedules()
        {
            var lm = LogMachineHandler.Instance;
            DataLogging dataLogging = lm.dataLogging;
            Alarm alarm = lm.alarm;
            Parameters parameters = lm.parameters;
            MachineConfiguration machineconfiguration = lm.machineConfiguration;
            Client client = lm.clientTag;

            dataLogging.StopSchedule();
            alarm.StopSchedule();
            parameters.StopSchedule();
            machineconfiguration.StopSchedule();
            client.StopSchedule();
        }
    }
}
