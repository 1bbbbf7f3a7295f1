/*
 * Implements the concrete variable kinds: a generic base that stores a typed value and raises an
 * event on each set, then one class per type that fixes its bit width, reports its CANVariableType
 * and turns the value into bytes. Fixed-width classes write _VariableSize directly because the
 * base setter ignores sizes for their types, while CANOther, CANString and CANFragmentedUInt keep
 * sizes that can be changed. Most ToByteArray methods use BitConverter, whose byte order follows
 * the machine.
 */
using System.Xml.Serialization;
using com.callevio.joy.converters;
using System.ComponentModel;
using System;
using OrderedPropertyGrid;
using System.Text;

namespace com.callevio.joy.can
{

    /// <summary>
    /// Adds the typed value; VariableValueUpdated fires on every assignment with this variable as
    /// the argument, even when the value is unchanged.
    /// </summary>
    public abstract class CANVariable<T>:CANVariable
    {
        public event VarialbeValue_EventHandler<T> VariableValueUpdated;

        private T _VariableValue;
         
        [Browsable(false)]
        public T VariableValue
        {
            get { return _VariableValue; }
            set { _VariableValue = value;
                if (VariableValueUpdated != null)
                {
                    VariableValueUpdated(this);
                }
            }
        }
    }

    public class CANBoolean : CANVariable<Boolean>
    {
        public CANBoolean()
        {
            _VariableSize = CANVariableType.BOOLEAN.VariableBitSize;
        }

        public override CANVariableType VariableType
        {
            get { return CANVariableType.BOOLEAN; }
        }

        override public byte[] ToByteArray()
        {
            // BitConverter turns a bool into one byte: 1 for true, 0 for false.
            return BitConverter.GetBytes(VariableValue);
        }
    }
    
    public class CANUInt8 : CANVariable<Byte>
    {
        public CANUInt8()
        {
            _VariableSize = CANVariableType.UINT8.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.UINT8; }
        }

