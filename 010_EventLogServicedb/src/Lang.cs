/*
 * Maps a language row, keyed by a string id and holding a description column, to the database
 * through Castle ActiveRecord.
 */
using Castle.ActiveRecord;

namespace EventLogService.db
{
    [ActiveRecord]
    public class Lang : ActiveRecordBase<Lang>
    {
        string langId;
        string description;

        [PrimaryKey]
        public string LangId { get { return langId; } set { langId = value; } }
        [Property]
        public string Description { get { return description; } set { description = value; } }
    }
}
