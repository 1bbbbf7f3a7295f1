/*
 * Maps each instance to a database row through Castle ActiveRecord, storing text keyed by machine,
 * event and language ids; querying and saving come from ActiveRecordBase.
 */
using Castle.ActiveRecord;

namespace EventLogService.db
{
    [ActiveRecord]
    public class EventText : ActiveRecordBase<EventText>
    {
        [PrimaryKey]
        public int id { get; set; }
        [Property]
        public int MachineId { get; set; }
        [Property]
        public int EventId { get; set; }
        [Property]
        public string LangId { get; set; }
        [Property]
        public string Text { get; set; }

    }
}
