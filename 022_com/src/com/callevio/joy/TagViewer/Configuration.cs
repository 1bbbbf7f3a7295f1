using System;
using System.IO;
using System.Xml.Serialization;
using log4net;
using Joy.TagDefinition.Client.data;


namespace com.callevio.joy.TagViewer
{
    /// <summary>
    /// Configuration class containing the data to be stored through serialization.
    /// </summary>
    public class ConfigData
    {
        /// <summary>
        /// XmlSerializer calls this constructor before reading the file, so any element missing
        /// from the XML keeps the default set here.
        /// </summary>
        public ConfigData()
        {

            RetrievalMode = RetrievalType.INTERVALLED;
            // Milliseconds, so 1000 means data is fetched once per second.
            TimeInterval = 1000;
            // With the default port this makes ServiceURL "localhost:18000".
            HostAddress = "localhost";
            HostPort = 18000;
            ExportFormat = ExportFormatOption.TAGGED;
            ExportViewerType = com.callevio.joy.tag.ExportLimitation.DefaultOfficeViewer.NONE;
            TimeZoneUsed = ClientConfiguration.TimeZoneType.LOCAL;
            DefinedTimeZoneId = null;
            UserLanguageId = null;
            BooleanTrueString = "On";
            BooleanFalseString = "Off";
            NotifyOnMachineLog = true;
        }

        /// <summary>
        /// log4net configuration section
        /// </summary>
        public string log4net { get; set; }
        /// <summary>
        /// Retrieval time intervals in milliseconds.
        /// </summary>
        public uint TimeInterval { get; set; }
        /// <summary>
        /// Host name for the server to connect to.
        /// </summary>
        public string HostAddress { get; set; }
        /// <summary>
        /// Port Number for the server to connect to.
        /// </summary>
        public ushort HostPort { get; set; }
        /// <summary>
        /// Full address to the server host's web service.
        /// </summary>
        public string ServiceURL { get { return HostAddress + ":" + HostPort; } }
        /// <summary>
        /// Modes of retrieving new tag data.
        /// </summary>
        public enum RetrievalType
        {  
            /// <summary>
            /// XmlSerializer writes enum members by name, not number, so renaming a member stops
            /// older files from loading.
            /// </summary>
            INTERVALLED = 0,
            ONCHANGE = 1,
            INTERVALLED_ONCHANGE = 2,
        };
        /// <summary>
        /// Export Format options for displaying data in viewer
        /// </summary>
        public enum ExportFormatOption
        {
            TAGGED = 0,
            TABULAR = 1,
        };
        /// <summary>
        /// Gets or sets the export format as per <see cref="ExportFormatOption"/>
        /// </summary>
        public ExportFormatOption ExportFormat { get; set; }
        /// <summary>
        /// Gets or Sets the export viewer type as per <see cref="com.callevio.joy.tag.ExportLimitation.DefaultOfficeViewer"/>
        /// </summary>
        public com.callevio.joy.tag.ExportLimitation.DefaultOfficeViewer ExportViewerType { get; set; }
        /// <summary>
        /// Gets or sets the type of timezone used as per <see cref="ClientConfiguration.TimeZoneType"/>
        /// </summary>
        public ClientConfiguration.TimeZoneType TimeZoneUsed { get; set; }
        /// <summary>
        /// Gets or sets the user specified timezone to be used when <see cref="TimeZoneUsed"/> = <c>ClientConfiguration.TimeZoneType.DEFINED</c>
        /// </summary>
        public string DefinedTimeZoneId { get; set; }
        /// <summary>
        /// Gets or sets the Language id to be used by the client.
        /// </summary>
        public string UserLanguageId { get; set; }
        /// <summary>
        /// Gets or sets the translation for Boolean True 
        /// </summary>
        public string BooleanTrueString { get; set; }
        /// <summary>
        /// Gets or sets the translation for Boolean False
        /// </summary>
        public string BooleanFalseString { get; set; }
        /// <summary>
        /// Gets or sets the mode of retrieving new tag data of the client.
        /// </summary>
        public RetrievalType RetrievalMode { get; set; }
        /// <summary>
        /// Gets or sets whether the client is to be notified by the server for machine log.
        /// </summary>
        public bool NotifyOnMachineLog { get; set; }
        
