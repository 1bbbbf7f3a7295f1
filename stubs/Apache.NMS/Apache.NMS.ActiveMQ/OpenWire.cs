// Part of the stand-in for Apache.NMS.ActiveMQ: OpenWire v12 in "loose" encoding (no tight bit
// packing, no marshal cache, no stack traces), as negotiated with the broker by WireFormatInfo.
// Writes the commands this client sends and reads the ones the broker sends back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;
using Apache.NMS.Util;

namespace Apache.NMS.ActiveMQ.Util
{
    // Command type numbers (org.apache.activemq.command.CommandTypes).
    internal static class T
    {
        public const byte WireFormatInfo = 1, BrokerInfo = 2, ConnectionInfo = 3, SessionInfo = 4, ConsumerInfo = 5,
            ProducerInfo = 6, DestinationInfo = 8, KeepAlive = 10, Shutdown = 11, RemoveInfo = 12,
            ConnectionError = 16, ConsumerControl = 17, ConnectionControl = 18, MessageDispatch = 21,
            MessageAck = 22, Message = 23, BytesMessage = 24, ObjectMessage = 26, TextMessage = 28,
            Response = 30, ExceptionResponse = 31, Queue = 100, Topic = 101, TempQueue = 102, TempTopic = 103,
            MessageId = 110, ConnectionId = 120, SessionId = 121, ConsumerId = 122, ProducerId = 123, BrokerId = 124;
    }

    /// <summary>A frame read from the broker: its type, and what this client needs of it.</summary>
    internal class Frame
    {
        public byte Type;
        public bool ResponseRequired;
        public int CorrelationId;          // Response, ExceptionResponse
        public string Error;               // ExceptionResponse, ConnectionError
        public ConsumerId ConsumerId;      // MessageDispatch
        public ActiveMQMessage Message;    // MessageDispatch
    }

    /// <summary>Big-endian writer of one frame; Finish() puts the size prefix in front.</summary>
    internal class WireWriter
    {
        private readonly MemoryStream ms = new MemoryStream();

        /// <param name="frame">false for a nested blob (e.g. marshalled properties): no size prefix.</param>
        public WireWriter(bool frame = true) { if (frame) Int(0); }

        public void Byte(byte b) { ms.WriteByte(b); }
        public void Bool(bool b) { ms.WriteByte(b ? (byte)1 : (byte)0); }
        public void Short(int v) { Byte((byte)(v >> 8)); Byte((byte)v); }
        public void Int(int v) { for (int s = 24; s >= 0; s -= 8) Byte((byte)(v >> s)); }
        public void Long(long v) { for (int s = 56; s >= 0; s -= 8) Byte((byte)(v >> s)); }
        public void Raw(byte[] b) { ms.Write(b, 0, b.Length); }
        public void Utf(string s) { byte[] b = Encoding.UTF8.GetBytes(s); Short(b.Length); Raw(b); }
        public void Str(string s) { Bool(s != null); if (s != null) Utf(s); }
        public void Bytes(byte[] b) { Bool(b != null); if (b != null) { Int(b.Length); Raw(b); } }
        public void Null() { Bool(false); }

        /// <summary>A command's type byte and the BaseCommand fields.</summary>
        public void Command(byte type, int commandId, bool responseRequired) { Byte(type); Int(commandId); Bool(responseRequired); }

        public void ConnectionId(string id) { Bool(true); Byte(T.ConnectionId); Str(id); }
        public void SessionId(string conn, long session) { Bool(true); Byte(T.SessionId); Str(conn); Long(session); }
        /// <summary>
        /// The id is flagged as present without a null check, so a null ConsumerId throws
        /// NullReferenceException here, where the library writes a null marker.
        /// </summary>
        public void ConsumerId(ConsumerId id) { Bool(true); Byte(T.ConsumerId); Str(id.ConnectionId); Long(id.SessionId); Long(id.Value); }
        public void ProducerId(ProducerId id) { Bool(true); Byte(T.ProducerId); Str(id.ConnectionId); Long(id.Value); Long(id.SessionId); }
        public void Destination(ActiveMQDestination d) { Bool(d != null); if (d != null) { Byte(d.WireType); Str(d.PhysicalName); } }

        public void MessageId(MessageId id)
        {
            Bool(true); Byte(T.MessageId);
            Str(id.TextView); ProducerId(id.ProducerId); Long(id.ProducerSequenceId); Long(id.BrokerSequenceId);
        }

