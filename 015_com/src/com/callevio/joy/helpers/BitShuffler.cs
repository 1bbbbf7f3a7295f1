/*
 * Reads 16- and 32-bit integers and 32-bit floats out of byte arrays in either byte order, and
 * packs variable-width big-endian values. Each To* method takes an Endianness. The BIG case
 * bounds-checks, copies the field's bytes into a small buffer in reverse order and hands that
 * buffer to BitConverter. LITTLE, and any other value, passes the array straight to BitConverter.
 * The two-argument overloads fix the order to LITTLE, and everything is static with no shared
 * state.
 */
using System;

namespace com.callevio.joy.helpers
{
    public class BitShuffler
    {
        /// <summary>
        /// LITTLE is 0, so a default Endianness value selects the little-endian path.
        /// </summary>
        public enum Endianness : int
        {
            LITTLE = 0,
            BIG = 1
        }

        /// <summary>
        /// The low size bytes of value in reverse order, which packs a big-endian variable the way
        /// the To* methods read it back.
        /// </summary>
        public static UInt64 SwapBytes(UInt64 value, int size)
        {
            UInt64 result = 0;
            // Each pass moves the lowest remaining byte of value into the bottom of result. Trace:
            // value 0x1234 with size 2 gives result 0x34 and value 0x12 after the first pass, then
            // 0x3412 after the second. Size 0 returns 0.
            for (int i = 0; i < size; i++, value >>= 8)
                result = (result << 8) | (value & 0xFF);
            return result;
        }

        /// <summary>
        /// Reads two bytes at startindex. With BIG, data {0x12, 0x34} is reversed to {0x34, 0x12},
        /// and BitConverter, reading in the machine's byte order, gives 0x1234 on a little-endian
        /// machine.
        /// </summary>
        public static UInt16 ToUInt16(Byte[] data, int startindex, Endianness endian)
        {
            UInt16 result = (UInt16)0;
            switch (endian)
            {
                case Endianness.BIG:
                    {
                        int datalength = 2;

                        // The BIG path checks the range itself and throws an ArgumentException
                        // with no message when fewer than datalength bytes remain. Null data fails
                        // here on data.Length.
                        if (startindex + datalength > data.Length)
                            throw new ArgumentException();

                        Byte[] reverseBuffer = new Byte[datalength];
                        // i walks backwards from the last byte of the field while k fills the
                        // buffer forwards, so the buffer holds the field's bytes last to first.
                        for (int i = startindex + datalength - 1, k = 0; k < datalength; k++, i--)
                        {
                            reverseBuffer[k] = data[i];
                        }
                        result = BitConverter.ToUInt16(reverseBuffer, 0);
                        break;
                    }
                case Endianness.LITTLE:
                // default also catches Endianness values cast from integers other than 0 and 1.
                // This path relies on BitConverter's own checks for null and short arrays.
                default:
                    result = BitConverter.ToUInt16(data, startindex);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Shorthand for a LITTLE read.
        /// </summary>
        public static UInt16 ToUInt16(Byte[] data, int startindex)
        {
            return ToUInt16(data, startindex, Endianness.LITTLE);
        }

        /// <summary>
        /// Same scheme as ToUInt16 over four bytes: BIG data {0x00, 0x00, 0x01, 0x02} becomes
        /// {0x02, 0x01, 0x00, 0x00}, which reads as 0x102 (258) on a little-endian machine.
        /// </summary>
        public static UInt32 ToUInt32(Byte[] data, int startindex, Endianness endian)
        {
            UInt32 result = (UInt32)0;
            switch (endian)
            {
                case Endianness.BIG:
                    {
                        int datalength = 4;

                        if (startindex + datalength > data.Length)
                            throw new ArgumentException();

                        Byte[] reverseBuffer = new Byte[datalength];
                        for (int i = startindex + datalength - 1, k = 0; k < datalength; k++, i--)
                        {
                            reverseBuffer[k] = data[i];
                        }
                        result = BitConverter.ToUInt32(reverseBuffer, 0);
                        break;
                    }
                case Endianness.LITTLE:
                default:
                    result = BitConverter.ToUInt32(data, startindex);
                    break;
            }
            return result;
        }

        public static UInt32 ToUInt32(Byte[] data, int startindex)
        {
            return ToUInt32(data, startindex, Endianness.LITTLE);
        }

        /// <summary>
        /// Signed two-byte read whose sign comes from the high byte, so BIG {0xFF, 0xFE} yields -2
        /// on a little-endian machine.
        /// </summary>
        public static Int16 ToInt16(Byte[] data, int startindex, Endianness endian)
        {
            Int16 result = 0;
            switch (endian)
            {
                case Endianness.BIG:
                    {
                        int datalength = 2;

                        if (startindex + datalength > data.Length)
                            throw new ArgumentException();

                        Byte[] reverseBuffer = new Byte[datalength];
                        for (int i = startindex + datalength - 1, k = 0; k < datalength; k++, i--)
                        {
                            reverseBuffer[k] = data[i];
                        }
                        result = BitConverter.ToInt16(reverseBuffer, 0);
                        break;
                    }
                case Endianness.LITTLE:
                default:
                    result = BitConverter.ToInt16(data, startindex);
                    break;
            }
            return result;
        }

        public static Int16 ToInt16(Byte[] data, int startindex)
        {
            return ToInt16(data, startindex, Endianness.LITTLE);
        }

        /// <summary>
        /// Four-byte signed read with the same layout as ToUInt32, the result taken as two's
        /// complement.
        /// </summary>
        public static Int32 ToInt32(Byte[] data, int startindex, Endianness endian)
        {
            Int32 result = 0;
            switch (endian)
            {
                case Endianness.BIG:
                    {
                        int datalength = 4;

                        if (startindex + datalength > data.Length)
                            throw new ArgumentException();

                        Byte[] reverseBuffer = new Byte[datalength];
                        for (int i = startindex + datalength - 1, k = 0; k < datalength; k++, i--)
                        {
                            reverseBuffer[k] = data[i];
                        }
                        result = BitConverter.ToInt32(reverseBuffer, 0);
                        break;
                    }
                case Endianness.LITTLE:
                default:
                    result = BitConverter.ToInt32(data, startindex);
                    break;
            }
            return result;
        }

        public static Int32 ToInt32(Byte[] data, int startindex)
        {
            return ToInt32(data, startindex, Endianness.LITTLE);
        }

        /// <summary>
        /// Reads four bytes as an IEEE 754 single. BIG {0x3F, 0x80, 0x00, 0x00} is reversed and
        /// gives 1.0f on a little-endian machine.
        /// </summary>
        public static float ToFloat32(Byte[] data, int startindex, Endianness endian)
        {
            float result = 0;
            switch (endian)
            {
                case Endianness.BIG:
                    {
                        int datalength = 4;

                        if (startindex + datalength > data.Length)
                            throw new ArgumentException();

                        Byte[] reverseBuffer = new Byte[datalength];
                        for (int i = startindex + datalength - 1, k = 0; k < datalength; k++, i--)
                        {
                            reverseBuffer[k] = data[i];
                        }
                        result = BitConverter.ToSingle(reverseBuffer, 0);
                        break;
                    }
                case Endianness.LITTLE:
                default:
                    result = BitConverter.ToSingle(data, startindex);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Defaults to LITTLE like the other two-argument overloads.
        /// </summary>
        public static float ToFloat32(Byte[] data, int startindex)
        {
            return ToFloat32(data, startindex, Endianness.LITTLE);
        }
    }
}
