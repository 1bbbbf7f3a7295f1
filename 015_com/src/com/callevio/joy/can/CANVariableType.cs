using System;
using System.Collections.Generic;
using com.callevio.joy.tag;
using com.callevio.joy.converters;
using System.ComponentModel;

namespace com.callevio.joy.can
{
    /// <summary>
    /// Describes the type of CAN Variables.
    /// </summary>
	[TypeConverter(typeof(VariableTypeConverter))]
	public class CANVariableType
	{
		/// <summary>
        /// Boolean type. True = 1.
		/// </summary>
		public readonly static CANVariableType BOOLEAN = new CANVariableType (1, "Boolean", 1);

        /// <summary>
        /// Signed integer in a byte.
        /// </summary>
        public readonly static CANVariableType INT8 = new CANVariableType (2, "Int8", 8);

        /// <summary>
        /// Unsigned integer in a byte.
        /// </summary>
        public readonly static CANVariableType UINT8 = new CANVariableType (3, "UInt8", 8);

        /// <summary>
        /// Signed integer in a word (2 bytes).
        /// </summary>
        public readonly static CANVariableType INT16 = new CANVariableType (4, "Int16", 16);

        /// <summary>
        /// Unsigned integer in a word (2 bytes).
        /// </summary>
        public readonly static CANVariableType UINT16 = new CANVariableType (5, "UInt16", 16);

        /// <summary>
        /// Float in a word (2 bytes).
        /// </summary>
        public readonly static CANVariableType FLOAT16 = new CANVariableType (6, "Float16", 16);
		
		/// <summary>
		/// Signed integer in a long word (4 bytes).
		/// </summary>
        public readonly static CANVariableType INT32 = new CANVariableType (7, "Int32", 32);

        /// <summary>
        /// Unsigned integer in a long word (4 bytes).
        /// </summary>
        public readonly static CANVariableType UINT32 = new CANVariableType (8, "UInt32", 32);

        /// <summary>
        /// Float in a long word (4 bytes).
        /// </summary>
        public readonly static CANVariableType FLOAT32 = new CANVariableType (9, "Float32", 32);

        /// <summary>
        /// Signed interger in a double word (8 bytes).
        /// </summary>
        public readonly static CANVariableType INT64 = new CANVariableType (10, "Int64", 64);

        /// <summary>
        /// Unsigned interger in a double word (8 bytes).
        /// </summary>
        public readonly static CANVariableType UINT64 = new CANVariableType (11, "UInt64", 64);

        /// <summary>
        /// Float in a double word (8 bytes).
        /// </summary>
        public readonly static CANVariableType FLOAT64 = new CANVariableType (12, "Float64", 64);

        /// <summary>
        /// User defined type.
        /// </summary>
        public readonly static CANVariableType OTHER = new CANVariableType (13, "Other", USER_DEFINED);

        /// <summary>
        /// String type (byte[]).
        /// </summary>
        public readonly static CANVariableType STRING = new CANVariableType (14, "String", USER_DEFINED);

        /// <summary>
        /// Sequence type (Byte).
        /// </summary>
        public readonly static CANVariableType SEQUENCE = new CANVariableType(15, "Sequence", 8);

        /// <summary>
        /// Signed integer in three bytes.
        /// </summary>
        public readonly static CANVariableType INT24 = new CANVariableType(16, "Int24", 24);

        /// <summary>
        /// Unsigned integer in three bytes.
        /// </summary>
        public readonly static CANVariableType UINT24 = new CANVariableType(17, "UInt24", 24);

        /// <summary>
        /// Unsigned Short used for a Lookup Table.
		/// </summary>
        public readonly static CANVariableType LOOKUPUINT16 = new CANVariableType(18, "LookUpUInt16", 16);

        /// <summary>
        /// Parameter date.
        /// </summary>
        public readonly static CANVariableType PARAMDATE = new CANVariableType(19, "ParamDate", 32);

        /// <summary>
        /// Parameter time.
        /// </summary>
        public readonly static CANVariableType PARAMTIME = new CANVariableType(20, "ParamTime", 32);

