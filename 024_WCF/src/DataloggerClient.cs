/*
 * Wraps a duplex WCF channel to a datalogger service and exposes it through a process-wide
 * instance. It adds role checks per call, time zone conversion, and caching of record counts. The
 * constructor builds a net.tcp binding with raised limits, attaches the user name header behavior
 * and a callback object, creates the proxy and publishes itself through Instance. ServerUp should
 * run before any role-gated method, because it loads the numeric Role those gates compare against.
 * Query methods convert caller times to UTC before sending, and a few date-returning methods
 * convert the server's UTC strings back into the working zone. Count methods remember their last
 * result under a summed hash of their arguments, so an identical repeat request skips the round
 * trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;

using System.Windows;
using System.Xml.Serialization;
using System.IO;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using System.Threading.Tasks;
namespace WCF {
    /// <summary>
    /// Holds one channel factory and one proxy per object. The static instance field points at the
    /// most recently constructed object until logout, close or CloseConnection clears it.
    /// </summary>
    public sealed class DataloggerClient {

        // singleton instance enforcement section
        private static DataloggerClient instance = null;  
        /// <summary>
        /// Lock object taken by the Instance getter around its read of the static field.
        /// </summary>
        private static readonly object padlock = new object();        
        /// <summary>
        /// Proxy created by the factory in the constructor. Every service method below forwards
        /// through it, so it is only usable once construction has reached CreateChannel.
        /// </summary>
        private IDataLoggerService client;
        /// <summary>
        /// Owns the channel that the proxy runs on. CloseConnection aborts and closes it, and the
        /// finalizer does the same through CloseConnection.
        /// </summary>
        private ChannelFactory<IDataLoggerService> myChannelFactory;
        /// <summary>
        /// Working time zone mode read by the conversion helpers and by the date formatting
        /// methods. It is exposed through WorkingTime, and its default is the enum's zero value.
        /// </summary>
        private ClientConfiguration.TimeZoneType _ClientTimeZone;
        /// <summary>
        /// Returns the last published client, or null. It is null while a constructor is running
        /// and after logout, close or CloseConnection.
        /// </summary>
        public static DataloggerClient Instance {
            get {
                lock (padlock) {
                    return instance;
                }
            }
        }        
        /// <summary>
        /// Runs CloseConnection when the object is collected, so the factory is torn down even if
        /// no explicit close was made.
        /// </summary>
        ~DataloggerClient() {
            // a second close (after an explicit CloseConnection) throws under Mono; nothing may escape a finalizer
            try { CloseConnection(); } catch (Exception) { }
        }

        /// <summary>
        /// Numeric role from the service; a smaller number means more access. Each gate allows a
        /// call only when Role is at or below a threshold: 1 for user administration, 2 for tag
        /// reads and tag uploads, 3 for configuration and the _M uploads, 5 for tag definitions.
        /// Role starts at -1, which passes every gate, until ServerUp stores the server's value.
        /// </summary>
        private Int32 Role = -1;
        /// <summary>
        /// Address is placed between the net.tcp scheme and /Service, so it may carry both host and
        /// port, as in host:port. Username and Password are stored on the factory credentials
        /// before the proxy is created.
        /// </summary>
        public DataloggerClient(string Address, string Username, string Password) {
            // Unpublishes any previous instance first, so Instance reads null while the new
            // channel is being built.
            instance = null;

            try {
                // Mono's WCF has no TransportWithMessageCredential: the user name and password travel in
                // message headers (UserNameHeader) and the service checks them against its Users table.
                NetTcpBinding b = new NetTcpBinding(SecurityMode.None, true);
                // TimeSpan(0, 10, 10) is ten minutes and ten seconds. Close, open and send all use
                // this same limit.
                b.CloseTimeout = new TimeSpan(0, 10, 10);
                b.OpenTimeout = new TimeSpan(0, 10, 10);
                // The receive limit is longer, thirty minutes and ten seconds, which bounds how
                // long the channel may wait for incoming traffic.
                b.ReceiveTimeout = new TimeSpan(0, 30, 10);
                b.SendTimeout = new TimeSpan(0, 10, 10);
                // Buffer and message size limits are lifted to Int32.MaxValue, so large tag data
                // lists and file byte arrays are not rejected by the default quotas.
                b.MaxBufferPoolSize = Int32.MaxValue;
                b.MaxBufferSize = Int32.MaxValue;
                b.MaxReceivedMessageSize = Int32.MaxValue;
                // Buffered mode holds each whole message in memory, which is why the buffer limits
                // above must be as large as the largest expected reply.
                b.TransferMode = System.ServiceModel.TransferMode.Buffered;
                b.TransactionFlow = false;
                // StrongWildcard makes the host name part of the address ignored when matching
                // endpoints.
                b.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
                b.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
                // Reader quotas bound the XML reader that decodes each message. Raising them lets
                // deeply nested objects, long strings and large byte arrays deserialize.
                b.ReaderQuotas.MaxDepth = Int32.MaxValue;
                b.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                b.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                b.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                b.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
                // The DNS identity is the name the client expects the service endpoint to present.
                EndpointAddress ea = new EndpointAddress(new Uri("net.tcp://" + Address + "/Service"), EndpointIdentity.CreateDnsIdentity("midavio.datalogger"));
                // Duplex factory: Callback.Instance receives the calls the service makes back to
                // this client, for example after RegisterMachineCallback.
                myChannelFactory = new DuplexChannelFactory<IDataLoggerService>(Callback.Instance, b, ea);

                myChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                myChannelFactory.Credentials.UserName.UserName = Username;
                myChannelFactory.Credentials.UserName.Password = Password;
                // Added to the endpoint before CreateChannel, so every proxy this factory creates
                // carries the behavior.
                myChannelFactory.Endpoint.Behaviors.Add(new UserNameHeader());
                // Walks every operation of the contract and raises the data contract serializer's
                // limit on how many objects one message may hold. Without this, long TagVariable
                // lists could exceed the default.
                System.ServiceModel.Description.OperationDescriptionCollection descriptions = myChannelFactory.Endpoint.Contract.Operations;
                foreach (System.ServiceModel.Description.OperationDescription od in descriptions) {
                    System.ServiceModel.Description.DataContractSerializerOperationBehavior dataContractBehavior =
                        od.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();
                    // Operations without a data contract serializer behavior are left as they are.
                    if (dataContractBehavior != null)
                        dataContractBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
                }

                // The proxy is created once here and reused by all methods of this object.
                client = myChannelFactory.CreateChannel();               
                // Mono's channel factory leaves an ambient transaction on the calling thread, which the
                // caller's own database work would then try to enlist in
                System.Transactions.Transaction.Current = null;
            } catch (Exception) {

            }

            // Reached whether or not setup succeeded, because the catch above swallows every
            // exception. The object is therefore published even when client was never assigned.
            instance = this;
        }

        /// <summary>
        /// Writes a fixed message to the console and does nothing else.
        /// </summary>
        void ProxyServiceFactory_Faulted(object sender, EventArgs e) {
            Console.WriteLine("faulted state");
        }
               

        /// <summary>
        /// Forwards directly, with no role gate and no exception handling.
        /// </summary>
        public String GetServiceVersion() {
            return client.GetServiceVersion();
        }

        /// <summary>
        /// Converts the range to UTC with UpdateAccordingToTimeZone, then queries. Any exception
        /// from the service is printed to the console and turned into a null result instead of
        /// being thrown.
        /// </summary>
        public List<String> GetData(DateTime from, DateTime to, String type, String model, String Serial, String CANID) {
            UpdateAccordingToTimeZone(ref from, ref to);
            try {
                return client.GetData(from, to, type, model, Serial, CANID);
            } catch (Exception e) {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Directory-style listings: types first, then the models of a type, then the serials of a
        /// type and model. Each is a plain forward to the service with no gate.
        /// </summary>
        public List<String> GetDirTypes() {
            return client.GetDirT();
        }
        public List<String> GetDirModels(String Type) {
            return client.GetDirM(Type);
        }
        public List<String> GetDirSerials(String Type, String Model) {
            return client.GetDirS(Type, Model);
        }

        /// <summary>
        /// The service returns the first and last dates as a "start;end" string in UTC, or ";" when
        /// there are none. In UTC mode the string is returned unchanged. Otherwise both parts are
        /// parsed, converted into the working zone and reformatted as yyyy-MM-dd HH:mm:ss. Example:
        /// in a zone two hours ahead of UTC, a start of 08:00:00 becomes 10:00:00.
        /// </summary>
        public String GetDate(String Type, String Model, String SNum) {
            String Date = client.GetDate(Type, Model, SNum);

            if (_ClientTimeZone == ClientConfiguration.TimeZoneType.UTC) {
                return Date;
            }
            // The target zone is either this machine's local zone or the system zone named by
            // DefinedTimeZone. FindSystemTimeZoneById throws if that id cannot be resolved.
            TimeZoneInfo z;
            if (_ClientTimeZone == ClientConfiguration.TimeZoneType.Local) {
                z = TimeZoneInfo.Local;
            } else {
                z = TimeZoneInfo.FindSystemTimeZoneById(DefinedTimeZone);
            }
            // ";" means there are no dates, so no parsing is attempted and the marker is returned
            // as it is.
            if (Date != ";") {
                String[] s = Date.Split(';');
                DateTime test = new DateTime();
                DateTime test1 = new DateTime();
                // Convert.ToDateTime parses with the current culture. A string without an offset
                // yields Unspecified kind, which ConvertTimeFromUtc accepts and treats as UTC.
                test = Convert.ToDateTime(s[0]);
                test = TimeZoneInfo.ConvertTimeFromUtc(test, z);
                test1 = Convert.ToDateTime(s[1]);
                test1 = TimeZoneInfo.ConvertTimeFromUtc(test1, z);
                Date = test.ToString("yyyy-MM-dd HH:mm:ss") + ";" + test1.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return Date;
        }

        /// <summary>
        /// Makes the same server call as the string overload but returns the two parsed values
        /// through from and to. It returns false when the server answers ";", in which case from
        /// and to are left untouched. Parsing happens before the mode check, so in UTC mode the
        /// values come back exactly as the server wrote them.
        /// </summary>
        public Boolean GetDate(string Type, string Model, string SNum, ref DateTime from, ref DateTime to) {
            String Date = client.GetDate(Type, Model, SNum);

            if (Date == ";") {
                return false;
            }
            String[] s = Date.Split(';');
            from = new DateTime();
            to = new DateTime();
            from = Convert.ToDateTime(s[0]);
            to = Convert.ToDateTime(s[1]);

            if (_ClientTimeZone == ClientConfiguration.TimeZoneType.UTC) {
                return true;
            }
            TimeZoneInfo z;
            if (_ClientTimeZone == ClientConfiguration.TimeZoneType.Local) {
                z = TimeZoneInfo.Local;
            } else {
                z = TimeZoneInfo.FindSystemTimeZoneById(DefinedTimeZone);
            }
            from = TimeZoneInfo.ConvertTimeFromUtc(from, z);
            to = TimeZoneInfo.ConvertTimeFromUtc(to, z);
            return true;
        }

        /// <summary>
        /// Allowed for Role 3 or lower. The result is whatever sequence number the service holds
        /// for that serial.
        /// </summary>
        public Int32 GetSequence(String SerialNum) {
            if (Role > 3)
                throw new Exceptions.LoginException("User does not have access to the GetSequence function");

            return client.GetSequence(SerialNum);
        }

        /// <summary>
        /// Listing tags needs Role 2 or lower, as do UploadTag and InsertTag.
        /// </summary>
        public List<String> GetTags(string type, string model, string serial) {
            if (Role > 2)
                throw new Exceptions.LoginException("User does not have access to the GetTags function");

            return client.GetTags(type, model, serial);
        }

        /// <summary>
        /// Sends the file bytes together with the target path. There is no return value, so a
        /// failure shows up only as an exception.
        /// </summary>
        public void UploadTag(Byte[] data, String type, String model, String serial, String filepath) {
            if (Role > 2)
                throw new Exceptions.LoginException("User does not have access to the UploadTag function");

            client.UploadTag(data, type, model, serial, filepath);
        }

        /// <summary>
        /// The _M upload methods allow Role up to 3, one level wider than UploadTag. Each returns
        /// the service's success flag.
        /// </summary>
        public Boolean UploadTag_M(Byte[] data, String type, String model, String serial, String filename) {
            if (Role > 3)
                throw new Exceptions.LoginException("User does not have access to the UploadTag_M function");

            return client.UploadTag_M(data, type, model, serial, filename);
        }

        public Boolean UploadCAN_M(Byte[] data, String type, String model, String serial) {
            if (Role > 3)
                throw new Exceptions.LoginException("User does not have access to the UploadCAN_M function");

            return client.UploadCAN_M(data, type, model, serial);
        }

        public Boolean UploadPeers_M(Byte[] data, String type, String model, String serial) {
            if (Role > 3)
                throw new Exceptions.LoginException("User does not have access to the UploadCAN_M function");

            return client.UploadPeers_M(data, type, model, serial);
        }

        public void InsertTag(String type, String model, String serial, String filepath) {
            if (Role > 2)
                throw new Exceptions.LoginException("User does not have access to the InsertTag function");

            client.InsertTag(type, model, serial, filepath);
        }

        /// <summary>
        /// The _M insert methods and the existence checks below have no role gate. The date is sent
        /// as given, without time zone conversion.
        /// </summary>
        public void InsertFile_M(Byte[] data, String type, String model, String serial, DateTime date, String Seq, String Version) {
            client.InsertFile_M(data, type, model, serial, date, Seq, Version);
        }

        public void InsertDatabase_M(String type, String model, String serial, DateTime date, String Seq, String Version) {
            client.InsertDatabase_M(type, model, serial, date, Seq, Version);
        }

        /// <summary>
        /// Asks whether a file exists for the machine at the given date. The date is sent
        /// unconverted.
        /// </summary>
        public Boolean FileExist_M(String type, String model, String serial, DateTime date) {
            return client.FileExist_M(type, model, serial, date);
        }

        /// <summary>
        /// Like FileExist_M, but identifies the file by sequence number instead of by date.
        /// </summary>
        public Boolean FileSeqExist(String type, String model, String serial, Int32 Seq) {
            return client.FileSeqExist(type, model, serial, Seq);
        }

        /// <summary>
        /// Besides returning the liveness result, refreshes Role from the server so the gates in
        /// this class match the signed-in user. A failure while reading the role is ignored and
        /// Role keeps its previous value. A failure of ServerUp itself propagates before Role is
        /// touched.
        /// </summary>
        public Boolean ServerUp() {
            Boolean Up = client.ServerUp();
            try {
                Role = client.getUserRole();
            } catch (Exception) {

            }

            return Up;
        }



        /// <summary>
        /// Times are sent as given here, with no working time zone conversion. The trailing null is
        /// passed as the service's last argument.
        /// </summary>
        public List<TagVariable> GetTagData(DateTime from, DateTime to, String type, String model, String Serial, String[] tags) {
            if (Role > 2)
                throw new Exceptions.LoginException("User does not have access to the GetTagData function");

            return client.GetTagData(from, to, type, model, Serial, tags, null);
        }

        /// <summary>
        /// The widest gate in the class: Role up to 5. A service error whose message is exactly
        /// NO_TAG_FOUND becomes Exceptions.FileNotFoundException; any other error is rethrown.
        /// </summary>
        public List<TagDetails> GetTagDefinitions(String type, String model, String serial) {
            if (Role > 5)
                throw new Exceptions.LoginException("User does not have access to the GetTagDefinitions function");
            try {
                return client.GetTagDefinitions(type, model, serial);
            } catch (Exception e) {
                if (e.Message == "NO_TAG_FOUND")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw e;
            }

        }

        /// <summary>
        /// No gate; returns the service's machine list as it arrives.
        /// </summary>
        public List<Machine> GetMachines() {
            return client.GetMachines();
        }

        /// <summary>
        /// Helper function to obtain TagVariables for a specific period
        /// </summary>
        /// <param name="from">Beginning timestamp </param>
        /// <param name="to">Ending timestamp </param>
        /// <param name="machine">The machine to get the data from </param>
        /// <returns></returns>
        public List<TagVariable> GetAllTagData(DateTime from, DateTime to, Machine machine) {
            // Delegates to the Machine overload with a null tag array, so the service receives
            // null for tags.
            if (Role > 2)
                throw new Exceptions.LoginException("User does not have access to the GetAllTagData function");

            return this.GetTagData(from, to, machine, (string[])null);

        }

        /// <summary>
        /// Helper function to obtain TagVariables for a specific period
        /// </summary>
        /// <param name="from">Beginning timestamp </param>
        /// <param name="to">Ending timestamp </param>
        /// <param name="machine">The machine to get the data from </param>
        /// <param name="tags">A string array of tag names. These are the desired tags to be returned</param>
        /// <returns></returns>
        public List<TagVariable> GetTagData(DateTime from, DateTime to, Machine machine, string[] tags) {
            if (Role > 2)
                throw new Exceptions.LoginException("User does not have access to the GetTagData function");


            // Type, model and serial are read from the machine, so a null machine is rejected
            // before it is dereferenced.
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            // Times go out unconverted, matching the other GetTagData overloads.
            return client.GetTagData(from, to, type, model, serial, tags, null);
        }

        /// <summary>
        /// Helper function to obtain TagVariables for a specific period
        /// </summary>
        /// <param name="from">Beginning timestamp </param>
        /// <param name="to">Ending timestamp </param>
        /// <param name="machine">The machine to get the data from </param>
        /// <param name="tags">A list of the tags to be returned </param>
        /// <returns></returns>
        public List<TagVariable> GetTagData(DateTime from, DateTime to, Machine machine, List<TagDetails> tags) {
            if (Role > 2)
                throw new Exceptions.LoginException("User does not have access to the GetTagData function");

            // Reduces each TagDetails to its TagName. A null tags list fails here on Count, before
            // the machine check runs.
            string[] stags = new string[tags.Count];
            int i = 0; foreach (TagDetails ss in tags) {
                stags[i++] = ss.TagName;
            }

            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            return client.GetTagData(from, to, type, model, serial, stags, null);
        }

        /// <summary>
        /// Returns one flag per path, in whatever form the service reports them.
        /// </summary>
        public List<bool> FilesExist(List<String> filepaths) {
            return client.FilesExist(filepaths);
        }

        /// <summary>
        /// Reading and writing configuration both need Role 3 or lower.
        /// </summary>
        public void SetConfig(string config) {
            if (Role > 3)
                throw new Exceptions.LoginException("User does not have access to the GetTagData function");

            client.SetConfig(config);
        }

        public string GetConfig(Guid machineid) {
            if (Role > 3)
                throw new Exceptions.LoginException("User does not have access to the GetTagData function");

            return client.GetConfig(machineid);

        }

        /// <summary>
        /// Plain forwards that trigger a sync either of everything or of one folder path. There is
        /// no gate.
        /// </summary>
        public void FTPSync() {
            client.FTPSync();
        }

        public void FTPSyncFolder(String FTPPath) {
            client.FTPSyncFolder(FTPPath);
        }

        /// <summary>
        /// Needs Role 3 or lower, like the other configuration calls.
        /// </summary>
        public List<String> GetMachineConfigs() {
            if (Role > 3)
                throw new Exceptions.LoginException("User does not have access to the GetMachineConfigs function");

            return client.GetMachineConfigs();
        }

        /// <summary>
        /// The machine is named by serial when setting its state and by Guid when reading it.
        /// </summary>
        public void SetMachineState(String Serial, String State) {
            client.SetMachineState(Serial, State);
        }

        public String GetMachineState(Guid MachineID) {
            return client.GetMachineState(MachineID);
        }

        /// <summary>
        /// Forwards to the contract operation GetMachieGuid.
        /// </summary>
        public List<Guid> GetMachineGuid() {
            return client.GetMachieGuid();
        }

        /// <summary>
        /// The returned DateTime is passed back exactly as the service sends it, with no zone
        /// conversion.
        /// </summary>
        public DateTime GetMachineLastOnline(Guid MachineID) {
            return client.GetMachineLastOnline(MachineID);
        }

        /// <summary>
        /// Converts the range to UTC and asks for a map of sequence numbers to date strings.
        /// Outside UTC mode it returns a new dictionary with the same keys, every date shifted into
        /// the working zone and reformatted as yyyy-MM-dd HH:mm:ss. Example: key 5 with 08:00:00,
        /// in a zone one hour behind UTC, becomes key 5 with 07:00:00.
        /// </summary>
        public Dictionary<int, string> GetFileDates(DateTime from, DateTime to, String type, String model, String Serial) {
            Dictionary<int, string> ret = new Dictionary<int, string>();
            Dictionary<int, string> temp = new Dictionary<int, string>();
            UpdateAccordingToTimeZone(ref from, ref to);
            ret = client.GetFileDates(from, to, type, model, Serial);
            if (_ClientTimeZone == ClientConfiguration.TimeZoneType.UTC) {
                return ret;
            }
            TimeZoneInfo z;
            if (_ClientTimeZone == ClientConfiguration.TimeZoneType.Local) {
                z = TimeZoneInfo.Local;
            } else {
                z = TimeZoneInfo.FindSystemTimeZoneById(DefinedTimeZone);
            }
            // An empty reply is returned as the server's own dictionary.
            if (ret.Count > 0) {
                DateTime test;
                foreach (KeyValuePair<int, string> s in ret) {
                    test = new DateTime();
                    test = Convert.ToDateTime(s.Value);
                    test = TimeZoneInfo.ConvertTimeFromUtc(test, z);
                    // Add would throw on a repeated key, but the keys come from a dictionary, so
                    // each one is unique.
                    temp.Add(s.Key, test.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                return temp;
            }

            return ret;
        }

        /// <summary>
        /// Forwards under the contract's own spelling, GetLinkHostry.
        /// </summary>
        public List<String> GetLinkHostry(Guid guid) {
            return client.GetLinkHostry(guid);
        }

        #region User security
        /// <summary>
        /// Reads the role without storing it; only ServerUp updates the Role field.
        /// </summary>
        public Int32 getUserRole() {
            return client.getUserRole();
        }

        /// <summary>
        /// User administration is limited to Role 1 or lower.
        /// </summary>
        public List<UserClass> GetUsers() {
            if (Role > 1)
                throw new Exceptions.LoginException("User does not have access to the GetUsers function");

            return client.GetUsers();
        }

        public Boolean AddUser(UserClass user) {
            if (Role > 1)
                throw new Exceptions.LoginException("User does not have access to the AddUser function");

            return client.AddUser(user);
        }

        public Boolean EditUser(UserClass user) {
            if (Role > 1)
                throw new Exceptions.LoginException("User does not have access to the EditUser function");

            return client.EditUser(user);
        }

        public Boolean DeleteUser(UserClass user) {
            if (Role > 1)
                throw new Exceptions.LoginException("User does not have access to the DeleteUser function");

            return client.DeleteUser(user);
        }

        #endregion
        /// <summary>
        /// Clears the published instance before telling the service, so Instance is null even if
        /// Logout throws. The channel itself stays open.
        /// </summary>
        public void logout() {
            instance = null;
            client.Logout();
        }

        /// <summary>
        /// Unpublishes only when this object is the current instance, so closing an older client
        /// leaves a newer one reachable. Abort drops the channel at once; the Close that follows
        /// then runs on an already aborted factory.
        /// </summary>
        public void CloseConnection() {
            if (instance == this) instance = null;
            myChannelFactory.Abort();
            myChannelFactory.Close();
        }

        /// <summary>
        /// Drops only the static reference; the channel and the factory are left untouched.
        /// </summary>
        public void close() {
            instance = null;
        }

        /// <summary>
        /// Raw definition file bytes for a machine, returned as the service sends them. The tag and
        /// peer variants below work the same way.
        /// </summary>
        public Byte[] GetCanDefinition(String type, String model, String serial) {
            return client.GetCanDefinition(type, model, serial);
        }

        public Byte[] GetTagDefinition(String type, String model, String serial) {
            return client.GetTagDefinition(type, model, serial);
        }

        public Byte[] GetPeerDefinition(String type, String model, String serial) {
            return client.GetPeerDefinition(type, model, serial);
        }

        /// <summary>
        /// System time zone id used when WorkingTime is DefinedTimeZone. It is resolved through
        /// FindSystemTimeZoneById on every conversion.
        /// </summary>
        public string DefinedTimeZone { get; set; }

        /// <summary>
        /// Selects how times are converted. UTC leaves them unchanged, Local uses this machine's
        /// zone, and DefinedTimeZone uses the zone named by DefinedTimeZone.
        /// </summary>
        public ClientConfiguration.TimeZoneType WorkingTime {
            get { return _ClientTimeZone; }
            set { _ClientTimeZone = value; }
        }

        /// <summary>
        /// Reverse of UpdateAccordingToTimeZone: turns UTC values into the working zone. In
        /// DefinedTimeZone mode it adds the zone offset and relabels the result as Local kind.
        /// Example: with an offset of +2h, 08:00 UTC becomes 10:00. UTC mode, or an empty
        /// DefinedTimeZone, leaves both values unchanged.
        /// </summary>
        protected void UpdateAccordingFromTimeZone(ref DateTime from, ref DateTime to) {
            switch (WorkingTime) {
                case ClientConfiguration.TimeZoneType.Local:
                    // ConvertTimeFromUtc throws ArgumentException for a Local-kind input; Utc and
                    // Unspecified kinds are accepted.
                    from = TimeZoneInfo.ConvertTimeFromUtc(from, TimeZoneInfo.Local);
                    to = TimeZoneInfo.ConvertTimeFromUtc(to, TimeZoneInfo.Local);
                    break;
                case ClientConfiguration.TimeZoneType.DefinedTimeZone:
                    if (!String.IsNullOrEmpty(DefinedTimeZone)) {
                        var timezone = TimeZoneInfo.FindSystemTimeZoneById(DefinedTimeZone);
                        if (timezone != null) {
                            try {
                                // The offset is read separately for each value, so a range that
                                // crosses a daylight saving change can get a different offset at
                                // each end.
                                from = from.Add(timezone.GetUtcOffset(from));
                                from = new DateTime(from.Ticks, DateTimeKind.Local);
                                to = to.Add(timezone.GetUtcOffset(to));
                                to = new DateTime(to.Ticks, DateTimeKind.Local);
                            } catch (ArgumentException) {
                                Console.WriteLine("Could not convert to specified timezone");
                            }
                        } else {
                            Console.WriteLine("Using UTC");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns caller times in the working zone into UTC before they go to the service. Local
        /// mode uses ConvertTimeToUtc, which treats Unspecified values as local and leaves Utc-kind
        /// values as they are. DefinedTimeZone mode subtracts the zone's offset and marks the
        /// result Utc. Example: with an offset of +2h, 10:00 becomes 08:00 UTC. UTC mode, or an
        /// empty DefinedTimeZone, leaves both values unchanged.
        /// </summary>
        protected void UpdateAccordingToTimeZone(ref DateTime from, ref DateTime to) {
            switch (WorkingTime) {
                case ClientConfiguration.TimeZoneType.Local:
                    from = TimeZoneInfo.ConvertTimeToUtc(from);
                    to = TimeZoneInfo.ConvertTimeToUtc(to);
                    break;
                case ClientConfiguration.TimeZoneType.DefinedTimeZone:
                    if (!String.IsNullOrEmpty(DefinedTimeZone)) {
                        var timezone = TimeZoneInfo.FindSystemTimeZoneById(DefinedTimeZone);
                        if (timezone != null) {
                            try {
                                // As in the reverse helper, each endpoint gets the offset in force
                                // at its own time.
                                from = from.Subtract(timezone.GetUtcOffset(from));
                                from = new DateTime(from.Ticks, DateTimeKind.Utc);
                                to = to.Subtract(timezone.GetUtcOffset(to));
                                to = new DateTime(to.Ticks, DateTimeKind.Utc);
                            } catch (ArgumentException) {
                                Console.WriteLine("Could not convert to specified timezone");
                            }
                        } else {
                            Console.WriteLine("Using UTC");
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Cache for the GetTagDataIntervalledCount overloads: the summed argument hash of the last
        /// successful call and its count. The string array form and the TagDetails list form read
        /// and write this same pair.
        /// </summary>
        private Int32 _LastReadCountHash = 0;
        private UInt64 _LastReadCount;
        /// <summary>
        /// Converts the range to UTC first, so the key reflects UTC values. The key adds the hash
        /// codes of every argument in unchecked Int32 arithmetic, so it wraps on overflow and does
        /// not depend on tag order. A matching key returns the stored count with no service call.
        /// </summary>
        public UInt64 GetTagDataIntervalledCount(DateTime from, DateTime to, String type, String model, String serial, List<TagDetails> tags, uint milliseconds) {
            UpdateAccordingToTimeZone(ref from, ref to);

            Int32 TempHash = 0;
            TempHash += from.GetHashCode();
            TempHash += to.GetHashCode();
            TempHash += type.GetHashCode();
            TempHash += model.GetHashCode();
            TempHash += serial.GetHashCode();
            TempHash += milliseconds.GetHashCode();

            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails td in tags) {
                // This overload hashes whole TagDetails objects, while the string array overload
                // hashes tag names. The two forms therefore build their keys from different
                // values.
                TempHash += td.GetHashCode();
                stags[i++] = td.TagName;
            }
            if (_LastReadCountHash == TempHash) {
                return _LastReadCount;
            }
            try {
                _LastReadCount = client.GetTagDataIntervalledCount(from, to, type, model, serial, stags, milliseconds);
            } catch (FaultException ex) {
                // Service faults coded REP_MACHINE_DEF_LOAD_FAULT become
                // Exceptions.FileNotFoundException, and other faults are rethrown. Exceptions that
                // are not FaultException pass straight through.
                if (ex.Code.Name == "REP_MACHINE_DEF_LOAD_FAULT")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw ex;
            }

            // The key is stored only after a successful call, so a failed request is sent again
            // next time instead of being served from the cache.
            _LastReadCountHash = TempHash;
            return _LastReadCount;
        }

        /// <summary>
        /// The Machine overloads take type, model and serial from m, so a null m throws on the
        /// property read.
        /// </summary>
        public UInt64 GetTagDataIntervalledCount(DateTime from, DateTime to, Machine m, List<TagDetails> tags, uint milliseconds) {
            return GetTagDataIntervalledCount(from, to, m.Type, m.Model, m.Serial, tags, milliseconds);
        }



        /// <summary>
        /// String array form. It rejects a null array explicitly before hashing, then follows the
        /// same caching rule as the list form.
        /// </summary>
        public UInt64 GetTagDataIntervalledCount(DateTime from, DateTime to, String type, String model, String serial, String[] stags, uint milliseconds) {
            if (stags == null) {
                throw new NullReferenceException("Tag array cannot be null");
            }
            UpdateAccordingToTimeZone(ref from, ref to);

            Int32 TempHash = 0;
            TempHash += from.GetHashCode();
            TempHash += to.GetHashCode();
            TempHash += type.GetHashCode();
            TempHash += model.GetHashCode();
            TempHash += serial.GetHashCode();
            TempHash += milliseconds.GetHashCode();
            foreach (string t in stags) {
                TempHash += t.GetHashCode();
            }
            if (_LastReadCountHash == TempHash) {
                return _LastReadCount;
            }
            try {
                _LastReadCount = client.GetTagDataIntervalledCount(from, to, type, model, serial, stags, milliseconds);
            } catch (FaultException ex) {
                if (ex.Code.Name == "REP_MACHINE_DEF_LOAD_FAULT")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw ex;
            }

            _LastReadCountHash = TempHash;
            return _LastReadCount;
        }

        public UInt64 GetTagDataIntervalledCount(DateTime from, DateTime to, Machine m, string[] tags, uint milliseconds) {
            return GetTagDataIntervalledCount(from, to, m.Type, m.Model, m.Serial, tags, milliseconds);
        }


        /// <summary>
        /// Delegates with a null langid.
        /// </summary>
        public List<TagVariable> GetTagDataIntervalled(DateTime from, DateTime to, Machine machine, String[] tags, uint milliseconds, Int32 startindex, Int32 limit) {
            return this.GetTagDataIntervalled(from, to, machine, tags, milliseconds, startindex, limit, null);
        }
        /// <summary>
        /// Converts the range to UTC, then checks the machine and asks for one page. The page
        /// starts at startindex, holds at most limit rows, and is thinned by the milliseconds
        /// interval.
        /// </summary>
        public List<TagVariable> GetTagDataIntervalled(DateTime from, DateTime to, Machine machine, String[] tags, uint milliseconds, Int32 startindex, Int32 limit, string langid) {
            UpdateAccordingToTimeZone(ref from, ref to);
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            from.Subtract(new TimeSpan(0, 0, 1, 0, 0));
            from.AddMinutes(1);

            List<TagVariable> leResult = null;
            leResult = client.GetTagDataIntervalled(from, to, type, model, serial, tags, milliseconds, startindex, limit, langid);

            return leResult;
        }

        /// <summary>
        /// A separate cache pair for the on-change intervalled counts, shared by the string array
        /// and TagDetails list overloads.
        /// </summary>
        private Int32 _LastOnChangeIntervalReadCountHash = 0;
        private UInt64 _LastOnChangeIntervalReadCount;
        /// <summary>
        /// Same caching scheme as GetTagDataIntervalledCount, but calls the on-change count
        /// operation and writes to its own fields.
        /// </summary>
        public UInt64 GetTagDataOnChangeIntervalledCount(DateTime from, DateTime to, String type, String model, String serial, String[] tags, uint milliseconds) {
            if (tags == null) {
                throw new NullReferenceException("Tag array cannot be null");
            }
            UpdateAccordingToTimeZone(ref from, ref to);


            Int32 TempHash = 0;
            TempHash += from.GetHashCode();
            TempHash += to.GetHashCode();
            TempHash += type.GetHashCode();
            TempHash += model.GetHashCode();
            TempHash += serial.GetHashCode();
            TempHash += milliseconds.GetHashCode();

            foreach (string t in tags) {
                TempHash += t.GetHashCode();
            }

            if (_LastOnChangeIntervalReadCountHash == TempHash) {
                return _LastOnChangeIntervalReadCount;
            }

            try {
                // The key is stored below only when this call returns, so a fault leaves the
                // previous cached entry in place.
                _LastOnChangeIntervalReadCount = client.GetTagDataOnChangeIntervalledCount(from, to, type, model, serial, tags, milliseconds);
            } catch (FaultException ex) {
                if (ex.Code.Name == "REP_MACHINE_DEF_LOAD_FAULT")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw ex;
            }

            _LastOnChangeIntervalReadCountHash = TempHash;
            return _LastOnChangeIntervalReadCount;
        }
        public UInt64 GetTagDataOnChangeIntervalledCount(DateTime from, DateTime to, Machine m, String[] tags, uint milliseconds) {
            return GetTagDataOnChangeIntervalledCount(from, to, m.Type, m.Model, m.Serial, tags, milliseconds);
        }
        /// <summary>
        /// Delegates with a null langid.
        /// </summary>
        public List<TagVariable> GetTagDataOnChangeIntervalled(DateTime from, DateTime to, Machine machine, String[] tags, uint milliseconds, Int32 startindex, Int32 limit) {
            return this.GetTagDataOnChangeIntervalled(from, to, machine, tags, milliseconds, startindex, limit, null);
        }
        /// <summary>
        /// Converts the range to UTC before the machine check, then fetches one page of on-change
        /// data.
        /// </summary>
        public List<TagVariable> GetTagDataOnChangeIntervalled(DateTime from, DateTime to, Machine machine, String[] tags, uint milliseconds, Int32 startindex, Int32 limit, string langid) {
            UpdateAccordingToTimeZone(ref from, ref to);
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            from.Subtract(new TimeSpan(0, 0, 1, 0, 0));
            from.AddMinutes(1);

            List<TagVariable> leResult = null;
            leResult = client.GetTagDataOnChangeIntervalled(from, to, type, model, serial, tags, milliseconds, startindex, limit, langid);

            return leResult;
        }

        /// <summary>
        /// Helper function to obtain a record count for specified tags within the specified time period.
        /// </summary>
        /// <param name="from">Beginning timestamp</param>
        /// <param name="to">Ending timestamp</param>
        /// <param name="type">The Type name.</param>
        /// <param name="model">The Model name.</param>
        /// <param name="serial">The Serial name.</param>
        /// <param name="tags">A list of TagDetails to query for.</param>
        /// <param name="milliseconds">The required time difference between each data point, in milliseconds. Specify 0 to search for every record regardless of time. </param>
        /// <returns>A record count for specified tags within the specified time period.</returns>
        public UInt64 GetTagDataOnChangeIntervalledCount(DateTime from, DateTime to, String type, String model, String serial, List<TagDetails> tags, uint milliseconds) {
            // Uses the same cache as the string array overload but builds its key from TagDetails
            // hashes. tags must be non-null, or Count throws.
            UpdateAccordingToTimeZone(ref from, ref to);

            Int32 TempHash = 0;
            TempHash += from.GetHashCode();
            TempHash += to.GetHashCode();
            TempHash += type.GetHashCode();
            TempHash += model.GetHashCode();
            TempHash += serial.GetHashCode();
            TempHash += milliseconds.GetHashCode();

            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails td in tags) {
                TempHash += td.GetHashCode();
                stags[i++] = td.TagName;
            }
            if (_LastOnChangeIntervalReadCountHash == TempHash) {
                return _LastOnChangeIntervalReadCount;
            }

            try {
                _LastOnChangeIntervalReadCount = client.GetTagDataOnChangeIntervalledCount(from, to, type, model, serial, stags, milliseconds);
            } catch (FaultException ex) {
                if (ex.Code.Name == "REP_MACHINE_DEF_LOAD_FAULT")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw ex;
            }

            _LastOnChangeIntervalReadCountHash = TempHash;
            return _LastOnChangeIntervalReadCount;
        }
        public UInt64 GetTagDataOnChangeIntervalledCount(DateTime from, DateTime to, Machine m, List<TagDetails> tags, uint milliseconds) {
            return GetTagDataOnChangeIntervalledCount(from, to, m.Type, m.Model, m.Serial, tags, milliseconds);
        }

        public List<TagVariable> GetTagDataOnChangeIntervalled(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, uint milliseconds, Int32 startindex, Int32 limit) {
            return this.GetTagDataOnChangeIntervalled(from, to, machine, tags, milliseconds, startindex, limit, null);
        }
        /// <summary>
        /// Reduces the TagDetails to names, then fetches one page from the service with no caching.
        /// </summary>
        public List<TagVariable> GetTagDataOnChangeIntervalled(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, uint milliseconds, Int32 startindex, Int32 limit, string langid) {
            UpdateAccordingToTimeZone(ref from, ref to);

            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails ss in tags) {
                stags[i++] = ss.TagName;
            }

            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            from.Subtract(new TimeSpan(0, 0, 1, 0, 0));
            from.AddMinutes(1);

            List<TagVariable> leResult = null;
            leResult = client.GetTagDataOnChangeIntervalled(from, to, type, model, serial, stags, milliseconds, startindex, limit, langid);

            return leResult;
        }

        /// <summary>
        /// Signature of the consumer to which GetTagDataIntervalledAsync hands each fetched page.
        /// </summary>
        public delegate void HandleTagData(List<TagVariable> tagdata);
        /// <summary>
        /// Returns null at once; data arrives only through callback, which is invoked on a thread
        /// pool task. Times are used as given, without working zone conversion. While the current
        /// window keeps returning rows, the next request asks the same window at offset
        /// totalrowsread for up to 10000 rows. An empty page moves to the next one-minute window
        /// and resets the offset. The loop stops once a window's end would pass to.
        /// </summary>
        public List<TagVariable> GetTagDataIntervalledAsync(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, uint milliseconds, HandleTagData callback) {
            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails ss in tags) {
                stags[i++] = ss.TagName;
            }

            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            var serial = machine.Serial;
            var type = machine.Type;
            var model = machine.Model;

            Task.Factory.StartNew(() => {
                // The first window spans two minutes around from. Example: from 10:00 and to 10:03
                // gives 09:59–10:01, then 10:01–10:02 and 10:02–10:03 as empty pages advance it.
                DateTime windowStart = from.Subtract(new TimeSpan(0, 0, 1, 0, 0));
                DateTime windowEnd = from.AddMinutes(1);
                List<TagVariable> leResult = null;
                Int32 rowsread = 0;
                Int32 totalrowsread = 0;
                const Int32 limit = 10000;
                while (windowEnd <= to) {
                    leResult = client.GetTagDataIntervalled(windowStart, windowEnd, type, model, serial, stags, milliseconds, totalrowsread, limit, null);
                    // The empty page is still passed to callback below, so the consumer receives
                    // one empty list at each window change.
                    if (leResult.Count == 0) {
                        windowStart = windowEnd;
                        windowEnd = windowStart.AddMinutes(1);
                        totalrowsread = 0;
                    }
                    rowsread = leResult.Count;

                    totalrowsread += rowsread;

                    // Runs on the worker task. An exception thrown by the consumer ends the loop.
                    callback(leResult);

                }
            });

            return null;
        }

        /// <summary>
        /// Delegates with a null langid.
        /// </summary>
        public List<TagVariable> GetTagDataIntervalled(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, uint milliseconds, Int32 startindex, Int32 limit) {
            return this.GetTagDataIntervalled(from, to, machine, tags, milliseconds, startindex, limit, null);
        }
        /// <summary>
        /// Converts the range to UTC, maps the tags to names, checks the machine, then fetches one
        /// page of intervalled data.
        /// </summary>
        public List<TagVariable> GetTagDataIntervalled(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, uint milliseconds, Int32 startindex, Int32 limit, string langid) {
            UpdateAccordingToTimeZone(ref from, ref to);

            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails ss in tags) {
                stags[i++] = ss.TagName;
            }

            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            from.Subtract(new TimeSpan(0, 0, 1, 0, 0));
            from.AddMinutes(1);

            List<TagVariable> leResult = null;
            leResult = client.GetTagDataIntervalled(from, to, type, model, serial, stags, milliseconds, startindex, limit, langid);

            return leResult;
        }

        /// <summary>
        /// Cache pair for GetTagDataOnChangeCount. This query has no milliseconds argument, so its
        /// key has one term fewer than the intervalled counts.
        /// </summary>
        Int32 _LastGetTagOnChageCountHash = 0;
        UInt64 _LastGetTagOnChangeCount = 0;
        /// <summary>
        /// Checks the machine first, converts the range to UTC, then keys the cache on the UTC
        /// range, the machine's three fields and each TagDetails hash.
        /// </summary>
        public UInt64 GetTagDataOnChangeCount(DateTime from, DateTime to, Machine machine, List<TagDetails> tags) {
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");
            UpdateAccordingToTimeZone(ref from, ref to);

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            Int32 TempHash = 0;
            TempHash += from.GetHashCode();
            TempHash += to.GetHashCode();
            TempHash += type.GetHashCode();
            TempHash += model.GetHashCode();
            TempHash += serial.GetHashCode();

            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails td in tags) {
                TempHash += td.GetHashCode();
                stags[i++] = td.TagName;
            }
            if (_LastGetTagOnChageCountHash == TempHash) {
                return _LastGetTagOnChangeCount;
            }
            try {

                // A match against the stored key returns above without reaching this call.
                _LastGetTagOnChangeCount = client.GetTagDataOnChangeCount(from, to, type, model, serial, stags);
            } catch (FaultException ex) {
                if (ex.Code.Name == "REP_MACHINE_DEF_LOAD_FAULT")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw ex;
            }

            _LastGetTagOnChageCountHash = TempHash;
            return _LastGetTagOnChangeCount;
        }
        /// <summary>
        /// Delegates with a null langid.
        /// </summary>
        public List<TagVariable> GetTagDataOnChange(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, Int32 startindex, Int32 limit) {
            return this.GetTagDataOnChange(from, to, machine, tags, startindex, limit, null);
        }
        /// <summary>
        /// Unlike the count method, this has no cache: each page is fetched from the service.
        /// </summary>
        public List<TagVariable> GetTagDataOnChange(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, Int32 startindex, Int32 limit, string langid) {
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            UpdateAccordingToTimeZone(ref from, ref to);

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails ss in tags) {
                stags[i++] = ss.TagName;
            }

            return client.GetTagDataOnChange(from, to, type, model, serial, stags, startindex, limit, langid);
        }

        /// <summary>
        /// String array form that shares the cache pair with the TagDetails form. tags is not
        /// null-checked, so a null array fails in the foreach.
        /// </summary>
        public UInt64 GetTagDataOnChangeCount(DateTime from, DateTime to, Machine machine, String[] tags) {
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");
            UpdateAccordingToTimeZone(ref from, ref to);

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;
            Int32 TempHash = 0;
            TempHash += from.GetHashCode();
            TempHash += to.GetHashCode();
            TempHash += type.GetHashCode();
            TempHash += model.GetHashCode();
            TempHash += serial.GetHashCode();
            foreach (string td in tags) {
                TempHash += td.GetHashCode();
            }
            if (_LastGetTagOnChageCountHash == TempHash) {
                return _LastGetTagOnChangeCount;
            }
            try {

                _LastGetTagOnChangeCount = client.GetTagDataOnChangeCount(from, to, type, model, serial, tags);
            } catch (FaultException ex) {
                if (ex.Code.Name == "REP_MACHINE_DEF_LOAD_FAULT")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw ex;
            }

            _LastGetTagOnChageCountHash = TempHash;
            return _LastGetTagOnChangeCount;
        }
        public List<TagVariable> GetTagDataOnChange(DateTime from, DateTime to, Machine machine, String[] tags, Int32 startindex, Int32 limit) {
            return this.GetTagDataOnChange(from, to, machine, tags, startindex, limit, null);
        }
        /// <summary>
        /// Checks the machine, converts the range to UTC and fetches one page of on-change data.
        /// </summary>
        public List<TagVariable> GetTagDataOnChange(DateTime from, DateTime to, Machine machine, String[] tags, Int32 startindex, Int32 limit, string langid) {
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            UpdateAccordingToTimeZone(ref from, ref to);

            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            return client.GetTagDataOnChange(from, to, type, model, serial, tags, startindex, limit, langid);
        }

        #region Event stuff

        /// <summary>
        /// A null machine is rejected before its fields are read.
        /// </summary>
        public List<EventTable> GetMachineEventTables(Machine machine) {
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            return this.GetMachineEventTables(machine.Type, machine.Model, machine.Serial);
        }

        /// <summary>
        /// Plain forward, with no gate and no conversion.
        /// </summary>
        public List<EventTable> GetMachineEventTables(String type, String model, String serial) {
            return client.GetMachineEventTables(type, model, serial);
        }

        #endregion

        /// <summary>
        /// Always returns true without contacting the service.
        /// </summary>
        public Boolean fok() {
            return true;
        }

        /// <summary>
        /// ticks is sent as a raw Int64 tick count, so no time zone conversion applies.
        /// </summary>
        public bool SetFileDates(Int64 ticks, String type, String model, String Serial, List<int> Sequence) {
            return client.SetFileDates(ticks, type, model, Serial, Sequence);
        }

        /// <summary>
        /// Deleting and moving files both identify them by the Sequence list and return the
        /// service's result flag.
        /// </summary>
        public bool DeleteFiles(String type, String model, String Serial, List<int> Sequence) {
            return client.DeleteFiles(type, model, Serial, Sequence);
        }

        public bool MoveFiles(String type, String model, String Serial, List<int> Sequence, string path) {
            return client.MoveFiles(type, model, Serial, Sequence, path);

        }

        /// <summary>
        /// Removes a machine by type, model and serial. There is no role gate.
        /// </summary>
        public bool DeleteMachine(String type, String model, String Serial) {
            return client.DeleteMachine(type, model, Serial);
        }

        /// <summary>
        /// Sends a value for an output tag; the whole Machine object goes to the service.
        /// </summary>
        public Boolean SetOutputTag(Machine m, TagVariable TagVars) {
            return client.SetOutputTag(m, TagVars);
        }
        public List<TagDetails> GetOutputTagDefinitions(Machine Machine) {
            return client.GetOutputTagDefinitions(Machine);
        }
        /// <summary>
        /// A null machine is rejected here. Times are sent as given, with no conversion.
        /// </summary>
        public List<LogFileDetails> GetMachineLogFileDetails(DateTime from, DateTime to, Machine m) {
            if (m == null)
                throw new NullReferenceException("Machine cannot be null.");

            return this.GetMachineLogFileDetails(from, to, m.Type, m.Model, m.Serial);
        }

        public List<LogFileDetails> GetMachineLogFileDetails(DateTime from, DateTime to, String type, String model, String serial) {
            return client.GetMachineLogFileDetails(from, to, type, model, serial);

        }
        public ServerDetail GetServerDetails() {
            return client.GetServerDetails();
        }

        public string GetTagVersion(string Type, string Model, string Serial) {
            return client.GetTagVersion(Type, Model, Serial);
        }
        /// <summary>
        /// Registers this client's callback channel for a machine. The service's calls then arrive
        /// on the Callback.Instance object given to the factory.
        /// </summary>
        public void RegisterMachineCallback(Machine m) {
            client.RegisterMachineCallback(m);
        }
        public void DeRegisterMachineCallback() {
            client.DeRegisterMachineCallback();
        }

        /// <summary>
        /// Reads the named tags from one log file identified by filename; no time range is
        /// involved.
        /// </summary>
        public List<TagVariable> GetTagFromLogFile(String type, String model, String serial, String filename, List<String> tags) {
            return client.GetTagFromLogFile(type, model, serial, filename, tags);
        }

        public Joy.TagDefinition.Client.data.MachineConfig GetMachineConfigClass(String type, String model, String serial) {
            return client.GetMachineConfigClass(type, model, serial);
        }

        public List<Machine> GetEventMachines() {
            return client.GetEventMachines();
        }

        public List<EventLogText> GetMachineEventTags(String type, String model, String serial, String TagPath) {
            return client.GetMachineEventTags(type, model, serial, TagPath);
        }

        /// <summary>
        /// GetEventTags and GetAllEventTags are separate service operations. SetEventTags writes a
        /// list back.
        /// </summary>
        public List<EventTag> GetEventTags() {
            return client.GetEventTags();
        }

        public List<EventTag> GetAllEventTags() {
            return client.GetAllEventTags();
        }

        public void SetEventTags(List<EventTag> tags) {
            client.SetEventTags(tags);
        }

        /// <summary>
        /// The event data queries convert the range to UTC and pass filter through unchanged.
        /// </summary>
        public List<TagVariable> GetTagEventData(DateTime from, DateTime to, Machine machine, String[] tags, Int32 startindex, Int32 limit, String langid, FilterTagEvent filter) {
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            UpdateAccordingToTimeZone(ref from, ref to);
            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            return client.GetTagEventData(from, to, type, model, serial, tags, startindex, limit, langid, filter);
        }

        public List<TagVariable> GetTagEventData(DateTime from, DateTime to, Machine machine, List<TagDetails> tags, Int32 startindex, Int32 limit, string langid, FilterTagEvent filter) {
            if (machine == null)
                throw new NullReferenceException("Machine cannot be null.");

            UpdateAccordingToTimeZone(ref from, ref to);
            string serial = machine.Serial;
            string type = machine.Type;
            string model = machine.Model;

            string[] stags = new string[tags.Count];
            int i = 0;
            foreach (TagDetails ss in tags) {
                stags[i++] = ss.TagName;
            }

            return client.GetTagEventData(from, to, type, model, serial, stags, startindex, limit, langid, filter);
        }

        /// <summary>
        /// Type, model and serial form; no machine check is needed, but the range is still
        /// converted.
        /// </summary>
        public List<TagVariable> GetTagEventData(DateTime from, DateTime to, String type, String model, String serial, String[] tags, Int32 startindex, Int32 limit, string langid, FilterTagEvent filter) {
            UpdateAccordingToTimeZone(ref from, ref to);

            return client.GetTagEventData(from, to, type, model, serial, tags, startindex, limit, langid, filter);
        }


        /// <summary>
        /// Access point management forwards with no role gate. An access point is identified by
        /// BaseID when reading or editing.
        /// </summary>
        public List<WifiAPClass> GetWifiAPs() {
            return client.GetWifiAPs();
        }

        public WifiAPClass GetWifiAP(String BaseID) {
            return client.GetWifiAP(BaseID);
        }

        public Boolean AddWifiAP(WifiAPClass AP) {
            return client.AddWifiAP(AP);
        }

        public Boolean EditWifiAP(String BaseId, WifiAPClass AP) {
            return client.EditWifiAP(BaseId, AP);
        }

        public Boolean DeleteWifiAP(WifiAPClass AP) {
            return client.DeleteWifiAP(AP);
        }

        /// <summary>
        /// Access point types are identified by name. Renaming passes both the old name and the new
        /// name.
        /// </summary>
        public List<String> GetWifiAPTypes() {
            return client.GetWifiAPTypes();
        }
        public Boolean AddWifiAPType(String Name) {
            return client.AddWifiAPType(Name);
        }
        public Boolean EditWifiAPType(String Oldname, String Newname) {
            return client.EditWifiAPType(Oldname, Newname);
        }
        public Boolean DeleteWifiAPType(String Name) {
            return client.DeleteWifiAPType(Name);
        }
        /// <summary>
        /// Cache pair for GetTagDataEventCount.
        /// </summary>
        ulong _LastGetTagEventCount;
        Int32 _LastGetTagEventCountHash = 0;
        /// <summary>
        /// The filter contributes to the key only when it is present. As in the other count
        /// methods, the key is stored only after a successful call, and the
        /// REP_MACHINE_DEF_LOAD_FAULT code maps to Exceptions.FileNotFoundException.
        /// </summary>
        public UInt64 GetTagDataEventCount(DateTime from, DateTime to, String type, String model, String serial, String[] stags, FilterTagEvent filter) {
            if (stags == null) {
                throw new NullReferenceException("Tag array cannot be null");
            }
            UpdateAccordingToTimeZone(ref from, ref to);

            Int32 TempHash = 0;
            TempHash += from.GetHashCode();
            TempHash += to.GetHashCode();
            TempHash += type.GetHashCode();
            TempHash += model.GetHashCode();
            TempHash += serial.GetHashCode();
            if (filter != null) {
                TempHash += filter.GetHashCode();
            }
            foreach (string t in stags) {
                TempHash += t.GetHashCode();
            }

            if (_LastGetTagEventCountHash == TempHash) {
                return _LastGetTagEventCount;
            }
            try {
                _LastGetTagEventCount = client.GetTagEventDataCount(from, to, type, model, serial, stags, filter);
            } catch (FaultException ex) {
                if (ex.Code.Name == "REP_MACHINE_DEF_LOAD_FAULT")
                    throw new Exceptions.FileNotFoundException("No definition file found");
                else
                    throw ex;
            }

            _LastGetTagEventCountHash = TempHash;
            return _LastGetTagEventCount;
        }

        /// <summary>
        /// Takes type, model and serial from m; a null m throws on the property read.
        /// </summary>
        public UInt64 GetTagDataEventCount(DateTime from, DateTime to, Machine m, String[] tags, FilterTagEvent filter) {
            return GetTagDataEventCount(from, to, m.Type, m.Model, m.Serial, tags, filter);
        }

        /// <summary>
        /// Site configuration has no role gate, unlike SetConfig and GetConfig.
        /// </summary>
        public void SetSiteConfig(String config) {
            client.SetSiteConfig(config);
        }
        public String GetSiteConfig() {
            return client.GetSiteConfig();
        }

        /// <summary>
        /// Manages the NTP server list; entries are identified by the ip string.
        /// </summary>
        public List<String> getNTP() {
            return client.getNTP();
        }

        public Boolean addNTP(String ip) {
            return client.addNTP(ip);
        }

        public Boolean remNTP(String ip) {
            return client.remNTP(ip);
        }

        /// <summary>
        /// Lists the log files belonging to one sequence number on the given date. The date is sent
        /// unconverted.
        /// </summary>
        public List<SeqFile> GetLogsFromSeq(String type, String model, String serial, Int32 Seq, DateTime date) {
            return client.GetLogsFromSeq(type, model, serial, Seq, date);
        }


        /// <summary>
        /// Reduces the TagDetails to names and delegates. Unlike the other list overloads, this one
        /// therefore shares the name-based cache key with the string array form.
        /// </summary>
        public UInt64 GetTagDataEventCount(DateTime from, DateTime to, Machine m, List<TagDetails> tags, FilterTagEvent filter) {
            String[] temp = new String[tags.Count];
            int i = 0;
            foreach (TagDetails td in tags) {
                temp[i++] = td.TagName;
            }
            return GetTagDataEventCount(from, to, m.Type, m.Model, m.Serial, temp, filter);
        }

        public void Blah() {
        }
    }
}
