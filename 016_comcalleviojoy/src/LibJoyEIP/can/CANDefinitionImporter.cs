using com.callevio.joy.can;
using com.callevio.joy.project;
using com.callevio.joy.crypt;
using System.Xml.XPath;
using System.Xml;
using System;
using System.Collections.Generic;
using com.callevio.joy.tag;
using DorbeDex.can;
using com.callevio.joy.datalogger.DataloggerConfig;
using System.Globalization;
using System.IO;
using System.Xml.Schema;

namespace com.callevio.joy.LibJoyEIP.can
{
	/// <summary>
	/// Parses an encrypted CAN definition into memory and writes an encrypted logger configuration.
	/// The variable and message lists are instance fields that are never cleared, so a second
	/// import on the same instance appends to the results of the first.
	/// </summary>
	public class CANDefinitionImporter
	{
		private List<CANVariable> canvars = new List<CANVariable>();
		private List<CANMessage> canmsgs = new List<CANMessage>();
		/// <summary>
		/// Returns the first variable with exactly this name, or null when none matches. Message
		/// variables are resolved through this while the CAN section is parsed, so the variables
		/// section has to come before the CAN section in the file, or no names will match.
		/// </summary>
		private CANVariable FindVariableForName(string name)
		{
			CANVariable cv = null;
			foreach (CANVariable currVar in canvars)
			{
				if (name == currVar.VariableName)
				{
					cv = currVar;
					break;
				}
			}
			
			return cv;
		}
		/// <summary>
		/// Maps the "type" attribute to a variable object. A missing or unknown type falls back to
		/// UINT16.
		/// </summary>
		private CANVariable GetVariableFromNode(XPathNodeIterator nodeIterator)
		{
			CANVariable cv = null;
			switch (nodeIterator.Current.GetAttribute("type", string.Empty))
			{
				case "BOOLEAN":
					cv = new CANBoolean();
					break;
				case "UINT8":
					cv = new CANUInt8();
					break;
				case "INT8":
					cv = new CANInt8();
					break;
				case "INT16":
					cv = new CANInt16();
					break;
				case "UINT16":
					cv = new CANUInt16();
					break;
				case "INT32":
					cv = new CANInt32();
					break;
				case "UINT32":
					cv = new CANUInt32();
					break;
				case "FLOAT32":
					cv = new CANFloat32();
					break;
				case "LOOKUPUINT16":
					cv = new CANLookUpUInt16();
					break;
				case "PARAMDATE":
					cv = new CANParamDate();
					break;
				case "PARAMTIME":
					cv = new CANParamTime();
					break;
				case "STRING":
					int strlen = 1;
					// int.TryParse writes 0 to the out value when it fails, so a missing or bad
					// length gives 0, not the initial 1. The same holds for the bitsize attributes
					// below.
					int.TryParse(nodeIterator.Current.GetAttribute("length", string.Empty), out strlen);
					cv = new CANString(strlen);
					break;
				case "OTHER":
					int bitsize = 1;
					int.TryParse(nodeIterator.Current.GetAttribute("bitsize", string.Empty), out bitsize);
					cv = new CANOther(bitsize);
					break;
				case "FRAGMENTEDUINT32":
				case "FRAGUINT32":
					int segbitsize = 1;
					int.TryParse(nodeIterator.Current.GetAttribute("bitsize", string.Empty), out segbitsize);
					cv = new CANFragmentedUInt(segbitsize);
					break;
				case "MACADDRESS":
				case "MACADDR":
					cv = new CANMACAddress();
					break;
				default:
					cv = new CANUInt16();
					break;
			}
			return cv;
		}
		
