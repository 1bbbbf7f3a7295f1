/*
 * Maps one link-status reading per row: a machine's Guid, a free-text LinkStatus and the LinkDate
 * it applies to.
 */
using System;
using Castle.ActiveRecord;

namespace WCF
{
    [ActiveRecord]
    public class LinkMonitor : ActiveRecordBase<LinkMonitor>
    {
        [PrimaryKey]
        public Guid LinkStatusId { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public string LinkStatus { get; set; }

        [Property]
        public DateTime LinkDate { get; set; }
    }
}
