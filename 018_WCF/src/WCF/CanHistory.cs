/*
 * Maps one record of a CAN file path per user and machine, stamped with EntryDatetime; MachineId
 * is a Guid like the WCF.Machines key, not a mapped relation.
 */
using System;
using Castle.ActiveRecord;

namespace WCF
{
    [ActiveRecord]
    public class CanHistory  : ActiveRecordBase<CanHistory>
	{
        [PrimaryKey]
        public Guid id { get; set; }

        [Property]
        public string Username { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public string CanFilePath { get; set; }

        [Property]
        public DateTime EntryDatetime { get; set; }
    }
}
