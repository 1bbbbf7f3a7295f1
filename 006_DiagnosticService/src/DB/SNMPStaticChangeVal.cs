/*
 * Maps DiagSNMPStaticChangeVals rows, each holding one sampled string value of an OID for one
 * machine at a sample time.
 */
using System;
using Castle.ActiveRecord;
using NHibernate.Criterion;

namespace DiagnosticService.DB
{
    [ActiveRecord(Table = "DiagSNMPStaticChangeVals")]
    public class SNMPStaticChangeVal : ActiveRecordBase<SNMPStaticChangeVal>
    {
        /// <summary>
        /// Every new instance gets a fresh Guid here, so its primary key is set before it is saved.
        /// </summary>
        public SNMPStaticChangeVal() { ID = Guid.NewGuid(); }

        [PrimaryKey()]
        public Guid ID { get; set; }

        [Property()]
        public Guid MachineID { get; set; }

        /// <summary>
        /// This corresponds to a RegisteredOID (currently the OID and RegisteredOID are equivalent)
        /// </summary>
        [Property()]
        public Guid OID { get; set; }

        [Property()]
        public DateTime SampleTime { get; set; }

        [Property()]
        public String Data { get; set; }
    }
}
