/*
 * NUnit tests for the EtherNet/IP side: reading a CAN definition written by MessageExporterXML,
 * exporting the data-logger file, and round-tripping an EIP project through EIPMappingExporter and
 * EIPDefinitionImporter. Further tests cover bit-level assembly updates, the device and scanner
 * map variants, and the text of an EDS File section. Messages, Lookups and Project build fresh
 * fixtures for each call. The Describe overloads turn messages, lookups and projects into string
 * arrays so that two objects compare with CollectionAssert and a failure names the differing line.
 * Each test gets its own temporary file from SetUp, which TearDown deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using NUnit.Framework;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using com.callevio.joy.datalogger;
using com.callevio.joy.eds;
using com.callevio.joy.eip;
using com.callevio.joy.project;
using com.callevio.joy.tag;
using com.callevio.joy.LibJoyEIP.can;
using com.callevio.joy.LibJoyEIP.eip;

namespace LibJoyEIP.Tests
{
    [TestFixture]
    public class LibJoyEIPTests
    {
        /// <summary>
        /// A temporary file created per test; every export in a test writes to it and every import
        /// reads it back.
        /// </summary>
        private string _File;

        [SetUp]
        public void SetUp() { _File = Path.GetTempFileName(); }

        [TearDown]
        public void TearDown() { File.Delete(_File); }

        /// <summary>
        /// Same helper as in the other test suite: names the variable, wraps it with its start bit,
        /// appends it to the given list and returns the wrapper.
        /// </summary>
        private static CANMessageVariable Put(CANMessage msg, List<CANMessageVariable> list, CANVariable var, string name, int startbit)
        {
            var.VariableName = name;
            CANMessageVariable mv = new CANMessageVariable(msg, var);
            mv.VariableStartBit = startbit;
            list.Add(mv);
            return mv;
        }

        /// <summary>
        /// A single message (a big-endian scaled value and a lookup value) on can1 with a 29-bit id,
        /// and a two-segment message.
        /// </summary>
        private static List<CANMessage> Messages()
        {
            CANMessageSingle single = new CANMessageSingle { CANMessageId = 0x181, MessageName = "Engine", PortNumber = "can1", Mask = CANMessage.EMessageMask.EFF, LogRate = 100, StreamRate = 50 };
            Put(single, single.MessageVariables, new CANBoolean(), "EngineOn", 0);
            CANVariable speed = Put(single, single.MessageVariables, new CANUInt16(), "EngineSpeed", 8).Variable;
            // Big-endian byte order, a factor and a negative offset are all set so that Describe
            // can catch any of them being dropped on read.
            speed.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            speed.ConversionFactor = 0.5f;
            speed.ConversionOffset = -10;
            CANLookUpUInt16 state = (CANLookUpUInt16)Put(single, single.MessageVariables, new CANLookUpUInt16(), "EngineState", 24).Variable;
            state.LookupTable = "States";

            CANMessageMulti multi = new CANMessageMulti { CANMessageId = 0x222, MessageName = "Hydraulics" };
            Put(multi, multi.AddSegment().MessageVariables, new CANUInt8(), "OilTemp", 8);
            Put(multi, multi.AddSegment().MessageVariables, new CANInt16(), "OilPressure", 16);
            return new List<CANMessage> { single, multi };
        }

        private static LookupTables Lookups()
        {
            // The Finnish text has a non-ASCII character, so the lookup round trip also checks
            // text encoding.
            LookupValue running = new LookupValue { { "en", "Running" }, { "fi", "Käy" } };
            running.LookupSeverity = 3;
            return new LookupTables { { "States", new LookupTable { { 0x1A, running } } } };
        }

        private static string[] Describe(List<CANMessage> messages)
        {
            List<string> lines = new List<string>();
            foreach (CANMessage m in messages)
            {
                lines.Add(string.Format("{0} {1:X} {2} {3} {4}", m.GetType().Name, m.CANMessageId, m.MessageName, m.PortNumber, m.Mask));
                // Segmented messages are flattened in segment order; every other message is
                // treated as a single message.
                List<CANMessageVariable> vars = m is CANMessageMulti
                    ? (m as CANMessageMulti).MessageSegments.SelectMany(s => s.MessageVariables).ToList()
                    : (m as CANMessageSingle).MessageVariables;
                foreach (CANMessageVariable mv in vars)
                    lines.Add(string.Format("  {0} {1} @{2} {3} x{4}{5:+0;-0}", mv.Variable.VariableName, mv.Variable.VariableType, mv.VariableStartBit,
                        mv.Variable.VariableEndianness, mv.Variable.ConversionFactor, mv.Variable.ConversionOffset));
            }
            return lines.ToArray();
        }

        private static string[] Describe(LookupTables lookups)
        {
            // One line per table entry, for example "States 1A 3 en=Running,fi=Käy", so the key,
            // the severity and every language text are compared.
            return lookups.SelectMany(t => t.Value.Select(v => string.Format("{0} {1:X} {2} {3}", t.Key, v.Key, v.Value.LookupSeverity,
                string.Join(",", v.Value.Select(l => l.Key + "=" + l.Value))))).ToArray();
        }

        [Test]
        public void CANDefinitionFromMessageExporterFile()
        {
            List<CANMessage> messages = Messages();
            CANConfig cfg = new CANConfig { CAN0Speed = "250", CAN1Speed = "500" };
            cfg.ConfigEntries.Add(new CANConfigEntry { Name = "Status", DLName = IDLNames.DL_STATUS, MessageId = 0x3F0, LogRate = 200, SampleRate = 100, MessageBus = BaseConfigEntry.BusConfig.can1 });
            cfg.ConfigEntries.Add(new CANConfigParameterEntry { Name = "Serial", DLName = IDLNames.PARAM_SN, RequestId = 0x420, ResponseId = 0x422, ParameterId = 7, Role = CANConfigParameterEntry.ParameterRole.set });
            new MessageExporterXML().ExportMessages(messages, Lookups(), cfg, _File, false);

            CANDefinition definition = new CANDefinitionImporter().FromCANDefinitionFile(_File);

            // Describe prints ids in hex plus each variable's type, start bit, byte order, factor
            // and offset, so this one assertion covers the whole layout.
            CollectionAssert.AreEqual(Describe(messages), Describe(definition.ProjectCANMessages));
            Assert.AreEqual("100/50", definition.ProjectCANMessages[0].LogRate + "/" + definition.ProjectCANMessages[0].StreamRate);
            Assert.AreEqual("States", ((CANLookUpUInt16)((CANMessageSingle)definition.ProjectCANMessages[0]).MessageVariables[2].Variable).LookupTable);
            CollectionAssert.AreEqual(Describe(Lookups()), Describe(definition.Lookups));
            Assert.AreEqual("250/500", definition.CANConfiguration.CAN0Speed + "/" + definition.CANConfiguration.CAN1Speed);
            CANConfigEntry plain = (CANConfigEntry)definition.CANConfiguration.ConfigEntries[0];
            // MessageId 0x3F0 is formatted back to hex ("3F0") so it matches the value as written.
            Assert.AreEqual("Status 3F0 200 100 can1", string.Format("{0} {1:X} {2} {3} {4}", plain.Name, plain.MessageId, plain.LogRate, plain.SampleRate, plain.MessageBus));
            CANConfigParameterEntry param = (CANConfigParameterEntry)definition.CANConfiguration.ConfigEntries[1];
            Assert.AreEqual("Serial 420 422 7 set", string.Format("{0} {1:X} {2:X} {3} {4}", param.Name, param.RequestId, param.ResponseId, param.ParameterId, param.Role));
        }

        [Test]
        public void ExportDataloggerWritesMessagesOutputTagsAndConfig()
        {
            TagDefinition definition = new TagDefinition();
            definition.Messages = Messages();
            TagConverstionUint16 tag = new TagConverstionUint16 { TagVariableName = "Speed", IsOutputTag = true };
            tag.AddDependentVariable(((CANMessageSingle)definition.Messages[0]).MessageVariables[1].Variable);
            definition.ConversionVariables.Add(tag);
            definition.CANConfiguration.ConfigEntries.Add(new CANConfigEntry { Name = "WiFi", DLName = IDLNames.WIFI_STATS, MessageId = 0x3F1,
                LogRate = 500, LogRateUnit = CANConfigEntry.eRateUnit.MILLISECONDS, SampleRate = 30, SampleRateUnit = CANConfigEntry.eRateUnit.SECONDS });

            new CANDefinitionImporter().ExportDatalogger(definition, _File);

            XmlDocument doc = new XmlDocument();
            using (MemoryStream ms = SimpleCrypt.DecryptFile(_File)) doc.Load(ms);
            string[] msgs = doc.SelectNodes("/CAN/messages/msg").Cast<XmlElement>()
                .Select(m => string.Format("{0} lograte={1} bus={2} mask={3} segments={4} output={5}", m.GetAttribute("id"), m.GetAttribute("lograte"),
                    m.GetAttribute("bus"), m.GetAttribute("can_id_mask"), m.GetAttribute("segments"), m.GetAttribute("output_msg"))).ToArray();
            // Trace for 0x181: LogRate 100 becomes 10, can1 becomes bus=1, EFF becomes 29-bit, one
            // segment, output=true. For 0x222: no rate gives 0, the default bus 0, an 11-bit id,
            // two segments, and no output attribute (empty string).
            CollectionAssert.AreEqual(new[] { "0x181 lograte=10 bus=1 mask=29-bit segments=1 output=true", "0x222 lograte=0 bus=0 mask=11-bit segments=2 output=" }, msgs);
            Assert.AreEqual("2", ((XmlElement)doc.SelectSingleNode("/CAN/messages")).GetAttribute("count"));
            // Rates go out in 10 ms ticks: 500 ms -> 50, 30 s -> 3000.
            XmlElement cfg = (XmlElement)doc.SelectSingleNode("/CAN/cancfg/cfgentry");
            // Config ids are written as plain hex without the 0x prefix that message ids carry.
            Assert.AreEqual("3F1 50 3000", cfg.GetAttribute("msgid") + " " + cfg.GetAttribute("msgrate") + " " + cfg.GetAttribute("samplerate"));
        }

        private static EIPProject Project()
        {
            EIPProject p = new EIPProject
            {
                ProjectName = "Hauler", ProjectVersion = "1.2", Author = "Tester", Description = "Hauler map",
                Created = new DateTime(2023, 5, 17, 14, 30, 15), Modified = new DateTime(2023, 6, 1, 23, 59, 59),
                ProductType = 12, ProductTypeDescription = "Gateway", ProductCode = 257, ProductName = "CAN2EIP",
                DevceStatusAssembly = 0x65, MajorRevision = 2, MinorRevision = 3, EndianConversion = EIPProject.eConverterEndianness.CONVERTER,
                Lookups = Lookups(), ProjectCANMessages = Messages()
            };
            // speed is the EngineSpeed variable; the scripted EIP variable depends on it, and
            // Describe lists it among the dependencies by name.
            CANVariable speed = ((CANMessageSingle)p.ProjectCANMessages[0]).MessageVariables[1].Variable;

            EIPVariable scripted = new EIPVariable(EIPVariableType.UINT16) { VariableName = "Speed", StartBit = 16, SwapBytes = true, GetSingleEnabled = true, GetSingleId = 3 };
            scripted.ConversionScript = "{EngineSpeed} << 1";
            scripted.ExportScript = "{EngineSpeed} * 2^1";
            scripted.AddDependentVariable(speed);
            EIPVariable text = new EIPVariable(EIPVariableType.STRING) { VariableName = "Text", StartBit = 32 };
            text.VariableSize = 10;
            EIPVariable constant = new EIPVariable(EIPVariableType.UINT8) { VariableName = "Version", ConversionScript = "{42}", IsStatic = true };

            // The config and output ids and sizes are checked through Describe's "cfg"/"out"
            // fields after the round trip.
            ImplicitAssembly input = new ImplicitAssembly { AssemblyId = 0x64, AssemblyName = "Input", AssemblyPrefix = "IN_", AssemblyConfigId = 0x31, AssemblyConfigSize = 2, AssemblyOutputId = 0x96, AssemblyOutputSize = 6 };
            input.Add(constant);
            input.Add(scripted);
            input.Add(text);
            p.ProjectEIPMessages.Add(input);
            p.ProjectConfigTags.Add(new EIPProject.ConfigTag("Baud", EIPVariableType.UINT32));
            return p;
        }

        private static string[] Describe(EIPProject p)
        {
            List<string> lines = new List<string>
            {
                string.Join("|", p.ProjectName, p.ProjectVersion, p.Author, p.Description, p.Created.ToString("s"), p.Modified.ToString("s"), p.ProductType,
                    p.ProductTypeDescription, p.ProductCode, p.ProductName, p.DevceStatusAssembly, p.MajorRevision, p.MinorRevision, p.EndianConversion)
            };
            lines.AddRange(p.ProjectConfigTags.Select(t => "tag " + t.Name + " " + t.VariableType));
            foreach (Assembly a in p.ProjectEIPMessages)
            {
                lines.Add(string.Format("asm {0:X} {1} {2} cfg {3:X}/{4} out {5:X}/{6} size {7}", a.AssemblyId, a.AssemblyName, a.AssemblyPrefix,
                    a.AssemblyConfigId, a.AssemblyConfigSize, a.AssemblyOutputId, a.AssemblyOutputSize, a.AssemblySize));
                foreach (EIPVariable v in a)
                    lines.Add(string.Format("  {0} {1} {2} {3}b @{4} swap={5} get={6}/{7} static={8} [{9}] deps={10}", v.UniqueId, v.VariableName, v.VariableType,
                        v.VariableSize, v.StartBit, v.SwapBytes, v.GetSingleEnabled, v.GetSingleId, v.IsStatic, v.ConversionScript,
                        string.Join(",", v.Dependencies.Select(d => d.VariableName))));
            }
            return lines.ToArray();
        }

        [Test]
        public void EIPProjectSavedAndReadBack()
        {
            EIPProject project = Project();
            // four 64-byte lookup strings make an assembly of 256 bytes
            ImplicitAssembly big = new ImplicitAssembly { AssemblyId = 0x66, AssemblyName = "Big", AssemblyPrefix = "B_" };
            // Each lookup string takes 64 bytes, which is 512 bits. The last one starts at bit
            // 1536 and ends at bit 2048, which is 256 bytes.
            for (int i = 0; i < 4; i++)
                big.Add(new EIPVariable(EIPVariableType.LOOKUPSTRING) { VariableName = "Text" + i, StartBit = i * 512 });
            project.ProjectEIPMessages.Add(big);
            Assert.AreEqual(256, big.AssemblySize);
            new EIPMappingExporter(_File).ExportEIPMapping(project, eEIPMapType.PROJECT);

            // The importer detects that the file holds an EIP project and returns the assemblies,
            // CAN messages and lookups together.
            EIPProject read = new EIPDefinitionImporter().FromCANDefinitionFile(_File);

            CollectionAssert.AreEqual(Describe(project), Describe(read));
            CollectionAssert.AreEqual(Describe(project.ProjectCANMessages), Describe(read.ProjectCANMessages));
            CollectionAssert.AreEqual(Describe(project.Lookups), Describe(read.Lookups));
        }

        [Test]
        public void ReceivedBooleanLeavesItsScripts()
        {
            EIPBoolean running = new EIPBoolean { VariableName = "Running", StartBit = 13, ConversionScript = "{Run}" };
            running.ExportScript = "{Run} == 1";
            // Bit 13 is bit 5 of byte 1, so 0x20 in the second byte sets the flag.
            new ImplicitAssembly { running }.UpdateAssemblyData(new byte[] { 0, 0x20 });
            Assert.IsTrue(running.Value);
            // Updating the value from bytes must leave both scripts untouched.
            Assert.AreEqual("{Run}", running.ConversionScript);
            Assert.AreEqual("{Run} == 1", running.ExportScript);
        }

        [Test]
        public void DeviceMapCarriesExportScriptsScannerMapOnlyLayout()
        {
            new EIPMappingExporter(_File).ExportEIPMapping(Project(), eEIPMapType.DEVICE);
            EIPProject device = new EIPDefinitionImporter().FromCANDefinitionFile(_File);
            // Index [0][1] is the Speed variable (Version was added first). In the device map its
            // conversion script slot holds the export script.
            Assert.AreEqual("{EngineSpeed} * 2^1", device.ProjectEIPMessages[0][1].ConversionScript);
            Assert.AreEqual(2, device.ProjectCANMessages.Count);

            new EIPMappingExporter(_File).ExportEIPMapping(Project(), eEIPMapType.SCANNER);
            XmlDocument doc = new XmlDocument();
            using (MemoryStream ms = SimpleCrypt.DecryptFile(_File)) doc.Load(ms);
            // The scanner map has no CAN section, only the assembly layout.
            Assert.IsNull(doc.SelectSingleNode("/scanner/CAN"));
            // Each entry is name, type, bit size and bit offset. Version has no StartBit set and
            // so sits at offset 0.
            CollectionAssert.AreEqual(new[] { "Version UINT8 8 0", "Speed UINT16 16 16", "Text STRING 80 32" },
                doc.SelectNodes("/scanner/EIP/assembly/content/variable").Cast<XmlElement>().Select(v => string.Join(" ", v.GetAttribute("name"),
                    v.GetAttribute("type"), v.GetAttribute("bitsize"), v.GetAttribute("bitoffset"))).ToArray());
        }

        [Test]
        public void EDSFileSectionHoldsDatesAndRevision()
        {
            EDSSectionFile section = new EDSSectionFile
            {
                FileDescription = "Hauler map",
                FileCreationDate = new DateTime(2023, 5, 17), FileCreationTime = new Time(14, 30, 15),
                LastModifiedDate = new DateTime(2023, 6, 1), LastModifiedTime = new Time(9, 5, 0),
                EDSRevision = new Revision(2, 3)
            };

            // Expected layout: the section header, eight-space indented key = value lines ending
            // in ";" and CRLF, then a blank line. Dates are month-day-year, times are zero-padded
            // (9:05:00 becomes 09:05:00), and the revision is major.minor.
            Assert.AreEqual("[File]\r\n" +
                "        DescText = \"Hauler map\";\r\n" +
                "        CreateDate = 05-17-2023;\r\n" +
                "        CreateTime = 14:30:15;\r\n" +
                "        ModDate = 06-01-2023;\r\n" +
                "        ModTime = 09:05:00;\r\n" +
                "        Revision = 2.3;\r\n\r\n", section.GetSection());
        }
    }
}
