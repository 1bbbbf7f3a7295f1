/*
 * Backs a dialog that lists script tests and lets the user add one, delete one, or switch one
 * between active and inactive. The list starts as a copy of backend_state.AvailableScriptTests and
 * is rebuilt whenever an AvailableScriptTestsEvent is published. No action edits the list
 * directly; each one sends a request through ServerConnection after the user confirms, so a change
 * appears only when that event next arrives. Dispose has to be called to drop the event
 * subscription, because the subscription is held with a strong reference.
 */
using DiagnosticManager.Events;
using DiagnosticManager.Models;
using DiagnosticManager.Services;
using DiagnosticManager.Views;
using DiagnosticSharedModels.Objects;
using DiagnosticSharedModels.Requests;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;



namespace DiagnosticManager.ViewModels
{
    public class EditScriptTestsViewModel : BindableBase, IDisposable
    {
        string window_title = "Diagnostic Manager - Edit Script Tests";
        public string WindowTitle
        {
            get { return window_title; }
            set
            {
                SetProperty(ref window_title, value);
            }
        }

        ObservableCollection<ScriptTest> script_tests;
        public ObservableCollection<ScriptTest> ScriptTests
        {
            get { return script_tests; }
            set
            {
                SetProperty(ref script_tests, value);
            }
        }

        ScriptTest selected_test;
        public ScriptTest SelectedTest
        {
            get { return selected_test; }
            set
            {
                SetProperty(ref selected_test, value);
            }
        }

        public DelegateCommand AddTestCommand { get; set; }
        public DelegateCommand DeleteTestCommand { get; set; }
        public DelegateCommand ToggleActiveTestCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }

        public event Action RequestCloseOk;
        public event Action RequestCloseCancel;
        public event Action<string> RequestDisplayError;

        ServerConnection server_connection;
        BackendStateResources backend_state;
        SubscriptionToken script_tests_sub;

        public EditScriptTestsViewModel(BackendStateResources backend_state, ServerConnection server_connection)
        {
            this.backend_state = backend_state;
            this.server_connection = server_connection;

            AddTestCommand = new DelegateCommand(AddTest);
            // ObservesProperty re-runs CanDeleteTest each time SelectedTest raises
            // PropertyChanged, so the command is enabled only while something is selected.
            // DeleteTest and ToggleTest depend on this because they dereference SelectedTest
            // without a null check.
            DeleteTestCommand = new DelegateCommand(DeleteTest, CanDeleteTest)
                .ObservesProperty(() => SelectedTest);
            ToggleActiveTestCommand = new DelegateCommand(ToggleTest, CanToggleTest)
                .ObservesProperty(() => SelectedTest);
            CloseCommand = new DelegateCommand(CloseDialog);

            ScriptTests = new ObservableCollection<ScriptTest>(backend_state.AvailableScriptTests);
            // keepSubscriberReferenceAlive: true makes the aggregator hold this lambda strongly,
            // so the view model stays reachable until Dispose unsubscribes with script_tests_sub.
            script_tests_sub = backend_state.EventAggregator.GetEvent<AvailableScriptTestsEvent>().Subscribe(
                (scripts) => {
                    // The handler marshals onto the dispatcher because an ObservableCollection
                    // bound to WPF must be changed on the thread that owns the view.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Clearing and re-adding keeps the same collection instance the view is
                        // bound to, rather than replacing ScriptTests.
                        ScriptTests.Clear();
                        scripts.AvailableScriptTests.ToList().ForEach(script => ScriptTests.Add(script));
                    });
                },
                keepSubscriberReferenceAlive: true);
        }

        void AddTest()
        {
            NewScriptTestViewModel test_view_model = new NewScriptTestViewModel();
            NewScriptTestWindow window = new NewScriptTestWindow(test_view_model);
            // ShowDialog blocks until NewScriptTestWindow closes. Only a true result sends
            // ParsedScriptTest to the server; false or null (window closed) sends nothing.
            bool? result = window.ShowDialog();
            if (result == true)
            {
                server_connection.RequestNewScriptTest(test_view_model.ParsedScriptTest);
            }
        }

        void DeleteTest()
        {
            // The request is built before the confirmation prompt and is simply discarded if the
            // user answers No.
            RequestEditScriptTest edit_request = new RequestEditScriptTest();
            edit_request.Id = SelectedTest.Id;
            edit_request.IsDelete = true;
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete the \""
                + SelectedTest.Name + "\" script test? This will delete all results acquired for this test"
                + " against all machines and all associated schedules.",
                "Delete Confirmation", MessageBoxButton.YesNo);
            if(result == MessageBoxResult.Yes)
            {
                server_connection.RequestEditTest(edit_request);
            }
        }

        bool CanDeleteTest()
        {
            return SelectedTest != null;
        }

        void ToggleTest()
        {
            RequestEditScriptTest edit_request = new RequestEditScriptTest();
            edit_request.Id = SelectedTest.Id;
            // IsDisable is set to true in both branches, so the same request is sent whether the
            // test is being activated or deactivated. Only the prompt text depends on
            // SelectedTest.IsActive.
            edit_request.IsDisable = true;
            if (SelectedTest.IsActive)
            {
                MessageBoxResult result = MessageBox.Show("Are you sure you want to deactivate the \""
                + SelectedTest.Name + "\" script test? This will delete all associated schedules.",
                "Deactivation Confirmation", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    server_connection.RequestEditTest(edit_request);
                }
            }
            else
            {
                MessageBoxResult result = MessageBox.Show("Are you sure you want to activate the \""
                + SelectedTest.Name + "\" script test? This will make the script test available"
                + " for test scheduling.",
                "Activation Confirmation", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    server_connection.RequestEditTest(edit_request);
                }
            }
        }

        bool CanToggleTest()
        {
            return SelectedTest != null;
        }

        /// <summary>
        /// RequestCloseOk is invoked without a null check, so the view must subscribe before this
        /// command can run.
        /// </summary>
        void CloseDialog()
        {
            // Since both ok/cancel behave in the same manner for this dialog we will
            // just do the following.
            RequestCloseOk();
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// disposedValue turns repeated Dispose calls into no-ops. Unsubscribing from the event is
        /// the only cleanup performed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    backend_state.EventAggregator.GetEvent<AvailableScriptTestsEvent>()
                        .Unsubscribe(script_tests_sub);
                    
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
