/*
 * Serializable request to send one test, by id and with a parameter string, to several machines.
 * It also carries the sender's current ReqTestResults filter.
 */
using System;
using System.Collections.Generic;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqSendTest : FrontendRequest
    {
        public List<Guid> MachineIDs { get; set; }

        public Guid TestID { get; set; }

        public String TestParams{ get; set; }

        public ReqTestResults CurrentFilterResultsState { get; set; }
    }
}
