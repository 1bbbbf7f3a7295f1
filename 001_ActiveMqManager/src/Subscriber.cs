/*
 * Base subscriber that, once given a session, creates a consumer for the Destination set by a
 * subclass and routes incoming messages to the stored callback. Dispose releases the consumer and
 * the destination.
 */
using System;
using Apache.NMS;

namespace ActiveMqManager {
    public class Subscriber : IDisposable {
        private ISession session;
        protected Action<IMessage> onMessageFunction;
        public IMessageConsumer Consumer { get; private set; }
        protected IDestination Destination { get; set; }
        public ISession Session {
            get { return session; }
            private set { }
        }
        protected Subscriber() {}

        public void Start(ISession session) {
            this.session = session;

            Consumer = session.CreateConsumer(Destination);

            // The callback is wrapped as an NMS MessageListener, so the consumer delivers messages
            // to it asynchronously instead of through Receive calls.
            MessageListener listener = new MessageListener(onMessageFunction.Invoke);
            Consumer.Listener += listener;
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                if (Consumer != null) {
                    Consumer.Dispose();
                    Consumer = null;
                }

                if (Destination != null) {
                    Destination.Dispose();
                    Destination = null;
                }
            }
        }
    }
}
