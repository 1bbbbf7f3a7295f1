/*
 * Backs the test-results screen. The user picks machines in a dialog, marks script tests through
 * IsFiltered and sets a date range; RequestResultsCommand then sends a ReqTestResults to the
 * server. The reply arrives later through BackendStateResources as a published ScriptTestResult
 * collection, which is copied into the instance bound to ScriptTestResultsSource. Three
 * subscriptions keep script tests, results and selected machines in step with backend updates,
 * each marshalled onto the UI dispatcher, and Dispose removes them. ExportCommand turns the table
 * the view returns from GetResultsDataGrid into CSV and hands it to the parent view model to save.
 */
using Prism.Mvvm;
using Prism.Commands;
using System;
using System.Windows.Data;
using DiagnosticManager.Events;
using DiagnosticManager.Models;
using System.Data;
using System.Text;
using System.Linq;
using DiagnosticManager.Views;
using System.Windows;
using DiagnosticManager.Services;
using System.Collections.ObjectModel;
using Prism.Events;
using DiagnosticSharedModels.Objects;
using DiagnosticSharedModels.Requests;
using System.Collections.Generic;

namespace DiagnosticManager.ViewModels
{
    public class TestResultsViewModel : BindableBase, IDisposable
    {
        #region VARIABLES
        #region BACKEND
        private BackendStateResources backend_state;
        #endregion
        #region FRONTEND
        private MainWindowViewModel parent_vm;
        /// <summary>
        /// Pointed at the ScriptTestResults instance present at construction; the results
        /// subscription refills that same instance with Clear and Add, so the view source keeps
        /// tracking it.
        /// </summary>
        public CollectionViewSource ScriptTestResultsSource { get; set; }

