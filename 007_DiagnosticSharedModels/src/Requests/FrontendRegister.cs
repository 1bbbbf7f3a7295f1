/*
 * Serializable request carrying a username and password, plus an IsRegister flag set by the
 * sender.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class FrontendRegister : FrontendRequest
    {
        public String Username { get; set; }

        public String Password { get; set; }

        public bool IsRegister { get; set; }
    }
}
