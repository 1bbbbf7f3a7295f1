/*
 * Serializable request that names one machine, by its Guid, to delete.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqDeleteMachine : FrontendRequest
    {
        public Guid MachineId { get; set; }
    }
}
