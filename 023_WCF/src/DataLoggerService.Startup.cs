/*
 * Starts and supervises a data-logger WCF service, and defines the types it uses. startThread
 * reads the config file and builds a net.tcp binding with very large limits. It then opens the
 * ServiceHost, retrying every ten seconds until it succeeds, with a custom user-name validator and
 * a service certificate taken from a file, the certificate store or a newly created self-signed
 * one. Next it initializes ActiveRecord from castlefig.xml and probes every mapped table,
 * repeating until all probes pass. Finally it seeds default users, resets busy machines to Idle,
 * and then calls DBTest every thirty seconds forever. The nested structs parse and carry CAN
 * frames and request state, while the outer classes validate logins against hashed passwords,
 * convert Unix times and map database tables.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Pluralsight.Crypto;
using System.Security;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Globalization;
using log4net;
using log4net.Config;
using System.Reflection;
using System.Linq;
using Joy.TagDefinition.Client.data;
using Castle.ActiveRecord;


namespace WCF
{
    public partial class DataLoggerService : IDataLoggerService
    {
        static private string SERVICEVERSION = "1.3.0";
        /// <summary>
        /// Lazily captures the text between each pair of braces; for "a{x}b{y}" the matches' first
        /// groups are "x" and "y", not one match spanning "x}b{y".
        /// </summary>
        private static readonly Regex varnames = new Regex(@"\{(.*?)\}");
        /// <summary>
        /// Blocking start-up routine: each stage retries until it succeeds, and the last loop has
        /// no exit, so the method returns only if an exception escapes it; run it on its own
        /// thread.
        /// </summary>
        private void startThread()
        {
            // Get application path and create serviceHost

            string myDoc = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Starting WCF service");
                logger.Debug("Executing from: " + myDoc);
            }

            // Read configuration
            try
            {
                // confpath is joined to file names by plain concatenation, so it must already end
                // with a directory separator for the paths below to be correct.
                getAppDir();
                // On first run the config is copied from the current working directory, not from
                // the assembly directory logged above, into the application-data directory.
                if (!File.Exists(confpath + "WCFserver.config"))
                {
                    if (!Directory.Exists(confpath))
                    {
                        Directory.CreateDirectory(confpath);
                    }
                    // Overwrite is true, but the copy only runs when the target is missing, so an
                    // existing user config is never replaced.
                    File.Copy("WCFserver.config", confpath + "WCFserver.config", true);
                    logger.Info("copy file " + confpath + " WCFserver.config");
  
                }
                logger.Info("confpath " + confpath);
                // readconfig fills the settings used below, such as Port; if it or the copy
                // throws, the catch only logs and start-up continues with whatever values the
                // fields already hold.
                readconfig(confpath + "WCFserver.config");
            }
            catch (Exception ex)
            {
                // The message names default values, but this catch assigns nothing, so the text
                // reflects only the fields' prior values.
                this.logger.Error("Start - Could not find file WCFserver.config . " +
                    "Default port set to 18000 and " +
                    "log path to C:\\Data\\logfiles " + ex);
            }

            // Setup the Binding configuration - configure a WCF binding 
            //
            // Mono's WCF has no TransportWithMessageCredential: the binding carries no security and the
            // client's user name and password come in message headers, checked by CredentialsCheck.
            //
            NetTcpBinding tcpBinding = new NetTcpBinding(SecurityMode.None, true);

            //Message - unused under SecurityMode.None: nothing is encrypted or signed
            tcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
            // Buffered mode holds each whole message in memory, and the size limits set at int
            // maximum leave large transfers bounded only by available memory.
            tcpBinding.TransferMode = TransferMode.Buffered;
            // TimeSpan(10, 10, 10) is 10 hours, 10 minutes and 10 seconds; the close, open and
            // send timeouts below use the same span.
            tcpBinding.ReceiveTimeout = new TimeSpan(10, 10, 10);
            tcpBinding.MaxReceivedMessageSize = 2147483647;
            tcpBinding.MaxBufferPoolSize = 2147483647;
            tcpBinding.MaxBufferSize = 2147483647;
            tcpBinding.CloseTimeout = new TimeSpan(10, 10, 10);
            tcpBinding.OpenTimeout = new TimeSpan(10, 10, 10);
            tcpBinding.SendTimeout = new TimeSpan(10, 10, 10);
            tcpBinding.TransactionFlow = false;
            // StrongWildcard matches any host name, so the "localhost" in the base address does
            // not limit which host name clients use to connect.
            tcpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            // Raising every reader quota to the maximum stops deep or large XML payloads from
            // being rejected before they reach an operation.
            tcpBinding.ReaderQuotas.MaxDepth = Int32.MaxValue;
            tcpBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            tcpBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            tcpBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            tcpBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;

            // starting port
            logger.Info("uri=net.tcp://localhost:" + Port + "/Service");
            // Port comes from readconfig; if it held a value that does not form a valid URI, this
            // throws outside the retry loop.
            Uri tcpBaseAddress = new Uri("net.tcp://localhost:" + Port + "/Service");

            // Any exception while building or opening the host, including certificate errors,
            // lands in the catch, waits ten seconds and starts again with a fresh ServiceHost.
            bool sh = false;
            while (!sh)
            {
                try
                {
                    //  Start Service Host

                    //  Create an instance of the MyService type.
                    myServiceHost = new ServiceHost(typeof(DataLoggerService),
                                                    tcpBaseAddress);


                    // Authentication when connecting using username and password - default would be a certificate
                    // for the connecting clinet 
                    myServiceHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new CustomUserNameValidator();

                    // The relative path is resolved against the working directory; when the file
                    // is present it is loaded with CertificatePassword, otherwise a store
                    // certificate is found or created.
                    if (!File.Exists("mycertificate.p12"))
                    {
                        logger.Debug("mycert does not exist.");
                        using (CryptContext ctx = new CryptContext())
                        {
                            ctx.Open();

                            // Host is overwritten with a fixed name here, so the store search and
                            // any self-signed certificate always use this name, regardless of
                            // configuration.
                            Host = "joy.datalogger";

                            // The certificate is searched for in the machine-wide TrustedPeople
                            // store, opened read-only because this step only reads.
                            X509Store store = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
                            store.Open(OpenFlags.ReadOnly);
                            bool found = false;
                            foreach (X509Certificate2 cert in store.Certificates)
                            {
                                // The whole issuer string is compared without regard to case, so
                                // "CN=joy.datalogger" matches but an issuer with extra parts such
                                // as "CN=joy.datalogger, O=x" does not.
                                if (cert.Issuer.ToUpper() == ("cn=" + Host).ToUpper())
                                {
                                    found = true;
                                    myServiceHost.Credentials.ServiceCertificate.Certificate = cert;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                try
                                {

                                    // The key is exportable, 2048 bits long, and valid from the
                                    // day before today until ten years after today.
                                    var certProperties = new SelfSignedCertProperties
                                    {
                                        IsPrivateKeyExportable = true,
                                        KeyBitLength = 2048,
                                        Name = new X500DistinguishedName("cn=" + Host),
                                        ValidFrom = DateTime.Today.AddDays(-1),
                                        ValidTo = DateTime.Today.AddYears(10)
                                    };
                                    logger.Debug("Name = new X500DistinguishedName('cn='" + Host + "),");

                                    // A self-signed certificate has an issuer equal to its
                                    // subject, "cn=" + Host, so once it is stored the search above
                                    // finds it on the next start instead of creating another.
                                    X509Certificate2 owinCert = ctx.CreateSelfSignedCertificate(certProperties);

                                    String name = StoreName.My.ToString();
                                    String name2 = StoreLocation.LocalMachine.ToString();

                                    // The new certificate goes into the same TrustedPeople store
                                    // that is searched above, opened for writing so Add can
                                    // persist it.
                                    X509Store store2 = new X509Store(StoreName.TrustedPeople, StoreLocation.LocalMachine);
                                    store2.Open(OpenFlags.ReadWrite);
                                    store2.Add(owinCert);
                                    myServiceHost.Credentials.ServiceCertificate.Certificate = owinCert;
                                    store2.Close();
                                }
                                catch (Exception ex)
                                {
                                    // Creation or store failures are logged only at debug level,
                                    // and start-up goes on without a service certificate assigned.
                                    logger.Debug("exception " + ex.Message + "\r\n" +
                                        (ex.InnerException != null ? ex.InnerException.Message : ""));
                                }

                            }


                        }
                    }
                    else
                    {

                        // The PKCS#12 file's private key is unlocked with CertificatePassword; a
                        // wrong password throws, which sends control back into the retry loop.
                        myServiceHost.Credentials.ServiceCertificate.Certificate =
                            new X509Certificate2("mycertificate.p12", CertificatePassword);
                        logger.Debug("mycertificate.p12 used");
                    }
                    // Custom mode makes WCF call the CustomUserNameValidator assigned above rather
                    // than checking Windows accounts.
                    myServiceHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode =
                        System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;

                    // The same validator instance is handed to CredentialsCheck, which per the
                    // note above reads the user name and password from message headers, because
                    // the binding carries none.
                    myServiceHost.AddServiceEndpoint(typeof(IDataLoggerService),
                                                     tcpBinding,
                                                     tcpBaseAddress).Behaviors.Add(
                        new CredentialsCheck(myServiceHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator));

                    // Endpoints[0] is the endpoint just added; raising MaxItemsInObjectGraph for
                    // each operation lets large object graphs serialize without hitting the
                    // default item limit.
                    foreach (OperationDescription op in myServiceHost.Description.Endpoints[0].Contract.Operations)
                    {
                        DataContractSerializerOperationBehavior dcs = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                        if (dcs != null)
                            dcs.MaxItemsInObjectGraph = Int32.MaxValue;
                    }

                    // Open fails when the port is already in use, among other causes, and the
                    // catch below then retries.
                    myServiceHost.Open();

                    // The service can now be accessed.

                    sh = true;
                }
                catch (Exception ex)
                {

                    // The failure goes to both the log and the console, then the loop sleeps ten
                    // seconds and tries again with no upper limit.
                    logger.Error("Start - Could not open service. There might be another application using this port" +
                    Port + "  " + ex);
                    Console.WriteLine("Start - Could not open service. There might be another application using this port" +
                    Port + "  " + ex);
                    Thread.Sleep(10000);
                }
                
            }

            // Each pass makes sure castlefig.xml is present, re-initializes ActiveRecord and then
            // probes every table; db becomes true only when initialization and all probes succeed.
            bool db = false;
            while (!db)
            {
                try
                {
                    if (!File.Exists(confpath + "castlefig.xml"))
                    {
                        if (!Directory.Exists(confpath))
                        {
                            Directory.CreateDirectory(confpath);
                        }
                        // The install copy is looked up in the working directory; if it is missing
                        // too, only an error is logged and the next line still reads the absent
                        // path.
                        if (File.Exists("castlefig.xml"))
                        {
                            File.Copy("castlefig.xml", confpath + "castlefig.xml", true);
                            logger.Debug("Copying castlefig.xml from install dir to appdata dir");
                        }
                        else
                        {
                            logger.Error("Start - Could not find file castlefig.xml  in install dir or appdata dir");
                        }
                    }

                    // confpath + "castlefig.xml" is the copy in the application-data directory, so
                    // edits there take effect on the next pass of this loop.
                    Castle.ActiveRecord.Framework.Config.XmlConfigurationSource source = new Castle.ActiveRecord.Framework.Config.XmlConfigurationSource(confpath + "castlefig.xml");

                    // Clearing the flag lets Initialize run again on a later pass of this loop
                    // after an earlier pass got past initialization.
                    Castle.ActiveRecord.ActiveRecordStarter.ResetInitializationFlag();
                    
                    // Every ActiveRecord type queried in this file must be listed here, including
                    // Users, Versioning and the two Wi-Fi types defined at the end of the file.
                    Castle.ActiveRecord.ActiveRecordStarter.Initialize(source,
                    new Type[] {
                            typeof(Files),
                           typeof(Machines),
                            typeof (DataLoggerConfig),
                            typeof (LinkMonitor),
                            typeof(Users),
                            typeof(CanHistory),
                            typeof(TagHistory),
                            typeof(PeerHistory),
                            typeof(Versioning),
                            typeof(EventTags),
                            typeof(WifiAccessPoints),
                            typeof(WifiAccessPointType),
                            typeof(SiteConfig),
                            typeof(NTPTable)
                            });
                    // When Initialize throws, db stays false; the probes below still run in that
                    // pass, so a failed pass waits 10 s in the catch and another 10 s further
                    // down, 20 s in all.
                    db = true;
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not find file castlefig.xml  " + ex);
                    Thread.Sleep(10000);
                }
                // validate tables

                try
                {
                    // FindFirst with no criteria reads at most one row; an empty table returns
                    // null without error, so only a failing query, such as a missing table or lost
                    // connection, clears db.
                    Castle.ActiveRecord.ActiveRecordBase<Files>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table Files  " + ex);
                    db = false;
                }
                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<DataLoggerConfig>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table DataLoggerConfig  " + ex);
                    db = false;
                }
                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<LinkMonitor>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table LinkMonitor  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<Users>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table LinkMonitor  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<Machines>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table Machines  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<CanHistory>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table Machines  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<TagHistory>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table TagHistory  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<PeerHistory>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table PeerHistory  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<Versioning>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table Versioning  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<EventTags>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table EventTag  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<WifiAccessPoints>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table WifiAccessPoint  " + ex);
                    db = false;
                }

                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<WifiAccessPointType>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table WifiAccessPointType  " + ex);
                    db = false;
                }
                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<SiteConfig>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table WifiAccessPointType  " + ex);
                    db = false;
                }
                try
                {
                    Castle.ActiveRecord.ActiveRecordBase<NTPTable>.FindFirst();
                }
                catch (Exception ex)
                {
                    this.logger.Error("Start - Could not connect to Database table WifiAccessPointType  " + ex);
                    db = false;
                }

                // dbup and the singleton receive this pass's result, so other code sees the
                // database as down on every failing pass, until one pass succeeds.
                dbup = db;
                SingletonTest.Instance.SetServerState(db);
                //
                if (db == false)
                {
                    // A failing pass waits ten seconds before starting again.
                    Thread.Sleep(10000);
                }


            }

            // Each seeding block looks up the first active user with one role id and, when none
            // exists, adds a default account; the lookup is outside the try, so a query error
            // stops start-up here, while AddUser errors are swallowed.
            Users linkuser;

            linkuser = Castle.ActiveRecord.ActiveRecordBase<Users>.FindFirst(
                         NHibernate.Criterion.Restrictions.Eq("RoleTypeId", 7),
                         NHibernate.Criterion.Restrictions.Eq("IsActive", true));
            try
            {
                if (linkuser == null)
                {
                    // The default user name and password are the same string; the account is
                    // created active.
                    AddUser(new UserClass("LinkMonitor", "LinkMonitor", UserRoles.LinkMonitor, true));
                }
            }
            catch (Exception) { }

            Users customeruser;

            customeruser = Castle.ActiveRecord.ActiveRecordBase<Users>.FindFirst(
                         NHibernate.Criterion.Restrictions.Eq("RoleTypeId", 5),
                         NHibernate.Criterion.Restrictions.Eq("IsActive", true));

            try
            {
                if (customeruser == null)
                {
                    AddUser(new UserClass("Customer", "Customer", UserRoles.CustomerPortal, true));
                }
            }
            catch (Exception) { }

            Users ftpuser;
            ftpuser = Castle.ActiveRecord.ActiveRecordBase<Users>.FindFirst(
                        NHibernate.Criterion.Restrictions.Eq("RoleTypeId", 6),
                        NHibernate.Criterion.Restrictions.Eq("IsActive", true));

            try
            {
                if (ftpuser == null)
                {
                    AddUser(new UserClass("FTP", "FTP", UserRoles.FTPProcessor, true));
                }
            }
            catch (Exception) { }



            Users adminuser;
            adminuser = Castle.ActiveRecord.ActiveRecordBase<Users>.FindFirst(
                         NHibernate.Criterion.Restrictions.Eq("RoleTypeId", 1),
                         NHibernate.Criterion.Restrictions.Eq("IsActive", true));

            try
            {
                if (adminuser == null)
                {
                    AddUser(new UserClass("Admin", "Admin", UserRoles.AdminPortal, true));
                }
            }
            catch (Exception) { }

            // Machines left in Logging or Uploading are set back to Idle and saved; Trim makes a
            // stored value with trailing spaces still match the enum name.
            foreach (var machine in Machines.FindAll())
            {
                if (machine.MachineStatus.Trim() == MachineStatus.Logging.ToString() ||
                    machine.MachineStatus.Trim() == MachineStatus.Uploading.ToString())
                {
                    machine.MachineStatus = MachineStatus.Idle.ToString();
                    machine.Save();
                }
            }

            // Reached only after the database probes have passed; DBTest is then repeated every
            // thirty seconds.
            while (true)
            {
                // at this point we know there is a database connection, 
                DBTest();

                Thread.Sleep(30000);
            }
        }


        #region Classes

        /// <summary>
        /// The constructor copies all seven values as given; Message keeps a reference to the
        /// caller's array, since arrays are reference types.
        /// </summary>
        public struct OutputData
        {
            public string Machine;
            public int MessageID;
            public byte[] Message;
            public string bus;
            public string WIP;
            public string EIP;
            public int Port;

            public OutputData(string Machine, int MessageID, byte[] Message, string bus, string WIP, string EIP, int Port)
            {
                this.Machine = Machine;
                this.MessageID = MessageID;
                this.Message = Message;
                this.bus = bus;
                this.WIP = WIP;
                this.EIP = EIP;
                this.Port = Port;
            }
        }

        /// <summary>
        /// One CAN frame parsed from a text line; check IsValidFrame before using the other fields.
        /// </summary>
        private struct CANData
        {
            public DateTime TimeStamp;
            public string BusId;
            public uint MessageId;
            public byte MessageDLC;
            public byte[] Data;
            public bool IsValidFrame;

            /// <summary>
            /// The identifier is printed in decimal, so bus "can0" with hex id "1A3" gives
            /// "can0.419".
            /// </summary>
            public string UniqueId { get { return BusId.ToString() + "." + MessageId.ToString(); } }

            /// <summary>
            /// A struct constructor must assign every field before calling an instance method, so
            /// the defaults are set before ParseMessage runs; its return value is ignored and
            /// IsValidFrame carries the result.
            /// </summary>
            public CANData(string msg, double offset)
            {
                IsValidFrame = true;

                TimeStamp = DateTime.MinValue;
                BusId = "can0";
                MessageId = 0;
                MessageDLC = 8;
                Data = new byte[8];

                ParseMessage(msg, offset);
            }

            /// <summary>
            /// Expects "time bus id dlc data…", where the time is in seconds. Time plus offset,
            /// times 10,000,000 ticks per second, is added to a fixed base tick count: time 12.5
            /// with offset 1.0 adds 135,000,000 ticks. Parse errors throw out of the constructor.
            /// </summary>
            private bool ParseMessage(string msg, double offset)
            {
                // Trailing carriage returns and line feeds are removed so the last data token
                // parses as hex.
                msg = msg.TrimEnd(new char[] { '\n', '\r' });
                // RemoveEmptyEntries stops repeated spaces from producing empty tokens that would
                // shift the fields.
                String[] sarray = msg.Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                // Timestamp busid canid dlc data
                if (sarray.Length < 4)
                {
                    // With fewer than four tokens the frame keeps the constructor's defaults and
                    // is marked invalid.
                    IsValidFrame = false;
                    return false;
                }
                // add offset
                TimeStamp = new DateTime(621355968000000000L + (Int64)(double.Parse(sarray[0], System.Globalization.CultureInfo.InvariantCulture) * 10000000 +
                    (offset * 10000000)));
                BusId = sarray[1];
                // The identifier is hex: "1A3" becomes 419.
                MessageId = Convert.ToUInt32(sarray[2], 16);
                // The DLC is decimal and is only stored; the number of data bytes comes from the
                // count of tokens, not from this value.
                MessageDLC = Convert.ToByte(sarray[3], 10);
                // Data always has eight bytes; "0F FF" fills Data[0] and Data[1] with 15 and 255
                // and leaves the rest zero, while more than eight data tokens throw
                // IndexOutOfRangeException.
                Data = new byte[8];
                int datacount = 0;
                for (int index = 4; index < sarray.Length; index++)
                {
                    Data[datacount++] = Convert.ToByte(sarray[index], 16);
                }

                return true;
            }
        }

        /// <summary>
        /// Bundles one request's query window, paging values, time zone and offset with its
        /// decompression stream, buffers, parsed frames and a reset event.
        /// </summary>
        private class RequestState
        {
            public DateTime To;
            public DateTime From;
            public Int32 StartIndex;
            public Int32 Limit;
            public double TimeZone;
            public double Offset;
            public System.IO.Compression.GZipStream GStream;
            public byte[] LeftOvers;
            public bool HeaderParsed;
            public Dictionary<string, string> Headers;
            public List<CANData> CANFrames;
            public byte[] Buffer;
            public ManualResetEvent ResetEvent;
        }

        private struct FileDetails
        {
            public string FileName;
            public int FileIndex;
            public uint IndexCount;
            public bool CarryOver { get; set; }
        }

        private class TagVariableIngredients
        {
            public com.callevio.joy.tag.TagConversionVariable TagConvVariable { get; set; }
            public com.callevio.joy.can.CANMessageVariable MsgVariable { get; set; }
            public DateTime Timestamp { get; set; }
            public double TimeZone { get; set; }

            public TagVariableIngredients(com.callevio.joy.tag.TagConversionVariable tconvar, com.callevio.joy.can.CANMessageVariable msgvar, DateTime timestamp, double tz)
            {
                TagConvVariable = tconvar;
                MsgVariable = msgvar;
                Timestamp = timestamp;
                TimeZone = tz;
            }
        }

        private struct ParseResult
        {
            public List<CANData> CANFrames;
            public double TimeZone;
            public double Offset;
        }

        #endregion

        #region Events and Delegates

        private delegate object WorkDelegate(System.ServiceModel.OperationContext arg, string type, string model, string serial, DateTime date, string Seq, string FilePath, Guid guid);
        private delegate object NewTagWorkDelegate(System.ServiceModel.OperationContext arg, string type, string model, string serial);
        private delegate object DelMachineConfigChanged(OperationContext arg, string change, string type, string model, string serial, string checksum);

        #endregion

        /// <summary>
        /// Assumes startThread has already assigned myServiceHost; closing the host does not end
        /// startThread's DBTest loop.
        /// </summary>
        public void stop()
        {
            Console.WriteLine("Closing WCF service");
            myServiceHost.Close();

        }



    }

    /// <summary>
    /// Validate accepts a login by returning normally and rejects it by throwing a fault; a match
    /// needs the user name, the hashed password and IsActive all true on one Users row.
    /// </summary>
    public class CustomUserNameValidator : System.IdentityModel.Selectors.UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            // Check Input Parameters.
            if (userName == null || password == null)
            {
                // A null user name or password is rejected before any database query.
                throw new ArgumentNullException();
            }

            NHibernate.Criterion.ICriterion[] myparameters = new NHibernate.Criterion.ICriterion[3];
            myparameters[0] = NHibernate.Criterion.Restrictions.Eq("Username", userName);
            // The stored Password column must hold the same uppercase hex hash that
            // GeneratePasswordHash produces, or no login for that user matches.
            myparameters[1] = NHibernate.Criterion.Restrictions.Eq("Password", GeneratePasswordHash(password));
            myparameters[2] = NHibernate.Criterion.Restrictions.Eq("IsActive", true);

            Users u;
            try
            {
                u = Castle.ActiveRecord.ActiveRecordBase<Users>.FindFirst(myparameters);
            }
            catch (Exception)
            {
                // A database failure is reported to the caller as a fault with its own reason
                // text, distinct from the unknown-user fault below.
                throw new System.ServiceModel.FaultException<MyFaultException>(
            new MyFaultException { Reason = "ServerUp - Service Could not connect to database." },
                new System.ServiceModel.FaultReason("ServerUp - Service Could not connect to database."));

            }
            if (u == null)
            {

                throw new System.ServiceModel.FaultException<MyFaultException>(
            new MyFaultException { Reason = "ServerUp - Unknown Username or Incorrect Password." },
                new System.ServiceModel.FaultReason("ServerUp - Unknown Username or Incorrect Password."));
            }

        }

        /// <summary>
        /// Hashes the password's ASCII bytes and writes each digest byte as two uppercase hex
        /// digits, giving 32 characters for the 16-byte MD5 digest; ASCII encoding turns each
        /// non-ASCII character into '?', so such passwords can hash alike.
        /// </summary>
        internal static String GeneratePasswordHash(String thisPassword)
        {

            System.Security.Cryptography.MD5CryptoServiceProvider x =
                new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bs = System.Text.Encoding.ASCII.GetBytes(thisPassword);
            byte[] pk = x.ComputeHash(bs);
            System.Text.StringBuilder s = new System.Text.StringBuilder(pk.Length);
            foreach (byte b in pk)
            {
                s.Append(b.ToString("X2"));
            }
            return s.ToString();
        }

    }

    /// <summary>
    /// Converts between DateTime and Unix times counted from the UTC epoch field; results carry UTC
    /// kind, and the current-time methods cut off fractions when casting to long.
    /// </summary>
    public class TimeUtils
    {
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetCurrentUnixTimestampMillis()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
        }

        public static DateTime DateTimeFromUnixTimestampMillis(long millis)
        {
            return UnixEpoch.AddMilliseconds(millis);
        }

        public static long GetCurrentUnixTimestampSeconds()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
        }

        public static DateTime DateTimeFromUnixTimestampSeconds(long seconds)
        {
            return UnixEpoch.AddSeconds(seconds);
        }
        /// <summary>
        /// Adds whole seconds, then milliseconds: (90, 500) yields 1 minute 30.5 seconds after
        /// UnixEpoch.
        /// </summary>
        public static DateTime DateTimeFromUnixTimestampSeconds(long seconds, ushort milli)
        {
            return UnixEpoch.AddSeconds(seconds).AddMilliseconds(milli);
        }
    }


    /// <summary>
    /// Username is the primary key, so each name maps to one row; Password holds the hex hash form
    /// checked by CustomUserNameValidator.
    /// </summary>
    [Castle.ActiveRecord.ActiveRecord()]
    public class Users : Castle.ActiveRecord.ActiveRecordBase<Users>
    {
        [PrimaryKey]
        public String Username { get; set; }

        [Property]
        public String Password { get; set; }

        [Property]
        public int RoleTypeId { get; set; }

        [Property]
        public bool IsActive { get; set; }

        [Property]
        public DateTime DateCreated { get; set; }
    }

    [Castle.ActiveRecord.ActiveRecord()]
    public class Versioning : Castle.ActiveRecord.ActiveRecordBase<Versioning>
    {
        [PrimaryKey]
        public Guid VersionId { get; set; }

        [Property]
        public String Description { get; set; }

        [Property]
        public String VersionString { get; set; }

        [Property]
        public int Version { get; set; }

        /// <summary>
        /// The Timestamp attribute maps DateUpdated as NHibernate's timestamp version column, so
        /// NHibernate updates it on each save, not the calling code.
        /// </summary>
        [Timestamp]
        public DateTime DateUpdated { get; set; }
    }

    [Castle.ActiveRecord.ActiveRecord()]
    public class WifiAccessPoints : Castle.ActiveRecord.ActiveRecordBase<WifiAccessPoints>
    {
        [PrimaryKey]
        public string BaseID { get; set; }

        [Property]
        public System.Guid Type { get; set; }

        [Property]
        public string HostEquipType { get; set; }

        [Property]
        public string HostEquipSerial { get; set; }
    }

    [Castle.ActiveRecord.ActiveRecord()]
    public class WifiAccessPointType : Castle.ActiveRecord.ActiveRecordBase<WifiAccessPointType>
    {
        [PrimaryKey]
        public System.Guid id { get; set; }

        [Property]
        public string Name { get; set; }
    }
}
// WCF.Exceptions.FileNotFoundException is compiled once, with the contract, in 024_WCF/src/Exceptions.cs
