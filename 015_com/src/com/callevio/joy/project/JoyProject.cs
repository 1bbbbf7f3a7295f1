using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.callevio.joy.project
{
    /// <summary>
    /// A CAN definition project: machine identity, lookup tables and one or more machine versions,
    /// of which DefaultVersion is opened first. CANConfiguration and DefinitionVersion follow the
    /// version being edited.
    /// </summary>
    public class JoyProject
    {
        public JoyProject()
        {
            MachineVersioning = new List<VersionedMessage>();
            Lookups = new LookupTables();
            CANConfiguration = new CANConfig();
            ProjectName = string.Empty;
            DLMachineType = string.Empty;
            DLMachineModel = string.Empty;
            DefinitionVersion = "1.0.0";
        }

        /// <summary>
        /// A project with one empty default version "1.0.0".
        /// </summary>
        public static JoyProject CreateNewEmptyProject()
        {
            JoyProject project = new JoyProject();
            VersionedMessage version = new VersionedMessage(project.DefinitionVersion);
            version.Default = true;
            project.MachineVersioning.Add(version);
            project.DefaultVersion = version.VersionId;
            project.CANConfiguration = version.CANConfiguration;
            return project;
        }

        public string ProjectName { get; set; }

        [ReadOnly(true)]
        public string ProjectFileName { get; set; }

        public string DLMachineType { get; set; }

        public string DLMachineModel { get; set; }

        [ReadOnly(true)]
        public string DefinitionVersion { get; set; }

        [Browsable(false)]
        public Guid DefaultVersion { get; set; }

        [Browsable(false)]
        public List<VersionedMessage> MachineVersioning { get; set; }

        [Browsable(false)]
        public CANConfig CANConfiguration { get; set; }

        [Browsable(false)]
        public LookupTables Lookups { get; set; }
    }
}
