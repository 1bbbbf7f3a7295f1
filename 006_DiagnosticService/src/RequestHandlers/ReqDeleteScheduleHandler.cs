/*
 * Deletes one schedule by ID, then rebuilds the service's scheduling from the database and pushes
 * the new schedule list to every registered frontend. Any exception along the way is only logged.
 */
using System;
using ActiveMqManager;
using Apache.NMS.ActiveMQ.Commands;
using Castle.ActiveRecord;
using DiagnosticService.DB;
using DiagnosticSharedModels;
using DiagnosticSharedModels.Objects;
using DiagnosticSharedModels.Replies;
using DiagnosticSharedModels.Requests;

namespace DiagnosticService.RequestHandlers
{
    public static class ReqDeleteScheduleHandler
    {
        /// <summary>
        /// Must be assigned before Handle runs; otherwise the setupScheduling call fails and ends
        /// up in the catch block.
        /// </summary>
        public static DFService  service {get;set;}
        public static void Handle(ReqDeleteSchedule request)
        {     
            try {
                var sched = DiagnosticService.DB.Schedule.Find(request.ScheduleId);
                if (sched != null)
                {
                    // Rescheduling and publishing run only after the delete, so both the scheduler
                    // and the frontends see the schedule already gone.
                    sched.Delete();
                    service.setupScheduling();
                    ReqSchedulesHandler.PublishToAllFrontends();
                }
            } catch (Exception e)
            {
                DFService.logger.Error("While trying to delete a schedule... exception: " + e.Message);
            }
        }
    }
}
