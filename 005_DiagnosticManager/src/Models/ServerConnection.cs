/*
 * Reads the broker address and port from an XML config file in the user's application-data folder,
 * and creates that file with localhost:61616 defaults if it cannot be loaded. It then builds an
 * ActiveMQ manager with a per-instance GUID, a subscriber on queue "Frontend-<guid>" handled by
 * BackendListener.onMessage, and a publisher to queue "Backend". Callers first call SyncConnect,
 * which writes the current ServerUri and ServerPort back to the file and connects to the broker.
 * They then call SyncConnectBackend, which registers and polls BackendListener flags for up to ten
 * seconds. Each Request method stamps the GUID onto a request object and publishes it through
 * SendObject, which reports send errors through FailedMessage instead of throwing.
 */
using System;
using System.IO;
using System.Xml;
using DiagnosticManager.Services;
using ActiveMqManager;
using Apache.NMS;
using DiagnosticSharedModels.Requests;
using DiagnosticSharedModels.Objects;
using System.Threading;

namespace DiagnosticManager.Models
{

    public class ServerConnection : IDisposable
    {
        private Manager mq_manager;
        private QueuePublisher backend_messenger;
        private QueueSubscriber backend_subscription;

        /// <summary>
        /// Generated once for each instance. It names this frontend's reply queue and is copied
        /// into every outgoing request's FrontendGUID, so both must stay the same for the object's
        /// lifetime.
        /// </summary>
        private Guid frontend_id = Guid.NewGuid();

        private XmlDocument config_file;
        private bool disposedValue;
        private XmlNodeList config_nodes;
        private string config_path;
        private string config_file_name;
        public String ServerUri { get; set; }
        public String ServerPort { get; set; }
        public Boolean IsConnected { get; set; }
        public event Action<string> FailedMessage;

        public ServerConnection(BackendStateResources backend_state)
        {
            BackendListener.LoadResources(backend_state);

            config_file = new XmlDocument();

            config_file_name = "DiagnosticManager.config";
            // For example, this resolves to <ApplicationData>\ExampleVendor\DiagnosticManager,
            // with DiagnosticManager.config inside it.
            config_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("ExampleVendor", "DiagnosticManager"));

            // load config file if exists
            try
            {
                // Any load failure, not only a missing file, takes the catch path, which writes a
                // default file over this path.
                config_file.Load(Path.Combine(config_path, config_file_name));
            }
            catch (Exception)
            {
                // or create a new config file
                Directory.CreateDirectory(config_path);

                // write xml
                XmlElement config = config_file.CreateElement(string.Empty, "config", string.Empty);
                config_file.AppendChild(config);

                XmlElement ServerAddressElement = config_file.CreateElement(string.Empty, "broker_server_addr", string.Empty);
                config.AppendChild(ServerAddressElement);

                XmlElement ServerPortElement = config_file.CreateElement(string.Empty, "broker_server_port", string.Empty);
                config.AppendChild(ServerPortElement);

                XmlText serveraddr = config_file.CreateTextNode("localhost");
                XmlText port = config_file.CreateTextNode("61616");
                ServerAddressElement.AppendChild(serveraddr);
                ServerPortElement.AppendChild(port);

                config_file.Save(Path.Combine(config_path, config_file_name));
            }

            // load file
            config_file.Load(Path.Combine(config_path, config_file_name));
            // If several config elements exist, the last one's values win. If there are none, the
            // loop does not run and ServerUri and ServerPort stay null.
            config_nodes = config_file.GetElementsByTagName("config");

            // read configs
            foreach (XmlNode node in config_nodes)
            {
                // A missing child element falls back to the same default that the catch block
                // writes.
                if (node["broker_server_addr"] != null)
                {
                    ServerUri = node["broker_server_addr"].InnerText;
                }
                else
                {
                    ServerUri = "localhost";
                }

                if (node["broker_server_port"] != null)
                {
                    ServerPort = node["broker_server_port"].InnerText;
                }
                else
                {
                    ServerPort = "61616";
                }
            }

