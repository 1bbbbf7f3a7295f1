/*
 * Converts every stored schedule into the shared Schedule model and sends the list to one
 * requesting frontend or to all registered frontends. Each converted schedule lists the IDs of the
 * machines linked to it, plus the ID and name of its owning script test. Queue names are
 * "Frontend-" plus the frontend GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public static class ReqSchedulesHandler
    {
        public static void Handle(ReqSchedules request)
        {
            // The bare list is sent with no reply wrapper, unlike the machine handler.
            FrontendListener.Replier.SendObject(get_all_schedules(), new ActiveMQQueue("Frontend-" + request.FrontendGUID));
        }

        static List<DiagnosticSharedModels.Objects.Schedule> get_all_schedules()
        {
            var schedules = DiagnosticService.DB.Schedule.FindAll().ToList();
            var converted = new List<DiagnosticSharedModels.Objects.Schedule>();

            foreach (var schedule in schedules)
            {
                List<Guid> ids = new List<Guid>();
                // Machine IDs come from the MachineSchedules link rows, through each link's
                // OwnerMachine; a schedule with no links gets an empty MachineIDs list.
                foreach (var mc in schedule.MachineSchedules)
                {
                    ids.Add(mc.OwnerMachine.ID);
                }

                converted.Add(new DiagnosticSharedModels.Objects.Schedule()
                {
                    Name = schedule.Name,
                    ID = schedule.ID,
                    Parameters = schedule.Parameters,
                    ScriptTestId = schedule.OwnerScriptTest.ID,
                    MachineIDs = ids,
                    CrontabExpression = schedule.CrontabExpression,
                    Description = schedule.Description,
                    ScriptTestName = schedule.OwnerScriptTest.TestName
                });
            }

            return converted;
        }

        public static void PublishToAllFrontends()
        {
            var ss = get_all_schedules();

            // The keys are copied with ToList first, so the send loop walks a snapshot of the
            // frontends registered at this moment.
            var frontend_guid_keys = FrontendRegisterHandler.FrontendGuids.Keys.ToList();

            foreach (var web_g in frontend_guid_keys)
            {
                // Every frontend gets the same list object; with no registered frontends nothing
                // is sent.
                FrontendListener.Replier.SendObject(ss, new ActiveMQQueue("Frontend-" + web_g));
            }
        }
    }


}
