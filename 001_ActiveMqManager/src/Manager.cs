/*
 * Wraps one ActiveMQ connection and a single session that all registered subscribers and
 * publishers share. ChangeServer builds the connection factory from a host and port. Connect opens
 * the connection and session, then starts each registered subscriber and publisher on that
 * session. Reconnect tears everything down and retries Connect until it succeeds. Subscribers and
 * publishers must be added before Connect, because only those already in the lists are started.
 * Dispose disconnects first and then disposes each subscriber and publisher.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.ActiveMQ.Commands;

namespace ActiveMqManager {
    public class Manager : IDisposable {
        private NMSConnectionFactory connection_factory;
        private readonly string id;
        /// <summary>
        /// Only Reconnect sets this to true, after a successful Connect; Disconnect disposes the
        /// connection only while it is true.
        /// </summary>
        private bool connected = false;
        private IConnection connection;
        private ISession session;
        public ISession Session {
            get {
                return session;
            }
            set {
                session = value;
            }
        }

        System.Collections.Generic.List<Subscriber> subscribers = new System.Collections.Generic.List<Subscriber>();
        System.Collections.Generic.List<Publisher> publishers = new System.Collections.Generic.List<Publisher>();

        /// <summary>
        /// The constructor only builds the factory; no connection exists until Connect or Reconnect
        /// is called.
        /// </summary>
        public Manager(string host, string port, string id = null) {
            this.id = id;
            
            ChangeServer(host, port);
        }

        public void Connect() {
            connection = connection_factory.CreateConnection();
            if(id != null) {
                // The client id is assigned before Start and before any session is created from
                // the connection.
                connection.ClientId = id;
            }
            connection.Start();
            
            Session = connection.CreateSession();

            foreach(Subscriber subscriber in subscribers) {
                subscriber.Start(Session);
            }
            foreach(Publisher publisher in publishers) {
                publisher.Start(Session);
            }
        }

        public void Reconnect() {
            Disconnect();
            connected = false;
            // Retries Connect about every millisecond with no limit, disposing any partly built
            // connection so the next attempt starts fresh; the call blocks until a connection
            // succeeds.
            do{
                try {
                    Connect();
                    connected = true;
                }
                catch(Exception) {
                    if(connection != null) {
                        connection.Dispose();
                        connection = null;
                    }
                    Thread.Sleep(1);
                }
            } while(!connected);
        }

        public void AddSubscriber(Subscriber subscriber) {
            subscribers.Add(subscriber);
        }

        public void AddPublisher(Publisher publisher) {
            publishers.Add(publisher);
        }

        private void CloseSession() {
            if(session != null) {
                session.Close();
            }
        }

        public void Disconnect() {
            if(connection != null) {
                if(connection.IsStarted) {
                    connection.Close();
                }
                if(connected) {
                    connection.Dispose();
                }
                connected = false;
            }
        }

        public void ChangeServer(string host, string port) {
            connection_factory = new NMSConnectionFactory("activemq:failover://(tcp://" + host + ":" + port + ")");
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                Disconnect();

                foreach(Subscriber subscriber in subscribers) {
                    subscriber.Dispose();
                }
                foreach(Publisher publisher in publishers) {
                    publisher.Dispose();
                }
            }
        }
    }
}
