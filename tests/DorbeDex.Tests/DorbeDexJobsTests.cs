/*
 * NUnit tests that build CAN message definitions in code, send them through the exporters,
 * importers and the project file writer and reader, and check what comes back. Further tests pack
 * variables into raw frames and unpack them again. BuildDefinition supplies one shared definition
 * with single, segmented, parameter and string messages, conversion tags, a lookup table and
 * config entries. AssertSameDefinition and AssertSameLookups compare a read-back copy against that
 * definition, and Describe reduces each message to one line of text so that a mismatch shows as a
 * string difference. SetUp gives every test its own temporary directory, and TearDown deletes it
 * with all its contents.
 */
using System;
using System.IO;
using System.Xml;
using NUnit.Framework;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using com.callevio.joy.exception;
using com.callevio.joy.project;
using com.callevio.joy.tag;
using com.callevio.joy.tag.exporter;
using com.callevio.joy.tag.importer;

namespace DorbeDex.Tests
{
    [TestFixture]
    public class DorbeDexJobsTests
    {
        /// <summary>
        /// Per-test scratch directory; every file a test writes goes here so the tests never share
        /// files.
        /// </summary>
        private string _Dir;

        [SetUp]
        public void SetUp()
        {
            // The "N" format gives 32 hex digits with no dashes, so each run gets a fresh
            // directory name that is valid on any file system.
            _Dir = Path.Combine(Path.GetTempPath(), "dorbedex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
        }

        [TearDown]
        public void TearDown()
        {
            // The recursive flag is needed because the tests leave files behind; without it the
            // delete would throw on a non-empty directory.
            Directory.Delete(_Dir, true);
        }

        /// <summary>
        /// Names the variable, wraps it for the given message, sets its start bit and appends it to
        /// whichever list is passed in. That list can be a message's own list, a segment's list or
        /// a parameter's list. The wrapper is returned so callers can reach the typed variable
        /// through .Variable and set or read its value.
        /// </summary>
        private static CANMessageVariable Add(CANMessage msg, System.Collections.Generic.List<CANMessageVariable> list, CANVariable var, string name, int startBit)
        {
            var.VariableName = name;
            CANMessageVariable mv = new CANMessageVariable(msg, var);
            mv.VariableStartBit = startBit;
            list.Add(mv);
            return mv;
        }

        /// <summary>
        /// A definition with single, segmented, parameter and string messages, tags, lookups and
        /// config entries, as the CANdef editor builds it.
        /// </summary>
        private static TagDefinition BuildDefinition()
        {
            TagDefinition def = new TagDefinition();
            def.MachineType = "Hauler";
            def.MachineModel = "H1";
            def.DefinitionVersion = "2.1.0";

            CANMessageSingle single = new CANMessageSingle() { CANMessageId = 0x18F, MessageName = "Engine", Prefix = "Eng", PortNumber = "can1" };
            Add(single, single.MessageVariables, new CANBoolean(), "running", 0);
            CANLookUpUInt16 rpm = new CANLookUpUInt16() { LookupTable = "RPM" };
            Add(single, single.MessageVariables, rpm, "rpm", 8);
            // A 12-bit field starting at bit 24, so it covers bits 24 to 35 and does not fill
            // whole bytes.
            Add(single, single.MessageVariables, new CANFragmentedUInt(12), "hours", 24);
            def.Messages.Add(single);

            CANMessageMulti multi = new CANMessageMulti() { CANMessageId = 0x222, MessageName = "Multi", Prefix = "M" };
            CANMessageSegment seg0 = multi.AddSegment();
            Add(multi, seg0.MessageVariables, new CANUInt16(), "pressure", 8);
            CANMessageSegment seg1 = multi.AddSegment();
            Add(multi, seg1.MessageVariables, new CANInt32(), "temp", 8);
            def.Messages.Add(multi);

            CANMessageParam param = new CANMessageParam() { CANMessageId = 0x422, MessageName = "Params" };
            CANParam p0 = param.AddParam();
            Add(param, p0.MessageVariables, new CANParamDate(), "start_date", 32);
            def.Messages.Add(param);

            // The string message takes its CANString (size 21) in the constructor and has no
            // variable list; Describe therefore compares only its header line.
            CANMessageString str = new CANMessageString(new CANString(21) { VariableName = "machine_name" }) { CANMessageId = 0x550, MessageName = "Name" };
            def.Messages.Add(str);

            TagConverstionUint16 trpm = new TagConverstionUint16() { TagVariableName = "Eng.rpm", TagPrefix = "Eng", ConversionScript = "{rpm}", ConversionFactor = 0.5f, ConversionOffset = 3, UseConversionDetails = true };
            trpm.AddDependentVariable(rpm);
            def.ConversionVariables.Add(trpm);
            def.ConversionVariables.Add(new TagConversionLookup() { TagVariableName = "Eng.code", LookupTable = "RPM", ConversionScript = "{rpm}" });
            def.ConversionVariables.Add(new TagConversionWiFiLog() { TagVariableName = "WiFi", WiFiLogMessageName = "WiFiLog", WiFiLogChannelNo = 3 });
            def.ConversionVariables.Add(new TagConverstionInt32() { TagVariableName = "Out", IsOutputTag = true, DefaultValue = -7 });

            LookupValue idle = new LookupValue() { LookupSeverity = 2 };
            idle.Add("en", "idle");
            // One table "RPM" with the single key 0x1F; AssertSameLookups expects exactly this
            // entry with severity 2 and the English text "idle".
            def.Lookups.Add("RPM", new LookupTable() { { 0x1F, idle } });

            def.CANConfiguration.CAN0Speed = "250";
            def.CANConfiguration.CAN1Speed = "500";
            // MessageId 0x18A is 394 in decimal, which is how it appears in the joined string that
            // AssertSameDefinition expects.
            def.CANConfiguration.ConfigEntries.Add(new CANConfigEntry() { Name = "Status", DLName = "DL_STATUS", MessageId = 0x18A, LogRate = 500, SampleRate = 100, MessageBus = BaseConfigEntry.BusConfig.can1, Active = false });
            // RequestId 0x421 and ResponseId 0x423 print as 1057 and 1059 in the expected string.
            // Role is not set here, yet the assertion expects "keep" after reading back.
            def.CANConfiguration.ConfigEntries.Add(new CANConfigParameterEntry() { Name = "Date", DLName = "PARAM_DATE", RequestId = 0x421, ResponseId = 0x423, ParameterId = 2 });
            return def;
        }

        private static string Describe(CANMessage msg)
        {
            string s = msg.GetType().Name + " " + msg.CANMessageId + " " + msg.MessageName + " " + msg.PortNumber + ":";
            System.Collections.Generic.List<System.Collections.Generic.List<CANMessageVariable>> groups = new System.Collections.Generic.List<System.Collections.Generic.List<CANMessageVariable>>();
            // At most one of these three checks matches. A message of another type, such as the
            // string message, produces no groups and stays at its header.
            if (msg is CANMessageSingle) groups.Add((msg as CANMessageSingle).MessageVariables);
            if (msg is CANMessageMulti) foreach (CANMessageSegment seg in (msg as CANMessageMulti).MessageSegments) groups.Add(seg.MessageVariables);
            if (msg is CANMessageParam) foreach (CANParam par in (msg as CANMessageParam).MessageParams) groups.Add(par.MessageVariables);
            foreach (var group in groups)
            {
                s += " |";
                foreach (CANMessageVariable mv in group)
                    s += " " + mv.Variable.VariableName + "/" + mv.Variable.VariableType + "/" + mv.Variable.VariableSize + "@" + mv.VariableStartBit;
            }
            return s;
        }

        private static void AssertSameDefinition(TagDefinition expected, TagDefinition actual, bool withTags)
        {
            // Messages are compared by position, so the readers must keep the written order of
            // messages.
            Assert.AreEqual(expected.Messages.Count, actual.Messages.Count);
            for (int i = 0; i < expected.Messages.Count; i++)
                Assert.AreEqual(Describe(expected.Messages[i]), Describe(actual.Messages[i]));
            // Describe leaves out the lookup table name, so it is checked separately on the rpm
            // variable (index 1 of the Engine message).
            Assert.AreEqual("RPM", ((CANLookUpUInt16)((CANMessageSingle)actual.Messages[0]).MessageVariables[1].Variable).LookupTable);

            // Pass false when the source carried only messages, lookups and CAN configuration; the
            // conversion-tag checks would then fail on an empty list.
            if (withTags)
            {
                Assert.AreEqual(expected.ConversionVariables.Count, actual.ConversionVariables.Count);
                TagConverstionUint16 trpm = (TagConverstionUint16)actual.ConversionVariables[0];
                Assert.AreEqual("Eng.rpm", trpm.TagVariableName);
                Assert.AreEqual("{rpm}", trpm.ConversionScript);
                Assert.AreEqual(0.5f, trpm.ConversionFactor);
                Assert.AreEqual(3, trpm.ConversionOffset);
                Assert.IsTrue(trpm.UseConversionDetails);
                Assert.AreEqual(1, trpm.Dependencies.Count);
                // AreSame rather than AreEqual: the reader must relink the tag to the actual
                // variable object in the read message, not to a separate copy.
                Assert.AreSame(((CANMessageSingle)actual.Messages[0]).MessageVariables[1].Variable, trpm.Dependencies[0]);
                Assert.AreEqual("RPM", ((TagConversionLookup)actual.ConversionVariables[1]).LookupTable);
                TagConversionWiFiLog wifi = (TagConversionWiFiLog)actual.ConversionVariables[2];
                Assert.AreEqual("WiFiLog", wifi.WiFiLogMessageName);
                Assert.AreEqual(3, wifi.WiFiLogChannelNo);
                TagConverstionInt32 output = (TagConverstionInt32)actual.ConversionVariables[3];
                Assert.IsTrue(output.IsOutputTag);
                Assert.AreEqual(-7, output.DefaultValue);
            }

            CANConfig cfg = actual.CANConfiguration;
            Assert.AreEqual("250", cfg.CAN0Speed);
            Assert.AreEqual("500", cfg.CAN1Speed);
            Assert.AreEqual(2, cfg.ConfigEntries.Count);
            CANConfigEntry plain = (CANConfigEntry)cfg.ConfigEntries[0];
            // All fields are joined into one string so a failure shows every value at once. Here
            // 394 is 0x18A, and the bus prints as its enum name can1.
            Assert.AreEqual("Status/DL_STATUS/394/500/100/can1/False", plain.Name + "/" + plain.DLName + "/" + plain.MessageId + "/" + plain.LogRate + "/" + plain.SampleRate + "/" + plain.MessageBus + "/" + plain.Active);
            CANConfigParameterEntry par = (CANConfigParameterEntry)cfg.ConfigEntries[1];
            Assert.AreEqual("Date/PARAM_DATE/1057/1059/2/keep", par.Name + "/" + par.DLName + "/" + par.RequestId + "/" + par.ResponseId + "/" + par.ParameterId + "/" + par.Role);
        }

        private static void AssertSameLookups(LookupTables actual)
        {
            Assert.AreEqual(1, actual.Count);
            // 0x1F is the only key written into the RPM table by BuildDefinition.
            Assert.AreEqual(2, actual["RPM"][0x1F].LookupSeverity);
            Assert.AreEqual("idle", actual["RPM"][0x1F]["en"]);
        }

        [Test]
        public void TagDefinitionExportImportRoundTrip()
        {
            TagDefinition def = BuildDefinition();
            string file = Path.Combine(_Dir, "def.tdf");

            new TagDefinitionExporter().ExportToFile(file, def);
            StringAssert.StartsWith("JMPT0", File.ReadAllText(file));

            TagDefinition read = new TagDefinitionImporter().ImportFromFile(file);
            // A .tdf file carries conversion tags and the machine fields, so the full comparison
            // with tags applies here.
            AssertSameDefinition(def, read, true);
            AssertSameLookups(read.Lookups);
            Assert.AreEqual("Hauler", read.MachineType);
            Assert.AreEqual("H1", read.MachineModel);
            Assert.AreEqual("2.1.0", read.DefinitionVersion);
        }

        [Test]
        public void MessageExporterWritesCANDefinition()
        {
            TagDefinition def = BuildDefinition();
            string file = Path.Combine(_Dir, "def.jcm");

            // The message exporter gets only messages, lookups and CAN configuration, so it writes
            // no conversion tags.
            new MessageExporterXML().ExportMessages(def.Messages, def.Lookups, def.CANConfiguration, file, false);
            StringAssert.StartsWith("JMPT0", File.ReadAllText(file));

            XmlDocument doc = new XmlDocument();
            doc.Load(SimpleCrypt.DecryptFile(file));
            // In the mapping XML, the lookup table name is an attribute of the variable element,
            // and the segment index and hex id are attributes of the message element.
            Assert.AreEqual("rpm", doc.SelectSingleNode("/mapping/variables/variable[@lookuptable='RPM']/@name").Value);
            Assert.AreEqual("0x222", doc.SelectSingleNode("/mapping/CAN/message[@segment='1']/@msgid").Value);
            Assert.AreEqual("250", doc.SelectSingleNode("/mapping/cancfg/@can0_speed").Value);

            // The same mapping sections the tag definition reader takes.
            TagDefinition read = new TagDefinitionImporter().ImportFromFile(file);
            // false, because this file has no conversion tags to compare.
            AssertSameDefinition(def, read, false);
            AssertSameLookups(read.Lookups);
        }

        private string Schema
        {
            get { return Path.Combine(TestContext.CurrentContext.TestDirectory, "candef.xsd"); }
        }

        [Test]
        public void ProjectFileWriteRead()
        {
            JoyProject project = JoyProject.CreateNewEmptyProject();
            project.ProjectName = "Hauler project";
            project.DLMachineType = "Hauler";
            project.ProjectFileName = Path.Combine(_Dir, "p.jproj");
            TagDefinition def = BuildDefinition();
            project.Lookups = def.Lookups;
            VersionedMessage first = project.MachineVersioning[0];
            first.Messages = def.Messages;
            first.ConversionTags = def.ConversionVariables;
            first.CANConfiguration = def.CANConfiguration;
            VersionedMessage second = new VersionedMessage("2.0.0");
            second.CANConfiguration.CAN0Speed = "1000";
            project.MachineVersioning.Add(second);
            project.DefaultVersion = second.VersionId;

            new ProjectFileXML(Schema).WriteProjectFile(project);
            JoyProject read = new ProjectFileXML(Schema).ReadProjectFile(project.ProjectFileName);

            Assert.AreEqual("Hauler project", read.ProjectName);
            Assert.AreEqual("Hauler", read.DLMachineType);
            Assert.AreEqual(2, read.MachineVersioning.Count);
            Assert.AreEqual(first.VersionId, read.MachineVersioning[0].VersionId);
            Assert.AreEqual("1.0.0", read.MachineVersioning[0].Version);
            // The first version's parts are put into a TagDefinition only so AssertSameDefinition
            // can be reused. Lookups live on the project, so they are checked on read.Lookups.
            TagDefinition readFirst = new TagDefinition()
            {
                Messages = read.MachineVersioning[0].Messages,
                ConversionVariables = read.MachineVersioning[0].ConversionTags,
                CANConfiguration = read.MachineVersioning[0].CANConfiguration
            };
            AssertSameDefinition(def, readFirst, true);
            AssertSameLookups(read.Lookups);
            // The second version was created with no messages and must read back empty rather than
            // pick up the first version's messages.
            Assert.AreEqual(0, read.MachineVersioning[1].Messages.Count);
            Assert.AreEqual(second.VersionId, read.DefaultVersion);
            Assert.IsTrue(read.MachineVersioning[1].Default);
            Assert.AreEqual("2.0.0", read.DefinitionVersion);
            Assert.AreEqual("1000", read.CANConfiguration.CAN0Speed);
        }

        [Test]
        public void ProjectFileErrors()
        {
            JoyProject project = JoyProject.CreateNewEmptyProject();
            project.ProjectFileName = Path.Combine(_Dir, "p.jproj");
            // A valid file is written first so each failure below comes from one cause only.
            new ProjectFileXML(Schema).WriteProjectFile(project);

            // The project file exists, so this throw comes from the missing schema alone.
            Assert.Throws<SchemaNotFoundException>(() => new ProjectFileXML(Path.Combine(_Dir, "none.xsd")).ReadProjectFile(project.ProjectFileName));
            Assert.Throws<ProjectFileNotFoundException>(() => new ProjectFileXML(Schema).ReadProjectFile(Path.Combine(_Dir, "none.jproj")));

            // A version without its id breaks the schema.
            File.WriteAllText(project.ProjectFileName, File.ReadAllText(project.ProjectFileName).Replace(" id=\"", " ident=\""));
            // Renaming the id attribute keeps the XML well formed but breaks schema validation,
            // which gives the format exception.
            Assert.Throws<PropertyFileFormatException>(() => new ProjectFileXML(Schema).ReadProjectFile(project.ProjectFileName));

            File.WriteAllText(project.ProjectFileName, "<mapping version=\"1.0.0\" />");
            Assert.Throws<ProjectFileUnknownException>(() => new ProjectFileXML(Schema).ReadProjectFile(project.ProjectFileName));
        }

        [Test]
        public void SingleFramePackUnpack()
        {
            CANMessageSingle tx = new CANMessageSingle();
            CANMessageSingle rx = new CANMessageSingle();
            ((CANUInt8)Add(tx, tx.MessageVariables, new CANUInt8(), "a", 8).Variable).VariableValue = 0xAA;
            ((CANUInt8)Add(tx, tx.MessageVariables, new CANUInt8(), "b", 0).Variable).VariableValue = 0x55;
            ((CANBoolean)Add(tx, tx.MessageVariables, new CANBoolean(), "c", 16).Variable).VariableValue = true;
            ((CANFloat32)Add(tx, tx.MessageVariables, new CANFloat32(), "d", 32).Variable).VariableValue = 1.5f;
            // The receiving message has the same layout with fresh variables, so the values can
            // only get there through the frame bytes.
            CANUInt8 a = (CANUInt8)Add(rx, rx.MessageVariables, new CANUInt8(), "a", 8).Variable;
            CANUInt8 b = (CANUInt8)Add(rx, rx.MessageVariables, new CANUInt8(), "b", 0).Variable;
            CANBoolean c = (CANBoolean)Add(rx, rx.MessageVariables, new CANBoolean(), "c", 16).Variable;
            CANFloat32 d = (CANFloat32)Add(rx, rx.MessageVariables, new CANFloat32(), "d", 32).Variable;

            byte[] frame = tx.ToByteArray();
            // Trace: b (0x55) at bit 0 is byte 0 and a (0xAA) at bit 8 is byte 1. The flag at bit
            // 16 makes byte 2 = 01, and byte 3 stays zero. The float 1.5 at bit 32 is IEEE 754
            // 0x3FC00000, written little-endian as 00-00-C0-3F. That gives 8 bytes in total.
            Assert.AreEqual("55-AA-01-00-00-00-C0-3F", BitConverter.ToString(frame));
            rx.UpdateVariableData(frame);
            Assert.AreEqual(0xAA, a.VariableValue);
            Assert.AreEqual(0x55, b.VariableValue);
            Assert.IsTrue(c.VariableValue);
            Assert.AreEqual(1.5f, d.VariableValue);

            // A lone flag in the first bit of a byte still needs that byte.
            CANMessageSingle flag = new CANMessageSingle();
            ((CANBoolean)Add(flag, flag.MessageVariables, new CANBoolean(), "f", 8).Variable).VariableValue = true;
            // The flag at bit 8 sets bit 0 of byte 1, so the frame is two bytes, 00-01, and not
            // one.
            Assert.AreEqual("00-01", BitConverter.ToString(flag.ToByteArray()));

            // a 4-bit field at bit 6 reaches into the next byte
            CANMessageSingle frag = new CANMessageSingle();
            CANFragmentedUInt nibble = (CANFragmentedUInt)Add(frag, frag.MessageVariables, new CANFragmentedUInt(4), "n", 6).Variable;
            // Bits 6 and 7 come from 0xC0 in byte 0 and bits 8 and 9 from 0x03 in byte 1. All four
            // bits are set, giving 0xF.
            frag.UpdateVariableData(new byte[] { 0xC0, 0x03 });
            Assert.AreEqual(0xF, nibble.VariableValue);
        }

        [Test]
        public void SegmentFramePackUnpack()
        {
            CANMessageMulti tx = new CANMessageMulti();
            CANMessageMulti rx = new CANMessageMulti();
            // Both messages get the same layout: segment 0 holds p at bit 8, and segment 1 holds t
            // at bit 8 and h at bit 24. Nothing is placed at bits 0 to 7 of either segment.
            foreach (CANMessageMulti m in new[] { tx, rx })
            {
                Add(m, m.AddSegment().MessageVariables, new CANUInt16(), "p", 8);
                CANMessageSegment seg = m.AddSegment();
                Add(m, seg.MessageVariables, new CANInt16(), "t", 8);
                Add(m, seg.MessageVariables, new CANUInt32(), "h", 24);
            }
            // the 32-bit value is big-endian on the wire
            foreach (CANMessageMulti m in new[] { tx, rx })
                m.MessageSegments[1].MessageVariables[2].Variable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            ((CANUInt16)tx.MessageSegments[0].MessageVariables[1].Variable).VariableValue = 0x1234;
            ((CANInt16)tx.MessageSegments[1].MessageVariables[1].Variable).VariableValue = -300;
            ((CANUInt32)tx.MessageSegments[1].MessageVariables[2].Variable).VariableValue = 0xDEADBEEF;

            // Trace for segment 1: the leading byte is 01, matching the segment index. -300 as a
            // 16-bit value is 0xFED4, written little-endian as D4-FE. The big-endian 0xDEADBEEF
            // follows as DE-AD-BE-EF, for 7 bytes in all.
            Assert.AreEqual("01-D4-FE-DE-AD-BE-EF", BitConverter.ToString(tx.ToByteArray(1)));
            // Segment 1 is fed before segment 0, so each frame must update only its own segment's
            // variables, whatever order the frames arrive in.
            rx.UpdateVariableData(tx.ToByteArray(1));
            rx.UpdateVariableData(tx.ToByteArray(0));

            Assert.AreEqual(0x1234, ((CANUInt16)rx.MessageSegments[0].MessageVariables[1].Variable).VariableValue);
            Assert.AreEqual(-300, ((CANInt16)rx.MessageSegments[1].MessageVariables[1].Variable).VariableValue);
            Assert.AreEqual(0xDEADBEEF, ((CANUInt32)rx.MessageSegments[1].MessageVariables[2].Variable).VariableValue);
            // a copy numbers its next segment after the ones it copied
            CANMessageMulti copy = (CANMessageMulti)tx.Clone();
            // The clone holds segments 0 and 1, so its next segment gets id 2 instead of
            // restarting at 0.
            Assert.AreEqual(2, copy.AddSegment().SegmentId);
        }

        [Test]
        public void ParameterFramePackUnpack()
        {
            CANMessageParam tx = new CANMessageParam();
            CANMessageParam rx = new CANMessageParam();
            foreach (CANMessageParam m in new[] { tx, rx })
            {
                Add(m, m.AddParam().MessageVariables, new CANParamDate(), "date", 32);
                Add(m, m.AddParam().MessageVariables, new CANParamTime(), "time", 32);
                Add(m, m.AddParam().MessageVariables, new CANUInt32(), "serial", 32);
            }
            ((CANParamDate)tx.MessageParams[0].MessageVariables[1].Variable).VariableValue = new DateTime(2023, 5, 17);
            ((CANParamTime)tx.MessageParams[1].MessageVariables[1].Variable).VariableValue = new TimeSpan(13, 45, 30);
            ((CANUInt32)tx.MessageParams[2].MessageVariables[1].Variable).VariableValue = 0x11223344;

            rx.UpdateVariableData(tx.ToByteArray(0, false, false));
            Assert.AreEqual(CANMessageParam.CANParamReqType.SET, rx.ParamRequestType);
            Assert.AreEqual(CANMessageParam.CANParamMsgType.RESPONSE, rx.ParamMessageType);
            rx.UpdateVariableData(tx.ToByteArray(1, true, true));
            Assert.AreEqual(CANMessageParam.CANParamReqType.GET, rx.ParamRequestType);
            Assert.AreEqual(CANMessageParam.CANParamMsgType.REQUEST, rx.ParamMessageType);
            // The third parameter goes with mixed flags; its value must still land in parameter 2.
            rx.UpdateVariableData(tx.ToByteArray(2, true, false));

            // Each received frame updates only the parameter it carries, so all three values are
            // present after the three frames.
            Assert.AreEqual(new DateTime(2023, 5, 17), ((CANParamDate)rx.MessageParams[0].MessageVariables[1].Variable).VariableValue);
            Assert.AreEqual(new TimeSpan(13, 45, 30), ((CANParamTime)rx.MessageParams[1].MessageVariables[1].Variable).VariableValue);
            Assert.AreEqual(0x11223344u, ((CANUInt32)rx.MessageParams[2].MessageVariables[1].Variable).VariableValue);
            // a copy numbers its next parameter after the ones it copied
            Assert.AreEqual(3, ((CANMessageParam)tx.Clone()).AddParam().ParamId);
        }

        [Test]
        public void StringFramePackUnpack()
        {
            // The 14-character text is longer than one frame, so it is spread over more than one
            // segment.
            CANString txText = new CANString(21) { VariableValue = "KSES-ELECTROEL" };
            CANString rxText = new CANString(21);
            CANMessageString tx = new CANMessageString(txText);
            CANMessageString rx = new CANMessageString(rxText);

            // Segment 1 is fed before segment 0, and the full text still assembles.
            rx.UpdateVariableData(tx.ToByteArray(1));
            rx.UpdateVariableData(tx.ToByteArray(0));

            Assert.AreEqual("KSES-ELECTROEL", rxText.VariableValue);
            // a shorter text after it leaves nothing of the longer one
            txText.VariableValue = "KSES";
            // Only segment 0 is sent again. "KSES" fits inside it, and the receiver must not keep
            // the tail it took from segment 1 earlier.
            rx.UpdateVariableData(tx.ToByteArray(0));
            Assert.AreEqual("KSES", rxText.VariableValue);

            // one byte a character, so a frame keeps to 8 bytes with non-ASCII text too
            CANMessageString txUmlaut = new CANMessageString(new CANString(21) { VariableValue = "Müller-Bäcker" });
            CANString rxUmlaut = new CANString(21);
            CANMessageString rxU = new CANMessageString(rxUmlaut);
            // Both segments are sent, 1 before 0. Each frame must stay within the 8-byte CAN data
            // limit even though some characters need two bytes in UTF-8.
            foreach (int segment in new[] { 1, 0 })
            {
                byte[] frame = txUmlaut.ToByteArray(segment);
                Assert.LessOrEqual(frame.Length, 8);
                rxU.UpdateVariableData(frame);
            }
            Assert.AreEqual("Müller-Bäcker", rxUmlaut.VariableValue);
        }

        [Test]
        public void MessageVariableTakesNewVariable()
        {
            CANMessageSingle msg = new CANMessageSingle();
            CANMessageVariable mv = Add(msg, msg.MessageVariables, new CANUInt8(), "speed", 0);
            mv.Variable.DisplayUnit = "kph";

            // Replacing the wrapped variable with a UINT32 must carry the name and display unit
            // over from the old UINT8.
            mv.Variable = CANVariable.GetFixedVariableForType(CANVariableType.UINT32);

            Assert.AreEqual(CANVariableType.UINT32, mv.Variable.VariableType);
            Assert.AreEqual("speed", mv.Variable.VariableName);
            Assert.AreEqual("kph", mv.Variable.DisplayUnit);
        }
    }
}
