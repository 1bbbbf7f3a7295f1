using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace WCF {
    /// <summary>
    /// Lets the calls made on one DataloggerClient reach its channel one at a time. Under Mono two
    /// calls in flight on one duplex channel mix up their replies: a reply is taken for a callback
    /// ("requires Invoker"), the receive loop throws a NullReferenceException, or the binary session
    /// loses a dictionary string, and the channel is then broken for good.
    /// </summary>
    internal sealed class LockedChannel : RealProxy {
        private readonly IDataLoggerService channel;
        private readonly object gate = new object();

        private LockedChannel(IDataLoggerService channel) : base(typeof(IDataLoggerService)) {
            this.channel = channel;
        }

        public static IDataLoggerService Wrap(IDataLoggerService channel) {
            return (IDataLoggerService)new LockedChannel(channel).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg) {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            try {
                object result;
                lock (gate) {
                    result = call.MethodBase.Invoke(channel, args);
                }
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            } catch (TargetInvocationException e) {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }
}
