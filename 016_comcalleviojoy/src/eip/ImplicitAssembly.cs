/*
 * An input assembly that can be cloned and whose variables can be read from a raw byte buffer.
 * Cloning copies the header settings, then adds a clone of each variable through Assembly.Add,
 * which hooks their events and recomputes the size. UpdateAssemblyData walks the variables in list
 * order and reads each one from the buffer at its start bit, choosing how to read it by variable
 * type.
 */
using System;

namespace com.callevio.joy.eip
{
    public class ImplicitAssembly : Assembly
    {
        /// <summary>
        /// The base constructor has already set the config and output defaults; this constructor
        /// then names the assembly and sets its input id to zero.
        /// </summary>
        public ImplicitAssembly()
        {
            AssemblyName = "[New Implicit]";
            AssemblyId = 0x0000;
        }


        /// <summary>
        /// The id is written in upper-case hex, followed by " - name" when a name exists. For
        /// example, id 0x64 named Pump gives "64  - Pump" with two spaces, and no name gives "64 ".
        /// </summary>
        public override string ToString()
        {
            string ret = string.IsNullOrEmpty(this.AssemblyName) ? "" : " - " + this.AssemblyName;
            return String.Format("{0:X} {1}", AssemblyId, ret);
        }

        public ImplicitAssembly Clone()
        {
            ImplicitAssembly clone = new ImplicitAssembly();

            clone.AssemblyConfigId = this.AssemblyConfigId;
            clone.AssemblyConfigSize = this.AssemblyConfigSize;
            clone.AssemblyId = this.AssemblyId;
            clone.AssemblyName = this.AssemblyName;
            clone.AssemblyOutputId = this.AssemblyOutputId;
            clone.AssemblyOutputSize = this.AssemblyOutputSize;
            // When there is at least one variable, Add below recomputes AssemblySize from the
            // cloned variables' start bits and sizes, and that result replaces this copied value.
            clone.AssemblySize = this.AssemblySize;
            
            foreach (EIPVariable var in this)
            {
                clone.Add(var.Clone());
            }

            return clone;
        }

        /// <summary>
        /// For non-string types, a start byte at or past the end of data skips that variable.
        /// </summary>
        public void UpdateAssemblyData(byte[] data)
        {
            foreach (EIPVariable var in this)
            {
                if (var.VariableType == EIPVariableType.BOOLEAN)
                {
                    // Bits are numbered from the least significant bit of each byte: StartBit 13
                    // gives byte 1, bit 5, read as (data[1] >> 5) & 1.
                    int bit = var.StartBit % 8;
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        bool bd = ((data[byteIndex] >> bit & 1) == 1);
                        (var as EIPBoolean).Value = bd;
                    }
                }
                else if (var.VariableType == EIPVariableType.INT8)
                {
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        sbyte b = unchecked((sbyte)data[byteIndex]);

                    }
                }
                else if (var.VariableType == EIPVariableType.UINT8)
                {
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        byte b = Convert.ToByte(data[byteIndex]);

                    }
                }
                else if (var.VariableType == EIPVariableType.UINT16)
                {
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        // BitConverter reads multi-byte values from byteIndex onward in the
                        // platform's byte order.
                        UInt16 u = BitConverter.ToUInt16(data, byteIndex);

                    }
                }
                else if (var.VariableType == EIPVariableType.INT16)
                {
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        Int16 i = BitConverter.ToInt16(data, byteIndex);

                    }
                }
                else if (var.VariableType == EIPVariableType.INT32)
                {
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        Int32 i = BitConverter.ToInt32(data, byteIndex);
                    }
                }
                else if (var.VariableType == EIPVariableType.UINT32)
                {
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        UInt32 i = BitConverter.ToUInt32(data, byteIndex);
                    }
                }
                else if (var.VariableType == EIPVariableType.FLOAT32)
                {
                    int byteIndex = var.StartBit / 8;
                    if (data.Length > byteIndex)
                    {
                        float f = BitConverter.ToSingle(data, byteIndex);
                    }
                }
                else if (var.VariableType == EIPVariableType.STRING || var.VariableType == EIPVariableType.LOOKUPSTRING)
                {
                    // VariableSize is in bits, so a 10-byte string held as 80 bits copies 10
                    // entries starting at its start byte.
                    int byteIndex = var.StartBit / 8;
                    int length = var.VariableSize / 8;
                    char[] chars = new char[length];
                    Array.Copy(data, byteIndex, chars, 0, length);
                    string s = new string(chars);
                }
                else
                {
                    // Any other type is reported on the console and left unchanged.
                    Console.WriteLine("Cannot handle this type of variable yet...");
                }
            }
        }
    }
}
