/*
 * Lookup tables by name, each mapping a uint key to a string dictionary that also carries a
 * severity.
 */
using System.Collections.Generic;

namespace com.callevio.joy.project
{
    public class LookupValue : Dictionary<string,string>
    {
        private int _Severity;
        public int LookupSeverity { get => _Severity; set => _Severity = value; }
    }

    public class LookupTable : Dictionary<uint, LookupValue> { }

    public class LookupTables : Dictionary<string,LookupTable> { }
}
