/*
 * Adds a yes/no confirmation to machine deletes. Whenever the data context becomes a
 * MachinesViewModel, a handler is attached to its delete request. The handler asks the user and
 * stores the answer in DeleteConfirmed.
 */
using System.Windows;
using System.Windows.Controls;
using DiagnosticManager.ViewModels;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Machines tab. Confirms a delete for the view model, which sends it only when confirmed.
    /// </summary>
    public partial class MachinesView : UserControl
    {
        public MachinesView()
        {
            InitializeComponent();
            // The data context usually arrives after construction, so the view model is picked up
            // when it is set rather than here.
            DataContextChanged += DataContextLoaded;
        }

        private void DataContextLoaded(object sender, DependencyPropertyChangedEventArgs e)
        {
            MachinesViewModel view_model = DataContext as MachinesViewModel;
            // Any other data context is ignored, including null when the context is cleared.
            if (view_model == null)
            {
                return;
            }

            view_model.RequestDeleteMachine += () =>
            {
                // Yes sets DeleteConfirmed to true; No or closing the box sets it to false.
                // SelectedMachine is read when the request is raised, so it must be set by then.
                view_model.DeleteConfirmed = MessageBox.Show("Are you sure you want to delete the machine "
                    + view_model.SelectedMachine.Type + " " + view_model.SelectedMachine.Model + " "
                    + view_model.SelectedMachine.Serial + "? This will delete all its results and schedules.",
                    "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            };
        }
    }
}
