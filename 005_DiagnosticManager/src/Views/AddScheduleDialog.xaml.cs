using System.Windows;
using DiagnosticManager.ViewModels;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Schedule editor: closes with true on a confirmed add or update, with false otherwise.
    /// </summary>
    public partial class AddScheduleDialog : Window
    {
        public AddScheduleDialog(AddScheduleViewModel view_model)
        {
            DataContext = view_model;
            InitializeComponent();

            view_model.RequestCloseOk += () => DialogResult = true;
            view_model.RequestCloseCancel += () => DialogResult = false;
        }
    }
}
