/*
 * Serializable login reply: a success flag, a message for the user and a super-user flag.
 */
using System;

namespace DiagnosticSharedModels.Replies
{
    [Serializable]
    public class ReplyIsRegistered
    {
        public bool IsSuperUser { get; set; }

        public string LoginMessage { get; set; }

        public bool IsLoginSuccess { get; set; }
    }
}
