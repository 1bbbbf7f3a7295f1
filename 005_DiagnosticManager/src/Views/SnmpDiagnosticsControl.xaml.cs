/*
 * Code-behind for an SNMP diagnostics control. It caches its SnmpDiagnosticsViewModel from the
 * DataContext and forwards checkbox and list events to it. Checking or unchecking an OID box
 * refreshes the view model's OID list and makes that box's RegisteredOid the selected one.
 */
using System.Windows;
using System.Windows.Controls;
using DiagnosticManager.ViewModels;
using DiagnosticSharedModels.Objects;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Interaction logic for SnmpDiagnosticsControl.xaml
    /// </summary>
    public partial class SnmpDiagnosticsControl : UserControl
    {
        private SnmpDiagnosticsViewModel view_model;

        public SnmpDiagnosticsControl()
        {
            InitializeComponent();

            DataContextChanged += DataContextLoaded;
        }

        /// <summary>
        /// A DataContext of another type is ignored and the cached view model stays. Until one
        /// arrives, view_model is null and the handlers below would throw.
        /// </summary>
        private void DataContextLoaded(object sender, DependencyPropertyChangedEventArgs e)
        {
            SnmpDiagnosticsViewModel ctx = DataContext as SnmpDiagnosticsViewModel;

            if (ctx == null)
            {
                return;
            }

            view_model = ctx;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            view_model.OidListUpdate();

            ChangeSelection(sender);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            view_model.OidListUpdate();

            ChangeSelection(sender);
        }

        private void ChangeSelection(object sender)
        {
            CheckBox cb_sender = sender as CheckBox;

            if (cb_sender == null)
            {
                return;
            }

            // Each checkbox carries its RegisteredOid as DataContext; any other context leaves
            // SelectedOid unchanged.
            RegisteredOid oid = cb_sender.DataContext as RegisteredOid;

            if (oid != null)
            {
                view_model.SelectedOid = oid;
            }
        }

        /// <summary>
        /// Takes the flag from the view model's SelectedOid rather than from the list's own
        /// selection arguments.
        /// </summary>
        private void SnmpOidLB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            view_model.OidIsSelected = view_model.SelectedOid != null;
        }
    }
}
