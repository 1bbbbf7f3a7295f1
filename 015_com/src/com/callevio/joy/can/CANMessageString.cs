/*
 * Splits a text into numbered frames of up to seven characters behind a segment byte, and rebuilds
 * the text from such frames. The constructor puts a segment variable at bit 0 and the text
 * variable at bit 8. ToByteArray(segment) builds one frame per call. UpdateVariableData merges
 * each received frame into the text variable's current value, so that value carries state between
 * calls and a text can arrive segment by segment.
 */
using com.callevio.joy.gui;
using OrderedPropertyGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using System.Drawing.Design;

namespace com.callevio.joy.can
{
    public class CANMessageString : CANMessageSingle
    {
        #region constructors

        public CANMessageString() : this(new CANString(12)) { }

        public CANMessageString(CANString stringVariable)
        {

            // Byte 0 carries the segment number and the text starts at byte 1 (bit 8), which
            // matches the fixed frame layout both methods below use.
            CANMessageVariable SEGM_VAR = new CANMessageVariableSegment(this, CANSegment.Segment);
            SEGM_VAR.VariableStartBit = 0;

            this.MessageVariables.Add(SEGM_VAR);


            CANMessageVariable stringVar = new CANMessageVariable(this, stringVariable);
            stringVar.VariableStartBit = 8;
            
            this.MessageVariables.Add(stringVar);

        }

        #endregion

        #region overridden methods

        /// <summary>
        /// This is an overload, not an override, so the parameterless base ToByteArray still packs
        /// variables by start bit. This one returns the segment number followed by the ISO-8859-1
        /// bytes of characters segment*7 up to segment*7+6. For example, a 12-character text with
        /// segment 1 gives 6 bytes: the value 1 followed by characters 7 to 11.
        /// </summary>
        public byte[] ToByteArray(int segment)
        {
            List<CANMessageVariable> MessageVariables = this.MessageVariables;
            MemoryStream m = new MemoryStream();

            Int32 reqLength = this.CANMessageId;
            int highestBitIndex = 0;
            byte segmentNumber = 0;
            byte[] converter = null;
            byte[] stringConverter = null;

            foreach (CANMessageVariable variable in MessageVariables)
            {
                if (variable.Variable.VariableType == CANVariableType.UINT8)
                {
                    CANUInt8 intVar = (CANUInt8)variable.Variable;
                    Console.WriteLine("CANUInt8 value: " + intVar.VariableValue);
                    // The segment argument, not the variable's stored value, is written as byte 0.
                    // If no UINT8 variable is in the list, byte 0 stays zero.
                    segmentNumber = (byte)segment;
                   
                  
                }

                else if (variable.Variable.VariableType == CANVariableType.STRING)
                {
                    CANString strVar = (CANString)variable.Variable;
                    Encoding enc = Encoding.GetEncoding("iso-8859-1");
                    int strLength = 7;
                    // This shortens the last segment. For a 12-character text and segment 1, 12 <
                    // 14, so strLength becomes 12 - 7 = 5.
                    if (strVar.VariableValue.Length < (segment * 7 + strLength))
                    {
                        strLength = strVar.VariableValue.Length - (segment * 7);
                    }
                    string strSeg = strVar.VariableValue.Substring((segment * 7), strLength);

                    // Each char becomes one byte, so at most 7 bytes follow the segment number,
                    // matching how UpdateVariableData reads them back.
                    stringConverter = enc.GetBytes(strSeg);
        
                }

                if (highestBitIndex < (variable.VariableStartBit + variable.Variable.VariableSize))
                    highestBitIndex = (variable.VariableStartBit + variable.Variable.VariableSize) - 1;
                Console.WriteLine("StartBit " + variable.VariableStartBit + " Size: " + variable.Variable.VariableSize + " HighestBit: " + highestBitIndex);
            }

            int reqBytes = (int)Math.Ceiling((decimal)highestBitIndex / 8);

            converter = new byte[stringConverter.Length+1];

            converter[0] = segmentNumber;

            Console.WriteLine("Highestbyte "+reqBytes);
            Array.Copy(stringConverter,0,converter, 1,stringConverter.Length);
            return converter;
        }

        /// <summary>
        /// The base UpdateVariableData is not virtual, so this method hides it. A call made through
        /// a CANMessageSingle reference runs the base bit-unpacking instead of this one.
        /// </summary>
        public void UpdateVariableData(byte[] data)
        {
            // Every variable in this message reads the same leading segment byte. An empty array
            // throws here.
            byte segmentNumber = data[0];

            foreach (CANMessageVariable variable in this.MessageVariables)
            {
                if (variable.Variable.VariableType == CANVariableType.UINT8)
                {

                    Int32 byteIndex = variable.VariableStartBit / 8;
                    byte val = data[byteIndex];  //As is UInt
                    
                    ((CANUInt8)variable.Variable).VariableValue = val;
                }

                else if (variable.Variable.VariableType == CANVariableType.STRING)
                {
                    try {
                        StringBuilder sb = null;
                        if (string.IsNullOrEmpty(((CANString)variable.Variable).VariableValue))
                        {
                            sb = new StringBuilder("");
                        }
                        else
                            sb = new StringBuilder(((CANString)variable.Variable).VariableValue);
                        // Segment n starts at character 7n. For example, with a stored "HELLO
                        // WORLD!" and the frame [1,'A','B'], characters 7 and 8 are overwritten.
                        // The frame is shorter than 8 bytes, so the text is then cut to 9
                        // characters, giving "HELLO WAB".
                        int dataPos = (segmentNumber * 7);
                        if (dataPos > 255 * 7)
                            continue;
                        int dataLength = data.Length;
                        char ch = '\0';
                        
                        // The text is padded with spaces so every write position below exists (the
                        // frame holds the segment byte and up to seven characters).
                        if (sb.Length < dataPos + dataLength - 1)
                        {
                            for (int i = sb.Length; i < (dataPos + dataLength - 1); i++) sb.Append(" "); 
                        }

                        // Bytes are read from index 1 on and taken as single chars, so only
                        // one-byte characters come through unchanged; a zero byte ends the text.
                        for (int i = 0; i < data.Length-1; i++)
                        {
                            ch = (char)data[i+1];
                            if (ch == '\0')
                            {
                                sb.Length = dataPos + i;
                                break;
                            }
                            sb[dataPos + i] = ch;
                        }
                        // A segment of fewer than seven characters is the last one, so a longer
                        // text received before ends with it.
                        if (data.Length < 8 && sb.Length > dataPos + data.Length - 1)
                            sb.Length = dataPos + data.Length - 1;
                        ((CANString)variable.Variable).VariableValue = sb.ToString();
                    }
                    catch(IndexOutOfRangeException e)
                    {
                        throw e;
                    }
                }
                else
                {
                    // Variables of any other type are left unchanged, and only this message is
                    // logged.
                    Console.WriteLine("Cannot handle this type of variable yet...");
                }

            }

        }


        #endregion
    }
}
