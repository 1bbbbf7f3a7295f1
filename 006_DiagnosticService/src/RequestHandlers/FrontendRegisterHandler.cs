/*
 * Handles frontend login and logout requests and keeps a table of registered frontends, each keyed
 * by GUID with the time it last logged in. Handle takes FrontendLock and sends each request either
 * to RegisterFrontend or to DeregisterFrontend. RegisterFrontend checks the credentials against
 * the Datalogger service, allowing five seconds. It sends the result to the queue named
 * "Frontend-" plus the GUID. On success it records the frontend and passes its GUID to the
 * script-test, OID and schedule handlers. Other handlers read FrontendGuids to reach every
 * frontend.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DiagnosticSharedModels.Requests;
using DiagnosticSharedModels.Replies;
using DiagnosticService.DB;
using ActiveMqManager;
using NHibernate.Criterion;
using WCF;
using Apache.NMS.ActiveMQ.Commands;

namespace DiagnosticService.RequestHandlers
{
    public static class FrontendRegisterHandler
    {
        /// <summary>
        /// Maps a frontend GUID to the local time of its latest successful registration; writers
        /// take FrontendLock before changing it.
        /// </summary>
        private static Dictionary<string, DateTime> frontend_guids = new Dictionary<string, DateTime>();
        private static object frontend_lock = new object();

        public static Dictionary<string, DateTime> FrontendGuids
        {
            get
            {
                return frontend_guids;
            }

            set
            {
                frontend_guids = value;
            }
        }

        public static object FrontendLock
        {
            get
            {
                return frontend_lock;
            }

            set
            {
                frontend_lock = value;
            }
        }

        public static Manager MqManager { get; set; }

        public static void Handle(FrontendRegister request)
        {
            lock (FrontendLock) {
                if (request.IsRegister)
                {
                    RegisterFrontend(request.FrontendGUID, request.Username, request.Password);
                }
                else
                {
                    DeregisterFrontend(request.FrontendGUID);
                }
            }
        }

        /// <summary>
        /// Carries the login outcome from the Task.Run worker back to RegisterFrontend;
        /// login_message is set only on failure.
        /// </summary>
        struct DataloggerConnectResult
        {
            public bool status;
            public bool is_superuser;
            public string login_message;
        }

        /// <summary>
        /// Runs the blocking Datalogger client on a pool thread. Any exception, including one from
        /// the client constructor, becomes status false with the generic credentials message.
        /// </summary>
        private static async Task<DataloggerConnectResult> ConnectToDataloggerService(string username, string password)
        {
            DataloggerConnectResult result = new DataloggerConnectResult();
            await Task.Run(() =>
            {
                string host = DFService.DataloggerServiceHost;
                string port = DFService.DataloggerServicePort;
                try
                {
                    DataloggerClient d = new DataloggerClient(host + ":" + port, username, password);

                    if (d.ServerUp())
                    {
                        // Role 1 or 2 gives a superuser and role 3 does not; for example, role 2
                        // satisfies 2 < 3 && 2 > 0. This flag is set before the -1 check, but a -1
                        // role then fails the login.
                        result.is_superuser = d.getUserRole() < 3 && d.getUserRole() > 0;
                        if (d.getUserRole() == -1)
                            throw new Exception();
                        result.status = true;
                    }
                    else
                    {
                        d.close();
                        DFService.logger.Error("Frontend login error. We cannot connect to the Datalogger Service (host: " + host + ", port: " + port + "). Please check config file settings.");
                        throw new Exception();
                    }
                    d.close();
                }
                catch (Exception)
                {
                    DFService.logger.Info("Frontend login failure. User that tried to login: " + username);
                    result.login_message = "Failed to login. Check your username and password.";
                    result.status = false;
                }
                // Mono's WCF leaves an ambient transaction on this pool thread, which breaks later DB work on it.
                System.Transactions.Transaction.Current = null;
            });
            // The struct is copied out after the worker has finished writing into the captured
            // local.
            return result;
        }

        /// <summary>
        /// A connect that takes longer than five seconds gets a server-problem reply, but
        /// connect_task is not cancelled and goes on running in the background.
        /// </summary>
        public static async void RegisterFrontend(string frontend_guid, string user, string passwd)
        {
            
            ReplyIsRegistered reply = new ReplyIsRegistered();
            reply.IsLoginSuccess = false;
            

            var connect_task = ConnectToDataloggerService(user, passwd);
            var completed = await Task.WhenAny(connect_task, Task.Delay(5000));
            if(completed == connect_task)
            {
                // The task is already complete here, so Result returns at once without blocking.
                var result = connect_task.Result;
                if (!result.status)
                {
                    reply.LoginMessage = result.login_message;
                    FrontendListener.Replier.SendObject(reply, new ActiveMQQueue("Frontend-" + frontend_guid));
                    return;
                }
                else
                {
                    reply.IsSuperUser = result.is_superuser;
                }
            }
            else
            {
                reply.LoginMessage = "Failed to login. There was a problem at the server, please contact support.";
                FrontendListener.Replier.SendObject(reply, new ActiveMQQueue("Frontend-" + frontend_guid));
                return;
            }

            // The frontend gets its success reply before it is added to FrontendGuids and before
            // the follow-up data is pushed to its queue.
            reply.IsLoginSuccess = true;
            FrontendListener.Replier.SendObject(reply, new ActiveMQQueue("Frontend-" + frontend_guid));

            lock (FrontendLock) { FrontendGuids[frontend_guid] = DateTime.Now; }

            // These three handlers receive only the GUID, which lets them address this one
            // frontend.
            ReqScriptTests rst = new ReqScriptTests();
            rst.FrontendGUID = frontend_guid;
            ReqScriptTestHandler.Handle(rst);

            RequestOidHandler.Handle(frontend_guid);

            ReqSchedules schedules = new ReqSchedules();
            schedules.FrontendGUID = frontend_guid;
            ReqSchedulesHandler.Handle(schedules);
        }

        /// <summary>
        /// Handle calls this while it holds FrontendLock. An unknown GUID is only logged, and any
        /// failure while deleting the frontend's queue is ignored after its entry has been removed.
        /// </summary>
        public static void DeregisterFrontend(string frontend_guid)
        {
            if (FrontendGuids.ContainsKey(frontend_guid))
            {
                FrontendGuids.Remove(frontend_guid);
                try
                {
                    MqManager.Session.DeleteDestination(MqManager.Session.GetQueue("Frontend-" + frontend_guid));
                }
                catch { }
            }
            else
            {
                DFService.logger.Error("Tried to deregister a frontend but we know no frontend: " + frontend_guid);
            }
        }
    }
}
