/*
 * Maps the WCF machine registry through Castle ActiveRecord, keyed by a Guid of the same type that
 * CanHistory, TagHistory, PeerHistory, Files, LinkMonitor and DataLoggerConfig hold as MachineId;
 * no relation attributes link them.
 */
using System;
using Castle.ActiveRecord;


    namespace WCF
    {
        [ActiveRecord]
        public class Machines  : ActiveRecordBase<Machines>
	    {
            [PrimaryKey]
            public Guid MachineId { get; set; }

            [Property]
            public string MachineType { get; set; }

            [Property]
            public string MachineModel { get; set; }

            [Property]
            public string MachineSerial { get; set; }

            [Property]
            public Int32 MachineSequence { get; set; }

            /// <summary>
            /// Tag, CAN and peers locations are stored as path strings, and nothing here checks
            /// that they exist.
            /// </summary>
            [Property]
            public string MachineTagPath { get; set; }

            [Property]
            public string MachineCanPath { get; set; }

            [Property]
            public string MachinePeersPath{ get; set; }

            /// <summary>
            /// Nullable and mapped with the Timestamp column type, so an unset value saves as NULL
            /// rather than DateTime.MinValue; the two log-data dates below follow the same rule.
            /// </summary>
            [Property(ColumnType = "Timestamp")]
            public DateTime? MachineLastOnline { get; set; }

            [Property(ColumnType = "Timestamp")]
            public DateTime? MachineLogDataFirstEntry { get; set; }

            [Property(ColumnType = "Timestamp")]
            public DateTime? MachineLogDataLastEntry { get; set; }

            [Property] 
            public string MachineStatus { get; set; }

            [Property]
            public string MachineVersion { get; set; }

            [Property]
            public bool MachineIsdeleted { get; set; }

            [Property]
            public int EntryVersion{ get; set; }

            [Property]
            public bool EventLogEnabled { get; set; }


        }
    }
