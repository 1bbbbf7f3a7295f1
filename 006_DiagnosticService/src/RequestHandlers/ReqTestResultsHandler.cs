using System;
using System.Collections.Generic;
using System.Linq;
using ActiveMqManager;
using NHibernate.Criterion;
using Castle.ActiveRecord;
using DiagnosticService.DB;
using DiagnosticSharedModels;
using DiagnosticSharedModels.Requests;
using Apache.NMS.ActiveMQ.Commands;
using DiagnosticSharedModels.Replies;
using DiagnosticSharedModels.Objects;

namespace DiagnosticService.RequestHandlers
{
    public static class ReqTestResultsHandler
    {
        public static void Handle(ReqTestResults request)
        {
            DetachedCriteria despart = DetachedCriteria.For<DiagnosticService.DB.ScriptTestResult>(); // Results based on the desire for selecting certain machines from the request
            var machs = new Disjunction(); // Tells us which machines to look for in our query

            // Unknown machine IDs are skipped. The disjunction is added even if empty, so nothing
            // is filtered on it being empty.
            foreach (var m_id in request.MachineIds) // Loop, fill our Disjunction with machines we want to look at.
            {
                var mt = DiagnosticService.DB.Machine.TryFind(m_id);
                if (mt != null)
                {
                    machs.Add(Restrictions.Eq("OwnerMachine", mt));
                }
            }

            despart.Add(machs); // Add our machines disjunction to the query parameters.

            Disjunction test_ids = new Disjunction();

            foreach (var test_id in request.ScriptTestsIds)
            {
                // The same rule applies here: an unknown ID is dropped and only matching tests are
                // ORed.
                var st = DiagnosticService.DB.ScriptTest.TryFind(test_id); // Try to find a script test ID that matches what we got from the request. This lets us filter script tests, which is otherwise too much to query if we want results for a month or whatever.

                if (st != null)
                {
                    test_ids.Add(Restrictions.Eq("OwnerScript", st));
                }
            }

            despart.Add(test_ids);

            // One day is added so the To date is inclusive, e.g. To of 1 March with a midnight
            // time covers sends up to midnight of 2 March.
            despart.Add(Restrictions.Between("SendTime", request.FromDate, request.ToDate + TimeSpan.FromDays(1))); // Add date restriction to query parameters

            Order[] query_order = new Order[] { Order.Desc("SendTime") }; // Bit of an extra: I want the results ordered in descending send time. Makes life easier on client side (they don't need to order). 

            var res = DiagnosticService.DB.ScriptTestResult.FindAll(despart, query_order).ToList(); // Get our list of results.

            var converted = new List<DiagnosticSharedModels.Objects.ScriptTestResult>();

            // Only names and run data go to the client; OwnerMachine and OwnerScript must be
            // loaded.
            foreach (var t in res) // The db structure is important for part of the process, but for the client it's wasted data... so let's pare down just to our important parts.
            {
                converted.Add(new DiagnosticSharedModels.Objects.ScriptTestResult()
                {
                    MachineModel = t.OwnerMachine.Model,
                    MachineType = t.OwnerMachine.Type,
                    MachineSerial = t.OwnerMachine.Serial,
                    ScriptTestName = t.OwnerScript.TestName,
                    ScriptTestParams = t.UsedParams,
                    RunTime = t.RunTime,
                    SendTime = t.SendTime,
                    ReceivedTime = t.ReceivedTime,
                    ReturnCode = t.ReturnCode,
                    ReturnMessage = t.ReturnMessage
                });
            }

            var rep = new ReplyScriptTestResult();
            rep.ScriptTestResults = converted;

            // Alright! Now the guy only get's the freshest results.
            FrontendListener.Replier.SendObject(rep, new ActiveMQQueue("Frontend-" + request.FrontendGUID));
        }
    }
}