		/// <summary>
		/// Converts an XML-file to a CAN-definition containing all CAN variables, lookups and CAN data.
		/// No files are saved or output, the class is instantiated as an object in memory.
		/// </summary>
		/// <param name="filename">The filepath of the XML-file.</param>
		/// <returns>A CAN definition object.</returns>
		public CANDefinition FromCANDefinitionFile(string filename)
		{
			// Null and missing files are rejected before any decryption is tried.
			if (filename == null)
				throw new NullReferenceException();
			if (!File.Exists(filename))
				throw new FileNotFoundException("Defintion file not found.");
			
			CANDefinition canDefinition = new CANDefinition();
			// The whole file is decrypted into memory and parsed from there, so no plain XML is
			// written to disk.
			using (MemoryStream decryptedStream = SimpleCrypt.DecryptFile(filename))
			{
				using (XmlReader xmlreader = XmlReader.Create(decryptedStream))
				{
					
					CANMessageSingle canMessageSingle = null;
					
					while (xmlreader.Read())
					{
						if (xmlreader.NodeType == XmlNodeType.Element)
						{
							switch (xmlreader.Name)
							{
								case "project":
									continue;
								case "meta":
									continue;
								case "machine":
									continue;
								case "variables":
									// ReadSubtree hands the whole variables element to the XPath
									// document. The outer reader then moves past it, so the child
									// elements never reach this switch themselves.
									XPathDocument xpathDocVars = new XPathDocument(xmlreader.ReadSubtree());
									
									XPathNavigator navVars = xpathDocVars.CreateNavigator();
									// Moves onto the variables element so that SelectChildren
									// picks up its direct variable children.
									navVars.MoveToFirstChild();
									XPathNodeIterator nodeIteratorVars = navVars.SelectChildren("variable", string.Empty);
									
									if (nodeIteratorVars == null) continue;
									while (nodeIteratorVars.MoveNext())
									{
										//Get the CAN variable type
										CANVariable canvar = null;
										
										if (canvar == null)
										{
											canvar = GetVariableFromNode(nodeIteratorVars);
											
											//Set the unique id GUID for this variable
											string variableUniqueId = nodeIteratorVars.Current.GetAttribute("uniqueid", string.Empty);
											// A variable with a known uniqueid is replaced by a
											// clone of the built-in variable. Every later
											// attribute is then applied to the clone, and its Guid
											// is taken from the file. new Guid throws if the
											// uniqueid is not in a Guid format.
											if (!string.IsNullOrEmpty(variableUniqueId))
											{
												//This is a non-editable variable, create a clone from the internal static variable list
												if (CANVariableConstants.MESSAGE_EVENT_VARS.ContainsKey(variableUniqueId))
													canvar = (CANVariable)((CANVariable)CANVariableConstants.MESSAGE_EVENT_VARS[variableUniqueId]).Clone();
												
												//Set the Guid-id for the variable
												canvar.UniqueId = new Guid(variableUniqueId);
											}
											else  //This is an editable variable, assign a new Guid
											{
												// Variables without a uniqueid get a fresh Guid, so
												// their ids differ on each import.
												canvar.UniqueId = Guid.NewGuid();
											}
											//Name of the variable
											canvar.VariableName = nodeIteratorVars.Current.GetAttribute("name", string.Empty);
											// A variable named like the segment variable is
											// replaced by the shared static instance. The unit,
											// scaling and other settings below are then written
											// onto that shared object and not onto a copy.
											if (canvar.VariableName == CANSegment.Segment.VariableName)
												canvar = CANSegment.Segment;
											//Unit of the variable
											canvar.DisplayUnit = nodeIteratorVars.Current.GetAttribute("unit", string.Empty);
											//The scaling factor of the variable
											float varScaling = 1.0f;
											// float.TryParse uses the invariant culture, so the
											// decimal separator is the same on every machine. A missing
											// or bad value gives 0, not 1.0.
											float.TryParse(nodeIteratorVars.Current.GetAttribute("scaling", string.Empty), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out varScaling);
											canvar.ConversionFactor = varScaling;
											//The offset to be added to the scaling factor
											int varOffset = 0;
											// A missing or bad offset gives 0.
											int.TryParse(nodeIteratorVars.Current.GetAttribute("offset", string.Empty), out varOffset);
											canvar.ConversionOffset = varOffset;
											//If this variable is strictly for internal use i.e. not displayed to regular users, in GUI
											bool intOnly = false;
											string internalOnly = nodeIteratorVars.Current.GetAttribute("internalonly", string.Empty);
											// bool.TryParse accepts "true" and "false" in any
											// letter case. Any other value leaves the flag false.
											if(!string.IsNullOrEmpty(internalOnly)) 
											{
												bool.TryParse(internalOnly, out intOnly);
											}
											canvar.InternalUseOnly = intOnly;
											//Set the endianness of this variable if it exists
											CANVariable.VariableDataEndianness varEndian = CANVariable.VariableDataEndianness.LITTLE;
											string endianness = nodeIteratorVars.Current.GetAttribute("endian", string.Empty);
											if (!string.IsNullOrEmpty(endianness))
											{
												// Only "be", in any letter case, selects big endian.
												// Every other value keeps little endian.
												if (endianness.ToLower() == "be") varEndian = CANVariable.VariableDataEndianness.BIG;
											}
											canvar.VariableEndianness = varEndian;
											
											//Check for a lookup with this variable
											if (canvar.VariableType == CANVariableType.LOOKUPUINT16)
											{
												((canvar as CANLookUpUInt16)).LookupTable = nodeIteratorVars.Current.GetAttribute("lookuptable", string.Empty);
											}
											
											//Add the variable to the variable list
											canvars.Add(canvar);
										}
									}
									
									continue;
								case "CAN":
									XmlReader subReader = xmlreader.ReadSubtree();
									
									xpathDocVars = new XPathDocument(subReader);
									navVars = xpathDocVars.CreateNavigator();
									
									// Selects every message element below the CAN element, at any
									// depth.
									nodeIteratorVars = navVars.Select(navVars.Compile("//*/message"));
									if (nodeIteratorVars == null) continue;
									while (nodeIteratorVars.MoveNext())
									{
										//Ge the message id
										//Message ID is single, get the message ID
										int msgid = 4095;
										string strMsgId = nodeIteratorVars.Current.GetAttribute("msgid", string.Empty);
										// The "0x" prefix is removed because
										// NumberStyles.HexNumber does not accept it. For example
										// "0x1A2" is parsed as 0x1A2 = 418.
										if (strMsgId.StartsWith("0x")) strMsgId = strMsgId.Remove(0, 2);
										int.TryParse(strMsgId, NumberStyles.HexNumber, new NumberFormatInfo(), out msgid);
										
										//Get the log rate for this message
										ushort msglograte = 0;
										string lograte = nodeIteratorVars.Current.GetAttribute("lograte", string.Empty);
										// A missing or bad rate gives 0.
										ushort.TryParse(lograte, out msglograte);
										
										//Get the stream rate for this message
										ushort msgstreamrate = 0;
										string strmrate = nodeIteratorVars.Current.GetAttribute("streamrate", string.Empty);
										ushort.TryParse(strmrate, out msgstreamrate);
										
										//Get the CAN ID mask (11-bit or 29-bit)
										CANMessage.EMessageMask msgmask = CANMessage.EMessageMask.SFF;
										string canidmask = nodeIteratorVars.Current.GetAttribute("mask", string.Empty);
										if(!string.IsNullOrEmpty(canidmask))
										{
											// Only the exact string "29-bit" selects extended ids.
											// Anything else stays 11-bit.
											if(canidmask == "29-bit") msgmask = CANMessage.EMessageMask.EFF;
										}
										
										//Get which node this message belongs to
										string msgnode = nodeIteratorVars.Current.GetAttribute("portno", string.Empty);
										
										//If the node isn't set, assume can0
										if (string.IsNullOrEmpty(msgnode)) 
										{
											msgnode = "can0";
										}
										//If the stored value was only a ID, then construct correctly
										else 
										{
											// Values shorter than three characters are read as a
											// numeric bus index, so "1" becomes "can1". Longer
											// values such as "can1" or "int0" are kept as they
											// are.
											if (msgnode.Length < 3)
											{
												byte bNode = 0;
												byte.TryParse(msgnode, out bNode);
												// Numbers of 128 and above mark internal ports: the
												// offset is removed and the prefix "int" is used.
												// The export below reverses this by adding 128
												// again.
												if (bNode >= 128)
												{
													bNode -= 128;
													msgnode = "int" + bNode.ToString();
												}
												else msgnode = "can" + bNode.ToString();
											}
										}
										
										//Get if this message should be internal only (not forwarded so that the user can see it)
										bool intOnly = false;
										string internalOnly = nodeIteratorVars.Current.GetAttribute("internalonly", string.Empty);
										if(!string.IsNullOrEmpty(internalOnly)) 
										{
											bool.TryParse(internalOnly, out intOnly);
										}
										
										//Get the name of this message
										string strMsgName = nodeIteratorVars.Current.GetAttribute("name", string.Empty);
										
										//Get the prefix of this message
										string strMsgPrefix = nodeIteratorVars.Current.GetAttribute("prefix", string.Empty);
										
										CANMessage canmessage = null;
										CANVariable canvar = null;
										
										//Check if this is a multisegmented message
										string segment = nodeIteratorVars.Current.GetAttribute("segment", string.Empty);
										string parameter = nodeIteratorVars.Current.GetAttribute("parameter", string.Empty);
										string strstring = nodeIteratorVars.Current.GetAttribute("string", string.Empty);
										string strmsgtype = nodeIteratorVars.Current.GetAttribute("msgtype", string.Empty);
										// The attributes are checked in a fixed order: segment,
										// then parameter, then string, then msgtype. A message
										// element that has several of them is treated as the first
										// one found.
										if (segment != string.Empty)
										{
											
											//lookup if this message already exists
											for (int i = 0; i < canmsgs.Count; i++)
											{
												var qmsg = canmsgs[i];
												if (qmsg.CANMessageId == msgid && qmsg.PortNumber == msgnode)
												{
													canmessage = qmsg;
													break;
												}
											}
											
											if (canmessage == null)
											{
												canmessage = new CANMessageMulti();
												canmessage.CANMessageId = msgid;
												canmessage.LogRate = msglograte;
												canmessage.StreamRate = msgstreamrate;
												canmessage.Mask = msgmask;
												canmessage.PortNumber = msgnode;
												canmessage.InternalUseOnly = intOnly;
												canmessage.MessageName = strMsgName;
												canmessage.Prefix = strMsgPrefix;
												canmsgs.Add(canmessage);
											}
											
											int iSegment = 0;
											// A bad segment number gives 0. Segments are appended
											// in the order they appear in the file, whatever their
											// numbers.
											int.TryParse(segment, out iSegment);
											CANMessageSegment canMsgSegment = new CANMessageSegment(canmessage, iSegment);
											(canmessage as CANMessageMulti).MessageSegments.Add(canMsgSegment);
											
											XPathNavigator xpathNavSegments = nodeIteratorVars.Current.CreateNavigator();
											xpathNavSegments.MoveToFirstChild();
											XPathNodeIterator varIter = xpathNavSegments.SelectChildren("variable", string.Empty);
											
											// Variable names that match no known variable are
											// skipped without an error.
											if (varIter != null) while (varIter.MoveNext())
											{
												//Find the variable which corresponds to this name
												canvar = FindVariableForName(varIter.Current.GetAttribute("name", string.Empty));
												
												//The variable has been found
												if (canvar != null)
												{
													//Create a variable for this message
													CANMessageVariable msgvar = new CANMessageVariable(canmessage, canvar);
													
													//Set the start bit for this variable
													int strtbit = 0;
													// A missing or bad bitoffset places the variable at
													// bit 0.
													int.TryParse(varIter.Current.GetAttribute("bitoffset", string.Empty), out strtbit);
													msgvar.VariableStartBit = strtbit;
													
													//Add the variable to the segment of this message
													canMsgSegment.MessageVariables.Add(msgvar);
												}
											}
											
										}
										else if (parameter != string.Empty)
										{
											//lookup if this message already exists
											for (int i = 0; i < canmsgs.Count; i++)
											{
												var qmsg = canmsgs[i];
												if (qmsg.CANMessageId == msgid && qmsg.PortNumber == msgnode)
												{
													canmessage = qmsg;
													break;
												}
											}
											
											if (canmessage == null)
											{
												canmessage = new CANMessageParam();
												canmessage.CANMessageId = msgid;
												canmessage.LogRate = msglograte;
												canmessage.StreamRate = msgstreamrate;
												canmessage.Mask = msgmask;
												canmessage.PortNumber = msgnode;
												canmessage.InternalUseOnly = intOnly;
												canmessage.MessageName = strMsgName;
												canmessage.Prefix = strMsgPrefix;
												canmsgs.Add(canmessage);
											}
											
											int iParameter = 0;
											int.TryParse(parameter, out iParameter);
											CANParam canParameter = new CANParam(canmessage, iParameter);
											(canmessage as CANMessageParam).MessageParams.Add(canParameter);
											
											XPathNavigator xpathNavParams = nodeIteratorVars.Current.CreateNavigator();
											xpathNavParams.MoveToFirstChild();
											XPathNodeIterator varIter = xpathNavParams.SelectChildren("variable", string.Empty);
											
											if (varIter != null) while (varIter.MoveNext())
											{
												//Find the variable which corresponds to this name
												canvar = FindVariableForName(varIter.Current.GetAttribute("name", string.Empty));
												
												//The variable has been found
												if (canvar != null)
												{
													//Create a variable for this message
													CANMessageVariable msgvar = new CANMessageVariable(canmessage, canvar);
													
													//Set the start bit for this variable
													int strtbit = 0;
													int.TryParse(varIter.Current.GetAttribute("bitoffset", string.Empty), out strtbit);
													msgvar.VariableStartBit = strtbit;
													
													//Add the variable to the parameter of this message
													canParameter.MessageVariables.Add(msgvar);
												}
											}
										}
										else if (strstring != string.Empty)
										{
											//Create this message
											canmessage = new CANMessageString();
											canmessage.CANMessageId = msgid;
											canmessage.LogRate = msglograte;
											canmessage.StreamRate = msgstreamrate;
											canmessage.Mask = msgmask;
											canmessage.PortNumber = msgnode;
											canmessage.InternalUseOnly = intOnly;
											canmessage.MessageName = strMsgName;
											canmessage.Prefix = strMsgPrefix;
											(canmessage as CANMessageString).MessageVariables.Clear();
											
											XPathNavigator xpathNavVariables = nodeIteratorVars.Current.CreateNavigator();
											xpathNavVariables.MoveToFirstChild();
											XPathNodeIterator varIter = xpathNavVariables.SelectChildren("variable", string.Empty);
											
											if (varIter != null) while (varIter.MoveNext())
											{
												//Find the variable which corresponds to this name
												canvar = FindVariableForName(varIter.Current.GetAttribute("name", string.Empty));
												
												//The variable has been found
												if (canvar != null)
												{
													//Create a variable for this message
													CANMessageVariable msgvar = new CANMessageVariable(canmessage, canvar);
													
													//Set the start bit for this variable
													int strtbit = 0;
													int.TryParse(varIter.Current.GetAttribute("bitoffset", string.Empty), out strtbit);
													msgvar.VariableStartBit = strtbit;
													
													//Add the variable to the message
													(canmessage as CANMessageSingle).MessageVariables.Add(msgvar);
												}
											}
											
											if(canmessage != null) canmsgs.Add(canmessage);
										}
										else
										{
											//Check if this is an event message
											if (!string.IsNullOrEmpty(strmsgtype) && strmsgtype == "event")
											{
												canmessage = new CANMessageEvent();
											}
											else if (!string.IsNullOrEmpty(strmsgtype) && strmsgtype == "wifilog")
											{
												canmessage = new CANMessageWifiLog();
											}
											else
											{
												canmessage = new CANMessageSingle();
											}
											
											canmessage.CANMessageId = msgid;
											canmessage.LogRate = msglograte;
											canmessage.StreamRate = msgstreamrate;
											canmessage.Mask = msgmask;
											canmessage.PortNumber = msgnode;
											canmessage.InternalUseOnly = intOnly;
											canmessage.MessageName = strMsgName;
											canmessage.Prefix = strMsgPrefix;
											
											XPathNavigator xpathNavVariables = nodeIteratorVars.Current.CreateNavigator();
											xpathNavVariables.MoveToFirstChild();
											XPathNodeIterator varIter = xpathNavVariables.SelectChildren("variable", string.Empty);
											
											if (varIter != null) while (varIter.MoveNext())
											{
												//Find the variable which corresponds to this name
												canvar = FindVariableForName(varIter.Current.GetAttribute("name", string.Empty));
												
												//The variable has been found
												if (canvar != null)
												{
													//Create a variable for this message
													CANMessageVariable msgvar = new CANMessageVariable(canmessage, canvar);
													
													//Set the start bit for this variable
													int strtbit = 0;
													int.TryParse(varIter.Current.GetAttribute("bitoffset", string.Empty), out strtbit);
													msgvar.VariableStartBit = strtbit;
													
													//Add the variable to the message
													(canmessage as CANMessageSingle).MessageVariables.Add(msgvar);
												}
											}
											
											if(canmessage != null) canmsgs.Add(canmessage);
										}
									}
									
									continue;
								
								case "lookuptables":
									
									XmlReader subReader2 = xmlreader.ReadSubtree();
									
									XPathDocument xpathDocLookups = new XPathDocument(subReader2);
									XPathNavigator navLookups = xpathDocLookups.CreateNavigator();
									
									// Each lookuptable element becomes one table, keyed by its
									// name.
									XPathNodeIterator nodeIteratorLookups = navLookups.Select(navLookups.Compile("//*/lookuptable"));
									
									LookupTables lksTables = new LookupTables();
									
									if (nodeIteratorLookups != null)
									{
										while (nodeIteratorLookups.MoveNext())
										{
											//Create a lookup table and add it to memory
											string lktblname = nodeIteratorLookups.Current.GetAttribute("name", string.Empty);
											//Create a new lookup table
											LookupTable lookuptable = new LookupTable();
											//Add it to storage
											lksTables.Add(lktblname, lookuptable);
											
											//Go through all lookups of this table
											XPathNodeIterator nodeIteratorlookupvalues = nodeIteratorLookups.Current.SelectChildren("lookupvalue", string.Empty);
											while (nodeIteratorlookupvalues.MoveNext())
											{
												uint nccode = 0;
												string strcode = nodeIteratorlookupvalues.Current.GetAttribute("code", string.Empty);
												// Codes are parsed as hex without a "0x" prefix. A
												// bad code gives 0.
												uint.TryParse(strcode, NumberStyles.HexNumber, new NumberFormatInfo(), out nccode);
												
												int nseverity = 1;
												string sseverity = nodeIteratorlookupvalues.Current.GetAttribute("severity", string.Empty);
												// A missing severity keeps 1. A present but invalid
												// severity becomes 0.
												if(!string.IsNullOrEmpty(sseverity))
												{
													int.TryParse(sseverity, out nseverity);
												}
												
												//Create a lookup
												LookupValue lookupvalue = new LookupValue();
												
												lookupvalue.LookupSeverity = nseverity;
												
												//Add it to the output table
												lookuptable.Add(nccode, lookupvalue);
												
												//Add all supported languages
												XPathNodeIterator languageiterator = nodeIteratorlookupvalues.Current.SelectChildren("value", string.Empty);
												while (languageiterator.MoveNext())
												{
													string ncLang = languageiterator.Current.GetAttribute("lang", string.Empty);
													string ncData = languageiterator.Current.Value;
													
													// One text entry is stored per language, keyed by
													// the "lang" attribute.
													lookupvalue.Add(ncLang, ncData);
												}
											}
										}
									}
									
									// This replaces any lookups set by an earlier lookuptables
									// element, so only the last one is kept.
									canDefinition.Lookups = lksTables;
									
									continue;
								case "cancfg":
									XmlReader subReader3 = xmlreader.ReadSubtree();
									
									XPathDocument xpathDocCanCfg = new XPathDocument(subReader3);
									XPathNavigator navCanCfg = xpathDocCanCfg.CreateNavigator();
									CANConfig canCfg = new CANConfig();
									
									// Reads the bus speeds from the cancfg root of the subtree.
									// Missing speeds default to "125".
									XPathNodeIterator nIterCanCfgEntries = navCanCfg.Select(navCanCfg.Compile("/cancfg"));
									if (nIterCanCfgEntries != null)
									{
										while (nIterCanCfgEntries.MoveNext())
										{
											//Get the CAN config speeds
											string can0Speed = nIterCanCfgEntries.Current.GetAttribute("can0_speed", string.Empty);
											string can1Speed = nIterCanCfgEntries.Current.GetAttribute("can1_speed", string.Empty);
											canCfg.CAN0Speed = string.IsNullOrEmpty(can0Speed) ? "125" : can0Speed;
											canCfg.CAN1Speed = string.IsNullOrEmpty(can1Speed) ? "125" : can1Speed;
										}
									}
									
									XPathNodeIterator nIterCanEntries = navCanCfg.Select(navCanCfg.Compile("//*/cfgentry"));
									if (nIterCanEntries != null)
									{
										while (nIterCanEntries.MoveNext())
										{
											string cfgName = nIterCanEntries.Current.GetAttribute("name", string.Empty);
											string dlName = nIterCanEntries.Current.GetAttribute("dlname", string.Empty);
											
											//Get the active boolean, default to active if not specified
											bool bActive = true;
											// An entry counts as active unless the attribute is
											// present. If the attribute is present but invalid,
											// bool.TryParse makes the entry inactive.
											string sActive = nIterCanEntries.Current.GetAttribute("active", string.Empty);
											if (!string.IsNullOrEmpty(sActive))
											{
												bool.TryParse(sActive, out bActive);
											}
											
											//Get the CAN bus of this message, default to CAN0
											BaseConfigEntry.BusConfig msgBus = BaseConfigEntry.BusConfig.can0;
											string cfgBus = nIterCanEntries.Current.GetAttribute("bus", string.Empty);
											if (!string.IsNullOrEmpty(cfgBus))
											{
												// If the bus name fails to parse, Enum.TryParse
												// writes the enum's default value, not CAN0.
												Enum.TryParse<BaseConfigEntry.BusConfig>(cfgBus, out msgBus);
											}

											BaseConfigEntry configEntry = null;
											string cfgType = nIterCanEntries.Current.GetAttribute("type", string.Empty);
											// Only the exact type "param" creates a parameter
											// entry. Every other value, or no type, creates a
											// plain entry.
											if (!string.IsNullOrEmpty(cfgType) && cfgType == "param")
											{
												//This is the parameter config entry type
												configEntry = new CANConfigParameterEntry();

												//Reguest id
												int reqId = 0x420;
												// The 0x420 and 0x422 defaults survive only when
												// parsing succeeds. A missing reqid or resid gives
												// 0.
												int.TryParse(nIterCanEntries.Current.GetAttribute("reqid", string.Empty), NumberStyles.HexNumber, new NumberFormatInfo(), out reqId);
												((CANConfigParameterEntry)configEntry).RequestId = reqId;

												//Response id
												int resId = 0x422;
												int.TryParse(nIterCanEntries.Current.GetAttribute("resid", string.Empty), NumberStyles.HexNumber, new NumberFormatInfo(), out resId);
												((CANConfigParameterEntry)configEntry).ResponseId = resId;

												//Parameter id
												int paramId = 0;
												int.TryParse(nIterCanEntries.Current.GetAttribute("paramid", string.Empty), NumberStyles.Integer, new NumberFormatInfo(), out paramId);
												((CANConfigParameterEntry)configEntry).ParameterId = paramId;

												//Parameter role
												CANConfigParameterEntry.ParameterRole paramRole = CANConfigParameterEntry.ParameterRole.keep;
												string strRole = nIterCanEntries.Current.GetAttribute("role", string.Empty);
												if (!string.IsNullOrEmpty(strRole))
												{
													// If the role fails to parse, Enum.TryParse writes
													// the enum's default value.
													Enum.TryParse<CANConfigParameterEntry.ParameterRole>(strRole, out paramRole);
												}
												((CANConfigParameterEntry)configEntry).Role = paramRole;
											}
											else
											{
												//This is the plain config entry type
												configEntry = new CANConfigEntry();

												//Message id
												int msgId = 4095;
												int.TryParse(nIterCanEntries.Current.GetAttribute("msgid", string.Empty), NumberStyles.HexNumber, new NumberFormatInfo(), out msgId);
												((CANConfigEntry)configEntry).MessageId = msgId;

												//Log rate
												int msgLogRate = 1000;
												string msgrate = nIterCanEntries.Current.GetAttribute("msgrate", string.Empty);
												if (!string.IsNullOrEmpty(msgrate))
												{
													// A missing rate keeps 1000. A present but invalid
													// rate becomes 0.
													int.TryParse(msgrate, NumberStyles.Integer, new NumberFormatInfo(), out msgLogRate);
												}
												((CANConfigEntry)configEntry).LogRate = msgLogRate;

												//Sample rate
												int msgSampleRate = 1000;
												string msgsamplerate = nIterCanEntries.Current.GetAttribute("samplerate", string.Empty);
												if (!string.IsNullOrEmpty(msgsamplerate))
												{
													int.TryParse(msgsamplerate, NumberStyles.Integer, new NumberFormatInfo(), out msgSampleRate);
												}
												((CANConfigEntry)configEntry).SampleRate = msgSampleRate;

												//Get if this config entry has fixed rates
												if (DataloggerConfig.RestrictedConfigEntries.ContainsKey(dlName))
												{
													CANConfigEntry restrictedEntry = DataloggerConfig.RestrictedConfigEntries[dlName];
													((CANConfigEntry)configEntry).LogRateUnit = restrictedEntry.LogRateUnit;
													((CANConfigEntry)configEntry).SampleRateUnit = restrictedEntry.SampleRateUnit;
												}
											}

											configEntry.Name = cfgName;
											configEntry.DLName = dlName;
											configEntry.MessageBus = msgBus;
											configEntry.Active = bActive;
											canCfg.ConfigEntries.Add(configEntry);
										}
									}
									
									// Replaces the configuration from any earlier cancfg element.
									canDefinition.CANConfiguration = canCfg;
									
									continue;
								case "messages":
									continue;
								// Only message elements outside the consumed subtrees reach this
								// case. The object built here is not added to the message list.
								case "message":
									canMessageSingle = new CANMessageSingle();
									int singleMsgId = 0;
									int.TryParse(xmlreader.GetAttribute("msgid"), out singleMsgId);
									canMessageSingle.CANMessageId = singleMsgId;
									continue;
								case "variable":
									continue;
								default:
									continue;
							}
						}
					}
				}
				
			}
			// Messages are attached only after the whole file has been read, because segments and
			// parameters keep being added until the end.
			canDefinition.ProjectCANMessages = canmsgs;
			return canDefinition;
		}
		
