/*
 * Serializable table of SNMP results for one machine, identified by its type, model and serial
 * strings.
 */
using System;
using System.Collections.Generic;

namespace DiagnosticSharedModels.Replies
{
    [Serializable]
    public class ReplySnmpResults
    {
        public String MachineType { get; set; }
        public String MachineModel { get; set; }
        public String MachineSerial { get; set; }
        /// <summary>
        /// Each tuple holds a Guid followed by two strings, and each Data row is an untyped object
        /// array.
        /// </summary>
        public List<Tuple<Guid, String, String>> ColumnNameDescriptions { get; set; }
        public List<Object[]> Data { get; set; }
    }
}
