using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
    public static class TestSendingHandler
    {
        public static QueuePublisher TestRequester { get; set; }
		/// <summary>
		/// A single lock serializes all sends across tasks so the pacing below holds.
		/// </summary>
		static System.Threading.Mutex test_stagger_lock = new System.Threading.Mutex(); // We might have tons of tests at once, but we should only process one at a time with a heavy sleep. This way it's not too taxing on databases and client machine.
		static DateTime last_time_send = DateTime.Now; // This will be an estimate. The lock is more important because it prevents the precision issues with timers.

        /// <summary>
        /// Saves a pending result row for each machine before sending; passing request_id lets a
        /// retry reuse the old request ID.
        /// </summary>
        public static void SendTest(ReqSendTest request, Guid? request_id = null) // request_id is an optional parameter so we can retry tests.
        {
            try
            {
                // let's pull up the script test they requested, should be stored in the database
                var params_t = new List<NHibernate.Criterion.ICriterion>();
                params_t.Add(NHibernate.Criterion.Restrictions.Eq("ID", request.TestID));
                var script_test_db = DiagnosticService.DB.ScriptTest.FindFirst(params_t.ToArray());

                // problem finding script, prolly because we don't got one with that ID. Well, we're out of luck here.
                if (script_test_db == null)
                {
                    DiagnosticService.DFService.logger.Error("Could not find script test, ID: " + request.TestID + ", when attempting to send a script test. Aborting test send.");
                    return;
                }

                // alright, we got us a script test. Let's send it to all the dataloggers we want to test /now/.
                foreach (var m_id in request.MachineIDs)
                {
                    var params_ll = new List<NHibernate.Criterion.ICriterion>();
                    params_ll.Add(NHibernate.Criterion.Restrictions.Eq("ID", m_id));
                    var machine = DiagnosticService.DB.Machine.FindFirst(params_ll.ToArray());

                    if (machine != null)
                    {
                        var mdb = new DiagnosticService.DB.ScriptTestResult();
                        
                        if (request_id.HasValue)
                            mdb.RequestID = request_id.Value;
                        else mdb.RequestID = Guid.NewGuid();
                        mdb.OwnerMachine = machine;
                        // SendTime is stamped at queueing, not at the real send, which may be
                        // delayed by the stagger.
                        mdb.SendTime = DateTime.Now;
                        mdb.RunTime = null; // Is set by the datalogger
                        mdb.ReceivedTime = null;
                        mdb.OwnerScript = script_test_db;
                        mdb.ReturnCode = 0;
                        mdb.ReturnMessage = "Pending"; // Let's indicate that we're waiting for a response with this.
                        mdb.UsedParams = request.TestParams;
                        mdb.Create();

						// Send the test! Finally!
						Task.Run(() =>
						{

							// Pre-send buffer for the delay stagger we want.
							// Let's wait our stagger time if not busy.
							lock (test_stagger_lock)
							{
								// Waits out the rest of StaggerTime since the last send. The cast
								// truncates, e.g. 2.9s left sleeps only 2s.
								if (last_time_send + TimeSpan.FromSeconds(AppDetails.StaggerTime) > DateTime.Now) // Several tests are queued, let's stagger them a bit to not kill the pc when we have a big queue.
								{
									var sleep_t = (int)((last_time_send + TimeSpan.FromSeconds(AppDetails.StaggerTime)) - DateTime.Now).TotalSeconds;
									DFService.logger.Info("Test " + request.TestID + " too close to last test. Waiting for " + sleep_t + " seconds.");
									System.Threading.Thread.Sleep(sleep_t * 1000);
								}

								// Woo! Finally, send the test request.
								TestRequester.SendText(mdb.RequestID + ";" + request.TestID + ";" + request.TestParams,
                                    new ActiveMQQueue("Tests." + machine.Type + "." + machine.Model + "." + machine.Serial));
								// Set after the send, so the gap is measured from the previous
								// send finishing.
								last_time_send = DateTime.Now;
                            }

                            DFService.logger.Info("Test " + request.TestID + " has been sent.");
                        });

                        // A feature of sorts. Useful for the use-cases where you want a new test with a datalogger bumping all the tests with that datalogger.
                        // When that next test is sent, the old test results will be instantly refreshed. IIRC CurrentFilterResultsState is really what controls wht
                        // test results are sent to the client. So basically when we send that test to the datalogger, we just send the results we currently got.
                        // When the next test rolls, those results are invalid (they were sent before the test run), so we send results even when we don't get a response about it. Good!
                        if (request.CurrentFilterResultsState != null)
                        {
                            // Runs right away, usually before the task above has sent, so results
                            // reflect the pending row.
                            ReqTestResultsHandler.Handle(request.CurrentFilterResultsState);
                        }


                    }
                    else
                        DFService.logger.Error("Could not find datalogger, ID: " + m_id + ", when attempting to send a script test. Aborting test send.");
                }
            }
            catch (Exception e)
            {
                DFService.logger.Error("Exception when attempting to send script tests to dataloggers. Exception read: " + e.Message);
            }
        }

    }


}
