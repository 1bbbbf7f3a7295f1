/*
 * Drives the login dialog: it binds the server address and credentials, validates them inside the
 * connect command's can-execute check, and runs a two-stage connection on background tasks.
 * ServerUri reads and writes straight through to the shared ServerConnection. When both the broker
 * and backend connections succeed, RequestCloseOk is raised so the caller can continue. A failure
 * at either stage is reported through RequestDisplayError and clears BusyConnecting so the user
 * can try again.
 */
using DiagnosticManager.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Threading.Tasks;

namespace DiagnosticManager.ViewModels
{
    public class LoginViewModel : BindableBase
    {
        #region View Properties

        // Window Title
        private string window_title = "Diagnostic Manager Login";
        public string WindowTitle
        {
            get { return window_title; }
            set
            {
                SetProperty(ref window_title, value);
            }
        }

        ServerConnection connection_model;
        public string ServerUri
        {
            get { return connection_model.ServerUri; }
            set
            {
                // ServerUri has no backing field of its own because the value lives on the
                // connection model. The change notification is therefore raised by hand, and that
                // notification is also what makes ConnectCommand re-check.
                connection_model.ServerUri = value;
                OnPropertyChanged("ServerUri");
            }
        }

        private string username = null;
        public string Username
        {
            get { return username; }
            set
            {
                SetProperty(ref username, value);
            }
        }

        /// <summary>
        /// Password is a plain property with no change notification and is not observed by
        /// ConnectCommand. It is read only when ExecuteConnect runs.
        /// </summary>
        public string Password { get; set; }

        private bool busy_connecting = false;
        public bool BusyConnecting
        {
            get { return busy_connecting; }
            set
            {
                SetProperty(ref busy_connecting, value);
            }
        }

        private string connection_message = "";
        public string ConnectionMessage
        {
            get { return connection_message; }
            set
            {
                SetProperty(ref connection_message, value);
            }
        }

        bool server_addr_valid = false;
        public bool ServerAddrValid
        {
            get { return server_addr_valid; }
            set { SetProperty(ref server_addr_valid, value); }
        }

        string server_validation_message = null;
        public string ServerValidationMessage
        {
            // While ServerAddrValid is false, the stored message is shown.
            get { return ServerAddrValid ? "" : server_validation_message;  }
            set { SetProperty(ref server_validation_message, value); }
        }

        string user_validation_message = null;
        public string UserValidationMessage
        {
            get { return user_validation_message; }
            set { SetProperty(ref user_validation_message, value); }
        }

        public bool CanAttemptConnect
        {
            // The value is computed from the two fields. The empty private setter stores nothing,
            // and this property never raises a change notification of its own.
            get { return (server_addr_valid && !busy_connecting); }
            private set { }
        }

        #endregion

        public LoginViewModel(ServerConnection connection)
        {
            connection_model = connection;
            // Each observed property change re-runs CanExecuteConnect, which is also the moment
            // the validation messages are refreshed.
            ConnectCommand = new DelegateCommand(ExecuteConnect, CanExecuteConnect)
                .ObservesProperty(() => BusyConnecting)
                .ObservesProperty(() => ServerUri)
                .ObservesProperty(() => Username);
        }

        #region Commands and Command Handlers

        // Connect Command.
        public DelegateCommand ConnectCommand { get; set; }

        public event Action RequestCloseOk;
        public event Action RequestCloseCancel;
        public event Action<string> RequestDisplayError;

        /// <summary>
        /// This check doubles as validation: every time WPF queries it, it sets
        /// ServerValidationMessage, ServerAddrValid and UserValidationMessage. Both fields are
        /// checked before it returns, so both messages update together. For example, a blank server
        /// with username "bob" sets the server message and ServerAddrValid=false, clears the user
        /// message, and returns false.
        /// </summary>
        bool CanExecuteConnect()
        {
            bool errors = false;
            if (String.IsNullOrWhiteSpace(ServerUri))
            {
                ServerValidationMessage = "Server name or IP is required.";
                errors = true;
            }
            else
            {
                ServerValidationMessage = "";
            }
            ServerAddrValid = !errors;
            if (String.IsNullOrWhiteSpace(Username))
            {
                UserValidationMessage = "A username is required.";
                errors = true;
            }
            else
            {
                UserValidationMessage = "";
            }
            if (errors)
            {
                return false;
            }

            if (BusyConnecting)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// SyncConnect, SyncConnectBackend and SyncDisconnect are blocking calls, so they run
        /// inside Task.Run and the awaits resume on the caller's context. Each returns a tuple
        /// where Item1 is the success flag and Item2 is the message.
        /// </summary>
        async void ExecuteConnect()
        {
            ConnectionMessage = "Connecting to broker...";
            // BusyConnecting is observed by ConnectCommand, so setting it disables the command for
            // the whole attempt and blocks a second concurrent connect.
            BusyConnecting = true;
            var sync_connect_task = Task.Run(() => { return connection_model.SyncConnect(); });
            var connect_result = await sync_connect_task;

            if (!connect_result.Item1) {
                // RequestDisplayError is invoked without a null check, so the view must have
                // subscribed.
                RequestDisplayError(connect_result.Item2);
                BusyConnecting = false;
            }
            else {
                ConnectionMessage = "Connecting to Diagnostic Service...";
                var sync_connect_backend_task = Task.Run(() => { return connection_model.SyncConnectBackend(Username, Password); });
                var connect_backend_result = await sync_connect_backend_task;

                if (!connect_backend_result.Item1)
                {
                    RequestDisplayError(connect_backend_result.Item2);
                    // After a backend failure, the broker connection is torn down so the next
                    // attempt starts from the first stage. The disconnect result is not used.
                    var sync_disconnect_task = Task.Run(() => {return connection_model.SyncDisconnect();});
                    var disconnect_result = await sync_disconnect_task;

                    BusyConnecting = false;
                    return;
                }

                // Connected successfully. Signal to main window to do the opening work.
                BusyConnecting = false;

                // Unlike the error paths, the success event is null-checked, so a dialog with no
                // subscriber simply stays open.
                if (RequestCloseOk != null)
                {
                    RequestCloseOk();
                }
            }
        }

        #endregion

    }
}
