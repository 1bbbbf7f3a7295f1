/*
 * Quartz job that pulls logged tag values for one machine from its datalogger client and stores
 * them in the in-memory machine entries. Execute matches the job's Machine to an entry by Type,
 * Model and Serial and calls GetTagData under that entry's MachineLock. GetTagData and
 * GetTagDataWithDate both probe the server within 30 seconds, give TagRetriever up to 180 seconds,
 * insert any returned tags and stamp DataLogLastRetrieved. Only GetTagData reacts to a probe
 * timeout by marking the shared server flag down and starting a reconnect thread.
 */
using Joy.TagDefinition.Client.data;
using log4net;
using Quartz;
using SurfaceLogging.Models;
using SurfaceLogging.Tags;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using WCF;

namespace SurfaceLogging.Quartz.TimeClasses
{
    public class TagScheduler : IJob
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region IJob Members
        public virtual System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            Machine machine = (Machine)context.JobDetail.JobDataMap.Get("machine");

            MachineTagValues machineTag = null;

            // If several entries match, the last in the list is used, since the loop does not stop
            // at the first hit.
            foreach (MachineTagValues model in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                if (machine.Type.Equals(model.MachineDetails.Type) && machine.Model.Equals(model.MachineDetails.Model) && machine.Serial.Equals(model.MachineDetails.Serial))
                {
                    machineTag = model;
                }
            }
            
            log.Debug("Running Tag Scheduler with value of : " + machine.Model);
            
            if (machineTag != null)
            {
                lock (machineTag.MachineLock)
                {
                    GetTagData(machineTag);
                }

            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Method to obtain data log with date.
        /// </summary>
        public void GetTagDataWithDate(MachineTagValues machineTagValue, DateTime dateTime)
        {
            // The value is relabeled as UTC without shifting its clock time and converted to local
            // time only for the log line; the retriever below receives the original dateTime.
            // Example: 10:00 of unspecified kind is logged as 12:00 on a machine at UTC+2.
            DateTime dt = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            DateTime dt2 = dt.ToLocalTime();
            log.Debug("Retrieving data tags with date : " + "For Date = " + dt2 + " , and DateTime.Now = " + DateTime.Now);
            LogMachineHandler lmh = LogMachineHandler.Instance;
            // Takes no lock itself, unlike the Execute path to GetTagData.
            try
            {
                DataloggerClient client = machineTagValue.Client;

                Task<bool> taskFromResult = Task.Factory.StartNew<bool>(() => client.ServerUp());
                // A probe that has not answered in 30 seconds ends this method silently: it
                // neither changes the shared ServerUp flag nor starts a reconnect.
                if (taskFromResult.Wait(TimeSpan.FromSeconds(30.0)))
                {
                    bool result = taskFromResult.Result;
                }
                else
                {
                    return;
                }

                if (client.ServerUp())
                {

                    List<Joy.TagDefinition.TagVariable> dataTags;
                    Task<List<Joy.TagDefinition.TagVariable>> taskDataWithDateFromResult = Task.Factory.StartNew<List<Joy.TagDefinition.TagVariable>>(() => TagRetriever.RetrieveDataDetailedWithDateIntervalledTags(client, machineTagValue.MachineDetails, dateTime));

                    // If retrieval is still running after 180 seconds, the throw jumps to the
                    // catch, so neither tags nor DataLogLastRetrieved are updated; the retrieval
                    // task keeps running because Wait does not cancel it.
                    if (taskDataWithDateFromResult.Wait(TimeSpan.FromSeconds(180.0)))
                    {
                        dataTags = taskDataWithDateFromResult.Result;
                    }
                    else
                    {
                        throw new Exception("Failed to retrieve tags in specified time");
                    }


                    if (dataTags != null)
                    {
                        // Inserts into every in-memory entry with the same MachineId, not only the
                        // entry passed in, so duplicate entries for one machine all receive the
                        // tags.
                        foreach (MachineTagValues MachineModel in lmh.dataLogging._MemoryMachines)
                        {
                            if (machineTagValue.MachineDetails.MachineId.Equals(MachineModel.MachineDetails.MachineId))
                            {
                                MachineModel.InsertTagData(dataTags);
                            }
                        }
                    }

                    // This is set even when the retriever returned null.
                    machineTagValue.DataLogLastRetrieved = DateTime.Now;
                }
            }
            catch (Exception e)
            {
                log.Error("Error occurred while retrieving tag data with date. " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
            }
            return;
        }

        /// <summary>
        /// Called by Execute under the entry's MachineLock; fetches tags without a date argument
        /// and stores them only in the entry passed in.
        /// </summary>
        public void GetTagData(MachineTagValues machineTagValue)
        {
            LogMachineHandler lmh = LogMachineHandler.Instance;
            try
            {                

                DataloggerClient client = machineTagValue.Client;

                Task<bool> taskFromResult = Task.Factory.StartNew<bool>(() => client.ServerUp());
                if (taskFromResult.Wait(TimeSpan.FromSeconds(30.0)))
                {
                    bool result = taskFromResult.Result;
                }
                else
                {
                    // Same gate as in the configuration job: only a run that finds the shared flag
                    // true marks the server offline and starts RetryConnection on its own thread.
                    if (LogMachineHandler.Instance.ServerUp)
                    {
                        LogMachineHandler.Instance.ServerUp = false;
                        LogMachineHandler.Instance.ServerOffline = DateTime.Now;
                        log.Error("Server not up, GetTagData(), TagScheduler");
                        Connection connection = new Connection();                        
                        Thread thread = new Thread(delegate ()
                        {
                            connection.RetryConnection();
                        });
                        thread.Start();
                    }
                    return;
                }

                if (client.ServerUp())
                {

                    List<Joy.TagDefinition.TagVariable> dataTags;
                    Task<List<Joy.TagDefinition.TagVariable>> taskDataFromResult = Task.Factory.StartNew<List<Joy.TagDefinition.TagVariable>>(() => TagRetriever.RetrieveDataDetailedIntervalledTags(client, machineTagValue.MachineDetails));
                    
                    if (taskDataFromResult.Wait(TimeSpan.FromSeconds(180.0)))
                    {
                        dataTags = taskDataFromResult.Result;
                    }
                    else
                    {
                        throw new Exception("Failed to retrieve tags in specified time");
                    }
                    
                    // A null result inserts nothing, but the timestamp below still advances
                    // because retrieval finished within the limit.
                    if (dataTags != null)
                    {
                        machineTagValue.InsertTagData(dataTags);                        
                    }

                    machineTagValue.DataLogLastRetrieved = DateTime.Now;
                }
            }
            catch (Exception e)
            {
                // Every failure, including the 180-second timeout, is logged and swallowed here,
                // so Execute returns its completed task as usual.
                log.Error("Error whilst retrieving tag data. " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
            }
            return;
        }
        #endregion
    }
}
