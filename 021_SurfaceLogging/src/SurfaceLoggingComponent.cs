using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SurfaceLogging
{
    using System.Reflection;

    using Joy.TagDefinition.Client;
    using Joy.TagDefinition.Client.data;

    using log4net;

    using SurfaceLogging.Quartz.TimeClasses;

    /// <summary>
    /// Validated entry point, checks and validates TopShelf configuration vs. the SurfaceLogging.Config file. If
    /// the configurations match, the machine processes are started up.
    /// </summary>
    public class SurfaceLoggingComponent
    {
        /// <summary>
        /// Log4Net instance
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Datalogger client shared between connection retries
        /// </summary>
        private static WCF.DataloggerClient client;

        /// <summary>
        /// Class instantiation, exposes the SurfaceLoggingComponentMain method through constructor for easier invocation in Program.cs
        /// </summary>
        public SurfaceLoggingComponent()
        {
            // Constructing the component runs the whole startup. It does not return until the
            // server answers or an exception leaves the connect loop.
            this.SurfaceLoggingComponentMain();
        }

        /// <summary>
        /// Main executing method for the Surface Logging processes / business logic. Fetches all settings from
        /// config and sets up and starts the scheduled tasks / workflows.
        /// </summary>
        public void SurfaceLoggingComponentMain()
        {
            //load the parsed configuration 
            try
            {
                // Any failure here ends the process with exit code 1 before any connection is
                // tried. That includes a missing or empty app config file.
                LoadConfiguration();
            }
            catch (Exception)
            {
                Environment.Exit(1);
            }

            //get host ip from config parser
            var hostIpAddress = Configuration.GetString("Server", "Server_Ip");
            //get host port from config parser
            var hostPort = Configuration.GetString("Server", "Server_Port");
            //get username from config parser for datalogger
            var username = Configuration.GetString("Server", "UserName");
            //get password from config parser for datalogger
            var password = Configuration.GetString("Server", "Password");

            try
            {
                //methods calls up to create new datalogger client object and connect, instantiates new connection object to initiate check/retries for client connection
                Connect(hostIpAddress, hostPort, username, password);
            }
            catch (Exception ex)
            {
                log.Error("Error while connecting to datalogger : " + ex.Message + " :: " + ex.StackTrace + " :: " + ex.ToString());
            }
        }
        
        /// <summary>
        /// Initiate the connection to the datalogger server, and begin the logging processes if successful
        /// </summary>
        /// <param name="server_ip">Host IP</param>
        /// <param name="server_port">Host Port</param>
        /// <param name="username">Datalogger UserName</param>
        /// <param name="password">Datalogger password</param>
        private static void Connect(string server_ip, string server_port, string username, string password)
        {
            log.Info("Connecting to: " + server_ip + ":" + server_port);

            //true / false status of client server being up
            var serverUpStatus = false;

            // Retries without limit, pausing only after a failed ServerUp. Each pass builds a
            // new client from the Server section of the configuration.
            do
            {
                //get client instance, set a timespan to retry if client fails to instantiate within time
                var clientTask = Task.Factory.StartNew(() => new WCF.DataloggerClient(Configuration.GetString("Server", "Server_Ip") + ":" + Configuration.GetString("Server", "Server_Port"), Configuration.GetString("Server", "UserName"), Configuration.GetString("Server", "Password")));
                // Creation gets 60 seconds. A timed-out task is not cancelled: it may still
                // finish, and its result is discarded. In that case client keeps its previous
                // value.
                if (clientTask.Wait(TimeSpan.FromSeconds(60)))
                    client = clientTask.Result;
                else
                    log.Error("Failed to connect to datalogger client within timespan, retrying...");

                //no client has been created yet, try creating one again
                if (client == null)
                    continue;

                //check for client status
                var serverProcess = Task.Factory.StartNew(() => client.ServerUp());
                // ServerUp gets 30 seconds. A timeout or a failure (server down, connection
                // refused) leaves serverUpStatus false, and the loop repeats.
                try
                {
                    if (serverProcess.Wait(TimeSpan.FromSeconds(30)))
                        serverUpStatus = serverProcess.Result;
                    else
                        log.Error("Client server is not up, retrying...");
                }
                catch (AggregateException ex)
                {
                    log.Error("Client server is not up (" + ex.InnerException.Message + "), retrying...");
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
                }
            } while (!serverUpStatus);
            
            //condition met if client is up between retries
            if (client.ServerUp())
            {
                //Initiates scheduler to check for new connections
                Connection conn = new Connection();
                // This scheduler starts before the machine configuration loads and logging begins.
                conn.Scheduler();

                //set datalogging client timezone to local
                client.WorkingTime = ClientConfiguration.TimeZoneType.Local;

                //load the machine configuration
                LogMachineHandler.Instance.LoadConfiguration(Configuration);

                //begin logging
                LogMachineHandler.Instance.Beginlogging(client);
            }
        }

        /// <summary>
        /// Object to store values from the configuration parser
        /// </summary>
        private static Config.Parser Configuration { get; set; }

        /// <summary>
        /// Helper method for finding and loading config file from SurfaceLogging.Config, and saving values in the configuration parse
        /// </summary>
        private static void LoadConfiguration()
        {
            //directory read from the first line of the app config, concatenated with the config filename
            var configDir = File.ReadLines(PathUtils.GetAppConfig()).First() + "surfacelogging.config";
            
            // The first line of the app config is used as a directory prefix exactly as written,
            // so it needs a trailing separator: "D:\Data\" gives "D:\Data\surfacelogging.config".
            try
            {
                //load the configuration parser from the config file path
                Configuration = new SurfaceLogging.Config.Parser(configDir);
            }
            catch (Exception)
            {
                log.Error("Unable to find configuration file");
                // This replaces the original exception, so its details are lost; the caller then
                // exits.
                throw new Exception("Failed to retrieve configuration file");
            }
        }

        /// <summary>
        /// Helper for disposing and killing scheduler instances of the Connection Class instance.
        /// </summary>
        public void StopSchedules()
        {
            // Stops through the shared handler; this instance holds no schedulers of its own.
            LogMachineHandler.Instance.StopCallback();
        }
    }
}
