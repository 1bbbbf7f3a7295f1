/*
 * Code-behind for the test results view that lets TestResultsViewModel obtain the results grid as
 * a DataTable. When the DataContext becomes that view model, ConvertResultsDataGridToTable is
 * attached to its GetResultsDataGrid member. The checkbox handlers ask the view model to refresh
 * its script list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DiagnosticManager.ViewModels;
using System.Data;
using DiagnosticSharedModels.Objects;

namespace DiagnosticManager.Views
{
    /// <summary>
    /// Interaction logic for TestResultsView.xaml
    /// </summary>
    public partial class TestResultsView : UserControl
    {
        public TestResultsView()
        {
            InitializeComponent();
            this.DataContextChanged += DataContextLoaded;
        }

        private void DataContextLoaded(object sender, DependencyPropertyChangedEventArgs e)
        {
            TestResultsViewModel view_model = DataContext as TestResultsViewModel;
            if (view_model == null)
            {
                return;
            }

            view_model.GetResultsDataGrid += ConvertResultsDataGridToTable;
        }
        // Convert the ResultsGrid to a Table
        private DataTable ConvertResultsDataGridToTable()
        {
            // Column names come from the grid headers, but row values are added by position in a
            // fixed order of eight fields, so the grid's columns must match that count and order.
            DataTable table = new DataTable();
            foreach (DataGridColumn column in ResultsGrid.Columns)
            {
                table.Columns.Add(column.Header.ToString());
            }

            // Every item in ItemsSource must be a ScriptTestResult, or the cast in the loop
            // throws.
            foreach (ScriptTestResult obj in ResultsGrid.ItemsSource)
            {
                table.Rows.Add(
                        obj.MachineType,
                        obj.MachineModel,
                        obj.MachineSerial,
                obj.ScriptTestName,
                obj.ScriptTestParams,
                obj.SendTime,
                obj.ReceivedTime,
                obj.ReturnMessage

                );
            }

            return table;
        }

        /// <summary>
        /// The cast throws if DataContext is not a TestResultsViewModel.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ((TestResultsViewModel)DataContext).ScriptListUpdate();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ((TestResultsViewModel)DataContext).ScriptListUpdate();
        }
    }
}
