/*
 * Serializable request for script tests; it has no fields beyond the inherited FrontendGUID.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class ReqScriptTests : FrontendRequest
    {

    }
}