        /// <summary>
        /// Only string or null values are written (type bytes 0, 9 and 13); the cast below throws
        /// InvalidCastException for any other value, whereas the library's map marshalling writes
        /// every primitive type.
        /// </summary>
        public void Map(Dictionary<string, object> map)
        {
            Int(map.Count);
            foreach (var e in map)
            {
                Utf(e.Key);
                string s = (string)e.Value;   // only strings are ever set here
                if (s == null) Byte(0);
                else if (s.Length < 8191) { Byte(9); Utf(s); }
                else { byte[] b = Encoding.UTF8.GetBytes(s); Byte(13); Int(b.Length); Raw(b); }
            }
        }

        /// <summary>The Message fields (v12 order); only what a JMS producer sets is filled.</summary>
        public void Message(ActiveMQMessage m)
        {
            var props = ((PrimitiveMap)m.Properties).Values;
            byte[] marshalledProps = null;
            if (props.Count > 0) { var p = new WireWriter(false); p.Map(props); marshalledProps = p.ms.ToArray(); }
            ProducerId(m.ProducerId); Destination(m.destination);
            Null(); Null();                               // transaction id, original destination
            MessageId(m.messageId);
            // Group id, correlation id and, further on, reply-to and type are always sent empty
            // whatever the message holds, whereas the library sends the message's own values.
            Null(); Str(null); Int(0); Str(null);         // original transaction id, group id, group sequence, correlation id
            Bool(m.persistent); Long(m.expiration); Byte(m.priority);
            Null(); Long(m.timestamp); Str(null);         // reply-to, timestamp, type
            Bytes(m.content); Bytes(marshalledProps);
            Null(); Null(); Bool(false); Int(0); Null();  // data structure, target consumer, compressed, redeliveries, broker path
            Long(0); Str(null); Bool(false); Bool(false); Null(); Long(0); Long(0); Bool(false);
        }

        public byte[] ToArray() { return ms.ToArray(); }

        public byte[] Finish()
        {
            byte[] frame = ms.ToArray();
            int size = frame.Length - 4;
            frame[0] = (byte)(size >> 24); frame[1] = (byte)(size >> 16); frame[2] = (byte)(size >> 8); frame[3] = (byte)size;
            return frame;
        }
    }

    /// <summary>Big-endian reader of one frame's body.</summary>
    internal class WireReader
    {
        private readonly byte[] buf;
        private int pos;

        public WireReader(byte[] frame) { buf = frame; }

        byte Byte() { return buf[pos++]; }
        bool Bool() { return buf[pos++] != 0; }
        int Short() { return (short)((Byte() << 8) | Byte()); }
        int Int() { return (Byte() << 24) | (Byte() << 16) | (Byte() << 8) | Byte(); }
        long Long() { long hi = (uint)Int(); return (hi << 32) | (uint)Int(); }
        byte[] Raw(int n) { byte[] b = new byte[n]; Buffer.BlockCopy(buf, pos, b, 0, n); pos += n; return b; }
        string Utf() { int n = Short() & 0xFFFF; string s = Encoding.UTF8.GetString(buf, pos, n); pos += n; return s; }
        string Str() { return Bool() ? Utf() : null; }
        byte[] Bytes() { return Bool() ? Raw(Int()) : null; }
        object Nested() { return Bool() ? Body(Byte()) : null; }
        void Array() { if (Bool()) for (int n = Short(); n > 0; n--) Nested(); }
        /// <summary>
        /// Gives the class name and message joined by ": " as plain text, where the library builds
        /// a BrokerError, and reads no stack trace or cause.
        /// </summary>
        string Throwable() { if (!Bool()) return null; string cls = Str(); return cls + ": " + Str(); }

        public Frame ReadFrame()
        {
            byte type = Byte();
            var f = new Frame { Type = type };
            if (type != 0) Body(type, f);
            return f;
        }

