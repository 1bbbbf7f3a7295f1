/*
 * Closed set of named variable types, built as static instances of a class with a private
 * constructor, so each type exists once and is compared by reference. VERSION_1 lists the offered
 * types, and TAGMAPPING translates a type into the client library's ETagType. ToString and
 * TypeName both return the stored name.
 */
using System;
using System.Collections.Generic;
using Joy.TagDefinition.Client.data;

namespace com.callevio.joy.tag
{
    public class TagVariableType
    {

        public const short USER_DEFINED = -1;
        private string _VariableName;
        private readonly int _VariableValue;
        private readonly short _VariableBitSize;
        /// <summary>
        /// Only this class can create instances. Because Equals and GetHashCode are not overridden,
        /// list and dictionary lookups match by reference, so a second object with the same name
        /// would never match.
        /// </summary>
        private TagVariableType(string name)
        {
            _VariableName = name;
        }

        public string TypeName
        {
            get
            {
                return _VariableName;
            }
        // The setter renames a shared static instance, so the new name shows through ToString
        // everywhere that instance is used. Dictionary keys stay valid because hashing is by
        // reference.
        set { 
            
                _VariableName=value;
            }
        }
        /// <summary>
        /// Returns the current name, for example "UINT16" for UINT16 unless it was renamed through
        /// TypeName.
        /// </summary>
        public override String ToString()
        {
            return _VariableName;
        }

        
        public static readonly TagVariableType
            BOOLEAN = new TagVariableType("BOOLEAN");
        public static readonly TagVariableType
            INT8 = new TagVariableType("INT8");
        public static readonly TagVariableType
            UINT8 = new TagVariableType("UINT8");
        public static readonly TagVariableType
            INT16 = new TagVariableType("INT16");
        public static readonly TagVariableType
            UINT16 = new TagVariableType("UINT16");
        public static readonly TagVariableType
            INT32 = new TagVariableType("INT32");
        public static readonly TagVariableType
            UINT32 = new TagVariableType("UINT32");
        public static readonly TagVariableType
            FLOAT32 = new TagVariableType("FLOAT32");
        /// <summary>
        /// The three 64-bit types are declared but left out of VERSION_1, which holds 19 of the 22
        /// instances.
        /// </summary>
        public static readonly TagVariableType
            INT64 = new TagVariableType("INT64");
        public static readonly TagVariableType
            UINT64 = new TagVariableType("UINT64");
        public static readonly TagVariableType
            FLOAT64 = new TagVariableType("FLOAT64");
        public static readonly TagVariableType
            STRING = new TagVariableType("STRING");
        public static readonly TagVariableType
            SEQUENCE = new TagVariableType("SEQUENCE");
        /// <summary>
        /// TAGMAPPING maps this type to ETagType.LOOKUP, so its name differs from its tag type's
        /// name.
        /// </summary>
        public static readonly TagVariableType
            LOOKUPUINT16 = new TagVariableType("LOOKUPUINT16");
        public static readonly TagVariableType
            PARAMDATE = new TagVariableType("PARAMDATE");
        public static readonly TagVariableType
            PARAMTIME = new TagVariableType("PARAMTIME");
        public static readonly TagVariableType
            PARAMUINT32 = new TagVariableType("PARAMUINT32");
        public static readonly TagVariableType
            PARAMINT32 = new TagVariableType("PARAMINT32");
        public static readonly TagVariableType
            PARAMFLOAT32 = new TagVariableType("PARAMFLOAT32");
        public static readonly TagVariableType
            EVENT = new TagVariableType("EVENT");
        public static readonly TagVariableType
            MACADDR = new TagVariableType("MACADDR");

        public static readonly TagVariableType
            WIFILOG = new TagVariableType("WIFILOG");

        /// <summary>
        /// Static initializers run in textual order, so this list must stay below the fields it
        /// names; moved above them, it would hold nulls. Its order is the order in which anything
        /// enumerating the list sees the types.
        /// </summary>
        public static readonly List<TagVariableType> VERSION_1 = new List<TagVariableType>() { BOOLEAN, INT8, UINT8, INT16, UINT16, INT32, UINT32, FLOAT32, STRING, SEQUENCE, LOOKUPUINT16, PARAMDATE, PARAMTIME, PARAMUINT32, PARAMINT32, PARAMFLOAT32, EVENT, MACADDR , WIFILOG};

        /// <summary>
        /// Any type missing here, such as SEQUENCE or the 64-bit types, has no key, so the indexer
        /// throws KeyNotFoundException for it. WIFILOG maps to the WIFILOG tag type, not a plain
        /// string tag.
        /// </summary>
        public static Dictionary<TagVariableType, ETagType> TAGMAPPING =
            new Dictionary<TagVariableType, ETagType>
            {
                {BOOLEAN,ETagType.BOOLEAN},
                {INT8,ETagType.INT8},
                {INT16,ETagType.INT16},
                {INT32,ETagType.INT32},
                {UINT8,ETagType.UINT8},
                {UINT16,ETagType.UINT16},
                {UINT32,ETagType.UINT32},
                {FLOAT32,ETagType.FLOAT32},
                {STRING,ETagType.STRING},
                {LOOKUPUINT16,ETagType.LOOKUP},
                {PARAMTIME,ETagType.PARAM_TIME},
                {PARAMDATE,ETagType.PARAM_DATE},
                {PARAMUINT32,ETagType.PARAM_UINT32},
                {PARAMINT32,ETagType.PARAM_INT32},
                {PARAMFLOAT32,ETagType.PARAM_FLOAT32},
                {EVENT,ETagType.EVENT},
                {MACADDR,ETagType.MACADDR},
                {WIFILOG,ETagType.WIFILOG},
            };
    }
}
