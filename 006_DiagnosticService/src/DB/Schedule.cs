using System;
using System.Collections.Generic;
using Castle.ActiveRecord;
using NHibernate.Criterion;

namespace DiagnosticService.DB
{
    /// <summary>
    /// Schedule times when ScriptTests run.  Each ScriptTest can have a list of schedules assigned to run on.
    /// </summary>
    [ActiveRecord(Table = "DiagSchedules")]
    public class Schedule : ActiveRecordBase<Schedule>
    {
        [PrimaryKey()]
        public Guid ID { get; set; }

        [Property()]
        public String Name { get; set; }
        
        /// <summary>
        /// Cron-style expression giving when the owning script test runs under this schedule.
        /// </summary>
        [Property()]
        public String CrontabExpression { get; set; }

        [Property()]
        public String Parameters { get; set; }

        /// <summary>
        /// Describes what this schedule does.
        /// </summary>
        [Property()]
        public String Description { get; set; }

        [BelongsTo("ScriptTestID")]
        public ScriptTest OwnerScriptTest { get; set; }

        /// <summary>
        /// Inverse, so rows are saved from the MachineTestSchedule side; AllDeleteOrphan deletes
        /// them with the schedule or when removed from this list.
        /// </summary>
        [HasMany(typeof(MachineTestSchedule),
             Table="DiagMachineTestSchedules",
             ColumnKey = "ScheduleID",
             Cascade = ManyRelationCascadeEnum.AllDeleteOrphan,
             Inverse = true)]
        public IList<MachineTestSchedule> MachineSchedules { get; set; }
    }
}
