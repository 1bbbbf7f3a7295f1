/*
 * Reads and writes projects for IProjectFile. Reading checks that the schema and file exist and
 * probes the root element. It then reads the file again through a schema-validating reader, taking
 * the project attributes from the root. Each lookuptables and version subtree goes to
 * TagDefinitionImporter. Writing mirrors this with TagDefinitionExporter: root attributes, the
 * shared lookup tables once, then one version element per machine version wrapping its mapping.
 * The default version is matched by GUID in both directions.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using com.callevio.joy.exception;
using com.callevio.joy.tag;
using com.callevio.joy.tag.exporter;
using com.callevio.joy.tag.importer;

namespace com.callevio.joy.project
{
    /// <summary>
    /// Reads and writes a project as plain XML: the project element, its lookup tables and, for
    /// each machine version, a "mapping" element as in a tag definition file. Files are read only
    /// after validation against the schema (candef.xsd).
    /// </summary>
    public class ProjectFileXML : IProjectFile
    {
        public ProjectFileXML(string schemaValidationFile)
        {
            SchemaValidationFile = schemaValidationFile;
        }

        /// <summary>
        /// Path of the XSD used by ReadProjectFile; it is loaded from disk on each read.
        /// </summary>
        public string SchemaValidationFile { get; set; }

        /// <summary>
        /// Throws SchemaNotFoundException without the schema, ProjectFileNotFoundException without
        /// the file, ProjectFileUnknownException when it is no XML or its root is not a project
        /// and PropertyFileFormatException when the project breaks the schema.
        /// </summary>
        public JoyProject ReadProjectFile(string filename)
        {
            // Both existence checks run before any parsing, so a missing schema is reported even
            // when the file is missing too.
            if (!File.Exists(SchemaValidationFile))
                throw new SchemaNotFoundException();
            if (!File.Exists(filename))
                throw new ProjectFileNotFoundException();

            // A file that is no XML or has another root is not a project file at all.
            try
            {
                // This first pass reads only up to the root element; schema validation happens in
                // the second pass.
                using (XmlReader probe = XmlReader.Create(filename))
                {
                    // MoveToContent skips the declaration, comments and whitespace; the root must
                    // be an element named exactly "project".
                    if (probe.MoveToContent() != XmlNodeType.Element || probe.Name != "project")
                        throw new ProjectFileUnknownException("Not a project file: " + filename);
                }
            }
            catch (XmlException e)
            {
                // Malformed XML up to the root becomes ProjectFileUnknownException with the
                // parser's message. The exception thrown for a wrong root is not an XmlException,
                // so it passes through this catch unchanged.
                throw new ProjectFileUnknownException(e.Message);
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.Schemas.Add(null, SchemaValidationFile);
            settings.ValidationType = ValidationType.Schema;
            // A validation error throws from inside the handler, which aborts the read. No partly
            // read project is returned, and this exception is not caught by the XmlException
            // handler below.
            settings.ValidationEventHandler += delegate (object sender, ValidationEventArgs e)
            {
                throw new PropertyFileFormatException(e.Message);
            };

            JoyProject project = new JoyProject();
            // The path is recorded so WriteProjectFile later writes back to the same file.
            project.ProjectFileName = filename;
            try
            {
                using (XmlReader reader = XmlReader.Create(filename, settings))
                {
                    // Positions the reader on the root element so its attributes can be read.
                    reader.MoveToContent();
                    project.ProjectName = reader.GetAttribute("name");
                    project.DLMachineType = reader.GetAttribute("machinetype");
                    project.DLMachineModel = reader.GetAttribute("machinemodel");
                    // defaultversion must hold a GUID; if it is absent or malformed, the Guid
                    // constructor throws an exception that is not wrapped here.
                    project.DefaultVersion = new Guid(reader.GetAttribute("defaultversion"));

                    while (reader.Read())
                    {
                        // Only direct children of the root are handled. After a subtree reader is
                        // disposed, the outer reader sits on that element's end tag, so the loop
                        // never sees nested elements.
                        if (reader.NodeType != XmlNodeType.Element || reader.Depth != 1)
                            continue;
                        if (reader.Name == "lookuptables")
                        {
                            // The importer gets a reader limited to this element, and only the
                            // Lookups of its result are kept.
                            using (XmlReader subtree = reader.ReadSubtree())
                                project.Lookups = new TagDefinitionImporter().Import(subtree).Lookups;
                        }
                        else if (reader.Name == "version")
                        {
                            // The version's tag attribute becomes its version label and its id
                            // attribute its GUID.
                            VersionedMessage version = new VersionedMessage(reader.GetAttribute("tag"));
                            version.VersionId = new Guid(reader.GetAttribute("id"));
                            TagDefinition definition;
                            using (XmlReader subtree = reader.ReadSubtree())
                                definition = new TagDefinitionImporter().Import(subtree);
                            // Per version, only the messages, conversion variables and CAN
                            // configuration of the imported definition are used.
                            version.Messages = definition.Messages;
                            version.ConversionTags = definition.ConversionVariables;
                            version.CANConfiguration = definition.CANConfiguration;
                            // The version whose id equals defaultversion is marked default and
                            // sets the project's DefinitionVersion and CANConfiguration. If no id
                            // matches, these keep the constructor's values, "1.0.0" and a fresh
                            // CANConfig. If several ids match, the last one wins.
                            if (version.VersionId == project.DefaultVersion)
                            {
                                version.Default = true;
                                project.DefinitionVersion = version.Version;
                                project.CANConfiguration = version.CANConfiguration;
                            }
                            // Versions are kept in file order.
                            project.MachineVersioning.Add(version);
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                // XmlExceptions from the validating pass become PropertyFileFormatException.
                throw new PropertyFileFormatException(e.Message);
            }
            return project;
        }

        /// <summary>
        /// Writes the project to its ProjectFileName.
        /// </summary>
        public void WriteProjectFile(JoyProject project)
        {
            // One exporter writes both the lookup tables and every version's mapping.
            TagDefinitionExporter exporter = new TagDefinitionExporter();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Each nesting level is indented by one space.
            settings.IndentChars = " ";
            // The writer creates the file at ProjectFileName or replaces what is there.
            using (XmlWriter writer = XmlWriter.Create(project.ProjectFileName, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("project");
                writer.WriteAttributeString("name", project.ProjectName);
                writer.WriteAttributeString("machinetype", project.DLMachineType);
                writer.WriteAttributeString("machinemodel", project.DLMachineModel);
                // Guid.ToString gives the default format, which the Guid constructor reads back
                // when loading.
                writer.WriteAttributeString("defaultversion", project.DefaultVersion.ToString());
                // Lookup tables are written once for the whole project, ahead of the versions.
                exporter.WriteLookupTables(project.Lookups, writer);
                foreach (VersionedMessage version in project.MachineVersioning)
                {
                    writer.WriteStartElement("version");
                    writer.WriteAttributeString("tag", version.Version);
                    writer.WriteAttributeString("id", version.VersionId.ToString());
                    TagDefinition definition = new TagDefinition();
                    // Lookups are left out of each mapping because the project writes them once at
                    // the top.
                    definition.Lookups = null;
                    definition.Messages = version.Messages;
                    definition.ConversionVariables = version.ConversionTags;
                    definition.CANConfiguration = version.CANConfiguration;
                    // Every version gets the project's machine type and model; reading does not
                    // take them back from the version.
                    definition.MachineType = project.DLMachineType;
                    definition.MachineModel = project.DLMachineModel;
                    definition.DefinitionVersion = version.Version;
                    // The mapping is written inside the version element, so on reading the
                    // version's subtree holds it.
                    exporter.WriteMapping(definition, writer);
                    writer.WriteEndElement();
                }
                // Closes the root element; disposing the writer at the end of the using block
                // flushes and closes the file.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}
