/*
 * Data contracts serialized with WCF's DataContractSerializer: language entries, compiled sequence
 * files, event tags, per-language event log texts, server resource figures, and event tables that
 * group languages. Most classes pair a private field with a public property marked DataMember. The
 * serializer reads and writes those properties, and the fields hold the values. On deserialization
 * the serializer builds objects without running any constructor, so the parameterized constructors
 * here only matter to code that creates instances directly. ClientConfiguration and EventTag2
 * carry no DataContract attribute. They sit outside the data contract model used by the other
 * classes.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;


namespace Joy.TagDefinition.Client.data
{
  [DataContract]
  public class EventLanguage
  {
    private String _langid;
    [DataMember]
    public String LangugeId
    {
      get { return _langid; }
      set { _langid = value; }
    }
    private String _langdesc;
    [DataMember]
    public String LanguageName
    {
      get { return _langdesc;}
      set { _langdesc = value; }
    }
    /// <summary>
    /// Returns LanguageName, so anything that formats the object as text shows the language name
    /// rather than the type name. It returns null when no name has been set.
    /// </summary>
    public override string ToString()
    {
      return LanguageName;
    }
  }

	[DataContract]
	public class SeqFile
	{
		private string _Filename;
		[DataMember]
		public string filename
		{
			get { return _Filename; }
			set { _Filename = value; }
		}

		private int _Sequence;
		[DataMember]
		public int seq
		{
			get { return _Sequence; }
			set { _Sequence = value; }
		}

    private DateTime _CompileDate;
    [DataMember]
    public DateTime Date
    {
      get { return _CompileDate; }
      set { _CompileDate = value; }
    }
    /// <summary>
    /// There is no parameterless constructor, so code that builds a SeqFile must supply all three
    /// values. The serializer still deserializes it, because it skips constructors and fills the
    /// DataMember properties.
    /// </summary>
    public SeqFile(string filename, int seq, DateTime Date)
    {
      this.filename = filename;
      this.seq = seq;
      this.Date = Date;
    }
	}

	[DataContract]
	public class EventTag
	{
		private string _type;
		[DataMember]
		public string type
		{
			get { return _type; }
			set { _type = value; }
		}

		private string _model;
		[DataMember]
		public string model
		{
			get { return _model; }
			set { _model = value; }
		}

		private string _serial;
		[DataMember]
		public string serial
		{
			get { return _serial; }
			set { _serial = value; }
		}

		private string _tag;
		[DataMember]
		public string tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

    /// <summary>
    /// Copies the four identifying strings through the properties. Null arguments are stored as
    /// given, with no check or replacement.
    /// </summary>
    public EventTag(string type, string model, string serial, string tag)
    {
      this.type = type;
      this.model = model;
      this.serial = serial;
      this.tag = tag;
		}
  }

  [DataContract]
  public class EventLogText
  {
    private string _unittype;
    [DataMember]
    public string type
    {
      get { return _unittype; }
      set { _unittype = value; }
    }
    private string _model;
    [DataMember]
    public string model
    {
      get { return _model; }
      set { _model = value; }
    }
    private string _serial;
    [DataMember]
    public string serial
    {
      get { return _serial; }
      set { _serial = value; }
    }
    /// <summary>
    /// This id is unsigned 32-bit, while TagEventData in the tag model holds a 16-bit EventId.
    /// Values above 65535 do not fit there without loss.
    /// </summary>
    private uint _eventid;
    [DataMember]
    public uint EventId
    {
      get { return _eventid; }
      set { _eventid = value; }
    }
    private string _langId;
    [DataMember]
    public string LangId
    {
      get { return _langId; }
      set { _langId = value; }
    }
    private string _langDesc;
    [DataMember]
    public string LangDesc
    {
      get { return _langDesc; }
      set { _langDesc = value; }
    }
    private string _text;
    [DataMember]
    public string Text
    {
      get { return _text; }
      set { _text = value; }
    }
    private string _tagfile;
    [DataMember]
    public string TagFile
    {
      get { return _tagfile; }
      set { _tagfile = value; }
    }
    /// <summary>
    /// Writes the backing fields directly instead of going through the properties. The setters do
    /// nothing beyond storing the value, so the result is the same.
    /// </summary>
    public EventLogText(string type, string model, string serial, uint EventId, string LangId, string LangDesc, string Text, string TagFile)
    {
      _unittype = type;
      _model = model;
      _serial = serial;
      _eventid = EventId;
      _langId = LangId;
      _langDesc = LangDesc;
      _text = Text;
      _tagfile = TagFile;
    }
  }

    [DataContract]
    public class ServerDetail
    {
        private long _diskTotalFreespace;
        [DataMember]
        public long DiskTotalFreeSpace
        {
            get { return _diskTotalFreespace; }
            set { _diskTotalFreespace = value; }
        }

        private long _diskTotalSize;
        [DataMember]
        public long DiskTotalSize
        {
            get { return _diskTotalSize; }
            set { _diskTotalSize = value; }
        }


        private DateTime _processStartTime;
        [DataMember]
        public DateTime ProcessStartTime
        {
            get { return _processStartTime; }
            set { _processStartTime = value; }
        }

        /// <summary>
        /// Disk and memory figures travel as long byte counts, but CPU usage and available RAM
        /// travel as strings. A receiver must parse these two before doing any arithmetic with
        /// them.
        /// </summary>
        private String _curentCPUUsage;
        [DataMember]
        public String curentCPUUsage
        {
            get { return _curentCPUUsage; }
            set { _curentCPUUsage = value; }
        }

        private String _availableRam;
        [DataMember]
        public String AvailableRam
        {
            get { return _availableRam; }
            set { _availableRam = value; }
        }

        private long _privateMemorySize;
        [DataMember]
        public long PrivateMemorySize
        {
            get { return _privateMemorySize; }
            set { _privateMemorySize = value; }
        }


        private long _peakVirtualMemorySize64;
        [DataMember]
        public long PeakVirtualMemorySize
        {
            get { return _peakVirtualMemorySize64; }
            set { _peakVirtualMemorySize64 = value; }
        }

        private long _peakPagedMemorySize64;
        [DataMember]
        public long PeakPagedMemorySize
        {
            get { return _peakPagedMemorySize64; }
            set { _peakPagedMemorySize64 = value; }
        }

        private long _pagedSystemMemorySize64;
        [DataMember]
        public long PagedSystemMemorySize
        {
            get { return _pagedSystemMemorySize64; }
            set { _pagedSystemMemorySize64 =  value; }
        }

        private long _pagedMemorySize64;
        [DataMember]
        public long PagedMemorySize
        {
            get { return _pagedMemorySize64; }
            set { _pagedMemorySize64 = value; }
        }

        private long _nonpagedSystemMemorySize64;
        [DataMember]
        public long NonpagedSystemMemorySize
        {
            get { return _nonpagedSystemMemorySize64; }
            set { _nonpagedSystemMemorySize64 = value; }
        }
    }

    [DataContract]
    public class EventTable
    {
        private String _tablename;
        [DataMember]
        public String TableName
        {
            get { return _tablename; }
            set { _tablename = value; }
        }

        /// <summary>
        /// There is no initializer, so TableLanguages is null until a caller or the serializer
        /// assigns a list. Check for null before iterating.
        /// </summary>
        private List<EventLanguage> _eventlanglist;
        [DataMember]
        public List<EventLanguage> TableLanguages
        {
            get { return _eventlanglist; }
            set { _eventlanglist = value; }
        }
    }

    public class ClientConfiguration
    {
      /// <summary>
      /// Several names are aliases with the same value: UTC is 0, SYSTEM, Local and LOCAL are 1,
      /// and DEFINED, DefinedTimeZone, SPECIFY and Server are 2. Filling takes the previous member
      /// plus one; that member is Server, equal to 2, so Filling is 3. Comparisons therefore treat
      /// aliases as equal, for example Local == SYSTEM is true.
      /// </summary>
      public enum TimeZoneType
      {
        UTC,
        SYSTEM,
        DEFINED,
        Local = SYSTEM,
        DefinedTimeZone = DEFINED,
        LOCAL = SYSTEM,
        SPECIFY = DEFINED,
        Server = DEFINED,
        Filling
      }
    }

    /// <summary>
    /// Holds the same four strings as EventTag, but as public fields with no DataContract or
    /// DataMember attributes. Its constructor copies each argument unchanged.
    /// </summary>
    public class EventTag2
    {
       public String type;
       public  String model;
       public string serial;
       public string tag;

       public EventTag2(string type, string model, string serial, string tag)
       {
            this.type = type;
            this.model = model;
            this.serial = serial;
            this.tag = tag;
       }
    }
}
