/*
 * Base publisher that sends persistent, normal-priority text, byte and object messages through an
 * NMS session. Start must run first: it stores the session and creates the producer for
 * Destination, which subclasses set in their constructor. The overloads that take an explicit
 * destination create a short-lived producer on the stored session and dispose it after the single
 * send.
 */
using System;
using Apache.NMS;

namespace ActiveMqManager {
    public class Publisher : IDisposable  {
        private IMessageProducer producer;
        private ISession session;

        protected IDestination Destination { get; set; }
        public ISession Session {
            get { return session; }
            private set { }
        }

        protected Publisher() {}

        public void Start(ISession session) {
            this.session = session;
            producer = session.CreateProducer(Destination);
        }

        public void SendText(string message) {
            // Every send uses a time to live of 10 hours, 10 minutes and 10 seconds.
            producer.Send(producer.CreateTextMessage(message),
                MsgDeliveryMode.Persistent,
                MsgPriority.Normal,
                new TimeSpan(10, 10, 10));
        }

        public void SendText(string message, IDestination destination) {
            // The using block disposes the temporary producer even if Send throws.
            using(var out_producer = session.CreateProducer(destination)) {
                out_producer.Send(out_producer.CreateTextMessage(message),
                MsgDeliveryMode.Persistent,
                MsgPriority.Normal,
                new TimeSpan(10, 10, 10));
            }
        }

        public void Send(byte[] data){
            producer.Send(producer.CreateBytesMessage(data),
                MsgDeliveryMode.Persistent,
                MsgPriority.Normal,
                new TimeSpan(10, 10, 10));
        }

        public void SendObject(object obj){
            // The object message is created from the session rather than from the producer, then
            // sent on the fixed producer.
            var message = Session.CreateObjectMessage(obj);
            producer.Send(message,
                MsgDeliveryMode.Persistent,
                MsgPriority.Normal,
                new TimeSpan(10, 10, 10));
        }

        public void SendObject(object obj, IDestination destination){
            using(var out_producer = session.CreateProducer(destination)) {
                var message = Session.CreateObjectMessage(obj);
                out_producer.Send(message,
                MsgDeliveryMode.Persistent,
                MsgPriority.Normal,
                new TimeSpan(10, 10, 10));
            }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // Both references are set to null after disposal, so a second Dispose call skips
                // them.
                if (producer != null) {
                    producer.Dispose();
                    producer = null;
                }

                if (Destination != null) {
                    Destination.Dispose();
                    Destination = null;
                }
                
            }
            
        }
    }
}
