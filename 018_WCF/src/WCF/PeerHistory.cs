/*
 * Maps one record of a peers file path saved for a user and machine, with its EntryDatetime; it
 * has the same shape as CanHistory and TagHistory.
 */
using System;
using Castle.ActiveRecord;

namespace WCF
{
    [ActiveRecord]
    public class PeerHistory  : ActiveRecordBase<PeerHistory>
	{
        [PrimaryKey]
        public Guid id { get; set; }

        [Property]
        public string Username { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public string PeerFilePath { get; set; }

        [Property]
        public DateTime EntryDatetime { get; set; }

    }
}
