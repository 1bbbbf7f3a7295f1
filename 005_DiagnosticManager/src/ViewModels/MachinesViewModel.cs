/*
 * Backs the machines tab. It keeps an ObservableCollection of machines mirrored from the backend
 * state and exposes it to the view through a CollectionViewSource. The collection is seeded from
 * backend_state.AvailableMachines and rebuilt on the UI thread on every AvailableMachinesEvent.
 * Deleting a machine is a round trip through the view: the command raises RequestDeleteMachine and
 * expects the handler to set DeleteConfirmed before returning, and only then sends the delete
 * request to the server.
 */
using DiagnosticManager.Events;
using DiagnosticManager.Models;
using DiagnosticManager.Services;
using DiagnosticManager.Views;
using DiagnosticSharedModels.Objects;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DiagnosticManager.ViewModels
{
    public class MachinesViewModel : BindableBase, IDisposable
    {
        public CollectionViewSource AvailableMachinesSource
        {
            get; set;
        }

        ObservableCollection<Machine> available_machines = new ObservableCollection<Machine>();
        public ObservableCollection<Machine> AvailableMachines
        {
            get
            {
                return available_machines;
            }
            set
            {
                // AvailableMachinesSource.Source was set to the collection that existed at
                // construction, and this setter does not change it.
                available_machines = value;
                OnPropertyChanged("AvailableMachines");
            }
        }

        BackendStateResources backend_state;
        ServerConnection server_connection;
        SubscriptionToken available_machines_subscription;

        public MachinesViewModel(BackendStateResources backend_state, 
            ServerConnection server_connection)
        {
            this.backend_state = backend_state;
            this.server_connection = server_connection;
            DeleteMachineCommand = new DelegateCommand(ExecuteDeleteMachine, CanDeleteMachine)
                .ObservesProperty(() => SelectedMachine);

            AvailableMachinesSource = new CollectionViewSource();
            // Source is set before seeding, which works because items added later reach the view
            // through the same collection instance.
            AvailableMachinesSource.Source = AvailableMachines;

            backend_state.AvailableMachines.ToList().ForEach(mach => AvailableMachines.Add(mach));
            available_machines_subscription = backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>()
                .Subscribe(machine_event =>
                {
                    // The update is dispatched to the UI thread because the bound collection must
                    // change there. Clearing and re-adding keeps the instance that
                    // AvailableMachinesSource points to.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        AvailableMachines.Clear();
                        machine_event.AvailableMachines.ToList().ForEach(mach => AvailableMachines.Add(mach));
                    });
                }, keepSubscriberReferenceAlive: true);
        }


        Machine selected_machine = null;
        public Machine SelectedMachine
        {
            get
            {
                return selected_machine;
            }
            set
            {
                SetProperty(ref selected_machine, value);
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
                // This writes into the shared backend_state, so every view model reading
                // IsSuperUser from it sees the same value.
                backend_state.IsSuperUser = value;
            }
        }

        public DelegateCommand DeleteMachineCommand { get; set; }

        public event Action RequestDeleteMachine;
        bool delete_confirmed = false;
        public bool DeleteConfirmed
        {
            get { return delete_confirmed; }
            set { delete_confirmed = value; }
        }

        void ExecuteDeleteMachine()
        {
            // DeleteConfirmed is reset before the event so a stale true cannot trigger a delete.
            // The handler behind RequestDeleteMachine (not null-checked) must set it to true
            // synchronously to confirm. It is reset again afterwards.
            DeleteConfirmed = false;
            RequestDeleteMachine();
            if (DeleteConfirmed)
            {
                server_connection.RequestDeleteMachine(SelectedMachine.Id);
            }
            DeleteConfirmed = false;
        }

        bool CanDeleteMachine()
        {
            return SelectedMachine != null;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// disposedValue makes repeated calls no-ops. Unsubscribing with
        /// available_machines_subscription is what releases the strongly held handler.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    backend_state.EventAggregator.GetEvent<AvailableMachinesEvent>()
                        .Unsubscribe(available_machines_subscription);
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
