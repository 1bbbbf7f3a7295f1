/*
 * Turns a section object into electronic data sheet text. GetSection writes the header and then
 * walks the Fields array that each subclass supplies, asking each field for its own formatted
 * value. The field classes here differ only in their default value and in how they format it:
 * quoted text, invariant numbers, month-first dates, zero-padded times and major.minor revisions.
 */
using System;
using System.Globalization;
using System.Text;

namespace com.callevio.joy.eds
{
    /// <summary>
    /// One [Section] of an electronic data sheet: its keyword entries in the order the section lists them, each
    /// written as "Keyword = value;".
    /// </summary>
    public abstract class EDSSection
    {
        protected abstract string SectionName { get; }
        protected abstract SectionField[] Fields { get; }

        /// <summary>
        /// GetSection writes every field in Fields and never consults the isrequired flag.
        /// </summary>
        public string GetSection()
        {
            StringBuilder sb = new StringBuilder();
            // Lines end in CR LF, and a blank line after the last entry separates this section
            // from the next.
            sb.Append("[" + SectionName + "]\r\n");
            foreach (SectionField field in Fields)
            {
                // Each entry is indented eight spaces; a UIntField holding 12 with keyword
                // "ProdType" gives "ProdType = 12;".
                sb.Append("        " + field.EntryKeyword + " = " + field.GetEDSWriteValue() + ";\r\n");
            }
            sb.Append("\r\n");
            return sb.ToString();
        }
    }

    public class StringField : SectionField<string>
    {
        public StringField(string keywordname, bool isrequired, int fieldnumber) : base(keywordname, "", isrequired, fieldnumber) { }
        /// <summary>
        /// The value is wrapped in double quotes; the empty default gives "".
        /// </summary>
        public override string GetEDSWriteValue() { return "\"" + Value + "\""; }
    }

    public class UIntField : SectionField<uint>
    {
        public UIntField(string keywordname, bool isrequired, int fieldnumber) : base(keywordname, 0, isrequired, fieldnumber) { }
        public override string GetEDSWriteValue() { return Value.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Dates are written month first: mm-dd-yyyy.
    /// </summary>
    public class DateField : SectionField<DateTime>
    {
        public DateField(string keywordname, bool isrequired, int fieldnumber) : base(keywordname, DateTime.Now, isrequired, fieldnumber) { }
        /// <summary>
        /// The value starts as the time the field was constructed, until it is set.
        /// </summary>
        public override string GetEDSWriteValue() { return Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture); }
    }

    public class TimeField : SectionField<Time>
    {
        public TimeField(string keywordname, bool isrequired, int fieldnumber) : base(keywordname, new Time(DateTime.Now), isrequired, fieldnumber) { }
        /// <summary>
        /// Each part is padded to two digits, so 9, 5 and 3 give "09:05:03".
        /// </summary>
        public override string GetEDSWriteValue() { return string.Format("{0:00}:{1:00}:{2:00}", Value.Hour, Value.Minute, Value.Second); }
    }

    public class RevisionField : SectionField<Revision>
    {
        public RevisionField(string keywordname, bool isrequired, int fieldnumber) : base(keywordname, new Revision(1, 0), isrequired, fieldnumber) { }
        /// <summary>
        /// Defaults to 1.0; major 2 and minor 10 give "2.10".
        /// </summary>
        public override string GetEDSWriteValue() { return Value.Major + "." + Value.Minor; }
    }
}
