/*
 * Handles two kinds of datalogger messages from ActiveMQ and polls machines over SNMP. A test
 * request is answered with the stored script, sent to a queue named after the machine found from
 * the connection's pipe ID. A result string updates the matching stored result record and tells
 * the job runner. For each machine, an SnmpHarvester runs one timer that reads every registered
 * OID through the native SnmpManager wrapper. It then writes current values and change records,
 * switching between the two machine addresses when a read fails.
 */
using System;
using System.Collections.Generic;
using Apache.NMS;
using System.Text;
using ActiveMqManager;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DiagnosticService.DB;
using Apache.NMS.ActiveMQ.Commands;
using NHibernate.Criterion;
using DiagnosticSharedModels.Replies;
using DiagnosticSharedModels.Requests;
using DiagnosticService.UserDB;
using DiagnosticService.RequestHandlers;
using DiagnosticService.Scheduling;

namespace DiagnosticService
{
    /// <summary>
    /// Replies to a datalogger's request for a test script by sending the script back on that
    /// datalogger's own queue.
    /// </summary>
    public static class ReqTestListener
    {
        /// <summary>
        /// Must be set before any message arrives, because OnReqTest sends every reply through it.
        /// </summary>
        public static QueuePublisher Replier { get; set; }

        /// <summary>
        /// The message body holds the test GUID as text. The sending machine is found from the
        /// message ID, not from the body.
        /// </summary>
        public static void OnReqTest(IMessage message)
        {
            //Retrieve ID from message we received.
            string text = "";
            // Types are compared exactly, so a subclass of these types matches no branch. In that
            // case text stays empty, and parsing it as a GUID later throws, which the catch below
            // logs.
            if (message.GetType() == typeof(IObjectMessage))
            {
                IObjectMessage objectmessage = message as IObjectMessage;
                text = (string)objectmessage.Body;
            }
            else if (message.GetType() == typeof(ActiveMQTextMessage))
            {
                ActiveMQTextMessage textmessage = message as ActiveMQTextMessage;
                text = (string)textmessage.Text;
            }
            else if (message.GetType() == typeof(ActiveMQObjectMessage))
            {
                ActiveMQObjectMessage objectmessage = message as ActiveMQObjectMessage;
                text = (string)objectmessage.Body;
            }
            else if (message.GetType() == typeof(ActiveMQBytesMessage))
            {
                ActiveMQBytesMessage objectmessage = message as ActiveMQBytesMessage;
                // Only the first BodyLength bytes of Content are decoded, as UTF-8.
                text = (string)Encoding.UTF8.GetString(objectmessage.Content, 0, (int)objectmessage.BodyLength);
            }

            //Correctly determine the PIPE ID.
            var end = message.NMSMessageId.Split(':')[1].Split('-');
            // With a message ID of "ID:host-123-456-1:1:1", the part after the first colon is
            // "host-123-456-1". Splitting it on '-' gives four pieces, and the third-from-last and
            // second-from-last give "123-456".
            string pipe_id = end[end.Length - 3] + "-" + end[end.Length - 2];
            
            //Grab Machine from db.
            Machine m = Machine.FindByPipeId(pipe_id);
            if(m != null)
            {
                // Parsing the body as a GUID and the database lookup can both throw. The catch
                // logs the failure and no reply is sent.
                try
                {
                    //Read script from database.
                    ScriptTest t = ScriptTest.FindFirst(Restrictions.Eq("ID", new Guid(text)));
                    if (t != null)
                    {
                        // Carriage returns are removed so the script goes out with LF-only line
                        // breaks. The reply is "<test ID>;<script>", sent to the queue
                        // "ReqTest.<Type>.<Model>.<Serial>" built from the machine record.
                        string test_text = t.Contents.Replace("\r", string.Empty);
                        //Send Script to Datalogger (Contents of script)
                        Replier.SendText(t.ID + ";" + test_text, new ActiveMQQueue("ReqTest." + m.Type + "." + m.Model + "." + m.Serial));
                    }
                    else
                    {
                        // Reformatting the parsed GUID logs it in standard form, whatever casing
                        // or braces the request used.
                        DFService.logger.Error("A Datalogger requested a test with ID: " + new Guid(text).ToString() + " but we have no such test.");
                    }
                }
                catch(Exception e)
                {
                    DFService.logger.Error("A Datalogger requested a test with ID: " + text + ". An exception occured and we were unable to respond. Exception read: " + e.Message);
                }
            }
            else
            {
                DFService.logger.Error("A Datalogger requested a test with ID: " + text + ". We are unable to respond as we cannot determine the datalogger to send the test to by the PIPE ID of the datalogger connection.");
            }
        }
    }

