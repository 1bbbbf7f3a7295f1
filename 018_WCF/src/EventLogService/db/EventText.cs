/*
 * Maps per-machine, per-language event text rows through Castle ActiveRecord; EventId, MachineId
 * and LangId are plain values, with no mapped relation to EventLog, Machines or Lang.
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
