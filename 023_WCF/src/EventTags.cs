/*
 * ActiveRecord entity linking a machine, through a MachineId Guid column, to one tag string per
 * row under an int primary key. A machine with several tags therefore has several rows.
 */
using System;

using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;

using Castle.Components.Validator;

using com.callevio.joy.tag;

namespace WCF
{
    [ActiveRecord]
    public class EventTags : ActiveRecordBase<EventTags>
    {
        #region Properties ///////////////////////////////////////////////////////////////
        // NOTE: naming convention is not supported.
        [PrimaryKey]
        public int id { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public string Tag { get; set; }
      
        #endregion Properties ////////////////////////////////////////////////////////////
    }
}