    /// <summary>
    /// Records a datalogger's test result on its existing result row and notifies the job runner.
    /// </summary>
    public static class ResultListener
    {
        /// <summary>
        /// Optional. When it is null, results are still stored but no notification is sent.
        /// </summary>
        public static JobRunner JobRunner { get; set; }

        /// <summary>
        /// Expects "&lt;request GUID&gt;;&lt;Unix seconds&gt;;&lt;return code&gt;;&lt;message&gt;"
        /// in any of the body types that OnReqTest also accepts.
        /// </summary>
        public static void OnResult(IMessage message)
        {
            //Retrieve ID from message we received.
            string text = "";
            if (message.GetType() == typeof(IObjectMessage))
            {
                IObjectMessage objectmessage = message as IObjectMessage;
                text = (string)objectmessage.Body;
            }
            else if (message.GetType() == typeof(ActiveMQTextMessage))
            {
                ActiveMQTextMessage textmessage = message as ActiveMQTextMessage;
                text = (string)textmessage.Text;
            }
            else if (message.GetType() == typeof(ActiveMQObjectMessage))
            {
                ActiveMQObjectMessage objectmessage = message as ActiveMQObjectMessage;
                text = (string)objectmessage.Body;
            }
            else if (message.GetType() == typeof(ActiveMQBytesMessage))
            {
                ActiveMQBytesMessage objectmessage = message as ActiveMQBytesMessage;
                text = (string)Encoding.UTF8.GetString(objectmessage.Content, 0, (int)objectmessage.BodyLength);
            }

            //Extract results
            string[] results = text.Split(new char[] { ';' }, 4);
            // The split stops at four parts, so the message may itself contain ';'. For
            // "g;60;0;OK;done", the message is "OK;done". Fewer than four parts is only logged.
            if(results.Length == 4)
            {
                try
                {
                    // The result row is looked up by request ID and must already exist. This
                    // listener never creates one.
                    ScriptTestResult result = ScriptTestResult.FindFirst(Restrictions.Eq("RequestID", new Guid(results[0])));
                    if(result != null)
                    {
                        // Field 1 counts seconds from the Unix epoch in UTC. A value of 60 gives
                        // one minute past the epoch, which is then converted to local server time.
                        result.RunTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Convert.ToInt64(results[1])).ToLocalTime();
                        // A non-integer code or time throws here or above. The catch logs it, and
                        // the row is left unsaved.
                        result.ReturnCode = int.Parse(results[2]);
                        result.ReturnMessage = results[3];
                        result.ReceivedTime = DateTime.Now;
                        result.Update();
                        // The notification comes after Update, so anything reacting to it can read
                        // the stored result.
                        if(JobRunner != null) JobRunner.NotifyResult(result.RequestID);
                    }
                    else
                    {
                        DFService.logger.Warn("A result was required to be created in the database before receiving a result from a datalogger.");
                    }
                }
                catch(Exception e)
                {
                    DFService.logger.Error("An exception occured while listening for results. Exception read: " + e.Message);
                }
            }
            else
            {
                DFService.logger.Error("Received results in a strange format from datalogger. Receive data was: " + text + Environment.NewLine + "    WE REQUIRE 4 SECTIONS SEPARATED BY ;");
            }
        }
    }

    /// <summary>
    /// Polls one machine over SNMP on a timer and keeps its stored current values and change
    /// history up to date. The timers are created stopped, so Start must be called before any
    /// polling happens.
    /// </summary>
    public class SnmpHarvester : IDisposable
    {
        /// <summary>
        /// Each entry holds the timer, its interval in seconds, and the lock that stops that
        /// timer's callbacks from overlapping.
        /// </summary>
        private List<Tuple<System.Threading.Timer, int, object>> _timers = new List<Tuple<System.Threading.Timer, int,object>>();
        /// <summary>
        /// Static, so it is shared by all harvesters. The setter replaces the whole dictionary.
        /// </summary>
        private static Dictionary<Guid, SnmpHarvester> active_harvesters = new Dictionary<Guid, SnmpHarvester>();
        private object timer_lock = new object();
        /// <summary>
        /// Guards preferred_ip, alternate_ip and session_details, so that a failover swap and an
        /// SNMP get never interleave.
        /// </summary>
        private object session_lock = new object();

        public static Dictionary<Guid, SnmpHarvester> ActiveHarvesters
        {
            get
            {
                return active_harvesters;
            }

            set
            {
                active_harvesters = value;
            }
        }

        /// <summary>
        /// Setting this rebuilds the session right away, so the next poll uses the new address.
        /// </summary>
        public string PreferredIp
        {
            get
            {
                return preferred_ip;
            }

            set
            {
                preferred_ip = value;
                session_details = new SnmpManager.SessionDetails() { host_addr = preferred_ip, community_name = "public" };
            }
        }

        /// <summary>
        /// Setting this does not touch the session. The new address is used only after a failover
        /// swaps it in.
        /// </summary>
        public string AlternateIp
        {
            get
            {
                return alternate_ip;
            }

            set
            {
                alternate_ip = value;
            }
        }

        Machine machine;
        string preferred_ip;
        string alternate_ip;
        SnmpManager.SessionDetails session_details;

        /// <summary>
        /// The machine's Ethernet address is tried first and its wireless address is the fallback.
        /// </summary>
        public SnmpHarvester(Machine machine)
        {
            DFService.logger.Debug("Machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ". Setting up SNMP Harvester.");
            this.machine = machine;
            preferred_ip = machine.EthernetIp;
            alternate_ip = machine.WirelessIp;
            session_details = new SnmpManager.SessionDetails() { host_addr = preferred_ip, community_name = "public" };
            refresh_timers();
        }

        /// <summary>
        /// A due time of 0 fires a poll at once, then repeats every interval. For example, 30
        /// seconds becomes 30000 ms.
        /// </summary>
        public void Start()
        {
            DFService.logger.Debug("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") Starting all timers.");
            foreach (Tuple<System.Threading.Timer, int, object> t in _timers)
            {
                t.Item1.Change(0, (int)TimeSpan.FromSeconds(t.Item2).TotalMilliseconds);
            }
        }

        /// <summary>
        /// A due time and period of -1 disable the timers without disposing them, so Start can
        /// resume them.
        /// </summary>
        public void Stop()
        {
            DFService.logger.Debug("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") Stopping all timers.");
            foreach (Tuple<System.Threading.Timer, int, object> t in _timers)
            {
                t.Item1.Change(-1, -1);
            }
        }

        /// <summary>
        /// Rebuilds the timers under timer_lock, so no get can run while the list is being
        /// replaced.
        /// </summary>
        private void refresh_timers()
        {
            DFService.logger.Debug("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") Waiting for timer lock.");
            lock (timer_lock)
            {
                Stop();
                clear_timers(); //Deletes all timers.
                
                var interval = AppDetails.IntervalTime;
                // The OID list is read once here. OIDs registered later are not polled until the
                // timers are rebuilt.
                var oids = RegisteredOid.FindAll().Select(x => x.SnmpOID).ToList();
                var request_lock = new object();
                _timers.Add(new Tuple<System.Threading.Timer, int, object>(create_timer(interval, request_lock, oids), interval, request_lock));
            }
        }

        /// <summary>
        /// The timer is created with an infinite due time, so it stays idle until Start changes it.
        /// </summary>
        private System.Threading.Timer create_timer(int seconds, object request_lock, List<string> oids)
        {
            DFService.logger.Debug("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") Adding SNMP Harvest timer. Interval: " + seconds + " Oids: " + string.Join(";" + Environment.NewLine, oids));
            return new System.Threading.Timer(
                (e) =>
                {
                    // If the previous callback still holds the lock, this tick is skipped rather
                    // than queued.
                    if (System.Threading.Monitor.TryEnter(request_lock))
                    {
                        try
                        {
                            try_snmp_get(oids);
                        }
                        catch(Exception)
                        {
                            // After one failure, the other address is tried once. If that also
                            // fails, the second swap restores the original address for the next
                            // tick.
                            failover_session();
                            try
                            {
                                try_snmp_get(oids);
                            }
                            catch (Exception)
                            {
                                failover_session();
                            }
                        }
                        finally
                        {
                            System.Threading.Monitor.Exit(request_lock);
                        }
                    }
                }, null, System.Threading.Timeout.Infinite, (int)TimeSpan.FromSeconds(seconds).TotalMilliseconds);
        }

        /// <summary>
        /// Disposes each timer. Start and Stop act only on what is in the list, so after this they
        /// do nothing until timers are added again.
        /// </summary>
        private void clear_timers()
        {
            DFService.logger.Debug("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") Clearing timers.");
            foreach (Tuple<System.Threading.Timer, int, object> t in _timers)
            {
                t.Item1.Dispose();
            }
            _timers.Clear();
        }

        /// <summary>
        /// Exchanges the two addresses and rebuilds the session under session_lock, so a get in
        /// progress keeps the session it started with.
        /// </summary>
        private void failover_session()
        {
            lock (session_lock)
            {
                var temp = preferred_ip;
                preferred_ip = alternate_ip;
                alternate_ip = temp;
                session_details = new SnmpManager.SessionDetails() { host_addr = preferred_ip, community_name = "public" };
                DFService.logger.Info("Failed to do an SNMP get with the current session. Switching to failover session. New host address: " + session_details.host_addr);
            }
        }

        private void try_snmp_get(List<string> oids)
        {
            DFService.logger.Debug("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") SNMP Get. Oids: " + string.Join(";" + Environment.NewLine, oids));
            DFService.logger.Info("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") SNMP Get. Oids count: " + oids.Count());
            // The locks are always taken in the order timer_lock then session_lock. Storing the
            // results happens while both are held.
            lock (timer_lock)
            {
                lock (session_lock)
                {
                    var results = SnmpManager.Get(oids, session_details);
                    HandleResults(results);
                }
            }
        }

        /// <summary>
        /// Applies one poll to the database. Values for known OIDs are updated, and OIDs with no
        /// current-value row yet get new rows. All rows from one poll share the same sample time.
        /// </summary>
        private void HandleResults(List<SnmpManager.Message> messages)
        {
            DateTime time_of_results = DateTime.Now;
            Dictionary<string, string> results = new Dictionary<string, string>();
            foreach (SnmpManager.Message m in messages)
            {
                DFService.logger.Debug("SnmpHarvester (machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + ") Result. Name: " + m.name + " Value: " + m.value);
                // If the same name appears twice, the later value wins.
                results[m.name] = m.value;
            }

            var current_values = machine.FindStaticCurrentValues();
            foreach(SNMPStaticCurrVal currval in current_values)
            {
                // currval.OID holds the registered OID's database ID, which is then mapped to its
                // SNMP OID string.
                var oid = RegisteredOid.Find(currval.OID);

                // A change record is written only when the value differs. The sample time and data
                // are updated either way.
                if (results.ContainsKey(oid.SnmpOID))
                {
                    //If our value has changed from what is recorded then store new value in change table.
                    if(results[oid.SnmpOID] != currval.Data)
                    {
                        // The change record is created before Data is overwritten.
                        var chval = currval.createChangeVal();
                        chval.Create();
                    }
                    //Update current value.
                    currval.SampleTime = time_of_results;
                    currval.Data = results[oid.SnmpOID];
                    currval.Update();
                    // Removing the handled key leaves only names with no current-value row for the
                    // loop below.
                    results.Remove(oid.SnmpOID);
                }
            }

            //If we have values remaining that we don't have stored (new ones).
            foreach(string oid_value in results.Keys)
            {
                // Returned names that are not registered OIDs are skipped.
                var oid = RegisteredOid.FindBySnmpOid(oid_value);
                if(oid != null)
                {
                    var currval = new SNMPStaticCurrVal();
                    currval.Data = results[oid_value];
                    currval.SampleTime = time_of_results;
                    currval.MachineID = machine.ID;
                    currval.OID = oid.ID;
                    currval.Create();

                    // A new value also gets a change record, so the history starts at the first
                    // sample.
                    var chval = currval.createChangeVal();
                    chval.Create();
                }
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Safe to call more than once. Only the first call with disposing true stops and disposes
        /// the timers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Stop();
                    clear_timers();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// Wraps the native SnmpManager.dll functions behind one managed Get call.
    /// </summary>
    public static class SnmpManager
    {
        /// <summary>
        /// The Cdecl calling convention must match how the native library exports these functions.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SnmpManager.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void snmp_init();

        /// <summary>
        /// Returns a status code and a handle to native message storage. The handle is passed to
        /// interpret_messages and then to free_messages.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SnmpManager.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern int get_many([System.Runtime.InteropServices.In]string[] str_array, int length, out IntPtr message_handle, SessionDetails details);

        /// <summary>
        /// Gives the number of messages and a pointer to a contiguous array of Message structs
        /// inside the handle's storage.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SnmpManager.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void interpret_messages(IntPtr message_handle, out int num_results, out IntPtr results);

        /// <summary>
        /// Releases the storage behind the handle. Pointers from interpret_messages are invalid
        /// after this call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SnmpManager.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void free_messages(IntPtr message_handle);

        /// <summary>
        /// Sequential layout with LPStr fields means the field order must match the native struct.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class SessionDetails
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string host_addr;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string community_name;
        }

        /// <summary>
        /// Layout is three ANSI string pointers, in this order, to match the native struct.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class Message
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string name;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string value;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string type;
        }

        /// <summary>
        /// Reads all the messages before checking the status, because on failure the error text is
        /// built from those same messages.
        /// </summary>
        public static List<Message> Get(List<string> oids, SessionDetails session_details)
        {
            List<Message> strs = new List<Message>();
            IntPtr message_handle;
            // A non-zero status does not stop the messages being read and freed. It is acted on
            // only after the handle has been freed.
            int status = get_many(oids.ToArray(), oids.Count, out message_handle, session_details);
            try
            {
                int num_results;
                IntPtr results;
                interpret_messages(message_handle, out num_results, out results);
                
                // Three pointer fields give a stride of 24 bytes in a 64-bit process and 12 in a
                // 32-bit one. For example, the third entry starts 48 bytes past the first on
                // 64-bit.
                int int_results_size = Marshal.SizeOf(typeof(Message));
                for (int i = 0; i < num_results; i++)
                {
                    // PtrToStructure copies the native strings into managed strings, so msg stays
                    // usable after free_messages.
                    var msg = (Message)Marshal.PtrToStructure(results, typeof(Message));
                    strs.Add(msg);
                    results = new IntPtr(results.ToInt64() + int_results_size);
                }

                // Freed here on success and in the catch on failure, so the handle is released
                // before Get returns or throws.
                free_messages(message_handle);
                
            }
            catch (Exception e)
            {
                free_messages(message_handle);
                throw e;
            }
            // On a non-zero status, each message's value is added with a leading space to form the
            // exception text. For example, "timeout" and "no response" give " timeout no
            // response".
            if (status == 0)
                return strs;
            else
            {
                string error = "";
                foreach (Message s in strs)
                    error += " " + s.value;
                throw new Exception(error);
            }
        }
    }
}