            IsConnected = false;

            // The manager takes the values read above. SyncConnect calls ChangeServer later, so
            // edits to ServerUri or ServerPort made after construction still take effect.
            mq_manager = new Manager(ServerUri, ServerPort, frontend_id.ToString());

            // backend connection
            backend_subscription = new QueueSubscriber("Frontend-" + frontend_id.ToString(), BackendListener.onMessage );
            // The subscriber is added before any connect, so replies routed to this frontend's
            // queue are handled once the broker connection opens.
            this.mq_manager.AddSubscriber(backend_subscription);

            backend_messenger = new QueuePublisher("Backend");
            this.mq_manager.AddPublisher(backend_messenger);
        }

        /// <summary>
        /// Returns (true, null) on success or (false, exception message). On failure IsConnected
        /// keeps its previous value.
        /// </summary>
        public Tuple<bool, string> SyncDisconnect()
        {
            try
            {
                this.mq_manager.Disconnect();
                this.IsConnected = false;

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception e)
            {
                return new Tuple<bool, string>(false, e.Message);
            }
        }

        public Tuple<bool, string> SyncConnect()
        {
            try
            {
                // The config is saved before the connect attempt, so the entered address and port
                // are kept even if the connection fails.
                update_config();

                // try to connect to broker
                this.mq_manager.ChangeServer(ServerUri, ServerPort);
                this.mq_manager.Connect();
                this.IsConnected = true;

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception e)
            {
                // Any failure from saving the config, changing the server or connecting marks the
                // connection as down.
                IsConnected = false;

                return new Tuple<bool, string>(false, e.Message);
            }
        }

        /// <summary>
        /// Only overwrites elements that already exist in the file; a missing broker_server_addr or
        /// broker_server_port element is not added, so that value is not saved.
        /// </summary>
        private void update_config()
        {
            config_file.Load(Path.Combine(config_path, config_file_name));
            config_nodes = config_file.GetElementsByTagName("config");
            foreach (XmlNode node in config_nodes)
            {
                if (node["broker_server_addr"] != null)
                {
                    node["broker_server_addr"].InnerText = ServerUri;
                }

                if (node["broker_server_port"] != null)
                {
                    node["broker_server_port"].InnerText = ServerPort;
                }
            }
            config_file.Save(Path.Combine(config_path, config_file_name));
        }

        /// <summary>
        /// Sends a register message with the credentials. It then waits on BackendListener state
        /// that is shared by all instances, so overlapping calls would read each other's flags.
        /// </summary>
        public Tuple<bool, string> SyncConnectBackend(string username, string password)
        {
            try
            {
                // create user object
                FrontendRegister register_frontend = new FrontendRegister();
                register_frontend.FrontendGUID = frontend_id.ToString();
                register_frontend.IsRegister = true;
                register_frontend.Username = username;
                register_frontend.Password = password;

                // send object
                backend_messenger.SendObject(register_frontend);

                // block until finishes registtering 
                for (int i = 0; i < 10; i++)
                {
                    if (BackendListener.IsRegisterFinished) break;

                    Thread.Sleep(1000);
                }

                if (!BackendListener.IsRegisterFinished)
                {
                    throw new Exception("Diagnostic service did not respond within 10 seconds. Please check that you are connected to the network.");
                }

                // The login error is only looked at after registration has finished, so a timeout
                // is reported as a timeout and not as a login error.
                if (BackendListener.IsLoginError)
                {
                    throw new Exception(BackendListener.LoginError);
                }

                String result = null;
                // The finished flag is reset on both success and failure, so the next call waits
                // for a fresh reply instead of reading this one.
                BackendListener.IsRegisterFinished = false;
                return new Tuple<bool, string>(true, result);
            }
            catch (Exception e)
            {
                string result = e.Message;
                BackendListener.IsRegisterFinished = false;
                return new Tuple<bool, string>(false, result);
            }
        }

