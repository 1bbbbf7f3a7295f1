using System;
using System.Collections.Generic;
using System.ComponentModel;
using com.callevio.joy.can;

namespace com.callevio.joy.tag
{
    /// <summary>
    /// A datalogger tag: its value is worked out by ConversionScript from the CAN variables it
    /// depends on ("{name}" in the script names a dependency).
    /// </summary>
    public abstract class TagConversionVariable : ICloneable
    {
        /// <summary>
        /// Raised on every assignment of TagVariableName.
        /// </summary>
        public event TagConversionVariable_Handler TagNameChanged;

        private string _TagVariableName;
        private List<CANVariable> _Dependencies = new List<CANVariable>();

        public TagConversionVariable()
        {
            TagVariableName = string.Empty;
            TagPrefix = string.Empty;
            DisplayUnit = string.Empty;
            ConversionScript = string.Empty;
        }

        public string TagVariableName
        {
            get { return _TagVariableName; }
            set
            {
                _TagVariableName = value;
                if (TagNameChanged != null)
                    TagNameChanged(this);
            }
        }

        /// <summary>
        /// Id of the tag, compared with the name and type when tags are merged.
        /// </summary>
        [Browsable(false)]
        public int TagVariableId { get; set; }

        public string TagPrefix { get; set; }

        public string DisplayUnit { get; set; }

        public string ConversionScript { get; set; }

        public bool IsOutputTag { get; set; }

        /// <summary>
        /// Set by the datalogger when the script is a single "{dependency}" that is copied as is.
        /// </summary>
        [Browsable(false)]
        public bool StraightCopy { get; set; }

        [ReadOnly(true)]
        public abstract TagVariableType TagVariableType { get; }

        [Browsable(false)]
        public List<CANVariable> Dependencies
        {
            get { return _Dependencies; }
        }

        /// <summary>
        /// Adds the variable once; a variable already listed is not added again.
        /// </summary>
        public void AddDependentVariable(CANVariable variable)
        {
            if (!_Dependencies.Contains(variable))
                _Dependencies.Add(variable);
        }

        /// <summary>
        /// The copy has its own dependency list (holding the same CAN variables) and no listeners.
        /// </summary>
        public virtual object Clone()
        {
            TagConversionVariable copy = (TagConversionVariable)MemberwiseClone();
            copy.TagNameChanged = null;
            copy._Dependencies = new List<CANVariable>(_Dependencies);
            return copy;
        }

        public override string ToString()
        {
            return TagVariableName;
        }
    }

    /// <summary>
    /// A numeric tag whose value may be scaled: value * ConversionFactor + ConversionOffset, when
    /// UseConversionDetails is set.
    /// </summary>
    public abstract class ScalableTagConversionVariable : TagConversionVariable
    {
        public ScalableTagConversionVariable()
        {
            ConversionFactor = 1.0f;
        }

        public float ConversionFactor { get; set; }

        public int ConversionOffset { get; set; }

        public bool UseConversionDetails { get; set; }
    }

    /// <summary>
    /// Typed tag; DefaultValue is what an output tag holds before it is first written.
    /// </summary>
    public abstract class ScalableTagConversionVariable<T> : ScalableTagConversionVariable
    {
        public T DefaultValue { get; set; }
    }

    public abstract class TagConversionVariable<T> : TagConversionVariable
    {
        public T DefaultValue { get; set; }
    }

    public class TagConverstionBoolean : TagConversionVariable<bool>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.BOOLEAN; } }
    }

    public class TagConverstionInt8 : ScalableTagConversionVariable<sbyte>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.INT8; } }
    }

    public class TagConverstionInt16 : ScalableTagConversionVariable<short>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.INT16; } }
    }

    public class TagConverstionInt32 : ScalableTagConversionVariable<int>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.INT32; } }
    }

    public class TagConverstionUint8 : ScalableTagConversionVariable<byte>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.UINT8; } }
    }

    public class TagConverstionUint16 : ScalableTagConversionVariable<ushort>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.UINT16; } }
    }

    public class TagConverstionUint32 : ScalableTagConversionVariable<uint>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.UINT32; } }
    }

    public class TagConverstionFloat32 : ScalableTagConversionVariable<float>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.FLOAT32; } }
    }

    public class TagConverstionString : TagConversionVariable<string>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.STRING; } }
    }

    /// <summary>
    /// Shows a code from the named lookup table as its text.
    /// </summary>
    public class TagConversionLookup : TagConversionVariable
    {
        public string LookupTable { get; set; }

        public override TagVariableType TagVariableType { get { return TagVariableType.LOOKUPUINT16; } }
    }

    public class TagConversionParamDate : TagConversionVariable<DateTime>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.PARAMDATE; } }
    }

    public class TagConversionParamTime : TagConversionVariable<TimeSpan>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.PARAMTIME; } }
    }

    public class TagConversionParamUint32 : TagConversionVariable<uint>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.PARAMUINT32; } }
    }

    public class TagConversionParamInt32 : TagConversionVariable<int>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.PARAMINT32; } }
    }

    public class TagConversionParamFloat32 : TagConversionVariable<float>
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.PARAMFLOAT32; } }
    }

    /// <summary>
    /// Tag filled from the event message named EventMessageName.
    /// </summary>
    public class TagConversionEvent : TagConversionVariable
    {
        public string EventMessageName { get; set; }

        public override TagVariableType TagVariableType { get { return TagVariableType.EVENT; } }
    }

    /// <summary>
    /// Tag filled from the WiFi log message named WiFiLogMessageName, for one channel.
    /// </summary>
    public class TagConversionWiFiLog : TagConversionVariable
    {
        public string WiFiLogMessageName { get; set; }

        public byte WiFiLogChannelNo { get; set; }

        public override TagVariableType TagVariableType { get { return TagVariableType.WIFILOG; } }
    }

    public class TagConversionMACAddr : TagConversionVariable
    {
        public override TagVariableType TagVariableType { get { return TagVariableType.MACADDR; } }
    }
}
