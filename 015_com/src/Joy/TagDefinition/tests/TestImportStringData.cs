/*
 * Loads a tag definition from an XML test file, then pushes segmented frames into the string
 * message with a chosen CAN id and prints the string variable's value after each push. Every frame
 * starts with a segment index followed by payload bytes. Each test sends its segments in a set
 * order to the same message object, so the value seen after a push depends on the segments already
 * sent. The tests assert only that the import produced conversion variables and messages; the
 * string results are printed for inspection.
 */
using com.callevio.joy.can;
using System.Reflection;
using System;
using System.IO;

using com.callevio.joy.tag.importer;
using com.callevio.joy.tag;
using NUnit.Framework;


namespace Joy.TagDefinition.tests
{
	[TestFixture]
	public class TestImportStringData
	{
		/// <summary>
		/// Sends segment 0 and then segment 1 to message 0x550, printing the string after each
		/// step.
		/// </summary>
		[Test]
		public void TestStringVersion()
		{
			Assembly getAssemblyThis = Assembly.GetAssembly(typeof(TestImportStringData));
			string location = getAssemblyThis.Location;
			string path =Path.GetDirectoryName(location);

        	// A relative path, so it is resolved against the working directory when the test runs,
        	// not against the assembly folder.
        	string fileToLoad = "test/data/TestImportString.xml";

        	Console.WriteLine("loading test file: " + fileToLoad);
			TagDefinitionImporter importer = new TagDefinitionImporter();
			com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(fileToLoad);

            // Makes sure the import produced something to search before the loops run.
            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);
			                          
			int canId = 0x550; //=1360;
			byte segment = 0x00;
			// Byte 0 is the segment index and bytes 1 to 7 are the seven payload bytes of this
			// segment, eight bytes in total.
			byte[] stringValueBytes = new byte[]{segment,0x4b,0x53,0x45,0x53,0x2d,0x45,0x4c};
			
