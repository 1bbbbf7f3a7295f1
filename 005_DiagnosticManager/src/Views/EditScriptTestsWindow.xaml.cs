/*
 * Hosts the script-test editor with its view model as data context. Both close requests just close
 * the window, and errors reported by the view model appear in a message box owned by this window.
 */
using System.Windows;
using DiagnosticManager.ViewModels;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Dialog to add, delete, activate and deactivate script tests.
    /// </summary>
    public partial class EditScriptTestsWindow : Window
    {
        public EditScriptTestsWindow(EditScriptTestsViewModel view_model)
        {
            DataContext = view_model;
            InitializeComponent();

            view_model.RequestCloseOk += () => Close();
            view_model.RequestCloseCancel += () => Close();
            view_model.RequestDisplayError += message => MessageBox.Show(this, message, "Edit Script Tests");
        }
    }
}
