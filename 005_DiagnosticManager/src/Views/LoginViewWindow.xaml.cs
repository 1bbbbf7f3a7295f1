using System.Windows;
using System.Windows.Controls;
using DiagnosticManager.ViewModels;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Login dialog: closes with true once the view model has connected and logged in.
    /// </summary>
    public partial class LoginViewWindow : Window
    {
        LoginViewModel view_model;

        public LoginViewWindow(LoginViewModel view_model)
        {
            this.view_model = view_model;
            DataContext = view_model;
            InitializeComponent();

            view_model.RequestCloseOk += () => DialogResult = true;
            view_model.RequestCloseCancel += () => DialogResult = false;
            view_model.RequestDisplayError += message => MessageBox.Show(this, message, "Connection Error");
        }

        // A PasswordBox cannot be bound, so its text is copied into the view model on each change.
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            view_model.Password = ((PasswordBox)sender).Password;
        }
    }
}
