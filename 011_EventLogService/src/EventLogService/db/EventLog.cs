/*
 * Maps event records to a database table through Castle ActiveRecord, whose generic base class
 * supplies the persistence calls, with one property per column.
 */
using System;
using Castle.ActiveRecord;

namespace EventLogService.db
{
    [ActiveRecord]
    public class EventLog : ActiveRecordBase<EventLog>
    {
        [PrimaryKey]
        public int id { get; set; }

        [Property]
        public int EventId { get; set; }

        [Property]
        public int MachineId { get; set; }

        [Property]
        public int Severity { get; set; }

        [Property]
        public bool EventState { get; set; }

        /// <summary>
        /// The Timestamp column type is set on all four DateTime columns, so each keeps the time of
        /// day as well as the date.
        /// </summary>
        [Property(ColumnType = "Timestamp")]
        public DateTime UTCCapture { get; set; }

        [Property(ColumnType = "Timestamp")]
        public DateTime LocalCapture { get; set; }

        [Property(ColumnType = "Timestamp")]
        public DateTime EventLoggedTime { get; set; }

        [Property(ColumnType = "Timestamp")]
        public DateTime dbEntryCreated { get; set; }
    }
}