		/// <summary>
		/// Writes a CAN config to the XmlWriter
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
				if(canConfig.ConfigEntries != null) 
					 xmlWriter.WriteAttributeString("count", canConfig.ConfigEntries.Count.ToString());
				else 
					 xmlWriter.WriteAttributeString("count", "0");
				// This loop runs even when ConfigEntries is null. The null check above only guards
				// the count attribute.
				foreach (BaseConfigEntry cfgEntry in canConfig.ConfigEntries)
				{
					xmlWriter.WriteStartElement("cfgentry");
					
					xmlWriter.WriteAttributeString("dlname", cfgEntry.DLName);
					xmlWriter.WriteAttributeString("name", cfgEntry.Name);
					xmlWriter.WriteAttributeString("active", cfgEntry.Active.ToString());
					xmlWriter.WriteAttributeString("bus", cfgEntry.MessageBus.ToString());
					// The type check is exact, so any subclass of CANConfigEntry goes to the
					// parameter branch and is cast to CANConfigParameterEntry.
					if (cfgEntry.GetType() == typeof(CANConfigEntry))
					{
						xmlWriter.WriteAttributeString("type", "plain");
						var plainEntry = (CANConfigEntry)cfgEntry;

						// Ids are written in hex without a "0x" prefix, which is the form the
						// importer parses. For example 418 is written as "1A2".
						string msgid = string.Format("{0:X}", plainEntry.MessageId);
						xmlWriter.WriteAttributeString("msgid", msgid);
						
						int msgRate = 1000;
						// The datalogger counts rates in 10 ms ticks, as the message rates below.
						// A LogRate of 500 milliseconds is written as 50, one of 5 seconds as
						// 500. Any other unit writes a fixed 1000.
						if (plainEntry.LogRateUnit == CANConfigEntry.eRateUnit.MILLISECONDS)
						{
							msgRate = plainEntry.LogRate / 10;
						}
						else if (plainEntry.LogRateUnit == CANConfigEntry.eRateUnit.SECONDS)
						{
							msgRate = plainEntry.LogRate * 100;
						}
						xmlWriter.WriteAttributeString("msgrate", msgRate.ToString());
						
						int sampleRate = 1000;
						if (plainEntry.SampleRateUnit == CANConfigEntry.eRateUnit.MILLISECONDS)
						{
							sampleRate = plainEntry.SampleRate / 10;
						}
						else if (plainEntry.SampleRateUnit == CANConfigEntry.eRateUnit.SECONDS)
						{
							sampleRate = plainEntry.SampleRate * 100;
						}
						xmlWriter.WriteAttributeString("samplerate", sampleRate.ToString());
					}
					else
					{
						xmlWriter.WriteAttributeString("type", "param");
						var paramEntry = (CANConfigParameterEntry)cfgEntry;

						string reqid = string.Format("{0:X}", paramEntry.RequestId);
						xmlWriter.WriteAttributeString("reqid", reqid);
						string resid = string.Format("{0:X}", paramEntry.ResponseId);
						xmlWriter.WriteAttributeString("resid", resid);
						xmlWriter.WriteAttributeString("paramid", paramEntry.ParameterId.ToString());
						xmlWriter.WriteAttributeString("role", paramEntry.Role.ToString());
					}
					
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
		}
		
