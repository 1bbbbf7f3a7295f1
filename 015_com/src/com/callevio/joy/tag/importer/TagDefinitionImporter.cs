/*
 * Reads a decrypted XML mapping document and turns it into a TagDefinition holding tag conversion
 * variables, bus messages, lookup tables, bus configuration, machine type and model, and a
 * definition version. ImportFromFile decrypts the file into memory and passes an XmlReader to
 * Import. Import walks every element and, for each section name it knows, loads that section's
 * subtree into an XPathDocument and reads it with XPath. Bus variables are collected into an
 * instance list that the later message and tag sections search by name, so a variables section
 * must come before the sections that refer to its entries. At the end the collected tag variables
 * and messages are attached to the result together with the locals gathered on the way.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using DorbeDex.can;
using com.callevio.joy.project;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using com.callevio.joy.datalogger.DataloggerConfig;

namespace com.callevio.joy.tag.importer
{
    /// <summary>
    /// Holds the three collections that one import builds up. The lists are filled by Import and
    /// are never cleared, so running Import twice on the same instance adds the second document's
    /// entries to those of the first and hands the combined lists out again.
    /// </summary>
    public class TagDefinitionImporter
    {
        /// <summary>
        /// Bus variables in document order, filled by the "variables" section. Message variable
        /// entries and tag dependencies resolve names against this list, so only variables read
        /// earlier in the document can be found. The list is not given to the TagDefinition
        /// directly; its entries reach the result only through the messages and tag dependencies
        /// that refer to them.
        /// </summary>
        private List<CANVariable> canvars = new List<CANVariable>();
        /// <summary>
        /// Tag conversion variables from the "tagvariables" section, in document order; Import
        /// assigns this list to TagDefinition.ConversionVariables at the end.
        /// </summary>
        private List<TagConversionVariable> convvars = new List<TagConversionVariable>();
        /// <summary>
        /// Messages from the "CAN" section. Segment and parameter message elements search this list
        /// by message id and port, so several elements with the same id and port add to one message
        /// instead of creating new ones.
        /// </summary>
        private List<CANMessage> canmsgs = new List<CANMessage>();

        #region     private member functions
        /// <summary>
        /// Linear search over canvars by exact, case-sensitive name. It returns the first match, so
        /// with duplicate names the earlier variable wins; it returns null when nothing matches,
        /// which makes the message readers skip that variable element.
        /// </summary>
        private CANVariable FindVariableForName(string name)
        {
            CANVariable ccvar = null;
            foreach (CANVariable var in this.canvars)
            {
                if (name == var.VariableName)
                {
                    ccvar = var;
                    break;
                }
            }
            return ccvar;
        }

        /// <summary>
        /// Same linear search as FindVariableForName but over the tag conversion variables,
        /// matching TagVariableName exactly and returning the first match or null.
        /// </summary>
        private TagConversionVariable FindEIPVariableForName(string name)
        {
            TagConversionVariable tcvar = null;
            foreach (TagConversionVariable var in this.convvars)
            {
                if (name == var.TagVariableName)
                {
                    tcvar = var;
                    break;
                }
            }
            return tcvar;
        }

        /// <summary>
        /// Chooses the bus variable class from the node's "type" attribute. Only STRING, OTHER and
        /// the fragmented type read an extra attribute here; all other settings are applied by
        /// Import afterwards. A missing or unlisted type, such as the PARAMUINT32 in the sample
        /// variables list, produces a CANUInt16.
        /// </summary>
        private CANVariable GetVariableFromNode(XPathNodeIterator nodeIterator)
        {
            CANVariable var = null;
            int vstringlength, vbitsize;
            // The match is case-sensitive, so type="boolean" does not reach the BOOLEAN case and
            // ends in the default branch.
            switch (nodeIterator.Current.GetAttribute("type", string.Empty))
            {
                case "BOOLEAN":
                    var = new CANBoolean();
                    break;
                case "UINT8":
                    var = new CANUInt8();
                    break;
                case "INT8":
                    var = new CANInt8();
                    break;
                case "UINT16":
                    var = new CANUInt16();
                    break;
                case "INT16":
                    var = new CANInt16();
                    break;
                case "INT32":
                    var = new CANInt32();
                    break;
                case "UINT32":
                    var = new CANUInt32();
                    break;
                case "FLOAT32":
                    var = new CANFloat32();
                    break;
                case "LOOKUPUINT16":
                    var = new CANLookUpUInt16();
                    break;
                case "STRING":
                    vstringlength = 1;
                    // The "length" attribute sets the string size, for example length="8" gives
                    // CANString(8).
                    int.TryParse(nodeIterator.Current.GetAttribute("length", string.Empty), out vstringlength);
                    var = new CANString(vstringlength);
                    break;
                case "PARAMDATE":
                    var = new CANParamDate();
                    break;
                case "PARAMTIME":
                    var = new CANParamTime();
                    break;
                case "OTHER":
                    vbitsize = 1;
                    // The "bitsize" attribute sets the width of an OTHER variable, for example
                    // bitsize="12" gives CANOther(12).
                    int.TryParse(nodeIterator.Current.GetAttribute("bitsize", string.Empty), out vbitsize);
                    var = new CANOther(vbitsize);
                    break;
                // Two spellings are accepted for the same type; both read "bitsize" and build the
                // same fragmented variable.
                case "FRAGMENTEDUINT32":
                case "FRAGUINT32":
                    vbitsize = 1;
                    int.TryParse(nodeIterator.Current.GetAttribute("bitsize", string.Empty), out vbitsize);
                    var = new CANFragmentedUInt(vbitsize);
                    break;
                // Both MAC address spellings map to the same class.
                case "MACADDRESS":
                case "MACADDR":
                    var = new CANMACAddress();
                    break;
                // Any type not listed above, including an empty one when the attribute is missing,
                // becomes an unsigned 16-bit variable.
                default:
                    var = new CANUInt16();
                    break;
            }
            return var;
        }

        /// <summary>
        /// Chooses the tag conversion class from the node's "type" attribute, with a set of types
        /// that differs from the bus variables: it adds the PARAM numeric types, EVENT and WIFILOG
        /// and has no OTHER or fragmented type. Unlisted or missing types give an unsigned 8-bit
        /// tag, not the 16-bit default used for bus variables.
        /// </summary>
        private TagConversionVariable GetEIPVariableFromNode(XPathNodeIterator nodeIterator)
        {
            TagConversionVariable var = null;
            switch (nodeIterator.Current.GetAttribute("type", string.Empty))
            {
                case "BOOLEAN":
                    var = new TagConverstionBoolean();
                    break;
                case "UINT8":
                    var = new TagConverstionUint8();
                    break;
                case "INT8":
                    var = new TagConverstionInt8();
                    break;
                case "UINT16":
                    var = new TagConverstionUint16();
                    break;
                case "INT16":
                    var = new TagConverstionInt16();
                    break;
                case "INT32":
                    var = new TagConverstionInt32();
                    break;
                case "UINT32":
                    var = new TagConverstionUint32();
                    break;
                case "FLOAT32":
                    var = new TagConverstionFloat32();
                    break;
                case "LOOKUPUINT16":
                    var = new TagConversionLookup();
                    break;
                case "STRING":
                    int vstringlength = 1;
                    int.TryParse(nodeIterator.Current.GetAttribute("length", string.Empty), out vstringlength);
                    var = new TagConverstionString();
                    break;
                case "PARAMDATE":
                    var = new TagConversionParamDate();
                    break;
                case "PARAMTIME":
                    var = new TagConversionParamTime();
                    break;
                case "PARAMUINT32":
                    var = new TagConversionParamUint32();
                    break;
                case "PARAMINT32":
                    var = new TagConversionParamInt32();
                    break;
                case "PARAMFLOAT32":
                    var = new TagConversionParamFloat32();
                    break;
                case "EVENT":
                    var = new TagConversionEvent();
                    break;
                case "MACADDRESS":
                case "MACADDR":
                    var = new TagConversionMACAddr();
                    break;
                case "WIFILOG":
                    var = new TagConversionWiFiLog();
                    break;
                default:
                    var = new TagConverstionUint8();
                    break;
            }
            return var;
        }
        #endregion

        #region     public member functions
        /// <summary>
        /// Entry point for a definition file on disk. The file is decrypted into a memory stream
        /// and parsed from there; a missing file raises FileNotFoundException before any decryption
        /// is tried.
        /// </summary>
        public TagDefinition ImportFromFile(string filename)
        {
            if (File.Exists(filename) == false)
                throw new FileNotFoundException("Definition file not found.");

            // Both the reader and the decrypted stream are disposed when the using blocks end,
            // including when Import returns or throws.
            using (MemoryStream stream = SimpleCrypt.DecryptFile(filename))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    // Import reads everything it needs into its own objects and XPath documents
                    // before returning, so disposing the reader afterwards does not affect the
                    // returned definition.
                    return Import(reader);
                }
            }
        }

        /// <summary>
        /// Reads a "mapping" document (or a subtree holding one, as in a project file version).
        /// </summary>
        internal TagDefinition Import(XmlReader reader)
        {
            // Machine model and type stay empty unless a "cancfg" section sets them, and the
            // version stays "1.0.0" unless a "mapping" element carries a non-empty version
            // attribute.
            TagDefinition tagdef = new TagDefinition();
            string machinemodel = string.Empty;
            string machinetype = string.Empty;
            string dafinitionversion = "1.0.0";
            {
                {
                        // Visits every node of the input; only element nodes with one of the
                        // handled names do anything. Each handled section is consumed through
                        // ReadSubtree, so its nested elements are read there rather than by this
                        // loop, while elements with other names are passed over and their children
                        // are still visited.
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // Names are matched exactly and at any depth, so a "mapping" tree
                                // embedded in a larger document is still found. If a section name
                                // appears twice, each occurrence is processed; variables, tags and
                                // messages accumulate, while lookups and configuration are
                                // replaced by the later one.
                                switch (reader.Name)
                                {
                                    case "mapping":
                                        {
                                            // An empty or missing version attribute keeps the
                                            // previous value, so a mapping without a version
                                            // reports "1.0.0".
                                            string versionnum = reader.GetAttribute("version", string.Empty);
                                            if (!string.IsNullOrEmpty(versionnum))
                                                dafinitionversion = versionnum;
                                            break;
                                        }

                                    #region     variables node
                                    case "variables":
                                        {
                                            // The subtree document's root is the document node;
                                            // MoveToFirstChild steps onto the "variables" element
                                            // itself so that SelectChildren returns only its
                                            // direct "variable" children.
                                            XPathDocument docNav = new XPathDocument(reader.ReadSubtree());
                                            XPathNavigator nav = docNav.CreateNavigator();
                                            nav.MoveToFirstChild();
                                            XPathNodeIterator nodeIterator = nav.SelectChildren("variable", string.Empty);
                                            if (nodeIterator != null)
                                            {
                                                while (nodeIterator.MoveNext())
                                                {
                                                    #region     build canvars

                                                    #region     source

                                                    /*

    <variables>
      <variable name="digital_input" type="BOOLEAN" scaling="1" offset="0" unit="-" internalonly="false" />
      <variable name="SomeUInt8" type="UINT8" scaling="1" offset="0" unit="-" internalonly="true" />
      <variable name="SomeSInt8" type="INT8" scaling="1" offset="0" unit="-" internalonly="true" />
      <variable name="SomeUInt16" type="UINT16" scaling="0.2" offset="0" unit="kph" internalonly="false" />
      <variable name="unknownparam1" type="INT16" scaling="1" offset="0" unit="-" internalonly="true" />
      <variable name="SomeSInt32" type="INT32" scaling="1" offset="0" unit="-" internalonly="true" />
      <variable name="SomeUInt32" type="UINT32" scaling="1" offset="0" unit="-" internalonly="true" />
      <variable name="SomeFloat32" type="FLOAT32" scaling="1" offset="0" unit="-" internalonly="true" />
      <variable name="rpm" type="LOOKUPUINT16" scaling="7" offset="0" lookuptable="RPM" unit="rpm" internalonly="false" />
      <variable name="fuel" type="UINT8" scaling="0.25" offset="0" unit="gal" internalonly="false" />
      <variable name="engine_start_time" type="PARAMTIME" scaling="1" offset="0" unit="-" internalonly="false" />
      <variable name="engine_start_date" type="PARAMDATE" scaling="1" offset="0" unit="-" internalonly="false" />
      <variable name="memoryslot" type="PARAMUINT32" scaling="1" offset="0" unit="-" internalonly="false" />
      <variable name="segment" type="UINT32" scaling="1" offset="0" unit="-" internalonly="true" />
      <variable name="speed" type="UINT16" uniqueid="B2A7D962-D9D6-498c-9CF7-B79B500F631C" scaling="1" offset="0" unit="kph" internalonly="false" />
    </variables>

                                                                                                */

                                                    #endregion

                                                    CANVariable var = null;
                                                    if (null == var)
                                                    {
                                                        #region     create a new variable

                                                        // The type attribute decides the class first; a
                                                        // known uniqueid below can still replace this object
                                                        // with a predefined one.
                                                        var = this.GetVariableFromNode(nodeIterator);
                                                        /*
                                                         * PATCH to overcome backward compatibility issue with versioning.
                                                         */
                                                        string uniqueid = nodeIterator.Current.GetAttribute("uniqueid", string.Empty);
                                                        // With a uniqueid, a variable registered under that
                                                        // id in MESSAGE_EVENT_VARS is cloned in place of the
                                                        // type-based object, so the type attribute then has
                                                        // no effect. The string is turned into the
                                                        // variable's Guid in either case; a malformed value
                                                        // makes the Guid constructor throw a
                                                        // FormatException, which is not caught in Import.
                                                        if (false == string.IsNullOrEmpty(uniqueid))
                                                        {
                                                            if (CANVariableConstants.MESSAGE_EVENT_VARS.ContainsKey(uniqueid))
                                                            {
                                                                var = (CANVariable)CANVariableConstants.MESSAGE_EVENT_VARS[uniqueid].Clone();
                                                            }
                                                            var.UniqueId = new Guid(uniqueid);
                                                        }
                                                        else
                                                        {
                                                            // Without a uniqueid each import generates a new
                                                            // random Guid, so the same file imported twice gives
                                                            // such variables different ids.
                                                            var.UniqueId = Guid.NewGuid();
                                                        }

                                                        // The name is set before the check below; if it
                                                        // equals the name of the CANSegment.Segment
                                                        // instance, that shared instance takes the place of
                                                        // the new object and receives the unit, scaling,
                                                        // offset and flags read next. The uniqueid assigned
                                                        // above stays on the object that is dropped.
                                                        var.VariableName = nodeIterator.Current.GetAttribute("name", string.Empty);
                                                        if (var.VariableName == CANSegment.Segment.VariableName)
                                                            var = CANSegment.Segment;

                                                        // A missing unit attribute gives an empty display
                                                        // unit.
                                                        var.DisplayUnit = nodeIterator.Current.GetAttribute("unit", string.Empty);
                                                        float vscalefactor = 1.0f;
                                                        // On a missing or non-numeric "scaling", the factor
                                                        // stays 1. Parsing uses the invariant culture, so
                                                        // "0.25" reads the same on every machine.
                                                        if (!float.TryParse(nodeIterator.Current.GetAttribute("scaling", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out vscalefactor))
                                                            vscalefactor = 1.0f;
                                                        var.ConversionFactor = vscalefactor;

                                                        int vconversionoffset = 0;
                                                        // Offsets are whole numbers parsed with the current
                                                        // culture: offset="-40" gives -40, while a decimal
                                                        // such as "0.5" or a missing attribute fails to
                                                        // parse and leaves 0.
                                                        int.TryParse(nodeIterator.Current.GetAttribute("offset", string.Empty), out vconversionoffset);
                                                        var.ConversionOffset = vconversionoffset;

                                                        bool isInternalOnly = false;
                                                        // bool.TryParse accepts "true" or "false" in any
                                                        // case; any other text leaves the flag false, the
                                                        // same as a missing attribute.
                                                        string value = nodeIterator.Current.GetAttribute("internalonly", string.Empty);
                                                        if (!string.IsNullOrEmpty(value))
                                                        {
                                                            bool.TryParse(value, out isInternalOnly);
                                                        }
                                                        var.InternalUseOnly = isInternalOnly;

                                                        // Little endian is the default. Only "be", in any
                                                        // case, selects big endian, so endian="BE" gives BIG
                                                        // but endian="big" stays LITTLE.
                                                        CANVariable.VariableDataEndianness endian = CANVariable.VariableDataEndianness.LITTLE;
                                                        string endianString = nodeIterator.Current.GetAttribute("endian", string.Empty);
                                                        if (!string.IsNullOrEmpty(endianString))
                                                        {
                                                            if (endianString.ToLower() == "be")
                                                                endian = CANVariable.VariableDataEndianness.BIG;
                                                        }
                                                        var.VariableEndianness = endian;

                                                        // The lookup table name is copied only for lookup
                                                        // variables, checked through VariableType; the cast
                                                        // relies on that type being reported only by
                                                        // CANLookUpUInt16 objects.
                                                        if (var.VariableType == CANVariableType.LOOKUPUINT16)
                                                        {
                                                            (var as CANLookUpUInt16).LookupTable = nodeIterator.Current.GetAttribute("lookuptable", string.Empty);
                                                        }

                                                        // Variables are appended in document order, which is
                                                        // the order FindVariableForName searches them in.
                                                        this.canvars.Add(var);

                                                        #endregion
                                                    }
                                                    #endregion
                                                }
                                            }
                                        }
                                        break;
                                    #endregion

                                    #region     EIP nodesss
                                    case "tagvariables":
                                        {
                                            // Same navigation as the variables section: step onto
                                            // the "tagvariables" element and walk its direct
                                            // "tagvariable" children.
                                            XPathDocument docNav = new XPathDocument(reader.ReadSubtree());
                                            XPathNavigator nav = docNav.CreateNavigator();
                                            nav.MoveToFirstChild();
                                            XPathNodeIterator nodeIterator = nav.SelectChildren("tagvariable", string.Empty);
                                            if (nodeIterator != null)
                                            {
                                                while (nodeIterator.MoveNext())
                                                {
                                                    // Name, unit and prefix are copied for every tag
                                                    // type; a missing attribute gives an empty string.
                                                    TagConversionVariable var = this.GetEIPVariableFromNode(nodeIterator);

                                                    var.TagVariableName = nodeIterator.Current.GetAttribute("name", string.Empty);
                                                    var.DisplayUnit = nodeIterator.Current.GetAttribute("unit", string.Empty);
                                                    var.TagPrefix = nodeIterator.Current.GetAttribute("prefix", string.Empty);

                                                    // Scaling, offset and the "scale" flag are read only
                                                    // for scalable tag classes; on other classes these
                                                    // attributes are ignored.
                                                    if (var is ScalableTagConversionVariable)
                                                    {
                                                        ScalableTagConversionVariable cvar = var as ScalableTagConversionVariable;
                                                        float vscalefactor = 1.0f;
                                                        // As for bus variables, a missing or invalid scaling
                                                        // is reset to 1 after TryParse has written 0, and
                                                        // the invariant culture reads "0.25" everywhere.
                                                        // For example, scaling="abc" gives factor 1.0.
                                                        if(!float.TryParse(nodeIterator.Current.GetAttribute("scaling", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out vscalefactor))
                                                        {
                                                            vscalefactor = 1.0f;
                                                        }
                                                        cvar.ConversionFactor = vscalefactor;

                                                        int vconversionoffset = 0;
                                                        // Offsets follow the same whole-number parsing as
                                                        // bus variables, so "0.5" or a missing offset gives
                                                        // 0.
                                                        int.TryParse(nodeIterator.Current.GetAttribute("offset", string.Empty), out vconversionoffset);
                                                        cvar.ConversionOffset = vconversionoffset;

                                                        // The "scale" attribute sets UseConversionDetails;
                                                        // when it is missing or not a boolean the flag is
                                                        // false even if scaling and offset were given, for
                                                        // example scaling="0.2" without scale="true" stores
                                                        // 0.2 but leaves the flag off.
                                                        bool scale = false;
                                                        string value = nodeIterator.Current.GetAttribute("scale", string.Empty);
                                                        if (!string.IsNullOrEmpty(value))
                                                        {
                                                            bool.TryParse(value, out scale);
                                                        }
                                                        cvar.UseConversionDetails = scale;
                                                    }

                                                    // Lookup tags name their lookup table as the exporter
                                                    // writes it.
                                                    if (var is TagConversionLookup)
                                                    {
                                                        (var as TagConversionLookup).LookupTable = nodeIterator.Current.GetAttribute("lookuptable", string.Empty);
                                                    }

                                                    // An event message name is stored only on event
                                                    // tags; on any other tag type the attribute is read
                                                    // and dropped.
                                                    string evtMessageName = nodeIterator.Current.GetAttribute("evtmsgname", string.Empty);
                                                    if(!string.IsNullOrEmpty(evtMessageName))
                                                    {
                                                        if (var is TagConversionEvent)
                                                        {
                                                            (var as TagConversionEvent).EventMessageName = evtMessageName;
                                                        }
                                                    }

                                                    // WiFi log settings apply only when a message name
                                                    // is present and the tag is a WiFi log tag. The
                                                    // channel is a byte, so "3" gives 3, while a missing
                                                    // value, text or a number above 255 such as "300"
                                                    // gives 0.
                                                    string wifiLogMessageName = nodeIterator.Current.GetAttribute("wifilogmsgname", string.Empty);
                                                    if (!string.IsNullOrEmpty(wifiLogMessageName))
                                                    {
                                                        string wifiLogChannelNo = nodeIterator.Current.GetAttribute("wifilogchannel", string.Empty);
                                                        byte channelNo = 0;
                                                        if (!string.IsNullOrEmpty(wifiLogChannelNo))
                                                        {
                                                            byte.TryParse(wifiLogChannelNo, out channelNo);
                                                        }

                                                        if (var is TagConversionWiFiLog)
                                                        {
                                                            (var as TagConversionWiFiLog).WiFiLogMessageName = wifiLogMessageName;
                                                            (var as TagConversionWiFiLog).WiFiLogChannelNo = channelNo;
                                                        }
                                                    }

                                                    // IsOutputTag is assigned only when "is_output" is
                                                    // present; without it the tag keeps its own default
                                                    // and no output default value is read, because
                                                    // isOutput stays false here.
                                                    bool isOutput = false;
                                                    string output = nodeIterator.Current.GetAttribute("is_output", string.Empty);
                                                    if (!string.IsNullOrEmpty(output))
                                                    {
                                                        bool.TryParse(output, out isOutput);
                                                        var.IsOutputTag = isOutput;
                                                    }
                                                    if (isOutput)
                                                    {
                                                        // An output default is parsed only for output tags
                                                        // that carry a non-empty "out_default"; otherwise
                                                        // the tag keeps whatever default it already has.
                                                        string defaultValue = nodeIterator.Current.GetAttribute("out_default", string.Empty);
                                                        if (!string.IsNullOrEmpty(defaultValue))
                                                        {
                                                            // The branch is chosen by TagVariableType and the
                                                            // cast assumes that type matches the class built by
                                                            // GetEIPVariableFromNode. Types without a branch,
                                                            // such as lookup, event, MAC address and WiFi log,
                                                            // ignore out_default. Convert uses the current
                                                            // culture, so "1.5" reads differently where the
                                                            // decimal separator is a comma. Only FormatException
                                                            // is caught: an out-of-range value such as "300" for
                                                            // UINT8 raises OverflowException, which leaves
                                                            // Import.
                                                            try
                                                            {
                                                                if (var.TagVariableType == TagVariableType.BOOLEAN)
                                                                {
                                                                    (var as TagConverstionBoolean).DefaultValue = Convert.ToBoolean(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.INT8)
                                                                {
                                                                    (var as TagConverstionInt8).DefaultValue = Convert.ToSByte(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.INT16)
                                                                {
                                                                    (var as TagConverstionInt16).DefaultValue = Convert.ToInt16(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.INT32)
                                                                {
                                                                    (var as TagConverstionInt32).DefaultValue = Convert.ToInt32(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.UINT8)
                                                                {
                                                                    (var as TagConverstionUint8).DefaultValue = Convert.ToByte(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.UINT16)
                                                                {
                                                                    (var as TagConverstionUint16).DefaultValue = Convert.ToUInt16(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.UINT32)
                                                                {
                                                                    (var as TagConverstionUint32).DefaultValue = Convert.ToUInt32(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.FLOAT32)
                                                                {
                                                                    (var as TagConverstionFloat32).DefaultValue = Convert.ToSingle(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.STRING)
                                                                {
                                                                    (var as TagConverstionString).DefaultValue = defaultValue;
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.PARAMDATE)
                                                                {
                                                                    // DateTime.Parse uses the current culture, so the
                                                                    // accepted date layouts depend on the machine's
                                                                    // settings.
                                                                    DateTime dt = DateTime.Parse(defaultValue);
                                                                    (var as TagConversionParamDate).DefaultValue = dt;
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.PARAMTIME)
                                                                {
                                                                    // TimeSpan.Parse reads forms such as "08:30:00",
                                                                    // which gives 8 hours 30 minutes.
                                                                    TimeSpan ts = TimeSpan.Parse(defaultValue);
                                                                    (var as TagConversionParamTime).DefaultValue = ts;
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.PARAMUINT32)
                                                                {
                                                                    (var as TagConversionParamUint32).DefaultValue = Convert.ToUInt32(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.PARAMINT32)
                                                                {
                                                                    (var as TagConversionParamInt32).DefaultValue = Convert.ToInt32(defaultValue);
                                                                }
                                                                else if (var.TagVariableType == TagVariableType.PARAMFLOAT32)
                                                                {
                                                                    (var as TagConversionParamFloat32).DefaultValue = Convert.ToSingle(defaultValue);
                                                                }
                                                            }
                                                            catch (FormatException)
                                                            {
                                                                // An unreadable default is reported on the console
                                                                // with the tag name and the import continues; the
                                                                // tag keeps the default it had before.
                                                                Console.WriteLine("Could not convert default value: " + var.TagVariableName);
                                                            }
                                                        }
                                                    }

                                                    #region     script
                                                    // The conversion script is the text of a "script"
                                                    // child; Value concatenates all text inside the
                                                    // element. With several script children each one
                                                    // overwrites the previous, so the last one wins.
                                                    XPathNodeIterator iscript = nodeIterator.Current.SelectChildren("script", string.Empty);
                                                    while (iscript.MoveNext())
                                                    {
                                                        XmlReader xscript = iscript.Current.ReadSubtree();
                                                        if (iscript.Current.NodeType == XPathNodeType.Element)
                                                        {
                                                            var.ConversionScript = iscript.Current.Value;
                                                        }

                                                    }
                                                    #endregion

                                                    #region     variable dependencies
                                                    // Dependencies are names in the text of "dependency"
                                                    // elements inside any "dependencies" children. Each
                                                    // name is matched against the bus variables read so
                                                    // far; the first match is added, and a name with no
                                                    // match, for example one whose variable is defined
                                                    // later in the document, is skipped without notice.
                                                    XPathNodeIterator itagFactorDependencies = nodeIterator.Current.SelectChildren("dependencies", string.Empty);
                                                    while (itagFactorDependencies.MoveNext())
                                                    {
                                                        XPathNodeIterator itagFactorDependency = itagFactorDependencies.Current.SelectChildren("dependency", string.Empty);

                                                        while (itagFactorDependency.MoveNext())
                                                        {
                                                            string vName = itagFactorDependency.Current.Value;

                                                            foreach (CANVariable vi in this.canvars)
                                                            {
                                                                if (vi.VariableName == vName)
                                                                {
                                                                    var.AddDependentVariable(vi);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    #endregion
                                                  
                                                    // The tag is added whether or not its default,
                                                    // script or dependencies could be read.
                                                    this.convvars.Add(var);
                                                }
                                            }
                                        }
                                        break;

                                    #endregion

                                    #region     common can nodes
                                    case "CAN":
                                        {
                                            XmlReader msgReader = reader.ReadSubtree();
                                            XPathDocument docNav = new XPathDocument(msgReader);
                                            XPathNavigator nav = docNav.CreateNavigator();
                                            XPathNodeIterator nodeIterator = nav.Select(nav.Compile("//*/message"));
                                            if (nodeIterator != null)
                                            {
                                                while (nodeIterator.MoveNext())
                                                {
                                                    // Message ids are hex. A "0x" prefix is removed
                                                    // first because HexNumber parsing does not accept
                                                    // it: "0x18F" becomes "18F", which gives 399.
                                                    // Without a prefix the text is still read as hex, so
                                                    // msgid="100" means 256, not 100.
                                                    int msgid = 4095;
                                                    string value = nodeIterator.Current.GetAttribute("msgid", string.Empty);

                                                #region     handle case for hex values with 0x prefixes
                                                    if (value.StartsWith("0x")) // hex
                                                        value = value.Remove(0, "0x".Length);
                                                #endregion

                                                    int.TryParse(value, NumberStyles.HexNumber, new NumberFormatInfo(), out msgid);

                                                    // Log and stream rates are decimal ushorts; a
                                                    // missing value, text, or a number above 65535 gives
                                                    // 0.
                                                    ushort logRate = 0;
                                                    string lgRate = nodeIterator.Current.GetAttribute("lograte", string.Empty);
                                                    ushort.TryParse(lgRate, out logRate);

                                                    ushort streamRate = 0;
                                                    string stRate = nodeIterator.Current.GetAttribute("streamrate", string.Empty);
                                                    ushort.TryParse(stRate, out streamRate);

                                                    // Standard frames are the default; only the exact
                                                    // text "29-bit" selects extended frames, so "29bit"
                                                    // or "29-BIT" stays standard.
                                                    CANMessage.EMessageMask msgmask = CANMessage.EMessageMask.SFF;
                                                    string mask = nodeIterator.Current.GetAttribute("mask", string.Empty);
                                                    if (false == string.IsNullOrEmpty(mask))
                                                    {
                                                        if (mask == "29-bit")
                                                            msgmask = CANMessage.EMessageMask.EFF;
                                                    }

                                                    // A missing port becomes "can0". Values shorter than
                                                    // three characters are read as a number: "1" gives
                                                    // "can1", and a short non-numeric value parses to 0
                                                    // and gives "can0". A parsed number above 127 maps
                                                    // to "int" plus the number less 128. Values of three
                                                    // or more characters, such as "can1", are kept as
                                                    // written.
                                                    string port = nodeIterator.Current.GetAttribute("portno", string.Empty);
                                                    if (string.IsNullOrEmpty(port))
                                                        port = "can0";
                                                    else
                                                    {
                                                        if (port.Length < 3)
                                                        {
                                                            byte s = 0;
                                                            byte.TryParse(port, out s);
                                                            if (127 < s)
                                                            {
                                                                s -= 128;
                                                                port = "int" + s.ToString();
                                                            }
                                                            else
                                                                port = "can" + s.ToString();
                                                        }
                                                    }

                                                    // Read the same way as for bus variables: only a
                                                    // parseable "true" in any case sets the message as
                                                    // internal only.
                                                    bool isInternalOnly = false;
                                                    value = nodeIterator.Current.GetAttribute("internalonly", string.Empty);
                                                    if (!string.IsNullOrEmpty(value))
                                                    {
                                                        bool.TryParse(value, out isInternalOnly);
                                                    }

                                                    // Name and prefix are copied as written; missing
                                                    // attributes give empty strings.
                                                    string msgname = nodeIterator.Current.GetAttribute("name", string.Empty);
                                                    string prefix = nodeIterator.Current.GetAttribute("prefix", string.Empty);


                                                    #region     handle multimessages with segments
                                                    CANMessage msg = null;

                                                    // These attributes decide which kind of message the
                                                    // element builds, checked in this order: a segment
                                                    // number, then a parameter number, then a string
                                                    // flag, and otherwise the "msgtype" value.
                                                    // GetAttribute returns an empty string for a missing
                                                    // attribute, so comparing with string.Empty detects
                                                    // absence.
                                                    string s1 = nodeIterator.Current.GetAttribute("segment", string.Empty);
                                                    string s2 = nodeIterator.Current.GetAttribute("string", string.Empty);
                                                    string s3 = nodeIterator.Current.GetAttribute("parameter", string.Empty);
                                                    string s4 = nodeIterator.Current.GetAttribute("msgtype", string.Empty);

                                                    // Segment elements are merged by message id and
                                                    // port: the first element with a given pair creates
                                                    // the multi-segment message from its own attributes,
                                                    // and later elements with the same pair only add
                                                    // segments, their name, rates, mask and flags being
                                                    // ignored. The search covers every message collected
                                                    // so far.
                                                    if (s1 != string.Empty)
                                                    {
                                                        foreach (CANMessage msg2 in this.canmsgs)
                                                        {
                                                            if (msg2.CANMessageId == msgid && msg2.PortNumber == port)
                                                            {
                                                                msg = msg2;
                                                                break;
                                                            }
                                                        }

                                                        if (null == msg)
                                                        {
                                                            msg = new CANMessageMulti();
                                                            msg.CANMessageId = msgid;
                                                            msg.PortNumber = port;
                                                            msg.InternalUseOnly = isInternalOnly;
                                                            msg.LogRate = logRate;
                                                            msg.StreamRate = streamRate;
                                                            msg.Mask = msgmask;
                                                            msg.MessageName = msgname;
                                                            msg.Prefix = prefix;
                                                            this.canmsgs.Add(msg);
                                                        }
                                                        int segStart = 0;
                                                        // The segment attribute is decimal, so segment="2"
                                                        // gives 2 and an unparsable value gives 0.
                                                        int.TryParse(s1, out segStart);
                                                        CANMessageSegment cms = new CANMessageSegment(msg, segStart);
                                                        (msg as CANMessageMulti).MessageSegments.Add(cms);

                                                        // The variable entries are taken from the children
                                                        // of the message's first child node, not from the
                                                        // message element itself.
                                                        XPathNavigator nodeNav = nodeIterator.Current.CreateNavigator();
                                                        nodeNav.MoveToFirstChild();
                                                        XPathNodeIterator variableNodeIterator = nodeNav.SelectChildren("variable", string.Empty);

                                                        #region     populate variables

                                                        if (variableNodeIterator != null)
                                                        {
                                                            while (variableNodeIterator.MoveNext())
                                                            {
                                                                // Each entry names a bus variable read earlier; an
                                                                // unknown name is skipped. The "bitoffset" attribute
                                                                // gives the start bit in decimal, for example
                                                                // bitoffset="16" starts at bit 16, and a missing
                                                                // value gives 0.
                                                                CANVariable var = this.FindVariableForName(variableNodeIterator.Current.GetAttribute("name", string.Empty));
                                                                if (null == var) continue;
                                                                CANMessageVariable mv = new CANMessageVariable(msg, var);
                                                                int bitoffset = 0;
                                                                int.TryParse(variableNodeIterator.Current.GetAttribute("bitoffset", string.Empty), out bitoffset);
                                                                mv.VariableStartBit = bitoffset;
                                                                cms.MessageVariables.Add(mv);
                                                            }
                                                        }

                                                        #endregion
                                                    }
                                                    else if (!string.IsNullOrEmpty(s3))
                                                    {
                                                        // Parameter elements are merged by id and port in
                                                        // the same way as segments: the first element
                                                        // creates the parameter message and later ones with
                                                        // the same pair only add parameters.
                                                        foreach (CANMessage msg2 in this.canmsgs)
                                                        {
                                                            if (msg2.CANMessageId == msgid && msg2.PortNumber == port)
                                                            {
                                                                msg = msg2;
                                                                break;
                                                            }
                                                        }

                                                        if (null == msg)
                                                        {
                                                            msg = new CANMessageParam();
                                                            msg.CANMessageId = msgid;
                                                            msg.PortNumber = port;
                                                            msg.InternalUseOnly = isInternalOnly;
                                                            msg.LogRate = logRate;
                                                            msg.StreamRate = streamRate;
                                                            msg.Mask = msgmask;
                                                            msg.MessageName = msgname;
                                                            msg.Prefix = prefix;
                                                            this.canmsgs.Add(msg);
                                                        }

                                                        int pNum = 0;
                                                        // The parameter number is decimal; an unparsable
                                                        // value gives 0.
                                                        int.TryParse(s3, out pNum);
                                                        CANParam cp = new CANParam(msg, pNum);
                                                        (msg as CANMessageParam).MessageParams.Add(cp);

                                                        // As for segments, variables are read from under the
                                                        // message's first child and attached to this
                                                        // parameter, not to the message as a whole.
                                                        XPathNavigator nodeNav = nodeIterator.Current.CreateNavigator();
                                                        nodeNav.MoveToFirstChild();
                                                        XPathNodeIterator variableNodeIterator = nodeNav.SelectChildren("variable", string.Empty);

                                                        #region     populate variables

                                                        if (variableNodeIterator != null)
                                                        {
                                                            while (variableNodeIterator.MoveNext())
                                                            {
                                                                CANVariable var = this.FindVariableForName(variableNodeIterator.Current.GetAttribute("name", string.Empty));
                                                                if (null == var) continue;
                                                                CANMessageVariable mv = new CANMessageVariable(msg, var);
                                                                int bitoffset = 0;
                                                                int.TryParse(variableNodeIterator.Current.GetAttribute("bitoffset", string.Empty), out bitoffset);
                                                                mv.VariableStartBit = bitoffset;
                                                                cp.MessageVariables.Add(mv);
                                                            }
                                                        }

                                                        #endregion
                                                    }
                                                    else if (s2 != string.Empty)
                                                    {
                                                        // String messages are never merged: every element
                                                        // creates a new message, so two string elements with
                                                        // the same id and port give two separate messages.
                                                        msg = new CANMessageString();
                                                        msg.CANMessageId = msgid;
                                                        msg.PortNumber = port;
                                                        msg.InternalUseOnly = isInternalOnly;
                                                        msg.LogRate = logRate;
                                                        msg.StreamRate = streamRate;
                                                        msg.Mask = msgmask;
                                                        msg.MessageName = msgname;
                                                        msg.Prefix = prefix;
                                                        (msg as CANMessageString).MessageVariables.Clear();

                                                        // Variables are read from the children of the
                                                        // message's first child node and added to the string
                                                        // message in document order.
                                                        XPathNavigator nodeNav = nodeIterator.Current.CreateNavigator();
                                                        nodeNav.MoveToFirstChild();
                                                        XPathNodeIterator variableNodeIterator = nodeNav.SelectChildren("variable", string.Empty);

                                                        #region     populate variables

                                                        if (variableNodeIterator != null)
                                                        {
                                                            while (variableNodeIterator.MoveNext())
                                                            {
                                                                CANVariable var = this.FindVariableForName(variableNodeIterator.Current.GetAttribute("name", string.Empty));
                                                                if (null == var) continue;
                                                                CANMessageVariable mv = new CANMessageVariable(msg, var);
                                                                int bitoffset = 0;
                                                                int.TryParse(variableNodeIterator.Current.GetAttribute("bitoffset", string.Empty), out bitoffset);
                                                                mv.VariableStartBit = bitoffset;
                                                                (msg as CANMessageString).MessageVariables.Add(mv);
                                                            }
                                                        }
                                                        #endregion

                                                        // The message is added only after its variables are
                                                        // attached.
                                                        if (null != msg)
                                                            this.canmsgs.Add(msg);
                                                    }
                                                    else
                                                    {
                                                        // The "msgtype" value is compared case-sensitively:
                                                        // "event" gives an event message, "wifilog" a WiFi
                                                        // log message, and anything else, including a
                                                        // missing attribute, a plain single message. Like
                                                        // string messages these are never merged by id and
                                                        // port.
                                                        if (!string.IsNullOrEmpty(s4) && s4 == "event")
                                                        {
                                                            msg = new CANMessageEvent();
                                                            msg.CANMessageId = msgid;
                                                        }
                                                        else if (!string.IsNullOrEmpty(s4) && s4 == "wifilog")
                                                        {
                                                            msg = new CANMessageWifiLog();
                                                        }
                                                        else
                                                        {
                                                            msg = new CANMessageSingle();
                                                        }
                                                        // The shared settings parsed above are applied the
                                                        // same way for all three kinds.
                                                        msg.CANMessageId = msgid;
                                                        msg.PortNumber = port;
                                                        msg.InternalUseOnly = isInternalOnly;
                                                        msg.LogRate = logRate;
                                                        msg.StreamRate = streamRate;
                                                        msg.Mask = msgmask;
                                                        msg.MessageName = msgname;
                                                        msg.Prefix = prefix;

                                                        XPathNavigator nodeNav = nodeIterator.Current.CreateNavigator();
                                                        nodeNav.MoveToFirstChild();
                                                        XPathNodeIterator variableNodeIterator = nodeNav.SelectChildren("variable", string.Empty);

                                                        #region     populate variables
                                                        if (variableNodeIterator != null)
                                                        {
                                                            while (variableNodeIterator.MoveNext())
                                                            {
                                                                // Variable entries are resolved the same way as for
                                                                // the other kinds: unknown names are skipped and the
                                                                // start bit comes from the decimal "bitoffset".
                                                                CANVariable var = this.FindVariableForName(variableNodeIterator.Current.GetAttribute("name", string.Empty));

                                                                if (null == var) continue;
                                                                CANMessageVariable mv = new CANMessageVariable(msg, var);
                                                                int bitoffset = 0;
                                                                int.TryParse(variableNodeIterator.Current.GetAttribute("bitoffset", string.Empty), out bitoffset);
                                                                mv.VariableStartBit = bitoffset;
                                                                (msg as CANMessageSingle).MessageVariables.Add(mv);
                                                            }
                                                        }
                                                        #endregion

                                                        // The finished message is appended after its
                                                        // variables.
                                                        if (null != msg)
                                                            this.canmsgs.Add(msg);
                                                    }
                                                    #endregion
                                                }
                                            }
                                        }
                                        break;
                                    #endregion

                                    // Each "lookuptables" section builds a fresh LookupTables
                                    // object and assigns it to the definition, so a later section
                                    // of this name replaces an earlier one instead of adding to
                                    // it.
                                    case "lookuptables":
                                        {
                                            XmlReader lutReader = reader.ReadSubtree();
                                            XPathDocument docNav = new XPathDocument(lutReader);
                                            XPathNavigator nav = docNav.CreateNavigator();
                                            XPathNodeIterator nodeIterator = nav.Select(nav.Compile("//*/lookuptable"));
                                            LookupTables lookuptables = new LookupTables();
                                            if (nodeIterator != null)
                                            {
                                                while (nodeIterator.MoveNext())
                                                {
                                                    string ltname = nodeIterator.Current.GetAttribute("name", string.Empty);
                                                    LookupTable ltable = new LookupTable();
                                                    // The table is registered under its name before its
                                                    // values are read, and the values are then added to
                                                    // that same table object.
                                                    lookuptables.Add(ltname, ltable);
                                                    XPathNodeIterator valuesNodeIterator = nodeIterator.Current.SelectChildren("lookupvalue", string.Empty);

                                                    while (valuesNodeIterator.MoveNext())
                                                    {
                                                        uint vname = 0;
                                                        string vcode = valuesNodeIterator.Current.GetAttribute("code", string.Empty);
                                                        // Lookup codes are hex without a prefix: code="1A"
                                                        // gives 26 and code="10" gives 16; a missing or
                                                        // unparsable code gives 0.
                                                        uint.TryParse(vcode, NumberStyles.HexNumber, new NumberFormatInfo(), out vname);

                                                        // Severity defaults to 1 when the attribute is
                                                        // missing; a present value is read as a decimal
                                                        // number.
                                                        int severity = 1;
                                                        string sclass = valuesNodeIterator.Current.GetAttribute("severity", string.Empty);
                                                        if (!string.IsNullOrEmpty(sclass))
                                                        {
                                                            int.TryParse(sclass, out severity);
                                                        }

                                                        LookupValue lvalue = new LookupValue();
                                                        lvalue.LookupSeverity = severity;
                                                        ltable.Add(vname, lvalue);

                                                        // Each "value" child adds one localized text keyed
                                                        // by its "lang" attribute, for example a value
                                                        // element with lang="en" and text "Idle" adds the
                                                        // pair ("en", "Idle"). A missing lang gives an empty
                                                        // key.
                                                        XPathNodeIterator localizedValuesNodeIterator = valuesNodeIterator.Current.SelectChildren("value", string.Empty);
                                                        while (localizedValuesNodeIterator.MoveNext())
                                                        {
                                                            string lang = localizedValuesNodeIterator.Current.GetAttribute("lang", string.Empty);
                                                            string lvv = localizedValuesNodeIterator.Current.Value;
                                                            lvalue.Add(lang, lvv);
                                                        }
                                                    }
                                                }
                                            }
                                            tagdef.Lookups = lookuptables;
                                        }
                                        break;

                                    // Reads bus speeds, machine type and model, and the list of
                                    // configuration entries from the "cancfg" section into a new
                                    // CANConfig.
                                    case "cancfg":
                                        {
                                            XmlReader cfgReader = reader.ReadSubtree();
                                            XPathDocument docNav = new XPathDocument(cfgReader);
                                            XPathNavigator nav = docNav.CreateNavigator();
                                            CANConfig cancfg = new CANConfig();
                                            // The pattern "/cancfg" matches the section element
                                            // itself, the root of the subtree document, so the
                                            // attributes read here are those on the "cancfg"
                                            // element.
                                            XPathNodeIterator nodeIterator = nav.Select(nav.Compile("/cancfg"));
                                            if (nodeIterator != null)
                                            {                                               
                                                while (nodeIterator.MoveNext())
                                                {
                                                    string can0speed = nodeIterator.Current.GetAttribute("can0_speed", string.Empty);
                                                    string can1speed = nodeIterator.Current.GetAttribute("can1_speed", string.Empty);
                                                    // Machine type and model are only ever set here, so
                                                    // a document without this section returns empty
                                                    // strings for both.
                                                    machinetype = nodeIterator.Current.GetAttribute("machine_type", string.Empty);
                                                    machinemodel = nodeIterator.Current.GetAttribute("machine_model", string.Empty);
                                                    // Bus speeds are kept as text; a missing value
                                                    // becomes "125", and any other text, numeric or not,
                                                    // is stored as it is.
                                                    cancfg.CAN0Speed = (string.IsNullOrEmpty(can0speed)) ? "125" : can0speed;
                                                    cancfg.CAN1Speed = (string.IsNullOrEmpty(can1speed)) ? "125" : can1speed;
                                                }                                                
                                            }

                                            // custom cfg entries
                                            nodeIterator = nav.Select(nav.Compile("//*/cfgentry"));
                                            // Every "cfgentry" element at any depth inside the
                                            // section becomes one configuration entry, in document
                                            // order.
                                            if (nodeIterator != null)
                                            {                                                
                                                while (nodeIterator.MoveNext())
                                                {
                                                    string dname = nodeIterator.Current.GetAttribute("name", string.Empty);
                                                    string dlname = nodeIterator.Current.GetAttribute("dlname", string.Empty);
                                                    // Entries are active by default; a present "active"
                                                    // attribute that is not a boolean makes
                                                    // bool.TryParse write false.
                                                    bool active = true;
                                                    string sactive = nodeIterator.Current.GetAttribute("active", string.Empty);
                                                    if (!string.IsNullOrEmpty(sactive))
                                                    {
                                                        bool.TryParse(sactive, out active);
                                                    }
                                                    // The bus defaults to can0 when the attribute is
                                                    // missing; a present value must match a BusConfig
                                                    // member name, compared case-sensitively by
                                                    // Enum.TryParse.
                                                    BaseConfigEntry.BusConfig bus = BaseConfigEntry.BusConfig.can0;
                                                    string sbus = nodeIterator.Current.GetAttribute("bus", string.Empty);
                                                    if (!string.IsNullOrEmpty(sbus))
                                                    {
                                                        Enum.TryParse<BaseConfigEntry.BusConfig>(sbus, out bus);
                                                    }
                                                    BaseConfigEntry cfgEntry = null;
                                                    string paramType = nodeIterator.Current.GetAttribute("type", string.Empty);
                                                    // Only type="param" builds a parameter entry; every
                                                    // other value, including a missing type, builds a
                                                    // plain message entry.
                                                    if (!string.IsNullOrEmpty(paramType) && paramType == "param")
                                                    {
                                                        cfgEntry = new CANConfigParameterEntry();
                                                        int reqId = 0x420;  //  default param request message
                                                        // Request and response ids are hex without a prefix.
                                                        // A missing or invalid attribute keeps the default.
                                                        if (!int.TryParse(nodeIterator.Current.GetAttribute("reqid", string.Empty), NumberStyles.HexNumber, new NumberFormatInfo(), out reqId))
                                                            reqId = 0x420;
                                                        (cfgEntry as CANConfigParameterEntry).RequestId = reqId;
                                                        // The same variable is reused for the response id,
                                                        // with its own default and the same bare-hex
                                                        // parsing.
                                                        reqId = 0x422;  //  default param response message 
                                                        if (!int.TryParse(nodeIterator.Current.GetAttribute("resid", string.Empty), NumberStyles.HexNumber, new NumberFormatInfo(), out reqId))
                                                            reqId = 0x422;
                                                        (cfgEntry as CANConfigParameterEntry).ResponseId = reqId;
                                                        int paramId = 0;
                                                        // The parameter id is decimal, for example
                                                        // paramid="12" gives 12; a missing or unparsable
                                                        // value gives 0.
                                                        int.TryParse(nodeIterator.Current.GetAttribute("paramid", string.Empty), NumberStyles.Integer, new NumberFormatInfo(), out paramId);
                                                        (cfgEntry as CANConfigParameterEntry).ParameterId = paramId;
                                                        // The role defaults to keep and is replaced only by
                                                        // a value that matches a ParameterRole member name.
                                                        CANConfigParameterEntry.ParameterRole role = CANConfigParameterEntry.ParameterRole.keep;
                                                        string roleString = nodeIterator.Current.GetAttribute("role", string.Empty);
                                                        if (!string.IsNullOrEmpty(roleString))
                                                        {
                                                            Enum.TryParse<CANConfigParameterEntry.ParameterRole>(roleString, out role);
                                                        }
                                                        (cfgEntry as CANConfigParameterEntry).Role = role;
                                                    }
                                                    else
                                                    {
                                                        // Entry message ids are hex, but unlike message
                                                        // elements a "0x" prefix is not removed here, so the
                                                        // value must be bare hex such as "18F", which gives
                                                        // 399.
                                                        cfgEntry = new CANConfigEntry();
                                                        int ms = 0xFFF;
                                                        int.TryParse(nodeIterator.Current.GetAttribute("msgid", string.Empty), NumberStyles.HexNumber, new NumberFormatInfo(), out ms);
                                                        (cfgEntry as CANConfigEntry).MessageId = ms;
                                                        // The log rate is 1000 when "msgrate" is missing; a
                                                        // present value is read as a decimal integer.
                                                        int lro = 1000; 
                                                        string sl = nodeIterator.Current.GetAttribute("msgrate", string.Empty);
                                                        if(!string.IsNullOrEmpty(sl)) 
                                                        {
                                                            int.TryParse(sl, NumberStyles.Integer, new NumberFormatInfo(), out lro);
                                                        }
                                                        (cfgEntry as CANConfigEntry).LogRate = lro;
                                                        // The sample rate is 1000 when "samplerate" is
                                                        // missing; a present value is read as a decimal
                                                        // integer.
                                                        int slo = 1000; 
                                                        string sso = nodeIterator.Current.GetAttribute("samplerate", string.Empty);
                                                        if (!string.IsNullOrEmpty(sso))
                                                        {
                                                            int.TryParse(sso, NumberStyles.Integer, new NumberFormatInfo(), out slo);
                                                        }
                                                        (cfgEntry as CANConfigEntry).SampleRate = slo;

                                                        // When the datalogger name matches an entry in
                                                        // DataloggerConfig.RestrictedConfigEntries, the log
                                                        // and sample rate units are copied from that entry;
                                                        // other entries keep the units CANConfigEntry gives
                                                        // them itself.
                                                        if (DataloggerConfig.RestrictedConfigEntries.ContainsKey(dlname))
                                                        {
                                                            CANConfigEntry cce = DataloggerConfig.RestrictedConfigEntries[dlname] as CANConfigEntry;
                                                            (cfgEntry as CANConfigEntry).LogRateUnit = cce.LogRateUnit;
                                                            (cfgEntry as CANConfigEntry).SampleRateUnit = cce.SampleRateUnit;
                                                        }
                                                    }
                                                    // Name, datalogger name, bus and active flag are
                                                    // shared by both entry kinds and set after the
                                                    // kind-specific fields.
                                                    cfgEntry.Name = dname;
                                                    cfgEntry.DLName = dlname;
                                                    cfgEntry.MessageBus = bus;
                                                    cfgEntry.Active = active;
                                                    cancfg.ConfigEntries.Add(cfgEntry);
                                                }
                                            }
                                            // Each "cancfg" section creates a new configuration
                                            // object, so a later section replaces the earlier one.
                                            tagdef.CANConfiguration = cancfg;
                                        }
                                        break;
                                }
                            }
                        }
                }
            }

            // The accumulated tag variables and messages are attached here, after the whole
            // document is read, together with the machine details and version collected along the
            // way. Lookups and bus configuration were already set by their sections and stay unset
            // if the document has none.
            tagdef.ConversionVariables = this.convvars;
            tagdef.Messages = this.canmsgs;
            tagdef.MachineModel = machinemodel;
            tagdef.MachineType = machinetype;
            tagdef.DefinitionVersion = dafinitionversion;
            return tagdef;
        }
        #endregion
    }
}
