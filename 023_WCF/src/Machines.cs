/*
 * ActiveRecord entity with one row per machine, keyed by the MachineId Guid that the other
 * entities store as a plain column. It holds the identifying type, model and serial, file paths
 * for tags, CAN data and peers, status and version strings, and online and log-range times.
 */
using System;

using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;

using Castle.Components.Validator;

namespace WCF
{
    [ActiveRecord]
    public class Machines : ActiveRecordBase<Machines>
    {
        #region Properties ///////////////////////////////////////////////////////////////
        [PrimaryKey]
        public Guid MachineId { get; set; }

        [Property]
        public string MachineType { get; set; }

        [Property]
        public string MachineModel { get; set; }

        [Property]
        public string MachineSerial { get; set; }

        [Property]
        public int MachineSequence { get; set; }

        [Property]
        public string MachineTagPath { get; set; }

        [Property]
        public string MachineCanPath { get; set; }

        [Property]
        public string MachinePeersPath { get; set; }

        /// <summary>
        /// These three times are nullable and mapped as Timestamp columns, so a missing value is
        /// stored as null rather than as a default DateTime.
        /// </summary>
        [Property(ColumnType="Timestamp")]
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
        public Boolean MachineIsdeleted { get; set; }

        [Property]
        public int EntryVersion { get; set; }

        [Property]
        public Boolean EventLogEnabled { get; set; }

        #endregion Properties ////////////////////////////////////////////////////////////
    }
}
