/*
 * Holds what a tag definition yields: CAN messages, tag conversion variables, lookup tables, a bus
 * configuration, and machine type, model and definition version strings. It has no logic beyond
 * plain get and set access to these values.
 */
using System;
using System.Collections.Generic;
using com.callevio.joy.can;
using com.callevio.joy.project;
namespace com.callevio.joy.tag
{
    /// <summary>
    /// Container for parsed tag definition data: CAN messages, LUTs, and variable conversion.
    /// </summary>
    public class TagDefinition
    {
        private String _MachineModel;
        private String _MachineType;
        private List<CANMessage> _Messages;
        private List<TagConversionVariable> _ConversionVariables;
        private LookupTables _Lookups;
        private string _DefinitionVersion;
        private CANConfig _CANConfig;

        /// <summary>
        /// A new instance starts with empty lists, empty lookup tables, an empty configuration,
        /// empty machine strings and version "1.0.0". Callers can fill the collections without
        /// checking for null first.
        /// </summary>
        public TagDefinition()
        {
            _Messages = new List<CANMessage>();
            _ConversionVariables = new List<TagConversionVariable>();
            _Lookups = new LookupTables();
            _CANConfig = new CANConfig();
            _MachineModel = String.Empty;
            _MachineType = String.Empty;
            _DefinitionVersion = "1.0.0";
        }

        /// <summary>
        /// Each setter stores whatever it is given, null included, replacing the constructor's
        /// default for that member.
        /// </summary>
        public List<CANMessage> Messages
        {
            get { return _Messages; }
            set { _Messages = value; }
        }

        public List<TagConversionVariable> ConversionVariables
        {
            get { return _ConversionVariables; }
            set { _ConversionVariables = value; }
        }

        public LookupTables Lookups
        {
            get { return _Lookups; }
            set { _Lookups = value; }
        }
        
        public CANConfig CANConfiguration
        {
            get { return _CANConfig; }
            set { _CANConfig = value; }
        }

        public String MachineType
        {
            get { return _MachineType; }
            set { _MachineType = value; }
        }

        public string MachineModel
        {
            get { return _MachineModel; }
            set { _MachineModel = value; }
        }

        public string DefinitionVersion
        {
            get { return _DefinitionVersion; }
            set { _DefinitionVersion = value; }
        }
    }
}
