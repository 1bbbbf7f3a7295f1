using System.Windows.Controls;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Script tests tab: send a test to machines and manage its schedules.
    /// </summary>
    public partial class ScriptTestControlView : UserControl
    {
        public ScriptTestControlView()
        {
            InitializeComponent();
        }
    }
}
