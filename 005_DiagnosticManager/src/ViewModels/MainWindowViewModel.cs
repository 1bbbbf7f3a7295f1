/*
 * start runs the application's startup sequence. It creates the ServerConnection over the shared
 * BackendStateResources and shows the login dialog modally. It then requests schedules, machines
 * and script tests, and polls until BackendListener.HasAllInits returns true. Only then are the
 * four tab view models built over the same backend state and connection, and the main window
 * shown. Cancelling the login or timing out shuts the application down, and Dispose tears down the
 * child view models before disconnecting the connection.
 */
using DiagnosticManager.Models;
using DiagnosticManager.Services;
using DiagnosticManager.Views;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Linq;
using System.Windows;

namespace DiagnosticManager.ViewModels
{
    // This is the primary view-model for the main window. The main window decides what tab is presented
    // and hosts the menu commands that are independent of the tab being shown.

    public class MainWindowViewModel : BindableBase, IDisposable
    {
        DiagnosticManager.Models.ServerConnection server_connection = null;
        public DiagnosticManager.Models.ServerConnection ServerConnection
        {
            get { return server_connection; }
            set { server_connection = value; }
        }

        MainWindow main_window;

        /// <summary>
        /// This is created at field initialisation so it exists before start runs. It is passed by
        /// reference to ServerConnection and to every tab view model.
        /// </summary>
        BackendStateResources backend_state = new BackendStateResources();
        public DiagnosticManager.Services.BackendStateResources BackendState
        {
            get
            {
                return backend_state;
            }
            set
            {
                backend_state = value;
            }
        }

        public bool IsSuperUser
        {
            get
            {
                return backend_state.IsSuperUser;
            }
            private set
            {
                backend_state.IsSuperUser = value;
            }
        }

        // Window Title
        private string window_title = "Diagnostic Manager";
        public string WindowTitle
        {
            get { return window_title; }
            set
            {
                SetProperty(ref window_title, value);
            }
        }

        // Sub-views
        private MachinesViewModel machines_control_vm;
        public MachinesViewModel MachineControlVM
        {
            get { return machines_control_vm; }
            set
            {
                SetProperty(ref machines_control_vm, value);
            }
        }

        ScriptTestControlViewModel script_test_control_vm;
        public ScriptTestControlViewModel ScriptTestControlVM
        {
            get { return script_test_control_vm; }
            set { SetProperty(ref script_test_control_vm, value); }
        }

        TestResultsViewModel test_results_view_model;
        public TestResultsViewModel TestResultsVM
        {
            get { return test_results_view_model;  }
            set { SetProperty(ref test_results_view_model, value); }
        }

        SnmpDiagnosticsViewModel snmp_diag_view_model = null;
        public SnmpDiagnosticsViewModel SnmpDiagVM
        {
            get { return snmp_diag_view_model; }
            set { SetProperty(ref snmp_diag_view_model, value); }
        }

        public MainWindowViewModel()
        {
        }

        /// <summary>
        /// Closing the main window ends the whole application, not just the window.
        /// </summary>
        public void onWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        public void start()
        {
            server_connection = new ServerConnection(backend_state);
            // The handler is attached before login so that connection failures at any later point
            // reach Server_connection_FailedMessage.
            server_connection.FailedMessage += Server_connection_FailedMessage;

            LoginViewWindow login_dialog = new LoginViewWindow(new LoginViewModel(server_connection));
            bool? result = login_dialog.ShowDialog();
            if (result == true)
            {
                // the API is asynchronous, we wait until we have gathered schedules, machines, script tests, before allowing
                // the user to proceed
                lock (BackendListener.InitResourcesLock)
                {
                    server_connection.RequestSchedules();
                    server_connection.RequestMachines();
                    server_connection.RequestScriptTests();
                }

                // Polling sleeps 100 ms per pass on the thread that called start and gives up once
                // wait_count exceeds 100. That is 101 sleeps, about 10.1 seconds, before Shutdown.
                int wait_count = 0;
                int wait_interval_ms = 100;
                while (true)
                {
                    System.Threading.Thread.Sleep(wait_interval_ms);
                    wait_count++;
                    bool has_all_inits = false;
                    lock (BackendListener.InitResourcesLock)
                    {
                        has_all_inits = BackendListener.HasAllInits();
                    }
                    if (has_all_inits)
                    {
                        break;
                    }
                    if (wait_count > 100)
                    {
                        System.Windows.Application.Current.Shutdown();
                        return;
                    }
                }

                // These are built only after initialisation so their constructors see populated
                // backend lists; for example, MachinesViewModel seeds itself from
                // backend_state.AvailableMachines.
                MachineControlVM = new MachinesViewModel(
                    backend_state, server_connection);
                ScriptTestControlVM = new ScriptTestControlViewModel(
                    backend_state, this, server_connection);
                TestResultsVM = new TestResultsViewModel(
                    backend_state, this, server_connection);
                SnmpDiagVM = new SnmpDiagnosticsViewModel(backend_state, this, server_connection);

                main_window = new MainWindow(this);
                main_window.Show();
            }
            // Else the user/the program has killed the window and we need to shut down the
            // service. When the main window is deployed, all gui interactions happen there
            // so we need to wait until it dies to kill the process.
            else
            {
                // A false or null dialog result, for example when the login window is closed, ends
                // the application.
                System.Windows.Application.Current.Shutdown();
            }
        }

        public event Action<string, string> RequestSaveCsv;
        /// <summary>
        /// Child view models receive this instance and call SaveCsv. The view must subscribe to
        /// RequestSaveCsv, because it is invoked without a null check.
        /// </summary>
        public void SaveCsv(string name, string contents)
        {
            RequestSaveCsv(name, contents);
        }

        public event Action<string, string> RequestDisplayDialog;

        /// <summary>
        /// Raised by ServerConnection.FailedMessage. The handler wraps the raw error text in a
        /// fixed warning and passes a title and body to the view through RequestDisplayDialog,
        /// which is not null-checked.
        /// </summary>
        void Server_connection_FailedMessage(string message)
        {
            RequestDisplayDialog("Server Connection Problem",
                "There was a problem with the server connection. It is probably best to not trust any information"
                + " from this point onwards (restart this program and contact support). \n\nThe connection error read: "
                + message);
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Child view models are disposed before the connection, so their event subscriptions are
        /// released first. The backend is then disconnected with SyncDisconnectBackend before the
        /// connection object itself is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (test_results_view_model != null)
                    {
                        test_results_view_model.Dispose();
                    }
                    if (script_test_control_vm != null)
                    {
                        script_test_control_vm.Dispose();
                    }
                    if (snmp_diag_view_model != null)
                    {
                        snmp_diag_view_model.Dispose();
                    }
                    if (server_connection != null)
                    {
                        server_connection.SyncDisconnectBackend();
                        server_connection.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
