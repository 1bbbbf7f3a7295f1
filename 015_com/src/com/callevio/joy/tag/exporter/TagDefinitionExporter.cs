/*
 * Serializes a tag definition into an XML "mapping" document and stores it through SimpleCrypt.
 * ExportToFile builds the whole document in a memory stream by calling WriteMapping, then hands
 * that stream and the target file name to SimpleCrypt.EncryptStream. WriteMapping first walks
 * every message to collect its CAN variables. It then writes the version, lookup tables, CAN
 * configuration, variable declarations and tag conversion variables. Last comes one message
 * element per single message, per multi-message segment and per parameter. WriteLookupTables and
 * WriteCANConfig only append to the writer they are given, so their output lands wherever
 * WriteMapping calls them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.IO;

using com.callevio.joy.project;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using System.Windows.Forms;
using com.callevio.joy.converters;
using DorbeDex.can;

namespace com.callevio.joy.tag.exporter
{
    /// <summary>
    /// Keeps no fields, so one instance can be reused for any number of exports.
    /// </summary>
    public class TagDefinitionExporter
    {
        /// <summary>
        /// Writes lookuptables, then lookuptable (name), then lookupvalue (hex code, severity),
        /// then value (lang, text). A null collection writes nothing, not even the outer element.
        /// Example: a table "gear" holding code 10 with an "en" text "Neutral" yields lookuptable
        /// name="gear", containing lookupvalue code="A" and a value lang="en" element whose text is
        /// Neutral.
        /// </summary>
        internal void WriteLookupTables(LookupTables lu, XmlWriter xmlWriter)
        {
            if (lu != null)
            {
                xmlWriter.WriteStartElement("lookuptables");

                foreach (String lutName in lu.Keys)
                {
                    xmlWriter.WriteStartElement("lookuptable");
                    xmlWriter.WriteAttributeString("name", lutName);

                    LookupTable loo = lu[lutName];
                    // A null table still gets its lookuptable element with the name, just without
                    // lookupvalue children.
                    if (loo != null)
                    {
                        foreach (uint codeValue in loo.Keys)
                        {
                            xmlWriter.WriteStartElement("lookupvalue"); //lookupvalue
                            // Codes are written as uppercase hexadecimal without a prefix, so 255
                            // becomes "FF".
                            xmlWriter.WriteAttributeString("code", string.Format("{0:X}",codeValue));

                            LookupValue lov = loo[codeValue];
                            // A null value leaves an empty lookupvalue element carrying only its
                            // code; severity is written only when a value exists.
                            if (lov != null)
                            {
                                xmlWriter.WriteAttributeString("severity", string.Format("{0}", lov.LookupSeverity));
                                // One value element per language key, each holding that language's
                                // text as element content.
                                foreach (string lang in lov.Keys)
                                {
                                    xmlWriter.WriteStartElement("value"); //value
                                    xmlWriter.WriteAttributeString("lang", lang);
                                    xmlWriter.WriteString(lov[lang]);
                                    xmlWriter.WriteEndElement(); //value
                                }
                            }
                            xmlWriter.WriteEndElement(); //lookupvalue
                        }
                    }
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one cancfg element for the configuration. The machine type and model come from
        /// the caller, not from the configuration object. A null configuration writes nothing.
        /// </summary>
        private void WriteCANConfig(CANConfig canConfig, string type, string model, XmlWriter xmlWriter)
        {
            if (canConfig != null)
            {
                xmlWriter.WriteStartElement("cancfg");
                xmlWriter.WriteAttributeString("can0_speed", canConfig.CAN0Speed);
                xmlWriter.WriteAttributeString("can1_speed", canConfig.CAN1Speed);
                xmlWriter.WriteAttributeString("machine_type", type);
                xmlWriter.WriteAttributeString("machine_model", model);

                // Each entry writes its shared attributes (dlname, name, active, bus) first, then
                // the attributes of its kind.
                foreach (BaseConfigEntry cfgEntry in canConfig.ConfigEntries)
                {
                    xmlWriter.WriteStartElement("cfgentry");
                    xmlWriter.WriteAttributeString("dlname", cfgEntry.DLName);
                    xmlWriter.WriteAttributeString("name", cfgEntry.Name);
                    xmlWriter.WriteAttributeString("active", cfgEntry.Active.ToString());
                    xmlWriter.WriteAttributeString("bus", cfgEntry.MessageBus.ToString());
                    // The test compares the exact runtime type. Only objects whose type is
                    // CANConfigEntry itself are written as "plain"; every other entry takes the
                    // "param" branch and is cast to CANConfigParameterEntry.
                    if (cfgEntry.GetType() == typeof(CANConfigEntry))
                    {
                        xmlWriter.WriteAttributeString("type", "plain");
                        CANConfigEntry entry = (CANConfigEntry)cfgEntry;
                        // Ids here are uppercase hex with no "0x" prefix (0x18 gives "18"). The
                        // msgid of the message elements further down does carry the prefix.
                        xmlWriter.WriteAttributeString("msgid", string.Format("{0:X}", entry.MessageId));
                        xmlWriter.WriteAttributeString("msgrate", entry.LogRate.ToString());
                        xmlWriter.WriteAttributeString("samplerate", entry.SampleRate.ToString());
                    }
                    else
                    {
                        xmlWriter.WriteAttributeString("type", "param");
                        CANConfigParameterEntry entry = (CANConfigParameterEntry)cfgEntry;
                        // Request and response ids are hex without a prefix. The parameter id and
                        // role below use their default ToString form.
                        xmlWriter.WriteAttributeString("reqid", string.Format("{0:X}", entry.RequestId));
                        xmlWriter.WriteAttributeString("resid", string.Format("{0:X}", entry.ResponseId));
                        xmlWriter.WriteAttributeString("paramid", entry.ParameterId.ToString());
                        xmlWriter.WriteAttributeString("role", entry.Role.ToString());
                    }
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns true whenever it returns at all, because exportSucceeded is never changed. Any
        /// failure in writing or encryption surfaces as an exception, not as false. The named file
        /// is written only through SimpleCrypt.EncryptStream; no plain XML goes to disk here.
        /// </summary>
        public bool ExportToFile(string filename, TagDefinition definition)
        {
            bool exportSucceeded = true;
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            // One space per indent level, with attributes kept on their element's line.
            writerSettings.Indent = true;
            writerSettings.IndentChars = " ";
            writerSettings.NewLineOnAttributes = false;
            // The document is assembled entirely in memory so it can be passed to the encryption
            // step as one stream.
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, writerSettings))
                {
                    writer.WriteStartDocument();
                    // WriteMapping writes the single root element; the document start and end wrap
                    // it.
                    WriteMapping(definition, writer);
                    writer.WriteEndDocument();
                    // Closing flushes the writer's buffered output into the memory stream, which
                    // must be complete before EncryptStream reads it.
                    // XmlWriterSettings.CloseOutput is left at its default of false, so the memory
                    // stream itself stays open.
                    writer.Close();
                }

                // finally encrypt the content to the file
                SimpleCrypt.EncryptStream(stream, filename);
            }

            return exportSucceeded;
        }

        /// <summary>
        /// Writes the "mapping" element of the definition (also used for each version of a
        /// project file).
        /// </summary>
        internal void WriteMapping(TagDefinition definition, XmlWriter writer)
        {
                {
                    // Holds non-string variables from all messages in order of first appearance.
                    // It is filled before any XML is written so the variables count can go on the
                    // start tag.
                    List<CANVariable> canVariables = new List<CANVariable>();
                    // Holds STRING-typed variables found in string messages. They are written
                    // after all others, with a length attribute instead of endian and bit size.
                    List<CANVariable> stringVariables = new List<CANVariable>();
                    // Branch order matters: CANMessageString is tested before CANMessageSingle,
                    // because the string branch also reads the message as a CANMessageSingle. A
                    // message of none of the four kinds contributes no variables.
                    foreach (CANMessage msg in definition.Messages)
                    {
                        CANMessage message = msg;
                        if (message is CANMessageString)
                        {
                            foreach (CANMessageVariable msgVariable in ((CANMessageString)message as CANMessageSingle).MessageVariables)
                            {
                                CANMessageVariable canMessageVar = msgVariable;
                                // Inside a string message, STRING variables go to stringVariables
                                // with every occurrence kept, since there is no Contains check.
                                // Any other type goes to canVariables only if not already present.
                                // A STRING variable in a non-string message lands in canVariables.
                                if (canMessageVar.Variable.VariableType == CANVariableType.STRING)
                                {
                                    stringVariables.Add(canMessageVar.Variable);
                                }
                                else if (!canVariables.Contains(canMessageVar.Variable))
                                    canVariables.Add(canMessageVar.Variable);
                            }
                        }
                        else if (message is CANMessageSingle)
                        {
                            // A single message adds each of its variables not already collected,
                            // so a variable shared by two messages is declared once.
                            foreach (CANMessageVariable msgVariable in ((CANMessageSingle)message as CANMessageSingle).MessageVariables)
                            {
                                CANMessageVariable canMessageVar = msgVariable;
                                if (!canVariables.Contains(canMessageVar.Variable))
                                    canVariables.Add(canMessageVar.Variable);
                            }
                        }
                        else if (message is CANMessageMulti)
                        {
                            CANMessageMulti multiMessage = message as CANMessageMulti;
                            // A multi message contributes the variables of every segment; a
                            // variable repeated across segments is kept once.
                            foreach (CANMessageSegment messageSegment in multiMessage.MessageSegments)
                            {
                                CANMessageSegment segment = messageSegment;
                                foreach (CANMessageVariable msgVariable in segment.MessageVariables)
                                {
                                    CANMessageVariable canMessageVar = msgVariable;
                                    if (!canVariables.Contains(canMessageVar.Variable))
                                        canVariables.Add(canMessageVar.Variable);                                
                                }
                            }
                        }
                        else if (message is CANMessageParam)
                        {
                            CANMessageParam paramMessage = message as CANMessageParam;
                            // A parameter message contributes the variables of every parameter,
                            // again once each.
                            foreach (CANParam canParam in paramMessage.MessageParams)
                            {
                                CANParam param = canParam;
                                foreach (CANMessageVariable msgVariable in param.MessageVariables)
                                {
                                    CANMessageVariable canMessageVar = msgVariable;
                                    if (!canVariables.Contains(canMessageVar.Variable))
                                        canVariables.Add(canMessageVar.Variable);                                    
                                }
                            }
                        }
                    } // foreach

                    // Writing starts only after collection. When called from ExportToFile, this
                    // element is the document root.
                    writer.WriteStartElement("mapping");
                    writer.WriteAttributeString("version", definition.DefinitionVersion);

                    // Lookup tables and CAN configuration come before the variables, and each is
                    // omitted when its source is null.
                    WriteLookupTables(definition.Lookups, writer);
                    WriteCANConfig(definition.CANConfiguration, definition.MachineType, definition.MachineModel, writer);

                    #region Write Variables

                    writer.WriteStartElement("variables"); //Variables
                    // The count is the sum of both lists; for example, 12 collected variables plus
                    // 2 string variables gives count="14".
                    writer.WriteAttributeString("count", (canVariables.Count + stringVariables.Count).ToString());

                    foreach (CANVariable canVar in canVariables)
                    {
                        writer.WriteStartElement("variable"); //Variable
                        writer.WriteAttributeString("name", canVar.VariableName);
                        // The type is the enum member name converted to upper case.
                        writer.WriteAttributeString("type", canVar.VariableType.ToString().ToUpper());
                        writer.WriteAttributeString("internalonly", canVar.InternalUseOnly.ToString());
                        // An endianness whose numeric value is 0 is written as "le"; every other
                        // value as "be".
                        writer.WriteAttributeString("endian", (int)canVar.VariableEndianness == 0 ? "le" : "be");

                        // Only OTHER and FRAGUINT32 carry an explicit bit size. LOOKUPUINT16
                        // instead names its lookup table, read through CANLookUpUInt16. All other
                        // types carry neither attribute.
                        if (canVar.VariableType == CANVariableType.OTHER ||
                            canVar.VariableType == CANVariableType.FRAGUINT32)
                        {
                            writer.WriteAttributeString("bitsize", canVar.VariableSize.ToString());
                        }
                        else if(canVar.VariableType == CANVariableType.LOOKUPUINT16)
                        {
                            writer.WriteAttributeString("lookuptable", (canVar as CANLookUpUInt16).LookupTable);
                        }

                        // Write the unique id if it belongs to the set of event variables
                        if (CANVariableConstants.MESSAGE_EVENT_VARS.ContainsKey(canVar.UniqueId.ToString()))
                        {
                            // The lookup uses the unique id's string form as the key into
                            // MESSAGE_EVENT_VARS, and the same string form is written.
                            writer.WriteAttributeString("uniqueid", canVar.UniqueId.ToString());
                        }

                        writer.WriteEndElement();
                    }

                    //string variables
                    foreach (CANVariable canVar in stringVariables)
                    {
                        // String variables get name, type, internal flag and a length taken from
                        // VariableSize, but no endianness, bit size or unique id.
                        writer.WriteStartElement("variable"); //Variable
                        writer.WriteAttributeString("name", canVar.VariableName);
                        writer.WriteAttributeString("type", canVar.VariableType.ToString().ToUpper());
                        writer.WriteAttributeString("internalonly", canVar.InternalUseOnly.ToString());
                        writer.WriteAttributeString("length", canVar.VariableSize.ToString());

                        writer.WriteEndElement();
                    }


                    writer.WriteEndElement(); //Variables
                    #endregion

                    #region Write Tag Variables
                    // One tagvariable element per conversion variable, in list order; the count is
                    // that list's size.
                    writer.WriteStartElement("tagvariables"); //Tag Variables
                    writer.WriteAttributeString("count", definition.ConversionVariables.Count.ToString());

                    foreach (TagConversionVariable tagVar in definition.ConversionVariables)
                    {
                        writer.WriteStartElement("tagvariable"); //Tag Variable
                        writer.WriteAttributeString("name", tagVar.TagVariableName);
                        writer.WriteAttributeString("prefix", tagVar.TagPrefix);
                        // Common attributes come first, then those of the subclass, then
                        // is_output, out_default, unit and lookuptable in that order.
                        writer.WriteAttributeString("type", tagVar.TagVariableType.ToString().ToUpper());

                        // The subclass tests are exclusive. A variable gets at most one set:
                        // scaling attributes, an event message name, or a WiFi log message name
                        // and channel.
                        if (tagVar is ScalableTagConversionVariable)
                        {
                            ScalableTagConversionVariable sVar = tagVar as ScalableTagConversionVariable;
                            // The scale attribute holds the UseConversionDetails flag; the factor
                            // and offset follow it.
                            writer.WriteAttributeString("scale", sVar.UseConversionDetails.ToString());
                            // The factor is written in the invariant culture, as the importer reads it.
                            writer.WriteAttributeString("scaling", sVar.ConversionFactor.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("offset", sVar.ConversionOffset.ToString());
                        }
                        else if (tagVar is TagConversionEvent)
                        {
                            TagConversionEvent evtTag = tagVar as TagConversionEvent;
                            writer.WriteAttributeString("evtmsgname", evtTag.EventMessageName);
                        }
                        else if (tagVar is TagConversionWiFiLog)
                        {
                            TagConversionWiFiLog wifiTag = tagVar as TagConversionWiFiLog;
                            writer.WriteAttributeString("wifilogmsgname", wifiTag.WiFiLogMessageName);
                            writer.WriteAttributeString("wifilogchannel", wifiTag.WiFiLogChannelNo.ToString());
                        }

                        // is_output is written for every tag variable; out_default follows only
                        // when it is true.
                        writer.WriteAttributeString("is_output", tagVar.IsOutputTag.ToString());
                        if (tagVar.IsOutputTag)
                        {
                            // The default is read through the class matching TagVariableType. A
                            // string default is written as stored, and all others use ToString.
                            // For any type not listed, such as LOOKUPUINT16, out_default is
                            // written as the empty string this starts with.
                            String defaultValStr = "";
                            if (tagVar.TagVariableType == TagVariableType.BOOLEAN) defaultValStr = ((tagVar as TagConverstionBoolean).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.INT8) defaultValStr = ((tagVar as TagConverstionInt8).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.INT16) defaultValStr = ((tagVar as TagConverstionInt16).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.INT32) defaultValStr = ((tagVar as TagConverstionInt32).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.UINT8) defaultValStr = ((tagVar as TagConverstionUint8).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.UINT16) defaultValStr = ((tagVar as TagConverstionUint16).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.UINT32) defaultValStr = ((tagVar as TagConverstionUint32).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.FLOAT32) defaultValStr = ((tagVar as TagConverstionFloat32).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.STRING) defaultValStr = (tagVar as TagConverstionString).DefaultValue;
                            else if (tagVar.TagVariableType == TagVariableType.PARAMDATE) defaultValStr = ((tagVar as TagConversionParamDate).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.PARAMTIME) defaultValStr = ((tagVar as TagConversionParamTime).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.PARAMUINT32) defaultValStr = ((tagVar as TagConversionParamUint32).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.PARAMINT32) defaultValStr = ((tagVar as TagConversionParamInt32).DefaultValue).ToString();
                            else if (tagVar.TagVariableType == TagVariableType.PARAMFLOAT32) defaultValStr = ((tagVar as TagConversionParamFloat32).DefaultValue).ToString();

                            writer.WriteAttributeString("out_default", defaultValStr);
                        }

                        // The display unit is written for every tag variable. The lookup table
                        // name is written only for LOOKUPUINT16, read through TagConversionLookup.
                        writer.WriteAttributeString("unit", tagVar.DisplayUnit);
                        if (tagVar.TagVariableType == TagVariableType.LOOKUPUINT16)
                        {
                            writer.WriteAttributeString("lookuptable", (tagVar as TagConversionLookup).LookupTable);
                        }

                        writer.WriteStartElement("script"); //Script
                        // The script goes into a CDATA section so its text is kept as is.
                        // XmlWriter.WriteCData throws an ArgumentException for text containing
                        // "]]>".
                        writer.WriteCData(tagVar.ConversionScript);
                        writer.WriteEndElement();

                        writer.WriteStartElement("dependencies"); //Dependencies
                        // Dependencies are listed by variable name only, one dependency element
                        // each, with the name as text content.
                        foreach (CANVariable canVar in tagVar.Dependencies)
                        {
                            writer.WriteStartElement("dependency"); //Dependency
                            writer.WriteString(canVar.VariableName);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    } // foreach
                    writer.WriteEndElement(); // Tag Variables

                    #endregion

                    // Messages come last, after every declaration they refer to.
                    writer.WriteStartElement("CAN"); // CAN

                    // Counts message elements, not definitions: each multi segment becomes its own
                    // element. Each parameter of a param message likewise becomes its own element.
                    int msgCount = 0;
                    // A separate counting pass is needed because XmlWriter accepts attributes only
                    // while the start tag is open, so the count must be known before the first
                    // message element. Example: one single message, a multi message with 3
                    // segments and a param message with 2 parameters give count="6".
                    foreach (CANMessage msg in definition.Messages)
                    {
                        CANMessage message = msg;
                        // Any CANMessageSingle, subtypes included, counts as one element. A
                        // message of none of these kinds counts zero and is also skipped when
                        // writing below.
                        if (message is CANMessageSingle)
                        {
                            msgCount++;
                        }
                        else if (message is CANMessageMulti)
                        {
                            msgCount += (message as CANMessageMulti).MessageSegments.Count;
                        }
                        else if (message is CANMessageParam)
                        {
                            msgCount += (message as CANMessageParam).MessageParams.Count;
                        }
                    } // foreach
                    writer.WriteAttributeString("count", msgCount.ToString());

                    foreach (CANMessage msg in definition.Messages)
                    {
                        CANMessage message = msg;
                        // String messages are tested first again, so they get the string layout
                        // rather than the single one.
                        if (message is CANMessageString) 
                        {
                            #region String Message
                            writer.WriteStartElement("message"); // String Message Writing
                            // Message ids are written as "0x" plus uppercase hex; for example, 419
                            // becomes "0x1A3".
                            writer.WriteAttributeString("msgid", String.Format("0x{0:X}", message.CANMessageId));
                            // The string="true" attribute appears only on string messages; every
                            // other kind omits it.
                            writer.WriteAttributeString("string", "true");
                            writer.WriteAttributeString("internalonly", message.InternalUseOnly.ToString());
                            writer.WriteAttributeString("portno", message.PortNumber.ToString());
                            writer.WriteAttributeString("name", message.MessageName);
                            writer.WriteAttributeString("prefix", message.Prefix);
                            writer.WriteAttributeString("msgtype", "string");

                            writer.WriteAttributeString("lograte", message.LogRate.ToString());
                            writer.WriteAttributeString("streamrate", message.StreamRate.ToString());
                            // SFF is written as "11-bit"; any other mask value is written as
                            // "29-bit".
                            if (message.Mask == CANMessage.EMessageMask.SFF)
                            {
                                writer.WriteAttributeString("mask", "11-bit");
                            }
                            else
                            {
                                writer.WriteAttributeString("mask", "29-bit");
                            }

                            writer.WriteStartElement("content"); // String Message Content

                            // The content lists each variable by name and start bit. The name is
                            // the only link to its declaration in the variables section.
                            writer.WriteAttributeString("count", (message as CANMessageString).MessageVariables.Count.ToString());
                            foreach (CANMessageVariable msgVar in (message as CANMessageString).MessageVariables)
                            {
                                CANMessageVariable canMsgVar = msgVar;
                                writer.WriteStartElement("variable");
                                writer.WriteAttributeString("name", canMsgVar.Variable.VariableName);
                                writer.WriteAttributeString("bitoffset", canMsgVar.VariableStartBit.ToString());                                
                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement(); // String Message Content

                            writer.WriteEndElement(); // String Message
                            #endregion
                        } // If String Message
                        else if (message is CANMessageSingle) // Else If Single Message
                        {
                            #region Single Message
                            writer.WriteStartElement("message"); // Single Message Writing
                            writer.WriteAttributeString("msgid", String.Format("0x{0:X}", message.CANMessageId));
                            writer.WriteAttributeString("internalonly", message.InternalUseOnly.ToString());
                            writer.WriteAttributeString("portno", message.PortNumber.ToString());
                            writer.WriteAttributeString("name", message.MessageName);
                            writer.WriteAttributeString("prefix", message.Prefix);

                            // msgtype names the subtype: "event", "wifilog", "string" or, for
                            // everything else, "single".
                            if (message is CANMessageEvent)
                            {
                                writer.WriteAttributeString("msgtype", "event");
                            }
                            else if (message is CANMessageWifiLog)
                            {
                                writer.WriteAttributeString("msgtype", "wifilog");
                            }
                            else if (message is CANMessageString)
                            {
                                writer.WriteAttributeString("msgtype", "string");
                            }
                            else
                            {
                                writer.WriteAttributeString("msgtype", "single");
                            }

                            writer.WriteAttributeString("lograte", message.LogRate.ToString());
                            writer.WriteAttributeString("streamrate", message.StreamRate.ToString());
                            if (message.Mask == CANMessage.EMessageMask.SFF)
                            {
                                writer.WriteAttributeString("mask", "11-bit");
                            }
                            else
                            {
                                writer.WriteAttributeString("mask", "29-bit");
                            }

                            writer.WriteStartElement("content"); // Single Message Content

                            writer.WriteAttributeString("count", ((CANMessageSingle)message as CANMessageSingle).MessageVariables.Count.ToString());
                            foreach (CANMessageVariable msgVar in ((CANMessageSingle)message as CANMessageSingle).MessageVariables)
                            {
                                CANMessageVariable canMsgVar = msgVar;
                                writer.WriteStartElement("variable");
                                writer.WriteAttributeString("name", canMsgVar.Variable.VariableName);
                                writer.WriteAttributeString("bitoffset", canMsgVar.VariableStartBit.ToString());
                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement(); // Single Message Content

                            writer.WriteEndElement(); // Single Message
                            #endregion
                        } // Else If Single Message
                        else if (message is CANMessageMulti)
                        { // Else If Multi Message
                            #region Multi Segment
                            // A multi message is flattened: each segment becomes its own message
                            // element that repeats the parent's id, name, rates and mask.
                            CANMessageMulti multiMessage = message as CANMessageMulti;
                            foreach (CANMessageSegment messageSegment in multiMessage.MessageSegments)
                            {
                                CANMessageSegment segment = messageSegment;
                                writer.WriteStartElement("message"); // Multi Message Segment Writing
                                writer.WriteAttributeString("msgid", String.Format("0x{0:X}", message.CANMessageId));
                                writer.WriteAttributeString("internalonly", message.InternalUseOnly.ToString());
                                writer.WriteAttributeString("portno", message.PortNumber.ToString());
                                writer.WriteAttributeString("name", message.MessageName);
                                writer.WriteAttributeString("prefix", message.Prefix);
                                writer.WriteAttributeString("msgtype", "multi");

                                writer.WriteAttributeString("lograte", message.LogRate.ToString());
                                writer.WriteAttributeString("streamrate", message.StreamRate.ToString());
                                if (message.Mask == CANMessage.EMessageMask.SFF)
                                {
                                    writer.WriteAttributeString("mask", "11-bit");
                                }
                                else
                                {
                                    writer.WriteAttributeString("mask", "29-bit");
                                }

                                // The segment attribute tells these elements apart, since they
                                // share one msgid.
                                writer.WriteAttributeString("segment", segment.SegmentId.ToString());

                                writer.WriteStartElement("content"); // Multi Message Segment Content
                                // The count and variables come from the current segment only.
                                writer.WriteAttributeString("count", messageSegment.MessageVariables.Count.ToString());

                                foreach (CANMessageVariable msgVar in segment.MessageVariables)
                                {
                                    CANMessageVariable canMsgVar = msgVar;
                                    writer.WriteStartElement("variable");
                                    writer.WriteAttributeString("name", canMsgVar.Variable.VariableName);
                                    writer.WriteAttributeString("bitoffset", canMsgVar.VariableStartBit.ToString());
                                    writer.WriteEndElement();
                                }

                                writer.WriteEndElement(); // Multi Message Segment Content

                                writer.WriteEndElement();
                            } // foreach
                            #endregion
                        } // Else If Multi Message
                        else if (message is CANMessageParam)
                        {
                            #region Parameter Message
                            // A parameter message is flattened the same way: one message element
                            // per parameter, each repeating the parent's header attributes.
                            CANMessageParam paramMessage = message as CANMessageParam;
                            foreach (CANParam canParam in paramMessage.MessageParams)
                            {
                                CANParam param = canParam;
                                writer.WriteStartElement("message"); // Parameter Message Writing
                                writer.WriteAttributeString("msgid", String.Format("0x{0:X}", message.CANMessageId));
                                writer.WriteAttributeString("internalonly", message.InternalUseOnly.ToString());
                                writer.WriteAttributeString("portno", message.PortNumber.ToString());
                                writer.WriteAttributeString("name", message.MessageName);
                                writer.WriteAttributeString("prefix", message.Prefix);
                                writer.WriteAttributeString("msgtype", "param");

                                writer.WriteAttributeString("lograte", message.LogRate.ToString());
                                writer.WriteAttributeString("streamrate", message.StreamRate.ToString());
                                if (message.Mask == CANMessage.EMessageMask.SFF)
                                {
                                    writer.WriteAttributeString("mask", "11-bit");
                                }
                                else
                                {
                                    writer.WriteAttributeString("mask", "29-bit");
                                }

                                // The parameter id tells apart the elements that share a msgid.
                                writer.WriteAttributeString("parameter", param.ParamId.ToString());

                                writer.WriteStartElement("content");
                                writer.WriteAttributeString("count", param.MessageVariables.Count.ToString());

                                foreach (CANMessageVariable msgVar in param.MessageVariables)
                                {
                                    CANMessageVariable canMsgVar = msgVar;
                                    writer.WriteStartElement("variable");
                                    writer.WriteAttributeString("name", canMsgVar.Variable.VariableName);
                                    writer.WriteAttributeString("bitoffset", canMsgVar.VariableStartBit.ToString());
                                    writer.WriteEndElement();
                                }

                                writer.WriteEndElement(); // Parameter Message Content

                                writer.WriteEndElement();
                            } // foreach
                            #endregion
                        }
                    } // foreach

                    // Closes CAN and then mapping, leaving the writer at the level where
                    // WriteMapping began.
                    writer.WriteEndElement(); // CAN
                    writer.WriteEndElement(); // Mapping
                }
        }
    }
}
