/*
 * Reads and writes project files in a byte-masking format. EncryptStream writes a five-byte header
 * and then every byte of the stream XORed with MAGIC_SHIFTER. Masked results equal to 0x0D, 0x0A
 * or ESCAPE are replaced by two-byte escape pairs, so the payload holds no raw 0x0A or 0x0D.
 * DecryptFile reverses this for files with that header and copies files matching the XML_* bytes
 * unchanged. It returns the result in a MemoryStream rewound to position 0.
 */
using System;
using System.Text;
using System.IO;

namespace com.callevio.joy.crypt
{
    public class SimpleCrypt
    {
        /// <summary>
        /// The XOR mask applied to each payload byte in both directions; changing it makes files
        /// written with the old value decode wrongly.
        /// </summary>
        protected const byte MAGIC_SHIFTER = 0x1C;
        private const byte ESCAPE = 0x10;
        /// <summary>
        /// LF and CR are codes written after ESCAPE, not the line-break bytes 0x0A and 0x0D
        /// themselves.
        /// </summary>
        private const byte LF = 0x11;
        private const byte CR = 0x12;
        private const byte XML_BEGIN = 0xEF;
        private const byte XML_Q = 0xBB;
        private const byte XML_X = 0xBF;
        private const byte XML_M = 0x3C;
        private const byte XML_L = 0x3F;

        /// <summary>
        /// The two header words are written high byte first, followed by one version byte.
        /// DecryptFile checks the five bytes literally and accepts only version 0x30.
        /// </summary>
        private const ushort HEADER_JM = 0x4A4D;
        private const ushort HEADER_PT = 0x5054;
        private const byte HEADER_VERSION_0 = 0x30;
        private const byte HEADER_VERSION_1 = 0x31;
        private const byte HEADER_VERSION_2 = 0x32;

        public static MemoryStream DecryptFile(String file)
        {
            if (String.IsNullOrEmpty(file))
                throw new NullReferenceException("File cannot be null or empty");

            MemoryStream mos = new MemoryStream();

            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                byte[] xmlHeader = new byte[5];
                // A file shorter than five bytes leaves trailing zeros in the header, so it
                // matches neither branch and yields an empty stream.
                fs.Read(xmlHeader, 0, 5);

                int c = 0;
                if (xmlHeader[0] == XML_BEGIN && xmlHeader[1] == XML_Q && xmlHeader[2] == XML_X && xmlHeader[3] == XML_M && xmlHeader[4] == XML_L)
                {
                    // Plain files are copied whole, header included, so rewind past the five bytes
                    // already read.
                    fs.Seek(0, SeekOrigin.Begin);
                    while (!((c = fs.ReadByte()) == -1))
                    {
                        mos.WriteByte((byte)c);
                    }
                }
                else if (xmlHeader[0] == 0x4A && xmlHeader[1] == 0x4D && xmlHeader[2] == 0x50 && xmlHeader[3] == 0x54 && xmlHeader[4] == 0x30)
                {
                    // No seek here, so decoding starts right after the five header bytes.
                    while (!((c = fs.ReadByte()) == -1))
                    {
                        if (c == ESCAPE)
                        {
                            c = fs.ReadByte();
                            if (c == -1)
                            {
                                // An escape byte at the very end of the file is dropped.
                                break;
                            }

                            // Each code maps back to the unmasked original. CR stands for masked
                            // 0x0D, whose original is 0x0D ^ 0x1C = 0x11, the same value as LF.
                            // Any other byte after an escape writes nothing.
                            if (c == CR)
                            {
                                mos.WriteByte(LF);
                            }
                            else if (c == LF)
                            {
                                // LF stands for masked 0x0A, whose original is 0x0A ^ 0x1C = 0x16.
                                mos.WriteByte((byte)(0x0A ^ MAGIC_SHIFTER));
                            }
                            else if (c == ESCAPE)
                            {
                                // An escaped ESCAPE stands for original 0x10 ^ 0x1C = 0x0C.
                                mos.WriteByte((byte)(ESCAPE ^ MAGIC_SHIFTER));
                            }
                        }
                        else
                            mos.WriteByte((byte)(((byte)c) ^ MAGIC_SHIFTER));
                    }
                }
            }

            // Rewind so callers read from the start; an unrecognised header leaves the stream
            // empty.
            mos.Position = 0;
            return mos;
        }

        public static void EncryptStream(MemoryStream mem, String file)
        {
            if (mem == null || String.IsNullOrEmpty(file))
                throw new NullReferenceException("File cannot be null or empty");

            // FileMode.CreateNew fails on an existing file, so any old file is deleted first.
            if (File.Exists(file))
                File.Delete(file);

            using (FileStream fs = new FileStream(file, FileMode.CreateNew, FileAccess.Write))
            {
                byte[] headerMagic = BitConverter.GetBytes(HEADER_JM);
                // Reversing on little-endian machines writes the high byte first on any platform;
                // for HEADER_JM that is 0x4A, then 0x4D.
                if (BitConverter.IsLittleEndian)
                {
                    for (int k = headerMagic.Length - 1; k > -1; k--)
                        fs.WriteByte(headerMagic[k]);
                }
                else
                {
                    for (int k = 0; k < headerMagic.Length; k++)
                        fs.WriteByte(headerMagic[k]);
                }

                headerMagic = BitConverter.GetBytes(HEADER_PT);
                if (BitConverter.IsLittleEndian)
                {
                    for (int k = headerMagic.Length - 1; k > -1; k--)
                        fs.WriteByte(headerMagic[k]);
                }
                else
                {
                    for (int k = 0; k < headerMagic.Length; k++)
                        fs.WriteByte(headerMagic[k]);
                }

                fs.WriteByte(HEADER_VERSION_0);

                // GetBuffer returns the whole backing array, which can be longer than the data.
                // The loop stops at mem.Length and always starts at index 0, whatever the stream's
                // Position.
                byte[] buffer = mem.GetBuffer();
                for (long i = 0; i < mem.Length; i++)
                {
                    byte x = (byte)(buffer[i] ^ MAGIC_SHIFTER);
                    // Example: input byte 0x11 masks to 0x0D and is written as ESCAPE, CR;
                    // DecryptFile turns that pair back into 0x11.
                    if (x == 0x0D)
                    {
                        fs.WriteByte(ESCAPE);
                        fs.WriteByte(CR);
                    }
                    else if (x == 0x0A)
                    {
                        fs.WriteByte(ESCAPE);
                        fs.WriteByte(LF);
                    }
                    else if (x == ESCAPE)
                    {
                        fs.WriteByte(ESCAPE);
                        fs.WriteByte(ESCAPE);
                    }
                    else
                        fs.WriteByte(x);
                }
            }
        }
    }
}
