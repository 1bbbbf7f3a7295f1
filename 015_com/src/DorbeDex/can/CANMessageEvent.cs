/*
 * Builds an event CAN message whose payload holds five variables: event id, seconds, milliseconds,
 * alarm status and severity. Each variable sits at a fixed start bit. Create is the only path here
 * that fills MessageVariables; the constructor only sets the prefix.
 */
using com.callevio.joy.can;

namespace DorbeDex.can
{
    public class CANMessageEvent : CANMessageSingle
    {
        public CANMessageEvent()
        {
            Prefix = "Event";
        }
        /// <summary>
        /// Create a Event Message
        /// </summary>
        /// <returns></returns>
        public static CANMessageEvent Create()
        {
            CANMessageEvent msg = new CANMessageEvent();
            msg.Prefix = "Event";

            // Each variable wraps a Clone() of its type's shared Instance rather than the Instance
            // itself, and is tied to msg as its owning message.
            CANMessageVariable eventId = new CANMessageVariable(msg, ((CANEventId)CANEventId.Instance.Clone()));
            eventId.VariableStartBit = 0;
            msg.MessageVariables.Add(eventId);
            CANMessageVariable eventSeconds = new CANMessageVariable(msg, ((CANEventSeconds)CANEventSeconds.Instance.Clone()));
            eventSeconds.VariableStartBit = 16;
            msg.MessageVariables.Add(eventSeconds);
            CANMessageVariable eventMiliseconds = new CANMessageVariable(msg, ((CANEventMilliSeconds)CANEventMilliSeconds.Instance.Clone()));
            // Start bits 0, 16, 48, 61 and 62 leave 16, 32, 13 and 1 bits before the next variable
            // begins.
            eventMiliseconds.VariableStartBit = 48;
            msg.MessageVariables.Add(eventMiliseconds);
            CANMessageVariable alarmStatus = new CANMessageVariable(msg, ((CANEventAlarmStatus)CANEventAlarmStatus.Instance.Clone()));
            alarmStatus.VariableStartBit = 61;
            msg.MessageVariables.Add(alarmStatus);
            CANMessageVariable eventSeverity = new CANMessageVariable(msg, ((CANEventSeverity)CANEventSeverity.Instance.Clone()));
            eventSeverity.VariableStartBit = 62;
            msg.MessageVariables.Add(eventSeverity);
            return msg;
        }
    }

}
