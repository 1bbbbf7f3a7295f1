using com.callevio.joy.gui;
using OrderedPropertyGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;

using System.Drawing.Design;
using com.callevio.joy.helpers;

namespace com.callevio.joy.can
{
    /// <summary>
    /// Message whose variables are packed into one 64-bit accumulator on send and read back at
    /// their start bits on receive.
    /// </summary>
    [Serializable]
    public class CANMessageSingle : CANMessage
    {
        #region private members

        private List<CANMessageVariable> messageVariables;

        #endregion

        #region constructors

        public CANMessageSingle()
        {
            this.MessageVariables = new List<CANMessageVariable>();
        }

       
        #endregion

        #region public MessageVariables property

        /// <summary>
        /// Returns the list of messages belonging to a CAN message.
        /// </summary>
        [Editor(typeof(CANMessageCollectionEditor), typeof(UITypeEditor))]
        [PropertyOrder(4)]
        [DisplayName("Variables")]
        public List<CANMessageVariable> MessageVariables
        {

            get { return messageVariables; }
            set { messageVariables = value; }

        }

        #endregion

        #region overridden methods

        public override Object Clone()
        {
            CANMessageSingle clone = this.MemberwiseClone() as CANMessageSingle;
            
            clone.MessageVariables = new List<CANMessageVariable>();
            foreach ( CANMessageVariable variable in this.MessageVariables.ToList() )
            {
                
                clone.MessageVariables.Add((com.callevio.joy.can.CANMessageVariable)variable.CloneWithMessage(clone));
            }
            return clone;
        }

        /// <summary>
        /// Packs every variable into a 64-bit value at its start bit and returns only the low bytes
        /// that hold the highest used bit, little-endian as BitConverter gives them on x86; a
        /// big-endian variable's bytes are reversed in its slot. A variable whose start bit plus size exceeds 64 is lost, because C# takes a ulong shift
        /// count modulo 64.
        /// </summary>
        public byte[] ToByteArray()
        {
            MemoryStream m = new MemoryStream();
           
            Int32 reqLength = this.CANMessageId;
            int highestBitIndex = 0;
            ulong mask;
            ulong rawValue = 0;
            ulong converted;
            ulong shifted;
            byte[] converter = null;
            

            // Each numeric branch clears its own slot in the accumulator before ORing in its bits.
            foreach (CANMessageVariable variable in this.MessageVariables)
            {

                // Booleans are only ORed in, never masked, so a set bit already in the accumulator
                // stays set.
                if (variable.Variable.VariableType == CANVariableType.BOOLEAN)
                {
                    CANBoolean boolVar = (CANBoolean)variable.Variable;
                    converted = (ulong)((boolVar.VariableValue) ? 1 : 0);
                    shifted = converted << variable.VariableStartBit;

                    rawValue |= shifted;
                    Console.WriteLine("raw: " + string.Format("{0:X}", rawValue) + " @ " + variable.VariableStartBit);
                }
                else if (variable.Variable.VariableType == CANVariableType.INT8)
                {
                    CANInt8 intVar = (CANInt8)variable.Variable;
                    Console.WriteLine("CANInt8 value: " + intVar.VariableValue);
                    converted = (ulong)(intVar.VariableValue & 0xFF);//Numeric part
                    shifted = converted << variable.VariableStartBit;

                    mask = ~(0xFFUL << variable.VariableStartBit); //Zeroes at the slot, ones elsewhere

                    rawValue &= mask;
                    rawValue |= shifted;
                }
                else if (variable.Variable.VariableType == CANVariableType.INT16)
                {
                    Console.WriteLine("PRE-RAW Value : " + string.Format("{0:X}", rawValue));
                    int byteStartIndex = variable.VariableStartBit / 8;

                    CANInt16 intVar = (CANInt16)variable.Variable;
                    Console.WriteLine("CANInt16 value: " + intVar.VariableValue + " startbit: " + variable.VariableStartBit);
                    // Masking to 16 bits drops the sign extension of a negative value, e.g. -2
                    // becomes 0xFFFE before shifting.
                    converted = (ulong)(intVar.VariableValue & 0xFFFF); //Numeric part
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) converted = BitShuffler.SwapBytes(converted, 2);
                    Console.WriteLine("CANInt16 converted : " + string.Format("{0:X}", converted));
                    shifted = converted << variable.VariableStartBit;
                    Console.WriteLine("CANInt16 converted : " + string.Format("{0:X}", shifted));
                    mask = ~(0xFFFFUL << variable.VariableStartBit); //Zeroes at the slot, ones elsewhere
                    
                    rawValue &= mask;
                    Console.WriteLine("mask: " + string.Format("{0:X}", mask));
                    rawValue |= shifted;
                    
                    Console.WriteLine("RAW Value : " + string.Format("{0:X}", rawValue));
                }
                else if (variable.Variable.VariableType == CANVariableType.INT32)
                {
                    CANInt32 uintVar = (CANInt32)variable.Variable;
                    Console.WriteLine("CANInt32 value: " + uintVar.VariableValue);
                    // Negative values are masked to their 32-bit two's complement form, e.g. -1
                    // becomes 0xFFFFFFFF.
                    converted = (ulong)(uintVar.VariableValue & 0xFFFFFFFF);//Numeric part
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) converted = BitShuffler.SwapBytes(converted, 4);
                    shifted = converted << variable.VariableStartBit;

                    mask = ~(0xFFFFFFFFUL << variable.VariableStartBit); //Zeroes at the slot, ones elsewhere

                    Console.WriteLine("mask: " + string.Format("{0:X}", mask));
                    rawValue &= mask;
                    rawValue |= shifted;
                    Console.WriteLine("RAW Value : " + string.Format("{0:X}", rawValue));
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT8)
                {
                    CANUInt8 intVar = (CANUInt8)variable.Variable;
                    Console.WriteLine("CANUInt8 value: " + intVar.VariableValue);
                    converted = (ulong)(intVar.VariableValue & 0xFF);//Numeric part
                    shifted = converted << variable.VariableStartBit;

                    mask = ~(0xFFUL << variable.VariableStartBit); //Zeroes at the slot, ones elsewhere

                    rawValue &= mask;
                    rawValue |= shifted;
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT16)
                {
                    CANUInt16 intVar = (CANUInt16)variable.Variable;
                    Console.WriteLine("CANUint16 value: " + intVar.VariableValue);
                    converted = (ulong)(intVar.VariableValue & 0xFFFF);//Numeric part
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) converted = BitShuffler.SwapBytes(converted, 2);
                    shifted = converted << variable.VariableStartBit;