        override public byte[] ToByteArray()
        {
            // Widening to short produces two bytes; for example, 200 becomes C8 00 on a
            // little-endian machine.
            return BitConverter.GetBytes((short)VariableValue);
        }
    }
    public class CANInt8 : CANVariable<SByte>
    {
        public CANInt8()
        {
            _VariableSize = CANVariableType.INT8.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.INT8; }
        }

        override public byte[] ToByteArray()
        {
            // The cast to short sign-extends, so -1 becomes FF FF and 5 becomes 05 00 on a
            // little-endian machine.
            return BitConverter.GetBytes((short)VariableValue);
        }
    }
    public class CANUInt16 : CANVariable<UInt16>
    {
        public CANUInt16()
        {
            _VariableSize = CANVariableType.UINT16.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.UINT16; }
        }

        override public byte[] ToByteArray()
        {
            return BitConverter.GetBytes(VariableValue);
        }
    }

    public class CANLookUpUInt16 : CANVariable<UInt16>
    {

        public CANLookUpUInt16()
        {
            // Uses the UINT16 bit width but reports LOOKUPUINT16, so it serialises like CANUInt16;
            // LookupTable is a free string stored as given and is not read by this class.
            _VariableSize = CANVariableType.UINT16.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.LOOKUPUINT16; }
        }

        override public byte[] ToByteArray()
        {
            return BitConverter.GetBytes(VariableValue);
        }

        private string m_LookupTable ;
        public string LookupTable
        {
            get
            {
                return m_LookupTable;
            }
            set
            {
                m_LookupTable = value;
            }
        }
    }
    
    public class CANInt16 : CANVariable<Int16>
    {
        public CANInt16()
        {
            _VariableSize = CANVariableType.INT16.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.INT16; }
        }

        override public byte[] ToByteArray()
        {
            return BitConverter.GetBytes(VariableValue);
        }
    }

    public class CANUInt32 : CANVariable<UInt32>
    {
        public CANUInt32()
        {
            _VariableSize = CANVariableType.UINT32.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.UINT32; }
        }

        override public byte[] ToByteArray()
        {
            return BitConverter.GetBytes(VariableValue);
        }
    }
    public class CANInt32 : CANVariable<Int32>
    {
        public CANInt32()
        {
            _VariableSize = CANVariableType.INT32.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.INT32; }
        }

        override public byte[] ToByteArray()
        {
            return BitConverter.GetBytes(VariableValue);
        }
    }
    
    public class CANFloat32 : CANVariable<float>
    {
        public CANFloat32()
        {
            _VariableSize = CANVariableType.FLOAT32.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.FLOAT32; }
        }

        override public byte[] ToByteArray()
        {
            // Produces the four IEEE 754 single-precision bytes.
            return BitConverter.GetBytes(VariableValue);
        }
    }

    public class CANOther : CANVariable<byte[]>
    {
        public CANOther() {
            // The base constructor has already stored 8 here, since OTHER keeps sizes; this
            // replaces it with 4 and allocates a zeroed buffer of that many bytes.
            VariableSize = 4;
            VariableValue = new byte[VariableSize]; 
        }

        public CANOther(int otherSize){
            VariableSize = otherSize;
            VariableValue = new byte[VariableSize];
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so changes to the result change the
        /// variable.
        /// </summary>
        override public byte[] ToByteArray()
        {
            return VariableValue;
        }

        public override CANVariableType VariableType
        {
            get { return CANVariableType.OTHER; }
        }

        /// <summary>
        /// Replaces the value with a new zeroed array, dropping the old bytes, and fires
        /// VariableValueUpdated.
        /// </summary>
        public void SetOtherSize(int size)
        {
            VariableSize = size;
            VariableValue = new byte[VariableSize];
        }
    }

    public class CANString : CANVariable<string>
    {
        /// <summary>
        /// Overridden to lift the base ReadOnly(true), so the grid lets the user set the maximum
        /// length.
        /// </summary>
        [ReadOnly(false)]
        public override int VariableSize
        {
            get
            {
                return base.VariableSize;
            }
            set
            {
                base.VariableSize = value;
            }
        }

        public CANString(){
            VariableSize = 8;
            VariableValue = "";
        }

        public CANString(int maxLength)
        {
            VariableSize = maxLength;
            VariableValue = "";
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.STRING; }
        }

        /// <summary>
        /// Changes only the maximum length; the current text is kept as it is.
        /// </summary>
        public void SetOtherSize(int size)
        {
            VariableSize = size;
        }

        /// <summary>
        /// The byte count follows the UTF-8 length of the text: "ab" gives 2 bytes and "ä" gives 2.
        /// VariableSize is not used in this method.
        /// </summary>
        override public byte[] ToByteArray()
        {
            UTF8Encoding encoder = new UTF8Encoding();
            return encoder.GetBytes(VariableValue);
        }
    }

    public class CANParamDate : CANVariable<DateTime>
    {
        public CANParamDate()
        {
            _VariableSize = CANVariableType.UINT32.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.PARAMDATE; }
        }

        override public byte[] ToByteArray()
        {
            byte[] retValue = new byte[4];
            return retValue;
        }
    }

    public class CANParamTime : CANVariable<TimeSpan>
    {
        public CANParamTime()
        {
            _VariableSize = CANVariableType.UINT32.VariableBitSize;
        }
        public override CANVariableType VariableType
        {
            get { return CANVariableType.PARAMTIME; }
        }

        override public byte[] ToByteArray()
        {
            byte[] retValue = new byte[4];
            return retValue;
        }
    }

    /// <summary>
    /// An unsigned value of up to 64 bits carried in a configurable number of bits.
    /// </summary>
    public class CANFragmentedUInt : CANVariable<UInt64>
    {
        public static readonly int MAX_BIT_SIZE = 64; 

        [ReadOnly(false)]
        public override int VariableSize
        {
            get
            {
                return base.VariableSize;
            }
            set
            {
                base.VariableSize = value;
            }
        }

        /// <summary>
        /// Writes _VariableSize after the base constructor has stored 8 through the setter, so the
        /// given width replaces it.
        /// </summary>
        public CANFragmentedUInt(int bitsize){
            _VariableSize = bitsize;
        }
        
        public CANFragmentedUInt() : this(8) { }

        public override CANVariableType VariableType
        {
            get { return CANVariableType.FRAGUINT32; }
        }

        /// <summary>
        /// Chooses the output width from _VariableSize: up to 8 bits keeps the low byte and widens
        /// it to two bytes, 9 to 16 bits gives two bytes, and 17 to 32 gives four. In the default
        /// unchecked context the casts keep only the low bits, so 300 at width 8 becomes 44.
        /// </summary>
        override public byte[] ToByteArray()
        {
            byte[] retValue = new byte[1];
            if (_VariableSize <= 8)
            {
                Byte tmpValue = (byte)VariableValue;
                retValue = BitConverter.GetBytes((Int16)tmpValue);
            }
            else if (_VariableSize > 8 && _VariableSize <= 16)
            {
                UInt16 tmpValue = (UInt16)VariableValue;
                retValue = BitConverter.GetBytes(tmpValue);
            }
            else if (_VariableSize > 16 && _VariableSize <= 32)
            {
                retValue = BitConverter.GetBytes((UInt32)VariableValue);
            }
            return retValue;
        }
    }

    public class CANMACAddress: CANVariable<byte[]>
    {
        public static readonly UInt16 MAX_SIZE = 6;
        public static readonly UInt16 MAC_BIT_SIZE = 6*8;
        public CANMACAddress()
        {           
            // The base setter ignores this for MACADDR, so the bit size from CANVariableType on
            // the next line is the one that stays.
            VariableSize = MAX_SIZE;
            _VariableSize = CANVariableType.MACADDR.VariableBitSize;
            VariableValue = new byte[MAX_SIZE];
        }

        public override byte[] ToByteArray()
        {
            // Returns the stored array itself rather than a copy; it holds six bytes unless it has
            // been replaced.
            return VariableValue;
        }

        public override CANVariableType VariableType
        {
            get { return CANVariableType.MACADDR; }
        }
    }   
}