        ObservableCollection<ScriptTestResult> script_test_results = new ObservableCollection<ScriptTestResult> ();
        public ObservableCollection<ScriptTestResult> ScriptTestResults
        {
            get { return script_test_results; }
            set
            {
                SetProperty(ref script_test_results, value);

                // Invoke runs the re-check on the UI thread and blocks the setting thread until it
                // completes.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ExportCommand.RaiseCanExecuteChanged();
                }));
            }
        }

        /// <summary>
        /// A handler must be attached before an export runs, because ExecuteExport invokes this
        /// without a null check; with several handlers, only the last one's DataTable is returned.
        /// </summary>
        public event Func<DataTable> GetResultsDataGrid;

        ObservableCollection<Machine> selected_machines = new ObservableCollection<Machine>();
        public ObservableCollection<Machine> SelectedMachines
        {
            get { return selected_machines; }
            set { SetProperty(ref selected_machines, value); }
        }

        ObservableCollection<ScriptTest> script_tests = new ObservableCollection<ScriptTest>();
        public ObservableCollection<ScriptTest> ScriptTests
        {
            get { return script_tests; }
            set { SetProperty(ref script_tests, value); }
        }

        /// <summary>
        /// Raises PropertyChanged for ScriptTests without replacing the collection, so bindings
        /// re-read it and RequestResultsCommand, which observes this property, re-queries
        /// CanExecute after IsFiltered edits.
        /// </summary>
        public void ScriptListUpdate ()
        {
            OnPropertyChanged("ScriptTests");
        }

        /// <summary>
        /// Defaults give a two-day span from yesterday's midnight to tomorrow's midnight.
        /// </summary>
        DateTime from_date_selected_date = DateTime.Now.Date - TimeSpan.FromDays(1);
        public DateTime FromDateSelectedDate
        {
            get
            {
                return from_date_selected_date;
            }
            // A value after the To date is rejected by re-setting the current value; SetProperty
            // then finds no change and raises no notification.
            set
            {
                //can't be later than To Date
                if (value > to_date_selected_date)
                    SetProperty(ref from_date_selected_date, from_date_selected_date);
                else
                    SetProperty(ref from_date_selected_date, value);
            }
        }

        DateTime to_date_selected_date = DateTime.Now.Date + TimeSpan.FromDays(1);
        public DateTime ToDateSelectedDate
        {
            get
            {
                return to_date_selected_date;
            }
            // A value before the From date is rejected in the same way, so the From date can never
            // be later than the To date.
            set
            {
                //can't be earlier than From Date
                if (value < from_date_selected_date)
                    SetProperty(ref to_date_selected_date, to_date_selected_date);
                else
                    SetProperty(ref to_date_selected_date, value);
            }
        }

        /// <summary>
        /// Written as a side effect of CanExecuteRequestResults each time the command is
        /// re-evaluated.
        /// </summary>
        string request_validation_message = "";
        public string RequestValidationMessage
        {
            get { return request_validation_message; }
            set { SetProperty(ref request_validation_message, value); }
        }
        #endregion
        #region SERVER
        private ServerConnection server_connection;
        #endregion
        #region COMMANDS
        public DelegateCommand ChangeMachinesCommand { get; set; }
        public DelegateCommand RequestResultsCommand { get; set; }
        public DelegateCommand ExportCommand { get; set; }
        #endregion
        #region SUBSCRIPTIONS
        private SubscriptionToken script_tests_subscription;
        private SubscriptionToken script_test_results_subscription;
        #endregion
        #endregion
        #region METHODS
        #region CONSTRUCTOR
        public TestResultsViewModel(BackendStateResources backend_state, MainWindowViewModel parent_vm, ServerConnection server_connection)
        {
            this.backend_state = backend_state;
            this.parent_vm = parent_vm;
            this.server_connection = server_connection;

            ChangeMachinesCommand = new DelegateCommand(ExecuteChangeMachines);
            // Re-evaluates only when ScriptTests or SelectedMachines raise PropertyChanged, that
            // is on reassignment or ScriptListUpdate, not when an item's IsFiltered changes.
            RequestResultsCommand = new DelegateCommand(ExecuteRequestResults, CanExecuteRequestResults)
                                      .ObservesProperty(() => ScriptTests)
                                      .ObservesProperty(() => SelectedMachines);
            ExportCommand = new DelegateCommand(ExecuteExport, CanExecuteExport);

            // Initial unsorted copy; later updates from the subscription below are reordered.
            ScriptTests = new ObservableCollection<ScriptTest>(backend_state.AvailableScriptTests);

            #region SUBSCRIPTIONS
            // Passing true keeps a strong reference to this handler, so Dispose must unsubscribe
            // it. The handler ignores its payload and re-reads backend_state.AvailableScriptTests.
            script_tests_subscription = this.backend_state.EventAggregator.GetEvent<AvailableScriptTestsEvent>().Subscribe((scripts) =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The old collection is kept so user filter choices survive the refresh.
                    // OrderBy on IsActive puts inactive tests first, and Reverse flips the whole
                    // list: [a inactive, b active, c active] becomes [c, b, a]. Each new test
                    // whose Id matches an old one takes over its IsFiltered; old tests missing
                    // from the new list are dropped.
                    ObservableCollection<ScriptTest> previous_tests_filter = ScriptTests;
                    ScriptTests = new ObservableCollection<ScriptTest>(
                        backend_state.AvailableScriptTests.OrderBy(p => p.IsActive).Reverse());
                    foreach (ScriptTest pr_test in previous_tests_filter)
                    {
                        for(int i = 0; i < ScriptTests.Count; i++)
                        {
                            if(pr_test.Id == ScriptTests[i].Id)
                            {
                                ScriptTests[i].IsFiltered = pr_test.IsFiltered;
                                break;
                            }
                        }
                    }
                }));
            }, true);

            ScriptTestResultsSource = new CollectionViewSource();
            ScriptTestResultsSource.Source = ScriptTestResults;
            script_test_results_subscription = backend_state.EventAggregator.GetEvent<PubSubEvent<ObservableCollection<ScriptTestResult>>>().Subscribe((objs) =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Cleared and refilled in place rather than replaced, so the instance bound to
                    // ScriptTestResultsSource stays the same.
                    ScriptTestResults.Clear();
                    objs.ToList().ForEach(result => ScriptTestResults.Add(result));
                }));

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ExportCommand.RaiseCanExecuteChanged();
                }));
            }, true);
	        // Drops selected machines whose Id no longer appears in AvailableMachines. If machines
	        // with Ids 1 and 2 were selected and only 1 remains available, the selection becomes
	        // just machine 1.
	        machines_sub = backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>().Subscribe(obj =>
	        {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    List<Machine> new_selected = SelectedMachines.ToList();
                    new_selected.RemoveAll(item => !backend_state.AvailableMachines.Select(x => x.Id).Contains(item.Id));
                    SelectedMachines = new ObservableCollection<Machine>(new_selected);
                }));
            }, true);
            #endregion
        }
        #endregion
        #region COMMANDS
        private void ExecuteChangeMachines()
        {
            SelectMachinesViewModel vm = new SelectMachinesViewModel(false, SelectMachinesViewModel.SelectionMode.SCRIPT_TESTS_MULTIPLE, backend_state);
            SelectMachinesWindow smw = new SelectMachinesWindow(vm);

            bool? r = smw.ShowDialog();
            // A null dialog result is treated like cancel and leaves the selection unchanged.
            if(r ?? false)
            {
                // Keeps only the machines the dialog returned that are still present in
                // AvailableMachines, matched by Id.
                SelectedMachines = new ObservableCollection<Machine>(vm.SelectedMachines.Where(mach => backend_state.AvailableMachines.Any(mach2 => mach2.Id == mach.Id)));
            }
        }

        /// <summary>
        /// Sets RequestValidationMessage as it decides: no machines gives the machine message; the
        /// first test with IsFiltered clears the message and returns true; an empty list or one
        /// with no filtered test gives the test message.
        /// </summary>
        public bool CanExecuteRequestResults()
        {
            if(SelectedMachines.Count == 0)
            {
                RequestValidationMessage = "At least one machine must be selected before requesting results.";
                return false;
            }

            foreach (var test in ScriptTests)
            {
                RequestValidationMessage = "";
                if (test.IsFiltered)
                    return true;
            }

            RequestValidationMessage = "At least one test must be selected before requesting results.";
            return false;
        }

        /// <summary>
        /// Request results of the selected script tests on the selected machines from the server.
        /// </summary>
        public void ExecuteRequestResults()
        {
            ReqTestResults req = new ReqTestResults();
            req.FromDate = FromDateSelectedDate;
            req.ToDate = ToDateSelectedDate;

            req.MachineIds = new List<Guid>();
            foreach (Machine machine in SelectedMachines) req.MachineIds.Add(machine.Id);

            req.ScriptTestsIds = new List<Guid>();
            foreach (ScriptTest test in ScriptTests)
            {
                if (test.IsFiltered)
                    req.ScriptTestsIds.Add(test.Id);
            }

            // The results come back later through BackendListener and the ScriptTestResult
            // subscription, not from this call.
            server_connection.RequestScriptTestResults(req);
        }

        Prism.Events.SubscriptionToken machines_sub;
        private bool CanExecuteExport()
        {
            return ScriptTestResults != null && ScriptTestResults.Count > 0;
        }

        private void ExecuteExport()
        {
            // Exports the view's table rather than ScriptTestResults, so the CSV columns match
            // what the grid shows.
            DataTable res_datagrid = GetResultsDataGrid();

            var sb = new StringBuilder();
            // Header names are written unquoted, while each field is wrapped in double quotes; a
            // DBNull field becomes an empty quoted string.
            var columns = res_datagrid.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
            sb.AppendLine(string.Join(",", columns));

            foreach ( DataRow row in res_datagrid.Rows)
            {
                var fields = new List<string>(row.ItemArray.Select(field => "\"" + field.ToString() + "\""));
                sb.AppendLine(String.Join(",", fields));
            }

            // The file name is built from the earliest and latest SendTime, with "/" turned into
            // "-" and ":" removed, so a time text 10:15:00 becomes 101500. If no result has a
            // SendTime, Min throws and the catch saves under the plain name instead.
            try
            {
                ScriptTestResult x = ScriptTestResults[0];
                ScriptTestResult d = ScriptTestResults[ScriptTestResults.Count - 1];
                parent_vm.SaveCsv("TestResults_" +
                    ScriptTestResults.Where(test_result => test_result.SendTime.HasValue)
                        .Select(test_result => test_result.SendTime.Value).Min().ToString()
                            .Replace("/", "-").Replace(":", "") +
                    "_" +
                    ScriptTestResults.Where(test_result => test_result.SendTime.HasValue)
                        .Select(test_result => test_result.SendTime.Value).Max().ToString()
                            .Replace("/", "-").Replace(":", ""),
                    sb.ToString());
            }
            catch (Exception)
            {
                parent_vm.SaveCsv("TestResults", sb.ToString());
            }
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Removes the three strongly held subscriptions once; later calls do nothing because
        /// disposedValue stays true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    backend_state.EventAggregator.GetEvent<AvailableScriptTestsEvent>().Unsubscribe(script_tests_subscription);
                    backend_state.EventAggregator.GetEvent<PubSubEvent<ObservableCollection<ScriptTestResult>>>().Unsubscribe(script_test_results_subscription);
				    backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>().Unsubscribe(machines_sub);
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #endregion
    }
}
