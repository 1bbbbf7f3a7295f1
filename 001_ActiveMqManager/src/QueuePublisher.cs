/*
 * Publisher whose fixed destination is an ActiveMQ queue with the given name.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;

namespace ActiveMqManager {
    public class QueuePublisher : Publisher {
        public QueuePublisher(string destination) :
        base() {
            Destination = new ActiveMQQueue(destination);
        } 
    }
}
