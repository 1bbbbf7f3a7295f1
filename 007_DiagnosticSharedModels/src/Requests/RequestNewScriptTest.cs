/*
 * Serializable request wrapping one NewScriptTest object together with the inherited FrontendGUID.
 */
using System;
using DiagnosticSharedModels.Objects;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class RequestNewScriptTest: FrontendRequest
    {
        public NewScriptTest new_script_test { get; set; }
    }
}
