/*
 * Defines a single-frame message labelled WiFiLog. Its Create method assembles three variables,
 * each cloned from a shared instance so every message gets its own variable object: a channel at
 * bit 0, a big-endian MAC starting at bit 8, and a signal value starting at bit 56, shown in
 * percent.
 */
using com.callevio.joy.can;
namespace DorbeDex.can
{
    public class CANMessageWifiLog : CANMessageSingle
    {
        public static readonly int MAX_WIFI_POINTS = 11;

        public CANMessageWifiLog()
        {
            Prefix = "WiFiLog";
        }

        public static CANMessageWifiLog Create()
        {
            var msg = new CANMessageWifiLog();

            var msgVar = new CANMessageVariable(msg, (CANWifiChannel)CANWifiChannel.Instance.Clone());
            msgVar.VariableStartBit = 0;
            msg.MessageVariables.Add(msgVar);

            var msgVar2 = new CANMessageVariable(msg, (CANWifiMAC)CANWifiMAC.Instance.Clone());
            msgVar2.VariableStartBit = 8;
            msgVar2.Variable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            msg.MessageVariables.Add(msgVar2);

            var msgVar4 = new CANMessageVariable(msg, (CANWifiSignal)CANWifiSignal.Instance.Clone());
            msgVar4.VariableStartBit = 56;
            msgVar4.Variable.DisplayUnit = "%";
            msg.MessageVariables.Add(msgVar4);

            return msg;
        }
    }
}
