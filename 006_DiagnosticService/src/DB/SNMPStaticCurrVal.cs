/*
 * Maps DiagSNMPStaticCurrVals rows, with the same machine, OID, sample time and data columns as
 * SNMPStaticChangeVal, and can copy itself into a new change record.
 */
using System;
using Castle.ActiveRecord;
using NHibernate.Criterion;

namespace DiagnosticService.DB
{
    [ActiveRecord(Table = "DiagSNMPStaticCurrVals")]
    public class SNMPStaticCurrVal : ActiveRecordBase<SNMPStaticCurrVal>
    {
        /// <summary>
        /// Every new instance gets a fresh Guid here, so its primary key is set before it is saved.
        /// </summary>
        public SNMPStaticCurrVal() { ID = Guid.NewGuid(); }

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

        /// <summary>
        /// Copies the four data fields but not ID, so the result keeps the new Guid from its own
        /// constructor and becomes a separate row. Nothing is saved here, so the caller must
        /// persist it.
        /// </summary>
        public SNMPStaticChangeVal createChangeVal()
        {
            SNMPStaticChangeVal changeval = new SNMPStaticChangeVal();
            changeval.MachineID = this.MachineID;
            changeval.OID = this.OID;
            changeval.SampleTime = this.SampleTime;
            changeval.Data = this.Data;

            return changeval;
        }
    }
}
