/*
 * Holds static tables for datalogger configuration. KnownConfigTypes lists the thirteen names that
 * can be sent and the entry class for each: the three PARAM_ names use CANConfigParameterEntry and
 * the rest use CANConfigEntry. RestrictedConfigEntries fixes the two WiFi entries, keyed by the
 * same name they carry in DLName, with sample rates in seconds and log rates in milliseconds.
 * SampleLogRestrictions gives those same two names a sample range of 30 to 150 and a log range of
 * 500 to 10000. The tables are plain data, and this class checks no values against them.
 */
using System.Collections.Generic;
using com.callevio.joy.project;
using System;
namespace com.callevio.joy.datalogger.DataloggerConfig
{
    /// <summary>
    /// This class holts configurable elements to be transmitted to a datalogger
    /// </summary>
    public class DataloggerConfig
    {
        /// <summary>
        /// The types that can be sent to the datalogger
        /// </summary>
        public static readonly List<ConfigTypes> KnownConfigTypes = new List<ConfigTypes>()
        {
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_STATUS),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_PN),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_ACCEL),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_TEMP),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_RX_UTC),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_TX_UTC),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_RX_LOCAL),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.DL_TX_LOCAL),
            new ConfigTypes(typeof(CANConfigParameterEntry), IDLNames.PARAM_TIME),
            new ConfigTypes(typeof(CANConfigParameterEntry), IDLNames.PARAM_DATE),
            new ConfigTypes(typeof(CANConfigParameterEntry), IDLNames.PARAM_SN),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.WIFI_CONNECTED_APN),
            new ConfigTypes(typeof(CANConfigEntry), IDLNames.WIFI_STATS)
        };

        /// <summary>
        /// Config elements that cannot be changed by the user
        /// </summary>
        public static readonly Dictionary<string, CANConfigEntry> RestrictedConfigEntries = new Dictionary<string, CANConfigEntry>() {
            {
                IDLNames.WIFI_CONNECTED_APN, 
                new CANConfigEntry()
                {
                    DLName = IDLNames.WIFI_CONNECTED_APN,
                    SampleRateUnit = CANConfigEntry.eRateUnit.SECONDS,
                    LogRateUnit = CANConfigEntry.eRateUnit.MILLISECONDS
                }
            },
            {
                IDLNames.WIFI_STATS, 
                new CANConfigEntry()
                {
                    DLName = IDLNames.WIFI_STATS,
                    SampleRateUnit = CANConfigEntry.eRateUnit.SECONDS,
                    LogRateUnit = CANConfigEntry.eRateUnit.MILLISECONDS
                }
            }
        };

        /// <summary>
        /// Config elements that have a restriction on the maximum sample/log rate
        /// </summary>
        public static readonly Dictionary<string, ConfigRestriction> SampleLogRestrictions = new Dictionary<string, ConfigRestriction>() {
            {
                IDLNames.WIFI_CONNECTED_APN, 
                new ConfigRestriction()
                {
                    MinSampleRate   = 30,
                    MaxSampleRate   = 150,
                    MinLogRate      = 500,
                    MaxLogRate      = 10000
                }
            },
            {
                IDLNames.WIFI_STATS, 
                new ConfigRestriction()
                {
                    MinSampleRate   = 30,
                    MaxSampleRate   = 150,
                    MinLogRate      = 500,
                    MaxLogRate      = 10000
                }
            }
        };

        /// <summary>
        /// Holds a datalogger config type and name
        /// </summary>
        public struct ConfigTypes
        {

            /// <summary>
            /// The entry class that belongs to this name, either CANConfigEntry or
            /// CANConfigParameterEntry in KnownConfigTypes.
            /// </summary>
            public Type ConfigType;

            /// <summary>
            /// An IDLNames value, which is also the only text ToString returns.
            /// </summary>
            public string ConfigName;

            /// <summary>
            /// Cons
            /// </summary>
            /// <param name="type"></param>
            /// <param name="name"></param>
            public ConfigTypes(Type type, string name)
            {
                ConfigType = type;
                ConfigName = name;
            }

            /// <summary>
            /// returns a readable representation
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Formatting the struct as text shows just the name, without the entry class.
                return ConfigName;
            }
        }

        /// <summary>
        /// Holds restrictions to maximum/minimum sample/log rates
        /// </summary>
        public class ConfigRestriction
        {
            /// <summary>
            /// SampleLogRestrictions sets this to 30 and the maximum to 150 for both WiFi names.
            /// </summary>
            public int MinSampleRate { get; set; }

            public int MaxSampleRate { get; set; }

            /// <summary>
            /// SampleLogRestrictions sets this to 500 and the maximum to 10000 for both WiFi names.
            /// </summary>
            public int MinLogRate { get; set; }

            public int MaxLogRate { get; set; }
        }
    }
}