        /// <summary>
        /// Repository refers to the repository area selectedby the user and to be used by the client for viewing.
        /// </summary>
        public event RepositoryChange_Handler RepositoryChanged;
      

        /// <summary>
        /// Repository has a public getter and setter, so it is saved to the file; the event is not.
        /// </summary>
        private string _Repository;
        public string Repository
        {
            get
            {
                return _Repository;
            }
            set
            {
                // Listeners are told on every assignment, even when the value is unchanged or
                // null, and also when the serializer sets it during a load.
                _Repository = value;
                // The event is null when nobody has subscribed.
                if (RepositoryChanged != null)
                    RepositoryChanged(_Repository);
            }
        }
    }



    /// <summary>
    /// Stores the location of the configuration files.
    /// </summary>
    class Configuration
    {
        static readonly int MAX_PROJ_HISTORY = 5;
        static readonly int MAX_LIST_PROJ_HISTORY = MAX_PROJ_HISTORY - 1;

        static readonly ILog logger = LogManager.GetLogger(typeof(Configuration));
        static readonly Configuration _Config = new Configuration();

        private Configuration()
        {
            // Instance.Config is never null before a load; ConfigFile stays null until
            // InitializeFromFile succeeds.
            Config = new ConfigData();
        }

        public static Configuration Instance { get { return _Config; } }

        /// <summary>
        /// Configurations Goes here.
        /// </summary>
        public ConfigData Config { get; set; }

        /// <summary>
        /// The stored Configuration file destination.
        /// </summary>
        public string ConfigFile { get; set; }

        /// <summary>
        /// Load configuration data from a location.
        /// </summary>
        public static void InitializeFromFile(string file)
        {
            XmlSerializer s = new XmlSerializer(typeof(ConfigData));
            bool newConfig = false;
            try
            {
                // Only a missing file falls back to defaults; a missing directory throws
                // DirectoryNotFoundException, which reaches the caller.
                using (StreamReader sr = new StreamReader(file))
                {
                    ConfigData conf = (ConfigData)s.Deserialize(sr);
                    // This replaces the whole object, so handlers subscribed to the previous
                    // ConfigData get no later repository changes.
                    Instance.Config = conf;
                    Instance.ConfigFile = file;
                }
            }
            catch (FileNotFoundException)
            {
                logger.Warn("Application configuration not found. Generating default settings.");
                newConfig = true;
            }
            catch (InvalidOperationException ioe)
            {
                // XmlSerializer reports malformed or mismatched XML as InvalidOperationException.
                logger.Error("Configuration file format incorrect.");
                throw ioe;
            }

            // This runs after the reader is closed. SaveToFile does not set ConfigFile, so it is
            // set here once defaults are written.
            if (newConfig)
            {
                SaveToFile(file);
                Instance.ConfigFile = file;
            }
        }

        /// <summary>
        /// Store configuration to a specific location.
        /// </summary>
        public static void SaveToFile(string file)
        {
            XmlSerializer s = new XmlSerializer(typeof(ConfigData));
            try
            {
                // StreamWriter creates the file or truncates an existing one before writing.
                using (TextWriter writer = new StreamWriter(file))
                {

                    s.Serialize(writer, Instance.Config);
                }
            }
            catch (System.IO.IOException ioe)
            {
                throw ioe;
            }
        }

        /// <summary>
        /// Stores configuration at the current Configuration file destination.
        /// </summary>
        public static void Save()
        {
            // Save needs a path from an earlier successful InitializeFromFile.
            if (Instance.ConfigFile != null)
            {
                XmlSerializer s = new XmlSerializer(typeof(ConfigData));
                try
                {
                    using (TextWriter writer = new StreamWriter(Instance.ConfigFile))
                    {
                        s.Serialize(writer, Instance.Config);
                    }
                }
                catch (IOException ioe)
                {
                    throw ioe;
                }
            }
            else
            {
                throw new Exception("Configuration never loaded from file.");
            }
        }
    }
}
