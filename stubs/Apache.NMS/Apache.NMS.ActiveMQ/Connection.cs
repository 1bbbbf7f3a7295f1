// Stands in for the Apache.NMS.ActiveMQ provider (package not served here): a small OpenWire client
// for a real ActiveMQ broker. One TCP connection per IConnection; each session delivers to its
// consumers' listeners on its own thread and acknowledges each message after the listener returns
// (auto-acknowledge). Control commands and (persistent) sends wait for the broker's response.
// A "failover:" URI keeps retrying the first connect for up to StartupTimeout; a lost connection
// is not re-established.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;
using Apache.NMS.ActiveMQ.Util;
using Apache.NMS.Util;

namespace Apache.NMS.ActiveMQ
{
    /// <summary>Takes "tcp://host:port" or "failover://(tcp://host:port)".</summary>
    public class ConnectionFactory : IConnectionFactory
    {
        private readonly string uri, host;
        private readonly int port;
        private readonly bool failover;

        public ConnectionFactory(string uri)
        {
            Match m = Regex.Match(uri, @"^(failover:(//)?\(?)?tcp://([^:/()]+):(\d+)");
            if (!m.Success)
                throw new NMSException("Unsupported broker URI: " + uri);
            this.uri = uri;
            failover = m.Groups[1].Success;
            host = m.Groups[3].Value;
            port = int.Parse(m.Groups[4].Value);
        }

        public IConnection CreateConnection()
        {
            return new Connection(uri, host, port, failover);
        }
    }

    public class Connection : IConnection
    {
        // "ID:host-port-time-n:seq", the form the broker and other clients use (callers split it).
        private static readonly string idPrefix = "ID:" + Dns.GetHostName() + "-" + Process.GetCurrentProcess().Id + "-"
            + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-0:";
        private static long connectionCount;
        private static readonly TimeSpan StartupTimeout = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);

        private class Pending { public readonly ManualResetEventSlim Done = new ManualResetEventSlim(); public string Error; }

        private readonly string uri, host;
        private readonly int port;
        private readonly bool failover;
        internal readonly string Id = idPrefix + Interlocked.Increment(ref connectionCount);
        private TcpClient tcp;
        private Stream stream;
        private readonly object writeLock = new object();
        private readonly Dictionary<int, Pending> pending = new Dictionary<int, Pending>();
        internal readonly ConcurrentDictionary<string, MessageConsumer> Consumers = new ConcurrentDictionary<string, MessageConsumer>();
        private readonly List<Session> sessions = new List<Session>();
        private int commandCount;
        private long sessionCount;
        private string clientId;
        private volatile bool started, closed;
        private volatile string failure;

        internal Connection(string uri, string host, int port, bool failover)
        {
            this.uri = uri; this.host = host; this.port = port; this.failover = failover;
        }

        public string ClientId
        {
            get { return clientId; }
            set
            {
                if (started) throw new NMSException("The client id must be set before the connection is started");
                clientId = value;
            }
        }

        public bool IsStarted { get { return started; } }

        internal bool IsOpen { get { return stream != null && failure == null && !closed; } }

        public void Start()
        {
            if (started) return;
            if (closed) throw new NMSConnectionException("The connection is closed");
            Open();
            // The broker refuses a connection without client id; NMS makes one up as well.
            if (clientId == null) clientId = Id;
            Request(T.ConnectionInfo, w =>
            {
                w.ConnectionId(Id); w.Str(clientId); w.Str(null); w.Str(null); w.Null();
                w.Bool(false); w.Bool(false); w.Bool(true); w.Bool(failover); w.Bool(false); w.Str(null);
            });
            started = true;
        }

        private void Open()
        {
            DateTime deadline = DateTime.UtcNow + StartupTimeout;
            int delay = 10;
            while (true)
            {
                tcp = new TcpClient { NoDelay = true };
                try
                {
                    tcp.Connect(host, port);
                    stream = tcp.GetStream();
                    break;
                }
                catch (SocketException e)
                {
                    tcp.Close();
                    if (!failover || DateTime.UtcNow.AddMilliseconds(delay) > deadline)
                        throw new NMSConnectionException("Could not connect to the broker at " + uri + ": " + e.Message, e);
                    Thread.Sleep(delay);
                    delay = Math.Min(delay * 2, 1000);
                }
            }

            // Loose encoding, no cache, no stack traces, no inactivity monitor.
            var props = new WireWriter(false);
            props.Int(5);
            foreach (string flag in new[] { "TightEncodingEnabled", "CacheEnabled", "SizePrefixDisabled", "StackTraceEnabled" })
            {
                props.Utf(flag); props.Byte(1); props.Bool(false);
            }
            props.Utf("MaxInactivityDuration"); props.Byte(6); props.Long(0);
            var info = new WireWriter();
            info.Byte(T.WireFormatInfo); info.Raw(Encoding.ASCII.GetBytes("ActiveMQ")); info.Int(12); info.Bytes(props.ToArray());
            Write(info.Finish());

            new Thread(ReadLoop) { IsBackground = true, Name = "OpenWire reader " + Id }.Start();
        }

