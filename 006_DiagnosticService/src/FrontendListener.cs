/*
 * Receives each message on the Backend queue, refreshes the sender's last-seen time and hands the
 * body to the one handler matching its exact type. Replier is the publisher DFService attaches to
 * the Frontend queue.
 */
using System;
using Apache.NMS;
using DiagnosticService.RequestHandlers;
using DiagnosticSharedModels.Requests;

namespace DiagnosticService
{
	public static class FrontendListener
    {
        public static ActiveMqManager.QueuePublisher Replier { get; set; }

        public static void onMessageFromFrontend(IMessage message)
        {
            // Non-object messages are dropped without logging.
            IObjectMessage obj_message = message as IObjectMessage;
            if (obj_message == null)
                return;
			
			// Uses 'is', so any FrontendRequest subtype counts; only GUIDs already registered are
			// refreshed, as new ones come in through FrontendRegister. The lock is shared with
			// FrontendCleaner so a refresh and an expiry pass do not interleave.
			if (obj_message.Body is FrontendRequest)
			{
				lock (FrontendRegisterHandler.FrontendLock) {
					if(FrontendRegisterHandler.FrontendGuids.ContainsKey((obj_message.Body as FrontendRequest).FrontendGUID)){
						FrontendRegisterHandler.FrontendGuids[(obj_message.Body as FrontendRequest).FrontendGUID] = DateTime.Now;
					}
				}
			}

			//Run through handlers
            if (obj_message.Body.GetType() == typeof(FrontendRegister))
            {
                // Dispatch compares exact runtime types, so a subclass of a request type reaches
                // no handler, and any unmatched type is ignored silently.
                FrontendRegisterHandler.Handle(obj_message.Body as FrontendRegister);
            }
            else if (obj_message.Body.GetType() == typeof(ReqMachines))
            {
                ReqMachineHandler.Handle(obj_message.Body as ReqMachines);
            }
            else if (obj_message.Body.GetType() == typeof(ReqTestResults))
            {
                ReqTestResultsHandler.Handle(obj_message.Body as ReqTestResults);
            }
            else if (obj_message.Body.GetType() == typeof(ReqScriptTests))
            {
                ReqScriptTestHandler.Handle(obj_message.Body as ReqScriptTests);
            }
            else if (obj_message.Body.GetType() == typeof(ReqSchedules))
            {
                ReqSchedulesHandler.Handle(obj_message.Body as ReqSchedules);
            }
            else if (obj_message.Body.GetType() == typeof(ReqSendTest))
            {
                // Tests are sent through TestSendingHandler, which DFService gives a publisher on
                // the Tests queue.
                TestSendingHandler.SendTest(obj_message.Body as ReqSendTest);
            }
            else if (obj_message.Body.GetType() == typeof(ReqSnmpResults))
            {
                ReqSnmpResultsHandler.Handle(obj_message.Body as ReqSnmpResults);
			}else if (obj_message.Body.GetType() == typeof(ReqDeleteMachine))
			{
				ReqDeleteMachineHandler.Handle (obj_message.Body as ReqDeleteMachine);
			}else if (obj_message.Body.GetType () == typeof(RequestNewScriptTest))
			{
				ReqNewScriptTest.Handle (obj_message.Body as RequestNewScriptTest);
			}else if(obj_message.Body.GetType () == typeof(RequestEditScriptTest))
			{
				ReqEditScriptTest.Handle (obj_message.Body as RequestEditScriptTest);
			}else if(obj_message.Body.GetType () == typeof(ReqUpsertSchedule))
			{
				ReqUpsertScheduleHandler.Handle (obj_message.Body as ReqUpsertSchedule);
			}else if(obj_message.Body.GetType () == typeof(ReqDeleteSchedule))
			{
				ReqDeleteScheduleHandler.Handle (obj_message.Body as ReqDeleteSchedule);
			}
        }
	}
}
