/*
 * Converts every stored script test, active or not, into the shared ScriptTest model and sends the
 * list either to the requesting frontend or to each registered frontend. The list is built afresh
 * on every call, so a publish reflects the database at that moment.
 */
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
    public static class ReqScriptTestHandler
    {

        /// <summary>
        /// Parameters come from GetParams rather than a raw column, and inactive tests are
        /// included, so frontends see the IsActive flag to tell them apart.
        /// </summary>
        static List<DiagnosticSharedModels.Objects.ScriptTest> get_all_script_tests()
        {
            var db_tests = DiagnosticService.DB.ScriptTest.FindAll().ToList();
            var converted_tests = new List<DiagnosticSharedModels.Objects.ScriptTest>();

            foreach (var t in db_tests)
            {
                converted_tests.Add(new DiagnosticSharedModels.Objects.ScriptTest
                {
                    Name = t.TestName,
                    Id = t.ID,
                    TestParameters = t.GetParams(),
                    IsActive = t.IsActive,
                    DateAdded = t.DateAdded
                });
            }

            return converted_tests;
        }

        public static void Handle(ReqScriptTests request)
        {
            var converted_tests = get_all_script_tests();

            // The list goes unwrapped to the queue named "Frontend-" plus the requester's GUID.
            FrontendListener.Replier.SendObject(converted_tests, new ActiveMQQueue("Frontend-" + request.FrontendGUID));

        }


        public static void PublishToAllFrontends()
        {
            var ss = get_all_script_tests();

            // Keys are snapshotted with ToList, so the loop walks the frontends registered at this
            // moment; with none registered nothing is sent.
            var frontend_guid_keys = FrontendRegisterHandler.FrontendGuids.Keys.ToList();

            foreach (var web_g in frontend_guid_keys)
            {
                FrontendListener.Replier.SendObject(ss, new ActiveMQQueue("Frontend-" + web_g));
            }
        }
    }


}
