/*
 * Backs the script-test control. The user picks an active script test, edits a parameter line and
 * chooses target machines, then either sends the test to the server after a confirmation or wraps
 * the same choices in a new schedule through a dialog. Existing schedules can also be edited or
 * deleted. The constructor seeds its state from BackendStateResources and subscribes to three
 * aggregator events, each refreshing tests, machines or schedules on the UI dispatcher; Dispose
 * removes those subscriptions. GetParams is shared by sending and scheduling, and command
 * enablement is re-evaluated whenever the observed selection properties raise change
 * notifications.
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
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;


namespace DiagnosticManager.ViewModels
{
    public class ScriptTestControlViewModel : BindableBase, IDisposable
    {
        private ObservableCollection<Schedule> schedules = new ObservableCollection<Schedule>();
        public ObservableCollection<Schedule> Schedules
        {
            get { return schedules; }
            set { SetProperty(ref schedules, value); }
        }

        private bool schedule_is_selected = false;
        public bool ScheduleIsSelected
        {
            get { return schedule_is_selected; }
            set { SetProperty(ref schedule_is_selected, value); }
        }

        private Schedule selected_schedule;
        public Schedule SelectedSchedule
        {
            get { return selected_schedule; }
            set
            {
                // The description fields are only overwritten for a non-null schedule, so clearing
                // the selection leaves the last description text on screen.
                SetProperty(ref selected_schedule, value);
                if (selected_schedule != null)
                {
                    DescriptionName = selected_schedule.Name + ":";
                    DescriptionMessage = selected_schedule.Description;
                }
            }
        }

        private string description_name = "";
        public string DescriptionName
        {
            get { return description_name; }
            set { SetProperty(ref description_name, value); }
        }

        private string description_message = "";
        public string DescriptionMessage
        {
            get { return description_message; }
            set { SetProperty(ref description_message, value); }
        }

        private bool is_description_expanded = false;

        public bool IsDescriptionExpanded
        {
            get { return is_description_expanded; }
            set
            {
                SetProperty(ref is_description_expanded, value);
                // ExpandDescrHeader is computed from this flag, so its change must be raised by
                // hand for the binding to re-read the header text.
                OnPropertyChanged("ExpandDescrHeader");
            }
        }

        public string ExpandDescrHeader
        {
            get
            {
                if (!IsDescriptionExpanded)
                {
                    return "Show Description";
                }
                else
                {
                    return "Hide Description";
                }
            }
            // The empty private setter keeps the header purely derived from IsDescriptionExpanded.
            private set { }
        }

        private bool has_tests = false;
        public bool HasTests
        {
            get { return has_tests; }
            set { SetProperty(ref has_tests, value); }
        }

        private ObservableCollection<ScriptTest> script_tests;
        public ObservableCollection<ScriptTest> ScriptTests
        {
            get { return script_tests; }
            set { SetProperty(ref script_tests, value); }
        }

        private ScriptTest selected_test;
        public ScriptTest SelectedTest
        {
            get { return selected_test; }
            set { SetProperty(ref selected_test, value); }
        }

        /// <summary>
        /// Raises no change notification; its text is only read when GetParams runs for a send or a
        /// new schedule.
        /// </summary>
        public string ParameterLine { get; set; } = "";

        private ObservableCollection<Machine> selected_machines = new ObservableCollection<Machine>();
        public ObservableCollection<Machine> SelectedMachines
        {
            get { return selected_machines; }
            set { SetProperty(ref selected_machines, value); }
        }

        /// <summary>
        /// Forwards straight to the shared backend state without raising PropertyChanged on this
        /// view model.
        /// </summary>
        public bool IsSuperUser
        {
            get { return backend_state.IsSuperUser; }
            set { backend_state.IsSuperUser = value; }
        }

        public DelegateCommand SendTestCommand { get; set; }
        public DelegateCommand CreateScheduleCommand { get; set; }
        public DelegateCommand ChangeMachinesCommand { get; set; }
        public DelegateCommand EditScheduleCommand { get; set; }
        public DelegateCommand DeleteScheduleCommand { get; set; }

        MainWindowViewModel parent_vm;
        BackendStateResources backend_state;
        ServerConnection server_connection;

        SubscriptionToken script_tests_sub;
        SubscriptionToken machines_sub;
        SubscriptionToken schedules_sub;
        public ScriptTestControlViewModel(BackendStateResources backend_state, MainWindowViewModel parent_vm, ServerConnection server_connection)
        {
            this.backend_state = backend_state;
            this.parent_vm = parent_vm;
            this.server_connection = server_connection;

            // ObservesProperty re-runs CanExecute only when SelectedMachines or SelectedTest raise
            // PropertyChanged, which is why the handlers below replace the machine collection
            // instead of editing it in place.
            SendTestCommand = new DelegateCommand(ExecuteSendTest, CanExecuteSendTest)
                .ObservesProperty(() => SelectedMachines)
                .ObservesProperty(() => SelectedTest);
            ChangeMachinesCommand = new DelegateCommand(ExecuteChangeMachines);

            CreateScheduleCommand = new DelegateCommand(ExecuteCreateSchedule, CanExecuteCreateSchedule)
                .ObservesProperty(() => SelectedMachines)
                .ObservesProperty(() => SelectedTest);

            EditScheduleCommand = new DelegateCommand(ExecuteEditSchedule, CanExecuteEditSchedule)
                .ObservesProperty(() => SelectedSchedule);
            DeleteScheduleCommand = new DelegateCommand(ExecuteDeleteSchedule, CanExecuteDeleteSchedule)
                .ObservesProperty(() => SelectedSchedule);

            ScriptTests = backend_state.AvailableScriptTests;

            if (ScriptTests.Count > 0)
            {
                HasTests = true;
                SelectedTest = ScriptTests[0];
            }

            // The final ScriptTests is a separate collection from
            // backend_state.AvailableScriptTests, so the Clear and filtering here and in the event
            // handler leave the shared list intact; only tests with IsActive set are kept.
            ScriptTests = new ObservableCollection<ScriptTest>(backend_state.AvailableScriptTests);
            ScriptTests.Clear();
            foreach(var test in backend_state.AvailableScriptTests)
            {
                if (test.IsActive)
                    ScriptTests.Add(test);
            }

            // HasTests is only ever set to true in this class, and the first active test becomes
            // the default selection.
            if (ScriptTests.Count > 0)
            {
                HasTests = true;
                SelectedTest = ScriptTests[0];
            }

            // keepSubscriberReferenceAlive keeps a strong reference to this handler, so the
            // subscription lasts until Dispose unsubscribes it; the work runs through the
            // application Dispatcher so bound collections change on the UI thread.
            script_tests_sub = backend_state.EventAggregator.GetEvent<AvailableScriptTestsEvent>().Subscribe((scripts) =>
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    // Refilling in place keeps the same collection bound to the view; every
                    // refresh resets SelectedTest to the first active test.
                    ScriptTests.Clear();
                    foreach (var test in scripts.AvailableScriptTests)
                    {
                        if (test.IsActive)
                            ScriptTests.Add(test);
                    }
                    if (ScriptTests.Count > 0)
                    {
                        HasTests = true;
                        SelectedTest = ScriptTests[0];
                    }
                });
          
            }, keepSubscriberReferenceAlive: true);

            machines_sub = backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>().Subscribe((obj) =>
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    // The event payload is not read; the current selection is pruned against
                    // backend_state.AvailableMachines by Id. Example: selected A and B, available
                    // now B and C, so the selection becomes just B.
                    var tmp = SelectedMachines.ToList();

                    tmp.RemoveAll(item => !backend_state.AvailableMachines.Select((x) => { return x.Id; }).Contains(item.Id));

                    // Assigning a new collection raises PropertyChanged, which makes the send and
                    // create-schedule commands re-check their preconditions.
                    SelectedMachines = new ObservableCollection<Machine>(tmp);
                });
               
            }, keepSubscriberReferenceAlive: true);

            App.Current.Dispatcher.Invoke(() =>
            {
                // Schedules holds the backend's collection by reference; SchedulesEvent later
                // swaps in a whole new collection rather than editing it.
                Schedules = backend_state.Schedules;
            });
            schedules_sub = backend_state.EventAggregator.GetEvent<SchedulesEvent>().Subscribe((obj) =>
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    Schedules = obj.Schedules;
                });
            }, keepSubscriberReferenceAlive: true);
        }

        /// <summary>
        /// Only a Yes answer sends the delete request by ID; the local Schedules collection is not
        /// changed here.
        /// </summary>
        private void ExecuteDeleteSchedule()
        {
            if (MessageBox.Show("Are you sure you want to delete the \"" + SelectedSchedule.Name + "\" schedule. ", "Delete Schedule Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                server_connection.RequestDeleteSchedule(SelectedSchedule.ID);
            }
        }

        private bool CanExecuteDeleteSchedule()
        {
            return selected_schedule != null;
        }


        private bool CanExecuteEditSchedule()
        {
            return selected_schedule != null;
        }

        private void ExecuteEditSchedule()
        {
            // The dialog edits a copy of the selection's fields in UPDATE mode; on OK the values
            // are written back onto the selected Schedule instance itself before the upsert, and
            // the dialog view model is disposed whether or not the user confirmed.
            AddScheduleViewModel vm = new AddScheduleViewModel(backend_state, AddScheduleViewModel.AddScheduleType.UPDATE, SelectedSchedule);
            AddScheduleDialog schedule_dialog = new AddScheduleDialog(vm);
            if (schedule_dialog.ShowDialog() == true)
            {
                vm.GetCrontab();
                SelectedSchedule.Name = vm.SchedName;
                SelectedSchedule.Description = vm.DescriptionText;
                SelectedSchedule.CrontabExpression = vm.GetCrontab();
                SelectedSchedule.MachineIDs = vm.SelectedMachines.Select((mach) => { return mach.Id; }).ToList();

                server_connection.RequestUpsertSchedule(SelectedSchedule);
            }

            vm.Dispose();
        }

        private void ExecuteChangeMachines()
        {
            // Opens the picker in multi-select mode without requiring a choice; a cancelled dialog
            // leaves the current selection unchanged.
            SelectMachinesViewModel vm = new SelectMachinesViewModel(false, SelectMachinesViewModel.SelectionMode.SCRIPT_TESTS_MULTIPLE, backend_state);
            SelectMachinesWindow select_dialog = new SelectMachinesWindow(vm);
            if (select_dialog.ShowDialog() == true)
            {
                // Machines returned by the picker are kept only if an available machine with the
                // same Id still exists.
                SelectedMachines = new ObservableCollection<Machine>(vm.SelectedMachines.Where((mach) => 
                {
                    return backend_state.AvailableMachines.Any((mach2) => { return mach2.Id == mach.Id; });
                }));                
            }
        }

        string GetParams()
        {
            // The pattern removes each "[" followed by non-"[" characters up to "]", so
            // "host[name] -v" becomes "host -v".
            string test_params = Regex.Replace(ParameterLine, @"\[[^\[]*\]", String.Empty);
            if (!string.IsNullOrEmpty(test_params))
            {
                // Every allowed value of every test parameter is collected and stripped the same
                // way, then any space-separated token equal to one of them is wrapped in "@".
                // Example: values include "fast", so "fast 10" becomes "@fast@ 10".
                List<string> strings_to_escape = new List<string>();

                // SelectedTest must be non-null here; both callers are gated by
                // CanExecuteSendTest.
                foreach (Tuple<string, List<string>> param in SelectedTest.TestParameters)
                {
                    strings_to_escape.AddRange(param.Item2);
                }
                strings_to_escape = strings_to_escape.Select((x) => { return Regex.Replace(x, @"\[[^\[]*\]", String.Empty); }).ToList();

                // Splitting on single spaces keeps empty tokens from repeated spaces, so the Join
                // below restores the original spacing.
                List<string> split_params = test_params.Split(new char[] { ' ' }).ToList();

                for(int i = 0; i < split_params.Count(); i++)
                {
                    if(strings_to_escape.Any((x) => { return x == split_params[i]; }))
                    {
                        split_params[i] = "@" + split_params[i] + "@";
                    }
                }
                test_params = String.Join(" ", split_params);
            }
            return test_params;
        }

        private void ExecuteSendTest()
        {
            // The request carries the test ID, the processed parameters, a null filter state and
            // the IDs of all selected machines.
            ReqSendTest create_test = new ReqSendTest();
            create_test.TestID = SelectedTest.Id;
            create_test.TestParams = GetParams();
            create_test.CurrentFilterResultsState = null;

            List<Guid> machine_ids = new List<Guid>();
            foreach (var mach in SelectedMachines) machine_ids.Add(mach.Id);
            create_test.MachineIDs = machine_ids;

            string mach_infos = "";

            // Builds one line per machine with type, model and serial for the confirmation text;
            // the request is only sent on Yes.
            foreach (var mach in SelectedMachines)
            {
                mach_infos += "  Type: " + mach.Type +
                    " Model: " + mach.Model +
                    " Serial: " + mach.Serial + System.Environment.NewLine;
            }

            if (MessageBox.Show("Are you sure you want to request the \"" + SelectedTest.Name + "\" test for the following machines: " + mach_infos, "Send Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {             
                server_connection.RequestSendTest(create_test);
            }
        }

        private bool CanExecuteSendTest()
        {
            return SelectedTest != null && SelectedMachines.Count > 0;
        }

        private bool CanExecuteCreateSchedule()
        {
            // Scheduling needs the same test and non-empty machine selection as an immediate send.
            return CanExecuteSendTest();
        }

        private void ExecuteCreateSchedule()
        {
            // The new schedule gets a fresh Guid plus the current machines, parameters and test;
            // name, description and crontab start empty for the ADD dialog to fill, and a
            // cancelled dialog discards the object.
            Schedule schedule = new Schedule();
            schedule.ID = Guid.NewGuid();
            schedule.MachineIDs = SelectedMachines.Select((x) => { return x.Id; }).ToList();
            schedule.Name = "";
            schedule.Description = "";
            schedule.Parameters = GetParams();
            schedule.ScriptTestId = SelectedTest.Id;
            schedule.ScriptTestName = SelectedTest.Name;
            schedule.CrontabExpression = "";

            AddScheduleViewModel vm = new AddScheduleViewModel(backend_state, AddScheduleViewModel.AddScheduleType.ADD, schedule);
            AddScheduleDialog schedule_dialog = new AddScheduleDialog(vm);
            if (schedule_dialog.ShowDialog() == true)
            {
                schedule.Name = vm.SchedName;
                schedule.Description = vm.DescriptionText;
                schedule.CrontabExpression = vm.GetCrontab();
                schedule.MachineIDs = vm.SelectedMachines.Select((mach) => { return mach.Id; }).ToList();

                server_connection.RequestUpsertSchedule(schedule);
            }

            vm.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        bool disposedValue = false;
        /// <summary>
        /// disposedValue makes repeated calls no-ops, so each of the three subscriptions is removed
        /// at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    backend_state.EventAggregator.GetEvent<AvailableScriptTestsEvent>().Unsubscribe(script_tests_sub);
                    backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>().Unsubscribe(machines_sub);
                    backend_state.EventAggregator.GetEvent<SchedulesEvent>().Unsubscribe(schedules_sub);
                }
                disposedValue = true;
            }
        }

    }
}
