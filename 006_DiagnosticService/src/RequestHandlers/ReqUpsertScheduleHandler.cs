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
	public static class ReqUpsertScheduleHandler
	{
		public static DFService service { get; set; }

		/// <summary>
		/// The client's ID is kept, so an upsert reuses the same ID. Find throws on an unknown
		/// script test, and unknown machine IDs are skipped.
		/// </summary>
		static void create_schedule_from_req(DiagnosticSharedModels.Objects.Schedule req_sched) // We create a DB type.
		{
			DiagnosticService.DB.Schedule schedule = new DiagnosticService.DB.Schedule();
			schedule.ID = req_sched.ID;
			schedule.Name = req_sched.Name;
			schedule.OwnerScriptTest = DiagnosticService.DB.ScriptTest.Find(req_sched.ScriptTestId);
			schedule.Parameters = req_sched.Parameters;
			schedule.CrontabExpression = req_sched.CrontabExpression;
			schedule.Description = req_sched.Description;
			schedule.Create();

			foreach (var m_id in req_sched.MachineIDs)
			{
				var dm = DiagnosticService.DB.Machine.TryFind(m_id);
				if (dm != null)
				{
					DiagnosticService.DB.MachineTestSchedule mts = new DiagnosticService.DB.MachineTestSchedule();
					mts.ID = Guid.NewGuid();
					mts.OwnerMachine = dm;
					mts.OwnerSchedule = schedule;
					mts.Create();
				}
			}
		}

		public static void Handle(ReqUpsertSchedule request)
		{
            /* Upsert methodology. We should have a valid ID. If it's already used, we delete the old, and add the new. If no, we simply add it. */
			try
			{
				// Upsert works by deleting the old record and creating the new one, so old machine
				// links go with the delete and are rebuilt from the request.
				var exist = DB.Schedule.TryFind(request.schedule.ID);
				if (exist != null)
				{
					// The script test is looked up before the old record goes, so an unknown one
					// leaves the stored schedule in place.
					DiagnosticService.DB.ScriptTest.Find(request.schedule.ScriptTestId);
					exist.Delete();
					create_schedule_from_req(request.schedule);
				}
				else
				{
					create_schedule_from_req(request.schedule);
				}

				service.setupScheduling(); // Refresh scheduling with our updated database
				ReqSchedulesHandler.PublishToAllFrontends();

			}
			catch (Exception e)
			{
				DFService.logger.Error("Failed to upsert schedule. Error read: " + e.Message);
			}
		}
	}
}