        private void Write(byte[] frame)
        {
            try
            {
                lock (writeLock) stream.Write(frame, 0, frame.Length);
            }
            catch (Exception e)
            {
                throw new NMSConnectionException("Lost the connection to the broker at " + uri + ": " + e.Message, e);
            }
        }

        /// <summary>Sends a command and waits for the broker's response; an exception response throws.</summary>
        internal void Request(byte type, Action<WireWriter> body)
        {
            int id = Interlocked.Increment(ref commandCount);
            var p = new Pending();
            lock (pending)
            {
                if (failure != null) throw new NMSConnectionException(failure);
                pending[id] = p;
            }
            var w = new WireWriter();
            w.Command(type, id, true);
            body(w);
            Write(w.Finish());
            bool answered = p.Done.Wait(RequestTimeout);
            lock (pending) pending.Remove(id);
            if (!answered) throw new NMSException("The broker did not answer within " + RequestTimeout);
            if (p.Error != null) throw new NMSException(p.Error);
        }

        internal void Oneway(byte type, Action<WireWriter> body)
        {
            var w = new WireWriter();
            w.Command(type, Interlocked.Increment(ref commandCount), false);
            body(w);
            Write(w.Finish());
        }

        private void ReadLoop()
        {
            try
            {
                byte[] size = new byte[4];
                while (true)
                {
                    ReadFully(size);
                    byte[] body = new byte[(size[0] << 24) | (size[1] << 16) | (size[2] << 8) | size[3]];
                    ReadFully(body);
                    Frame f;
                    try { f = new WireReader(body).ReadFrame(); }
                    catch (Exception e) { Trace.TraceError("OpenWire: skipped a frame: " + e.Message); continue; }

                    if (f.Type == T.Response || f.Type == T.ExceptionResponse)
                    {
                        Pending p;
                        lock (pending) pending.TryGetValue(f.CorrelationId, out p);
                        if (p != null) { p.Error = f.Error; p.Done.Set(); }
                    }
                    else if (f.Type == T.MessageDispatch)
                    {
                        MessageConsumer consumer;
                        if (f.Message != null && Consumers.TryGetValue(f.ConsumerId.ToString(), out consumer))
                            consumer.Dispatch(f.Message);
                    }
                    else if (f.Type == T.KeepAlive && f.ResponseRequired)
                        Oneway(T.KeepAlive, w => { });
                    else if (f.Type == T.ConnectionError)
                        throw new IOException(f.Error);
                    else if (f.Type == T.Shutdown)
                        throw new IOException("The broker shut down");
                }
            }
            catch (Exception e)
            {
                lock (pending)
                {
                    failure = "Lost the connection to the broker at " + uri + ": " + e.Message;
                    foreach (Pending p in pending.Values) { p.Error = failure; p.Done.Set(); }
                }
            }
        }