        /// <summary>
        /// Fragmented UInt32.
        /// </summary>
        public readonly static CANVariableType FRAGUINT32 = new CANVariableType(21, "FragmentedUInt32", USER_DEFINED);

        /// <summary>
        /// Fragmented UInt64.
        /// </summary>
        public readonly static CANVariableType FRAGUINT64 = new CANVariableType(22, "FragmentedUInt64", USER_DEFINED);

        /// <summary>
        /// Mac address.
        /// </summary>
        public readonly static CANVariableType MACADDR = new CANVariableType(23, "MACAddress", 48);

        /// <summary>
        /// List of supported types in CAN messages, version 1.
        /// </summary>
        public readonly static List<CANVariableType> VERSION_1 = new List<CANVariableType> {BOOLEAN, INT8, UINT8, INT16, UINT16,
			INT32, UINT32, FLOAT32, STRING, SEQUENCE, LOOKUPUINT16, PARAMDATE, PARAMTIME, FRAGUINT32, MACADDR};

        /// <summary>
        /// Maps CANVariableType to TagVariableType.
        /// </summary>
        public readonly static Dictionary<CANVariableType, TagVariableType> TAG_VARIABLE_TYPE_MAPPING = new Dictionary<CANVariableType, TagVariableType> {
                {CANVariableType.BOOLEAN, TagVariableType.BOOLEAN},
                {CANVariableType.INT8, TagVariableType.INT8},
                {CANVariableType.UINT8, TagVariableType.UINT8},
                {CANVariableType.INT16, TagVariableType.INT16},
                {CANVariableType.UINT16, TagVariableType.UINT16},
                {CANVariableType.INT32, TagVariableType.INT32},
                {CANVariableType.UINT32, TagVariableType.UINT32},
                {CANVariableType.FLOAT32, TagVariableType.FLOAT32},
                {CANVariableType.STRING, TagVariableType.STRING},
                {CANVariableType.LOOKUPUINT16, TagVariableType.LOOKUPUINT16},
                {CANVariableType.PARAMDATE, TagVariableType.PARAMDATE},
                {CANVariableType.PARAMTIME, TagVariableType.PARAMTIME},
                {CANVariableType.MACADDR, TagVariableType.MACADDR},
            };

		
		/// <summary>
        /// The variable bit size constant for User defined or unknown bit size.
		/// </summary>
		public const short USER_DEFINED = -1;

        /// <summary>
        /// Gets the variable bit size in the types.
        /// </summary>
        /// <value>The size of the variable in bits.</value>
        public short VariableBitSize {
			// Callers must check for USER_DEFINED (-1) before using this as a width. For example,
			// FRAGUINT32 reports -1, not 32.
			get { return _VariableBitSize;}
		}

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the name.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the name.</returns>
        public override String ToString ()
		{
			// Returns only the display name, such as "UInt16", and not the numeric value. Two
			// types compare as different even if their names match.
			return _VariableName;
		}

		private readonly String _VariableName;
		/// <summary>
		/// The numeric value is stored here but nothing in this class reads it. It does not take
		/// part in equality or ToString.
		/// </summary>
		private readonly int _VariableValue;
		/// <summary>
		/// Holds the bit width, or USER_DEFINED (-1) for types whose length is not fixed, such as
		/// STRING, OTHER and the fragmented types.
		/// </summary>
		private readonly short _VariableBitSize;
		/// <summary>
		/// The constructor is private, so the static fields above are the only instances. The
		/// mapping dictionary and any comparison therefore rely on reference equality, because
		/// Equals and GetHashCode are not overridden. The static lists are built in textual order
		/// from the fields declared before them; if one were moved above the types it lists, it
		/// would capture nulls. USER_DEFINED is a const, so using it before its declaration is
		/// fine.
		/// </summary>
		CANVariableType (int value, String name, short size)
		{
			_VariableValue = value;
			_VariableName = name;
			_VariableBitSize = size;
		}
	}
}
