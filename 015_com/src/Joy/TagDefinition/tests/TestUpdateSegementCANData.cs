/*
 * Loads a segmented tag definition from XML and, in each test, pushes one eight-byte frame into
 * the message with id 546, where the first byte selects a segment from 0 to 6. A frame goes to
 * UpdateVariableData on a single or a multi message; a string message with that id receives
 * nothing. Each test builds a fresh importer and definition, so no segment state carries between
 * tests. Every test also prints BitConverter.IsLittleEndian, the host byte order. Nothing is
 * asserted about decoded values; only the import itself is checked.
 */
using com.callevio.joy.can;
using System;
using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;
using NUnit.Framework;

namespace Joy.TagDefinition.tests {
	[TestFixture]
	public class TestUpdateSegementCANData
	{
		/// <summary>
		/// Segment 0: the first byte is written as a literal 0 rather than a segment variable,
		/// followed by seven data bytes.
		/// </summary>
		[Test]
        public void TestSegmentBoolean()
        {
            // Relative path, resolved against the working directory when the test runs.
            string filename = "tests/data/TestImportSegmented.xml";
            Console.WriteLine("loading test file: " + filename);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            // A new importer and definition for each test, so no segment data from an earlier test
            // is present.
            com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(filename);

            // Checks that the import produced variables and messages before searching by id.
            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

            // Every test in this fixture uses this same id; only the segment byte and the payload
            // change.
            int canMessageId = 546;

            // Frame layout used throughout the fixture: byte 0 is the segment and bytes 1 to 7 are
            // payload, eight bytes in total, the classic CAN data length.
            byte[] boolValue = new byte[]{0,0xfe,0x45,0x67,0x00,0x03,0x06,0x07};
            // The host byte order is printed before any frame is applied, so it comes before the
            // update output in the log.
            Console.WriteLine("This machine uses LittleEndian: "+BitConverter.IsLittleEndian);

            // Each matching message is tested against the single type first, then multi; a string
            // message with id 546 is matched but given no data.
            foreach(CANMessage message in tagDef.Messages)
            {
                // Every message in the definition is compared, so more than one message with id
                // 546 would each receive the frame.
                if(message.CANMessageId == canMessageId)
                {
                    if(message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multiMessage = message as CANMessageMulti;
                        multiMessage.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageString)
                    {}
                }
            }
        }

		/// <summary>
		/// Segment 1 with 0x08 as the first payload byte; the test name pairs this segment with an
		/// unsigned 8-bit value.
		/// </summary>
		[Test]
		public void TestSegmentUint8()
        {
            string filename = "tests/data/TestImportSegmented.xml";
            Console.WriteLine("loading test file: " + filename);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(filename);

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

            int canMessageId = 546;
            byte segment = 1;
            // Named boolValue in every test, though it holds a full frame for whichever segment is
            // sent.
            byte[] boolValue = new byte[] { segment, 0x08, 0x45, 0x67, 0x00, 0x03, 0x06, 0x07 };
            Console.WriteLine("This machine uses LittleEndian: "+BitConverter.IsLittleEndian);

            foreach(CANMessage message in tagDef.Messages)
            {
                if(message.CANMessageId == canMessageId)
                {
                    if(message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multiMessage = message as CANMessageMulti;
                        multiMessage.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageString)
                    {}
                }
            }
        }
		
		/// <summary>
		/// Segment 2 carries 0x00 and then 0xff in the first two payload bytes.
		/// </summary>
		[Test]
		public void TestSegmentUint16()
        {
            string filename = "tests/data/TestImportSegmented.xml";
            Console.WriteLine("loading test file: " + filename);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(filename);

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

            int canMessageId = 546;
            byte segment = 2;
           
            // If these two bytes were read as one 16-bit value, little-endian order would give
            // 0xFF00 = 65280 and big-endian order 0x00FF = 255.
            byte[] boolValue = new byte[] { segment, 0x00, 0xff, 0x67, 0x00, 0x03, 0x06, 0x07 };
            Console.WriteLine("This machine uses LittleEndian: "+BitConverter.IsLittleEndian);

            foreach(CANMessage message in tagDef.Messages)
            {
                if(message.CANMessageId == canMessageId)
                {
                    if(message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multiMessage = message as CANMessageMulti;
                        multiMessage.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageString)
                    {}
                }
            }
        }
		
