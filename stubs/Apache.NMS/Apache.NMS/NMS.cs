// Stands in for the Apache.NMS package (not served here): the messaging API that 001, 005 and 006
// call, only the members they use. The provider named by the URI scheme ("activemq") is loaded from
// the Apache.NMS.ActiveMQ assembly, which talks OpenWire to a real ActiveMQ broker.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Apache.NMS.ActiveMQ")]

namespace Apache.NMS
{
    public delegate void MessageListener(IMessage message);

    public enum MsgDeliveryMode { Persistent }

    // JMS priority 4 is the default ("normal") priority on the wire.
    public enum MsgPriority { Normal = 4 }

    public interface IConnectionFactory
    {
        IConnection CreateConnection();
    }

    public interface IConnection : IDisposable
    {
        string ClientId { get; set; }
        bool IsStarted { get; }
        void Start();
        void Close();
        ISession CreateSession();
    }

    public interface ISession : IDisposable
    {
        IMessageProducer CreateProducer(IDestination destination);
        IMessageConsumer CreateConsumer(IDestination destination);
        IObjectMessage CreateObjectMessage(object body);
        IQueue GetQueue(string name);
        void DeleteDestination(IDestination destination);
        void Close();
    }

    public interface IMessageProducer : IDisposable
    {
        ITextMessage CreateTextMessage(string text);
        IBytesMessage CreateBytesMessage(byte[] body);
        void Send(IMessage message, MsgDeliveryMode deliveryMode, MsgPriority priority, TimeSpan timeToLive);
    }

    public interface IMessageConsumer : IDisposable
    {
        event MessageListener Listener;
        void Close();
    }

    public interface IDestination : IDisposable { }
    public interface IQueue : IDestination { }

    public interface IMessage
    {
        string NMSMessageId { get; }
        IPrimitiveMap Properties { get; }
    }

    public interface ITextMessage : IMessage { }
    public interface IBytesMessage : IMessage { }

    public interface IObjectMessage : IMessage
    {
        object Body { get; }
    }

    public interface IPrimitiveMap
    {
        string GetString(string key);
        void SetString(string key, string value);
    }

    public class NMSException : Exception
    {
        public NMSException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class NMSConnectionException : NMSException
    {
        public NMSConnectionException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>
    /// Picks the provider from the URI scheme ("activemq:...") and hands it the rest of the URI.
    /// </summary>
    public class NMSConnectionFactory : IConnectionFactory
    {
        private readonly IConnectionFactory factory;

        public NMSConnectionFactory(string uri)
        {
            int colon = uri.IndexOf(':');
            string scheme = colon < 0 ? uri : uri.Substring(0, colon);
            if (scheme != "activemq")
                throw new NMSException("No NMS provider for scheme '" + scheme + "'");
            Type type = Type.GetType("Apache.NMS.ActiveMQ.ConnectionFactory, Apache.NMS.ActiveMQ", true);
            factory = (IConnectionFactory)Activator.CreateInstance(type, uri.Substring(colon + 1));
        }

        public IConnection CreateConnection()
        {
            return factory.CreateConnection();
        }
    }
}

namespace Apache.NMS.Util
{
    /// <summary>Message properties: JMS primitive values by name.</summary>
    public class PrimitiveMap : IPrimitiveMap
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public string GetString(string key)
        {
            object value;
            if (!Values.TryGetValue(key, out value) || value == null)
                return null;
            if (!(value is string))
                throw new NMSException("Property " + key + " is a " + value.GetType().Name + ", not a string");
            return (string)value;
        }

        public void SetString(string key, string value)
        {
            Values[key] = value;
        }
    }
}
