/*
 * Maps DiagRegisteredOIDs rows, each naming and describing one SNMP OID string with current and
 * default flags, and looks up the current registration for an OID string.
 */
using System;
using Castle.ActiveRecord;
using NHibernate.Criterion;

namespace DiagnosticService.DB
{
    [ActiveRecord(Table = "DiagRegisteredOIDs")]
    public class RegisteredOid : ActiveRecordBase<RegisteredOid>
    {
        [PrimaryKey]
        public Guid ID { get; set; }

        [Property]
        public String SnmpOID { get; set; }

        [Property]
        public String Name { get; set; }

        [Property]
        public String Description { get; set; }

        [Property]
        public bool IsCurrent { get; set; }

        [Property]
        public bool IsDefault { get; set; }

        public static RegisteredOid FindBySnmpOid(String oid)
        {
            // Both restrictions must hold, so a row for the same OID that is not flagged current
            // is never returned.
            ICriterion[] criteria = 
            { 
                Restrictions.Eq("SnmpOID",oid), 
                Restrictions.Eq("IsCurrent",true)
            };
            // FindFirst gives null when nothing matches, and with no ordering any one of several
            // matching rows may come back.
            return FindFirst(criteria);
        }
    }
}
