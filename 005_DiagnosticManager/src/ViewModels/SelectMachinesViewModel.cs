/*
 * Drives the machine-picker window in one of two modes, which set the instruction text and button
 * label. The list starts as a copy of the backend's available machines and can be refreshed from
 * it. The select command receives the view's selected items, stores them as a list of Machine in
 * SelectedMachines and raises RequestCloseOk so the window can close, after which the caller reads
 * SelectedMachines.
 */
using DiagnosticManager.Services;
using DiagnosticSharedModels.Objects;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DiagnosticManager.ViewModels
{
    public class SelectMachinesViewModel : BindableBase
    {
        public enum SelectionMode
        {
            SNMP_SINGLE_MACHINE,
            SCRIPT_TESTS_MULTIPLE
        }

        private SelectionMode machine_selection_mode;
        public SelectionMode MachineSelectionMode
        {
            get { return machine_selection_mode; }
            set { SetProperty(ref machine_selection_mode, value); }
        }

        private string select_machines_button_text;
        public string SelectMachinesButtonText
        {
            get { return select_machines_button_text; }
            set { SetProperty(ref select_machines_button_text, value); }
        }

        private string window_title = "Select Machines";
        public string WindowTitle
        {
            get { return window_title; }
            set { SetProperty(ref window_title, value); }
        }

        /// <summary>
        /// Fixed at construction, so CancelText never changes and needs no change notification; it
        /// reads "Exit" when a selection is required and "Cancel" otherwise.
        /// </summary>
        private bool require_selection = false;
        public string CancelText
        {
            get
            {
                if (!require_selection)
                {
                    return "Cancel";
                }
                else
                {
                    return "Exit";
                }
            }
            private set { }
        }

        private string instruction_text;
        public string InstructionText
        {
            get { return instruction_text; }
            set { SetProperty(ref instruction_text, value); }
        }

        BackendStateResources backend_state;
        ObservableCollection<Machine> available_machines;
        public ObservableCollection<Machine> AvailableMachines
        {
            get
            {
                return available_machines;
            }
            set
            {
                available_machines = value;
                OnPropertyChanged("AvailableMachines");
            }
        }
        /// <summary>
        /// Stays null until ExecuteSelectMachines stores a selection.
        /// </summary>
        public List<Machine> SelectedMachines { get; set; }

        public DelegateCommand<object> SelectMachinesCommand { get; set; }
        public DelegateCommand RefreshMachinesCommand { get; set; }

        /// <summary>
        /// RequestCloseOk is invoked without a null check, so a handler must be attached before the
        /// select command runs; RequestCloseCancel is not raised in this class.
        /// </summary>
        public event Action RequestCloseOk;
        public event Action RequestCloseCancel;

        public SelectMachinesViewModel(bool require_selection, SelectionMode selection_mode, BackendStateResources backend_state)
        {
            this.require_selection = require_selection;
            this.backend_state = backend_state;

            MachineSelectionMode = selection_mode;

            switch (MachineSelectionMode)
            {
                case SelectionMode.SNMP_SINGLE_MACHINE:
                    InstructionText = "Please select a single machine. You can only view Monitoring Diagnostics for one machine at a time.";
                    SelectMachinesButtonText = "Select Machine";
                    break;
                case SelectionMode.SCRIPT_TESTS_MULTIPLE:
                    InstructionText = "Please select the machines you would like to test results for. You can select multiple machines at once by selecting with the Ctrl and/or the Shift Keys.";
                    SelectMachinesButtonText = "Select Machines";
                    break;
            }

            // The constructor shows a copy, while ExecuteRefreshMachines assigns the backend's
            // collection itself, so after a refresh both share one instance.
            AvailableMachines = new ObservableCollection<Machine>(backend_state.AvailableMachines);

            // The parameter is the view's current selection; CanExecuteSelectMachines decides from
            // it, and observing SelectedMachines triggers a re-check after a selection is stored.
            SelectMachinesCommand = new DelegateCommand<object>(ExecuteSelectMachines, CanExecuteSelectMachines)
                .ObservesProperty(() => SelectedMachines);

            RefreshMachinesCommand = new DelegateCommand(ExecuteRefreshMachines);
        }

        public void ExecuteRefreshMachines()
        {
            AvailableMachines = backend_state.AvailableMachines;
        }

        public void ExecuteSelectMachines(Object items)
        {
            if (items != null)
            {
                // The items are expected as an ObservableCollection of objects that are all
                // Machine; Cast throws InvalidCastException on any other element.
                var list_items = items as ObservableCollection<Object>;
                SelectedMachines = list_items.Cast<Machine>().ToList();

                RequestCloseOk();
            }
        }

        /// <summary>
        /// Returns false for a null parameter or an empty selection. Example: two highlighted
        /// machines give true, none gives false.
        /// </summary>
        public bool CanExecuteSelectMachines(Object items)
        {
            if (items != null)
            {
                var list_items = items as ObservableCollection<Object>;
                List<Machine> selected = list_items.Cast<Machine>().ToList();

                if(selected.Count <= 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
