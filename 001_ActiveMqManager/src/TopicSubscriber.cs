/*
 * Subscriber that listens on the named ActiveMQ topic and passes each received message to the
 * given callback.
 */
using System;
using Apache.NMS.ActiveMQ.Commands;
using Apache.NMS;

namespace ActiveMqManager {
    public class TopicSubscriber : Subscriber {
        public TopicSubscriber(string destination, Action<IMessage> onMessageFunction) :
        base() {
            Destination = new ActiveMQTopic(destination);
            this.onMessageFunction = onMessageFunction;
        } 
    }
}
