/*
 * Serializable reply carrying a list of Machine objects; the list is null unless assigned.
 */
using System;
using System.Collections.Generic;
using DiagnosticSharedModels.Objects;

namespace DiagnosticSharedModels.Replies
{
    [Serializable]
    public class ReplyMachines
    {
        public List<Machine> Machines { get; set; }
    }
}
