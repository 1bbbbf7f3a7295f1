/*
 * Join record in DiagMachineTestSchedules that links one Machine to one Schedule through its
 * MachineID and ScheduleID foreign-key columns.
 */
using System;
using Castle.ActiveRecord;

namespace DiagnosticService.DB
{
    [ActiveRecord(Table = "DiagMachineTestSchedules")]
    public class MachineTestSchedule : ActiveRecordBase<MachineTestSchedule>
    {
        [PrimaryKey]
        public Guid ID { get; set; }

        [BelongsTo("MachineID")]
        public Machine OwnerMachine { get; set; }

        [BelongsTo("ScheduleID")]
        public Schedule OwnerSchedule { get; set; }
    }
}