		/// <summary>
		/// Segment 3, paired by the test name with an unsigned 32-bit value.
		/// </summary>
		[Test]
		public void TestSegmentUint32()
        {
            string filename = "tests/data/TestImportSegmented.xml";
            Console.WriteLine("loading test file: " + filename);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(filename);

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

            int canMessageId = 546;
            byte segment = 3;
         
            // Read as a 32-bit value from payload bytes 0x00, 0x01, 0x00, 0x00, little-endian
            // order gives 0x00000100 = 256 and big-endian order gives 0x00010000 = 65536.
            byte[] boolValue = new byte[] { segment, 0x00, 0x01, 0x00, 0x00, 0x03, 0x06, 0x07 };
            Console.WriteLine("This machine uses LittleEndian: "+BitConverter.IsLittleEndian);

            foreach (CANMessage message in tagDef.Messages)
            {
                if (message.CANMessageId == canMessageId)
                {
                    if (message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multiMessage = message as CANMessageMulti;
                        multiMessage.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageString)
                    { }
                }
            }
        }
		
		/// <summary>
		/// Segment 4 reuses the segment 1 payload, this time for the signed 8-bit case named by the
		/// test.
		/// </summary>
		[Test]
		public void TestSegmentInt8()
        {
            string filename = "tests/data/TestImportSegmented.xml";
            Console.WriteLine("loading test file: " + filename);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(filename);

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

            int canMessageId = 546;
            byte segment = 4;
         
            // 0x08 is below 0x80, so it reads as positive 8 whether treated as signed or unsigned
            // 8 bits.
            byte[] boolValue = new byte[] { segment, 0x08, 0x45, 0x67, 0x00, 0x03, 0x06, 0x07 };
            Console.WriteLine("This machine uses LittleEndian: "+BitConverter.IsLittleEndian);

            foreach (CANMessage message in tagDef.Messages)
            {
                if (message.CANMessageId == canMessageId)
                {
                    if (message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multiMessage = message as CANMessageMulti;
                        multiMessage.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageString)
                    { }
                }
            }
        }
		
		/// <summary>
		/// Segment 5 repeats the segment 2 payload for the signed 16-bit case.
		/// </summary>
		[Test]
		public void TestSegmentInt16()
        {
            string filename = "tests/data/TestImportSegmented.xml";
            Console.WriteLine("loading test file: " + filename);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(filename);

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

            int canMessageId = 546;
            byte segment = 5;
          
            // Read as a signed 16-bit value, 0xFF00 (little-endian) is -256 while 0x00FF
            // (big-endian) is 255, so the sign depends on byte order.
            byte[] boolValue = new byte[] { segment, 0x00, 0xff, 0x67, 0x00, 0x03, 0x06, 0x07 };
            Console.WriteLine("This machine uses LittleEndian: "+BitConverter.IsLittleEndian);

            foreach (CANMessage message in tagDef.Messages)
            {
                if (message.CANMessageId == canMessageId)
                {
                    if (message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multiMessage = message as CANMessageMulti;
                        multiMessage.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageString)
                    { }
                }
            }
        }
		
		/// <summary>
		/// Segment 6 repeats the segment 3 payload for the signed 32-bit case.
		/// </summary>
		[Test]
		public void TestSegmentInt32()
        {
            string filename = "tests/data/TestImportSegmented.xml";
            Console.WriteLine("loading test file: " + filename);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(filename);

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

            int canMessageId = 546;
            byte segment = 6;
            // Neither 32-bit reading sets the top bit, so signed and unsigned both give the same
            // 256 or 65536.
            byte[] boolValue = new byte[] { segment, 0x00, 0x01, 0x00, 0x00, 0x03, 0x06, 0x07 };
            Console.WriteLine("This machine uses LittleEndian: "+BitConverter.IsLittleEndian);

            // Same dispatch as the other tests: single or multi messages receive the frame, and a
            // string message with this id does not.
            foreach (CANMessage message in tagDef.Messages)
            {
                if (message.CANMessageId == canMessageId)
                {
                    if (message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        single.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multiMessage = message as CANMessageMulti;
                        multiMessage.UpdateVariableData(boolValue);
                    }
                    else if (message is CANMessageString)
                    { }
                }
            }
        }
	}
}
