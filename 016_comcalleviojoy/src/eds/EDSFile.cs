/*
 * Holds small value types and base classes for describing entries: a clock time with no date, a
 * major/minor revision pair, an abstract field with keyword, name, required flag and number, and a
 * generic field that adds a typed value. Subclasses of the generic field supply the string form
 * through GetEDSWriteValue. AssemblyDescriptor packs three settings into one 16-bit word with
 * GetWORDValue.
 */
using System;

namespace com.callevio.joy.eds
{
   public struct Time
   {
      public int Hour;
      public int Minute;
      public int Second;

      public Time(int hour, int minute, int second)
      {
         this.Hour = hour;
         this.Minute = minute;
         this.Second = second;
      }

      /// <summary>
      /// Copies only hour, minute and second, so the date and any fraction of a second are dropped.
      /// </summary>
      public Time(DateTime now)
      {
         this.Hour = now.Hour;
         this.Minute = now.Minute;
         this.Second = now.Second;
      }
   }

   public struct Revision
   {
      public uint Major;
      public uint Minor;

      public Revision(uint Major, uint Minor)
      {
         this.Major = Major;
         this.Minor = Minor;
      }
   }

   public abstract class SectionField
   {
      protected string _EntryName;
      public string EntryName
      {
         get
         {
            return _EntryName;
         }
         set
         {
            _EntryName = value;
         }
      }

      protected string _EntryKeyword;
      public string EntryKeyword
      {
         get
         {
            return _EntryKeyword;
         }
         set
         {
            _EntryKeyword = value;
         }
      }

      protected bool _IsRequired;
      public bool IsRequired
      {
         get
         {
            return _IsRequired;
         }
         set
         {
            _IsRequired = value;
         }
      }

      protected int _FieldNumber;
      public int FieldNumber
      {
         get
         {
            return _FieldNumber;
         }
         set
         {
            _FieldNumber = value;
         }
      }

      protected SectionField()
      {
      }

      /// <summary>
      /// Each concrete field decides how its value becomes the written string, because the base
      /// class holds no value of its own.
      /// </summary>
      public abstract string GetEDSWriteValue();
   }

   public abstract class SectionField<T> : SectionField
   {
      protected T _Value;
      public T Value
      {
         get
         {
            return _Value;
         }
         set
         {
            _Value = value;
         }
      }

      /// <summary>
      /// Sets keyword, value, required flag and field number; EntryName is not set here and stays
      /// null until someone assigns it.
      /// </summary>
      public SectionField(string keywordname, T value, bool isrequired, int fieldnumber)
      {
         this.EntryKeyword = keywordname;
         this._Value = value;
         this.IsRequired = isrequired;
         this.FieldNumber = fieldnumber;
      }
   }

   public class AssemblyDescriptor
   {
      public enum AssemblyTypeEnum
      {
         NONE = 0,
         FS_ER_NI = 1,
         FS_CR_NI = 2,
         VS_CR_NI = 3,
         RESERVED = 4,
         FS_ER_I = 5,
         FS_CR_I = 6,
         VS_CR_I = 7
      }

      private bool _AllowValueEdit;
      public bool AllowValueEdit
      {
         get { return _AllowValueEdit;  }
         set { _AllowValueEdit = value;  }
      }

      private bool _NotAddressable;
      public bool NotAddressable
      {
         get { return _NotAddressable;  }
         set { _NotAddressable = value; }
      }


      private AssemblyTypeEnum _AssemblyType;
      public AssemblyTypeEnum AssemblyType
      {
         get { return _AssemblyType;  }
         set { _AssemblyType = value; }
      }

      /// <summary>
      /// Builds the word from zero: bit 0 comes from AllowValueEdit, bits 1 to 3 from AssemblyType,
      /// and 0x100 from NotAddressable. Example: AllowValueEdit true, FS_CR_I and NotAddressable
      /// true give 0x01 | 0x0C | 0x100 = 0x10D.
      /// </summary>
      public UInt16 GetWORDValue()
      {
         UInt16 rvalue = 0;

         if (this.AllowValueEdit)
            rvalue |= 0x01;
         else
            rvalue &= 0xFFFE;

         // Each case ORs in the enum value shifted left by one, so VS_CR_NI (3) gives 0x06 and
         // FS_ER_I (5) gives 0x0A. NONE matches no case and leaves bits 1 to 3 clear.
         switch (AssemblyType)
         { 
            case AssemblyTypeEnum.FS_ER_NI :
               rvalue |= 0x02;
               break;

            case AssemblyTypeEnum.FS_CR_NI :
               rvalue |= 0x04;
               break;

            case AssemblyTypeEnum.VS_CR_NI :
               rvalue |= 0x06;
               break;
            case AssemblyTypeEnum.RESERVED :
               rvalue |= 0x08;
               break;
            case AssemblyTypeEnum.FS_ER_I :
               rvalue |= 0x0A;
               break;
            case AssemblyTypeEnum.FS_CR_I :
               rvalue |= 0x0C;
               break;
            case AssemblyTypeEnum.VS_CR_I :
               rvalue |= 0x0E;
               break;

         }

         if (this.NotAddressable)
            rvalue |= 0x100;
         else
            rvalue &= 0xFFEF;

         return rvalue;
      }


   }
}
