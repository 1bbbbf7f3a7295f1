/*
 * Test-side broker clients for the diagnostic service. FrontEnd sends requests to the "Backend"
 * queue and reads replies from its own queue, while Datalogger listens on per-serial test and
 * script queues and sends pings and text. Both hand each incoming message body to an Inbox, whose
 * Next blocks the test thread until a matching item arrives or time runs out. Replies that don't
 * match stay queued for a later Next, so call order matters, and FrontEnd.Send empties the inbox
 * first. Dataloggers are built in separate AppDomains through Start and used across the boundary
 * as proxies.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ActiveMqManager;
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;
using DiagnosticSharedModels.Requests;

namespace DiagnosticService.Tests
{
    /// <summary>Collects what arrives on one connection and waits for a matching item.</summary>
    public class Inbox<T>
    {
        /// <summary>
        /// Shared between the broker's delivery callbacks (Add) and the waiting test thread (Next);
        /// the list itself is both the lock and the Monitor object.
        /// </summary>
        readonly List<T> items = new List<T>();

        public void Add(T item)
        {
            // PulseAll wakes every waiting Next, so each one rescans for its own match.
            lock (items) { items.Add(item); Monitor.PulseAll(items); }
        }

        public void Clear()
        {
            lock (items) items.Clear();
        }

        /// <summary>
        /// Removes and returns the oldest matching item and leaves the others in place. On timeout
        /// it returns default(T), which is null for reference types. Monitor.Wait releases the lock
        /// while it waits, so Add can get in.
        /// </summary>
        public T Next(Func<T, bool> match, int seconds)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            lock (items)
            {
                while (true)
                {
                    int i = items.FindIndex(x => match(x));
                    if (i >= 0) { var found = items[i]; items.RemoveAt(i); return found; }
                    // The time left is worked out again on each pass, so a wake-up by a
                    // non-matching item doesn't stretch the total wait.
                    var left = deadline - DateTime.Now;
                    if (left <= TimeSpan.Zero) return default(T);
                    Monitor.Wait(items, left);
                }
            }
        }
    }

    /// <summary>A front end as 005 joins the service: requests on "Backend", replies on "Frontend-&lt;guid&gt;".</summary>
    public class FrontEnd : IDisposable
    {
        /// <summary>
        /// A new id for each instance. It names the reply queue and the connection, and it is
        /// stamped on each request so the replies come back here.
        /// </summary>
        public readonly string Guid = System.Guid.NewGuid().ToString();
        readonly Manager mq;
        readonly QueuePublisher backend = new QueuePublisher("Backend");
        readonly Inbox<object> inbox = new Inbox<object>();

        public FrontEnd()
        {
            mq = new Manager("127.0.0.1", "61616", Guid);
            // Every reply is cast to an object message, and its body goes into the inbox.
            mq.AddSubscriber(new QueueSubscriber("Frontend-" + Guid, m => inbox.Add(((IObjectMessage)m).Body)));
            mq.AddPublisher(backend);
            mq.Connect();
        }

        /// <summary>Forgets what came before, so the reply looked for next is not an older push.</summary>
        public void Send(FrontendRequest request)
        {
            inbox.Clear();
            request.FrontendGUID = Guid;
            backend.SendObject(request);
        }

        public T Next<T>(Func<T, bool> match, int seconds = 20) where T : class
        {
            // Items of other types are skipped rather than removed, so they remain for later
            // calls.
            return (T)inbox.Next(o => o is T && match((T)o), seconds);
        }

        public T Ask<T>(FrontendRequest request, Func<T, bool> match, int seconds = 20) where T : class
        {
            Send(request);
            return Next(match, seconds);
        }

        /// <summary>Asks again every 2 s until a reply matches.</summary>
        public T Poll<T>(Func<FrontendRequest> request, Func<T, bool> match, int seconds) where T : class
        {
            // Each round builds a fresh request and waits up to 2 s. Send empties the inbox each
            // time, so a late reply to an earlier round is dropped. The last round can run up to 2
            // s past the deadline.
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < deadline)
            {
                var reply = Ask(request(), match, 2);
                if (reply != null) return reply;
            }
            return null;
        }

        public void Dispose() { mq.Dispose(); }
    }

    /// <summary>
    /// A datalogger on the broker: pings, takes tests, asks for scripts, returns results. Each one lives in
    /// its own AppDomain, so its connection ids look like another process's (the service tells dataloggers
    /// apart by the "port-time" part of the connection id).
    /// </summary>
    public class Datalogger : MarshalByRefObject, IDisposable
    {
        public const string Type = "DL", Model = "X1";
        public readonly string Serial;
        readonly Manager mq;
        readonly Inbox<string> tests = new Inbox<string>();
        readonly Inbox<string> scripts = new Inbox<string>();

        public static Datalogger Start(string serial)
        {
            // Keeps back-to-back starts at least 5 ms apart before the new domain opens its
            // connection.
            Thread.Sleep(5);
            var domain = AppDomain.CreateDomain("Datalogger-" + serial, null, AppDomain.CurrentDomain.SetupInformation);
            // Runs the constructor inside the new domain with the serial as its argument and
            // returns a proxy to that instance.
            return (Datalogger)domain.CreateInstanceAndUnwrap(typeof(Datalogger).Assembly.FullName, typeof(Datalogger).FullName,
                false, 0, null, new object[] { serial }, null, null);
        }

        public Datalogger(string serial)
        {
            Serial = serial;
            mq = new Manager("127.0.0.1", "61616", "Datalogger-" + serial);
            // Queue names are Tests.<type>.<model>.<serial>, so serial "7" gives "Tests.DL.X1.7".
            // Messages are cast to ActiveMQ text messages.
            mq.AddSubscriber(new QueueSubscriber("Tests." + Type + "." + Model + "." + Serial, m => tests.Add(((ActiveMQTextMessage)m).Text)));
            mq.AddSubscriber(new QueueSubscriber("ReqTest." + Type + "." + Model + "." + Serial, m => scripts.Add(((ActiveMQTextMessage)m).Text)));
            mq.Connect();
        }

        /// <summary>
        /// A null lease keeps the proxy that the test holds from expiring.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Only tests whose text ends with the given ending are taken; the rest wait in the inbox.
        /// </summary>
        public string NextTest(string ending, int seconds) { return tests.Next(t => t.EndsWith(ending), seconds); }

        public string NextScript(int seconds) { return scripts.Next(t => true, seconds); }

        public void Ping(string ethernet_ip = "127.0.0.1", string wireless_ip = "127.0.0.1")
        {
            using (var producer = mq.Session.CreateProducer(new ActiveMQQueue("Ping")))
            {
                // The ping has an empty body; the machine identity and addresses travel only as
                // message properties.
                var message = producer.CreateBytesMessage(new byte[0]);
                message.Properties.SetString("M_TYPE", Type);
                message.Properties.SetString("M_MODEL", Model);
                message.Properties.SetString("M_SERIAL", Serial);
                message.Properties.SetString("E_IP_Address", ethernet_ip);
                message.Properties.SetString("W_IP_Address", wireless_ip);
                // Sent persistent at normal priority, with a one-minute time-to-live on the
                // broker.
                producer.Send(message, MsgDeliveryMode.Persistent, MsgPriority.Normal, TimeSpan.FromMinutes(1));
            }
        }

        public void SendText(string queue, string text)
        {
            using (var producer = mq.Session.CreateProducer(new ActiveMQQueue(queue)))
                producer.Send(producer.CreateTextMessage(text), MsgDeliveryMode.Persistent, MsgPriority.Normal, TimeSpan.FromMinutes(1));
        }

        public void Dispose() { mq.Dispose(); }
    }
}
