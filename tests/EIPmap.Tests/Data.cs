using System.Collections.Generic;
using System.IO;
using NUnit.Framework;
using com.callevio.joy.can;
using com.callevio.joy.project;

namespace EIPmap.tests
{
    /// <summary>
    /// Writes data/test_one.jcm, the CAN definition the tests import, with CANdef's exporter
    /// (MessageExporterXML): message 0x200 holding Speed (UInt16, bit 0) and Temp (Int8, bit 16),
    /// and lookup table States in English and German.
    /// </summary>
    [SetUpFixture]
    public class Data
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "eipmap-tests");

        [OneTimeSetUp]
        public void WriteCANDefinition()
        {
            Directory.SetCurrentDirectory(TestContext.CurrentContext.TestDirectory);
            Directory.CreateDirectory("data");
            // The program keeps its settings under the user's configuration folder.
            System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, "config"));

            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x200;
            message.MessageName = "Engine";
            CANVariable speed = new CANUInt16();
            speed.VariableName = "Speed";
            CANMessageVariable v = new CANMessageVariable(message, speed);
            v.VariableStartBit = 0;
            message.MessageVariables.Add(v);
            CANVariable temp = new CANInt8();
            temp.VariableName = "Temp";
            v = new CANMessageVariable(message, temp);
            v.VariableStartBit = 16;
            message.MessageVariables.Add(v);
            LookupValue running = new LookupValue();
            running.Add("en", "Running");
            running.Add("de", "Laeuft");
            LookupTables lookups = new LookupTables();
            lookups.Add("States", new LookupTable());
            lookups["States"].Add(1, running);
            new MessageExporterXML().ExportMessages(new List<CANMessage> { message }, lookups, new CANConfig(), "data/test_one.jcm", false);
        }
    }
}
