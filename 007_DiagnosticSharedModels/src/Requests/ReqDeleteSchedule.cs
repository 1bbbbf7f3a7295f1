/*
 * Serializable request that names one schedule, by its Guid, to delete.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqDeleteSchedule : FrontendRequest
    {
        public Guid ScheduleId { get; set; }
    }
}
