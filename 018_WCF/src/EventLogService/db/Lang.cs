/*
 * Maps a language row through Castle ActiveRecord, keyed by a string LangId rather than a number.
 */
using Castle.ActiveRecord;

namespace EventLogService.db
{
    [ActiveRecord]
    public class Lang : ActiveRecordBase<Lang>
	{
        [PrimaryKey]
        public string LangId { get; set; }

        [Property]
		public string Description { get; set; }

    }
}