		/// <summary>
		/// Exports a tag definition to a datalogger definition, these outputs are similar
		/// but has been split off because different output is needed for a complete datalogger
		/// definition "packet" 
		/// </summary>
		/// <param name="definition">A TagDefinition object.</param>
		/// <param name="filename">A file path of the destination file.</param>
		public void ExportDatalogger(TagDefinition definition, string filename)
		{
			// Explicit null checks, so a bad argument fails before any message is flagged or any
			// output is built.
			if (filename == null)
				throw new NullReferenceException();
			if (definition == null)
				throw new NullReferenceException();
			
			List<CANMessage> listCanMessages = definition.Messages;
			CANConfig listConfig = definition.CANConfiguration;
			List<TagConversionVariable> listConversionVariables = definition.ConversionVariables;
			
			if (listCanMessages != null)
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = " ";
				settings.NewLineOnAttributes = false;
				
				//Pre-processing: Check if messages containing output tags exist, and if so
				// create a flag for the message containing them
				foreach (TagConversionVariable tagConvVar in listConversionVariables)
				{
					if (tagConvVar.IsOutputTag)
					{
						foreach (CANVariable canvar in tagConvVar.Dependencies)
						{
							//Find the message containing this CAN variable
							CANMessage msgContaining = null;
							foreach (CANMessage currMsg in listCanMessages)
							{
								CANMessage cm = currMsg;
								//Single message
								if (cm.GetType() == typeof(CANMessageSingle))
								{
									CANMessageSingle cms = cm as CANMessageSingle;
									//Check all variables in the message
									foreach (CANMessageVariable msgvar in cms.MessageVariables)
									{
										CANMessageVariable mv = msgvar;
										if (mv.Variable == (canvar))
										{
											msgContaining = cm;
											break;
										}
										else
										{
											// Once a match has been found, the loop stops at the
											// next variable that does not match.
											if (msgContaining != null)
											{
												break;
											}
										}
									}
								}
								//Multimessage
								else if (cm.GetType() == typeof(CANMessageMulti))
								{
									CANMessageMulti cmm = cm as CANMessageMulti;
									//Check all segments in the message
									foreach (CANMessageSegment cms in cmm.MessageSegments)
									{
										//Check all variables in the segment
										foreach (CANMessageVariable msgvar in cms.MessageVariables)
										{
											CANMessageVariable mv = msgvar;
											if (mv.Variable == (canvar))
											{
												msgContaining = cm;
												break;
											}
											else
											{
												if (msgContaining != null)
												{
													break;
												}
											}
										}
										
										if (msgContaining != null)
										{
											break;
										}
									}
								}
								//String message
								else if (cm.GetType() == typeof(CANMessageString))
								{
									CANMessageString cms = cm as CANMessageString;
									//Check all variables in the message
									foreach (CANMessageVariable msgvar in cms.MessageVariables)
									{
										CANMessageVariable mv = msgvar;
										if (mv.Variable == (canvar))
										{
											msgContaining = cm;
											break;
										}
										else
										{
											if (msgContaining != null)
											{
												break;
											}
										}
									}
								}
								//Parameter message
								else if (cm.GetType() == typeof(CANMessageParam))
								{
									CANMessageParam cmp = cm as CANMessageParam;
									//Check all variables in all parameter entries
									foreach (CANParam param in cmp.MessageParams)
									{
										foreach (CANMessageVariable msgvar in param.MessageVariables)
										{
											CANMessageVariable mv = msgvar;
											if (mv.Variable == (canvar))
											{
												msgContaining = cm;
												break;
											}
											else
											{
												if (msgContaining != null)
												{
													break;
												}
											}
										}
										
										if (msgContaining != null)
										{
											break;
										}
									}
								}
								
								if (msgContaining != null)
								{
									break;
								}
							}
							if (msgContaining != null)
							{
								// Setting this flag changes the message objects owned by the
								// definition itself, not a copy of them.
								msgContaining.OutputMessage = true;
							}
						}
					}
				}
				
				//Convert to the configuration format
				using (MemoryStream xmlWriterStream = new MemoryStream())
				{
					using (XmlWriter xmlWriter = XmlWriter.Create(xmlWriterStream, settings))
					{
						xmlWriter.WriteStartDocument();
						
						//All CAN related data in this root
						xmlWriter.WriteStartElement("CAN");
						
						//Write the CAN node data from the latest import file
						if (listConfig != null)
						{
							WriteCANConfig(listConfig, definition.MachineType, definition.MachineModel, xmlWriter);
						}
						
						//Start the messages section
						xmlWriter.WriteStartElement("messages");
						
						//Write the number of messages
						int msgCounter = 0;
						// The count attribute equals the number of messages in the list, and every
						// message is written below. A message that matches none of the four type
						// checks is counted but not written.
						foreach (CANMessage currentMessage in listCanMessages)
						{
							CANMessage cm = currentMessage;
							msgCounter++;
						}
						xmlWriter.WriteAttributeString("count", msgCounter.ToString());
						
						//Go through all messages and write them
						foreach (CANMessage currentMessage in listCanMessages)
						{
							CANMessage cm = currentMessage;
							//String message
							if (cm is CANMessageString)
							{
								//Start message
								xmlWriter.WriteStartElement("msg");
								//Message ID
								xmlWriter.WriteAttributeString("id", string.Format("0x{0:X}", cm.CANMessageId));
								//Message GUID
								xmlWriter.WriteAttributeString("msgguid", cm.MessageGuid.ToString());
								//Log rate
								xmlWriter.WriteAttributeString("lograte", (cm.LogRate / 10).ToString());
								//Stream rate
								xmlWriter.WriteAttributeString("streamrate", (cm.StreamRate / 10).ToString());
								//ID mask
								xmlWriter.WriteAttributeString("can_id_mask", cm.Mask == CANMessage.EMessageMask.SFF ? "11-bit" : "29-bit");
								//Which CAN node this message belongs to
								byte bNode = 0;
								// The port is written back as a number: "can1" becomes 1 and
								// "int2" becomes 130. This is the reverse of the import mapping.
								// Substring(3) throws for ports shorter than three characters, and
								// a failed parse gives 0.
								if (cm.PortNumber.StartsWith("int"))
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
									bNode += 128;
								}
								else
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
								}
								xmlWriter.WriteAttributeString("bus", bNode.ToString());
								//Segments (single segment type in this case)
								xmlWriter.WriteAttributeString("is_string", "true");
								int segCounter = 0;
								int varCounter = 0;
								CANMessageString canMsgString = cm as CANMessageString;
								//Don't count the first as it's the counter, which we do artificially
								//since it has no programmatical base
								int strSize = canMsgString.MessageVariables.Count > 1 ? canMsgString.MessageVariables[1].Variable.VariableSize : 0;
								// A string message is always written as one 8-byte segment.
								var segments = 1;
								xmlWriter.WriteAttributeString("segments", segments.ToString());
								
								if (cm.OutputMessage)
									xmlWriter.WriteAttributeString("output_msg", "true");
								
								//Start one segment
								xmlWriter.WriteStartElement("seg");
								//Segment number
								xmlWriter.WriteAttributeString("number", (segCounter++).ToString());
								//Segment byte size
								xmlWriter.WriteAttributeString("size", "8");
								//Close segments node
								xmlWriter.WriteEndElement();
								
								//Close message node
								xmlWriter.WriteEndElement();
							}
							//Single message
							else if (cm is CANMessageSingle)
							{
								//Start message
								xmlWriter.WriteStartElement("msg");
								//Message ID
								xmlWriter.WriteAttributeString("id", string.Format("0x{0:X}", cm.CANMessageId));
								//Message GUID
								xmlWriter.WriteAttributeString("msgguid", cm.MessageGuid.ToString());
								//Log rate
								xmlWriter.WriteAttributeString("lograte", (cm.LogRate / 10).ToString());
								//Stream rate
								xmlWriter.WriteAttributeString("streamrate", (cm.StreamRate / 10).ToString());
								//ID mask
								xmlWriter.WriteAttributeString("can_id_mask", cm.Mask == CANMessage.EMessageMask.SFF ? "11-bit" : "29-bit");
								//Which CAN node this message belongs to
								byte bNode = 0;
								if (cm.PortNumber.StartsWith("int"))
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
									bNode += 128;
								}
								else
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
								}
								xmlWriter.WriteAttributeString("bus", bNode.ToString());
								//Check if this is a Wifi log message, if so - set the message to full size
								//this is easier than fragmenting the message into smaller pieces.
								if (cm is CANMessageWifiLog)
								{
									//11 segments
									xmlWriter.WriteAttributeString("segments", "11");
									for(int nSegCnt = 0; nSegCnt < 11; nSegCnt++)
									{
										xmlWriter.WriteStartElement("seg");
										xmlWriter.WriteAttributeString("number", nSegCnt.ToString());
										xmlWriter.WriteAttributeString("size", "8");
										xmlWriter.WriteEndElement();
									}
								}
								//If not a multisegment message, simulate it's only segment which is this message
								else
								{
									xmlWriter.WriteAttributeString("segments", "1");
									
									if (cm.OutputMessage)
										xmlWriter.WriteAttributeString("output_msg", "true");
									
									//Start segments
									xmlWriter.WriteStartElement("seg");
									//Segment number
									xmlWriter.WriteAttributeString("number", "0");
									//Segment byte size
									xmlWriter.WriteAttributeString("size", "8");
									//Close segments node
									xmlWriter.WriteEndElement();
								}
								
								//Close message node
								xmlWriter.WriteEndElement();
							}
							//Multimessage
							else if (cm is CANMessageMulti)
							{
								//Start message and assign a multimessage
								CANMessageMulti cmm = cm as CANMessageMulti;
								xmlWriter.WriteStartElement("msg");
								//Message ID
								xmlWriter.WriteAttributeString("id", string.Format("0x{0:X}", cm.CANMessageId));
								//Message GUID
								xmlWriter.WriteAttributeString("msgguid", cm.MessageGuid.ToString());
								//Log rate
								xmlWriter.WriteAttributeString("lograte", (cm.LogRate / 10).ToString());
								//Stream rate
								xmlWriter.WriteAttributeString("streamrate", (cm.StreamRate / 10).ToString());
								//ID mask
								xmlWriter.WriteAttributeString("can_id_mask", cm.Mask == CANMessage.EMessageMask.SFF ? "11-bit" : "29-bit");
								//Which CAN node this message belongs to
								byte bNode = 0;
								if (cm.PortNumber.StartsWith("int"))
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
									bNode += 128;
								}
								else
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
								}
								xmlWriter.WriteAttributeString("bus", bNode.ToString());
								int segCounter = 0;
								int varCounter = 0;
								
