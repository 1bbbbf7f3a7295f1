/*
 * Checks the Manager wrapper against a live ActiveMQ broker. Each test builds one or more
 * Managers, registers subscribers and publishers, then calls Connect, sends through a publisher
 * and takes what arrives from a BlockingCollection that the subscriber's callback fills. Next
 * bounds every wait at ten seconds so a lost message fails the test instead of hanging it.
 * NextAdvisory builds on Next and skips advisories that belong to other clients. Destination and
 * client names get a GUID suffix, so runs sharing the broker do not read each other's messages.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;
using NUnit.Framework;

namespace ActiveMqManager.Tests
{
    /// <summary>
    /// Marked serializable so an instance can travel as the body of an object message and be
    /// rebuilt on the receiving side.
    /// </summary>
    [Serializable]
    public class Payload
    {
        public string Name;
        public int[] Values;
    }

    /// <summary>
    /// Runs against the ActiveMQ broker that stubs/Apache.NMS/broker/start-broker.sh starts on 127.0.0.1:61616.
    /// </summary>
    [TestFixture]
    public class ManagerTests
    {
        const string Host = "127.0.0.1", Port = "61616";

        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits without dashes, so Unique("Queue")
        /// returns "Queue-" followed by digits that are fresh on every call.
        /// </summary>
        static string Unique(string name)
        {
            return name + "-" + Guid.NewGuid().ToString("N");
        }

        static IMessage Next(BlockingCollection<IMessage> inbox)
        {
            IMessage message;
            // The timeout is in milliseconds. TryTake returns false once 10000 ms pass with
            // nothing queued, and the assertion then fails with the given text.
            Assert.IsTrue(inbox.TryTake(out message, 10000), "nothing arrived within 10 s");
            return message;
        }

        /// <summary>The next advisory whose data structure is a T matching the condition (others are skipped).</summary>
        static T NextAdvisory<T>(BlockingCollection<IMessage> inbox, Func<T, bool> condition) where T : class
        {
            // Loops until a match, taking one message through Next on each pass. It ends either
            // with a match or with Next's timeout failing the test. Advisories that don't match
            // are dropped, not put back.
            while (true)
            {
                IMessage message = Next(inbox);
                // Advisories arrive as a plain ActiveMQMessage that carries its payload in
                // DataStructure. The exact-type check fails on any text, bytes or object message
                // that lands in the same collection.
                Assert.AreEqual(typeof(ActiveMQMessage), message.GetType());
                var data = ((ActiveMQMessage)message).DataStructure as T;
                if (data != null && condition(data))
                    return data;
            }
        }

        [Test]
        public void QueueCarriesTextBytesAndObjectsAsTheirOwnMessageTypes()
        {
            string queue = Unique("Queue");
            var inbox = new BlockingCollection<IMessage>();
            using (var receiver = new Manager(Host, Port, Unique("receiver")))
            using (var sender = new Manager(Host, Port, Unique("sender")))
            {
                // In every test, subscribers and publishers are added to a Manager before its
                // Connect, never after.
                receiver.AddSubscriber(new QueueSubscriber(queue, inbox.Add));
                receiver.Connect();
                var publisher = new QueuePublisher(queue);
                sender.AddPublisher(publisher);
                sender.Connect();

                publisher.SendText("hello");
                publisher.Send(new byte[] { 1, 2, 3 });
                publisher.SendObject(new Payload { Name = "p", Values = new[] { 4, 5 } });
                // What a datalogger's ping looks like: bytes with string properties.
                using (var producer = publisher.Session.CreateProducer(new ActiveMQQueue(queue)))
                {
                    // This producer is created on the publisher's own session, so the ping goes
                    // over the sender's connection like the three messages before it. The
                    // connection-id checks at the end depend on that.
                    var ping = producer.CreateBytesMessage(Encoding.UTF8.GetBytes("ping"));
                    ping.Properties.SetString("M_TYPE", "DL");
                    ping.Properties.SetString("M_SERIAL", "42");
                    // Persistent delivery with a one-minute time to live, so the broker expires
                    // the ping if no consumer takes it within a minute.
                    producer.Send(ping, MsgDeliveryMode.Persistent, MsgPriority.Normal, TimeSpan.FromMinutes(1));
                }

                // The four are taken in send order, and the type assertions below expect exactly
                // that order.
                IMessage text = Next(inbox), bytes = Next(inbox), obj = Next(inbox), ping_in = Next(inbox);
                Assert.AreEqual(typeof(ActiveMQTextMessage), text.GetType());
                Assert.AreEqual("hello", ((ActiveMQTextMessage)text).Text);
                Assert.AreEqual(typeof(ActiveMQBytesMessage), bytes.GetType());
                // NUnit compares arrays element by element, so equal contents pass even though the
                // arrays are different instances.
                Assert.AreEqual(new byte[] { 1, 2, 3 }, ((ActiveMQBytesMessage)bytes).Content);
                Assert.AreEqual(typeof(ActiveMQObjectMessage), obj.GetType());
                var payload = (Payload)((IObjectMessage)obj).Body;
                Assert.AreEqual("p", payload.Name);
                Assert.AreEqual(new[] { 4, 5 }, payload.Values);
                Assert.AreEqual(typeof(ActiveMQBytesMessage), ping_in.GetType());
                var ping_bytes = (ActiveMQBytesMessage)ping_in;
                // Only BodyLength bytes of Content are decoded, which here are the four bytes of
                // "ping".
                Assert.AreEqual("ping", Encoding.UTF8.GetString(ping_bytes.Content, 0, (int)ping_bytes.BodyLength));
                Assert.AreEqual("DL", ping_bytes.Properties.GetString("M_TYPE"));
                Assert.AreEqual("42", ping_bytes.Properties.GetString("M_SERIAL"));

                // All came over the sender's one connection, whose id the message id starts with.
                string connection_id = ping_bytes.ProducerId.ConnectionId;
                StringAssert.StartsWith("ID:", connection_id);
                // These three were sent through the publisher's own methods, the ping through the
                // raw producer. Matching all of them to one connection id shows they share the
                // sender's connection.
                foreach (IMessage m in new[] { text, bytes, obj })
                {
                    Assert.AreEqual(connection_id, ((ActiveMQMessage)m).ProducerId.ConnectionId);
                    // The trailing colon keeps a longer connection id that merely begins with the
                    // same characters from passing.
                    StringAssert.StartsWith(connection_id + ":", m.NMSMessageId);
                }
            }
        }

        [Test]
        public void TopicPublisherReachesEverySubscriber()
        {
            string topic = Unique("Topic");
            var first = new BlockingCollection<IMessage>();
            var second = new BlockingCollection<IMessage>();
            using (var listeners = new Manager(Host, Port))
            using (var sender = new Manager(Host, Port))
            {
                // Both subscribers sit on the same topic in one Manager. Each gets its own copy of
                // every topic message, delivered into its own collection.
                listeners.AddSubscriber(new TopicSubscriber(topic, first.Add));
                listeners.AddSubscriber(new TopicSubscriber(topic, second.Add));
                // A topic subscriber only receives what is published while it is subscribed, so
                // the listeners connect before the sender publishes.
                listeners.Connect();
                var publisher = new TopicPublisher(topic);
                sender.AddPublisher(publisher);
                sender.Connect();

                publisher.SendText("to all");

                Assert.AreEqual("to all", ((ActiveMQTextMessage)Next(first)).Text);
                Assert.AreEqual("to all", ((ActiveMQTextMessage)Next(second)).Text);
            }
        }

        [Test]
        public void ConnectionAdvisoriesTellWhoConnectedAndWhichConnectionWentAway()
        {
            string queue = Unique("Ping"), client = Unique("datalogger");
            var advisories = new BlockingCollection<IMessage>();
            var pings = new BlockingCollection<IMessage>();
            using (var service = new Manager(Host, Port, Unique("Server")))
            {
                // The broker publishes a ConnectionInfo on this advisory topic when a connection
                // opens, and a RemoveInfo when it closes.
                service.AddSubscriber(new TopicSubscriber("ActiveMQ.Advisory.Connection", advisories.Add));
                service.AddSubscriber(new QueueSubscriber(queue, pings.Add));
                service.Connect();

                // Not in a using block, because it is disposed partway through to make the broker
                // announce its removal.
                var datalogger = new Manager(Host, Port, client);
                var publisher = new QueuePublisher(queue);
                datalogger.AddPublisher(publisher);
                datalogger.Connect();
                // Waits for this client's own ConnectionInfo, skipping the service's and any other
                // client's.
                NextAdvisory<ConnectionInfo>(advisories, info => info.ClientId == client);

                publisher.Send(new byte[] { 1 });
                // The datalogger's connection id is learned from the ProducerId of a message it
                // sent, then matched against the later RemoveInfo.
                string connection_id = ((ActiveMQBytesMessage)Next(pings)).ProducerId.ConnectionId;
                datalogger.Dispose();

                // A RemoveInfo's ObjectId is the id of the closed connection, compared here as a
                // string.
                NextAdvisory<RemoveInfo>(advisories, removed => removed.ObjectId.ToString() == connection_id);
            }
        }

        [Test]
        public void ChangeServerToADeadPortFailsAndBackToTheBrokerWorks()
        {
            // Port 0 lets the OS choose a free port. Stopping the listener right away leaves that
            // port with nothing listening, so a connect to it is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string dead_port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();

            string queue = Unique("Queue");
            var inbox = new BlockingCollection<IMessage>();
            using (var manager = new Manager(Host, Port))
            {
                // Registered before any Connect. The last lines show that the registrations still
                // work after a failed Connect and a second ChangeServer.
                manager.AddSubscriber(new QueueSubscriber(queue, inbox.Add));
                var publisher = new QueuePublisher(queue);
                manager.AddPublisher(publisher);

                manager.ChangeServer(Host, dead_port);
                // Pointing at the dead port makes Connect throw NMSConnectionException rather than
                // return.
                Assert.Throws<NMSConnectionException>(() => manager.Connect());

                manager.ChangeServer(Host, Port);
                manager.Connect();
                publisher.SendText("back");
                Assert.AreEqual("back", ((ActiveMQTextMessage)Next(inbox)).Text);
            }
        }
    }
}