        private void ReadFully(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) <= 0)
                    throw new EndOfStreamException("connection closed");
        }

        public ISession CreateSession()
        {
            if (!started) Start();
            var session = new Session(this, Interlocked.Increment(ref sessionCount));
            Request(T.SessionInfo, w => w.SessionId(Id, session.Id));
            lock (sessions) sessions.Add(session);
            return session;
        }

        internal void DeleteDestination(ActiveMQDestination destination)
        {
            Request(T.DestinationInfo, w =>
            {
                w.ConnectionId(Id); w.Destination(destination); w.Byte(1); w.Long(0); w.Null();
            });
        }

        internal void Remove(Action<WireWriter> objectId)
        {
            if (IsOpen)
                Request(T.RemoveInfo, w => { objectId(w); w.Long(-1); });
        }

        public void Close()
        {
            if (closed) return;
            lock (sessions)
                foreach (Session session in sessions) session.Stop();
            try
            {
                Remove(w => w.ConnectionId(Id));
                if (IsOpen) Oneway(T.Shutdown, w => { });
            }
            catch (NMSException) { }
            closed = true;
            started = false;
            if (tcp != null) tcp.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class Session : ISession
    {
        internal readonly Connection Connection;
        internal readonly long Id;
        private long consumerCount, producerCount;
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly List<MessageConsumer> consumers = new List<MessageConsumer>();
        private bool closed;

        internal Session(Connection connection, long id)
        {
            Connection = connection;
            Id = id;
            new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception e) { Trace.TraceError("NMS session " + Id + ": " + e); }
                }
            }) { IsBackground = true, Name = "NMS session " + Id }.Start();
        }

        internal void Enqueue(Action action)
        {
            if (!work.IsAddingCompleted)
                try { work.Add(action); } catch (InvalidOperationException) { }
        }

        internal void Stop()
        {
            work.CompleteAdding();
        }

        public IMessageProducer CreateProducer(IDestination destination)
        {
            var id = new ProducerId { ConnectionId = Connection.Id, SessionId = Id, Value = Interlocked.Increment(ref producerCount) };
            var producer = new MessageProducer(Connection, id, (ActiveMQDestination)destination);
            Connection.Request(T.ProducerInfo, w =>
            {
                w.ProducerId(id); w.Destination((ActiveMQDestination)destination); w.Null(); w.Bool(false); w.Int(0);
            });
            return producer;
        }

        public IMessageConsumer CreateConsumer(IDestination destination)
        {
            var id = new ConsumerId { ConnectionId = Connection.Id, SessionId = Id, Value = Interlocked.Increment(ref consumerCount) };
            var consumer = new MessageConsumer(this, id);
            Connection.Consumers[id.ToString()] = consumer;
            lock (consumers) consumers.Add(consumer);
            Connection.Request(T.ConsumerInfo, w =>
            {
                w.ConsumerId(id); w.Bool(false); w.Destination((ActiveMQDestination)destination);
                w.Int(1000); w.Int(0); w.Bool(true);                        // prefetch, pending limit, dispatch async
                w.Str(null); w.Str(null); w.Str(null);                      // selector, client id, subscription name
                w.Bool(false); w.Bool(false); w.Bool(false); w.Byte(0);     // no-local, exclusive, retroactive, priority
                w.Null(); w.Null(); w.Bool(false); w.Bool(false); w.Bool(false); w.Null();
            });
            return consumer;
        }

        public IObjectMessage CreateObjectMessage(object body)
        {
            return new ActiveMQObjectMessage { Body = body };
        }

        public IQueue GetQueue(string name)
        {
            return new ActiveMQQueue(name);
        }

        public void DeleteDestination(IDestination destination)
        {
            Connection.DeleteDestination((ActiveMQDestination)destination);
        }

        public void Close()
        {
            if (closed) return;
            closed = true;
            lock (consumers)
                foreach (MessageConsumer consumer in consumers) consumer.Close();
            Connection.Remove(w => w.SessionId(Connection.Id, Id));
            Stop();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class MessageProducer : IMessageProducer
    {
        private readonly Connection connection;
        private readonly ProducerId id;
        private readonly ActiveMQDestination destination;
        private long sequence;
        private bool closed;

        internal MessageProducer(Connection connection, ProducerId id, ActiveMQDestination destination)
        {
            this.connection = connection; this.id = id; this.destination = destination;
        }

        public ITextMessage CreateTextMessage(string text)
        {
            return new ActiveMQTextMessage { Text = text };
        }

        public IBytesMessage CreateBytesMessage(byte[] body)
        {
            return new ActiveMQBytesMessage { Content = body };
        }

        public void Send(IMessage message, MsgDeliveryMode deliveryMode, MsgPriority priority, TimeSpan timeToLive)
        {
            var m = (ActiveMQMessage)message;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            m.ProducerId = id;
            m.destination = destination;
            m.messageId = new MessageId { ProducerId = id, ProducerSequenceId = Interlocked.Increment(ref sequence) };
            m.persistent = deliveryMode == MsgDeliveryMode.Persistent;
            m.priority = (byte)priority;
            m.timestamp = now;
            m.expiration = timeToLive > TimeSpan.Zero ? now + (long)timeToLive.TotalMilliseconds : 0;
            // Every send waits here for the broker's response, whatever the delivery mode. The
            // real provider by default sends non-persistent messages outside a transaction
            // asynchronously, without waiting.
            connection.Request(m.WireType, w => w.Message(m));
        }

        public void Dispose()
        {
            if (closed) return;
            closed = true;
            connection.Remove(w => w.ProducerId(id));
        }
    }

    public class MessageConsumer : IMessageConsumer
    {
        private readonly Session session;
        private readonly ConsumerId id;
        private readonly Queue<ActiveMQMessage> waiting = new Queue<ActiveMQMessage>();
        private MessageListener listener;
        private bool closed;

        internal MessageConsumer(Session session, ConsumerId id)
        {
            this.session = session; this.id = id;
        }

        /// <summary>Messages that arrived before a listener was added are delivered to it then.</summary>
        public event MessageListener Listener
        {
            add { lock (waiting) listener += value; session.Enqueue(Deliver); }
            remove { lock (waiting) listener -= value; }
        }

        internal void Dispatch(ActiveMQMessage message)
        {
            lock (waiting) waiting.Enqueue(message);
            session.Enqueue(Deliver);
        }

        // Runs on the session thread.
        private void Deliver()
        {
            while (true)
            {
                ActiveMQMessage m;
                MessageListener l;
                lock (waiting)
                {
                    if (closed || listener == null || waiting.Count == 0) return;
                    m = waiting.Dequeue();
                    l = listener;
                }
                try { l(m); }
                catch (Exception e) { Trace.TraceError("NMS message listener: " + e); }
                if (session.Connection.IsOpen)
                    session.Connection.Oneway(T.MessageAck, w =>
                    {
                        w.Destination(m.destination); w.Null(); w.ConsumerId(id); w.Byte(2);   // standard ack
                        w.MessageId(m.messageId); w.MessageId(m.messageId); w.Int(1); w.Null();
                    });
            }
        }

        public void Close()
        {
            lock (waiting)
            {
                if (closed) return;
                closed = true;
            }
            MessageConsumer ignored;
            session.Connection.Consumers.TryRemove(id.ToString(), out ignored);
            session.Connection.Remove(w => w.ConsumerId(id));
        }

        public void Dispose()
        {
            Close();
        }
    }
}
