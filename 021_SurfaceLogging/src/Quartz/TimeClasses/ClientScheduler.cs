/*
 * A Quartz job that refreshes one machine's client-visible tag values from the datalogging server
 * into its in-memory model. Execute resolves the job's "machine" data to the matching entry in
 * _MemoryMachines. It then calls GetClientTagData under that entry's MachineLock, the same lock
 * AlarmScheduler takes. Both retrieval methods probe the server with a 30-second limit and keep
 * tag definitions not marked InternalOnly. They fetch values on a task capped at 180 seconds and
 * pass any non-null result to InsertClientTagData. GetClientTagDataWithDate starts from a given
 * time and never triggers a reconnection.
 */
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using log4net;
using Quartz;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace SurfaceLogging.Quartz.TimeClasses
{
    public class ClientScheduler : IJob
    {
        /// <summary>
        /// A single logger named after ClientScheduler, shared by every instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public virtual System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            Machine machineObject = (Machine)(context.JobDetail.JobDataMap.Get("machine"));

            Models.MachineTagValues machine = null;

            // An entry matches only when Type, Model and Serial all match. The last matching entry
            // wins, and with no match the job does no work.
            foreach (Models.MachineTagValues machines in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                if (machineObject.Type.Equals(machines.MachineDetails.Type) && machineObject.Model.Equals(machines.MachineDetails.Model) && machineObject.Serial.Equals(machines.MachineDetails.Serial))
                {
                    machine = machines;
                }
            }
            
            log.Debug("Running client scheduler (before lock)");
            if (machine != null)
            {
                // The lock stays held through the probe and the 180-second retrieval wait. An
                // AlarmScheduler run for the same machine waits for it.
                lock (machine.MachineLock)
                {
                    GetClientTagData(machine);
                }
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Get the client tag data
        /// </summary>
        /// <param name="machineTagValue">
        ///     machine tag value model
        /// </param>
        public void GetClientTagData(Models.MachineTagValues machineTagValue)
        {
            var lm = LogMachineHandler.Instance;

            try
            {
                WCF.DataloggerClient client = machineTagValue.Client;

                // ServerUp runs on a pool task so a hung call can be abandoned after 30 seconds.
                // The task itself is not cancelled.
                Task<bool> connectionCheck = Task.Factory.StartNew<bool>(() =>
                {
                    return client.ServerUp();
                });

                // Only a timeout is treated as an outage, because the returned bool is never
                // tested. A faulted probe makes Wait throw AggregateException, which the catch
                // below logs.
                if (connectionCheck.Wait(TimeSpan.FromSeconds(30)))
                {
                    var result = connectionCheck.Result;
                }
                else
                {
                    // Clearing the shared flag before starting the thread means a reconnection
                    // starts only while the flag is still true. Later timeouts just return.
                    if (LogMachineHandler.Instance.ServerUp == true)
                    {
                        LogMachineHandler.Instance.ServerUp = false;
                        LogMachineHandler.Instance.ServerOffline = DateTime.Now;
                        log.Error("Server not up, GetTagData(), TagScheduler");
                        Connection connController = new Connection();
                        System.Threading.Thread connectionThread = new System.Threading.Thread(() => connController.RetryConnection());
                        connectionThread.Start();
                    }
                    return;
                }

                // A second, synchronous ServerUp call decides whether any tags are fetched.
                if (client.ServerUp())
                {
                    log.Debug("Running client tag data schedule");

                    List<TagDetails> originalTagDetails = client.GetTagDefinitions(machineTagValue.MachineDetails.Type, machineTagValue.MachineDetails.Model, machineTagValue.MachineDetails.Serial);
                    List<TagDetails> clientOnly = new List<TagDetails>();

                    foreach (var item in originalTagDetails)
                    {
                        // Definitions marked InternalOnly are dropped. If every definition is
                        // internal, an empty list is still passed to the retriever.
                        if (!item.InternalOnly)
                        {
                            clientOnly.Add(item);
                        }
                    }

                    log.Debug("Client Data Tags");

                    Task<List<TagVariable>> clientTask;
                    List<TagVariable> clientData;

                    clientTask = Task.Factory.StartNew<List<TagVariable>>(() =>
                    {
                        // Uses this machine's own client rather than the shared LogMachineHandler
                        // client.
                        return Tags.TagRetriever.RetrieveClientDetailedIntervalledTags(client, machineTagValue.MachineDetails, clientOnly);
                    });

                    // On timeout the thrown exception skips InsertClientTagData and reaches the
                    // catch below. The retrieval task keeps running unobserved.
                    if (clientTask.Wait(TimeSpan.FromSeconds(180)))
                    {
                        clientData = clientTask.Result;
                    } 
                    else
                    {
                        throw new Exception("Failed to retrieve tags in specified time");
                    }

                    // A null result leaves the machine's stored tag data unchanged.
                    if (clientData != null)
                    {
                        machineTagValue.InsertClientTagData(clientData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so later Quartz firings still run.
                log.Error("Error while retrieving client tag data : " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
        }

        public void 
            GetClientTagDataWithDate(Models.MachineTagValues machineTagValue, DateTime dateTime)
        {
            // SpecifyKind relabels the value as UTC without shifting it. The local value appears
            // only in the log, and the original dateTime is passed to the retriever.
            DateTime utc = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            DateTime local = utc.ToLocalTime();

            log.Debug("Retrieving client tags with date : For Date = " + local + " , and DateTime.Now = " + DateTime.Now);

            var lm = LogMachineHandler.Instance;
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
                    // A probe timeout just ends this call; the server flag and the reconnection
                    // logic are left alone.
                    return;
                }

                if (client.ServerUp())
                {
                    log.Debug("Running client tag data schedule");

                    List<TagDetails> originalTagDetails = client.GetTagDefinitions(machineTagValue.MachineDetails.Type, machineTagValue.MachineDetails.Model, machineTagValue.MachineDetails.Serial);
                    List<TagDetails> clientOnly = new List<TagDetails>();

                    foreach (var item in originalTagDetails)
                    {
                        if (!item.InternalOnly)
                        {
                            clientOnly.Add(item);
                        }
                    }

                    log.Debug("Client Data Tags.");

                    Task<List<TagVariable>> clientTask;
                    List<TagVariable> clientData;

                    clientTask = Task.Factory.StartNew<List<TagVariable>>(() =>
                    {
                        // Same retrieval as GetClientTagData, but starting from dateTime.
                        return Tags.TagRetriever.RetrieveClientDetailedWithDateIntervalledTags(client, machineTagValue.MachineDetails, clientOnly, dateTime);
                    });

                    if (clientTask.Wait(TimeSpan.FromSeconds(180)))
                    {
                        clientData = clientTask.Result;
                    }
                    else
                    {
                        throw new Exception("Failed to retrieve tags in specified time");
                    }

                    if (clientData != null)
                    {
                        machineTagValue.InsertClientTagData(clientData);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving client tag data with date : " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
        }
    }
}
