/*
 * Serializes an EIPProject into an XML map chosen by eEIPMapType and hands the buffered bytes to
 * SimpleCrypt, which writes them to the file named at construction. ExportEIPMapping drives the
 * private writers in a fixed order: meta first, then (except for SCANNER) the CAN part and the EIP
 * variables, then config tags and assemblies, then (except for SCANNER) the lookup tables. The
 * variable list is built from the assemblies before writing, so the same EIPVariable objects feed
 * both the variable definitions and the assembly contents.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using com.callevio.joy.crypt;
using com.callevio.joy.can;
using com.callevio.joy.eip;
using com.callevio.joy.project;

namespace com.callevio.joy.LibJoyEIP.eip
{
    /// <summary>
    /// PROJECT is the editor's own file (*.jeproj), DEVICE the map loaded into the converter,
    /// SCANNER the assembly layout for the EtherNet/IP scanner (*.jdm).
    /// </summary>
    public enum eEIPMapType
    {
        /// <summary>
        /// Members have the implicit values 0, 1 and 2, and their names, lowercased, become the
        /// root element ("device", "scanner", "project"), so renaming a member renames the element
        /// the reader must find.
        /// </summary>
        DEVICE,
        SCANNER,
        PROJECT
    }

    /// <summary>
    /// Writes an EIP project in the layout EIPDefinitionImporter reads: meta, CAN variables, EIP
    /// variables, config tags, CAN messages, assemblies and lookup tables, encrypted like the
    /// other definition files. The device map carries the exported (converted) scripts; the
    /// scanner map only the meta data, config tags and the assembly layout.
    /// </summary>
    public class EIPMappingExporter
    {
        /// <summary>
        /// The invariant culture keeps the separators and the 24-hour clock the same on every
        /// machine's locale.
        /// </summary>
        static readonly string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private readonly string _FileName;

        public EIPMappingExporter(string filename)
        {
            _FileName = filename;
        }

        /// <summary>
        /// Everything is written into a MemoryStream first; nothing reaches the file until the XML
        /// document is complete and the writer is closed.
        /// </summary>
        public void ExportEIPMapping(EIPProject project, eEIPMapType maptype)
        {
            // One-space indentation with attributes kept on the element's line.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = " ";
            settings.NewLineOnAttributes = false;

            // Every variable placed in an assembly, once.
            List<EIPVariable> eipvars = new List<EIPVariable>();
            // Contains uses the variable's equality, so a variable placed in two assemblies is
            // defined once in "eipvariables" but still listed in the "content" of each assembly.
            foreach (Assembly assembly in project.ProjectEIPMessages)
                foreach (EIPVariable var in assembly)
                    if (!eipvars.Contains(var)) eipvars.Add(var);

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {
                    writer.WriteStartDocument();
                    // The root element is opened here and closed after the lookup tables, so every
                    // section below is its child.
                    writer.WriteStartElement(maptype.ToString().ToLower());
                    WriteMeta(project, writer);
                    // The scanner map leaves out the CAN messages and the EIP variable
                    // definitions; it keeps only meta, config tags and the assembly layout.
                    if (maptype != eEIPMapType.SCANNER)
                    {
                        // Writes the "variables" and "CAN" sections.
                        new MessageExporterXML().WriteCANMessage(project.ProjectCANMessages, writer);
                        // Only the device map asks for the exported scripts; the project map keeps
                        // the editable ConversionScript.
                        WriteEIPVariables(eipvars, maptype == eEIPMapType.DEVICE, writer);
                    }
                    WriteConfigTags(project.ProjectConfigTags, writer);
                    WriteAssemblies(project.ProjectEIPMessages, writer);
                    if (maptype != eEIPMapType.SCANNER)
                        new MessageExporterXML().WriteLookupTables(project.Lookups, writer);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    // Closing the writer flushes its buffered output into ms; encrypting before
                    // this would read an incomplete stream.
                    writer.Close();
                }
                // Runs after the writer's using block has ended, so the stream holds the whole
                // document.
                SimpleCrypt.EncryptStream(ms, _FileName);
            }
        }

        private void WriteMeta(EIPProject project, XmlWriter writer)
        {
            writer.WriteStartElement("meta");
            writer.WriteElementString("name", project.ProjectName);
            writer.WriteElementString("version", project.ProjectVersion);
            writer.WriteElementString("author", project.Author);
            writer.WriteElementString("created", project.Created.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            writer.WriteElementString("modified", project.Modified.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            writer.WriteElementString("description", project.Description);
            // ProductType, ProductCode, DevceStatusAssembly and the revisions are written as plain
            // decimal numbers; EndianConversion is written as its member name, CONVERTER or
            // SCRIPTED.
            writer.WriteElementString("prodtype", project.ProductType.ToString());
            writer.WriteElementString("proddesc", project.ProductTypeDescription);
            writer.WriteElementString("prodcode", project.ProductCode.ToString());
            writer.WriteElementString("prodname", project.ProductName);
            writer.WriteElementString("prodstatass", project.DevceStatusAssembly.ToString());
            writer.WriteElementString("prodmajor", project.MajorRevision.ToString());
            writer.WriteElementString("prodminor", project.MinorRevision.ToString());
            writer.WriteElementString("endianconvtype", project.EndianConversion.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one "eipvariable" per list entry, with the "count" attribute equal to the
        /// deduplicated list size.
        /// </summary>
        private void WriteEIPVariables(List<EIPVariable> eipvars, bool exportScripts, XmlWriter writer)
        {
            writer.WriteStartElement("eipvariables");
            writer.WriteAttributeString("count", eipvars.Count.ToString());
            foreach (EIPVariable var in eipvars)
            {
                writer.WriteStartElement("eipvariable");
                writer.WriteAttributeString("name", var.VariableName);
                // The type name is uppercased here and in the assembly contents, but not in the
                // config tags.
                writer.WriteAttributeString("type", var.VariableType.VariableName.ToUpper());
                // String sizes are kept in bits but read back as a byte length.
                if (var.VariableType == EIPVariableType.STRING || var.VariableType == EIPVariableType.LOOKUPSTRING)
                    writer.WriteAttributeString("length", (var.VariableSize / 8).ToString());
                else if (var.VariableType == EIPVariableType.OTHER)
                    writer.WriteAttributeString("bitsize", var.VariableSize.ToString());
                // A bool's ToString gives "True" or "False".
                writer.WriteAttributeString("swap", var.SwapBytes.ToString());
                writer.WriteAttributeString("guid", var.UniqueId.ToString());
                // A static variable keeps its ConversionScript as the "static" attribute and gets
                // no "script" or "dependencies" children.
                if (var.IsStatic)
                {
                    writer.WriteAttributeString("static", var.ConversionScript);
                }
                else
                {
                    // ExportScript is used only when exportScripts is true and it is not null; for
                    // example a project map, or a device-map variable with no ExportScript, falls
                    // back to ConversionScript.
                    writer.WriteElementString("script", exportScripts && var.ExportScript != null ? var.ExportScript : var.ConversionScript);
                    writer.WriteStartElement("dependencies");
                    // Dependencies are stored by CAN variable name only, so the reader has to
                    // resolve them against the CAN variables by name.
                    foreach (CANVariable dep in var.Dependencies)
                        writer.WriteElementString("dependency", dep.VariableName);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each tag becomes an empty "configtag" element with a name and its type name as given,
        /// without uppercasing.
        /// </summary>
        private void WriteConfigTags(List<EIPProject.ConfigTag> tags, XmlWriter writer)
        {
            writer.WriteStartElement("configtags");
            foreach (EIPProject.ConfigTag tag in tags)
            {
                writer.WriteStartElement("configtag");
                writer.WriteAttributeString("name", tag.Name);
                writer.WriteAttributeString("type", tag.VariableType.VariableName);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The "EIP" element holds one "assembly" per list entry, in list order, with "count" set
        /// to the list length.
        /// </summary>
        private void WriteAssemblies(List<Assembly> assemblies, XmlWriter writer)
        {
            writer.WriteStartElement("EIP");
            writer.WriteAttributeString("count", assemblies.Count.ToString());
            foreach (Assembly assembly in assemblies)
            {
                writer.WriteStartElement("assembly");
                // Ids are written as uppercase hex with a "0x" prefix, e.g. an id of 100 becomes
                // "0x64"; sizes stay decimal.
                writer.WriteAttributeString("assid", String.Format("0x{0:X}", assembly.AssemblyId));
                writer.WriteAttributeString("configid", String.Format("0x{0:X}", assembly.AssemblyConfigId));
                writer.WriteAttributeString("configsize", assembly.AssemblyConfigSize.ToString());
                writer.WriteAttributeString("outputid", String.Format("0x{0:X}", assembly.AssemblyOutputId));
                writer.WriteAttributeString("outputsize", assembly.AssemblyOutputSize.ToString());
                writer.WriteAttributeString("name", assembly.AssemblyName);
                writer.WriteAttributeString("prefix", assembly.AssemblyPrefix);
                writer.WriteAttributeString("size", assembly.AssemblySize.ToString());
                // The variables sit one level down, as in the CAN messages' "content".
                writer.WriteStartElement("content");
                // Enumerating an Assembly yields its EIPVariables in the order they are written.
                foreach (EIPVariable var in assembly)
                {
                    writer.WriteStartElement("variable");
                    writer.WriteAttributeString("guid", var.UniqueId.ToString());
                    writer.WriteAttributeString("name", var.VariableName);
                    writer.WriteAttributeString("type", var.VariableType.VariableName.ToUpper());
                    // Unlike the "eipvariable" entry, every assembly entry carries its raw size in
                    // bits and its start bit.
                    writer.WriteAttributeString("bitsize", var.VariableSize.ToString());
                    writer.WriteAttributeString("bitoffset", var.StartBit.ToString());
                    // Read back as "single get on" when above 0.
                    writer.WriteAttributeString("instanceID", (var.GetSingleEnabled ? var.GetSingleId : 0).ToString());
                    writer.WriteEndElement();
                }
                // Closes "content" and then "assembly"; swapping these two calls would misnest the
                // XML.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