        object Body(byte type, Frame f = null)
        {
            f = f ?? new Frame();
            bool command = type < 100 && type != T.WireFormatInfo;
            if (command) { Int(); f.ResponseRequired = Bool(); }
            switch (type)
            {
                // The broker's magic, version and option properties are skipped and nothing is
                // returned, so its options never change how this reader or the writer work; the
                // library parses them into a WireFormatInfo.
                case T.WireFormatInfo: Raw(8); Int(); Bytes(); return null;
                case T.BrokerInfo:
                    Nested(); Str(); Array(); Str(); for (int i = 0; i < 5; i++) Bool(); Long(); Str(); Str(); return null;
                case T.ConnectionInfo:
                {
                    var info = new ConnectionInfo { ConnectionId = (ConnectionId)Nested(), ClientId = Str() };
                    Str(); Str(); Array(); for (int i = 0; i < 5; i++) Bool(); Str();
                    return info;
                }
                case T.ConsumerInfo:
                {
                    var info = new ConsumerInfo { ConsumerId = (ConsumerId)Nested() };
                    Bool(); info.Destination = (ActiveMQDestination)Nested(); Int(); Int(); Bool(); Str(); Str(); Str();
                    Bool(); Bool(); Bool(); Byte(); Array(); Nested(); Bool(); Bool(); Bool(); Array();
                    return info;
                }
                case T.KeepAlive: case T.Shutdown: return null;
                case T.RemoveInfo: { var info = new RemoveInfo { ObjectId = Nested() }; Long(); return info; }
                case T.ConnectionError: f.Error = Throwable(); Nested(); return null;
                case T.ConsumerControl: Nested(); Bool(); Nested(); Int(); Bool(); Bool(); Bool(); return null;
                case T.ConnectionControl: for (int i = 0; i < 5; i++) Bool(); Str(); Str(); Bool(); Bytes(); return null;
                case T.MessageDispatch:
                    f.ConsumerId = (ConsumerId)Nested(); Nested(); f.Message = (ActiveMQMessage)Nested(); Int(); return null;
                // Map and stream messages have no case here, so they reach the default and throw,
                // unlike the library, which reads them.
                case T.Message: case T.BytesMessage: case T.ObjectMessage: case T.TextMessage: return Message(type);
                case T.Response: f.CorrelationId = Int(); return null;
                case T.ExceptionResponse: f.CorrelationId = Int(); f.Error = Throwable(); return null;
                // Temporary queues and topics come back as plain ActiveMQQueue and ActiveMQTopic,
                // not as the library's temporary destination classes.
                case T.Queue: case T.TempQueue: return new ActiveMQQueue(Str());
                case T.Topic: case T.TempTopic: return new ActiveMQTopic(Str());
                case T.MessageId:
                    return new MessageId { TextView = Str(), ProducerId = (ProducerId)Nested(), ProducerSequenceId = Long(), BrokerSequenceId = Long() };
                case T.ConnectionId: return new ConnectionId { Value = Str() };
                case T.SessionId: return new SessionId { ConnectionId = Str(), Value = Long() };
                case T.ConsumerId: return new ConsumerId { ConnectionId = Str(), SessionId = Long(), Value = Long() };
                case T.ProducerId: return new ProducerId { ConnectionId = Str(), Value = Long(), SessionId = Long() };
                case T.BrokerId: Str(); return null;
                default: throw new IOException("OpenWire type " + type + " not handled");
            }
        }

        ActiveMQMessage Message(byte type)
        {
            ActiveMQMessage m = type == T.TextMessage ? new ActiveMQTextMessage()
                : type == T.BytesMessage ? new ActiveMQBytesMessage()
                : type == T.ObjectMessage ? (ActiveMQMessage)new ActiveMQObjectMessage() : new ActiveMQMessage();
            m.ProducerId = (ProducerId)Nested();
            m.destination = (ActiveMQDestination)Nested();
            Nested(); Nested();                       // transaction id, original destination
            m.messageId = (MessageId)Nested();
            Nested(); Str(); Int(); Str();            // original transaction id, group id, group sequence, correlation id
            m.persistent = Bool();
            m.expiration = Long();
            m.priority = Byte();
            Nested();                                 // reply-to
            m.timestamp = Long();
            Str();                                    // type
            m.content = Bytes();
            byte[] props = Bytes();
            if (props != null) ReadMap(new WireReader(props), ((PrimitiveMap)m.Properties).Values);
            m.DataStructure = Nested();
            Nested(); Bool(); Int(); Array(); Long(); Str(); Bool(); Bool(); Array(); Long(); Long(); Bool();
            return m;
        }

        static void ReadMap(WireReader r, Dictionary<string, object> map)
        {
            for (int n = r.Int(); n > 0; n--)
            {
                string key = r.Utf();
                map[key] = r.Primitive();
            }
        }

        object Primitive()
        {
            byte t = Byte();
            switch (t)
            {
                case 0: return null;
                case 1: return Bool();
                case 2: return (sbyte)Byte();
                case 3: return (char)Short();
                case 4: return (short)Short();
                case 5: return Int();
                case 6: return Long();
                case 7: return BitConverter.Int64BitsToDouble(Long());
                case 8: return BitConverter.ToSingle(BitConverter.GetBytes(Int()), 0);
                case 9: return Utf();
                case 10: return Raw(Int());
                case 11: { var map = new Dictionary<string, object>(); ReadMap(this, map); return map; }
                case 12: { var list = new List<object>(); for (int n = Int(); n > 0; n--) list.Add(Primitive()); return list; }
                case 13: { int n = Int(); string s = Encoding.UTF8.GetString(buf, pos, n); pos += n; return s; }
                default: throw new IOException("OpenWire primitive type " + t + " not handled");
            }
        }
    }
}
