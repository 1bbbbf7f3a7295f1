/*
 * Backs an SNMP diagnostics screen where the user picks one machine, a date range and a set of
 * registered OIDs, sends a results request through the server connection, and shows the reply as a
 * bound DataTable that can be exported to CSV through the parent view model. Replies, registered
 * OID lists and machine list changes all arrive through the backend's event aggregator. The
 * constructor subscribes to them with strong references, and Dispose removes those subscriptions.
 * The fetch command only observes CurrentMachine, so OID checkbox changes must be reported through
 * OidListUpdate.
 */
using DiagnosticManager.Events;
using DiagnosticManager.Models;
using DiagnosticManager.Services;
using DiagnosticManager.Views;
using DiagnosticSharedModels.Objects;
using DiagnosticSharedModels.Replies;
using DiagnosticSharedModels.Requests;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace DiagnosticManager.ViewModels
{
    public class SnmpDiagnosticsViewModel : BindableBase, IDisposable
    {
        private ObservableCollection<SnmpMachine> machine_list = new ObservableCollection<SnmpMachine>();
        private SnmpMachine current_machine;
        private DataTable snmp_data = new DataTable();

        private ObservableCollection<RegisteredOid> registered_oids;
        /// <summary>
        /// The default range runs from midnight yesterday to midnight tomorrow: at 14:00 on day D
        /// it covers D-1 00:00 up to D+1 00:00.
        /// </summary>
        private DateTime from_date_selected_date = DateTime.Now.Date - TimeSpan.FromDays(1);
        private DateTime to_date_selected_date = DateTime.Now.Date + TimeSpan.FromDays(1);

        private RegisteredOid selected_oid;
        private string req_tooltip = "Request new results with the options specified above.";
        private string export_tooltip = "Export the current results in the view to a CSV file.";
        private bool oid_is_selected = false;
        private bool is_description_expanded = false;
        private string description_name = "";
        private string description_message = "";

        private BackendStateResources backend_state;
        private MainWindowViewModel parent_vm;
        private ServerConnection server_connection;
        /// <summary>
        /// Tokens kept only so Dispose can unsubscribe the three handlers registered in the
        /// constructor.
        /// </summary>
        private SubscriptionToken snmp_results_sub;
        private SubscriptionToken registered_oid_sub;
        private SubscriptionToken snmp_machines_sub;

        private bool disposedValue = false;

        public ObservableCollection<SnmpMachine> MachineList
        {
            get => machine_list;
            set => SetProperty(ref machine_list, value);
        }
        public SnmpMachine CurrentMachine
        {
            get => current_machine;
            set => SetProperty(ref current_machine, value);
        }
        public DataTable SnmpData
        {
            get => snmp_data;
            set
            {
                SetProperty(ref snmp_data, value);

                // CanExecuteExport depends on the row count, which the export command does not
                // observe, so each new table re-evaluates it on the UI thread.
                Application.Current.Dispatcher.Invoke(() => {
                    ExportCommand.RaiseCanExecuteChanged();
                });
            }
        }
        public ObservableCollection<RegisteredOid> SnmpOids
        {
            get => registered_oids;
            set
            {
                // Assigned directly rather than through SetProperty, so a notification is raised
                // on every set, even when the same collection is assigned again.
                registered_oids = value;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnPropertyChanged("SnmpOids");
                });
            }
        }
        public DateTime FromDateSelectedDate
        {
            get => from_date_selected_date;
            set
            {
                // Keeps From no later than To: a From one day past the current To is ignored and
                // the old value stays.
                if (value > to_date_selected_date)
                    SetProperty(ref from_date_selected_date, from_date_selected_date);
                else
                    SetProperty(ref from_date_selected_date, value);
            }
        }

        public DateTime ToDateSelectedDate
        {
            get => to_date_selected_date;
            set
            {
                // Mirrors the From rule: a To earlier than From is ignored.
                if (value < from_date_selected_date)
                    SetProperty(ref to_date_selected_date, to_date_selected_date);
                else
                    SetProperty(ref to_date_selected_date, value);
            }
        }

        public string ReqTooltip
        {
            get => req_tooltip;
            set => SetProperty(ref req_tooltip, value);
        }
        public string ExportTooltip
        {
            get => export_tooltip;
            set => SetProperty(ref export_tooltip, value);
        }
        public RegisteredOid SelectedOid
        {
            get => selected_oid;
            set {
                SetProperty(ref selected_oid, value);
                // A null selection leaves the previous name and description in place.
                if (selected_oid != null)
                {
                    DescriptionName = selected_oid.Name + ":";
                    DescriptionMessage = selected_oid.Description;
                }
            }
        }
        public bool OidIsSelected
        {
            get => oid_is_selected;
            set => SetProperty(ref oid_is_selected, value);
        }

        public string DescriptionName
        {
            get => description_name;
            set => SetProperty(ref description_name, value);
        }

        public string DescriptionMessage
        {
            get => description_message;
            set => SetProperty(ref description_message, value);
        }

        public bool IsDescriptionExpanded
        {
            get => is_description_expanded;
            set
            {
                SetProperty(ref is_description_expanded, value);
                // ExpandDescrHeader is computed from this flag, so its change must be announced
                // here by hand.
                OnPropertyChanged("ExpandDescrHeader");
            }
        }

        public string ExpandDescrHeader
        {
            get
            {
                if (IsDescriptionExpanded)
                    return "Hide Description";
                else
                    return "Show Description";
            }
            private set { }
        }

        public DelegateCommand ChangeMachineCommand { get; set; }
        public DelegateCommand FetchCommand { get; set; }
        public DelegateCommand ExportCommand { get; set; }

        public SnmpDiagnosticsViewModel(BackendStateResources backend_state, MainWindowViewModel parent_vm, ServerConnection server_connection)
        {
            this.backend_state = backend_state;
            this.parent_vm = parent_vm;
            this.server_connection = server_connection;

            ChangeMachineCommand = new DelegateCommand(ExecuteChangeMachine);
            // Fetch also depends on which OIDs are checked; that part reaches the command only
            // through OidListUpdate.
            FetchCommand = new DelegateCommand(ExecuteFetch, CanExecuteFetch)
                .ObservesProperty(() => CurrentMachine);
            ExportCommand = new DelegateCommand(ExecuteExport, CanExecuteExport)
                .ObservesProperty(() => CurrentMachine);

            // Builds a fresh table from each reply: column 0 is "Sample Time", and description i
            // (named by Item2) maps to element i+1 of every data row. A column is typed decimal
            // unless some cell is a string that fails to parse as a double. For example, cells
            // "3.5" and "7" give decimal, while "up" and "7" give string. Non-string cells never
            // make a column textual, and a reply with no rows gives all-decimal columns.
            snmp_results_sub = backend_state.EventAggregator.GetEvent<PubSubEvent<ReplySnmpResults>>().Subscribe((reply) =>
            {
                DataTable snmp_data = new DataTable();

                DataColumn sample_time_column = new DataColumn("Sample Time", typeof(string));
                snmp_data.Columns.Add(sample_time_column);
                for (int i = 0; i < reply.ColumnNameDescriptions.Count; i++)
                {
                    bool column_is_numeric = true;
                    for (int j = 0; j < reply.Data.Count; j++)
                    {
                        if (reply.Data[j][i + 1] is string && !double.TryParse((string)reply.Data[j][i + 1], out double result))
                        {
                            column_is_numeric = false;
                            break;
                        }
                    }

                    if(column_is_numeric)
                    {
                        DataColumn new_column = new DataColumn(reply.ColumnNameDescriptions[i].Item2, typeof(decimal));
                        snmp_data.Columns.Add(new_column);
                    }
                    else
                    {
                        DataColumn new_column = new DataColumn(reply.ColumnNameDescriptions[i].Item2, typeof(string));
                        snmp_data.Columns.Add(new_column);
                    }
                }

                // Each row array is handed to the DataTable as-is, so its length and order must
                // match the columns built above.
                foreach(object[] row in reply.Data)
                {
                    snmp_data.Rows.Add(row);
                }
                
                // The handler runs on the publishing thread, so the bound table is swapped on the
                // UI thread.
                Application.Current.Dispatcher.Invoke(() => {
                    SnmpData = snmp_data;
                });
            }, true);

            // Loads the machines already known before subscribing to later changes.
            ConvertMachines(backend_state.AvailableMachines);

            snmp_machines_sub = backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>()
                .Subscribe(obj =>
                {
                    Application.Current.Dispatcher.Invoke(() => {
                        // The event payload is ignored; the list is always rebuilt from the
                        // backend's current machines.
                        ConvertMachines(backend_state.AvailableMachines);
                    });
                }, true);

            SnmpOids = backend_state.RegisteredOids;

            // When a new OID list arrives, each OID's checked state is carried over from the old
            // list by matching Id. For example, if A was checked and the new list still holds A, A
            // stays checked. OIDs found only in the new list keep their own IsChecked.
            registered_oid_sub = backend_state.EventAggregator.GetEvent<PubSubEvent<ObservableCollection<RegisteredOid>>>().Subscribe(registered_oids =>
            {
                ObservableCollection<RegisteredOid> old_list = SnmpOids;
                SnmpOids = registered_oids;
                foreach (RegisteredOid o in old_list)
                {
                    for (int i = 0; i < SnmpOids.Count; i++)
                    {
                        if (o.Id == SnmpOids[i].Id)
                        {
                            SnmpOids[i].IsChecked = o.IsChecked;
                            break;
                        }
                    }
                }
            }, true);
        }

        /// <summary>
        /// Called when OID checkboxes change so the fetch button re-evaluates CanExecuteFetch.
        /// </summary>
        public void OidListUpdate()
        {
            if (FetchCommand != null)
                FetchCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rebuilds the display list, keeping the selection by Id. Each entry is named
        /// "Type-Model-Serial" and the list is sorted by that name. If a machine was selected and
        /// its Id reappears, the new instance is selected. If none was selected, the first sorted
        /// entry is chosen. When the previous Id is absent, CurrentMachine is left unchanged.
        /// </summary>
        private void ConvertMachines(ObservableCollection<Machine> machines)
        {
            Guid? current_machine_id = null;
            if (CurrentMachine != null)
                current_machine_id = CurrentMachine.Id;

            List<SnmpMachine> temp_machines = new List<SnmpMachine>();
            foreach (Machine m in machines)
            {
                temp_machines.Add(new SnmpMachine() { Id = m.Id, FullName = $"{m.Type}-{m.Model}-{m.Serial}" });
            }

            // A new collection is assigned rather than the old one being cleared, so SetProperty
            // notifies the view of the replacement.
            MachineList = new ObservableCollection<SnmpMachine>(temp_machines.OrderBy(x => x.FullName));

            if (current_machine_id != null)
            {
                foreach (SnmpMachine c in MachineList)
                {
                    if (current_machine_id == c.Id)
                    {
                        CurrentMachine = c;
                        break;
                    }
                }
            }
            else if (MachineList.Count > 0)
            {
                CurrentMachine = MachineList[0];
            }
        }

        private void ExecuteChangeMachine()
        {
            // Opens the shared machine picker restricted to a single SNMP machine.
            SelectMachinesViewModel select_machines_vm = new SelectMachinesViewModel(false, SelectMachinesViewModel.SelectionMode.SNMP_SINGLE_MACHINE, backend_state);
            SelectMachinesWindow select_mach_window = new SelectMachinesWindow(select_machines_vm);

            if (select_mach_window.ShowDialog() == true)
            {
                // The selection is cleared first, so a machine that is not found or was removed
                // leaves no machine selected and fetch disabled.
                CurrentMachine = null;
                foreach (SnmpMachine mach in MachineList)
                {
                    if (mach.Id == select_machines_vm.SelectedMachines[0].Id)
                    {
                        // The pick is re-checked against the backend's current machines before it
                        // is accepted.
                        if(backend_state.AvailableMachines.Any(avai_mach => avai_mach.Id == mach.Id))
                            CurrentMachine = mach;
                        else
                            MessageBox.Show("The machine you selected was removed by another user recently.", "Machine Removed", MessageBoxButton.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Enabled only with a machine and at least one checked OID; an empty OID list disables it.
        /// </summary>
        private bool CanExecuteFetch()
        {
            // Makes sure a machine has been selected
            if (CurrentMachine == null)
                return false;

            // Requires at least one output to be requested
            foreach (RegisteredOid output in SnmpOids)
            {
                if (output.IsChecked)
                    return true;
            }

            return false;
        }

        private void ExecuteFetch()
        {
            // The results are not returned here: the reply arrives later through the
            // ReplySnmpResults subscription, which replaces SnmpData.
            ReqSnmpResults request = new ReqSnmpResults();

            request.FromDate = FromDateSelectedDate;
            request.ToDate = ToDateSelectedDate;
            request.MachineID = CurrentMachine.Id;
            request.RequestedOIDs = new List<Guid>();

            // Add OIDs to the request
            foreach (RegisteredOid output in SnmpOids)
            {
                // OID Ids are sent in the order of SnmpOids, checked entries only.
                if (output.IsChecked)
                    request.RequestedOIDs.Add(output.Id);
            }

            server_connection.RequestSnmpResults(request);
        }

        private bool CanExecuteExport()
        {
            // Export needs at least one row and a machine, whose FullName becomes the file name.
            return SnmpData.Rows.Count != 0 && CurrentMachine != null;
        }

        private void ExecuteExport()
        {
            // Create and fill the StringBuilder with all the info in SnmpData
            StringBuilder csvBuilder = new StringBuilder();

            // Create column names header
            IEnumerable<string> columnNames = SnmpData.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
            // Header names are written unquoted, while every row value below is wrapped in double
            // quotes. For example, a row ("10:00", 3.5) becomes "10:00","3.5".
            csvBuilder.AppendLine(string.Join(",", columnNames));

            // Add one line per row
            foreach (DataRow row in SnmpData.Rows)
            {
                IEnumerable<string> fields = new List<string>(row.ItemArray.Select(field => "\"" + field.ToString() + "\""));
                csvBuilder.AppendLine(string.Join(",", fields));
            }

            // Writing the CSV text is left to the parent view model.
            parent_vm.SaveCsv(CurrentMachine.FullName, csvBuilder.ToString());
        }

        /// <summary>
        /// Standard dispose pattern: the three subscriptions are removed once, and disposedValue
        /// makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    backend_state.EventAggregator.GetEvent<PubSubEvent<ReplySnmpResults>>().Unsubscribe(snmp_results_sub);
                    backend_state.EventAggregator.GetEvent<PubSubEvent<ObservableCollection<RegisteredOid>>>().Unsubscribe(registered_oid_sub);
                    backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>().Unsubscribe(snmp_machines_sub);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        /// <summary>
        /// Display entry for the machine list, with the Id used to match back to backend machines.
        /// </summary>
        public class SnmpMachine
        {
            public Guid Id { get; set; }
            public string FullName { get; set; }
        }
    }
}
