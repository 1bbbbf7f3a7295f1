/*
 * Maps one record of a tag file path per user and machine, with its EntryDatetime, matching
 * CanHistory and PeerHistory in shape.
 */
using System;
using Castle.ActiveRecord;

namespace WCF
{
    [ActiveRecord]
    public class TagHistory  : ActiveRecordBase<TagHistory>
	{
        [PrimaryKey]
        public Guid id { get; set; }

        [Property]
        public string Username { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public string TagFilePath { get; set; }

        [Property]
        public DateTime EntryDatetime { get; set; }
    }
}
