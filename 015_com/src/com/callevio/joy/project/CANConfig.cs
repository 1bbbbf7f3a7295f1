using System;
using System.Collections.Generic;

namespace com.callevio.joy.project
{
    /// <summary>
    /// Bus settings of a machine version: the speed of both CAN buses (kbit/s, as text) and the
    /// datalogger config entries.
    /// </summary>
    public class CANConfig
    {
        public CANConfig()
        {
            CAN0Speed = "125";
            CAN1Speed = "125";
            ConfigEntries = new List<BaseConfigEntry>();
        }

        public string CAN0Speed { get; set; }

        public string CAN1Speed { get; set; }

        public List<BaseConfigEntry> ConfigEntries { get; set; }
    }

    /// <summary>
    /// One datalogger config entry; DLName is the datalogger's own name (IDLNames), Name the shown one.
    /// </summary>
    public abstract class BaseConfigEntry : ICloneable
    {
        public enum BusConfig
        {
            can0, can1
        }

        public BaseConfigEntry()
        {
            Active = true;
            MessageBus = BusConfig.can0;
        }

        public string Name { get; set; }

        public string DLName { get; set; }

        public bool Active { get; set; }

        public BusConfig MessageBus { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A config entry the datalogger sends as a plain CAN message at the given rates.
    /// </summary>
    public class CANConfigEntry : BaseConfigEntry
    {
        public enum eRateUnit
        {
            MILLISECONDS, SECONDS
        }

        public CANConfigEntry()
        {
            MessageId = 0xFFF;
            LogRate = 1000;
            SampleRate = 1000;
            LogRateUnit = eRateUnit.MILLISECONDS;
            SampleRateUnit = eRateUnit.MILLISECONDS;
        }

        public int MessageId { get; set; }

        public int LogRate { get; set; }

        public eRateUnit LogRateUnit { get; set; }

        public int SampleRate { get; set; }

        public eRateUnit SampleRateUnit { get; set; }
    }

    /// <summary>
    /// A config entry answered through the parameter request/response messages.
    /// </summary>
    public class CANConfigParameterEntry : BaseConfigEntry
    {
        public enum ParameterRole
        {
            keep, set
        }

        public CANConfigParameterEntry()
        {
            RequestId = 0x420;
            ResponseId = 0x422;
            Role = ParameterRole.keep;
        }

        public int RequestId { get; set; }

        public int ResponseId { get; set; }

        public int ParameterId { get; set; }

        public ParameterRole Role { get; set; }
    }
}
