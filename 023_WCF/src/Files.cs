/*
 * ActiveRecord entity describing one stored file per row: its path, timestamp, sequence number,
 * version string, deleted flag and owning machine. It also carries an EntryVersion counter, under
 * a Guid FileId key.
 */
using System;

using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;

using Castle.Components.Validator;

namespace WCF
{
    [ActiveRecord]
    public class Files : ActiveRecordBase<Files>
    {
        #region Properties ///////////////////////////////////////////////////////////////
        [PrimaryKey]
        public Guid FileId { get; set; }

        /// <summary>
        /// ValidateIsUnique marks FilePath for the Castle validator's check that no other row holds
        /// the same path.
        /// </summary>
        [Property]
        [ValidateIsUnique]
        public string FilePath { get; set; }

        [Property]
        public DateTime FileDatetime { get; set; }

        [Property]
        public int FileSequence { get; set; }

        [Property]
        public string FileVersion { get; set; }

        [Property]
        public bool FileIsdeleted { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public int EntryVersion { get; set; }

        #endregion Properties ////////////////////////////////////////////////////////////
    }
}
