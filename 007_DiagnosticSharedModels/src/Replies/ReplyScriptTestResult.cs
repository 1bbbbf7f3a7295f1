/*
 * Serializable reply wrapping a list of ScriptTestResult objects, one per result record.
 */
using System;
using System.Collections.Generic;
using DiagnosticSharedModels.Objects;

namespace DiagnosticSharedModels.Replies
{
    [Serializable]
    public class ReplyScriptTestResult
    {
        public List<ScriptTestResult> ScriptTestResults { get; set; }
    }
}
