/*
 * Creates and stores a new script test from the request's contents, name and parameter line,
 * stamped with the current time and marked active, then publishes the updated script test list to
 * all frontends.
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
    public static class ReqNewScriptTest
    {
        public static void Handle(RequestNewScriptTest request)
        {
            var new_st = new DiagnosticService.DB.ScriptTest(request.new_script_test.Contents, DateTime.Now);

            new_st.TestName = request.new_script_test.Name;
            new_st.TestParameters = request.new_script_test.ParameterLine;
            new_st.IsActive = true;
            // Create runs before publishing so the new test is already in the list that is sent;
            // the scheduler is not rebuilt here.
            new_st.Create();
            ReqScriptTestHandler.PublishToAllFrontends();
        }
    }
}