                    mask = ~(0xFFFFUL << variable.VariableStartBit); //Zeroes at the slot, ones elsewhere

                    rawValue &= mask;
                    rawValue |= shifted;
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT32)
                {
                    CANUInt32 intVar = (CANUInt32)variable.Variable;
                    Console.WriteLine("CANUInt32 value: " + intVar.VariableValue);
                    converted = (ulong)(intVar.VariableValue & 0xFFFFFFFF);//Numeric part
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) converted = BitShuffler.SwapBytes(converted, 4);
                    shifted = converted << variable.VariableStartBit;

                    mask = ~(0xFFFFFFFFUL << variable.VariableStartBit); //Zeroes at the slot, ones elsewhere

                    rawValue &= mask;
                    rawValue |= shifted;
                }
                else if (variable.Variable.VariableType == CANVariableType.FLOAT32)
                {
                    CANFloat32 floatVar = (CANFloat32)variable.Variable;
                    Console.WriteLine("CANUInt32 value: " + floatVar.VariableValue);

                    byte[] floatBytes = BitConverter.GetBytes(floatVar.VariableValue);
                    converted = (ulong)BitConverter.ToUInt32(floatBytes, 0); //IEEE single bits
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.BIG) converted = BitShuffler.SwapBytes(converted, 4);
                    Console.WriteLine("Convert UINT32 value: " + string.Format("{0:X}",converted));
                   
                    shifted = converted << variable.VariableStartBit;

                    mask = ~(0xFFFFFFFFUL << variable.VariableStartBit); //Zeroes at the slot, ones elsewhere

                    rawValue &= mask;
                    rawValue |= shifted;
                    
                }

                // The condition compares against start plus size while the stored value is start
                // plus size minus 1, so highestBitIndex ends as the highest bit index used. With
                // no variables it stays 0.
                if (highestBitIndex < (variable.VariableStartBit + variable.Variable.VariableSize))
                    highestBitIndex = (variable.VariableStartBit + variable.Variable.VariableSize) - 1;
                Console.WriteLine("StartBit " + variable.VariableStartBit + " Size: " + variable.Variable.VariableSize + " HighestBit: " + highestBitIndex);
            
            }
            // Whole bytes covering bits 0 to highestBitIndex; e.g. highest bit 15 gives 2 bytes,
            // highest bit 8 gives 2 bytes, highest bit 7 gives 1 byte.
            int reqBytes = highestBitIndex / 8 + 1;

            converter = new byte[reqBytes];

            Console.WriteLine("Highestbyte " + reqBytes);
            // Copies the low reqBytes bytes of the accumulator; reqBytes above 8 throws because
            // GetBytes on a ulong returns only 8 bytes.
            Array.Copy(BitConverter.GetBytes(rawValue),
                converter, reqBytes);

            return converter;
        }

        /// <summary>
        /// Decodes received data into each variable by its start bit, type and endianness. Indexes
        /// past the end of data throw, except for FRAGUINT32, which is set to 0, and MACADDR, whose
        /// missing bytes are filled with 0.
        /// </summary>
        public void UpdateVariableData(byte[] data)
        {
            foreach (CANMessageVariable variable in this.MessageVariables)
            {
                
                if (variable.Variable.VariableType == CANVariableType.BOOLEAN)
                {
                    // Bits count from the least significant bit of each byte, so start bit 10
                    // reads bit 2 of data[1].
                    Int32 byteIndex = variable.VariableStartBit / 8; //BIT offset in bytes
                    Int32 bitIndex = variable.VariableStartBit % 8; //Shift offset in bits
                    Int32 val = ((data[byteIndex] >> bitIndex) & 0x01); //Get specific bit out from byte


                    ((CANBoolean)variable.Variable).VariableValue = ((val == 0) ? false : true);


                }
                else if (variable.Variable.VariableType == CANVariableType.UINT8)
                {

                    // The start bit is rounded down to a byte; any bit offset inside the byte is
                    // ignored for 8, 16 and 32-bit types and floats.
                    Int32 byteIndex = variable.VariableStartBit / 8;
                    byte val = data[byteIndex];  //As is UInt
                    //We don't need to care about endianness here since one byte doesn't have such since a 1-byte variable requires its place in a byte
                    ((CANUInt8)variable.Variable).VariableValue = val;
                }
                else if (variable.Variable.VariableType == CANVariableType.INT8)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    sbyte val = (sbyte)data[byteIndex]; //As is Int
                    //We don't need to care about endianness here since one byte doesn't have such since a 1-byte variable requires its place in a byte
                    ((CANInt8)variable.Variable).VariableValue = (sbyte)val;
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT16)
                {
                    Int32 byteIndex = variable.VariableStartBit / 8;
                    UInt16 val = 0; //As is UInt


                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        val = BitShuffler.ToUInt16(data, byteIndex);
                    }
                    else
                    {
                       
                        val = BitShuffler.ToUInt16(data, byteIndex, BitShuffler.Endianness.BIG);
                    }

                    ((CANUInt16)variable.Variable).VariableValue = val;
                }
                else if (variable.Variable.VariableType == CANVariableType.INT16)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    Int16 val = 0;


                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        val = BitShuffler.ToInt16(data, byteIndex);
                    }
                    else
                    {

                        val = BitShuffler.ToInt16(data, byteIndex, BitShuffler.Endianness.BIG);
                    }

                    ((CANInt16)variable.Variable).VariableValue = val;
                }
                else if (variable.Variable.VariableType == CANVariableType.UINT32)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    uint val = 0;

                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        val = BitShuffler.ToUInt32(data, byteIndex);
                    }
                    else
                    {
                        val = BitShuffler.ToUInt32(data, byteIndex, BitShuffler.Endianness.BIG);
                    }
                    ((CANUInt32)variable.Variable).VariableValue = (uint)val;

                }
                else if (variable.Variable.VariableType == CANVariableType.INT32)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    Int32 val = 0;
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        val = BitShuffler.ToInt32(data, byteIndex);
                    }
                    else
                    {
                        val = BitShuffler.ToInt32(data, byteIndex, BitShuffler.Endianness.BIG);
                    }
                    ((CANInt32)variable.Variable).VariableValue = (Int32)val;
                }

                else if (variable.Variable.VariableType == CANVariableType.FLOAT32)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    float val = 0;

                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        val = BitShuffler.ToFloat32(data, byteIndex);
                    }
                    else
                    {
                        val = BitShuffler.ToFloat32(data, byteIndex, BitShuffler.Endianness.BIG);
                    }
                    ((CANFloat32)variable.Variable).VariableValue = (float)val;
                }
                else if (variable.Variable.VariableType == CANVariableType.FLOAT64)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    // The value is decoded but never assigned to the variable.
                    Double val = BitConverter.ToDouble(data, byteIndex); //As is Value
                }
                else if (variable.Variable.VariableType == CANVariableType.LOOKUPUINT16)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    UInt16 val = 0;
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        val = BitShuffler.ToUInt16(data, byteIndex);
                    }
                    else
                    {
                        val = BitShuffler.ToUInt16(data, byteIndex, BitShuffler.Endianness.BIG);
                    }
                    ((CANLookUpUInt16)variable.Variable).VariableValue = (UInt16)val;
                }
                else if (variable.Variable.VariableType == CANVariableType.FRAGUINT32)
                {
                    // Fragmented value: any bit size up to MAX_BIT_SIZE, starting at any bit,
                    // possibly spanning bytes.
                    Int32 byteIndex = variable.VariableStartBit / 8;

                    int varBitSize = variable.Variable.VariableSize;

                    // Bytes spanned from the start bit's offset in its byte; e.g. 12 bits at start
                    // bit 4 gives 2 bytes, and 12 bits at start bit 6 (bits 6 to 17) gives 3.
                    int varByteSize = ((variable.VariableStartBit % 8 + varBitSize) / 8);

                    if ((variable.VariableStartBit % 8 + varBitSize) % 8 != 0)
                        varByteSize++;

                    int varShiftOffset = variable.VariableStartBit % 8;

                    // A frame too short to hold the field sets the value to 0 and skips it instead
                    // of throwing.
                    if (byteIndex + varByteSize > data.Length)
                    {
                        ((CANFragmentedUInt)variable.Variable).VariableValue = 0;
                        continue;
                    }

                    ulong val = 0;

                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        byte[] buffer = new byte[varByteSize];

                        int count = 0;
                        // Little-endian: byte k of the field goes to bits 8k to 8k+7 before the
                        // bit offset is shifted away.
                        for (int i = byteIndex; i < byteIndex + varByteSize; i++)
                        {
                            buffer[count] = data[i];

                            val |= ((ulong)data[i]) << (count * 8);
                            count++;
                        }
                        //Shift to right to get rid of the first few bits
                        if (varShiftOffset != 0)
                        {
                            val >>= varShiftOffset;
                        }
                        //RIDS all unnecessary bits beyond the variable size, e.g. sometimes the byte array might contain number such as 0xC0001047, which has too many bits, so we
                        //need to cut them out.
                        if (varBitSize < CANFragmentedUInt.MAX_BIT_SIZE)
                        {
                            // Example: 4 bits gives mask 0xF. At MAX_BIT_SIZE no mask is applied,
                            // which also avoids a full-width shift that would wrap modulo 64.
                            ulong bitMask = (((ulong)1) << varBitSize) - 1; //Will be something like 0000000000001111 for 4 bits for example
                            val &= bitMask;
                        }

                    }
                    else
                    {
                        //Do this the hard way, since variable bit size might be 4, return 0001 from 1110000123123 (where numbers represent different variables) for example
                        int varByteShiftIndex = 0;
                        // Big-endian: bytes are walked from the last one back to the first, and
                        // bits shifted out of each byte are carried into the next one read.
                        int lastByteBits = varBitSize % 8;
                        int lastByteExtraBits = lastByteBits + varShiftOffset;//If 0, then don't modify anything on the last byte

                        int finalIndex = byteIndex + varByteSize - 1;
                        byte prevOverflowByte = 0;
                        for (int i = finalIndex; i >= byteIndex; i--)
                        {
                            if (i == finalIndex)
                            {
                                //For the lastmost byte, we only need to shift the value
                                byte val2 = (byte)((1 << lastByteExtraBits) - 1);
                                // When lastByteBits plus the offset is 0, the last byte is a full
                                // byte taken whole, and later bytes move up by 8 bits.
                                if (lastByteExtraBits == 0)
                                {
                                    val2 = 0xFF;
                                    varByteShiftIndex++;
                                }
                                val |= (ulong)((val2 & data[i]) >> varShiftOffset);
                                //In addition, we must also save those items that got shifted out into the next item (in reverse order)
                                if (varShiftOffset != 0)
                                {
                                    // The low offset bits of this byte are the bits carried into
                                    // the byte read next.
                                    byte shiftMask = (byte)((1 << varShiftOffset) - 1); //this gets the overflowing bits

                                    prevOverflowByte = (byte)(shiftMask & data[i]);
                                }

                            }
                            else if (i == byteIndex)
                            {
                                //read 8 bits, shift them to right and finish.
                                byte val3 = (byte)(data[i] >> varShiftOffset);

                                //If we overflow, we need to add the remainder to here as well
                                if (varShiftOffset != 0)
                                {
                                    val3 |= (byte)(prevOverflowByte << (8 - varShiftOffset));
                                }
                                // Each earlier byte goes above the bits already collected, at 8
                                // bits per full byte plus lastByteBits.
                                val |= ((ulong)val3) << (varByteShiftIndex * 8 + lastByteBits);
                                varByteShiftIndex++;

                            }
                            else
                            {
                                //this is the normal case where we need both shifting and also switch to next byte
                                byte val3 = (byte)(data[i] >> varShiftOffset);

                                //If we overflow, we need to add the remainder to here as well
                                if (varShiftOffset != 0)
                                {
                                    val3 |= (byte)(prevOverflowByte << (8 - varShiftOffset));

                                    //Calculate the overflow for next byte
                                    byte shiftMask = (byte)((1 << varShiftOffset) - 1); //this gets the overflowing bits

                                    prevOverflowByte = (byte)(shiftMask & data[i]);
                                }
                                val |= ((ulong)val3) << (varByteShiftIndex * 8 + lastByteBits);
                                varByteShiftIndex++;

                            }
                        }

                    }


                    ((CANFragmentedUInt)variable.Variable).VariableValue = val;
                }
                else if (variable.Variable.VariableType == CANVariableType.MACADDR)
                {
                    Int32 byteIndex = variable.VariableStartBit / 8;
                    byte[] buffer = new byte[6];
                    if (variable.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                    {
                        int index = 0;
                        // Little-endian address: the first data byte becomes the last address
                        // byte, so the six bytes come out reversed.
                        for (int i= CANMACAddress.MAX_SIZE - 1, count =0; i >=0; i--,count++)
                        {
                            index = byteIndex + count;
                            if (index >= data.Length)
                                buffer[i] = 0;
                            else
                                buffer[i] = data[index];
                               
                        }
                        
                    }
                    else
                    {
                        int index = 0;
                        // Big-endian address keeps data order; positions past the end of data read
                        // as 0.
                        for (int i = 0; i < CANMACAddress.MAX_SIZE; i++)
                        {
                            index = byteIndex + i;
                            if (index >= data.Length)
                                buffer[i] = 0;
                            else
                                buffer[i] = data[byteIndex + i];
                        }
                       
                    }
                    ((CANMACAddress)variable.Variable).VariableValue = buffer;

                }
                else
                {
                    // Unknown types are left with their current value.
                    Console.WriteLine("Cannot handle this type of variable yet...");
                }

            }

        }


        #endregion
    }
}
