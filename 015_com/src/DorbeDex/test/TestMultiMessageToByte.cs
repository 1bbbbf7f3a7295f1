using System;
using NUnit.Framework;
using com.callevio.joy.can;

namespace DorbeDex.test
{
	[TestFixture]
	class TestMultiMessageToByte
	{
		[Test()]
		public void TestMultiBoolean()
		{
			
			CANMessageMulti ms = new CANMessageMulti();
			CANMessageSegment seg = ms.AddSegment ();
			// The start bit is 8*y + i, so byte y of the result holds variables 8y to 8y+7.
			int x = 0; // bit counter
			
			for(int y = 0; y < 8; y++) {
				for(int i = 0; i < 8; i++) {
					CANBoolean p = new CANBoolean(); // packet data
					CANMessageVariable mv = new CANMessageVariable(ms, p);
					mv.VariableStartBit = x++;

					// Even bytes are set to all ones and odd bytes stay zero.
					if(y % 2 == 0) 
						p.VariableValue = true;
					seg.MessageVariables.Add(mv);
				}
			}
			
			byte[] rc = ms.ToByteArray(0);
			
			Assert.IsTrue (rc.Length >= 8); // min length
			for(int y = 0; y < 8; y++) {
				if((y % 2) == 0)
					Assert.AreEqual(0xFF,rc[y]);
				else 
					Assert.AreEqual(0x00, rc[y]);
				
			}

			// Bytes FF,00,FF,00,FF,00,FF,00 read little-endian give 0x00FF00FF00FF00FF. This is
			// the same value as the literal, whose leading zero byte is implied.
			Assert.AreEqual (0xFF00FF00FF00FFUL, BitConverter.ToUInt64 (rc, 0));

			seg = ms.AddSegment ();
			// Start bits restart at 0 because each segment is packed from its own bit zero.
			x = 0; // bit counter
			
			for(int y = 0; y < 8; y++) {
				for(int i = 0; i < 8; i++) {
					CANBoolean p = new CANBoolean(); // packet data
					CANMessageVariable mv = new CANMessageVariable(ms, p);
					mv.VariableStartBit = x++;

					if(y % 2 != 0) 
						p.VariableValue = true;
					seg.MessageVariables.Add(mv);
				}
			}
			
			// Index 1 is passed after the second segment is added. The expected pattern is the
			// inverse of the first one.
			rc = ms.ToByteArray(1);
			
			Assert.IsTrue (rc.Length >= 8); // min length
			// Byte 0 also holds the segment header, which carries segment number 1.
			for(int y = 0; y < 8; y++) {
				if((y % 2) != 0)
					Assert.AreEqual(0xFF,rc[y]);
				else 
					Assert.AreEqual(y == 0 ? 0x01 : 0x00, rc[y]);
				
			}

			// The untyped literal is a long, so ~ gives 0xFF00FF00FF00FF00 as a signed value. That
			// matches odd bytes of FF read little-endian, plus the segment number in bit 0.
			Assert.AreEqual (~0xFF00FF00FF00FF | 1, BitConverter.ToInt64 (rc, 0));
		}
	}
}
