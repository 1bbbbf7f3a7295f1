/*
 * Serializable request carrying one Schedule to insert or update.
 */
using System;
using DiagnosticSharedModels.Objects;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqUpsertSchedule : FrontendRequest
    {
        public Schedule schedule { get; set; }
    }
}
