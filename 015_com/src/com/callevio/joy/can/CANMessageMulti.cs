/*
 * Holds a CAN message split into numbered segments, each with its own list of bit-positioned
 * variables, and converts a segment to and from raw bytes. AddSegment and RemoveSegment keep
 * segment ids running from zero in list order, and they keep the counter that the next new
 * segment's id comes from. ToByteArray packs the variables of the segment at a given list index
 * into one 64-bit value and trims it to the bytes used. UpdateVariableData goes the other way: it
 * takes the first received byte as the segment index and writes each decoded field back into that
 * segment's variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DorbeDex.gui;
using com.callevio.joy.helpers;
using System.Drawing.Design;
using System.ComponentModel;
using OrderedPropertyGrid;

namespace com.callevio.joy.can
{
    [Serializable]
    public class CANMessageMulti : CANMessage
    {
        /// <summary>
        /// _SegmentCounter keeps track of how many segments are currently in this message.
        /// </summary>
        protected int _SegmentCounter = 0;

        /// <summary>
        /// Segments in list order; ToByteArray and UpdateVariableData pick a segment by its
        /// position here, not by its SegmentId.
        /// </summary>
        private List<CANMessageSegment> _MessageSegments;

        [Editor(typeof(CANMessageSegmentCollectionEditor), typeof(UITypeEditor))]
        [PropertyOrder(4)]
        [DisplayName("Segments")]
        public List<CANMessageSegment> MessageSegments
        {
            get { return _MessageSegments; }
            // Replacing the list resets the counter to the list's size, so code that also sets the
            // counter must do it after assigning the list, as the constructor and Clone do.
            set { _MessageSegments = value; _SegmentCounter = _MessageSegments.Count; }
        }

        /// <summary>
        /// Gets the amount of segments present in this message.
        /// </summary>
        [DisplayName("Segment Id")]
        [PropertyOrder(3)]
        public int SegmentCounter
        {
            // Number of the next segment id to hand out. It equals the segment count after the
            // list setter or RemoveSegment has run, but the constructor can set it to any value.
            get { return _SegmentCounter; }
        }

        /// <summary>
        /// The counter is assigned after the list setter has reset it to zero, so segcounter wins:
        /// new CANMessageMulti(3) starts with no segments, and its first AddSegment gets id 3.
        /// </summary>
        public CANMessageMulti(int segcounter)
        {
            MessageSegments = new List<CANMessageSegment>();
            _SegmentCounter = segcounter;
        }

        public CANMessageMulti() : this(0) { }

        public CANMessageSegment AddSegment()
        {
            // Post-increment gives the new segment the current counter value as its id, so with a
            // counter of 2 the segment gets id 2 and the counter becomes 3.
            CANMessageSegment segment = new CANMessageSegment(this, _SegmentCounter++);
            // Each new segment starts with a header bound to the shared CANSegment.Segment
            // variable at start bit 0. ToByteArray's UINT8 branch writes the segment index into it
            // instead of a stored value, and UpdateVariableData reads the index from the first
            // byte.
            CANMessageVariable segheader = new CANMessageVariableSegment(this, CANSegment.Segment);
            segheader.VariableStartBit = 0;
            segment.MessageVariables.Add(segheader);
            MessageSegments.Add(segment);
            return segment;
        }

        /// <summary>
        /// This function removes the supplied segment, and resequences the segments list
        /// </summary>
        /// <param name="segment"></param>
        public void RemoveSegment(CANMessageSegment segment)
        {
            //remove it
            MessageSegments.Remove(segment);
            // Sorting before renumbering means the new ids follow the order SortSegments gives. If
            // the segment was not in the list, Remove takes nothing out, but the list is still
            // sorted and renumbered.
            MessageSegments.Sort(new SortSegments());

            //resequence the messages we have
            int pcount = 0;
            // Renumbers the sorted list to 0, 1, 2 and so on. Ids that already match their
            // position are skipped until the first gap, and after that every segment takes pcount.
            // Example: ids 0, 1, 3, 4 after removing 2; 0 and 1 match, the comparison at 3 has
            // already bumped pcount to 3, so it is stepped back to 2 and 3 becomes 2, then 4
            // becomes 3, leaving pcount at 4.
            bool sequencehasbeenbroken = false;
            foreach (CANMessageSegment p in MessageSegments)
            {
                if (!sequencehasbeenbroken)
                {
                    if (pcount++ == p.SegmentId)
                    {
                        continue;
                    }
                    else
                    {
                        sequencehasbeenbroken = true;
                        pcount--;
                        p.SegmentId = pcount++;
                    }
                }
                else
                    p.SegmentId = pcount++;
            }


            // pcount now equals the number of segments left, so the next AddSegment continues the
            // sequence; an empty list gives 0.
            _SegmentCounter = pcount;
        }

        /// <summary>
        /// Clone method, overrides base method, declared in CANMessage to clone.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            CANMessageMulti obj = (CANMessageMulti)this.MemberwiseClone();
            // MemberwiseClone would share the segment list, so a new list of cloned segments is
            // built to keep the copy independent. The counter is copied after the list, whose
            // setter resets it.
            obj.MessageSegments = new List<CANMessageSegment>();
            foreach (CANMessageSegment segment in this.MessageSegments.ToList())
            {
                obj.MessageSegments.Add((CANMessageSegment)segment.Clone());
            }
            obj._SegmentCounter = this.SegmentCounter;
            return obj;
        }

        /// <summary>
        /// Packs one segment's variables into a little-endian 64-bit value, with a big-endian
        /// variable's bytes reversed in its slot, and returns only the bytes used. Returns null
        /// when the segment index is out of range.
        /// </summary>
        public byte[] ToByteArray(int segment)
        {
            List<CANMessageVariable> list = null;
            // segment is a position in MessageSegments, from 0 to Count - 1. Any other value
            // returns null, and so does every value when the list is empty.
            if (segment >= 0 && segment <= (this.MessageSegments.Count - 1))
            {
                list = this.MessageSegments[segment].MessageVariables;
            }
            else return null;

            MemoryStream stream = new MemoryStream();
            int CANID = this.CANMessageId;

            // Last bit used by any variable, which is start bit plus size minus one: a 16-bit
            // variable at start bit 8 gives 23. It only moves up, and every variable counts,
            // including types with no packing branch below, which leave rawdata unchanged.
            int highestbit = 0;
            // Starts at zero on each call, so bits that no variable covers are zero in the result.
            // C# uses only the low six bits of a shift count on UInt64, so each variable must lie
            // within bits 0 to 63.
            UInt64 rawdata = 0;
            byte[] data = null;

            /* We must make sure the bits that arent to be used are Zero, this information is stored in 
             * an Int64 bit-twiddlying won't work on floats or doubles*/

            foreach (CANMessageVariable variable in list)
            {
                // A boolean only ORs in its one bit, without clearing the slot first, so it can
                // set a bit but cannot clear a bit that an earlier variable wrote.
                if (variable.Variable.VariableType == CANVariableType.BOOLEAN)
                {
                    CANBoolean var = (CANBoolean)variable.Variable;
                    UInt64 value = (var.VariableValue) ? (UInt64)1 : (UInt64)0;
                    UInt64 setbit = (UInt64)(value << variable.VariableStartBit);
                    rawdata |= setbit;
                    Console.WriteLine("raw: " + String.Format("{0:X}", rawdata) + " @ " + variable.VariableStartBit);
                }
                else if (variable.Variable.VariableType == CANVariableType.INT8)
                {
                    CANInt8 var = (CANInt8)variable.Variable;
                    Console.WriteLine("CANInt8 value: " + var.VariableValue);
                    // Casting a negative value to UInt64 sign-extends it, so the mask keeps only
                    // the low byte: -1 becomes 0xFF.
                    UInt64 value = (UInt64)var.VariableValue & 0xFF; /* configure our value by masking it */
                    UInt64 valueConverted = value << variable.VariableStartBit; /* shift bits into the correct order */

                    /*
                     * Keep whatever RawData currently holds (the segment header and the other
                     * variables) and clear only the bits we are inserting the CANInt8's bits into.
                     */

                    UInt64 mask = ~((UInt64)0xFF << variable.VariableStartBit); /* zeroes at the bits we are inserting, ones elsewhere */
                    // Clearing the slot before ORing lets a variable overwrite whatever earlier
                    // variables left in the same bits. With start bit 8 the mask is all ones
                    // except bits 8 to 15.
                    rawdata &= mask;
                    rawdata |= valueConverted;
                }
                else if (variable.Variable.VariableType == CANVariableType.INT16)
                {
                    Console.WriteLine("PRE-RAW Value : " + String.Format("{0:X}", rawdata));
                    int bytesOccupied = variable.VariableStartBit / 8;
                    //we want to configure our value by masking the negative part off
                    CANInt16 var = (CANInt16)variable.Variable;
                    Console.WriteLine("CANInt16 value: " + var.VariableValue + " startbit: " + variable.VariableStartBit);
                    // Same masking for two bytes: -2 becomes 0xFFFE.
                    UInt64 value = (UInt64)var.VariableValue & 0xFFFF;
                    // A big-endian 16-bit value has its two bytes reversed before shifting, so
                    // 0x1234 is packed as 0x3412.
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) value = BitShuffler.SwapBytes(value, 2);
                    Console.WriteLine("CANInt16 converted : " + String.Format("{0:X}", value));
                    // Example: little-endian 0x1234 at start bit 8 gives 0x123400, which ends up
                    // as the bytes 00 34 12.
                    UInt64 valueConverted = value << variable.VariableStartBit;
                    Console.WriteLine("CANInt16 converted : " + String.Format("{0:X}", valueConverted));
                    UInt64 mask = ~((UInt64)0xFFFF << variable.VariableStartBit); /* zeroes at the bits we are inserting, ones elsewhere */
                    rawdata &= mask;
                    Console.WriteLine("mask: " + String.Format("{0:X}", mask));
                    rawdata |= valueConverted;
                    Console.WriteLine("RAW Value : " + String.Format("{0:X}", rawdata));
                }
                else if (variable.Variable.VariableType == CANVariableType.INT32)
                {
                    CANInt32 var = (CANInt32)variable.Variable;
                    Console.WriteLine("CANInt32 value: " + var.VariableValue);
                    //we want to configure our value by masking the negative part off
                    UInt64 value = (UInt64)var.VariableValue & 0xFFFFFFFF;
                    // Four-byte reversal for big-endian values, as in the 16-bit case.
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) value = BitShuffler.SwapBytes(value, 4);
                    UInt64 valueConverted = value << variable.VariableStartBit;
                    UInt64 mask = ~((UInt64)0xFFFFFFFF << variable.VariableStartBit); /* zeroes at the bits we are inserting, ones elsewhere */
                    Console.WriteLine("mask: " + String.Format("{0:X}", mask));
                    rawdata &= mask;
                    rawdata |= valueConverted;
                    Console.WriteLine("RAW Value : " + String.Format("{0:X}", rawdata));
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT8)
                {
                    CANUInt8 var = (CANUInt8)variable.Variable;
                    Console.WriteLine("CANUInt8 value: " + var.VariableValue);
                    // The segment header carries the number of the segment being packed.
                    UInt64 value = (variable.Variable == CANSegment.Segment) ? (UInt64)segment : (UInt64)var.VariableValue & 0xFF;
                    UInt64 valueConverted = value << variable.VariableStartBit;
                    UInt64 mask = ~((UInt64)0xFF << variable.VariableStartBit); /* zeroes at the bits we are inserting, ones elsewhere */

                    rawdata &= mask;
                    rawdata |= valueConverted;
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT16)
                {
                    CANUInt16 var = (CANUInt16)variable.Variable;
                    Console.WriteLine("CANUint16 value: " + var.VariableValue);
                    UInt64 value = (UInt64)var.VariableValue & 0xFFFF;
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) value = BitShuffler.SwapBytes(value, 2);
                    UInt64 valueConverted = value << variable.VariableStartBit;
                    UInt64 mask = ~((UInt64)0xFFFF << variable.VariableStartBit); /* zeroes at the bits we are inserting, ones elsewhere */

                    rawdata &= mask;
                    rawdata |= valueConverted;
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT32)
                {
                    CANUInt32 var = (CANUInt32)variable.Variable;
                    Console.WriteLine("CANUInt32 value: " + var.VariableValue);
                    UInt64 value = var.VariableValue & 0xFFFFFFFF;
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) value = BitShuffler.SwapBytes(value, 4);
                    UInt64 valueConverted = value << variable.VariableStartBit;
                    UInt64 mask = ~((UInt64)0xFFFFFFFF << variable.VariableStartBit); /* zeroes at the bits we are inserting, ones elsewhere */
                    rawdata &= mask;
                    rawdata |= valueConverted;
                }
                else if (variable.Variable.VariableType == CANVariableType.FLOAT32)
                {
                    CANFloat32 var = (CANFloat32)variable.Variable;
                    Console.WriteLine("CANUInt32 value: " + var.VariableValue);
                    Byte[] converttmp = BitConverter.GetBytes(var.VariableValue);
                    // Reads the float's four bytes back as an integer to get its IEEE 754 bit
                    // pattern with no numeric conversion, so 1.0f packs as 0x3F800000 rather than
                    // 1.
                    UInt64 value = BitConverter.ToUInt32(converttmp, 0); /* IEEE single bits */
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) value = BitShuffler.SwapBytes(value, 4);
                    Console.WriteLine("Convert UINT32 value: " + String.Format("{0:X}",value));
                    UInt64 valueConverted = value << variable.VariableStartBit;
                    UInt64 mask = ~((UInt64)0xFFFFFFFF << variable.VariableStartBit); /* zeroes at the bits we are inserting, ones elsewhere */
                    rawdata &= mask;
                    rawdata |= valueConverted;
                }
                //update the bit variables
                if (highestbit < variable.VariableStartBit + variable.Variable.VariableSize)
                    highestbit = variable.VariableStartBit + variable.Variable.VariableSize - 1;
                Console.WriteLine("StartBit " + variable.VariableStartBit + " Size: " + variable.Variable.VariableSize + " HighestBit: " + highestbit);
                
            }
            /* We only want to use as many bytes as we need to */

            int highestbyte = highestbit / 8 + 1;
            // highestbit / 8 + 1 counts the bytes up to and including the last used bit: 23 gives
            // 3 bytes, and an empty variable list still gives 1.
            data = new byte[highestbyte];
            Console.WriteLine("Highestbyte " + highestbyte);
            // BitConverter.GetBytes writes the 64-bit value in the machine's byte order, which is
            // little-endian on common platforms, so the low bits come first and only the leading
            // highestbyte bytes are kept. A highestbit past 63 would ask Array.Copy for more than
            // its 8 bytes and throw.
            Array.Copy(BitConverter.GetBytes(rawdata), data, highestbyte);
            return data;
        }

        public void UpdateVariableData(Byte[] data)
        {
            // The first byte is the segment index, the counterpart of the header that ToByteArray
            // writes at start bit 0; data must hold at least one byte.
            byte segid = data[0];
            // The byte is promoted to int, so with no segments Count - 1 is -1 and every frame
            // returns here. An index past the last segment is ignored without error.
            if (segid > (MessageSegments.Count - 1)) return;

            List<CANMessageVariable> variables = MessageSegments[segid].MessageVariables;

            foreach (CANMessageVariable variable in variables)
            {
                
                if (variable.Variable.VariableType == CANVariableType.BOOLEAN)
                {
                    // Picks the byte and the bit that hold the flag: start bit 10 reads bit 2 of
                    // data[1].
                    int bytesOccupied = variable.VariableStartBit / 8;
                    int offset = (variable.VariableStartBit % 8);
                    int bitAtStart = (data[bytesOccupied] >> offset) & 0x1;
                    ((variable.Variable as CANBoolean).VariableValue) = (bitAtStart == 0) ? (bool)false : (bool)true;
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT8)
                {
                    // Reads the whole byte that contains the start bit and ignores any offset
                    // within it, so only start bits that are multiples of 8 match what ToByteArray
                    // packed.
                    int bytesOccupied = variable.VariableStartBit / 8;
                    byte tmp = (byte)data[bytesOccupied];
                    (variable.Variable as CANUInt8).VariableValue = tmp;
                }
                else if (variable.Variable.VariableType == CANVariableType.INT8)
                {
                    //segment id has already been dealt with, move onto the next
                    if (variable.Variable == CANSegment.Segment)
                        continue;

                    int bytesOccupied = variable.VariableStartBit / 8;
                    // In the default unchecked context the cast reinterprets the byte as signed,
                    // so 0xFF becomes -1.
                    SByte tmp = (SByte)data[bytesOccupied];
                    (variable.Variable as CANInt8).VariableValue = tmp;

                }
                else if (variable.Variable.VariableType == CANVariableType.UINT16)
                {
                    // Multi-byte fields also start at the byte that contains the start bit. LITTLE
                    // uses BitShuffler's default overload, and any other endianness passes
                    // Endianness.BIG.
                    int bytesOccupied = variable.VariableStartBit / 8;
                    UInt16 tmp = 0;
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        tmp = BitShuffler.ToUInt16(data, bytesOccupied);
                    }
                    else
                    {
                        tmp = BitShuffler.ToUInt16(data, bytesOccupied, BitShuffler.Endianness.BIG);
                    }

                    (variable.Variable as CANUInt16).VariableValue = tmp; ;
                }
                else if (variable.Variable.VariableType == CANVariableType.INT16)
                {
                    int bytesOccupied = variable.VariableStartBit / 8;
                    Int16 tmp = 0;
                    
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        tmp = BitShuffler.ToInt16(data, bytesOccupied);
                    }
                    else
                    {
                        tmp = BitShuffler.ToInt16(data, bytesOccupied, BitShuffler.Endianness.BIG);
                    }
                    (variable.Variable as CANInt16).VariableValue = tmp;

                }
                else if (variable.Variable.VariableType == CANVariableType.UINT32)
                {

                    int bytesOccupied = variable.VariableStartBit / 8;
                    UInt32 tmp = 0;
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        tmp = BitShuffler.ToUInt32(data, bytesOccupied);
                    }
                    else
                    {
                        tmp = BitShuffler.ToUInt32(data, bytesOccupied, BitShuffler.Endianness.BIG);
                    }

                    (variable.Variable as CANUInt32).VariableValue = tmp; ;
                }
                else if (variable.Variable.VariableType == CANVariableType.INT32)
                {
                    int bytesOccupied = variable.VariableStartBit / 8;
                    Int32 tmp = 0;

                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        tmp = BitShuffler.ToInt32(data, bytesOccupied);
                    }
                    else
                    {
                        tmp = BitShuffler.ToInt32(data, bytesOccupied, BitShuffler.Endianness.BIG);
                    }
                    (variable.Variable as CANInt32).VariableValue = tmp;
                }
                else if (variable.Variable.VariableType == CANVariableType.FLOAT32)
                {

                    int bytesOccupied = variable.VariableStartBit / 8;
                    Single tmp = 0;
                    // As with the integer types, the variable's byte order picks the BitShuffler
                    // overload that decodes the four bytes.
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        tmp = BitShuffler.ToFloat32(data, bytesOccupied);
                    }
                    else
                    {
                        tmp = BitShuffler.ToFloat32(data, bytesOccupied, BitShuffler.Endianness.BIG);
                    }
                    (variable.Variable as CANFloat32).VariableValue = tmp;
                }
                else if (variable.Variable.VariableType == CANVariableType.FLOAT64)
                {
                    int bytesOccupied = variable.VariableStartBit / 8;
                    Double tmp = BitConverter.ToDouble(data, bytesOccupied);
                }
                else if (variable.Variable.VariableType == CANVariableType.LOOKUPUINT16)
                {
                    // Decoded the same way as UINT16, then stored in the lookup variable.
                    int bytesOccupied = variable.VariableStartBit / 8;
                    UInt16 tmp = 0;
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        tmp = BitShuffler.ToUInt16(data, bytesOccupied);
                    }
                    else
                    {
                        tmp = BitShuffler.ToUInt16(data, bytesOccupied, BitShuffler.Endianness.BIG);
                    }
                    System.Console.WriteLine("{0}", variable.Variable.VariableName);
                    System.Console.WriteLine("{0}", tmp);
                    (variable.Variable as CANLookUpUInt16).VariableValue = tmp;
                }
                else
                {
                    // Types with no branch here leave their variable unchanged.
                    System.Console.WriteLine("Cannot handle this type of variable yet...");
                }
            }
        }
    }
}
