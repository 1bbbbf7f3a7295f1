/*
 * Holds the datalogger service settings and a family of entry objects, each binding one named
 * field to one property of those settings. An entry parses stored text into the settings
 * (FromConfig), compares text with the current value (ValueChanged), renders the value back as
 * text (GetValue), decides whether it is written out (NeedWriteToFile), and checks edited input,
 * storing it when accepted (ValidValue). Every entry works on the DataloggerServiceConfig instance
 * passed to it, so one instance is read and changed by all entries.
 */
using System.IO;
using System.Windows.Forms;
using System.ServiceProcess;


namespace ServiceConfigTool
{
    /// <summary>
    /// Only ServicePort gets a default ("18000"); the other properties start as null or false until
    /// read or edited.
    /// </summary>
    internal class DataloggerServiceConfig
    {
        public string ServicePort { get; set; }
        public string LogPath { get; set; }
        public bool FlatFileStructure { get; set; }
        public string CopyLogFileLocation { get; set; }

        public DataloggerServiceConfig()
        {
            ServicePort = "18000";
        }
    }

    internal abstract class ConfigEntry
    {
        /// <summary>
        /// Key name for this setting, assigned in each subclass constructor; it need not match the
        /// property name.
        /// </summary>
        protected string _Field;
        public string Field { get { return _Field; } }

        public abstract void FromConfig(DataloggerServiceConfig config, string value);
        public abstract bool ValueChanged(DataloggerServiceConfig config, string value);
        public abstract bool NeedWriteToFile(DataloggerServiceConfig config);
        public abstract string GetValue(DataloggerServiceConfig config);
        /// <summary>
        /// Takes object because the string entries and the flag entry receive different input
        /// types; on success it also writes the value into config, on failure config is left as it
        /// was.
        /// </summary>
        public abstract bool ValidValue(DataloggerServiceConfig config, object value);

        protected ConfigEntry()
        {
        }
    }

    internal class ConfigLogPath : ConfigEntry
    {
        public ConfigLogPath()
        {
            _Field = "LogPath";
        }

        public override void FromConfig(DataloggerServiceConfig config, string value)
        {
            config.LogPath = value;
        }

        public override bool ValueChanged(DataloggerServiceConfig config, string value)
        {
            return config.LogPath != value;
        }

        public override bool NeedWriteToFile(DataloggerServiceConfig config)
        {
            return true;
        }

        public override string GetValue(DataloggerServiceConfig config)
        {
            return config.LogPath;
        }

        /// <summary>
        /// Only a path to an existing directory is accepted; non-string input becomes null, fails
        /// Directory.Exists and returns false.
        /// </summary>
        public override bool ValidValue(DataloggerServiceConfig config, object value)
        {
            var strValue = value as string;

            if (Directory.Exists(strValue))
            {
                config.LogPath = strValue;
                return true;
            }

            return false;
        }
    }

    internal class ConfigServicePort : ConfigEntry
    {
        public ConfigServicePort()
        {
            // The key is "Port" although the property is ServicePort.
            _Field = "Port";
        }

        public override void FromConfig(DataloggerServiceConfig config, string value)
        {
            config.ServicePort = value;
        }

        public override bool ValueChanged(DataloggerServiceConfig config, string value)
        {
            return config.ServicePort != value;
        }

        public override bool NeedWriteToFile(DataloggerServiceConfig config)
        {
            return true;
        }

        public override string GetValue(DataloggerServiceConfig config)
        {
            return config.ServicePort;
        }

        public override bool ValidValue(DataloggerServiceConfig config, object value)
        {
            var strValue = value as string;
            var intPort = 0;

            // For example "8080" parses and is within range, so the original string is stored;
            // "70000" parses but fails the range check; "abc" fails parsing. Port 0 is accepted.
            if (int.TryParse(strValue, out intPort))
            {
                if (intPort >= 0 && intPort <= 65535)
                {
                    config.ServicePort = strValue;
                    return true;
                }
            }

            return false;
        }
    }

    internal class ConfigFlatFileStructure : ConfigEntry
    {
        public ConfigFlatFileStructure()
        {
            _Field = "FlatFileStructure";
        }

        public override void FromConfig(DataloggerServiceConfig config, string value)
        {
            // Only the exact lowercase text "yes" or "true" gives true; "Yes", "1" or null give
            // false.
            config.FlatFileStructure = ((value == "yes") || (value == "true"));
        }

        public override bool ValueChanged(DataloggerServiceConfig config, string value)
        {
            return config.FlatFileStructure != ((value == "yes") || (value == "true"));
        }

        public override bool NeedWriteToFile(DataloggerServiceConfig config)
        {
            // Uses the same test as the copy-location entry, so the flag is written out only when
            // a copy location is set.
            return !string.IsNullOrEmpty(config.CopyLogFileLocation);
        }

        public override string GetValue(DataloggerServiceConfig config)
        {
            return config.FlatFileStructure ? "yes" : "no";
        }

        public override bool ValidValue(DataloggerServiceConfig config, object value)
        {
            // Expects a boxed bool rather than a string, and always reports success.
            var bFFSValue = (bool)value;

            config.FlatFileStructure = bFFSValue;
            return true;
        }
    }

    internal class ConfigCopyLogFileLocation : ConfigEntry
    {
        public ConfigCopyLogFileLocation()
        {
            _Field = "CopyLogFileLocation";
        }

        public override void FromConfig(DataloggerServiceConfig config, string value)
        {
            config.CopyLogFileLocation = value;
        }

        public override bool ValueChanged(DataloggerServiceConfig config, string value)
        {
            return config.CopyLogFileLocation != value;
        }

        public override bool NeedWriteToFile(DataloggerServiceConfig config)
        {
            return !string.IsNullOrEmpty(config.CopyLogFileLocation);
        }

        public override string GetValue(DataloggerServiceConfig config)
        {
            return config.CopyLogFileLocation;
        }

        public override bool ValidValue(DataloggerServiceConfig config, object value)
        {
            var strValue = value as string;

            // Null or empty input clears the copy location and is valid, which then makes both
            // NeedWriteToFile checks return false.
            if (string.IsNullOrEmpty(strValue))
            {
                config.CopyLogFileLocation = strValue;
                return true;
            }
            else if (Directory.Exists(strValue))
            {
                config.CopyLogFileLocation = strValue;
                return true;
            }
            else
                return false;
        }
    }
}
