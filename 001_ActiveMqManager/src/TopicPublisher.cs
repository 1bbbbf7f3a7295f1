/*
 * Publisher whose fixed destination is an ActiveMQ topic with the given name.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;

namespace ActiveMqManager {
    public class TopicPublisher : Publisher {
        public TopicPublisher(string destination) :
        base() {
            Destination = new ActiveMQTopic(destination);
        } 
    }
}
