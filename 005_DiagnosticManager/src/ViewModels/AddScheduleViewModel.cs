/*
 * Backs the dialog for adding or updating a test schedule. It holds a name, a description, a
 * machine selection and a time pattern, and converts the pattern to and from a five-field crontab
 * string. The constructor fills the fields from a Schedule, reading its crontab through
 * DecipherCrontab. It also subscribes to AvailableMachinesEvent so that selected machines that
 * leave the backend's list are dropped, and Dispose removes that subscription. UpdateCommand is
 * enabled only while CanExecuteUpdate passes, and the dialog ends when RequestCloseOk or
 * RequestCloseCancel is raised.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using DiagnosticManager.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DiagnosticManager.Events;
using DiagnosticSharedModels.Objects;
using DiagnosticManager.Views;

namespace DiagnosticManager.ViewModels
{
    public class AddScheduleViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Only chooses the wording of the button and the confirmation message, Add or Update;
        /// parsing and validation are the same for both.
        /// </summary>
        public enum AddScheduleType
        { 
            ADD, 
            UPDATE 
        }

        /// <summary>
        /// Kept as text because it takes user input, and CanExecuteUpdate decides whether it is a
        /// usable number. In interval mode it is the period in hours; in specific mode it is the
        /// hour of day.
        /// </summary>
        private string hour = "1";
        public string Hour
        {
            get { return hour; }
            set
            {
                SetProperty(ref hour, value);
                // The description is rebuilt on every assignment, even when SetProperty finds the
                // value unchanged. If the new text is null or empty, UpdateTimeDescription writes
                // "0" straight into the backing field without a change notification.
                UpdateTimeDescription();

                if (Hour == "")
                {
                    Hour = "0";
                }
            }
        }

        private string minute = "0";
        public string Minute
        {
            get { return minute; }
            set
            {
                SetProperty(ref minute, value);
                UpdateTimeDescription();

                if (Minute == "")
                {
                    Minute = "0";
                }
            }
        }

        /// <summary>
        /// When true, GetCrontab writes "*" for the weekday field and ignores the single-day flags.
        /// </summary>
        private bool every_day = true;
        public bool EveryDay
        {
            get { return every_day; }
            set { SetProperty(ref every_day, value); }
        }

        private bool monday;
        public bool Monday
        {
            get { return monday; }
            set { SetProperty(ref monday, value); }
        }

        private bool tuesday;
        public bool Tuesday
        {
            get { return tuesday; }
            set { SetProperty(ref tuesday, value); }
        }

        private bool wednesday;
        public bool Wednesday
        {
            get { return wednesday; }
            set { SetProperty(ref wednesday, value); }
        }

        private bool thursday;
        public bool Thursday
        {
            get { return thursday; }
            set { SetProperty(ref thursday, value); }
        }

        private bool friday;
        public bool Friday
        {
            get { return friday; }
            set { SetProperty(ref friday, value); }
        }

        private bool saturday;
        public bool Saturday
        {
            get { return saturday; }
            set { SetProperty(ref saturday, value); }
        }

        private bool sunday;
        public bool Sunday
        {
            get { return sunday; }
            set { SetProperty(ref sunday, value); }
        }

        private string window_title = "Diagnostic Manager - Add New Test Schedule";
        public string WindowTitle
        {
            get { return window_title; }
            set
            {
                SetProperty(ref window_title, value);
            }
        }

        private string instructions_text;
        public string InstructionsText
        {
            get { return instructions_text; }
            set
            {
                SetProperty(ref instructions_text, value);
            }
        }

        private string update_text;
        public string UpdateText
        {
            get { return update_text; }
            set
            {
                SetProperty(ref update_text, value);
            }
        }

        private string description_text;
        public string DescriptionText
        {
            get { return description_text; }
            set
            {
                SetProperty(ref description_text, value);
            }
        }

        private string sched_name;
        public string SchedName
        {
            get { return sched_name; }
            set
            {
                SetProperty(ref sched_name, value);
            }
        }

        /// <summary>
        /// Every change in this class replaces the whole collection, so the assignment raises the
        /// property change that UpdateCommand observes; edits inside the collection would not.
        /// </summary>
        private ObservableCollection<Machine> selected_machines = new ObservableCollection<Machine>();
        public ObservableCollection<Machine> SelectedMachines
        {
            get { return selected_machines; }
            set
            {
                SetProperty(ref selected_machines, value);
            }
        }

        /// <summary>
        /// Both events are invoked without a null check, so a handler must be attached before
        /// CloseCommand or UpdateCommand can run.
        /// </summary>
        public event Action RequestCloseOk;
        public event Action RequestCloseCancel;

        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand UpdateCommand { get; set; }
        public DelegateCommand ChangeMachinesCommand { get; private set; }

        public string GetCrontab()
        {
            string ret = "";

            if (IsInterval)
            {
                ret += "0 ";
                ret += "*/" + Hour + " ";
            }
            else
            {
                ret += Minute + " ";
                ret += Hour + " ";
            }

            ret += "* * ";

            if (EveryDay)
            {
                ret += "*";
                return ret;
            }

            // Days go out in crontab order, Sunday as 0 through Saturday as 6, each followed by a
            // comma.
            if (Sunday)
            {
                ret += "0,";
            }

            if (Monday)
            {
                ret += "1,";
            }

            if (Tuesday)
            {
                ret += "2,";
            }

            if (Wednesday)
            {
                ret += "3,";
            }

            if (Thursday)
            {
                ret += "4,";
            }

            if (Friday)
            {
                ret += "5,";
            }

            if (Saturday)
            {
                ret += "6,";
            }

            // Drops the trailing comma. At least one day must be set here, which CanExecuteUpdate
            // requires whenever EveryDay is false.
            ret = ret.Remove(ret.Length - 1);

            return ret;
        }

        /// <summary>
        /// Goes through the setters, so TimeDescrip is rebuilt. Hour is set last, so the final
        /// description uses both new values.
        /// </summary>
        private void reset_time()
        {
            Minute = "0";
            Hour = "0";
        }

        /// <summary>
        /// The optional arguments replace Hour or Minute only in the text and leave the properties
        /// alone. Interval mode shows "06" as "Every 6 hours." and keeps unparsable text as typed.
        /// Specific mode pads to two digits, so Hour "7" and Minute "5" give "At 07:05.".
        /// </summary>
        public void UpdateTimeDescription(string force_hour = null, string force_minute = null)
        {
            if (String.IsNullOrEmpty(Hour))
            {
                hour = "0";
            }

            if (String.IsNullOrEmpty(Minute))
            {
                minute = "0";
            }

            if (force_hour == null)
            {
                force_hour = Hour;
            }

            if (force_minute == null)
            {
                force_minute = Minute;
            }

            // Reads the field, so the IsInterval and IsSpecific setters store the new mode before
            // reset_time triggers this.
            if (is_interval)
            {
                int value;
                string val;
                if (Int32.TryParse(force_hour, out value))
                {
                    val = value.ToString();
                }
                else
                {
                    val = force_hour;
                }
                TimeDescrip = "Every " + val + " hours.";
            }
            else
            {
                TimeDescrip = "At " + force_hour.PadLeft(2, '0') + ":" + force_minute.PadLeft(2, '0') + ".";
            }
        }

        private string time_descrip;
        public string TimeDescrip
        {
            get { return time_descrip; }
            set
            {
                SetProperty( ref time_descrip, value);
            }
        }

        /// <summary>
        /// One flag serves both IsInterval and IsSpecific. Each setter announces only its own
        /// property name, and both reset the time to "0" on every assignment, even when the mode is
        /// unchanged.
        /// </summary>
        private bool is_interval = true;
        public bool IsInterval
        {
            get { return is_interval; }
            set
            {
                is_interval = value;
                OnPropertyChanged("IsInterval");
                reset_time();
            }
        }

        public bool IsSpecific
        {
            get { return !is_interval; }
            set
            {
                is_interval = !value;
                OnPropertyChanged("IsSpecific");
                reset_time();
            }
        }

        /// <summary>
        /// Selects only those machines whose Id is in the schedule's MachineIDs and that are also
        /// present in backend_state.AvailableMachines, so unavailable machines are left out from
        /// the start.
        /// </summary>
        public AddScheduleViewModel(BackendStateResources backend_state, AddScheduleType type, Schedule selected_or_potential_schedule)
        {
            this.backend_state = backend_state;

            DescriptionText = selected_or_potential_schedule.Description;
            SchedName = selected_or_potential_schedule.Name;

            // make a new list so no direct references
            SelectedMachines = new ObservableCollection<Machine>(backend_state.AvailableMachines.Where(mach => selected_or_potential_schedule.MachineIDs.Any(id => mach.Id == id)));

            String test_name = selected_or_potential_schedule.ScriptTestName;
            String test_params = selected_or_potential_schedule.Parameters;
            InstructionsText = "Schedule for script test: " + test_name + Environment.NewLine + "Parameters: " + test_params;

            CloseCommand = new DelegateCommand(ExecuteClose);
            ChangeMachinesCommand = new DelegateCommand(ExecuteChangeMachines);

            // Whenever any of these property changes is raised, CanExecuteUpdate is asked again,
            // which keeps the button state in step with the form.
            UpdateCommand = new DelegateCommand(ExecuteUpdate,
              CanExecuteUpdate)
              .ObservesProperty(() => EveryDay)
              .ObservesProperty(() => Monday)
              .ObservesProperty(() => Tuesday)
              .ObservesProperty(() => Wednesday)
              .ObservesProperty(() => Thursday)
              .ObservesProperty(() => Friday)
              .ObservesProperty(() => Saturday)
              .ObservesProperty(() => Sunday)
              .ObservesProperty(() => Hour)
              .ObservesProperty(() => Minute)
              .ObservesProperty(() => DescriptionText)
              .ObservesProperty(() => SchedName)
              .ObservesProperty(() => SelectedMachines)
              .ObservesProperty(() => IsInterval);

            switch (type)
            {
                case AddScheduleType.ADD: UpdateText = "Add"; break;
                case AddScheduleType.UPDATE: UpdateText = "Update"; break;
            }

            // The final true makes the aggregator keep a strong reference to this handler, so
            // Dispose must unsubscribe it. The update runs through the application dispatcher so
            // that the collection is replaced on the UI thread.
            machines_sub = backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>().Subscribe(obj =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // list of selected things that remain
                    List<Machine> selected_machines = SelectedMachines.ToList();

                    // remove any that the new collection doesn't have
                    selected_machines.RemoveAll(item => !backend_state.AvailableMachines.Select(x => x.Id).Contains(item.Id));

                    // wrap it
                    SelectedMachines = new ObservableCollection<Machine>(selected_machines);
                });
            }, true);

            // load in the crontab
            DecipherCrontab(selected_or_potential_schedule.CrontabExpression);
        }

        /// <summary>
        /// Reads the layout that GetCrontab writes. For example, "30 7 * * 1,5" gives specific
        /// mode, Hour "7", Minute "30", Monday and Friday. An empty expression leaves interval mode
        /// with both values reset to "0", which CanExecuteUpdate refuses until an hour is entered.
        /// </summary>
        private void DecipherCrontab(string crontab_expression)
        {
            if (String.IsNullOrEmpty(crontab_expression))
            {
                IsInterval = true;
                return;
            }

            try
            {
                List<string> entries = crontab_expression.Split(' ').ToList();
                if (entries[1].Contains("/"))
                {
                    IsInterval = true;
                    Hour = entries[1].Substring(2);
                    Minute = "0";
                }
                else
                {
                    IsSpecific = true;
                    Hour = entries[1];
                    Minute = entries[0];
                }

                if (entries[4] == "*")
                {
                    EveryDay = true;
                }
                else
                {
                    EveryDay = false;
                    // Only exact single-digit tokens match, so a range such as "1-5" selects no
                    // day. Flags are only ever set here, never cleared.
                    List<string> days = entries[4].Split(',').ToList();
                    if (days.Any(x => x == "0"))
                    {
                        Sunday = true;
                    }
                    if (days.Any(x => x == "1"))
                    {
                        Monday = true;
                    }
                    if (days.Any(x => x == "2"))
                    {
                        Tuesday = true;
                    }
                    if (days.Any(x => x == "3"))
                    {
                        Wednesday = true;
                    }
                    if (days.Any(x => x == "4"))
                    {
                        Thursday = true;
                    }
                    if (days.Any(x => x == "5"))
                    {
                        Friday = true;
                    }
                    if (days.Any(x => x == "6"))
                    {
                        Saturday = true;
                    }
                }
            }
            catch(Exception)
            {
                // A malformed expression, such as one with fewer than five fields, stops parsing
                // here. Properties already assigned keep their new values.
                return;
            }
        }

        /// <summary>
        /// Opens a modal machine picker and applies its choice only on a true result, filtering out
        /// machines no longer in AvailableMachines. Cancelling or closing the picker leaves the
        /// selection as it was.
        /// </summary>
        private void ExecuteChangeMachines()
        {
            SelectMachinesViewModel view_model = new SelectMachinesViewModel(require_selection: false, selection_mode: SelectMachinesViewModel.SelectionMode.SCRIPT_TESTS_MULTIPLE, backend_state: this.backend_state);
            SelectMachinesWindow mw = new SelectMachinesWindow(view_model);
            bool? result = mw.ShowDialog();

            if (result == true)
            {
                // filter the selected machines from selection machines view model to an observable collection
                SelectedMachines = new ObservableCollection<Machine>(view_model.SelectedMachines.Where(mach => backend_state.AvailableMachines.Any(mach2 => mach2.Id == mach.Id)));
            }
        }

        private void ExecuteClose()
        {
            RequestCloseCancel.Invoke();
        }

        /// <summary>
        /// Answering No also closes the dialog, through RequestCloseCancel, instead of returning to
        /// the form.
        /// </summary>
        private void ExecuteUpdate()
        {
            var option = UpdateText;

            var confirmation = MessageBox.Show("Are you sure you want to " + option + " the \"" + SchedName + "\" schedule.", option + " Schedule Confirmation", MessageBoxButton.YesNo);

            if (confirmation == MessageBoxResult.Yes)
            {
                RequestCloseOk.Invoke();
            }
            else
            {
                RequestCloseCancel.Invoke();
            }
        }

        /// <summary>
        /// Produces text such as "At 07:30. Monday,Friday", with days listed Monday first and
        /// Sunday last and joined by commas without spaces, or "Every day." when EveryDay is set.
        /// </summary>
        private string GetTimingInfo()
        {
            string ret = "";

            ret += TimeDescrip + " ";

            if (EveryDay)
            {
                ret += "Every day.";
            }
            else
            {
                List<string> tmp = new List<string>();
                if (Monday)
                {
                    tmp.Add("Monday");
                }
                if (Tuesday)
                {
                    tmp.Add("Tuesday");
                }
                if (Wednesday)
                {
                    tmp.Add("Wednesday");
                }
                if (Thursday)
                {
                    tmp.Add("Thursday");
                }
                if (Friday)
                {
                    tmp.Add("Friday");
                }
                if (Saturday)
                {
                    tmp.Add("Saturday");
                }
                if (Sunday)
                {
                    tmp.Add("Sunday");
                }
                ret += String.Join(",", tmp);
            }

            return ret;
        }


        /// <summary>
        /// Also requires at least one day, a name, a description and a non-empty machine list. A
        /// null SelectedMachines passes the last check.
        /// </summary>
        private bool CanExecuteUpdate()
        {
            int hour;
            int minute;

            if ((!int.TryParse(Hour, out hour) ) || ( !int.TryParse(Minute, out minute)))
            {
                return false;
            }

            // An interval of Hour "0" with Minute "0" is refused here, while specific mode accepts
            // 00:00 as midnight. Hours above 23 are refused below in either mode.
            if ( hour == 0 || hour > 23)
            {
                if ( minute == 0 && is_interval)
                {
                    return false;
                }
            }

            if (hour > 23 || hour < 0)
            {
                return false;
            }

            if ( minute > 59 || minute < 0)
            {
                return false;
            }

            if ( !EveryDay && !Monday && !Tuesday && !Wednesday && !Thursday && !Friday && !Saturday && !Sunday)
            {
                return false;
            }

            if ( String.IsNullOrEmpty(SchedName))
            {
                return false;
            }

            if ( String.IsNullOrEmpty(DescriptionText))
            {
                return false;
            }

            if ( SelectedMachines != null && SelectedMachines.Count == 0)
            {
                return false;
            }

            return true;
        }


        private bool disposedValue = false; // To detect redundant calls
        /// <summary>
        /// Assigned in the constructor; supplies the machine list and the event aggregator used to
        /// subscribe and unsubscribe.
        /// </summary>
        private BackendStateResources backend_state;
        /// <summary>
        /// Token from the constructor's subscription, needed by Dispose to remove it.
        /// </summary>
        private SubscriptionToken machines_sub;
        /// <summary>
        /// Unsubscribes only once; later calls do nothing because disposedValue is already true.
        /// </summary>
        protected virtual void Dispose(bool disposing) // true if the object is being 
        { // disposed, false for finalization
            if (!disposedValue)
            {
                if (disposing)
                {
                    backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>().Unsubscribe(machines_sub);
                }

                disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
        }
    }
}
