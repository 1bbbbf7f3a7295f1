/*
 * Turns CAN message definitions, lookup tables and an optional bus configuration into one XML
 * document under a "mapping" root. The document is built in a MemoryStream and then passed with a
 * file name to SimpleCrypt.EncryptStream. ExportMessages is the entry point and fixes the element
 * order: variables and CAN (both from WriteCANMessage), then lookuptables, then cancfg.
 * WriteCANMessage walks the message list twice: first it gathers each referenced variable once,
 * then it writes one message element per single message, per segment of a multi message and per
 * parameter of a param message. The class has no fields; the writer passed in is the only state
 * the methods share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using DorbeDex.can;

namespace com.callevio.joy.project
{
    public class MessageExporterXML
    {
        /// <summary>
        /// writes the variables and the CAN messages to the given xml writer
        /// </summary>

        public void WriteCANMessage(List<CANMessage> messages, XmlWriter xmlWriter)
        {
           // First pass. Non-string variables go to mesVariables and are deduplicated with
           // List.Contains, which compares the variable objects with Equals. String variables go
           // to strVariables with no duplicate check and are written after all the others.
           List<CANVariable> mesVariables = new List<CANVariable>();
           List<CANVariable> strVariables = new List<CANVariable>();
           foreach (CANMessage mes in messages) {
               // String messages are tested before CANMessageSingle, so a string message takes
               // this branch even if it would also pass the single test below.
               if (mes is CANMessageString) {
                  foreach (CANMessageVariable mv in (mes as CANMessageSingle).MessageVariables) {
                      if (mv.Variable.VariableType == CANVariableType.STRING)
                          strVariables.Add(mv.Variable);
                      else
                          if (!mesVariables.Contains(mv.Variable))
                             mesVariables.Add(mv.Variable);
                  }
               }
               else if (mes is CANMessageSingle) {
                   foreach (CANMessageVariable mv in (mes as CANMessageSingle).MessageVariables) {
                       if (!mesVariables.Contains(mv.Variable))
                             mesVariables.Add(mv.Variable);
                   }
               }
               else if (mes is CANMessageMulti) {
                   CANMessageMulti com = mes as CANMessageMulti;
                   foreach (CANMessageSegment cms in com.MessageSegments) {
                       foreach (CANMessageVariable mv in cms.MessageVariables) {
                           if (!mesVariables.Contains(mv.Variable))
                               mesVariables.Add(mv.Variable);
                       }
                   }
               }
               else if (mes is CANMessageParam) {
                   CANMessageParam comP = mes as CANMessageParam;
                   foreach (CANParam par in comP.MessageParams) {
                        foreach (CANMessageVariable mv in par.MessageVariables) {
                            // Parameter variables are deduplicated by VariableName, not by object.
                            // A parameter variable is skipped when any variable already collected,
                            // from any kind of message, has the same name.
                            bool issame = false;
                            foreach (CANVariable cv in mesVariables) {
                                if (cv.VariableName == mv.Variable.VariableName) {
                                    issame = true;
                                    break;
                                }
                            }
                            if (!issame)
                                mesVariables.Add(mv.Variable);
                        }
                   }      
               }
           }
           xmlWriter.WriteStartElement("variables");
           // The count is the sum of both lists, which matches the number of variable elements
           // written below.
           xmlWriter.WriteAttributeString("count", (mesVariables.Count + strVariables.Count).ToString());
           foreach (CANVariable cv in mesVariables) {
                xmlWriter.WriteStartElement("variable");
                xmlWriter.WriteAttributeString("name", cv.VariableName);
                // The enum name is upper-cased, so the type attribute reads like STRING or
                // LOOKUPUINT16.
                xmlWriter.WriteAttributeString("type", cv.VariableType.ToString().ToUpper());
                // Only OTHER and FRAGUINT32 variables get an explicit bitsize attribute; the other
                // types write none.
                if (cv.VariableType == CANVariableType.OTHER || cv.VariableType == CANVariableType.FRAGUINT32) {
                    xmlWriter.WriteAttributeString("bitsize", cv.VariableSize.ToString());
                }
                xmlWriter.WriteAttributeString("offset", cv.ConversionOffset.ToString());
                // Scaling uses the invariant culture, so a factor of 0.5 is written as "0.5" even
                // where the current culture uses a decimal comma; offset is formatted with the
                // current culture.
                xmlWriter.WriteAttributeString("scaling", cv.ConversionFactor.ToString(CultureInfo.InvariantCulture));
                // Boolean.ToString gives "True" or "False"; every internalonly and active
                // attribute in this class takes that form.
                xmlWriter.WriteAttributeString("internalonly", cv.InternalUseOnly.ToString());
                // Every endianness other than LITTLE is written as "be".
                xmlWriter.WriteAttributeString("endian", cv.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE ? "le" : "be");
                // Lookup variables name their table through the LookupTable string of the
                // CANLookUpUInt16 they are cast to.
                if (cv.VariableType == CANVariableType.LOOKUPUINT16)
                    xmlWriter.WriteAttributeString("lookuptable", (cv as CANLookUpUInt16).LookupTable);
                // A uniqueid attribute is written only when the variable's UniqueId, as a string,
                // is a key of CANVariableConstants.MESSAGE_EVENT_VARS.
                if (CANVariableConstants.MESSAGE_EVENT_VARS.ContainsKey(cv.UniqueId.ToString()))
                    xmlWriter.WriteAttributeString("uniqueid", cv.UniqueId.ToString());
                xmlWriter.WriteEndElement();
            }
 
           // String variables carry a length (their VariableSize) instead of bitsize, and no
           // offset, scaling, endian or uniqueid.
           foreach (CANVariable cv in strVariables) {
                xmlWriter.WriteStartElement("variable");
                xmlWriter.WriteAttributeString("name", cv.VariableName);
                xmlWriter.WriteAttributeString("type", cv.VariableType.ToString().ToUpper());
                xmlWriter.WriteAttributeString("length", cv.VariableSize.ToString());
                xmlWriter.WriteAttributeString("internalonly", cv.InternalUseOnly.ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement(); //variables

            xmlWriter.WriteStartElement("CAN");
             // This count must equal the number of message elements the loop below emits: one per
             // single message, one per segment of a multi message and one per parameter of a param
             // message. For example, one single message plus a multi message with three segments
             // gives 4.
             int counter = 0;
             foreach (CANMessage mes in messages) {
               if (mes is CANMessageSingle) {
                   counter++;
               }
               else if (mes is CANMessageMulti) {
                   counter += (mes as CANMessageMulti).MessageSegments.Count;
               }
               else if (mes is CANMessageParam) {
                   counter += (mes as CANMessageParam).MessageParams.Count;
               }
           }

           xmlWriter.WriteAttributeString("count", counter.ToString());

            
           // Second pass. Each branch writes the same header attributes: msgid as 0x-prefixed
           // uppercase hex (291 gives 0x123), internalonly, portno, name, msgtype, lograte,
           // streamrate and mask. It then writes size and a content list of variable name and bit
           // offset pairs.
           foreach (CANMessage mes in messages) {

                int ldInstantiator = 0;     // to correctly count the payload length

                // As in the first pass, string messages are matched before the single branch.
                if (mes is CANMessageString) {
                   xmlWriter.WriteStartElement("message");
                   xmlWriter.WriteAttributeString("msgid", String.Format("0x{0:X}", mes.CANMessageId));
                   xmlWriter.WriteAttributeString("string", "true");
                   xmlWriter.WriteAttributeString("internalonly", mes.InternalUseOnly.ToString());
                   xmlWriter.WriteAttributeString("portno", mes.PortNumber.ToString());
                   xmlWriter.WriteAttributeString("name", mes.MessageName);
                   xmlWriter.WriteAttributeString("msgtype", "string");
                   xmlWriter.WriteAttributeString("lograte", mes.LogRate.ToString());
                   xmlWriter.WriteAttributeString("streamrate", mes.StreamRate.ToString());
                   // SFF maps to "11-bit"; every other mask value is written as "29-bit".
                   if (mes.Mask == CANMessage.EMessageMask.SFF) {
                       xmlWriter.WriteAttributeString("mask", "11-bit");
                   }
                   else {
                       xmlWriter.WriteAttributeString("mask", "29-bit");
                   }

                   foreach (CANMessageVariable mv in (mes as CANMessageString).MessageVariables) {
                       // After this loop, ldInstantiator is the end bit (start bit plus size) of
                       // whichever variable reaches furthest.
                       int vMax = mv.VariableStartBit + mv.Variable.VariableSize;
                       if (vMax > ldInstantiator) 
                           ldInstantiator = vMax;
                   }
                   // The bit count is rounded up to whole bytes: 24 bits gives (23/8)+1 = 3, and
                   // 25 gives (24/8)+1 = 4. With no variables ldInstantiator stays 0, and because
                   // C# integer division truncates toward zero, (-1/8)+1 gives a size of 1.
                   xmlWriter.WriteAttributeString("size", "" + (((ldInstantiator - 1) / 8) + 1));
                   xmlWriter.WriteStartElement("content");
                   xmlWriter.WriteAttributeString("count", (mes as CANMessageString).MessageVariables.Count.ToString());
                   foreach (CANMessageVariable mv in (mes as CANMessageString).MessageVariables) {
                        xmlWriter.WriteStartElement("variable");
                        xmlWriter.WriteAttributeString("name", mv.Variable.VariableName);
                        xmlWriter.WriteAttributeString("bitoffset", mv.VariableStartBit.ToString());
                        xmlWriter.WriteEndElement();
                   }
                   xmlWriter.WriteEndElement();        //content
                   xmlWriter.WriteEndElement();        // message
                   
               }
               else if (mes is CANMessageSingle) {
                   xmlWriter.WriteStartElement("message");
                   xmlWriter.WriteAttributeString("msgid", String.Format("0x{0:X}", mes.CANMessageId));
                   xmlWriter.WriteAttributeString("internalonly", mes.InternalUseOnly.ToString());
                   xmlWriter.WriteAttributeString("portno", mes.PortNumber.ToString());
                   xmlWriter.WriteAttributeString("name", mes.MessageName);
                   // Event and wifi-log messages share the single layout and differ only in
                   // msgtype. They are tested inside this branch, so they get those labels only if
                   // they also pass the CANMessageSingle test.
                   if (mes is CANMessageEvent) {
                       xmlWriter.WriteAttributeString("msgtype", "event");
                   } else if (mes is CANMessageWifiLog) {
                       xmlWriter.WriteAttributeString("msgtype", "wifilog");
                   } else {
                       xmlWriter.WriteAttributeString("msgtype", "single");
                   }
                   xmlWriter.WriteAttributeString("lograte", mes.LogRate.ToString());
                   xmlWriter.WriteAttributeString("streamrate", mes.StreamRate.ToString());
                   if (mes.Mask == CANMessage.EMessageMask.SFF) {
                       xmlWriter.WriteAttributeString("mask", "11-bit");
                   }
                   else {
                       xmlWriter.WriteAttributeString("mask", "29-bit");
                   }

                   foreach (CANMessageVariable mv in (mes as CANMessageSingle).MessageVariables) {
                       int vMax = mv.VariableStartBit + mv.Variable.VariableSize;
                       if (vMax > ldInstantiator) 
                           ldInstantiator = vMax;
                   }
                   xmlWriter.WriteAttributeString("size", "" + (((ldInstantiator - 1) / 8) + 1));
                   xmlWriter.WriteStartElement("content");
                   xmlWriter.WriteAttributeString("count", (mes as CANMessageSingle).MessageVariables.Count.ToString());
                   foreach (CANMessageVariable mv in (mes as CANMessageSingle).MessageVariables) {
                        xmlWriter.WriteStartElement("variable");
                        xmlWriter.WriteAttributeString("name", mv.Variable.VariableName);
                        xmlWriter.WriteAttributeString("bitoffset", mv.VariableStartBit.ToString());
                        xmlWriter.WriteEndElement();
                   }
                   xmlWriter.WriteEndElement();        //content
                   xmlWriter.WriteEndElement();        // message
               }
               else if (mes is CANMessageMulti) {
                   CANMessageMulti com = mes as CANMessageMulti;
                   foreach (CANMessageSegment cms in com.MessageSegments) {
                       // Each segment becomes its own message element, with the parent's id and
                       // header plus a segment attribute. The size accumulator is reset per
                       // segment; without the reset, a short segment would report the size of a
                       // longer one before it.
                       ldInstantiator = 0;
                       xmlWriter.WriteStartElement("message");
                        xmlWriter.WriteAttributeString("msgid", String.Format("0x{0:X}", mes.CANMessageId));
                        xmlWriter.WriteAttributeString("segment", cms.SegmentId.ToString());
                       xmlWriter.WriteAttributeString("internalonly", mes.InternalUseOnly.ToString());
                       xmlWriter.WriteAttributeString("portno", mes.PortNumber.ToString());
                       xmlWriter.WriteAttributeString("name", mes.MessageName);
                       xmlWriter.WriteAttributeString("msgtype", "multi");
                       xmlWriter.WriteAttributeString("lograte", mes.LogRate.ToString());
                       xmlWriter.WriteAttributeString("streamrate", mes.StreamRate.ToString());
                       if (mes.Mask == CANMessage.EMessageMask.SFF) {
                           xmlWriter.WriteAttributeString("mask", "11-bit");
                       }
                       else {
                           xmlWriter.WriteAttributeString("mask", "29-bit");
                       }
                       foreach (CANMessageVariable mv in cms.MessageVariables) {
                           int vMax = mv.VariableStartBit + mv.Variable.VariableSize;
                           if (vMax > ldInstantiator) 
                               ldInstantiator = vMax;
                       }
                       xmlWriter.WriteAttributeString("size", "" + (((ldInstantiator - 1) / 8) + 1));
                       xmlWriter.WriteStartElement("content");
                       xmlWriter.WriteAttributeString("count", cms.MessageVariables.Count.ToString());
                       foreach (CANMessageVariable mv in cms.MessageVariables) {
                            xmlWriter.WriteStartElement("variable");
                            xmlWriter.WriteAttributeString("name", mv.Variable.VariableName);
                            xmlWriter.WriteAttributeString("bitoffset", mv.VariableStartBit.ToString());
                            xmlWriter.WriteEndElement();
                       }
                       xmlWriter.WriteEndElement();        //content
                       xmlWriter.WriteEndElement();        // message
                   }
               }
               else if (mes is CANMessageParam) {
                   CANMessageParam comP = mes as CANMessageParam;
                   foreach (CANParam par in comP.MessageParams) {
                       // The same per-element reset applies to parameters. Each parameter element
                       // carries its ParamId in a parameter attribute and lists only its own
                       // variables.
                       ldInstantiator = 0;
                       xmlWriter.WriteStartElement("message");
                       xmlWriter.WriteAttributeString("msgid", String.Format("0x{0:X}", mes.CANMessageId));
                       xmlWriter.WriteAttributeString("parameter", par.ParamId.ToString());
                       xmlWriter.WriteAttributeString("internalonly", mes.InternalUseOnly.ToString());
                       xmlWriter.WriteAttributeString("portno", mes.PortNumber.ToString());
                       xmlWriter.WriteAttributeString("name", mes.MessageName);
                       xmlWriter.WriteAttributeString("msgtype", "param");
                       xmlWriter.WriteAttributeString("lograte", mes.LogRate.ToString());
                       xmlWriter.WriteAttributeString("streamrate", mes.StreamRate.ToString());
                       if (mes.Mask == CANMessage.EMessageMask.SFF) {
                           xmlWriter.WriteAttributeString("mask", "11-bit");
                       } else {
                           xmlWriter.WriteAttributeString("mask", "29-bit");
                       }
                        foreach (CANMessageVariable mv in par.MessageVariables) {
                            int vMax = mv.VariableStartBit + mv.Variable.VariableSize;
                            if (vMax > ldInstantiator)
                                ldInstantiator = vMax;
                        }
                       xmlWriter.WriteAttributeString("size", "" + (((ldInstantiator - 1) / 8) + 1));
                       xmlWriter.WriteStartElement("content");
                       xmlWriter.WriteAttributeString("count", par.MessageVariables.Count.ToString());
                        foreach (CANMessageVariable mv in par.MessageVariables) {
                            xmlWriter.WriteStartElement("variable");
                            xmlWriter.WriteAttributeString("name", mv.Variable.VariableName);
                            xmlWriter.WriteAttributeString("bitoffset", mv.VariableStartBit.ToString());
                            xmlWriter.WriteEndElement();
                       }
                       xmlWriter.WriteEndElement();        // content
                       xmlWriter.WriteEndElement();        // message
                   }
               }
           }
           // Closes the CAN element opened before the count loop.
           xmlWriter.WriteEndElement();

        }

        /// <summary>
        /// Writes both bus speeds and one cfgentry per configuration entry; nothing is written when
        /// canConfig is null.
        /// </summary>
        private void WriteCANConfig(CANConfig canConfig,  XmlWriter xmlWriter)
        {
            if (canConfig != null) {
                xmlWriter.WriteStartElement("cancfg");

                xmlWriter.WriteAttributeString("can0_speed", canConfig.CAN0Speed);
                xmlWriter.WriteAttributeString("can1_speed", canConfig.CAN1Speed);
                foreach (BaseConfigEntry e in canConfig.ConfigEntries) {
                    xmlWriter.WriteStartElement("cfgentry");
                    xmlWriter.WriteAttributeString("dlname", e.DLName);
                    xmlWriter.WriteAttributeString("name", e.Name);
                    xmlWriter.WriteAttributeString("active", e.Active.ToString());
                    xmlWriter.WriteAttributeString("bus", e.MessageBus.ToString()); 
                    // This is an exact-type test, so only entries whose runtime type is
                    // CANConfigEntry are written as "plain". Every other entry, including any
                    // subclass of CANConfigEntry, is cast to CANConfigParameterEntry and written
                    // as "param".
                    if (e.GetType() == typeof(CANConfigEntry)) {
                        xmlWriter.WriteAttributeString("type", "plain");
                        CANConfigEntry ce = (CANConfigEntry)e;
                        // Unlike the message msgid, configuration ids are uppercase hex without
                        // the 0x prefix, so 291 is written as 123.
                        xmlWriter.WriteAttributeString("msgid",  String.Format("{0:X}", ce.MessageId));
                        xmlWriter.WriteAttributeString("msgrate", ce.LogRate.ToString());
                        xmlWriter.WriteAttributeString("samplerate", ce.SampleRate.ToString());
                    } else {
                        xmlWriter.WriteAttributeString("type", "param");
                        CANConfigParameterEntry ce = (CANConfigParameterEntry)e;
                        xmlWriter.WriteAttributeString("reqid",  String.Format("{0:X}", ce.RequestId));
                        xmlWriter.WriteAttributeString("resid", String.Format("{0:X}", ce.ResponseId));
                        xmlWriter.WriteAttributeString("paramid", ce.ParameterId.ToString());
                        xmlWriter.WriteAttributeString("role", ce.Role.ToString());
                    }
                    xmlWriter.WriteEndElement();    // config entry
                }
                xmlWriter.WriteEndElement();   // canconfig
            }
        }

        /// <summary>
        /// Writes each table as nested lookuptable, lookupvalue and value elements; nothing is
        /// written when lu is null.
        /// </summary>
        public void WriteLookupTables(LookupTables lu, XmlWriter xmlWriter)
        {
            if (lu != null)
            {
                xmlWriter.WriteStartElement("lookuptables");
                LookupTables lus = lu;
                foreach (String lut in lus.Keys)
                {
                    xmlWriter.WriteStartElement("lookuptable");
                    xmlWriter.WriteAttributeString("name", lut);
                    LookupTable l = lus[lut];
                    // A null table still produces an empty lookuptable element that carries only
                    // its name.
                    if (l != null)
                    {
                        foreach (UInt32 code in l.Keys)
                        {
                            xmlWriter.WriteStartElement("lookupvalue");
                            // Codes are unprefixed uppercase hex, as in the configuration ids.
                            xmlWriter.WriteAttributeString("code", String.Format("{0:X}", code));
                            LookupValue t = l[code];
                            // A null value gives a lookupvalue element with only its code and no
                            // severity.
                            if (t != null)
                            {
                                xmlWriter.WriteAttributeString("severity", String.Format("{0}", t.LookupSeverity));
                                // Each key is a language tag, and its text becomes the element
                                // content; WriteString escapes XML special characters.
                                foreach (String s in t.Keys)
                                {
                                    xmlWriter.WriteStartElement("value");
                                    xmlWriter.WriteAttributeString("lang", s);
                                    xmlWriter.WriteString(t[s]);
                                    xmlWriter.WriteEndElement();    // value
                                }
                            }
                            xmlWriter.WriteEndElement();    // lookupvalue
                        }
                    }
                    xmlWriter.WriteEndElement();    // lookuptable
                }
                xmlWriter.WriteEndElement();    // lookuptables
            }
        }

        public void ExportMessages(List<CANMessage> messages, LookupTables lu, CANConfig cfg, String filename, bool commentsEnabled)
        {
            // Indentation is a single space, and attributes stay on the same line as their
            // element.
            XmlWriterSettings s = new XmlWriterSettings();
            s.Indent = true;
            s.IndentChars = " ";
            s.NewLineOnAttributes = false;
            using (MemoryStream ms = new MemoryStream())
            {
                // XmlWriterSettings.CloseOutput defaults to false, so disposing the writer leaves
                // ms open for the encryption call after this block.
                using (XmlWriter xmlWriter = XmlWriter.Create(ms, s))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("mapping");
                    // Fixes the order under mapping: variables and CAN first, then lookuptables,
                    // then cancfg when a configuration is given.
                    WriteCANMessage(messages, xmlWriter);
                    WriteLookupTables(lu, xmlWriter);
                    if(cfg != null)
                        WriteCANConfig(cfg, xmlWriter);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    // Closing flushes all buffered XML into ms; it must happen before ms is handed
                    // to EncryptStream.
                    xmlWriter.Close();
                }
                SimpleCrypt.EncryptStream(ms, filename);
            }
        }
    }
}
