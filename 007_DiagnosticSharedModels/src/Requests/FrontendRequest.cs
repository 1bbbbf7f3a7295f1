/*
 * Base class whose FrontendGUID string is inherited by every request type here.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class FrontendRequest
    {
        public String FrontendGUID { get; set; }
    }
}
