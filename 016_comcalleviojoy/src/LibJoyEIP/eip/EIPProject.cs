/*
 * Holds the state of one EIP mapping project that EIPMappingExporter reads when it writes a map:
 * the meta details written to "meta", the CAN messages, the assemblies, the config tags and the
 * lookup tables. A new project starts with empty lists and matching creation and modification
 * times.
 */
using System;
using System.Collections.Generic;
using com.callevio.joy.can;
using com.callevio.joy.eip;
using com.callevio.joy.project;

namespace com.callevio.joy.LibJoyEIP.eip
{
    /// <summary>
    /// An EIP mapping project (*.jeproj): the CAN messages it maps, the EIP assemblies they are
    /// mapped onto, the config tags and the lookup tables, with the device details for the EDS.
    /// </summary>
    public class EIPProject
    {
        /// <summary>
        /// Written by name into the exported meta as "endianconvtype".
        /// </summary>
        public enum eConverterEndianness
        {
            CONVERTER,
            SCRIPTED
        }

        /// <summary>
        /// A named, typed configuration value of the converter.
        /// </summary>
        public class ConfigTag
        {
            /// <summary>
            /// Neither the name nor the type is checked, so empty or duplicate names are stored as
            /// given.
            /// </summary>
            public string Name { get; set; }
            public EIPVariableType VariableType { get; set; }

            public ConfigTag(string name, EIPVariableType type)
            {
                Name = name;
                VariableType = type;
            }
        }

        public string ProjectFileName { get; set; }
        public string ProjectName { get; set; }
        public string ProjectVersion { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        public int ProductType { get; set; }
        public string ProductTypeDescription { get; set; }
        public uint ProductCode { get; set; }
        public string ProductName { get; set; }
        public int DevceStatusAssembly { get; set; }
        public uint MajorRevision { get; set; }
        public uint MinorRevision { get; set; }
        public eConverterEndianness EndianConversion { get; set; }
        public LookupTables Lookups { get; set; }
        public List<CANMessage> ProjectCANMessages { get; set; }
        /// <summary>
        /// Each Assembly enumerates the EIPVariables placed in it; the exporter derives the
        /// variable definitions from these lists.
        /// </summary>
        public List<Assembly> ProjectEIPMessages { get; set; }
        public List<ConfigTag> ProjectConfigTags { get; set; }

        public EIPProject()
        {
            // Local time; Modified copies the same value, so both stamps match until Modified is
            // set again.
            Created = DateTime.Now;
            Modified = Created;
            // Every collection starts empty rather than null, so the exporter can enumerate a new
            // project directly.
            Lookups = new LookupTables();
            ProjectCANMessages = new List<CANMessage>();
            ProjectEIPMessages = new List<Assembly>();
            ProjectConfigTags = new List<ConfigTag>();
        }

        /// <summary>
        /// Copies the details; the lists and tables are shared with the original.
        /// </summary>
        public EIPProject(EIPProject project)
        {
            ProjectFileName = project.ProjectFileName;
            ProjectName = project.ProjectName;
            ProjectVersion = project.ProjectVersion;
            Author = project.Author;
            Description = project.Description;
            Created = project.Created;
            Modified = project.Modified;
            ProductType = project.ProductType;
            ProductTypeDescription = project.ProductTypeDescription;
            ProductCode = project.ProductCode;
            ProductName = project.ProductName;
            DevceStatusAssembly = project.DevceStatusAssembly;
            MajorRevision = project.MajorRevision;
            MinorRevision = project.MinorRevision;
            EndianConversion = project.EndianConversion;
            // Because the lists are the same objects, a message or assembly added through the copy
            // also appears in the original project.
            Lookups = project.Lookups;
            ProjectCANMessages = project.ProjectCANMessages;
            ProjectEIPMessages = project.ProjectEIPMessages;
            ProjectConfigTags = project.ProjectConfigTags;
        }
    }
}
