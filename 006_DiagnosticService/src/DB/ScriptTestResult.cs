using System;
using Castle.ActiveRecord;

namespace DiagnosticService.DB
{
    [ActiveRecord(Table = "DiagScriptTestResults")]
    public class ScriptTestResult : ActiveRecordBase<ScriptTestResult>
    {
        /// <summary>
        /// Assigned key: the caller must set RequestID before saving, since NHibernate will not
        /// generate it.
        /// </summary>
        [PrimaryKey(Generator = PrimaryKeyType.Assigned)]
        public Guid RequestID { get; set; }

        [BelongsTo("MachineID")]
        public Machine OwnerMachine { get; set; }

        [BelongsTo("ScriptTestID")]
        public ScriptTest OwnerScript { get; set; }

        /// <summary>
        /// Collection of all (param_name, param_value) pairs that were used to run this test.
        /// </summary>
        [Property()]
        public String UsedParams { get; set; }

        /// <summary>
        /// Null until the test has actually run.
        /// </summary>
        [Property()]
        public DateTime? RunTime { get; set; }

        /// <summary>
        /// The time the result was successfully sent to the desired device.  Not usually invoked.
        /// </summary>
        [Property()]
        public DateTime? SendTime { get; set; }

        /// <summary>
        /// The time the result was received by the server.
        /// </summary>
        [Property()]
        public DateTime? ReceivedTime { get; set; }

        /// <summary>
        /// ReturnCode is not nullable, so it reads 0 until a result sets it.
        /// </summary>
        [Property()]
        public int ReturnCode { get; set; }

        [Property()]
        public String ReturnMessage { get; set; }
    }
}
