using System.Windows;
using System.Windows.Controls;
using DiagnosticManager.ViewModels;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Machine picker; closes with true once the view model has taken the selected items.
    /// </summary>
    public partial class SelectMachinesWindow : Window
    {
        SelectMachinesViewModel view_model;

        public SelectMachinesWindow(SelectMachinesViewModel view_model)
        {
            this.view_model = view_model;
            DataContext = view_model;
            InitializeComponent();

            view_model.RequestCloseOk += () => DialogResult = true;
        }

        // The selected-items collection stays the same object, so the select button is re-queried
        // by hand when the selection changes.
        private void MachinesLB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            view_model.SelectMachinesCommand.RaiseCanExecuteChanged();
        }
    }
}
