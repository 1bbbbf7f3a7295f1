/*
 * Serializable request for machines; it has no fields beyond the inherited FrontendGUID.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqMachines : FrontendRequest
    {
    }
}