        /// <summary>
        /// Builds an unregister message, closes the reply consumer and then sends the message.
        /// Every exception is swallowed, so callers get no sign of failure.
        /// </summary>
        public void SyncDisconnectBackend()
        {
            try
            {
                // disconnect from backend
                // create user object
                FrontendRegister register_frontend = new FrontendRegister();
                register_frontend.FrontendGUID = frontend_id.ToString();
                register_frontend.IsRegister = false;

                // close conneciton
                this.backend_subscription.Consumer.Close();

                // send object
                backend_messenger.SendObject(register_frontend);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every Request method below goes through here, so a failed publish becomes a
        /// FailedMessage notification with the exception text instead of an exception for the
        /// caller.
        /// </summary>
        private void SendObject(object obj)
        {
            try
            {
                backend_messenger.SendObject(obj);
            }
            catch (Exception e)
            {
                FailedMessage.Invoke(e.Message);
            }
        }

        // MISC
        public void RequestUpsertSchedule(Schedule selectedSchedule)
        {
            ReqUpsertSchedule outgoing = new ReqUpsertSchedule();
            outgoing.FrontendGUID = frontend_id.ToString();
            outgoing.schedule = selectedSchedule;

            SendObject(outgoing);
        }

        public void RequestMachines()
        {
            // re-request machines
            ReqMachines machines_req = new ReqMachines();
            machines_req.FrontendGUID = frontend_id.ToString();

            SendObject(machines_req);
        }

        public void RequestScriptTests()
        {
            ReqScriptTests script_test_req = new ReqScriptTests();
            script_test_req.FrontendGUID = frontend_id.ToString();

            SendObject(script_test_req);
        }

        /// <summary>
        /// The caller's request object is changed in place: its FrontendGUID is overwritten with
        /// this instance's id before sending.
        /// </summary>
        public void RequestScriptTestResults(ReqTestResults request)
        {
            request.FrontendGUID = this.frontend_id.ToString();
            SendObject(request);
        }

        public void RequestSnmpResults(ReqSnmpResults request)
        {
            request.FrontendGUID = frontend_id.ToString();
            SendObject(request);
        }

        public void RequestSendTest(ReqSendTest request)
        {
            request.FrontendGUID = frontend_id.ToString();
            SendObject(request);
        }

        public void RequestSchedules()
        {
            // re-request schedules
            ReqSchedules schedules_req = new ReqSchedules();
            schedules_req.FrontendGUID = frontend_id.ToString();

            SendObject(schedules_req);
        }

        public void RequestDeleteMachine(Guid machine_id)
        {
            // Only the machine id and the frontend id are sent; the backend is asked to delete
            // that machine.
            var delete_machine = new ReqDeleteMachine { MachineId = machine_id };
            delete_machine.FrontendGUID = frontend_id.ToString();

            SendObject(delete_machine);
        }

        public void RequestDeleteSchedule(Guid sched_id)
        {
            var delete_sched = new ReqDeleteSchedule { ScheduleId = sched_id };
            delete_sched.FrontendGUID = frontend_id.ToString();

            SendObject(delete_sched);
        }

        public void RequestEditTest(DiagnosticSharedModels.Requests.RequestEditScriptTest edit_test_req)
        {
            edit_test_req.FrontendGUID = frontend_id.ToString();

            SendObject(edit_test_req);
        }

        public void RequestNewScriptTest(NewScriptTest new_script_test)
        {
            // The new test is wrapped in a request envelope so it can carry this frontend's id.
            RequestNewScriptTest req = new RequestNewScriptTest();
            req.FrontendGUID = frontend_id.ToString();
            req.new_script_test = new_script_test;

            this.SendObject(req);
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing. The manager is released only
            // when disposing is true.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mq_manager != null)
                    {
                        mq_manager.Dispose();
                    }
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put code in the Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
    }
}
