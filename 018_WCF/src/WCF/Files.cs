/*
 * Maps one file entry per row, keyed by FileId and tied to a machine by a MachineId Guid;
 * FileIsdeleted and EntryVersion are ordinary columns.
 */
using System;
using Castle.ActiveRecord;


    
    namespace WCF
    {
        [ActiveRecord]
        public class Files  : ActiveRecordBase<Files>
	    {
            [PrimaryKey]
            public Guid FileId { get; set; }

            /// <summary>
            /// ValidateIsUnique declares that no two rows should share a FilePath.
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

        }
    }
