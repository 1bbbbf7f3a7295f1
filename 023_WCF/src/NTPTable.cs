/*
 * ActiveRecord entity storing one IP string per row under an int primary key, with no format check
 * on the string.
 */
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;

using Castle.Components.Validator;

using com.callevio.joy.tag;

namespace WCF
{
    [ActiveRecord]
    public class NTPTable : ActiveRecordBase<NTPTable>
    {
        #region Properties ///////////////////////////////////////////////////////////////
        // NOTE: naming convention is not supported.
        [PrimaryKey]
        public int id { get; set; }

        [Property]
        public string IP { get; set; }

        #endregion Properties ////////////////////////////////////////////////////////////
    }
}
