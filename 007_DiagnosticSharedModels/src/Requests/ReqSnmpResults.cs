/*
 * Serializable query for SNMP results of one machine between two dates, restricted to the listed
 * OID ids.
 */
using System;
using System.Collections.Generic;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqSnmpResults : FrontendRequest
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public Guid MachineID { get; set; }
        public List<Guid> RequestedOIDs { get; set; }
    }
}
