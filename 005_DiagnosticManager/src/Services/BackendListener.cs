/*
 * Routes each message from the server to the shared BackendStateResources by comparing the exact
 * runtime type of its object body. LoadResources must run before the first message, or the writes
 * go through a null field. Replies with machines, script tests, OIDs and schedules set a matching
 * init flag under InitResourcesLock, and HasAllInits turns true once all four have arrived. The
 * registration reply fills the static login properties, while test and SNMP results are stored
 * without the lock. Assigning a resources property publishes its event on the thread that calls
 * onMessage.
 */
using Apache.NMS;
using System;
using DiagnosticSharedModels.Replies;
using System.Windows;
using Prism.Mvvm;
using Prism.Commands;
using ActiveMqManager;
using DiagnosticSharedModels.Objects;
using System.Collections.ObjectModel;
using Prism.Events;
using DiagnosticManager.Events;
using DiagnosticManager.ViewModels;
using System.Collections.Generic;
using System.Linq;
using DiagnosticSharedModels.Requests;

namespace DiagnosticManager.Services
{
    /// <summary>
    /// Static listener for received messages from the server.
    /// </summary>
    public static class BackendListener
    {
        /// <summary>
        /// Resources situated in the backend.
        /// </summary>
        private static BackendStateResources resources;

        /// <summary>
        /// Each flag is set to true only by onMessage when its list arrives; nothing here sets one
        /// back to false.
        /// </summary>
        private static bool init_machines = false;
        private static bool init_scripts = false;
        private static bool init_oids = false;
        private static bool init_schedules = false;

        public static bool IsRegisterFinished { get; set; }
        public static bool IsLoginError { get; set; }
        public static string LoginError { get; set; }

        public static bool HasAllInits ()
        {
            return init_machines && init_scripts && init_oids && init_schedules;
        }
        /// <summary>
        /// Guards each init flag together with the collection assignment in the same branch, so
        /// code locking this object sees a flag and its collection change as one step.
        /// </summary>
        private static object init_resources_lock = new object();
        public static object InitResourcesLock
        {
            get
            {
                return init_resources_lock;
            }
            set
            {
                init_resources_lock = value;
            }
        }

        /// <summary>
        /// Load frontend resources.
        /// </summary>
        /// <param name="bck_resources">Backend objects interactable with ui.</param>
        public static void LoadResources (BackendStateResources bck_resources)
        {
            // Stores the reference that every branch of onMessage writes through, so this call
            // must come first.
            resources = bck_resources;
        }

        /// <summary>
        /// Handle client commands.
        /// </summary>
        /// <param name="message">Client command, which can be send from the server.</param>
        public static void onMessage(IMessage message)
        {
            // A message that is not an IObjectMessage makes this cast throw InvalidCastException.
            IObjectMessage objectMessage = (IObjectMessage)message;

            // Exact type comparison: a body of a derived type matches no branch, and a body of any
            // unlisted type is ignored.
            if (objectMessage.Body.GetType() == typeof(ReplyMachines))
            {
                lock (InitResourcesLock)
                {
                    init_machines = true;
                    ReplyMachines m = (ReplyMachines)objectMessage.Body;
                    // Sorted by Type, then Model, then Serial, so two machines of the same Type
                    // and Model are ordered by Serial.
                    resources.AvailableMachines = new ObservableCollection<Machine>(
                                m.Machines
                                 .OrderBy(o => o.Type)
                                 .ThenBy(o => o.Model)
                                 .ThenBy(o => o.Serial));
                }
            }
            else if (objectMessage.Body.GetType() == typeof(ReplyIsRegistered))
            {
                ReplyIsRegistered q = (ReplyIsRegistered)objectMessage.Body;
                // The error flag is the negation of the success flag, so a failed login gives
                // IsLoginError true with the server's text in LoginError.
                BackendListener.IsLoginError = !q.IsLoginSuccess;
                BackendListener.LoginError = q.LoginMessage;
                resources.IsSuperUser = q.IsSuperUser;

                // Set only after the login fields and IsSuperUser have been filled from this same
                // reply.
                BackendListener.IsRegisterFinished = true;
            }
            else if (objectMessage.Body.GetType() == typeof(ReplyScriptTestResult))
            {
                ReplyScriptTestResult srrObj = (ReplyScriptTestResult)objectMessage.Body;

                // Results replace the previous collection outright and touch no init flag or lock.
                resources.ScriptTestResults = new ObservableCollection<ScriptTestResult>(srrObj.ScriptTestResults);
                return;
            }
            else if (objectMessage.Body.GetType() == typeof(ReplySnmpResults))
            {
                ReplySnmpResults srrObj = (ReplySnmpResults)objectMessage.Body;
                resources.SnmpResults = srrObj;
                return;
            }
            else if (objectMessage.Body.GetType() == typeof(List<ScriptTest>))
            {
                lock (InitResourcesLock)
                {
                    init_scripts = true;
                    resources.AvailableScriptTests = new ObservableCollection<ScriptTest>((List<ScriptTest>)objectMessage.Body);
                }
            }
            else if(objectMessage.Body.GetType() == typeof(List<RegisteredOid>))
            {
                lock (InitResourcesLock)
                {
                    init_oids = true;
                    resources.RegisteredOids = new ObservableCollection<RegisteredOid>((List<RegisteredOid>)objectMessage.Body);
                }
            }
            else if (objectMessage.Body.GetType() == typeof(List<Schedule>))
            {
                lock (InitResourcesLock)
                {
                    init_schedules = true;
                    resources.Schedules = new ObservableCollection<Schedule>((List<Schedule>)objectMessage.Body);
                }
            }
        }
    }
}
