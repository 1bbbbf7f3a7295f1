/*
 * Runs scheduled script tests with one Job for each pair of schedule and machine, built once from
 * the database when JobRunner is created. A timer fires at once and then every minute. On each
 * tick it runs every Job whose next crontab occurrence has passed. A run sends a test request and
 * stores its GUID as the job's pending request. Further runs are skipped until NotifyResult clears
 * that GUID, which keeps the same machine from getting overlapping tests. Each schedule has its
 * own lock, shared by the run action and NotifyResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NCrontab;
using Castle.ActiveRecord;
using DiagnosticService.DB;
using DiagnosticSharedModels.Requests;

namespace DiagnosticService.Scheduling
{
    public class Job
    {
        private string crontab_expression;
        private Guid? pending_request_id;
        private DateTime next_occurence;
        public Guid? PendingRequestId { get { return pending_request_id; } set { pending_request_id = value; } }
        public string ScheduleID { get; set; }
        public string ScheduleName { get; set; }
        public string MachineID { get; set; }

        public Job(string schedule_id, string schedule_name, string machine_id, string crontab_expression)
        {
            this.crontab_expression = crontab_expression;
            this.ScheduleID = schedule_id;
            this.ScheduleName = schedule_name;
            this.MachineID = machine_id;
            var schedule = CrontabSchedule.Parse(crontab_expression);
            this.NextOccurence = schedule.GetNextOccurrence(DateTime.Now);
        }

        public void SetRun(Action<Job> job_to_run)
        {
            RunJob += job_to_run;
        }

        /// <summary>
        /// NextOccurence moves forward even when the action returns early because a request is
        /// pending, so the skipped occurrence is not retried.
        /// </summary>
        public void Run()
        {
            this.RunJob(this);
            var schedule = CrontabSchedule.Parse(crontab_expression);
            this.NextOccurence = schedule.GetNextOccurrence(DateTime.Now);
        }

        public DateTime NextOccurence
        {
            get
            {
                return next_occurence;
            }
            private set
            {
                next_occurence = value;
            }
        }

        /// <summary>
        /// The comparison is strict, so a job becomes ready on the first timer tick after its
        /// occurrence time.
        /// </summary>
        public bool CheckIsReady()
        {
            return DateTime.Now > NextOccurence;
        }
        
        private event Action<Job> RunJob;
    }

    public class JobRunner : IDisposable
    {
        private System.Threading.Timer minute_checker;
        private Dictionary<Guid, ScheduleManager> schedule_managers = new Dictionary<Guid, ScheduleManager>();
        

        public JobRunner()
        {
            //Register Jobs for each schedule and machine pair.
            var schedules = Schedule.FindAll().ToList();

            foreach (Schedule schedule in schedules)
            {
                ScheduleManager schedule_manager = new ScheduleManager();
                
                //Setup a job for each machine that is scheduled.
                foreach(var machine_schedule in schedule.MachineSchedules)
                {
                    Job schedule_machine_job = new Job(schedule.ID.ToString(), schedule.Name, machine_schedule.ID.ToString(), schedule.CrontabExpression);
                    // The lambda captures schedule, machine_schedule and schedule_manager from
                    // this loop iteration, so each job sends its own machine and test.
                    schedule_machine_job.SetRun((job) =>
                    {
                        lock (schedule_manager.ScheduleLock)
                        {
                            if (job.PendingRequestId != null)
                                return;

                            ReqSendTest request = new ReqSendTest();
                            request.CurrentFilterResultsState = null;
                            // A null FrontendGUID marks the request as sent by the server and not
                            // by a frontend.
                            request.FrontendGUID = null; //This is null as we are sending this request as the server.
                            request.MachineIDs = new List<Guid>() { machine_schedule.OwnerMachine.ID };
                            request.TestID = schedule.OwnerScriptTest.ID;
                            request.TestParams = schedule.Parameters;
                            // The new GUID is stored as pending before sending; NotifyResult
                            // matches on it later.
                            var schedule_id = Guid.NewGuid();
                            job.PendingRequestId = schedule_id;
                            RequestHandlers.TestSendingHandler.SendTest(request, schedule_id);
                        }
                    });
                    schedule_manager.Jobs[machine_schedule.ID] = schedule_machine_job;
                }

                schedule_managers[schedule.ID] = schedule_manager;
            }

            // A due time of 0 makes the first check run at once. Any exception is logged and the
            // next tick still runs.
            minute_checker = new System.Threading.Timer((e) =>
            {
                try
                {
                DFService.logger.Info("Scheduler is checking if any jobs need to be run.");
                foreach(ScheduleManager sm in schedule_managers.Values)
                {
                    foreach(Job Job in sm.Jobs.Values)
                    {
                        if (Job.CheckIsReady())
                        {
                            DFService.logger.Info("Job details. Schedule " + Job.ScheduleID + "(" + Job.ScheduleName + ") for machine " + Job.MachineID + ". Job is ready. Running...");
                            Job.Run();
                        }
                    }
                }
                }
                catch (Exception ex)
                {
                    DFService.logger.Info("Scheduler failed while running jobs: " + ex);
                }
            }, null, 0, (int)TimeSpan.FromMinutes(1).TotalMilliseconds);
        }

        public class ScheduleManager
        {
            public ScheduleManager()
            {
                ScheduleLock = new object();
            }

            public Dictionary<Guid, Job> Jobs
            {
                get
                {
                    return jobs;
                }

                set
                {
                    jobs = value;
                }
            }

            public object ScheduleLock { get; set; }

            private Dictionary<Guid, Job> jobs = new Dictionary<Guid, Job>();
        }

        /// <summary>
        /// Clears the pending request in the first job of each schedule whose pending GUID matches,
        /// which lets that job run again.
        /// </summary>
        public void NotifyResult(Guid request_id)
        {
            foreach(ScheduleManager sm in schedule_managers.Values) {
                lock(sm.ScheduleLock)
                {
                    foreach(Job Job in sm.Jobs.Values)
                    {
                        if(Job.PendingRequestId == request_id)
                        {
                            Job.PendingRequestId = null;
                            break;
                        }
                    }
                }
            }
        }        

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.minute_checker.Dispose();
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// This only stops the timer; the schedule managers and their jobs stay in memory.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
