/*
 * Holds two lookup tables of the fixed singleton variables, keyed by the text form of each one's
 * UniqueId: SPECIAL_VARIABLES for the segment and the parameter header, and MESSAGE_EVENT_VARS for
 * the event and WiFi log variables. Filling the tables reads each Instance, so every listed
 * singleton is created when this class is first used. Dictionary initializers call Add, so two
 * entries sharing an id would make that first use throw.
 */
using System.Collections.Generic;

namespace com.callevio.joy.can {
    public class CANVariableConstants {
        
        public CANVariableConstants() {
        }
        public static Dictionary<string, CANVariable> SPECIAL_VARIABLES = new Dictionary<string, CANVariable> ()
        {
            { CANSegment.Segment.UniqueId.ToString(),CANSegment.Segment},
            { CANParamHeader.Header.UniqueId.ToString(),CANParamHeader.Header},
        };
        
        public static Dictionary<string,CANVariable> MESSAGE_EVENT_VARS = new Dictionary<string, CANVariable>(){
            {CANEventId.Instance.UniqueId.ToString(),CANEventId.Instance},
            {CANEventSeconds.Instance.UniqueId.ToString(),CANEventSeconds.Instance},
            {CANEventMilliSeconds.Instance.UniqueId.ToString(),CANEventMilliSeconds.Instance},
            {CANEventAlarmStatus.Instance.UniqueId.ToString(),CANEventAlarmStatus.Instance},
            {CANEventSeverity.Instance.UniqueId.ToString(),CANEventSeverity.Instance},
            {CANWifiSignal.Instance.UniqueId.ToString(),CANWifiSignal.Instance},
            {CANWifiMAC.Instance.UniqueId.ToString(),CANWifiMAC.Instance},
            {CANWifiChannel.Instance.UniqueId.ToString(),CANWifiChannel.Instance}           
        };
    }
}
