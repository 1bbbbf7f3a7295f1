using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IdentityModel.Selectors;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Joy.TagDefinition.Client.data;
using NHibernate.Criterion;

namespace WCF
{
    /// <summary>
    /// Sign-in, server state and the file-row operations the FTP sync relies on, with the helpers the
    /// other parts call (getFtpPath, DoNewTagWork) and the sender of the new-file callback.
    /// </summary>
    public partial class DataLoggerService
    {
        private string sessionUser;

        /// <summary>
        /// The user this session signed in as (checked by CredentialsCheck); kept on the instance so
        /// work the session started on its own threads knows it too.
        /// </summary>
        private string SessionUserName
        {
            get
            {
                OperationContext ctx = OperationContext.Current;
                object name;
                if (ctx != null && ctx.IncomingMessageProperties != null &&
                    ctx.IncomingMessageProperties.TryGetValue(CredentialsCheck.UserProperty, out name))
                    sessionUser = (string)name;
                return sessionUser;
            }
        }

        public string GetServiceVersion()
        {
            return SERVICEVERSION;
        }

        public bool ServerUp()
        {
            if (!SingletonTest.Instance.GetServerState())
                throw new FaultException<MyFaultException>(
                    new MyFaultException { Reason = "ServerUp - Service Could not connect to database." },
                    new FaultReason("ServerUp - Service Could not connect to database."));
            return true;
        }

        public int getUserRole()
        {
            Users u = Users.FindFirst(Restrictions.Eq("Username", SessionUserName), Restrictions.Eq("IsActive", true));
            UserRoleTypeId = u != null ? u.RoleTypeId : -1;
            return UserRoleTypeId;
        }

        public bool Logout()
        {
            DeRegisterMachineCallback();
            sessionUser = null;
            UserRoleTypeId = -1;
            return true;
        }

