// Stands in for Apache.NMS.ActiveMQ.Commands (package Apache.NMS.ActiveMQ, not served here): the
// OpenWire data the code reads. Messages arrive as their exact OpenWire class; broker advisories
// carry a ConnectionInfo/ConsumerInfo/RemoveInfo as DataStructure.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Apache.NMS;
using Apache.NMS.Util;

namespace Apache.NMS.ActiveMQ.Commands
{
    public abstract class ActiveMQDestination : IDestination
    {
        public string PhysicalName { get; private set; }
        internal abstract byte WireType { get; }
        protected ActiveMQDestination(string name) { PhysicalName = name; }
        public void Dispose() { }
        public override string ToString() { return PhysicalName; }
    }

    public class ActiveMQQueue : ActiveMQDestination, IQueue
    {
        public ActiveMQQueue(string name) : base(name) { }
        internal override byte WireType { get { return 100; } }
    }

    /// <summary>
    /// Unlike the real ActiveMQTopic, this one does not implement ITopic, so code that casts a
    /// topic to that interface fails here.
    /// </summary>
    public class ActiveMQTopic : ActiveMQDestination
    {
        public ActiveMQTopic(string name) : base(name) { }
        internal override byte WireType { get { return 101; } }
    }

    public class ConnectionId
    {
        public string Value;
        public override string ToString() { return Value; }
    }

    public class SessionId
    {
        public string ConnectionId;
        public long Value;
        public override string ToString() { return ConnectionId + ":" + Value; }
    }

    public class ConsumerId
    {
        public string ConnectionId;
        public long SessionId, Value;
        public override string ToString() { return ConnectionId + ":" + SessionId + ":" + Value; }
    }

    public class ProducerId
    {
        public string ConnectionId;
        public long SessionId, Value;
        public override string ToString() { return ConnectionId + ":" + SessionId + ":" + Value; }
    }

    public class MessageId
    {
        public string TextView;
        public ProducerId ProducerId;
        public long ProducerSequenceId, BrokerSequenceId;
        public override string ToString()
        {
            if (TextView != null)
                return TextView.StartsWith("ID:") ? TextView : "ID:" + TextView;
            return ProducerId + ":" + ProducerSequenceId;
        }
    }

    public class ConnectionInfo
    {
        public ConnectionId ConnectionId;
        public string ClientId;
    }

    public class ConsumerInfo
    {
        public ConsumerId ConsumerId;
        public ActiveMQDestination Destination;
    }

    public class RemoveInfo
    {
        /// <summary>The id of what went away: a ConnectionId, SessionId, ConsumerId or ProducerId.</summary>
        public object ObjectId;
    }

    /// <summary>A message without body (e.g. a broker advisory), and the base of the others.</summary>
    public class ActiveMQMessage : IMessage
    {
        internal virtual byte WireType { get { return 23; } }
        internal byte[] content;
        internal MessageId messageId;
        internal ActiveMQDestination destination;
        internal bool persistent;
        internal long expiration, timestamp;
        internal byte priority;

        public ProducerId ProducerId { get; internal set; }
        public object DataStructure { get; internal set; }
        public IPrimitiveMap Properties { get; internal set; } = new PrimitiveMap();
        public string NMSMessageId { get { return messageId == null ? null : messageId.ToString(); } }
    }

    public class ActiveMQTextMessage : ActiveMQMessage, ITextMessage
    {
        internal override byte WireType { get { return 28; } }

        /// <summary>Stored as a 4-byte big-endian length and the UTF-8 bytes, as OpenWire does.</summary>
        public string Text
        {
            get
            {
                if (content == null || content.Length < 4) return null;
                int n = (content[0] << 24) | (content[1] << 16) | (content[2] << 8) | content[3];
                return Encoding.UTF8.GetString(content, 4, n);
            }
            // The setter is internal in this stub, while the real class exposes Text with a public
            // setter.
            internal set
            {
                byte[] b = Encoding.UTF8.GetBytes(value);
                content = new byte[b.Length + 4];
                content[0] = (byte)(b.Length >> 24); content[1] = (byte)(b.Length >> 16);
                content[2] = (byte)(b.Length >> 8); content[3] = (byte)b.Length;
                Buffer.BlockCopy(b, 0, content, 4, b.Length);
            }
        }
    }

    public class ActiveMQBytesMessage : ActiveMQMessage, IBytesMessage
    {
        internal override byte WireType { get { return 24; } }
        /// <summary>
        /// Content can only be set inside this assembly here; the real class has a public setter
        /// for it.
        /// </summary>
        public byte[] Content { get { return content ?? new byte[0]; } internal set { content = value; } }
        public long BodyLength { get { return Content.Length; } }
    }

    /// <summary>The body travels as .NET binary-serialized bytes.</summary>
    public class ActiveMQObjectMessage : ActiveMQMessage, IObjectMessage
    {
        internal override byte WireType { get { return 26; } }

        public object Body
        {
            get
            {
                if (content == null) return null;
                using (var stream = new MemoryStream(content))
                    return new BinaryFormatter().Deserialize(stream);
            }
            internal set
            {
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, value);
                    content = stream.ToArray();
                }
            }
        }
    }
}
