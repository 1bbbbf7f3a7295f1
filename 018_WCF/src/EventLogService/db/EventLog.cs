/*
 * Maps one captured event per row via Castle ActiveRecord; the inherited
 * ActiveRecordBase<EventLog> static methods load and save it, and each [Property] becomes a column
 * with the same name.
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
        /// UTC and local capture times are stored as separate columns, and nothing here converts
        /// one into the other.
        /// </summary>
        [Property]
        public DateTime UTCCapture { get; set; }

        [Property]
        public DateTime LocalCapture { get; set; }

        [Property]
        public DateTime EventLoggedTime { get; set; }

        [Property]
        public DateTime dbEntryCreated { get; set; }

    }
}
