/*
 * Maps a machine row for the event-log database through Castle ActiveRecord; unlike WCF.Machines,
 * its key is an int, the same type EventLog and EventText use for MachineId.
 */
using System;
using Castle.ActiveRecord;

namespace EventLogService.db
{
    [ActiveRecord]
    public class Machines : ActiveRecordBase<Machines>
    {
        [PrimaryKey]
        public int MachineId { get; set; }

        [Property]
		public string MachineType { get; set; }

        [Property]
        public string MachineModel { get; set; }

        [Property]
        public string MachineSerial { get; set; }

        [Property]
        public int MachineSequence { get; set; }

        [Property]
        public DateTime LastDate { get; set; }

        [Property]
        public string TagFile { get; set; }
      
     
    }
}
