/*
 * Maps one monitored machine to a row of the DiagMachines table through Castle ActiveRecord, with
 * its identity (type, model, serial), pipe id, network addresses and online state. The full
 * constructor gives each new machine a fresh Guid key and marks it online. Four child collections
 * hang off the machine by a MachineID column, and the static finders build NHibernate equality
 * criteria and return the first matching row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;

using DiagnosticService.DB;

namespace DiagnosticService.DB
{
    [ActiveRecord("DiagMachines")]
    public class Machine : ActiveRecordBase<Machine>
    {
        public Machine()
        {

        }

        /// <summary>
        /// ID comes from Guid.NewGuid rather than from any argument, and IsOnline is forced to
        /// true, so a machine built here counts as just seen; LastOnline is still taken from the
        /// caller.
        /// </summary>
        public Machine(String type, String model, String serial, String pipe_id, String ethernet_ip, String wireless_ip, DateTime last_online)
        {
            this.ID = Guid.NewGuid();
            this.Type = type;
            this.Model = model;
            this.Serial = serial;
            this.PipeId = pipe_id;
            this.EthernetIp = ethernet_ip;
            this.WirelessIp = wireless_ip;
            this.LastOnline = last_online;
            this.IsOnline = true;
        }

        [PrimaryKey]
        public Guid ID { get; set; }

        [Property]
        public String PipeId { get; set; }

        [Property]
        public String Type { get; set; }

        [Property]
        public String Model { get; set; }

        [Property]
        public String Serial { get; set; }

        [Property]
        public DateTime LastOnline { get; set; }

        [Property]
        public Boolean IsOnline { get; set; }

        [Property]
        public String EthernetIp { get; set; }

        [Property]
        public String WirelessIp { get; set; }

        /// <summary>
        /// Inverse = true leaves the MachineID foreign key to the child rows, and AllDeleteOrphan
        /// deletes those rows along with the machine or when they are removed from the list; the
        /// same holds for the three collections below.
        /// </summary>
        [HasMany(typeof(MachineTestSchedule), Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, ColumnKey = "MachineID", Table = "DiagMachineTestSchedules", Inverse = true)]
        public IList<MachineTestSchedule> TestSchedules { get; set; }


        [HasMany(typeof(SNMPStaticChangeVal), Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, ColumnKey = "MachineID", Table = "DiagSNMPStaticChangeVals", Inverse = true)]
        public IList<SNMPStaticChangeVal> SNMPChangeValues { get; set; }

        [HasMany(typeof(SNMPStaticCurrVal), Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, ColumnKey = "MachineID", Table = "DiagSNMPStaticCurrVals", Inverse = true)]
        public IList<SNMPStaticCurrVal> SNMPCurrentValues { get; set; }

        [HasMany(typeof(ScriptTestResult), Cascade = ManyRelationCascadeEnum.AllDeleteOrphan, ColumnKey = "MachineID", Table = "DiagScriptTestResults", Inverse = true)]
        public IList<ScriptTestResult> ScriptTestResults { get; set; }

        /// <summary>
        /// Filters SNMPStaticCurrVal rows on MachineID equal to this machine's ID; a machine with
        /// no current values gets an empty list.
        /// </summary>
        public List<SNMPStaticCurrVal> FindStaticCurrentValues()
        {
            var fnd = new List<NHibernate.Criterion.ICriterion>();
            fnd.Add(NHibernate.Criterion.Restrictions.Eq("MachineID", this.ID));
            return SNMPStaticCurrVal.FindAll(fnd.ToArray()).ToList();
        }

        /// <summary>
        /// All three fields must match exactly, combined as an AND; if several rows match,
        /// FindFirst returns just one of them.
        /// </summary>
        public static Machine FindBySpecs(String type, String model, String serial)
        {
            var fnd = new List<NHibernate.Criterion.ICriterion>();
            fnd.Add(NHibernate.Criterion.Restrictions.Eq("Type", type));
            fnd.Add(NHibernate.Criterion.Restrictions.Eq("Model", model));
            fnd.Add(NHibernate.Criterion.Restrictions.Eq("Serial", serial));
            return Machine.FindFirst(fnd.ToArray());
        }

        /// <summary>
        /// Same single-field lookup pattern as FindBySpecs, keyed only on PipeId.
        /// </summary>
        public static Machine FindByPipeId(String id)
        {
            var fnd = new List<NHibernate.Criterion.ICriterion>();
            fnd.Add(NHibernate.Criterion.Restrictions.Eq("PipeId", id));
            return Machine.FindFirst(fnd.ToArray());
        }


    }
}
