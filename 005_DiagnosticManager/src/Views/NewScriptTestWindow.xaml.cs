/*
 * Dialog for adding a script test. Browse puts the chosen file path into the view model. The view
 * model either closes the window with a true DialogResult or shows an error in a message box
 * titled "Add Script Test".
 */
using System.Windows;
using DiagnosticManager.ViewModels;
using Microsoft.Win32;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Picks a script test file; closes with true once the view model has parsed it.
    /// </summary>
    public partial class NewScriptTestWindow : Window
    {
        NewScriptTestViewModel view_model;

        public NewScriptTestWindow(NewScriptTestViewModel view_model)
        {
            this.view_model = view_model;
            DataContext = view_model;
            InitializeComponent();

            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            view_model.RequestCloseOk += () => DialogResult = true;
            view_model.RequestDisplayError += message => MessageBox.Show(this, message, "Add Script Test");
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Cancelling the file dialog leaves TestPath as it was.
            if (dialog.ShowDialog(this) == true)
            {
                view_model.TestPath = dialog.FileName;
            }
        }
    }
}
