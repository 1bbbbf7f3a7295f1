/*
 * Checks CANMessageSingle in both directions with NUnit: ToByteArray packs CANMessageVariable
 * entries, each binding a typed CAN value to the message at a VariableStartBit, and
 * UpdateVariableData decodes an 8-byte payload back into a CANFragmentedUInt. Every test builds
 * its own message, creates the value object, wraps it with new CANMessageVariable(message, value),
 * sets the start bit and adds the wrapper to MessageVariables before serializing or updating. The
 * expectations encode the layout rules: bit n lands in byte n / 8 at bit n % 8, multi-byte
 * integers are stored least significant byte first, and the packed array ends at the byte holding
 * the last occupied bit instead of being padded. Big-endian fragmented fields use the same bit
 * extraction but read their bytes most significant first.
 */
using System;
using com.callevio.joy.can;
using NUnit.Framework;

namespace com.callevio.joy.DorbeDex.test
{
    /// <summary>
    /// The fixture has no fields, so no state carries over between tests and they can run in any
    /// order; each test's assertions depend only on the message it builds itself.
    /// </summary>
    [TestFixture]
    public class TestSingleMessageToByte
    {
        /// <summary>
        /// Checks left shifts on a 64-bit unsigned operand, the arithmetic needed to address bits
        /// 32 to 63 of an 8-byte payload.
        /// </summary>
        [Test]
        public void SimpleLogicTest()
        {
            // The operand is ulong on purpose: C# masks an int shift count to its low 5 bits, so
            // an int 1 << 32 would give 1, while a ulong shift masks to 6 bits.
            ulong value = 1;

            ulong shift = value << 2;
            Assert.AreEqual(4, shift);

            shift = value << 4;
            Assert.AreEqual(16, shift);

            shift = value << 16;
            Assert.AreEqual(65536, shift);

            // 1UL << 32 = 4294967296 = 2^32, the first result that no longer fits in 32 bits; it
            // only comes out right because the operand is 64-bit.
            shift = value << 32;
            Assert.AreEqual(4294967296, shift);
        }

        /// <summary>
        /// Packs 64 booleans, one per bit, and expects whole bytes to alternate between all ones
        /// and all zeros.
        /// </summary>
        [Test]
        public void TestBoolean()
        {
            CANMessageSingle message = new CANMessageSingle();
            int startBit = 0;
            // The outer index i is the byte and the inner index j is the bit within it, so rows
            // with even i fill bytes 0, 2, 4 and 6.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // Each bit gets its own CANBoolean and its own wrapper; booleans in odd rows
                    // are never assigned, so the 0x00 assertions below rely on a fresh CANBoolean
                    // packing as a zero bit.
                    CANBoolean booleanVariable = new CANBoolean();
                    CANMessageVariable messageVariable = new CANMessageVariable(message, booleanVariable);
                    // startBit keeps counting across both loops, so the bit equals i * 8 + j; for
                    // example i = 2, j = 3 gives bit 19, which is byte 2, bit 3.
                    messageVariable.VariableStartBit = startBit++;

                    if (i % 2 == 0)
                        booleanVariable.VariableValue = true;

                    message.MessageVariables.Add(messageVariable);
                }
            }

