/*
 * Maps a version record with a Guid key; DateUpdated is an ActiveRecord [Timestamp], so NHibernate
 * sets it on each save and uses it for optimistic concurrency checks.
 */
using System;
using Castle.ActiveRecord;

namespace WCF
{
    [ActiveRecord]
    public class Versioning : ActiveRecordBase<Versioning>
	{
        [PrimaryKey]
        public Guid VersionId { get; set; }

        [Property]
        public string Description { get; set; }

        [Property]
        public string VersionString { get; set; }

        [Property]
        public Int32 Version { get; set; }

        [Timestamp]
        public DateTime DateUpdated { get; set; }

    }
}
