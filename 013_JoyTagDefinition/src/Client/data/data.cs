/*
 * Defines the data contracts that the client exchanges with the service: machine records, machine
 * configuration, access point descriptions, user accounts, log file descriptors and tag
 * descriptions. Each class keeps private fields behind [DataMember] properties whose getters and
 * setters pass values straight through, so nothing here validates, converts or computes, and
 * whatever is assigned is what gets serialized. No DataMember sets a Name or Order, so each wire
 * name is the property name and DataContractSerializer emits members in alphabetical order.
 * Renaming a property therefore changes the contract, while reordering the declarations does not.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Joy.TagDefinition.Client.data
{
    /// <summary>
    /// A machine record exchanged with the service. The three timestamps are null while the
    /// machine has never been online or has no log data.
    /// </summary>
    [DataContract]
    public class Machine
    {
        /// <summary>
        /// Defaults to Guid.Empty until set, because nothing in this class assigns an identity on
        /// construction.
        /// </summary>
        private Guid _MachineId;
        /// <summary>
        /// Serial, type and model are free text passed through unchanged, and null is accepted and
        /// serialized as a nil element.
        /// </summary>
        private string _Serial;
        private string _Type;
        private string _Model;
        /// <summary>
        /// Backing fields for the nullable timestamp properties. They hold null until a value is
        /// set.
        /// </summary>
        private DateTime? _LastOnline;
        /// <summary>
        /// Holds the enum's zero value when a record is built without setting Status.
        /// </summary>
        private MachineStatus _Status;
        private DateTime? _LogDataFirstEntry;
        private DateTime? _LogDataLastEntry;

         /// <summary>
         /// Each property here reads and writes its own field directly, so the serialized shape is
         /// exactly this set of [DataMember] properties.
         /// </summary>
         [DataMember]
        public Guid MachineId
        {
            get { return _MachineId; }
            set { _MachineId = value; }
        }
         [DataMember]
        public string Serial
        {
            get { return _Serial; }
            set { _Serial = value; }
        }
         [DataMember]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
         [DataMember]
        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }
         /// <summary>
         /// Null means no online time is recorded, so readers must check HasValue before reading
         /// Value, which throws on null.
         /// </summary>
         [DataMember]
        public DateTime? LastOnline
        {
            get { return _LastOnline; }
            set { _LastOnline = value;}
        }
         /// <summary>
         /// The first and last entries are set independently, and nothing here enforces that both
         /// are present together or that first is not later than last.
         /// </summary>
         [DataMember]
        public DateTime? LogDataFirstEntry
        {
            get { return _LogDataFirstEntry; }
            set { _LogDataFirstEntry = value;}
        }
         [DataMember]
        public DateTime? LogDataLastEntry
        {
            get { return _LogDataLastEntry; }
            set { _LogDataLastEntry = value;}
        }
         [DataMember]
        public MachineStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

    }

    /// <summary>
    /// Holds one configuration entry for a machine: MachineId links it to the machine, while id
    /// identifies the entry itself. Wireless (W_), wired (E_), CAN, time, FTP/NTP and data-logger
    /// settings are all strings, so addresses, ports, rates and on/off flags travel as text, and
    /// any parsing or range checking happens where they are read. Besides the two Guids, Isdeleted
    /// (bool) and EntryVersion (int) are the only typed members.
    /// </summary>
    [DataContract]
    public class MachineConfig
    {
        /// <summary>
        /// Identity of this entry, separate from _machineId, which names the owning machine; both
        /// default to Guid.Empty.
        /// </summary>
        private Guid _id;
        private string _W_SSID;
        private string _W_Security_Type;
        private string _W_Encryption_Key;
        private string _W_Encryption_Type;
        private string _W_EAP_Timeout;
        private string _W_EAP_ServerIP;
        private string _W_EAP_Port;
        private string _W_Key;
        private string _W_IP_Address;
        private string _W_Subnet_mask;
        private string _W_Gateway;
        private string _W_Min_Speed;
        private string _E_IP_Address;
        private string _E_Subnet_mask;
        private string _E_Gateway;
        private string _E_Link_Speed;
        private string _E_Link_Duplex;
        /// <summary>
        /// CAN bus speeds are stored as text with no unit or conversion applied in this class.
        /// </summary>
        private string _CAN1_Speed;
        private string _CAN2_Speed;
        /// <summary>
        /// This and the *_Active and *_Enabled members are strings rather than bools, so their
        /// accepted spellings are whatever the writer and reader agree on.
        /// </summary>
        private string _Allow_Network_Adjust;
        private string _TimeZone;
        private string _TimeZone_id;
        private string _FTP_IP;
        private string _NTP_IP;
        private string _NTP_DNS;
        private string _FTP_DNS;
        private string _E_DNS;
        private string _W_DNS;
        private string _FTPuser;
        private string _FTPpassword;
        private string _FTPmode;
        private string _FTPPort;
        private string _ServerIP;
        private string _Parameter_Active;
        private string _Parameter_DL_CANID;
        private string _Parameter_Time_CANID;
        private string _Parameter_Time_ID;
        private string _Parameter_Date_ID;
        private string _Parameter_TZ_ID;
        private string _Parameter_SN_Active;
        private string _Parameter_SN_CANID;
        private string _Parameter_SN_ID;
        private string _DL_Status_Active;
        private string _DL_Status_CANID;
        private string _DL_PN_Active;
        private string _DL_PN_CANID;
        private string _RTC_Local_RX_Active;
        private string _RTC_Local_RX_Port;
        private string _RTC_Local_RX_CANID;
        private string _RTC_Local_TX_Active;
        private string _RTC_Local_TX_Port;
        private string _RTC_Local_TX_CANID;
        private string _RTC_UTC_RX_Active;
        private string _RTC_UTC_RX_Port;
        private string _RTC_UTC_RX_CANID;
        private string _RTC_UTC_TX_Active;
        private string _RTC_UTC_TX_Port;
        private string _RTC_UTC_TX_CANID;
        private string _LMPort;
        /// <summary>
        /// Only carries the removal flag: a record with Isdeleted true still exists and still
        /// serializes with every other value intact.
        /// </summary>
        private bool _Isdeleted;
        private Guid _machineId;
        /// <summary>
        /// Defaults to 0 and is never incremented here, so whoever stores a new entry must set it.
        /// </summary>
        private int _entryVersion;
        private string _DL_Accelerometer_Bus;
        private string _DL_Accelerometer_CAN_ID;
        private string _DL_Temperature_Bus;
        private string _DL_Temperature_CAN_ID;
        private string _DL_Min_Streamrate;
        private string _DL_Min_Lograte;
        private string _Wifi_Transmit;
        private string _Wifi_Transmit_Enabled;
        private string _Wifi_Sample;
        private string _Wifi_Sample_Enabled;

        /// <summary>
        /// The wire name is "id" in lower case, exactly as declared, so a rename on either side
        /// stops this member from matching.
        /// </summary>
        [DataMember]
        public Guid id { get { return _id; } set { _id = value; } }
        [DataMember]
        public string W_SSID { get { return _W_SSID; } set { _W_SSID = value; } }
        [DataMember]
        public string W_Security_Type { get { return _W_Security_Type; } set { _W_Security_Type = value; } }
        [DataMember]
        public string W_Encryption_Key { get { return _W_Encryption_Key; } set { _W_Encryption_Key = value; } }
        [DataMember]
        public string W_Encryption_Type { get { return _W_Encryption_Type; } set { _W_Encryption_Type = value; } }
        [DataMember]
        public string W_EAP_Timeout { get { return _W_EAP_Timeout; } set { _W_EAP_Timeout = value; } }
        [DataMember]
        public string W_EAP_ServerIP { get { return _W_EAP_ServerIP; } set { _W_EAP_ServerIP = value; } }
        [DataMember]
        public string W_EAP_Port { get { return _W_EAP_Port; } set { _W_EAP_Port = value; } }
        [DataMember]
        public string W_Key { get { return _W_Key; } set { _W_Key = value; } }
        [DataMember]
        public string W_IP_Address { get { return _W_IP_Address; } set { _W_IP_Address = value; } }
        [DataMember]
        public string W_Subnet_mask { get { return _W_Subnet_mask; } set { _W_Subnet_mask = value; } }
        [DataMember]
        public string W_Gateway { get { return _W_Gateway; } set { _W_Gateway = value; } }
        [DataMember]
        public string W_Min_Speed { get { return _W_Min_Speed; } set { _W_Min_Speed = value; } }
        [DataMember]
        public string E_IP_Address { get { return _E_IP_Address; } set { _E_IP_Address = value; } }
        [DataMember]
        public string E_Subnet_mask { get { return _E_Subnet_mask; } set { _E_Subnet_mask = value; } }
        [DataMember]
        public string E_Gateway { get { return _E_Gateway; } set { _E_Gateway = value; } }
        [DataMember]
        public string E_Link_Speed { get { return _E_Link_Speed; } set { _E_Link_Speed = value; } }
        [DataMember]
        public string E_Link_Duplex { get { return _E_Link_Duplex; } set { _E_Link_Duplex = value; } }
        [DataMember]
        public string CAN1_Speed { get { return _CAN1_Speed; } set { _CAN1_Speed = value; } }
        [DataMember]
        public string CAN2_Speed { get { return _CAN2_Speed; } set { _CAN2_Speed = value; } }
        [DataMember]
        public string Allow_Network_Adjust { get { return _Allow_Network_Adjust; } set { _Allow_Network_Adjust = value; } }
        [DataMember]
        public string TimeZone { get { return _TimeZone; } set { _TimeZone = value; } }
        [DataMember]
        public string TimeZone_id { get { return _TimeZone_id; } set { _TimeZone_id = value; } }
        [DataMember]
        public string FTP_IP { get { return _FTP_IP; } set { _FTP_IP = value; } }
        [DataMember]
        public string NTP_IP { get { return _NTP_IP; } set { _NTP_IP = value; } }
        [DataMember]
        public string NTP_DNS { get { return _NTP_DNS; } set { _NTP_DNS = value; } }
        [DataMember]
        public string FTP_DNS { get { return _FTP_DNS; } set { _FTP_DNS = value; } }
        [DataMember]
        public string E_DNS { get { return _E_DNS; } set { _E_DNS = value; } }
        [DataMember]
        public string W_DNS { get { return _W_DNS; } set { _W_DNS = value; } }
        [DataMember]
        public string FTPuser { get { return _FTPuser; } set { _FTPuser = value; } }
        /// <summary>
        /// Serialized as whatever string was assigned, like every other member; this class does not
        /// change the value.
        /// </summary>
        [DataMember]
        public string FTPpassword { get { return _FTPpassword; } set { _FTPpassword = value; } }
        [DataMember]
        public string FTPmode { get { return _FTPmode; } set { _FTPmode = value; } }
        [DataMember]
        public string FTPPort { get { return _FTPPort; } set { _FTPPort = value; } }
        [DataMember]
        public string ServerIP { get { return _ServerIP; } set { _ServerIP = value; } }
        [DataMember]
        public string Parameter_Active { get { return _Parameter_Active; } set { _Parameter_Active = value; } }
        [DataMember]
        public string Parameter_DL_CANID { get { return _Parameter_DL_CANID; } set { _Parameter_DL_CANID = value; } }
        [DataMember]
        public string Parameter_Time_CANID { get { return _Parameter_Time_CANID; } set { _Parameter_Time_CANID = value; } }
        [DataMember]
        public string Parameter_Time_ID { get { return _Parameter_Time_ID; } set { _Parameter_Time_ID = value; } }
        [DataMember]
        public string Parameter_Date_ID { get { return _Parameter_Date_ID; } set { _Parameter_Date_ID = value; } }
        [DataMember]
        public string Parameter_TZ_ID { get { return _Parameter_TZ_ID; } set { _Parameter_TZ_ID = value; } }
        [DataMember]
        public string Parameter_SN_Active { get { return _Parameter_SN_Active; } set { _Parameter_SN_Active = value; } }
        [DataMember]
        public string Parameter_SN_CANID { get { return _Parameter_SN_CANID; } set { _Parameter_SN_CANID = value; } }
        [DataMember]
        public string Parameter_SN_ID { get { return _Parameter_SN_ID; } set { _Parameter_SN_ID = value; } }
        [DataMember]
        public string DL_Status_Active { get { return _DL_Status_Active; } set { _DL_Status_Active = value; } }
        [DataMember]
        public string DL_Status_CANID { get { return _DL_Status_CANID; } set { _DL_Status_CANID = value; } }
        [DataMember]
        public string DL_PN_Active { get { return _DL_PN_Active; } set { _DL_PN_Active = value; } }
        [DataMember]
        public string DL_PN_CANID { get { return _DL_PN_CANID; } set { _DL_PN_CANID = value; } }
        [DataMember]
        public string RTC_Local_RX_Active { get { return _RTC_Local_RX_Active; } set { _RTC_Local_RX_Active = value; } }
        [DataMember]
        public string RTC_Local_RX_Port { get { return _RTC_Local_RX_Port; } set { _RTC_Local_RX_Port = value; } }
        [DataMember]
        public string RTC_Local_RX_CANID { get { return _RTC_Local_RX_CANID; } set { _RTC_Local_RX_CANID = value; } }
        [DataMember]
        public string RTC_Local_TX_Active { get { return _RTC_Local_TX_Active; } set { _RTC_Local_TX_Active = value; } }
        [DataMember]
        public string RTC_Local_TX_Port { get { return _RTC_Local_TX_Port; } set { _RTC_Local_TX_Port = value; } }
        [DataMember]
        public string RTC_Local_TX_CANID { get { return _RTC_Local_TX_CANID; } set { _RTC_Local_TX_CANID = value; } }
        [DataMember]
        public string RTC_UTC_RX_Active { get { return _RTC_UTC_RX_Active; } set { _RTC_UTC_RX_Active = value; } }
        [DataMember]
        public string RTC_UTC_RX_Port { get { return _RTC_UTC_RX_Port; } set { _RTC_UTC_RX_Port = value; } }
        [DataMember]
        public string RTC_UTC_RX_CANID { get { return _RTC_UTC_RX_CANID; } set { _RTC_UTC_RX_CANID = value; } }
        [DataMember]
        public string RTC_UTC_TX_Active { get { return _RTC_UTC_TX_Active; } set { _RTC_UTC_TX_Active = value; } }
        [DataMember]
        public string RTC_UTC_TX_Port { get { return _RTC_UTC_TX_Port; } set { _RTC_UTC_TX_Port = value; } }
        [DataMember]
        public string RTC_UTC_TX_CANID { get { return _RTC_UTC_TX_CANID; } set { _RTC_UTC_TX_CANID = value; } }
        [DataMember]
        public string LMPort { get { return _LMPort; } set { _LMPort = value; } }
        [DataMember]
        public bool Isdeleted { get { return _Isdeleted; } set { _Isdeleted = value; } }
        /// <summary>
        /// Backed by _machineId, not _id, so setting id never changes which machine the entry
        /// belongs to.
        /// </summary>
        [DataMember]
        public Guid MachineId { get { return _machineId; } set { _machineId = value; } }
        [DataMember]
        public int EntryVersion { get { return _entryVersion; } set { _entryVersion = value; } }


        /// <summary>
        /// Each data-logger sensor has a bus selector and a CAN identifier, and both are kept as
        /// text.
        /// </summary>
        [DataMember]
        public string DL_Accelerometer_Bus { get { return _DL_Accelerometer_Bus; } set { _DL_Accelerometer_Bus = value; } }

        [DataMember]
        public string DL_Accelerometer_CAN_ID { get { return _DL_Accelerometer_CAN_ID; } set { _DL_Accelerometer_CAN_ID = value; } }

        [DataMember]
        public string DL_Temperature_Bus { get { return _DL_Temperature_Bus; } set { _DL_Temperature_Bus = value; } }

        [DataMember]
        public string DL_Temperature_CAN_ID { get { return _DL_Temperature_CAN_ID; } set { _DL_Temperature_CAN_ID = value; } }

        [DataMember]
        public string DL_Min_Streamrate { get { return _DL_Min_Streamrate; } set { _DL_Min_Streamrate = value; } }

        [DataMember]
        public string DL_Min_Lograte { get { return _DL_Min_Lograte; } set { _DL_Min_Lograte = value; } }

        /// <summary>
        /// Wi-Fi transmit and sample values each come with a separate enabled string, so a value
        /// can be present while its feature is off.
        /// </summary>
        [DataMember]
        public string Wifi_Transmit { get { return _Wifi_Transmit; } set { _Wifi_Transmit = value; } }

        [DataMember]
        public string Wifi_Transmit_Enabled { get { return _Wifi_Transmit_Enabled; } set { _Wifi_Transmit_Enabled = value; } }

        [DataMember]
        public string Wifi_Sample { get { return _Wifi_Sample; } set { _Wifi_Sample = value; } }

        [DataMember]
        public string Wifi_Sample_Enabled { get { return _Wifi_Sample_Enabled; } set { _Wifi_Sample_Enabled = value; } }

    }

    /// <summary>
    /// Describes an access point by base identifier and type, together with the type and serial of
    /// the equipment that hosts it. The only constructor takes all four values.
    /// DataContractSerializer does not run constructors when it deserializes, so the service round
    /// trip needs no parameterless one, but code that creates instances must supply every value.
    /// </summary>
    [DataContract]
    public class WifiAPClass
    {
        private string _BaseID;
        private string _Type;
        private string _HostEquipType;
        private string _HostEquipSerial;

        /// <summary>
        /// Stores the arguments as given; nulls are accepted.
        /// </summary>
        public WifiAPClass(string BaseID, string Type, string HostEquipType,string HostEquipSerial)
        {
            _BaseID = BaseID;
            _Type = Type;
            _HostEquipType = HostEquipType;
            _HostEquipSerial = HostEquipSerial;
        }

        [DataMember]
        public string BaseID
        {
            get { return _BaseID; }
            set { _BaseID = value; }
        }
        [DataMember]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        [DataMember]
        public string HostEquipType
        {
            get { return _HostEquipType; }
            set { _HostEquipType = value; }
        }
        [DataMember]
        public string HostEquipSerial
        {
            get { return _HostEquipSerial; }
            set { _HostEquipSerial = value; }
        }
    }

    /// <summary>
    /// A user account as exchanged with the service: name, password, role and an active flag. Like
    /// WifiAPClass, it is created in code only through its four-argument constructor.
    /// </summary>
    [DataContract]
    public class UserClass
    {
        private string _Username;
        /// <summary>
        /// Serialized as whatever string was assigned; this class does not transform it.
        /// </summary>
        private string _Password;
        private UserRoles _Role;
        private bool _Active;

        [DataMember]
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }
        [DataMember]
          public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        [DataMember]
        public bool Active
        {
            get { return _Active; }
            set { _Active = value; }
        }
        [DataMember]
        public UserRoles Role
        {
            get { return _Role; }
            set { _Role = value; }
        }

        /// <summary>
        /// Assigns all four fields directly, and as the only constructor it makes every instance
        /// created in code start with an explicit role and active state.
        /// </summary>
        public UserClass(string Username, string Password, UserRoles Role, bool Active)
        {
            _Username = Username;
            _Password = Password;
            _Role = Role;
            _Active = Active;
        }
    }

    /// <summary>
    /// Describes one log file by id, logging time and sequence number, plus a validity flag.
    /// [DataContract] governs the service contract, while [Serializable] also marks the type for
    /// runtime serializers that copy fields.
    /// </summary>
    [Serializable]
    [DataContract]
    public class LogFileDetails
    {
        private Guid _FileId;
        /// <summary>
        /// Not nullable, so an unset time is DateTime.MinValue rather than null, unlike the
        /// timestamps in Machine.
        /// </summary>
        private DateTime _LoggedDateTime;
        /// <summary>
        /// Unsigned, so its range is 0 to 4294967295 and a negative sequence number cannot be
        /// represented.
        /// </summary>
        private uint _SequenceNo;
        private bool _IsLogFileValid;

        /// <summary>
        /// A default instance is marked invalid, and callers must use the bool overload to create a
        /// valid one. DataContractSerializer skips constructors, so a deserialized instance takes
        /// the flag only from the incoming data.
        /// </summary>
        public LogFileDetails()
        { _IsLogFileValid = false; }

        public LogFileDetails(bool valid)
        { _IsLogFileValid = valid; }

        [DataMember]
        public Guid FileId
        {
            get { return _FileId; }
            set { _FileId = value; }
        }
        [DataMember]
        public DateTime LoggedDateTime
        {
            get { return _LoggedDateTime; }
            set { _LoggedDateTime = value; }
        }
        [DataMember]
        public uint SequenceNo
        {
            get { return _SequenceNo; }
            set { _SequenceNo = value; }
        }
        [DataMember]
        public bool IsLogFileValid
        {
            get { return _IsLogFileValid; }
            // The private setter still lets DataContractSerializer write the value during
            // deserialization, but client code cannot change validity after construction.
            private set { _IsLogFileValid = value; }
        }
    }

    /// <summary>
    /// Describes a tag by name, kind and display unit, plus whether the service marked it for
    /// internal use only.
    /// </summary>
    [DataContract]
    public class TagDetails
    {
        private string _TagName;
        private ETagType _TagType;
        /// <summary>
        /// Unit text stored as given; null or empty is allowed.
        /// </summary>
        private string _TagDisplayUnit;

        [DataMember]
        public string TagName
        {
            get { return _TagName; }
            set { _TagName = value; }
        }

        [DataMember]
        public ETagType TagType
        {
            get { return _TagType; }
            set { _TagType = value; }
        }

        [DataMember]
        public string TagDisplayUnit
        {
            get { return _TagDisplayUnit; }
            set { _TagDisplayUnit = value; }
        }

        private bool _InternalOnly;
        /// <summary>
        /// Set by the service when the tag depends on a variable marked for internal use only.
        /// </summary>
        [DataMember]
        public bool InternalOnly
        {
            get { return _InternalOnly; }
            set { _InternalOnly = value; }
        }

        /// <summary>
        /// Returns the tag name, so controls and formatting that call ToString show the name; the
        /// result is null when TagName was never set.
        /// </summary>
        public override string ToString()
        {
            return _TagName;
        }
    }
}
