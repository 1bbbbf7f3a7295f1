/*
 * ActiveRecord entity recording one link status string per row for a machine, with its date. Each
 * row has its own Guid key, so a single MachineId can have many rows.
 */
using System;

using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;

using Castle.Components.Validator;

namespace WCF
{
    [ActiveRecord]
    public class LinkMonitor : ActiveRecordBase<LinkMonitor>
    {
        #region Properties ///////////////////////////////////////////////////////////////
        [PrimaryKey]
        public Guid LinkStatusId { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public String LinkStatus { get; set; }

        [Property]
        public DateTime LinkDate { get; set; }

        #endregion Properties ////////////////////////////////////////////////////////////
    }
}
