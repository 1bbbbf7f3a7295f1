/*
 * Subscriber that consumes from the named ActiveMQ queue and passes each received message to the
 * given callback.
 */
using System;
using Apache.NMS.ActiveMQ.Commands;
using Apache.NMS;

namespace ActiveMqManager {
    public class QueueSubscriber : Subscriber {
        public QueueSubscriber(string destination, Action<IMessage> onMessageFunction) :
        base() {
            Destination = new ActiveMQQueue(destination);
            this.onMessageFunction = onMessageFunction;
        } 
    }
}