								//Count number of segments
								int segments = 0;
								// The segment count equals the number of segments in
								// MessageSegments. The segments are written in list order and
								// numbered from 0.
								foreach (CANMessageSegment canMsgSegment in cmm.MessageSegments)
								{
									CANMessageSegment cms = canMsgSegment;
									segments++;
								}
								
								//Write the number of segments
								xmlWriter.WriteAttributeString("segments", segments.ToString());
								
								if (cm.OutputMessage)
									xmlWriter.WriteAttributeString("output_msg", "true");
								
								//Go through each segment an add it
								foreach (CANMessageSegment canMsgSegment in cmm.MessageSegments)
								{
									CANMessageSegment cms = canMsgSegment;
									//Start one segment
									xmlWriter.WriteStartElement("seg");
									
									//Find each variable in this segment and update the segment byte size accordingly
									varCounter = 0;
									// Whatever the variable layout is, each segment is written
									// with a fixed size of 8.
									int largestBit = 0;
									foreach (CANMessageVariable canVar in cms.MessageVariables)
									{
										if (canVar.VariableStartBit + canVar.Variable.VariableSize > largestBit)
											largestBit = canVar.VariableStartBit + canVar.Variable.VariableSize;
										varCounter += canVar.Variable.VariableSize;
									}
									
									//Segment number
									xmlWriter.WriteAttributeString("number", (segCounter++).ToString());
									//Segment byte size
									xmlWriter.WriteAttributeString("size", "8");
									//Close segments node
									xmlWriter.WriteEndElement();
								}
								
