/*
 * Serializable schedule that pairs a crontab expression and parameter string with one script test,
 * held by both id and name, and with a set of machines.
 */
using System;
using System.Collections.Generic;

namespace DiagnosticSharedModels.Objects
{
    [Serializable]
    public class Schedule
    {
        public Guid ID { get; set; }

        public String Name { get; set; }

        public String CrontabExpression { get; set; }

        public String Parameters { get; set; }

        public Guid ScriptTestId { get; set; }

        public String ScriptTestName { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public List<Guid> MachineIDs { get; set; }

        public String Description { get; set; }
    }
}
