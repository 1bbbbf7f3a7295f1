/*
 * Builds an EIPProject from an encrypted XML definition file. The file is decrypted into a memory
 * stream and read forward with an XmlReader, and most recognised section elements are loaded into
 * their own XPathDocument. In file order, the sections fill instance lists of CAN variables, EIP
 * variables, config tags, CAN messages and implicit assemblies. Later sections resolve names or
 * GUIDs against what earlier sections added, so a message, dependency or assembly entry that
 * refers to something defined further down the file finds nothing and is dropped. Two helper
 * factories turn type strings into concrete variable objects, and three Find methods do
 * first-match linear lookups. Meta data and lookup tables go straight onto the project, and the
 * lists are attached once the whole file has been read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using com.callevio.joy.eip;
using com.callevio.joy.can;
using com.callevio.joy.project;
using com.callevio.joy.crypt;

namespace com.callevio.joy.LibJoyEIP.eip
{
	/// <summary>
	/// Only FromCANDefinitionFile is public; the private helpers work on the lists that it fills
	/// while a read is in progress.
	/// </summary>
	public class EIPDefinitionImporter
	{
		
		/// <summary>
		/// Used with ParseExact and the invariant culture, so created and modified values must
		/// match this pattern exactly, with a 24-hour hour and a single space between date and
		/// time.
		/// </summary>
		static readonly string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
		
		public EIPDefinitionImporter() {
		}
		
		
		/// <summary>
		/// CAN variables from the variables section; messages and EIP dependencies look names up
		/// here, so that section has to come before them in the file.
		/// </summary>
		List<CANVariable> canvars = new List<CANVariable>();
		/// <summary>
		/// EIP variables from the eipvariables section, searched by name or GUID when the
		/// assemblies of the EIP section are read.
		/// </summary>
		List<EIPVariable> eipvars = new List<EIPVariable>();
		/// <summary>
		/// Filled by the configtags section and attached to the project as its config tags at the
		/// end of the read.
		/// </summary>
		List<EIPProject.ConfigTag> conftags = new List<EIPProject.ConfigTag>();
		/// <summary>
		/// CAN messages; a segmented message is entered once, and later parts with the same id and
		/// port are merged into that entry.
		/// </summary>
		List<CANMessage> canmsgs = new List<CANMessage>();
		/// <summary>
		/// Implicit assemblies from the EIP section, handed to the project as its EIP messages.
		/// </summary>
		List<Assembly> canassemblies = new List<Assembly>();
		
		/// <summary>
		/// Linear search by exact, case-sensitive name; when names repeat the first match wins, and
		/// null comes back when nothing matches, which the callers treat as "skip this entry".
		/// </summary>
		CANVariable FindVariableForName(string name) {
			CANVariable rval = null;
			foreach (CANVariable v in canvars) {
				if (name == v.VariableName) {
					rval = v;
					break;
				}
			}
			
			return rval;
		}
		
		/// <summary>
		/// Same first-match, case-sensitive name search over the EIP variables; returns null when
		/// none matches.
		/// </summary>
		EIPVariable FindEIPVariableForName(string name) {
			EIPVariable rval = null;
			foreach (EIPVariable v in eipvars) {
				if (name == v.VariableName) {
					rval = v;
					break;
				}
			}
			
			return rval;
		}
		
		/// <summary>
		/// Matches on UniqueId, which the eipvariables section sets only from a parsable guid
		/// attribute; returns null when no variable carries that GUID.
		/// </summary>
		EIPVariable FindEIPVariableByGUID(Guid guid) {
			EIPVariable rval = null;
			foreach (EIPVariable v in eipvars) {
				if (guid == v.UniqueId) {
					rval = v;
					break;
				}
			}
			
			return rval;
		}
		
		/// <summary>
		/// Maps the type attribute of the current node to a concrete CANVariable. A missing or
		/// unknown type yields CANUInt16, and FRAGMENTEDUINT32 and FRAGUINT32 both give
		/// CANFragmentedUInt. Only size attributes are read here; the caller sets name, unit,
		/// scaling and the rest.
		/// </summary>
		CANVariable GetVariableFromNode(XPathNodeIterator nodeIterator) {
			CANVariable rval = null;
			
			switch (nodeIterator.Current.GetAttribute("type",string.Empty)) {
					case "BOOLEAN":
						rval = new CANBoolean();
						break;
					case "UINT8":
						rval = new CANUInt8();
						break;
					case "INT8":
						rval = new CANInt8();
						break;
					case "UINT16":
						rval = new CANUInt16();
						break;
					case "INT16":
						rval = new CANInt16();
						break;
					case "INT32":
						rval = new CANInt32();
						break;
					case "UINT32":
						rval = new CANUInt32();
						break;
					case "FLOAT32":
						rval = new CANFloat32();
						break;
					case "LOOKUPUINT16":
						rval = new CANLookUpUInt16();
						break;
					case "PARAMDATE":
						rval = new CANParamDate();
						break;
					case "PARAMTIME":
						rval = new CANParamTime();
						break;
					case "STRING":
						// int.TryParse writes 0 to its out argument when parsing fails, so a
						// missing or non-numeric length gives a string of length 0 rather than 1.
						int length = 1;
						int.TryParse(nodeIterator.Current.GetAttribute("length",string.Empty),out length);
						rval = new CANString(length);
						break;
					case "OTHER":
						// As with length, a missing or bad bitsize arrives as 0, not 1; the
						// fragmented types below follow the same rule.
						int bitsize = 1;
						int.TryParse(nodeIterator.Current.GetAttribute("bitsize",string.Empty),out bitsize);
						rval = new CANOther(bitsize);
						break;
					case "FRAGMENTEDUINT32":
					case "FRAGUINT32":
						int size = 1;
						int.TryParse(nodeIterator.Current.GetAttribute("bitsize",string.Empty),out size);
						rval = new CANFragmentedUInt(size);
						break;
					default:
						rval = new CANUInt16();
						break;
				}
			
			return rval;
			
			
		}
		
		/// <summary>
		/// EIP counterpart of GetVariableFromNode, with its own set of names. It adds
		/// LOOKUPSEVERITY, LOOKUPSTRING and DATETIME but has no PARAMDATE, PARAMTIME or fragmented
		/// types, and anything unmatched becomes UINT8 rather than UINT16. Types that carry a size
		/// store their length or bit size in VariableSize.
		/// </summary>
		EIPVariable GetEIPVariableFromNode(XPathNodeIterator nodeIterator) {
			EIPVariable rval = null;
			switch (nodeIterator.Current.GetAttribute("type",string.Empty)) {
					case "BOOLEAN":
						rval = new EIPVariable(EIPVariableType.BOOLEAN);
						break;
					case "UINT8":
						rval = new EIPVariable(EIPVariableType.UINT8);
						break;
					case "INT8":
						rval = new EIPVariable(EIPVariableType.INT8);
						break;
					case "UINT16":
						rval = new EIPVariable(EIPVariableType.UINT16);
						break;
					case "INT16":
						rval = new EIPVariable(EIPVariableType.INT16);
						break;
					case "INT32":
						rval = new EIPVariable(EIPVariableType.INT32);
						break;
					case "UINT32":
						rval = new EIPVariable(EIPVariableType.UINT32);
						break;
					case "FLOAT32":
						rval = new EIPVariable(EIPVariableType.FLOAT32);
						break;
					case "STRING":
						// A missing or bad length leaves VariableSize at 0, because TryParse
						// overwrites the initial 1; OTHER and LOOKUPSTRING behave the same way.
						int length = 1;
						int.TryParse(nodeIterator.Current.GetAttribute("length",string.Empty),out length);
						rval = new EIPVariable(EIPVariableType.STRING);
						rval.VariableSize = length;
						break;
					case "OTHER":
						int bitsize = 1;
						int.TryParse(nodeIterator.Current.GetAttribute("bitsize",string.Empty),out bitsize);
						rval = new EIPVariable(EIPVariableType.OTHER);
						rval.VariableSize = bitsize;
						break;
					case "LOOKUPUINT16":
						rval = new EIPVariable(EIPVariableType.LOOKUPUINT16);
						break;
					case "LOOKUPSEVERITY":
						rval = new EIPVariable(EIPVariableType.LOOKUPSEVERITY);
						break;
					case "LOOKUPSTRING":
						int length2 = 1;
						int.TryParse(nodeIterator.Current.GetAttribute("length",string.Empty),out length2);
						rval = new EIPVariable(EIPVariableType.LOOKUPSTRING);
						rval.VariableSize = length2;
						break;
					case "DATETIME":
						rval = new EIPVariable(EIPVariableType.DATETIME);
						break;
					default:
						rval = new EIPVariable(EIPVariableType.UINT8);
						break;
				}
			
			return rval;
		}
		
		/// <summary>
		/// Reads the whole file in one forward pass and returns a new project. A null name throws
		/// NullReferenceException and a missing file throws FileNotFoundException before anything
		/// is read. XmlException from the reader is passed on, and no other exception is caught
		/// here.
		/// </summary>
		public EIPProject FromCANDefinitionFile(string filename) {
			if (filename == null) throw new NullReferenceException();
			if (!File.Exists(filename)) throw new FileNotFoundException("Definition file not found.");
			
			EIPProject configToRead = new EIPProject();
			configToRead.ProjectFileName = filename;
			Console.WriteLine("Reading from file {0}",filename);
			
			
			
			try {
				// SimpleCrypt.DecryptFile supplies the XML as an in-memory stream; the stream and
				// the reader are both disposed when the block ends, also when an exception leaves
				// it.
				using (MemoryStream stream = SimpleCrypt.DecryptFile(filename)) {
					using (XmlReader reader = XmlReader.Create(stream)) {
						
						// Loading a section through ReadSubtree consumes it, so the outer loop
						// resumes after that section and does not dispatch its child elements a
						// second time.
						while (reader.Read()) {
							if (reader.NodeType == XmlNodeType.Element) {
								switch(reader.Name) {
									// project and machine are only logged and not consumed, so
									// sections nested inside them still reach this switch on the
									// following reads.
									case "project":
										Console.WriteLine("Project");
										break;
									case "meta":
										Console.WriteLine("Meta");
										#region Meta
										// The paths below start at the root of this small
										// document, so meta/name means a name element directly
										// under meta.
										XmlReader metaReader = reader.ReadSubtree();
										XPathDocument metaDoc = new XPathDocument(metaReader);
										XPathNavigator metaNav = metaDoc.CreateNavigator();
										XPathNodeIterator metaIterator = metaNav.Select("meta/name");
										// Each meta child is optional: when it is absent the
										// property keeps the value EIPProject gave it, and when it
										// repeats only the first occurrence is read.
										if (metaIterator.MoveNext()) {
											configToRead.ProjectName = metaIterator.Current.Value;
										}
										
										metaIterator = metaNav.Select("meta/version");
										if (metaIterator.MoveNext()) {
											configToRead.ProjectVersion = metaIterator.Current.Value;
										}
										
										metaIterator = metaNav.Select("meta/author");
										if (metaIterator.MoveNext()) {
											configToRead.Author = metaIterator.Current.Value;
										}
										
										metaIterator = metaNav.Select("meta/created");
										if (metaIterator.MoveNext()) {
											// A value that does not match DATE_FORMAT is not an
											// error: the FormatException is swallowed and Created
											// becomes the time of this read.
											DateTime dtm = DateTime.Now;
											try {
												dtm = DateTime.ParseExact(metaIterator.Current.Value, DATE_FORMAT, CultureInfo.InvariantCulture);
											} catch (FormatException fex) {
												// nothing in particular
											}
											configToRead.Created = dtm;
										}
										
										metaIterator = metaNav.Select("meta/modified");
										if (metaIterator.MoveNext()) {
											// Modified follows the same rule as Created and falls
											// back to the time of this read.
											DateTime dtm = DateTime.Now;
											try {
												dtm = DateTime.ParseExact(metaIterator.Current.Value, DATE_FORMAT, CultureInfo.InvariantCulture);
											} catch (FormatException fex) {
												// nothing in particular
											}
											configToRead.Modified = dtm;
										}
										
										metaIterator = metaNav.Select("meta/description");
										if (metaIterator.MoveNext()) {
											configToRead.Description = metaIterator.Current.Value;
										}
										
										metaIterator = metaNav.Select("meta/prodtype");
										if (metaIterator.MoveNext()) {
											// A non-numeric prodtype gives 0 because TryParse
											// overwrites ptype. The same holds for prodcode,
											// prodstatass and the revisions, and the uint parses
											// also give 0 for negative text.
											int ptype = 0;
											int.TryParse(metaIterator.Current.Value, out ptype);
											configToRead.ProductType = ptype;
										}
										
										metaIterator = metaNav.Select("meta/proddesc");
										if (metaIterator.MoveNext()) {
											configToRead.ProductTypeDescription = metaIterator.Current.Value;
										}
										
										metaIterator = metaNav.Select("meta/prodcode");
										if (metaIterator.MoveNext()) {
											uint pcode = 0;
											uint.TryParse(metaIterator.Current.Value, out pcode);
											configToRead.ProductCode = pcode;
										}
										
										metaIterator = metaNav.Select("meta/prodname");
										if (metaIterator.MoveNext()) {
											configToRead.ProductName = metaIterator.Current.Value;
										}
										
										metaIterator = metaNav.Select("meta/prodstatass");
										if (metaIterator.MoveNext()) {
											int ptype = 0;
											int.TryParse(metaIterator.Current.Value, out ptype);
											configToRead.DevceStatusAssembly = ptype;
										}

										
										metaIterator = metaNav.Select("meta/prodmajor");
										if (metaIterator.MoveNext()) {
											uint pmaj = 0;
											uint.TryParse(metaIterator.Current.Value, out pmaj);
											configToRead.MajorRevision = pmaj;
										}
										
										metaIterator = metaNav.Select("meta/prodminor");
										if (metaIterator.MoveNext()) {
											uint pminorid = 0;
											uint.TryParse(metaIterator.Current.Value, out pminorid);
											configToRead.MinorRevision = pminorid;
										}
										
										
										metaIterator = metaNav.Select("meta/endianconvtype");
										if (metaIterator.MoveNext()) {
											// The element text is compared, ignoring case, with
											// the name of the CONVERTER member. Any other text, an
											// empty one included, selects SCRIPTED, while a
											// missing element leaves EndianConversion unchanged.
											if ( (EIPProject.eConverterEndianness.CONVERTER).ToString().ToLower().Equals(metaIterator.Current.Value.ToLower()) ) {
												configToRead.EndianConversion = EIPProject.eConverterEndianness.CONVERTER;
											} else {
												configToRead.EndianConversion = EIPProject.eConverterEndianness.SCRIPTED;
											}
										}
										
										#endregion
										break;
									case "machine":
										Console.WriteLine("Machine");
										break;
									case "variables":
										// MoveToFirstChild steps from the document root onto the
										// variables element, so SelectChildren then yields its
										// direct variable children in file order.
										XPathDocument doc = new XPathDocument(reader.ReadSubtree());
										XPathNavigator varNav = doc.CreateNavigator();
										varNav.MoveToFirstChild();
										XPathNodeIterator varIterator = varNav.SelectChildren("variable",string.Empty);
										
										if (varIterator != null) {
											while(varIterator.MoveNext()) {
												CANVariable variable = null;
												if (variable == null) {
													variable = GetVariableFromNode(varIterator);
													// Each CAN variable gets a fresh random GUID on
													// every read, so these ids differ between two
													// imports of the same file.
													variable.UniqueId = Guid.NewGuid();
													variable.VariableName = varIterator.Current.GetAttribute("name",string.Empty);
													// A variable with the same name as
													// CANSegment.Segment is replaced by that instance.
													// The type built from the node and the new GUID are
													// discarded, and the unit, scaling, offset and other
													// settings below are written onto
													// CANSegment.Segment, which is also what canvars
													// receives.
													if (variable.VariableName == CANSegment.Segment.VariableName) variable = CANSegment.Segment;
													variable.DisplayUnit = varIterator.Current.GetAttribute("unit",string.Empty);
													Console.WriteLine(variable.VariableName);
			
													float scaling = 1;
													// Parsed with the invariant culture, so the decimal
													// separator is the same on every machine; a bad
													// value gives 0 rather than 1.
													float.TryParse(varIterator.Current.GetAttribute("scaling",string.Empty), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out scaling);
													variable.ConversionFactor = scaling;
													
													// The offset is an integer, so a fractional value
													// such as 0.5 fails to parse and becomes 0.
													int offset = 0;
													int.TryParse(varIterator.Current.GetAttribute("offset",string.Empty), out offset);
													variable.ConversionOffset = offset;
													
													// The list holds this same object, so the settings
													// made after the Add still reach it.
													canvars.Add(variable);
													
													bool internalonly = false;
													string internalOnly = varIterator.Current.GetAttribute("internalonly",string.Empty);
													if (!string.IsNullOrEmpty(internalOnly)) {
														// bool.TryParse accepts only true or false, in any
														// letter case; values such as 1 or yes leave the
														// variable not internal-only.
														bool.TryParse(internalOnly, out internalonly);
													}
													variable.InternalUseOnly = internalonly;
													
													CANVariable.VariableDataEndianness endian = CANVariable.VariableDataEndianness.LITTLE;
													string endianString = varIterator.Current.GetAttribute("endian",string.Empty);
													if (!string.IsNullOrEmpty(endianString)) {
														// Only the text be, in any letter case, selects
														// big-endian; other values such as big keep the
														// little-endian default.
														if (endianString.ToLower() == "be") endian = CANVariable.VariableDataEndianness.BIG;
													}
													variable.VariableEndianness = endian;
													
													// Only LOOKUPUINT16 variables keep a lookup table
													// reference, and it is stored as the table's name in
													// text form.
													if (variable.VariableType == CANVariableType.LOOKUPUINT16) {
														(variable as CANLookUpUInt16).LookupTable = varIterator.Current.GetAttribute("lookuptable",string.Empty);
													}
												}
											}
										}
										break;
									case "eipvariables":
										XPathDocument eipDoc = new XPathDocument(reader.ReadSubtree());
										XPathNavigator eipNav = eipDoc.CreateNavigator();
										eipNav.MoveToFirstChild();
										XPathNodeIterator eipIterator = eipNav.SelectChildren("eipvariable",string.Empty);
										
										if (eipIterator != null) {
											while(eipIterator.MoveNext()) {
												EIPVariable variable = null;
												if (variable == null) {
													variable = GetEIPVariableFromNode(eipIterator);
													variable.VariableName = eipIterator.Current.GetAttribute("name",string.Empty);
													
													// set byte swapping
													bool byteswap = false;
													string byteswap_string = eipIterator.Current.GetAttribute("swap",string.Empty);
													if (!string.IsNullOrEmpty(byteswap_string)) {
														// Only true or false, in any case, set SwapBytes;
														// any other text leaves it false.
														bool.TryParse(byteswap_string, out byteswap);
													}
													variable.SwapBytes = byteswap;
													
													// then unique id
													string guid_string = eipIterator.Current.GetAttribute("guid",string.Empty);
													// The guid is what assembly entries use to find this
													// variable. A malformed value is ignored without
													// error, so the variable can then be found only by
													// name.
													if (!string.IsNullOrEmpty(guid_string)) {
														try {
															Guid guid = new Guid(guid_string);
															variable.UniqueId = guid;
														} catch (FormatException fex) {
															// do not add if format is not correct
														} catch (OverflowException ofex) {
															// do not add if format is not correct
														}
													}
													
													// for static variables, read contents directly
													string staticVar = eipIterator.Current.GetAttribute("static",string.Empty);
													// Without a static attribute the variable is
													// computed, and its script and dependencies come
													// from child elements; when several script children
													// exist, the text of the last one wins.
													if (string.IsNullOrEmpty(staticVar)) {
														XPathNodeIterator scriptIterator = eipIterator.Current.SelectChildren("script",string.Empty);
														while (scriptIterator.MoveNext()) {
															XmlReader subscriptReader = scriptIterator.Current.ReadSubtree();
															if (scriptIterator.Current.NodeType == XPathNodeType.Element) {
																variable.ConversionScript = scriptIterator.Current.Value;
															}
														}
														
														
														// Each dependency element holds a CAN variable name.
														// It is resolved against canvars by exact name, the
														// first match is added, and names with no match are
														// skipped without notice.
														XPathNodeIterator depenIterator = eipIterator.Current.SelectChildren("dependencies",string.Empty);
														while (depenIterator.MoveNext()) {
															XPathNodeIterator depIterator = depenIterator.Current.SelectChildren("dependency",string.Empty);
															while (depIterator.MoveNext()) {
																string depVarName = depIterator.Current.Value;
																foreach (CANVariable var in canvars) {
																	if ( var.VariableName == depVarName ) {
																		variable.AddDependentVariable(var);
																		break;
																	}
																}
															}
														}
													} else {
														// the variable is read from static attribute...
														string stringForStatic = staticVar;
														
														// Static values are wrapped in braces and stored as
														// the script, so 42 becomes {42} and {42 becomes
														// {42}; the script children and dependencies of a
														// static variable are never read.
														if ( !staticVar.StartsWith("{") ) stringForStatic = "{" + stringForStatic;
														if ( !staticVar.EndsWith("}") ) stringForStatic += "}";
														
														variable.ConversionScript = stringForStatic;
														variable.IsStatic = true;
														
													}
													
													// The variable is added whether or not its guid
													// parsed, so repeated names or GUIDs all stay in the
													// list, and the Find methods return the earliest.
													eipvars.Add(variable);
												}
											}
										}
										break;
									case "configtags":
										XPathDocument conftagsDoc = new XPathDocument(reader.ReadSubtree());
										XPathNavigator conftagsNav = conftagsDoc.CreateNavigator();
										conftagsNav.MoveToFirstChild();
										XPathNodeIterator conftagsIterator = conftagsNav.SelectChildren("configtag",string.Empty);
										
										if (conftagsIterator != null) {
											while(conftagsIterator.MoveNext()) {
												EIPProject.ConfigTag ct = null;
												if (ct == null) {
													// Each configtag contributes its name and a type
													// converted by
													// EIPVariableType.EIPVariableTypeFromString; nothing
													// is validated here, and repeated names are all
													// kept.
													string name = conftagsIterator.Current.GetAttribute("name",string.Empty);
													EIPVariableType type = EIPVariableType.EIPVariableTypeFromString(conftagsIterator.Current.GetAttribute("type",string.Empty));
													
													ct = new EIPProject.ConfigTag(name,type);
													
													conftags.Add(ct);
												}
											}
										}
										break;
									case "CAN":
										#region Messages
										
										XmlReader msgReader = reader.ReadSubtree();
										XPathDocument msgDoc = new XPathDocument(msgReader);
										XPathNavigator msgNav = msgDoc.CreateNavigator();
										XPathNodeIterator msgIterator = msgNav.Select(msgNav.Compile("//*/message"));
										
										if (msgIterator != null) {
											while(msgIterator.MoveNext()) {
												// The 0xFFF default does not survive a failed parse:
												// TryParse sets canid to 0, so a missing or
												// malformed msgid gives id 0.
												int canid = 0xFFF; // default is 0xFFF
												
												string codeid = msgIterator.Current.GetAttribute("msgid",string.Empty);
												
												// Only a lowercase 0x prefix is removed. 0x1A3
												// becomes 1A3 and parses as 419, while 0X1A3 keeps
												// its prefix, fails the hex parse and yields 0.
												if (codeid.StartsWith("0x")) codeid = codeid.Remove(0,2);
												
												int.TryParse(codeid,NumberStyles.HexNumber,new NumberFormatInfo(),out canid);
												Console.WriteLine(canid);
												
												string name = string.Empty;
												name = msgIterator.Current.GetAttribute("name",string.Empty);
												
												CANMessage.EMessageMask mask = CANMessage.EMessageMask.SFF;
												string maskstring = msgIterator.Current.GetAttribute("mask",string.Empty);
												if (!string.IsNullOrEmpty(maskstring)) {
													// Only the exact text 29-bit selects extended frame
													// format; any other mask value, such as 29bit, stays
													// standard.
													if (maskstring == "29-bit") mask = CANMessage.EMessageMask.EFF;
												}
												
												// No portno attribute means "can0". A value of one or
												// two characters is read as a number, so "1" becomes
												// "can1". Longer values are used as given.
												string port = msgIterator.Current.GetAttribute("portno",string.Empty);
												if (string.IsNullOrEmpty(port)) port = "can0"; else {
													if (port.Length < 3) {
														byte byteport = 0;
														// A short value that is not a number, such as ab,
														// fails the byte parse and becomes can0.
														byte.TryParse(port, out byteport); 
														if (byteport >= 128) {
															byteport -= 128;
															port = "int"+byteport;
														} else port = "can"+byteport;
													}
												}
												
												CANMessage message = null;
												
												
												string segmstring = msgIterator.Current.GetAttribute("segment",string.Empty);
												string strstring = msgIterator.Current.GetAttribute("string",string.Empty);
												// The segment attribute decides the kind of message.
												// Any non-empty value makes a multi-part message;
												// otherwise a non-empty string attribute makes a
												// string message, and anything else makes a single
												// message. GetAttribute returns an empty string for
												// a missing attribute, so these checks also cover
												// absence.
												if (segmstring != string.Empty) {
													// Parts are matched by id and port alone, and the
													// first part creates the entry, so its name and mask
													// are kept and those of later parts are ignored.
													foreach (CANMessage m in canmsgs) { // find another part of the same message, if any
														if (m.CANMessageId == canid && m.PortNumber == port) {
															message = m;
															break;
														}
													}
													
													if (message == null) {
														message = new CANMessageMulti(); // none was found, lets make a new one
														message.CANMessageId = canid;
														message.Mask = mask;
														message.PortNumber = port;
														message.MessageName = name;
														
														canmsgs.Add(message);
													}
													
													// A non-numeric segment value still creates a
													// segment, numbered 0.
													int segment = 0;
													int.TryParse(segmstring, out segment);
													
													// Every message element adds one new segment to the
													// message, even when another part used the same
													// segment number.
													CANMessageSegment segclass = new CANMessageSegment(message,segment);
													(message as CANMessageMulti).MessageSegments.Add(segclass);
													
													XPathNavigator nav = msgIterator.Current.CreateNavigator();
													// MoveToFirstChild moves onto the message's first
													// child node, so the variables read below are the
													// variable children of that first child. A message
													// whose variable elements sit directly inside it
													// contributes none.
													nav.MoveToFirstChild();
													XPathNodeIterator nodeIterator = nav.SelectChildren("variable",string.Empty);
													if (nodeIterator != null) while(nodeIterator.MoveNext()) {
														CANVariable variable = FindVariableForName(nodeIterator.Current.GetAttribute("name",string.Empty));
														
														// Names are resolved against canvars as read so far,
														// and unknown names are skipped; bitoffset defaults
														// to 0 when missing or non-numeric.
														if (variable != null) {
															CANMessageVariable messageVar = new CANMessageVariable(message,variable);
															
															int bitoffset = 0;
															int.TryParse(nodeIterator.Current.GetAttribute("bitoffset",string.Empty), out bitoffset);
															messageVar.VariableStartBit = bitoffset;
															segclass.MessageVariables.Add(messageVar);
														}
													}
												} else if (strstring != string.Empty) {
													// String messages are never merged: each element
													// with a string attribute adds its own entry, even
													// when an earlier one has the same id and port.
													message = new CANMessageString();
													message.CANMessageId = canid;
													message.Mask = mask;
													message.PortNumber = port;
													message.MessageName = name;
													
													(message as CANMessageString).MessageVariables.Clear();
													
													XPathNavigator nav = msgIterator.Current.CreateNavigator();
													nav.MoveToFirstChild();
													XPathNodeIterator nodeIterator = nav.SelectChildren("variable",string.Empty);
													if (nodeIterator != null) while(nodeIterator.MoveNext()) {
														CANVariable variable = FindVariableForName(nodeIterator.Current.GetAttribute("name",string.Empty));
														
														if (variable != null) {
															CANMessageVariable messageVar = new CANMessageVariable(message,variable);
															
															int bitoffset = 0;
															int.TryParse(nodeIterator.Current.GetAttribute("bitoffset",string.Empty), out bitoffset);
															messageVar.VariableStartBit = bitoffset;
															(message as CANMessageSingle).MessageVariables.Add(messageVar);
														}
													}
													
													if (message != null) canmsgs.Add(message);
												} else {
													// Plain messages are also added once per element,
													// with no check for an earlier message that has the
													// same id and port.
													message = new CANMessageSingle();
													message.CANMessageId = canid;
													message.Mask = mask;
													message.PortNumber = port;
													message.MessageName = name;
													
													XPathNavigator nav = msgIterator.Current.CreateNavigator();
													nav.MoveToFirstChild();
													XPathNodeIterator nodeIterator = nav.SelectChildren("variable",string.Empty);
													if (nodeIterator != null) while(nodeIterator.MoveNext()) {
														CANVariable variable = FindVariableForName(nodeIterator.Current.GetAttribute("name",string.Empty));
														
														if (variable != null) {
															CANMessageVariable messageVar = new CANMessageVariable(message,variable);
															
															int bitoffset = 0;
															int.TryParse(nodeIterator.Current.GetAttribute("bitoffset",string.Empty), out bitoffset);
															messageVar.VariableStartBit = bitoffset;
															(message as CANMessageSingle).MessageVariables.Add(messageVar);
														}
													}
													
													if (message != null) canmsgs.Add(message);
												}
												
												// Log and stream rates as the CAN importer reads them: a
												// missing or bad rate gives 0.
												ushort msglograte = 0;
												ushort.TryParse(msgIterator.Current.GetAttribute("lograte",string.Empty), out msglograte);
												// The rates are applied after the branch, so for a
												// multi-part message each part overwrites them and
												// the last part read decides them.
												message.LogRate = msglograte;
												ushort msgstreamrate = 0;
												ushort.TryParse(msgIterator.Current.GetAttribute("streamrate",string.Empty), out msgstreamrate);
												message.StreamRate = msgstreamrate;
											}
										}
										#endregion
										break;
									case "EIP":
										#region Assemblies
										
										XmlReader asmReader = reader.ReadSubtree();
										XPathDocument asmDoc = new XPathDocument(asmReader);
										XPathNavigator asmNav = asmDoc.CreateNavigator();
										// As with messages, assembly elements are found at any
										// depth inside the EIP section.
										XPathNodeIterator asmIterator = asmNav.Select(asmNav.Compile("//*/assembly"));
										
										if (asmIterator != null) {
											while(asmIterator.MoveNext()) {
												// assid is parsed unconditionally, so a missing or
												// malformed value gives 0, not 0xFFF; the optional
												// ids below are parsed only when present.
												int asmid = 0xFFF; // default is 0xFFF
												
												string codeid = asmIterator.Current.GetAttribute("assid",string.Empty);
												
												if (codeid.StartsWith("0x")) codeid = codeid.Remove(0,2);
												
												int.TryParse(codeid,NumberStyles.HexNumber,new NumberFormatInfo(),out asmid);
												

												// configid and outputid keep their defaults of 50
												// and 51 only when absent; a present but malformed
												// value gives 0. The ids are hex, so configid 64
												// means 100.
												int confid = 50;
												string codeidConfig = asmIterator.Current.GetAttribute("configid",string.Empty);
												if (!string.IsNullOrEmpty(codeidConfig)) {
													if (codeidConfig.StartsWith("0x")) codeidConfig = codeidConfig.Remove(0,2);
													int.TryParse(codeidConfig,NumberStyles.HexNumber,new NumberFormatInfo(),out confid);
												}
												
												// Sizes are decimal, unlike the ids, so configsize
												// 64 stays 64.
												int configSize = 0;
												string sizeConfig = asmIterator.Current.GetAttribute("configsize",string.Empty);
												if (!string.IsNullOrEmpty(sizeConfig)) {
													int.TryParse(sizeConfig, out configSize);
												}

												int outid = 51;
												string codeidOut = asmIterator.Current.GetAttribute("outputid",string.Empty);
												if (!string.IsNullOrEmpty(codeidOut)) {
													if (codeidOut.StartsWith("0x")) codeidOut = codeidOut.Remove(0,2);
													int.TryParse(codeidOut,NumberStyles.HexNumber,new NumberFormatInfo(),out outid);
												}
												
												// The output size defaults to 4 when absent, and a
												// present but bad value gives 0.
												int outSize = 4;
												string sizeOut = asmIterator.Current.GetAttribute("outputsize",string.Empty);
												if (!string.IsNullOrEmpty(sizeOut)) {
													int.TryParse(sizeOut, out outSize);
												}
												
												string name = asmIterator.Current.GetAttribute("name",string.Empty);
												string pref = "";
												if (!string.IsNullOrEmpty(asmIterator.Current.GetAttribute("prefix",string.Empty))) {
													pref = asmIterator.Current.GetAttribute("prefix",string.Empty);
												}
												
												int size = 0;
												int.TryParse(asmIterator.Current.GetAttribute("size",string.Empty), out size);
												
												Console.WriteLine(asmid);
												
												Assembly assembly = new ImplicitAssembly();
												// Unless overflow checking is enabled, the casts
												// keep only the low 16 bits, so assid 12345, read as
												// hex 74565, becomes 9029, and negative sizes wrap
												// the same way.
												assembly.AssemblyId = (ushort) asmid;
												assembly.AssemblyConfigId = (ushort) confid;
												assembly.AssemblyConfigSize = (ushort) configSize;
												assembly.AssemblyOutputId = (ushort) outid;
												assembly.AssemblyOutputSize = (ushort) outSize;
												assembly.AssemblySize = (ushort) size;
												// Without a name the assembly is labelled from its
												// id; for example, assid 64 gives Assembly id 100.
												if (name == string.Empty) assembly.AssemblyName = "Assembly id "+assembly.AssemblyId; else assembly.AssemblyName = name;
												assembly.AssemblyPrefix = pref;
												
												XPathNavigator nav = asmIterator.Current.CreateNavigator();
												// As with messages, variables are taken from the
												// children of the assembly's first child node.
												nav.MoveToFirstChild();
												XPathNodeIterator itr = nav.SelectChildren("variable",string.Empty);
												if (itr != null) while(itr.MoveNext()) {
													EIPVariable var = null;
													
													bool searchByGuid = false;
													
													// A parsable guid decides the lookup by itself: if
													// no EIP variable carries that GUID the entry is
													// skipped and the name is not tried. Only a missing
													// or malformed guid falls back to the name.
													if (!string.IsNullOrEmpty(itr.Current.GetAttribute("guid",string.Empty))) {
														// first try to find a mapping based on GUID
														string guid_string = itr.Current.GetAttribute("guid",string.Empty);
														if (!string.IsNullOrEmpty(guid_string)) {
															try {
																Guid guid = new Guid(guid_string);
																var = FindEIPVariableByGUID(guid);
																searchByGuid = true;
															} catch (FormatException fex) {
																// do not add if format is not correct
															} catch (OverflowException ofex) {
																// do not add if format is not correct
															}
														}
													}
													
													if (!searchByGuid) {
														var = FindEIPVariableForName(itr.Current.GetAttribute("name",string.Empty));
													}
													
													if (var != null) {
														int bitoffset = 0;
														int.TryParse(itr.Current.GetAttribute("bitoffset",string.Empty), out bitoffset);
														// StartBit is stored on the EIPVariable object
														// itself, so when several assembly entries refer to
														// the same variable, the last one read sets the
														// offset for all of them.
														var.StartBit = bitoffset;
														
														string dropDownID = itr.Current.GetAttribute("instanceID",string.Empty);
														// An absent instanceID leaves the GetSingle settings
														// untouched. A non-number disables them with id 0, a
														// value of 0 or below disables them and keeps that
														// value as the id, and a positive value enables them
														// with that id.
														if (!string.IsNullOrEmpty(dropDownID)) {
															int ddid = 0;
															int.TryParse(dropDownID, out ddid);
															
															var.GetSingleEnabled = ( ddid > 0 );
															var.GetSingleId = ddid;		
														}
														
														(assembly as ImplicitAssembly).Add(var);
													}
												}
												
												// Every assembly element is added, even when none of
												// its variables was found.
												canassemblies.Add(assembly);
											}
										}
										#endregion
										break;
									case "lookuptables":
										XmlReader lookuptablesReader = reader.ReadSubtree();
										XPathDocument lookuptablesDoc = new XPathDocument(lookuptablesReader);
										XPathNavigator lookuptablesNav = lookuptablesDoc.CreateNavigator();
										XPathNodeIterator lookuptablesIterator = lookuptablesNav.Select(lookuptablesNav.Compile("//*/lookuptable"));
										// Each lookuptable at any depth under the section is added
										// to this collection under its name before its values are
										// read.
										LookupTables rval = new LookupTables();
										if (lookuptablesIterator != null) {
											while(lookuptablesIterator.MoveNext()) {
												string name = lookuptablesIterator.Current.GetAttribute("name",string.Empty);
												LookupTable lutValues = new LookupTable();
												
												rval.Add(name,lutValues);
												
												XPathNodeIterator lutValuesIterator = lookuptablesIterator.Current.SelectChildren("lookupvalue",string.Empty);
												while (lutValuesIterator.MoveNext()) {
													uint code = 0;
													string hexString = lutValuesIterator.Current.GetAttribute("code",string.Empty);
													// Codes are bare hex without a 0x prefix, so 1F
													// gives 31, while 0x1F fails to parse and is treated
													// as unreadable.
													uint.TryParse(hexString,NumberStyles.HexNumber,new NumberFormatInfo(),out code);
													
													// A parse failure and a real zero both give 0, so
													// zero is accepted only when written as 0 or 00.
													// Other spellings such as 000 are skipped with a
													// console message, as is every unreadable code.
													if (code == 0 && !"0".Equals(hexString) && !"00".Equals(hexString) ) {
														Console.WriteLine("Could not convert code");
														continue;
													}
													
													// Severity defaults to 1 when absent; a present but
													// non-numeric value gives 0.
													int severity = 1;
													string severityString = lutValuesIterator.Current.GetAttribute("severity",string.Empty);
													if (!string.IsNullOrEmpty(severityString)) {
														int.TryParse(severityString, out severity);
													}
													
													LookupValue values = new LookupValue();
													values.LookupSeverity = severity;
													
													// The LookupValue is added first and then filled
													// with one text per value element, keyed by that
													// element's lang attribute.
													lutValues.Add(code,values);
													
													XPathNodeIterator valueIterator = lutValuesIterator.Current.SelectChildren("value",string.Empty);
													while (valueIterator.MoveNext()) {
														string lang = valueIterator.Current.GetAttribute("lang",string.Empty);
														string val = valueIterator.Current.Value;
														
														values.Add(lang,val);
													}
												}
												
											}
										}
										
										// Lookups is replaced each time a lookuptables section is
										// read, so only the last such section in the file counts.
										configToRead.Lookups = rval;
										break;
									default:
										break;
								}
							}
						}
					}
				}
			} catch (XmlException xmlex) {
				throw xmlex;
			}
			
			// The lists are attached only after the entire file has been read, so the project gets
			// the messages, assemblies and config tags from every section.
			configToRead.ProjectEIPMessages = canassemblies;
			configToRead.ProjectCANMessages = canmsgs;
			configToRead.ProjectConfigTags = conftags;
			
			return configToRead;
		}
	}
}
