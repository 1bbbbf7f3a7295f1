/*
 * ActiveRecord entity logging one peer file path per row, with the username, the machine's Guid
 * and the entry time, under a Guid key. It has the same shape as CanHistory and TagHistory and
 * differs only in the path column.
 */
using System;

using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;

using Castle.Components.Validator;


namespace WCF
{
    [ActiveRecord]
    public class PeerHistory : ActiveRecordBase<PeerHistory>
    {
        #region Properties ///////////////////////////////////////////////////////////////
        // NOTE: naming convention is not supported.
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
        #endregion Properties ////////////////////////////////////////////////////////////
    }
}
