/*
 * Serializable filter for test results: a date range plus lists of script test ids and machine
 * ids. ReqSendTest embeds it.
 */
using System;
using System.Collections.Generic;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqTestResults : FrontendRequest
    {
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public List<Guid> ScriptTestsIds { get; set; }

        public List<Guid> MachineIds { get; set; }
    }
}