        public ServerDetail GetServerDetails()
        {
            Process p = Process.GetCurrentProcess();
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(LogDestPath)));
            ServerDetail d = new ServerDetail();
            d.DiskTotalFreeSpace = drive.TotalFreeSpace;
            d.DiskTotalSize = drive.TotalSize;
            d.ProcessStartTime = p.StartTime;
            d.PrivateMemorySize = p.PrivateMemorySize64;
            d.PeakVirtualMemorySize = p.PeakVirtualMemorySize64;
            try
            {
                using (var cpu = new PerformanceCounter("Processor", "% Processor Time", "_Total"))
                {
                    cpu.NextValue();
                    System.Threading.Thread.Sleep(500);
                    d.curentCPUUsage = cpu.NextValue().ToString("0.0") + "%";
                }
                using (var ram = new PerformanceCounter("Memory", "Available MBytes"))
                    d.AvailableRam = ram.NextValue() + "MB";
            }
            catch (Exception e)
            {
                logger.Warn("GetServerDetails - performance counters not available. " + e.Message);
            }
            return d;
        }

        public bool AddUser(UserClass user)
        {
            if (Users.TryFind(user.Username) != null)
                return false;
            new Users
            {
                Username = user.Username,
                Password = CustomUserNameValidator.GeneratePasswordHash(user.Password),
                RoleTypeId = (int)user.Role,
                IsActive = user.Active,
                DateCreated = DateTime.UtcNow
            }.Create();
            return true;
        }

        /// <summary>The FTP root: the folder 014 publishes in FTPPath.config, else {LogPath}\files\ftp.</summary>
        private string getFtpPath()
        {
            string published = confpath + "FTPPath.config";
            if (File.Exists(published))
                return File.ReadAllText(published).Trim();
            return LogDestPath + "/ftp";
        }

        public bool FileExist_M(string type, string model, string serial, DateTime date)
        {
            Machines mach = FindFirstMachine(type, model, serial);
            return mach != null &&
                Files.FindFirst(Restrictions.Eq("MachineId", mach.MachineId), Restrictions.Eq("FileDatetime", date)) != null;
        }

        /// <summary>
        /// Records a log filed by FTPSyncFolder: the machine (created on first sight), the Files row
        /// for the path FTPSyncFolder writes, and a Notify to every session registered for it.
        /// </summary>
        public void InsertDatabase_M(string type, string model, string serial, DateTime date, string Seq, string Version)
        {
            Machines mach = FindFirstMachine(type, model, serial);
            if (mach == null)
            {
                mach = new Machines
                {
                    MachineId = Guid.NewGuid(),
                    MachineType = type,
                    MachineModel = model,
                    MachineSerial = serial,
                    MachineStatus = MachineStatus.Unknown.ToString()
                };
                mach.Create();
                new LinkMonitor { MachineId = mach.MachineId, LinkStatus = MachineStatus.Unknown.ToString(), LinkDate = DateTime.UtcNow }.Create();
            }

            int seq = Convert.ToInt32(Seq);
            string filePath = LogDestPath + "/" + type + "/" + model + "/" + serial + "/" + date.Year + "/" + date.Month.ToString().PadLeft(2, '0') + "/" +
                date.Day.ToString().PadLeft(2, '0') + "/" + Seq + "_" + date.ToString("yyyyMMddHHmm") + FileType;
            new Files
            {
                FileId = Guid.NewGuid(),
                FilePath = filePath,
                FileDatetime = date,
                FileSequence = seq,
                FileVersion = Version,
                FileIsdeleted = false,
                MachineId = mach.MachineId
            }.Create();

            if (seq > mach.MachineSequence) mach.MachineSequence = seq;
            if (mach.MachineLogDataFirstEntry == null || date < mach.MachineLogDataFirstEntry) mach.MachineLogDataFirstEntry = date;
            if (mach.MachineLogDataLastEntry == null || date > mach.MachineLogDataLastEntry) mach.MachineLogDataLastEntry = date;
            mach.MachineVersion = Version;
            mach.MachineLastOnline = DateTime.UtcNow;
            mach.Update();

            var st = SingletonTest.Instance;
            foreach (var c in st.contexts.ToList())
            {
                if (st.ContainsMacine(c.guid, type, model, serial))
                    new WorkDelegate(DoWork).BeginInvoke(c.context, type, model, serial, date, Seq, filePath, c.guid, null, null);
            }
        }

        // Notify one registered session of a new log; a session that is gone is dropped.
        private object DoWork(OperationContext arg, string type, string model, string serial, DateTime date, string Seq, string FilePath, Guid guid)
        {
            try
            {
                // one call at a time per session: Mono opens the session's callback channel on its first
                // call, unguarded, and a second call meanwhile fails ("not at created state")
                lock (arg) arg.GetCallbackChannel<ICallback>().Notify(type, model, serial, date, Seq, FilePath);
            }
            catch (Exception e)
            {
                logger.Warn("Notify failed, dropping callback " + guid + ". " + e.Message);
                SingletonTest.Instance.removeContext(guid);
            }
            return null;
        }

        private void DoNewTagWork(OperationContext arg, string type, string model, string serial)
        {
            lock (arg) arg.GetCallbackChannel<ICallback>().NewTagDef(type, model, serial);
        }
    }

    /// <summary>
    /// Stands where TransportWithMessageCredential stood: before each operation runs it checks the
    /// UserName/Password headers that WCF.UserNameHeader puts on every request with the host's
    /// user-name validator, refuses the call when they do not pass, and leaves the user name on the
    /// message for the session. (It wraps the operation invoker because Mono's dispatcher turns only
    /// exceptions from the invoker into faults.)
    /// </summary>
    public class CredentialsCheck : IEndpointBehavior
    {
        public const string UserProperty = "DataLoggerService.UserName";
        private readonly UserNamePasswordValidator validator;

        public CredentialsCheck(UserNamePasswordValidator validator)
        {
            this.validator = validator;
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            foreach (DispatchOperation op in endpointDispatcher.DispatchRuntime.Operations)
                op.Invoker = new CheckedInvoker(op.Invoker, validator);
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new SoapFaults());
        }

        /// <summary>
        /// Sends a failed call's reason and fault code in two headers of an ordinary reply, which
        /// WCF.UserNameHeader turns back into a FaultException on the client: Mono's duplex client
        /// neither matches a SOAP fault to the waiting call nor reads a SOAP 1.2 fault code over
        /// net.tcp, so a faulted call hung its caller until the send timeout.
        /// </summary>
        private class SoapFaults : IErrorHandler
        {
            public bool HandleError(Exception error)
            {
                if (error is System.Reflection.TargetInvocationException && error.InnerException != null)
                    error = error.InnerException;
                if (!(error is FaultException))
                    log4net.LogManager.GetLogger(typeof(CredentialsCheck)).Error("Operation failed", error);
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                var fe = error as FaultException;
                string reason = fe != null ? fe.Reason.ToString()
                    : "The server was unable to process the request due to an internal error.";
                string code = fe != null && fe.Code != null ? fe.Code.Name : "InternalServiceFault";
                // an error while a reply is written leaves no request to answer
                if (OperationContext.Current == null)
                    return;
                // Mono's duplex client takes a message as the reply only when it carries the reply action
                MessageHeaders request = OperationContext.Current.IncomingMessageHeaders;
                fault = Message.CreateMessage(version, request.Action + "Response");
                fault.Headers.RelatesTo = request.MessageId;
                fault.Headers.Add(MessageHeader.CreateHeader(UserNameHeader.FaultReason, UserNameHeader.Namespace, reason));
                fault.Headers.Add(MessageHeader.CreateHeader(UserNameHeader.FaultCode, UserNameHeader.Namespace, code));
            }
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
        public void Validate(ServiceEndpoint endpoint) { }

        private class CheckedInvoker : IOperationInvoker
        {
            private readonly IOperationInvoker inner;
            private readonly UserNamePasswordValidator validator;

            public CheckedInvoker(IOperationInvoker inner, UserNamePasswordValidator validator)
            {
                this.inner = inner;
                this.validator = validator;
            }

            private void Check()
            {
                OperationContext ctx = OperationContext.Current;
                MessageHeaders h = ctx.IncomingMessageHeaders;
                int u = h.FindHeader(UserNameHeader.UserName, UserNameHeader.Namespace);
                int p = h.FindHeader(UserNameHeader.Password, UserNameHeader.Namespace);
                string user = u < 0 ? null : h.GetHeader<string>(u);
                try
                {
                    validator.Validate(user, p < 0 ? null : h.GetHeader<string>(p));
                }
                catch (Exception e)
                {
                    throw new System.Reflection.TargetInvocationException(e);
                }
                ctx.IncomingMessageProperties[UserProperty] = user;
            }

            public object[] AllocateInputs() { return inner.AllocateInputs(); }

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                Check();
                return inner.Invoke(instance, inputs, out outputs);
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            {
                Check();
                return inner.InvokeBegin(instance, inputs, callback, state);
            }

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            {
                return inner.InvokeEnd(instance, out outputs, result);
            }

            public bool IsSynchronous { get { return inner.IsSynchronous; } }
        }
    }
}
