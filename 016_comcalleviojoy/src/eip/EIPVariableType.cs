/*
 * Defines a closed set of variable types as shared instances, each with a numeric id, a display
 * name and a bit size; USER_DEFINED (-1) marks types whose size varies. The constructor is
 * private, so no other instances exist and types can be compared by reference. VERSION_1 lists the
 * subset that the lookups by id and by name search. FromCANVariableType maps a CAN type, plus a
 * bit size for fragment types, onto one of the instances, including some outside VERSION_1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel ;

namespace com.callevio.joy.eip 
{
   /// <summary>
   /// Designers and property grids use the named converter when they convert this type to and from
   /// other representations.
   /// </summary>
   [TypeConverter(typeof(com.callevio.joy.converters.VariableTypeConverter))]
   public class EIPVariableType 
   {
      public const short USER_DEFINED = -1 ;


      public static readonly EIPVariableType BOOLEAN	   = new EIPVariableType( 1, "Boolean", 1);
      public static readonly EIPVariableType INT8		   = new EIPVariableType( 2, "Int8", 8);
      public static readonly EIPVariableType UINT8		   = new EIPVariableType( 3, "UInt8", 8);
      public static readonly EIPVariableType INT16		   = new EIPVariableType( 4, "Int16", 16);
      public static readonly EIPVariableType UINT16	   = new EIPVariableType( 5, "UInt16", 16);
      public static readonly EIPVariableType FLOAT16	   = new EIPVariableType( 6, "Float16", 16);
      public static readonly EIPVariableType INT32		   = new EIPVariableType( 7, "Int32", 32);
      public static readonly EIPVariableType UINT32		= new EIPVariableType( 8, "UInt32", 32);
      public static readonly EIPVariableType FLOAT32	   = new EIPVariableType( 9, "Float32", 32);
      public static readonly EIPVariableType INT64		= new EIPVariableType( 10, "Int64", 64);
      public static readonly EIPVariableType UINT64	   = new EIPVariableType( 11, "UInt64", 64);
      public static readonly EIPVariableType FLOAT64	   = new EIPVariableType( 12, "Float64", 64);
      public static readonly EIPVariableType OTHER		   = new EIPVariableType( 13, "Other", USER_DEFINED);
      public static readonly EIPVariableType STRING		   = new EIPVariableType( 14, "String", USER_DEFINED);
      public static readonly EIPVariableType SEQUENCE	   = new EIPVariableType( 15, "Sequence", 8);
      public static readonly EIPVariableType INT24		   = new EIPVariableType( 16, "Int24", 24);
      public static readonly EIPVariableType UINT24	   = new EIPVariableType( 17, "UInt24", 24);
      public static readonly EIPVariableType LOOKUPUINT16  = new EIPVariableType( 18, "LookupUInt16", 16);
      public static readonly EIPVariableType LOOKUPSEVERITY= new EIPVariableType( 19, "LookupSeverity", 8);
      public static readonly EIPVariableType LOOKUPSTRING  = new EIPVariableType( 20, "LookupString", USER_DEFINED);
      public static readonly EIPVariableType DATETIME      = new EIPVariableType( 21, "DateTime", 48);


      /// <summary>
      /// Built after the instances above because static fields initialise in text order; if this
      /// line moved higher, the list would hold nulls. It omits FLOAT16, INT64, UINT64, FLOAT64,
      /// OTHER, INT24 and UINT24, so the two lookups below never return those.
      /// </summary>
      public static readonly List<EIPVariableType> VERSION_1 = new List<EIPVariableType>()
         {
            BOOLEAN, INT8, UINT8, INT16, UINT16, INT32, UINT32, FLOAT32, STRING, SEQUENCE, LOOKUPUINT16, LOOKUPSEVERITY,
            LOOKUPSTRING, DATETIME
         } ;
         

      private readonly string _VariableName;
      private readonly int _VariableValue ;
      private readonly short _VariableBitSize ;

      /// <summary>
      /// The size is an Int16, so USER_DEFINED and the literal bit sizes above pass in as short
      /// constants.
      /// </summary>
      private EIPVariableType( int value, string name, Int16 size )
      {
         _VariableValue = value;
         _VariableName = name;
         _VariableBitSize = size ;
      }

      public Int16 VariableBitSize
      {
         get
         {
            return _VariableBitSize;
         }
      }

      public string VariableName
      {
         get
         {
            return _VariableName;
         }
      }

      public int VariableTypeValue
      {
         get
         {
            return _VariableValue ;
         }
      }

      /// <summary>
      /// Returns the display name, which is also the text that EIPVariableTypeFromString matches
      /// against.
      /// </summary>
      public override string ToString()
      {
         return _VariableName;
      }

      public static EIPVariableType FromCANVariableType(com.callevio.joy.can.CANVariableType CANType, int bitsize)
      {
         // Any CAN type not matched below, including a FRAGUINT32 wider than 32 bits, comes back
         // as INT16.
         EIPVariableType rvalue = INT16;

         if (CANType == can.CANVariableType.BOOLEAN)
            rvalue = BOOLEAN;
         else if (CANType == can.CANVariableType.INT8)
            rvalue = INT8;
         else if (CANType == can.CANVariableType.INT16)
            rvalue = INT16;
         else if (CANType == can.CANVariableType.INT32)
            rvalue = INT32;
         else if (CANType == can.CANVariableType.INT64)
            rvalue = INT64;
         else if (CANType == can.CANVariableType.UINT8)
            rvalue = UINT8;
         else if (CANType == can.CANVariableType.UINT16)
            rvalue = UINT16;
         else if (CANType == can.CANVariableType.UINT32)
            rvalue = UINT32;
         else if (CANType == can.CANVariableType.UINT64)
            rvalue = UINT64;
         else if (CANType == can.CANVariableType.FLOAT32)
            rvalue = FLOAT32;
         else if (CANType == can.CANVariableType.STRING)
            rvalue = STRING;
         else if (CANType == can.CANVariableType.OTHER)
            rvalue = OTHER;
         else if (CANType == can.CANVariableType.FRAGUINT32)
         {
            // The fragment width picks the smallest unsigned type that holds it: 5 bits gives
            // UINT8, 12 gives UINT16 and 20 gives UINT32. Zero or negative widths also give UINT8.
            if (bitsize <= 8)
            {
               rvalue = UINT8 ;
            }
            else if ((bitsize > 8 ) && ( bitsize <= 16))
            {
               rvalue = UINT16;
            }
            else if (bitsize > 16 && bitsize <= 32)
            {
               rvalue = UINT32;
            }
         }
         else if (CANType == can.CANVariableType.LOOKUPUINT16)
            rvalue = LOOKUPUINT16;

         return rvalue;
      }

      /// <summary>
      /// Searches VERSION_1 in order by id. It returns null for unknown ids and for ids of types
      /// outside VERSION_1, for example 10 (INT64), even though FromCANVariableType can produce
      /// INT64.
      /// </summary>
      public static EIPVariableType FindEIPVariableType(int typeid)
      {
         EIPVariableType rvalue = null;

         foreach (EIPVariableType type in EIPVariableType.VERSION_1)
         {
            if (type._VariableValue == typeid)
            {
               rvalue = type;
               break;
            }
         }

         return rvalue;
      }

      /// <summary>
      /// Upper-cases both sides before comparing, so "uint16" matches UInt16. A name with no match,
      /// or the name of a type outside VERSION_1, yields INT8, and a null string throws
      /// NullReferenceException.
      /// </summary>
      public static EIPVariableType EIPVariableTypeFromString(string strtype)
      {
         EIPVariableType rvalue = EIPVariableType.INT8;

         foreach (EIPVariableType varType in EIPVariableType.VERSION_1)
         {
            if (varType._VariableName.ToUpper() == strtype.ToUpper())
            {
               rvalue = varType;
               break;
            }
         }

         return rvalue;
      }

   }
}