								//Close message node
								xmlWriter.WriteEndElement();
							}
							//Parameter message
							else if (cm is CANMessageParam)
							{
								//Start message
								xmlWriter.WriteStartElement("msg");
								//Message ID
								xmlWriter.WriteAttributeString("id", string.Format("0x{0:X}", cm.CANMessageId));
								//Message GUID
								xmlWriter.WriteAttributeString("msgguid", cm.MessageGuid.ToString());
								//Log rate
								xmlWriter.WriteAttributeString("lograte", (cm.LogRate / 10).ToString());
								//Stream rate
								xmlWriter.WriteAttributeString("streamrate", (cm.StreamRate / 10).ToString());
								//ID mask
								xmlWriter.WriteAttributeString("can_id_mask", cm.Mask == CANMessage.EMessageMask.SFF ? "11-bit" : "29-bit");
								//Which CAN node this message belongs to
								byte bNode = 0;
								if (cm.PortNumber.StartsWith("int"))
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
									bNode += 128;
								}
								else
								{
									string strNode = cm.PortNumber.Substring(3);
									byte.TryParse(strNode, out bNode);
								}
								xmlWriter.WriteAttributeString("bus", bNode.ToString());
								//DLE doesn't write parameters properly yet, tries to write 64 byte data so we just fake it here
								//even if it's never used, as a parameter ANSI datagram cannot be interpreted by the DLE
								int segCounter = 0;
								
								// A parameter message is always written as one 8-byte segment,
								// however many parameters it holds.
								int segments = 1;
								
								//Write the number of segments
								xmlWriter.WriteAttributeString("segments", segments.ToString());
								
								if (cm.OutputMessage)
									xmlWriter.WriteAttributeString("output_msg", "true");
								
								//Write counter
								xmlWriter.WriteStartElement("seg");
								//Segment number
								xmlWriter.WriteAttributeString("number", (segCounter++).ToString());
								//Segment byte size
								xmlWriter.WriteAttributeString("size", "8");
								//Close segments node
								xmlWriter.WriteEndElement();
								
								//Close message node
								xmlWriter.WriteEndElement();
							}
						}
						
						//Close messages node
						xmlWriter.WriteEndElement();
						//Close CAN node
						xmlWriter.WriteEndElement();
						xmlWriter.WriteEndDocument();
						// The writer is closed before encryption so that all buffered XML is in
						// the stream.
						xmlWriter.Close();
					}
					SimpleCrypt.EncryptStream(xmlWriterStream, filename);
				}
			}
			
		}
	}
}