			// Every message is scanned and compared by id, so more than one message with 0x550
			// would each receive the frame.
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canId)
				{
					// A string message takes the frame and its STRING variables are printed; a
					// single message still receives the frame but logs that the type is
					// unexpected; a multi message is left alone.
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment: "+segment);
						
						CANMessageString single = message as CANMessageString;
						single.UpdateVariableData(stringValueBytes);
						foreach(CANMessageVariable var in single.MessageVariables)
						{
							if(var.Variable.VariableType == CANVariableType.STRING)
							{
								Console.WriteLine("String value now: "+((var.Variable as CANString).VariableValue));								
							}
						}
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(stringValueBytes);
					}
					else if (message is CANMessageMulti)
					{
					}
				}
			}

			// Segment 1 goes to the same message object, so any state kept from segment 0 is still
			// present when it is applied.
			segment = 1;
			stringValueBytes = new byte[]{segment,0x45,0x43,0x54,0x52,0x4f,0x45,0x4c};
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canId)
				{
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment: "+segment);
						
						CANMessageString single = message as CANMessageString;
						single.UpdateVariableData(stringValueBytes);
						
						foreach(CANMessageVariable var in single.MessageVariables)
						{
							if(var.Variable.VariableType == CANVariableType.STRING)
							{
								Console.WriteLine("String value now: "+((var.Variable as CANString).VariableValue));								
							}
						}
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(stringValueBytes);
					}
					else if (message is CANMessageMulti)
					{}
				}
			}
		}
		
		
		/// <summary>
		/// Sends segment 1 before segment 0 and then a short segment 2, so segments reach the
		/// message out of index order.
		/// </summary>
		[Test]
		public void TestFlippedStringVersion()
		{
			Assembly getAssemblyThis = Assembly.GetAssembly(typeof(TestImportStringData));
			string location = getAssemblyThis.Location;
			string path =Path.GetDirectoryName(location);

        	string fileToLoad = "test/data/TestImportString.xml";

        	Console.WriteLine("loading test file: " + fileToLoad);
			TagDefinitionImporter importer = new TagDefinitionImporter();
			com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(fileToLoad);

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);
			                          
			int canId = 0x550; //=1360;
			byte segment = 0x01;
			// Same payload as segment 1 in TestStringVersion, but sent first here.
			byte[] stringValueBytes = new byte[]{segment,0x45,0x43,0x54,0x52,0x4f,0x45,0x4c};
			
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canId)
				{
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment: "+segment);
						
						CANMessageString single = message as CANMessageString;
						single.UpdateVariableData(stringValueBytes);
						foreach(CANMessageVariable var in single.MessageVariables)
						{
							if(var.Variable.VariableType == CANVariableType.STRING)
							{
								// Single quotes around the value make leading, trailing or
								// embedded characters visible in the output.
								Console.WriteLine("String value now: '"+((var.Variable as CANString).VariableValue)+"'");								
							}
						}
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(stringValueBytes);
					}
					else if (message is CANMessageMulti)
					{
					}
				}
			}

			// Segment 0 arrives second, after segment 1 has already been applied.
			segment = 0;
			stringValueBytes = new byte[]{segment, 0x4b,0x53,0x45,0x53,0x2d,0x45,0x4c};

			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canId)
				{
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment: "+segment);
						
						CANMessageString single = message as CANMessageString;
						single.UpdateVariableData(stringValueBytes);
						
						foreach(CANMessageVariable var in single.MessageVariables)
						{
							if(var.Variable.VariableType == CANVariableType.STRING)
							{
								Console.WriteLine("String value now: '"+((var.Variable as CANString).VariableValue)+"'");								
							}
						}
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(stringValueBytes);
					}
					else if (message is CANMessageMulti)
					{}
				}
			}

			segment = 2;
			// to create a \0 (null) end of string in the flip string
			stringValueBytes = new byte[]{segment, 0x4B, 0x53, 0x00, 0x41, 0x41};
			
			// This frame is six bytes: the segment byte plus five payload bytes, two fewer than
			// the earlier frames, with the zero byte in the third payload position.
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canId)
				{
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment 3: "+segment);
						
						CANMessageString single = message as CANMessageString;
						single.UpdateVariableData(stringValueBytes);
						foreach(CANMessageVariable var in single.MessageVariables)
						{
							if(var.Variable.VariableType == CANVariableType.STRING)
							{
								Console.WriteLine("String value now: '"+((var.Variable as CANString).VariableValue)+"'");								
							}
						}
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(stringValueBytes);
					}
					else if (message is CANMessageMulti)
					{
					}
				}
			}
		}
		
		
		/// <summary>
		/// Uses message id 1361 and three full segments 0, 1 and 2 in order; string changes are
		/// reported through VariableValueUpdated events instead of reading the value after each
		/// push.
		/// </summary>
		[Test]
		public void TestLongerString()
		{

        	string fileToLoad = "test/data/TestImportString.xml";

        	Console.WriteLine("loading test file: " + fileToLoad);
			TagDefinitionImporter importer = new TagDefinitionImporter();
			com.callevio.joy.tag.TagDefinition tagDef = importer.ImportFromFile(fileToLoad);
			

			// Copies each conversion variable's tag name into an array sized from the count, in
			// import order.
			int numVariables = tagDef.ConversionVariables.Count;
			string [] converstionVariables = new string[numVariables];
			int index = 0;
			foreach(TagConversionVariable var in tagDef.ConversionVariables)
			{
				converstionVariables[index++] = var.TagVariableName;
			}

            Assert.IsTrue(tagDef.ConversionVariables.Count!=0);
            Assert.IsTrue(tagDef.Messages.Count!=0);

			// Subscribes before any data is sent, across every string message regardless of id, so
			// each change event raised by the later pushes gets printed.
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message is CANMessageString)
				{
					CANMessageString single = message as CANMessageString;
					foreach(CANMessageVariable var in single.MessageVariables)
					{
						if(var.Variable.VariableType == CANVariableType.STRING)
						{
							(var.Variable as CANString).VariableValueUpdated += delegate(CANVariable<string> t) {
								Console.WriteLine("Event received value change...value now: "+t.VariableValue);
							};

						}
						
					}
				}
				else if (message is CANMessageMulti)
				{
					// Multi messages are skipped; single messages fall through to an empty branch.
					continue;
				}
				else if (message is CANMessageSingle)
				{}
			}
			
			// Decimal id, one above the 0x550 (1360) used in the other tests.
			int canIdToSearchFor = 1361;
			byte segment = 0x00;
			// First segment of the longer string: segment byte 0 followed by seven payload bytes.
			byte[] numSecondsToSelectBytes = new byte[]{segment,0x4b,0x53,0x45,0x53,0x2d,0x45,0x4c};
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canIdToSearchFor)
				{
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment: "+segment);
						
						CANMessageString single = message as CANMessageString;
						// Nothing is printed here; any value change shows up through the handler
						// registered above.
						single.UpdateVariableData(numSecondsToSelectBytes);
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(numSecondsToSelectBytes);
					}
					else if (message is CANMessageMulti)
					{
					}
				}
			}

			// Segment 1 with seven payload bytes, sent to the same message after segment 0.
			segment = 0x01;
			numSecondsToSelectBytes = new byte[]{segment,0x45,0x43,0x54,0x52,0x4f,0x45,0x4c};
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canIdToSearchFor)
				{
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment: "+segment);
						
						CANMessageString single = message as CANMessageString;
						single.UpdateVariableData(numSecondsToSelectBytes);
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(numSecondsToSelectBytes);
					}
					else if (message is CANMessageMulti)
					{
					}
				}
			}

			// Third full segment; across the three frames the message receives 21 payload bytes in
			// all.
			segment = 2;
			numSecondsToSelectBytes = new byte[]{segment, 0x53, 0x4f, 0x4c, 0x55, 0x53, 0x53, 0x4c};
			foreach(CANMessage message in tagDef.Messages)
			{
				if(message.CANMessageId == canIdToSearchFor)
				{
					if(message is CANMessageString)
					{
						Console.WriteLine("Update string message segment: "+segment);
						
						CANMessageString single = message as CANMessageString;
						single.UpdateVariableData(numSecondsToSelectBytes);
					}
					else if (message is CANMessageSingle)
					{
						Console.WriteLine("This should not be single message!");
						CANMessageSingle multiMessage = message as CANMessageSingle;
						multiMessage.UpdateVariableData(numSecondsToSelectBytes);
					}
					else if (message is CANMessageMulti)
					{}
				}
			}
			
			
		}
	}
}
