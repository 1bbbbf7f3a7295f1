using System.Windows;
using DiagnosticManager.ViewModels;

namespace DiagnosticManager
{
    /// <summary>
    /// Starts the main view model, which shows the login dialog and then the main window. The
    /// application ends only through Shutdown, which the view model calls.
    /// </summary>
    public partial class App : Application
    {
        MainWindowViewModel main_view_model;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            main_view_model = new MainWindowViewModel();
            main_view_model.start();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            main_view_model.Dispose();
        }
    }
}
