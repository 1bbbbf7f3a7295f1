using System;

namespace WCF.Exceptions
{
    /// <summary>Raised by DataloggerClient when the signed-in user's role does not allow a call.</summary>
    [Serializable]
    public class LoginException : Exception
    {
        public LoginException() : base() { }
        public LoginException(string message) : base(message) { }
    }

    // moved here from 023 DataLoggerService.Startup.cs so that client and service share one copy
    [Serializable]
    public class FileNotFoundException : System.ServiceModel.FaultException
    {

        public FileNotFoundException() :base(){ }
        public FileNotFoundException(string message) :base(message){ }
        protected FileNotFoundException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base() { }

    }
}
