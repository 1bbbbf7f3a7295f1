/*
 * Main window that wires itself to the MainWindowViewModel it is given. The view model's CSV
 * requests are answered with a save dialog and its message requests with a message box. Its
 * closing handler runs when the window closes. The script test editor opens as a modal child, with
 * its own view model built from the main one's backend state and server connection.
 */
using System.IO;
using System.Windows;
using DiagnosticManager.ViewModels;
using Microsoft.Win32;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Hosts the four tabs and answers the main view model's requests: saving a CSV, showing a
    /// message, and ending the application when the window closes.
    /// </summary>
    public partial class MainWindow : Window
    {
        MainWindowViewModel view_model;

        public MainWindow(MainWindowViewModel view_model)
        {
            this.view_model = view_model;
            // DataContext is set before InitializeComponent so the XAML's bindings see the view
            // model as soon as they are created.
            DataContext = view_model;
            InitializeComponent();

            view_model.RequestSaveCsv += SaveCsv;
            view_model.RequestDisplayDialog += (title, message) =>
                Dispatcher.Invoke(() => MessageBox.Show(this, message, title));
            Closing += view_model.onWindowClosing;
        }

        private void SaveCsv(string name, string contents)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = name;
            dialog.DefaultExt = ".csv";
            dialog.Filter = "CSV files (*.csv)|*.csv";
            // ShowDialog returns a nullable bool; only true writes the file, and cancelling writes
            // nothing.
            if (dialog.ShowDialog(this) == true)
            {
                File.WriteAllText(dialog.FileName, contents);
            }
        }

        private void EditScriptTests_Click(object sender, RoutedEventArgs e)
        {
            EditScriptTestsViewModel edit_view_model = new EditScriptTestsViewModel(
                view_model.BackendState, view_model.ServerConnection);
            EditScriptTestsWindow window = new EditScriptTestsWindow(edit_view_model);
            window.Owner = this;
            window.ShowDialog();
            // The edit view model is disposed once the modal window closes, whatever its result.
            edit_view_model.Dispose();
        }
    }
}
