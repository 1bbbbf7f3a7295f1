/*
 * Declares two Castle ActiveRecord entities, one for machines and one for languages, whose
 * attributes map them to tables so that the inherited ActiveRecordBase methods can load and save
 * rows. Each column is a property backed by a private field, and the mapping attributes sit on the
 * properties rather than the fields.
 */
using System;


using Castle.ActiveRecord;

using Castle.ActiveRecord.Queries;


using NHibernate.Criterion;



namespace EventLogService.db
{
    /// <summary>
    /// With no table name given, ActiveRecord maps this class to a table named after it.
    /// </summary>
    [ActiveRecord]
    public class Machines :ActiveRecordBase<Machines>
    {
        private int machineId;
        private string machineType;
        private string machineModel;
        private string machineSerial;
        private int machineSequence;
        private DateTime lastDate;
        private string tagFile;
        [PrimaryKey]
        public int MachineId
        {
            get { return machineId; }
            set { this.machineId = value; }
        }
        [Property]
        public string MachineType
        {
            get { return machineType; }
            set { this.machineType = value; }
        }
        [Property]
        public string MachineModel
        {
            get { return machineModel; }
            set { this.machineModel = value; }
        }
        [Property]
        public string MachineSerial
        {
            get { return machineSerial; }
            set { this.machineSerial = value; }
        }
        /// <summary>
        /// An int column, so a record that never sets it stores zero rather than null.
        /// </summary>
        [Property]
        public int MachineSequence
        {
            get { return machineSequence; }
            set { this.machineSequence = value; }
        }
        /// <summary>
        /// DateTime is a value type, so an unset date is DateTime.MinValue, never null.
        /// </summary>
        [Property]
        public DateTime LastDate
        {
            get { return lastDate; }
            set { this.lastDate = value; }
        }
        [Property]
        public string TagFile
        {
            get { return tagFile; }
            set { this.tagFile = value; }
        }
    }

    [ActiveRecord]
    public class Lang : ActiveRecordBase<Lang>
    {
        private string langId;
        private string description;
        /// <summary>
        /// Lang is keyed by a string rather than a number, so lookups by key take text.
        /// </summary>
        [PrimaryKey]
        public string LangId
        {
            get { return langId; }
            set { this.langId = value; }
        }
        [Property]
        public string Description
        {
            get { return description; }
            set { this.description = value; }
        }
    }

}
