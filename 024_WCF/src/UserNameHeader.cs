using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace WCF
{
    /// <summary>
    /// Carries the factory's user name and password in two headers of every request. It takes the place
    /// of TransportWithMessageCredential, which Mono's WCF lacks; the service checks the headers with
    /// CustomUserNameValidator before each call.
    /// </summary>
    public class UserNameHeader : IEndpointBehavior, IClientMessageInspector
    {
        public const string Namespace = "http://WCF/credentials";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string FaultReason = "FaultReason";
        public const string FaultCode = "FaultCode";

        private ClientCredentials credentials;

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            credentials = endpoint.Behaviors.Find<ClientCredentials>();
            clientRuntime.MessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            request.Headers.Add(MessageHeader.CreateHeader(UserName, Namespace, credentials.UserName.UserName));
            request.Headers.Add(MessageHeader.CreateHeader(Password, Namespace, credentials.UserName.Password));
            return null;
        }

        // a failed call comes back with its reason and code in two headers (see the service's
        // CredentialsCheck), since Mono's client cannot read SOAP 1.2 faults over net.tcp
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            int r = reply.Headers.FindHeader(FaultReason, Namespace);
            if (r < 0)
                return;
            int c = reply.Headers.FindHeader(FaultCode, Namespace);
            throw new FaultException(new System.ServiceModel.FaultReason(reply.Headers.GetHeader<string>(r)),
                new System.ServiceModel.FaultCode(c < 0 ? "Sender" : reply.Headers.GetHeader<string>(c)));
        }
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
        public void Validate(ServiceEndpoint endpoint) { }
    }
}
