/*
 * Serializable tag model. An abstract TagVariable holds the name, unit, timestamps, type and
 * output flag, and TagVariable<T> adds a typed current and default value. TagParam<T> adds
 * parameter identifiers, and each concrete class fixes one ETagType in its constructor. Static
 * GetKnownTypes methods, named by KnownType attributes, tell the DataContractSerializer which
 * concrete classes may appear where a base type is declared. Constructors also give Value a
 * starting value, but deserialized objects skip constructors, so both TagType and Value then come
 * from the data.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using data = Joy.TagDefinition.Client.data;

namespace Joy.TagDefinition
{
	#region EventData
	/// <summary>
	/// Event record carried as the Value of TagEvent. Its EventId is 16-bit unsigned and its
	/// Severity a single byte.
	/// </summary>
	[DataContract]
	public class TagEventData
	{
		private UInt16 m_EventId;
		[DataMember]
		public UInt16 EventId
		{
			get
			{
				return m_EventId;
			}
			set
			{
				m_EventId = value;
			}
		}
		private String m_EventText;
		[DataMember]
		public String EventText
		{
			get
			{
				return m_EventText;
			}
			set
			{
				m_EventText = value;
			}
		}
		private String m_EventTable;
		[DataMember]
		public String EventTable
		{
			get
			{
				return m_EventTable;
			}
			set
			{
				m_EventTable = value;
			}
		}
		private DateTime m_EventTimstamp;
		[DataMember]
		public DateTime EventTimestamp
		{
			get
			{
				return m_EventTimstamp;
			}
			set
			{
				m_EventTimstamp = value;
			}
		}
		private Boolean m_EventAlarmStatus;
		[DataMember]
		public Boolean EventAlarmStatus
		{
			get
			{
				return m_EventAlarmStatus;
			}
			set
			{
				m_EventAlarmStatus = value;
			}
		}
		private Byte m_Severity;
		[DataMember]
		public Byte Severity
		{
			get
			{
				return m_Severity;
			}
			set
			{
				m_Severity = value;
			}
		}
	}
	#endregion EventData

	#region WiFiLogData
	/// <summary>
	/// Carried as the Value of TagWifiLog. WifiSignalStrength is a signed 16-bit number, so it can
	/// hold negative readings.
	/// </summary>
	[DataContract]
	public class TagWiFiLogData
    {
        private UInt16 m_WifiChannelNo;
        [DataMember]
        public UInt16 WifiChannelNo
        {
            get 
            { 
                return m_WifiChannelNo; 
            }
            set 
            { 
                m_WifiChannelNo = value; 
            }
        }
        private String m_WifiMacAddress;
        [DataMember]
        public String WifiMacAddress
        {
            get
            {
                return m_WifiMacAddress;
            }
            set
            {
                m_WifiMacAddress = value;
            }
        }
        private Int16 m_WifiSignalStrength;
        [DataMember]
        public Int16 WifiSignalStrength
        {
            get
            {
                return m_WifiSignalStrength;
            }
            set
            {
                m_WifiSignalStrength = value;
            }
        }
        private data.WifiAPClass m_WifiAP;
        [DataMember]
        public data.WifiAPClass WifiAP
        {
            get
            {
                return m_WifiAP;
            }
            set
            {
                m_WifiAP = value;
            }
        }
    }
	#endregion WiFiLogData

	#region TagVariableAbstractClass
	/// <summary>
	/// Metadata shared by every tag. TagType and IsOutputTag have protected setters, so outside
	/// this hierarchy only the serializer can change them; DataMember properties may be set through
	/// non-public setters.
	/// </summary>
	[DataContract]
	[KnownTypeAttribute("GetKnownTypes")]
	public abstract class TagVariable
	{
		protected String                _DislpayUnit;
		protected String                _TagVariableName;
		/// <summary>
		/// UTC and local time are stored as two separate values, and nothing in this class derives
		/// one from the other. Whoever sets one must set the other.
		/// </summary>
		protected DateTime              _TagUTCTime;
		protected DateTime              _TagLocalTime;
		protected data.ETagType         _TagType;
		protected Boolean               _TagIsOutput;

		[DataMember]
		public String DisplayUnit
		{
			get
			{
				return _DislpayUnit;
			}
			set
			{
				_DislpayUnit = value;
			}
		}

		[DataMember]
		public String TagVariableName
		{
			get
			{
				return _TagVariableName;
			}
			set
			{
				_TagVariableName = value;
			}
		}

		[DataMember]
		public DateTime TagUTCTime
		{
			get
			{
				return _TagUTCTime;
			}
			set
			{
				_TagUTCTime = value;
			}
		}

		[DataMember]
		public DateTime TagLocalTime
		{
			get
			{
				return _TagLocalTime;
			}
			set
			{
				_TagLocalTime = value;
			}
		}

		[DataMember]
		public data.ETagType TagType
		{
			get
			{
				return _TagType;
			}
			protected set
			{
				_TagType = value;
			}
		}

		[DataMember]
		public Boolean IsOutputTag
		{
			get
			{
				return _TagIsOutput;
			}
			protected set
			{
				_TagIsOutput = value;
			}
		}

		/// <summary>
		/// The serializer uses this list for members declared as TagVariable. A new tag class that
		/// is not added here fails to serialize in such a member. The list also includes
		/// TagEventData and TagWiFiLogData, which are Value types rather than tags.
		/// </summary>
		static Type[] GetKnownTypes()
		{
			Type[] knownTypes = new Type[]
			{
				typeof(TagBoolean),
				typeof(TagUint8),
				typeof(TagUint16),
				typeof(TagUint32),
				typeof(TagInt8),
				typeof(TagInt16),
				typeof(TagInt32),
				typeof(TagFloat32),
				typeof(TagString),
				typeof(TagLookup),
				typeof(TagNull),
				typeof(TagParamDate),
				typeof(TagParamTime),
				typeof(TagParamUInt32),
				typeof(TagParamInt32),
				typeof(TagParamFloat32),
				typeof(TagEvent),
				typeof(TagEventData),
				typeof(TagMACAddress),
				typeof(TagWifiLog),
				typeof(TagWiFiLogData),
			};
			return knownTypes;
		}	
	}
	#endregion TagVariableAbstractClass

	#region TagVariableValueClass
	/// <summary>
	/// Adds a typed Value and DefaultValue. Nothing here copies DefaultValue into Value, and the
	/// constructors below set only Value.
	/// </summary>
	[DataContract]
	[KnownTypeAttribute("GetKnownTypes")]
	public class TagVariable<T> : TagVariable
	{

		private T _Value;
		[DataMember]
		public T Value
		{
			get
			{ return _Value; }
			set
			{ _Value = value; }
		}

		private T _DefaultValue;
		[DataMember]
		public T DefaultValue
		{
			get
			{ return _DefaultValue; }
			set
			{ _DefaultValue = value; }
		}

		/// <summary>
		/// The new modifier hides the base method, and the KnownType attribute on this class
		/// resolves to this copy. Its list matches the base list entry for entry, so a type added
		/// to one must also be added to the other.
		/// </summary>
		static new Type[] GetKnownTypes()
		{
			Type[] knownTypes = new Type[]
			{
				typeof(TagBoolean),
				typeof(TagUint8),
				typeof(TagUint16),
				typeof(TagUint32),
				typeof(TagInt8),
				typeof(TagInt16),
				typeof(TagInt32),
				typeof(TagFloat32),
				typeof(TagString),
				typeof(TagLookup),
				typeof(TagNull),
				typeof(TagParamDate),
				typeof(TagParamTime),
				typeof(TagParamUInt32),
				typeof(TagParamInt32),
				typeof(TagParamFloat32),
				typeof(TagEvent),
				typeof(TagEventData),
				typeof(TagMACAddress),
				typeof(TagWifiLog),
				typeof(TagWiFiLogData),
			};

			return knownTypes;
		}
	}
	#endregion TagVariableValueClass

	#region TagParam
	/// <summary>
	/// Adds identity fields for a parameter: id, group, type, method, owner and CAN message id.
	/// Each one is serialized and starts at 0 or at its enum's zero value.
	/// </summary>
	[DataContract]
	[KnownTypeAttribute("GetKnownTypes")]
	public class TagParam<T> : TagVariable<T>, IParameter
	{
		private Int32                   _ParamId;
		private Int32                   _GroupId;
		private data.ParamType          _ParamType;
		private data.ParamMethod        _ParamMethod;
		private data.ParamOwnerType     _ParamOwner;
		private Int32                   _CANId;

		/// <summary>
		/// Lists only the five TagParam subclasses, unlike the longer lists on the base classes.
		/// </summary>
		static new Type[] GetKnownTypes()
		{
			Type[] knownTypes = new Type[]
			{
				typeof(TagParamDate),
				typeof(TagParamTime),
				typeof(TagParamUInt32),
				typeof(TagParamInt32),
				typeof(TagParamFloat32),
			};
			return knownTypes;
		}	

		[DataMember]
		public Int32 ParamId
		{
			get
			{
				return _ParamId;
			}
			set
			{
				_ParamId = value;
			}
		}
		[DataMember]
		public Int32 GroupId
		{
			get
			{
				return _GroupId;
			}
			set
			{
				_GroupId = value;
			}
		}
		[DataMember]
		public data.ParamType ParameterType
		{
			get
			{
				return _ParamType;
			}
			set
			{
				_ParamType = value;
			}
		}
		[DataMember]
		public data.ParamMethod ParameterMethod
		{
			get
			{
				return _ParamMethod;
			}

			set
			{
				_ParamMethod = value;
			}
		}
		[DataMember]
		public data.ParamOwnerType OwnerType
		{
			get
			{
				return _ParamOwner;
			}
			set
			{
				_ParamOwner = value;
			}
		}
		[DataMember]
		public Int32 CANMessageId
		{
			get
			{
				return _CANId;
			}
			set
			{
				_CANId = value;
			}
		}
	}
	#endregion TagParam

	#region TagNull
	[DataContract]
	public class TagNull : TagVariable<object>
	{
		/// <summary>
		/// Uses object as the value type and sets it to null. The NULL tag type marks a tag that
		/// carries no value.
		/// </summary>
		public TagNull()
		{
			TagType = data.ETagType.NULL;
			Value = null;
		}


	}
	#endregion TagNull

	#region TagEvent
	[DataContract]
	public class TagEvent : TagVariable<TagEventData>
	{
		/// <summary>
		/// Starts with an empty TagEventData, so Value is not null after construction. A
		/// deserialized instance gets Value from the data instead.
		/// </summary>
		public TagEvent()
		{
			TagType = data.ETagType.EVENT;
			Value = new TagEventData();
		}
	}
	#endregion TagEvent

	#region TagMACAddress
	[DataContract]
	public class TagMACAddress : TagVariable<Byte[]>
	{
		public TagMACAddress()
		{
			TagType = data.ETagType.MACADDR;
			// Six zeroed bytes, exactly the count ToString reads.
			Value = new Byte[6];
		}

		/// <summary>
		/// Formats the first six bytes as two-digit uppercase hex joined by colons. For example,
		/// bytes 0, 26, 43, 60, 77, 94 give 00:1A:2B:3C:4D:5E. Extra bytes are ignored. Fewer than
		/// six throws IndexOutOfRangeException, and a null Value throws NullReferenceException.
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", Value[0], Value[1], Value[2], Value[3], Value[4], Value[5]);
		}
	}
	#endregion TagMACAddress

	#region TagWifiLog
	[DataContract]
	public class TagWifiLog : TagVariable<TagWiFiLogData>
	{
		public TagWifiLog()
		{
			TagType = data.ETagType.WIFILOG;
            Value = new TagWiFiLogData();
		}
	}
	#endregion TagWifiLog

	#region TagParamUInt32
	[DataContract]
	public class TagParamUInt32 : TagParam<UInt32>
	{
		public TagParamUInt32()
		{
			TagType = data.ETagType.PARAM_UINT32;
			Value = 0;
		}
	}
	#endregion TagParamUInt32p

	#region TagParamDate
	[DataContract]
	public class TagParamDate : TagParam<DateTime>
	{
		public TagParamDate()
		{
			TagType = data.ETagType.PARAM_DATE;
			// Takes the local clock at construction time, not UTC, so two new instances differ by
			// the time between their creation.
			Value = DateTime.Now;
		}
	}
	#endregion TagParamDate

	#region TagParamTime
	[DataContract]
	public class TagParamTime : TagParam<TimeSpan>
	{
		public TagParamTime()
		{
			TagType = data.ETagType.PARAM_TIME;
			// A zero duration: days, hours, minutes, seconds and milliseconds are all 0.
			Value = new TimeSpan(0, 0, 0, 0, 0);
		}
	}
	#endregion TagParamTime

	#region TagParamInt32
	[DataContract]
	public class TagParamInt32 : TagParam<Int32>
	{
		public TagParamInt32()
		{
			TagType = data.ETagType.PARAM_INT32;
			Value = 0;
		}
	}
	#endregion TagParamInt32

	#region TagParamFloat32
	[DataContract]
	public class TagParamFloat32 : TagParam<Single>
	{
		public TagParamFloat32()
		{
			TagType = data.ETagType.PARAM_FLOAT32;
			// The int literal 0 converts implicitly to the Single value 0.
			Value = 0;
		}
	}
	#endregion TagParamFloat32

	#region TagBoolean
	[DataContract]
	public class TagBoolean : TagVariable<Boolean>
	{
		/// <summary>
		/// Value stays at default(bool), which is false. The numeric tag classes below likewise
		/// leave Value at 0.
		/// </summary>
		public TagBoolean()
		{
			TagType = data.ETagType.BOOLEAN;
		}
	}
	#endregion TagBoolean

	#region TagUint8
	[DataContract]
	public class TagUint8 : TagVariable<Byte>
	{
		public TagUint8()
		{
			TagType = data.ETagType.UINT8;
		}
	}
	#endregion TagUint8

	#region TagUint16
	[DataContract]
	public class TagUint16 : TagVariable<UInt16>
	{
		public TagUint16()
		{
			TagType = data.ETagType.UINT16;
		}
	}
	#endregion TagUint16

	#region TagUint32
	[DataContract]
	public class TagUint32 : TagVariable<UInt32>
	{
		public TagUint32()
		{
			TagType = data.ETagType.UINT32;
		}
	}
	#endregion TagUint32

	#region TagInt8
	[DataContract]
	public class TagInt8 : TagVariable<SByte>
	{
		public TagInt8()
		{
			TagType = data.ETagType.INT8;
		}
	}
	#endregion TagInt8

	#region TagInt16
	[DataContract]
	public class TagInt16 : TagVariable<Int16>
	{
		public TagInt16()
		{
			TagType = data.ETagType.INT16;
		}
	}
	#endregion TagInt16

	#region TagInt32
	[DataContract]
	public class TagInt32 : TagVariable<Int32>
	{
		public TagInt32()
		{
			TagType = data.ETagType.INT32;
		}
	}
	#endregion TagInt32

	#region TagFloat32
	[DataContract]
	public class TagFloat32 : TagVariable<Single>
	{
		public TagFloat32()
		{
			TagType = data.ETagType.FLOAT32;
		}
	}
	#endregion TagFloat32

	#region TagString
	[DataContract]
	public class TagString : TagVariable<String>
	{
		/// <summary>
		/// Value stays null until assigned, which is why ToString guards against null.
		/// </summary>
		public TagString()
		{
			TagType = data.ETagType.STRING;
		}

		/// <summary>
		/// Also trims leading and trailing whitespace, so the text returned can be shorter than
		/// Value.
		/// </summary>
		public override string ToString()
		{
			// Returns an empty string when Value is null, because no initial value is set.
			return Value == null ? String.Empty : Value.Trim();
		}
	}
	#endregion TagString

	#region TagLookup
	/// <summary>
	/// Holds a string Value plus a numeric LookupCode and LookupSeverity. Severity is Int32 here,
	/// while TagEventData uses a byte.
	/// </summary>
	[DataContract]
	public class TagLookup : TagVariable<String>
	{
		private UInt32                  _LookupCode;
		private Int32                   _LookupSeverity;
		public TagLookup()
		{
			TagType = data.ETagType.LOOKUP;
		}

		[DataMember]
		public UInt32 LookupCode
		{
			get
			{
				return _LookupCode;
			}
			set
			{
				_LookupCode = value;
			}
		}

		[DataMember]
		public Int32 LookupSeverity
		{
			get
			{
				return _LookupSeverity;
			}
			set
			{
				_LookupSeverity = value;
			}
		}
	}
	#endregion TagLookup

	#region TaggedVariable
	/// <summary>
	/// The property has no DataMember attribute, so the DataContractSerializer writes no members
	/// for this class and the held object is not sent.
	/// </summary>
	[DataContract]
	public class TaggedVariable
	{
		private object _tag;
		public object TagVariable
		{
			get { return _tag; }
			set { _tag = value; }
		}
	}
	#endregion TaggedVariable

	#region User
	[DataContract]
	public class User
	{
		private string _username;
		[DataMember]
		public string Name
		{
			get { return _username; }
			set { _username = value; }
		}
	}
	#endregion User
}