            // ToByteArray builds the payload from the variables currently in MessageVariables.
            byte[] b = message.ToByteArray();
            int t = 0;
            // Diagnostic dump only: each byte is printed in hex with a trailing space, and t
            // counts printed bytes so a line break follows every ninth byte before t is reset; an
            // 8-byte result never reaches nine, so the closing WriteLine ends the line. No
            // assertion depends on this output.
            foreach (byte bb in b)
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t%9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }
            Console.WriteLine();


            // The length check comes first so the indexed reads below fail as an assertion, not as
            // an IndexOutOfRangeException.
            Assert.IsTrue(b.Length >= 8);
            for (int i = 0; i < 8; i++)
            {
                if (i % 2 == 0)
                    Assert.AreEqual(0xFF, b[i]);
                else
                    Assert.AreEqual(0x00, b[i]);
            }
            // BitConverter.ToUInt64 reads the bytes in host order; on a little-endian host b[0]
            // becomes the lowest byte, so FF 00 FF 00 FF 00 FF 00 reads as 0x00FF00FF00FF00FF.
            Assert.AreEqual(0x00FF00FF00FF00FF, BitConverter.ToUInt64(b, 0));

        }


        /// <summary>
        /// Places booleans at scattered bits, checks the two affected bytes, then adds eight more
        /// booleans and serializes again to check that the later additions show up.
        /// </summary>
        [Test]
        public void TestScatteredBoolean()
        {
            int number = 1;
            Assert.AreEqual(1, number);
            Console.WriteLine(number);


            // The same booleanVariable and messageVariable locals are reassigned to new objects in
            // each block below; the wrappers already added to MessageVariables keep the earlier
            // instances.
            CANMessageSingle message = new CANMessageSingle();


            CANBoolean booleanVariable = new CANBoolean();
            CANMessageVariable messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 0;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            // Bit 7 is the top bit of byte 0, so together with bit 0 the first byte should be 0x80
            // + 0x01 = 0x81.
            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 7;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            // Bit 9 is byte 1, bit 1 (0x02) and bit 14 is byte 1, bit 6 (0x40), giving the 0x42
            // asserted for b[1].
            messageVariable.VariableStartBit = 9;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 14;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);

            byte[] b = message.ToByteArray();
            int t = 0;
            foreach (byte bb in b)
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }
            Console.WriteLine();

            // At least two bytes are needed before b[0] and b[1] can be checked.
            Assert.IsTrue(b.Length >= 2);
            Assert.AreEqual((int)b[0], 0x81);
            Assert.AreEqual((int)b[1], 0x42);


            // Bits 16 through 23 are set one by one in the blocks that follow, together filling
            // every bit of byte 2.
            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 16;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 17;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 18;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 19;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);



            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 20;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 21;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 22;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);


            booleanVariable = new CANBoolean();
            messageVariable = new CANMessageVariable(message, booleanVariable);
            messageVariable.VariableStartBit = 23;
            booleanVariable.VariableValue = true;
            message.MessageVariables.Add(messageVariable);



            // Serializing the same message a second time must include the variables added after
            // the first call, so the test expects ToByteArray to read the current list on each
            // call.
            b = message.ToByteArray();
            t = 0;
            foreach (byte bb in b)
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }
            Console.WriteLine();

            // Only byte 2 is checked on this pass; bytes 0 and 1 come from the variables already
            // tested above.
            Assert.IsTrue(b.Length >= 3);
            Assert.AreEqual((int)b[2], 0xFF);
        }

        /// <summary>
        /// Puts CANSegment.Segment at bit 0 and a CANFloat32 holding Single.MinValue at bit 8, then
        /// checks the length and that the first byte is zero.
        /// </summary>
        [Test]
        public void Min_Float32()
        {
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            // The segment sits at bit 0 and the next variable starts at bit 8, which gives the
            // segment the first byte in this layout.
            CANSegment segment = CANSegment.Segment;
            CANMessageVariable messageVariable = new CANMessageVariable(message, segment);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            CANFloat32 float32 = new CANFloat32();
            float32.VariableValue = Single.MinValue;
            messageVariable = new CANMessageVariable(message, float32);
            messageVariable.VariableStartBit = 8;
            message.MessageVariables.Add(messageVariable);
            byte[] b = message.ToByteArray();

            int t = 0;
            foreach (byte bb in b)
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }
            Console.WriteLine();

            // Five bytes is what a 32-bit float starting at bit 8 needs, since it ends at bit 39
            // in byte 4; the float's own bytes are printed but not asserted.
            Assert.IsTrue(b.Length >= 5);
            Assert.AreEqual((int)b[0], 0);
        }

        /// <summary>
        /// Packs the minimum values of 8, 16 and 32-bit signed integers after a segment byte to
        /// check two's complement encoding and byte order.
        /// </summary>
        [Test]
        public void Min_Int8_Int16_Int32_Test()
        {
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            CANSegment segment = CANSegment.Segment;
            CANMessageVariable messageVariable = new CANMessageVariable(message, segment);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            // SByte.MinValue is -128, stored in two's complement as 0x80, so b[1] is expected to
            // be 128.
            CANInt8 int8 = new CANInt8();
            int8.VariableValue = SByte.MinValue;
            messageVariable = new CANMessageVariable(message, int8);
            messageVariable.VariableStartBit = 8;
            message.MessageVariables.Add(messageVariable);
            // Int16.MinValue is 0x8000; least significant byte first, that is 0x00 in b[2] and
            // 0x80 in b[3].
            CANInt16 int16 = new CANInt16();
            int16.VariableValue = Int16.MinValue;
            messageVariable = new CANMessageVariable(message, int16);
            messageVariable.VariableStartBit = 16;
            message.MessageVariables.Add(messageVariable);
            // Int32.MinValue is 0x80000000, expected as 00 00 00 80 in b[4] through b[7], with
            // only the sign bit of the top byte set.
            CANInt32 int32 = new CANInt32();
            int32.VariableValue = Int32.MinValue;
            messageVariable = new CANMessageVariable(message, int32);
            messageVariable.VariableStartBit = 32;
            message.MessageVariables.Add(messageVariable);

            byte[] b = message.ToByteArray();

            int t = 0;
            foreach (byte bb in b)
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }
            Console.WriteLine();

            // b[0] is the segment's byte and is expected to stay zero while the integer fields
            // fill bytes 1 to 7.
            Assert.IsTrue(b.Length >= 8);
            Assert.AreEqual((int)b[0], 0);
            Assert.AreEqual((int)b[1], 128);
            Assert.AreEqual((int)b[2], 0);
            Assert.AreEqual((int)b[3], 128);
            Assert.AreEqual((int)b[4], 0);
            Assert.AreEqual((int)b[5], 0);
            Assert.AreEqual((int)b[6], 0);
            Assert.AreEqual((int)b[7], 128);
        }


        /// <summary>
        /// Mirror of the minimum test with the same layout: each maximum has every bit set except
        /// the sign bit, so the top byte of each field is 0x7F and all lower bytes are 0xFF.
        /// </summary>
        [Test]
        public void Max_Int8_Int16_Int32_Test()
        {
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            CANSegment segment = CANSegment.Segment;
            CANMessageVariable messageVariable = new CANMessageVariable(message, segment);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            CANInt8 int8 = new CANInt8();
            int8.VariableValue = SByte.MaxValue;
            messageVariable = new CANMessageVariable(message, int8);
            messageVariable.VariableStartBit = 8;
            message.MessageVariables.Add(messageVariable);
            CANInt16 int16 = new CANInt16();
            // Int16.MaxValue 0x7FFF is expected as FF then 7F in b[2] and b[3].
            int16.VariableValue = Int16.MaxValue;
            messageVariable = new CANMessageVariable(message, int16);
            messageVariable.VariableStartBit = 16;
            message.MessageVariables.Add(messageVariable);
            CANInt32 int32 = new CANInt32();
            // Int32.MaxValue 0x7FFFFFFF is expected as FF FF FF 7F in b[4] through b[7].
            int32.VariableValue = Int32.MaxValue;
            messageVariable = new CANMessageVariable(message, int32);
            messageVariable.VariableStartBit = 32;
            message.MessageVariables.Add(messageVariable);

            byte[] b = message.ToByteArray();

            int t = 0;
            foreach (byte bb in b)
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }

            Assert.IsTrue(b.Length >= 8);
            Assert.AreEqual((int)b[0], 0);
            Assert.AreEqual((int)b[1], 127);
            Assert.AreEqual((int)b[2], 255);
            Assert.AreEqual((int)b[3], 127);
            Assert.AreEqual((int)b[4], 255);
            Assert.AreEqual((int)b[5], 255);
            Assert.AreEqual((int)b[6], 255);
            Assert.AreEqual((int)b[7], 127);
        }


        /// <summary>
        /// Same idea as TestBoolean but with a single loop in which every even bit is set instead
        /// of every even byte.
        /// </summary>
        [Test]
        public void TestBooleanModTrueFalse()
        {
            CANMessageSingle message = new CANMessageSingle();
            int startBit = 0;
            for (int i = 0; i < 64; i++)
            {
                CANBoolean booleanVariable = new CANBoolean();
                CANMessageVariable messageVariable = new CANMessageVariable(message, booleanVariable);
                messageVariable.VariableStartBit = startBit++;

                // With bits 0, 2, 4 and 6 of each byte set and bit 0 least significant, every byte
                // is 0b01010101 = 0x55.
                if (i % 2 == 0)
                    booleanVariable.VariableValue = true;

                message.MessageVariables.Add(messageVariable);
            }

            // The loop reads b[0] to b[7] without a length check, so this test expects the 64
            // booleans to produce at least eight bytes.
            byte[] b = message.ToByteArray();
            for (int i = 0; i < 8; i++)
                Assert.AreEqual(0x55, b[i]);
        }


        /// <summary>
        /// Places an Int16.MinValue at bit 0, then fills every remaining bit up to 63 with booleans
        /// whose value flips at each byte boundary; the result is only printed, not asserted.
        /// </summary>
        [Test]
        public void TestBoolean_High_To_Low()
        {
            CANMessageSingle message = new CANMessageSingle();
            CANInt16 int16 = new CANInt16();
            int16.VariableValue = Int16.MinValue;
            CANMessageVariable messageVariable = new CANMessageVariable(message, int16);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            // The booleans start right after the integer field, so their count is 64 minus
            // VariableSize; if VariableSize is 16, that is 48 booleans covering bytes 2 to 7.
            int startBit = int16.VariableSize;
            int nextByteStartBit = startBit;

            bool first = true;
            // i only counts iterations; the bit actually assigned comes from nextByteStartBit,
            // which starts at the same value and moves in step with it.
            for (int i = startBit; i < 64; i++)
            {
                CANBoolean booleanVariable = new CANBoolean();
                messageVariable = new CANMessageVariable(message, booleanVariable);
                messageVariable.VariableStartBit = nextByteStartBit++;

                // first starts true and flips whenever a boolean lands on a multiple of 8; with a
                // 16-bit integer the first boolean at bit 16 flips it to false, so bytes 2, 4 and
                // 6 stay zero and bytes 3, 5 and 7 become 0xFF.
                if (messageVariable.VariableStartBit%8 == 0)
                    first = !first;

                booleanVariable.VariableValue = first;
                message.MessageVariables.Add(messageVariable);
            }

            byte[] b = message.ToByteArray();


            int t = 0;
            foreach (byte bb in b)
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }
            Console.WriteLine();


        }


        /// <summary>
        /// Checks that the packed length follows the last occupied byte as 8-bit integers are added
        /// at growing offsets.
        /// </summary>
        [Test]
        public void TestInt8()
        {
            CANMessageSingle message = new CANMessageSingle();
            CANInt8 int8 = new CANInt8();
            int8.VariableValue = 10;
            CANMessageVariable messageVariable = new CANMessageVariable(message, int8);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);

            byte[] b = message.ToByteArray();
            // An 8-bit field at bit 0 ends in byte 0, so the array is expected to be exactly one
            // byte, with no padding to a full eight-byte frame.
            Assert.True(b.Length == 1);
            Assert.AreEqual(10, b[0]);


            int8 = new CANInt8();
            int8.VariableValue = 45;
            messageVariable = new CANMessageVariable(message, int8);
            // Starting at bit 16 leaves byte 1 empty; the array is expected to grow to three bytes
            // with the gap byte zero.
            messageVariable.VariableStartBit = 16;
            message.MessageVariables.Add(messageVariable);
            b = message.ToByteArray();
            Assert.True(b.Length == 3);
            Assert.AreEqual(45, b[2]);

            int8 = new CANInt8();
            int8.VariableValue = 1;
            messageVariable = new CANMessageVariable(message, int8);
            // Bit 50 is byte 6 (50 / 8), bit 2 (50 % 8), so the value 1 appears as 1 << 2 = 4 in
            // b[6]; the field spans bits 50 to 57 and reaches into byte 7, which is why eight
            // bytes are expected.
            messageVariable.VariableStartBit = 50;
            message.MessageVariables.Add(messageVariable);
            b = message.ToByteArray();
            Assert.True(b.Length == 8);
            Assert.AreEqual(1 << 2, b[6]);
            // The three values combine to 0x0A in byte 0, 0x2D (45) in byte 2 and 0x04 in byte 6,
            // read as 0x00040000002D000A on a little-endian host.
            Assert.AreEqual(0x00040000002D000A, BitConverter.ToUInt64(b, 0));  
            
        }

        /// <summary>
        /// Same growth check with 16-bit fields: 10 becomes 0A 00 in bytes 0 to 1 and 45 becomes 2D
        /// 00 in bytes 2 to 3.
        /// </summary>
        [Test]
        public void TestInt16()
        {
            CANMessageSingle message = new CANMessageSingle();
            CANInt16 int16 = new CANInt16();
            int16.VariableValue = 10;
            CANMessageVariable messageVariable = new CANMessageVariable(message, int16);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);

            byte[] b = message.ToByteArray();
            Assert.True(b.Length == 2);
            Assert.AreEqual(10, b[0]);


            int16 = new CANInt16();
            int16.VariableValue = 45;
            messageVariable = new CANMessageVariable(message, int16);
            messageVariable.VariableStartBit = 16;
            message.MessageVariables.Add(messageVariable);
            b = message.ToByteArray();
            Assert.True(b.Length == 4);
            Assert.AreEqual(45, b[2]);
            // Reading four bytes on a little-endian host puts 0x2D in the third byte and 0x0A in
            // the lowest, giving 0x002D000A.
            Assert.AreEqual(0x002D000A, BitConverter.ToUInt32(b, 0));
        }

        /// <summary>
        /// Same growth check with 32-bit fields at bits 0 and 32, giving four and then eight bytes.
        /// </summary>
        [Test]
        public void TestInt32()
        {
            CANMessageSingle message = new CANMessageSingle();
            CANInt32 int32 = new CANInt32();
            int32.VariableValue = 10;
            CANMessageVariable messageVariable = new CANMessageVariable(message, int32);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);


            byte[] b = message.ToByteArray();
            Assert.True(b.Length == 4);
            Assert.AreEqual(10, b[0]);


            int32 = new CANInt32();
            int32.VariableValue = 45;
            messageVariable = new CANMessageVariable(message, int32);
            messageVariable.VariableStartBit = 32;
            message.MessageVariables.Add(messageVariable);

            b = message.ToByteArray();
            Assert.True(b.Length == 8);
            Assert.AreEqual(45, b[4]);
            // 10 sits in bytes 0 to 3 and 45 (0x2D) in bytes 4 to 7, so the full payload reads
            // 0x0000002D0000000A.
            Assert.AreEqual(0x0000002D0000000A, BitConverter.ToUInt64(b, 0));  
            
        }

        /// <summary>
        /// Checks negative 32-bit values: -10 is 0xFFFFFFF6 in two's complement, so b[0] should be
        /// 0xF6 = 246 and bytes 1 to 3 should be 0xFF.
        /// </summary>
        [Test]
        public void TestNegativeInt32()
        {
            CANMessageSingle message = new CANMessageSingle();
            CANInt32 int32 = new CANInt32();
            int32.VariableValue = -10;
            CANMessageVariable messageVariable = new CANMessageVariable(message, int32);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);

            byte[] b = message.ToByteArray();

            int t = 0;
            foreach ( byte bb in b )
            {
                Console.Write(string.Format("{0:X} ", bb));
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }
            }
            Console.WriteLine();

            Assert.True(b.Length == 4);
            // With only one 32-bit field, the array is expected to stay at four bytes even though
            // the value is negative.
            Assert.AreEqual(246, b[0]);


            int32 = new CANInt32();
            // -1 is 0xFFFFFFFF, filling b[4] to b[7]; together with the first field the payload
            // reads 0xFFFFFFFFFFFFFFF6.
            int32.VariableValue = -1;
            messageVariable = new CANMessageVariable(message, int32);
            messageVariable.VariableStartBit = 32;
            message.MessageVariables.Add(messageVariable);

            b = message.ToByteArray();

            t = 0;
            // This dump checks the counter before writing, so a break would come before every
            // ninth byte; with eight bytes none occurs.
            foreach (byte bb in b)
            {
                if (++t % 9 == 0)
                {
                    Console.WriteLine();
                    t = 0;
                }

                Console.Write(string.Format("{0:X} ", bb));
            }
            Console.WriteLine();

            Assert.True(b.Length == 8);
            Assert.AreEqual(0xFF, b[4]);
            Assert.AreEqual(0xFFFFFFFFFFFFFFF6, BitConverter.ToUInt64(b, 0));
        }

        /// <summary>
        /// Repeats the single-byte case on its own: an 8-bit field at bit 0 must give a one-byte
        /// array.
        /// </summary>
        [Test]
        public void ShortInt8()
        {
            CANMessageSingle message = new CANMessageSingle();
            CANInt8 int8 = new CANInt8();
            int8.VariableValue = 23;
            CANMessageVariable messageVariable = new CANMessageVariable(message, int8);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            byte[] b = message.ToByteArray();
            Assert.True(b.Length == 1);
        }

        /// <summary>
        /// The fragmented tests run the other direction: UpdateVariableData takes an 8-byte payload
        /// and writes the decoded value into the CANFragmentedUInt that the message variable wraps.
        /// The expected values treat the constructor argument as the field width in bits.
        /// </summary>
        [Test]
        public void Test_Fragmented_4_bit()
        {
            byte[] data = new byte[8]{1, 0, 0, 0, 0, 0, 0, 0};
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(4);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            // The 4-bit field at bit 0 covers the low nibble of data[0] = 1, so the decoded value
            // is 1.
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: "+longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 1);
        }
        [Test]
        public void Test_Fragmented_10_bit()
        {
            // Read least significant byte first, the first two bytes are 0xFD01; keeping the low
            // 10 bits gives 0x101 = 257, so the six set bits above bit 9 in 0xFD must be masked
            // off.
            byte[] data = new byte[8] { 1, 0xFD, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(10);
            Console.WriteLine("Variable size: "+longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 257);
        }

        [Test]
        public void Test_Fragmented_20_bit()
        {
            // Bytes 01 02 F3 read as 0xF30201; keeping 20 bits drops the high nibble F and leaves
            // 0x030201.
            byte[] data = new byte[8] { 0x01, 0x02, 0xF3, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(20);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x030201);
        }

        [Test]
        public void Test_Fragmented_25_bit()
        {
            // Bytes 01 02 83 01 read as 0x01830201; 25 bits reach bit 24, the lowest bit of
            // data[3], so that bit stays in the result 0x1830201.
            byte[] data = new byte[8] { 0x01, 0x02, 0x83, 0x01, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            
            CANFragmentedUInt longVariable = new CANFragmentedUInt(25);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x1830201);
        }

        [Test]
        public void Test_Fragmented_4_bit_Shifted()
        {
            // With the field starting at bit 1, 0x03 is shifted right by one to 0b1; the set bit 0
            // lies below the field and is excluded, leaving 1.
            byte[] data = new byte[8] { 0x03, 0, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            CANFragmentedUInt longVariable = new CANFragmentedUInt(4);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 1;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);

            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 1);
        }
        [Test]
        public void Test_Fragmented_10_bit_Shifted()
        {
            // This payload is the unshifted 10-bit payload moved up one bit: 0x01FA02 >> 1 =
            // 0xFD01, masked to 10 bits gives the same 0x101.
            byte[] data = new byte[8] { 0x02, 0xFA, 0x01, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            CANFragmentedUInt longVariable = new CANFragmentedUInt(10);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 1;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x101);
        }

        [Test]
        public void Test_Fragmented_20_bit_Shifted()
        {
            // 0x01E60402 >> 1 = 0xF30201, and keeping 20 bits gives 0x030201, the same result as
            // the unshifted case.
            byte[] data = new byte[8] { 0x02, 0x04, 0xE6, 0x01, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            CANFragmentedUInt longVariable = new CANFragmentedUInt(20);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 1;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x030201);
        }

        [Test]
        public void Test_Fragmented_25_bit_Shifted()
        {
            // 0x03060402 >> 1 = 0x01830201, masked to 25 bits gives 0x1830201.
            byte[] data = new byte[8] { 0x02, 0x04, 0x06, 0x03, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            CANFragmentedUInt longVariable = new CANFragmentedUInt(25);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 1;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x1830201);
        }

        [Test]
        public void Test_Fragmented_58_bit()
        {
            // All eight bytes together read 0x0807060504030201; a 58-bit mask, 0x03FFFFFFFFFFFFFF,
            // clears the top six bits, so the 0x08 in the top byte drops out and
            // 0x0007060504030201 remains.
            byte[] data = new byte[8] { 
                0x01, 
                0x02, 
                0x03, 
                0x04, 
                0x05, 
                0x06, 
                0x07, 
                0x08 
            };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(58);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            // Both sides are compared as long because the literal needs more than 32 bits.
            Assert.AreEqual((long)longVariable.VariableValue, 0x07060504030201);
        }

        [Test]
        public void Test_Fragmented_58_bit_Shifted()
        {
            // Each byte doubles the previous test's payload, so the whole value is that payload
            // moved up one bit; the set bit of 0x10 sits at bit 60, above the field's bits 1 to
            // 58, and is excluded.
            byte[] data = new byte[8] { 0x02, 0x04, 0x06, 0x08, 0x0A, 0x0C, 0x0E, 0x10 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(58);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 1;

            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual((long)longVariable.VariableValue, 0x07060504030201);
        }

        [Test]
        public void Test_Fragmented_32_bit()
        {
            byte[] data = new byte[8] { 1, 0, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            // A 32-bit field at bit 0 covers bytes 0 to 3, which read as 1.
            CANFragmentedUInt longVariable = new CANFragmentedUInt(32);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 1);
        }

        [Test]
        public void Test_Fragmented_64_bit()
        {
            byte[] data = new byte[8] { 1, 0, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;
            // At 64 bits the field covers the whole payload, so the decoded value is the full
            // little-endian read of 01 00 00 00 00 00 00 00, which is 1.
            CANFragmentedUInt longVariable = new CANFragmentedUInt(64);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 1);
        }

        /// <summary>
        /// A width of 127 bits is larger than the 64-bit payload; the test expects
        /// UpdateVariableData to finish without throwing and the value to read 0, not the payload
        /// bytes.
        /// </summary>
        [Test]
        public void Test_Fragmented_OoB()
        {
            byte[] data = new byte[8] { 
                1, 
                2, 
                3, 
                4, 
                5, 
                6, 
                7, 
                8 
            };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(127);
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0);
        }

        /// <summary>
        /// The big-endian expectations below follow one rule: the field's bits are taken from the
        /// payload exactly as in the little-endian tests, then the first whole byte of that raw
        /// value becomes the most significant byte, and any leftover partial byte supplies the
        /// lowest bits. A single 4-bit nibble has no byte order to swap, so 4 stays 4.
        /// </summary>
        [Test]
        public void Test_Fragmented_BigEndian_4_bit()
        {
            byte[] data = new byte[8] { 4, 0, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(4);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 4);
        }

        [Test]
        public void Test_Fragmented_BigEndian_Shifted_4_bit()
        {
            // 0x10 >> 2 = 0x04, so bits 2 to 5 hold 4, matching the unshifted case.
            byte[] data = new byte[8] { 0x10, 0, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(4);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 2;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 4);
        }

        [Test]
        public void Test_Fragmented_BigEndian_10_bit()
        {
            // The raw 10 bits are 0x0257 & 0x3FF = 0x257; its low byte 0x57 becomes the top eight
            // bits and the leftover two bits 0b10 become the bottom two, so 0x57 << 2 | 2 = 0x15E.
            byte[] data = new byte[8] { 0x57, 0x02, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(10);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x15E);
        }

        [Test]
        public void Test_Fragmented_BigEndian_Shifted_10_bit()
        {
            // 0x04AE >> 1 = 0x257, the same raw value as the unshifted test, so the result is
            // again 0x15E.
            byte[] data = new byte[8] { 0xAE, 0x04, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(10);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 1;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x15E);
        }

        [Test]
        public void Test_Fragmented_BigEndian_20_bit()
        {
            // The raw 20 bits are 0x12030: bytes 0x30 and 0x20, then the nibble 0x1, combine as
            // 0x30 << 12 | 0x20 << 4 | 0x1 = 0x030201.
            byte[] data = new byte[8] { 0x30, 0x20, 0x01, 0, 0, 0, 0, 0};
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(20);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x030201);
        }

        [Test]
        public void Test_Fragmented_BigEndian_Shifted_20_bit()
        {
            // 0x090180 >> 3 = 0x12030, the same raw value as the unshifted 20-bit test, so the
            // same 0x030201 is expected.
            byte[] data = new byte[8] { 0x80, 0x01, 0x09, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(20);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 3;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x030201);
        }

        [Test]
        public void Test_Fragmented_BigEndian_28_bit()
        {
            // The raw 28 bits are 0x1203018: 0x18 << 20 | 0x30 << 12 | 0x20 << 4 | 0x1 =
            // 0x1830201.
            byte[] data = new byte[8] { 0x18, 0x30, 0x20, 0x01, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();

            message.CANMessageId = 0x104;
            CANFragmentedUInt longVariable = new CANFragmentedUInt(28);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x01830201);
        }

        [Test]
        public void Test_Fragmented_BigEndian_Shifted_28_bit()
        {
            // 0x090180C0 >> 3 = 0x01203018, which masked to 28 bits gives the same raw value as
            // the unshifted case.
            byte[] data = new byte[8] { 0xC0, 0x80, 0x01, 0x09, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(28);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 3;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x01830201);
        }

        [Test]
        public void Test_Fragmented_BigEndian_16_bit()
        {
            // With exactly two whole bytes there is no partial byte, so the result is a plain swap
            // of 0x1020 to 0x2010.
            byte[] data = new byte[8] { 0x20, 0x10, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(16);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);

            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x2010);
        }

        [Test]
        public void Test_Fragmented_BigEndian_Shifted_16_bit()
        {
            // 0x8100 >> 3 = 0x1020; as raw bytes 20 then 10, read most significant first, it gives
            // 0x2010.
            byte[] data = new byte[8] { 0x00, 0x81, 0, 0, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(16);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 3;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x2010);
        }

        [Test]
        public void Test_Fragmented_BigEndian_32_bit()
        {
            // Four whole bytes 80 40 20 10 read most significant first give 0x80402010.
            byte[] data = new byte[8] { 0x80, 0x40, 0x20, 0x10, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(32);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 0;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x80402010);
        }

        [Test]
        public void Test_Fragmented_BigEndian_Shifted_32_bit_3()
        {
            // 0x81020400 >> 3 = 0x10204080, whose bytes 80 40 20 10 read most significant first
            // give 0x80402010; the field's bits 3 to 34 reach into data[4], which is zero here.
            byte[] data = new byte[8] { 0x00, 0x04, 0x02, 0x81, 0, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(32);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 3;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x80402010);
        }

        [Test]
        public void Test_Fragmented_BigEndian_Shifted_32_bit_4()
        {
            // From bit 4 the field covers bits 4 to 35 across five bytes: 0x0102040800 >> 4 =
            // 0x10204080, giving the same 0x80402010.
            byte[] data = new byte[8] { 0x00, 0x08, 0x04, 0x02, 0x01, 0, 0, 0 };
            CANMessageSingle message = new CANMessageSingle();
            message.CANMessageId = 0x104;

            CANFragmentedUInt longVariable = new CANFragmentedUInt(32);
            longVariable.VariableEndianness = CANVariable.VariableDataEndianness.BIG;
            Console.WriteLine("Variable size: " + longVariable.VariableSize);
            CANMessageVariable messageVariable = new CANMessageVariable(message, longVariable);
            messageVariable.VariableStartBit = 4;
            message.MessageVariables.Add(messageVariable);
            message.UpdateVariableData(data);
            Console.WriteLine("Value now: " + longVariable.VariableValue);
            Assert.AreEqual(longVariable.VariableValue, 0x80402010);
        }
    }
}
