/*
 * Serializable request for schedules; it has no fields beyond the inherited FrontendGUID.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqSchedules : FrontendRequest
    {
    }
}
