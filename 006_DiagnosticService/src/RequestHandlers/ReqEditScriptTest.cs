/*
 * Either deletes a script test or flips its IsActive flag, depending on the request. Deactivating
 * an active test first deletes each of its test schedules. In every case the scheduler is then
 * rebuilt, and both the script test list and the schedule list are published to all frontends.
 */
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
    public static class ReqEditScriptTest
    {
        public static DFService service { get; set; }
        public static void Handle(RequestEditScriptTest request)
        {
            if (request.IsDelete)
            {
                var st = DiagnosticService.DB.ScriptTest.TryFind(request.Id);

                if (st != null)
                {
                    st.Delete();
                }
            }
            else
            {
                var st = DiagnosticService.DB.ScriptTest.TryFind(request.Id);

                // Only an active test, which the toggle below will switch off, loses its
                // schedules; reactivating an inactive test creates none.
                if (st != null && st.IsActive)
                {
                    foreach (var ts in st.TestSchedules)
                    {
                        ts.Delete();
                    }
                }


                // Looked up again after the schedule deletions, so the toggle and Update act on a
                // fresh lookup; an unknown ID skips both steps.
                st = DiagnosticService.DB.ScriptTest.TryFind(request.Id);

                if (st != null)
                {
                    st.IsActive = !st.IsActive;
                    st.Update();
                }

            }
            // Reached from both branches, including when no test matched, so frontends get the
            // lists even after a no-op request.
            service.setupScheduling();
            ReqScriptTestHandler.PublishToAllFrontends();
            ReqSchedulesHandler.PublishToAllFrontends();
        }
    }
}
