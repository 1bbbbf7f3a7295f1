/*
 * A one-way WPF binding converter that turns the view model's machine-selection mode into a list
 * control's SelectionMode.
 */
using DiagnosticManager.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace DiagnosticManager.Converters
{
    [ValueConversion(typeof(SelectMachinesViewModel.SelectionMode), typeof(SelectionMode))]
    public class MachineSelectionModeToSelectionModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The check is on the requested target type rather than on the value, so a binding to
            // any other property type fails at once.
            if (targetType != typeof(SelectionMode))
                throw new InvalidOperationException("The target must be a SelectionMode");

            // Multiple is the fallback, so every mode other than the two listed cases, including
            // ones added later, gives Multiple.
            SelectionMode newSelectionMode = SelectionMode.Multiple;

            // This unboxing cast throws if value is null or is not a
            // SelectMachinesViewModel.SelectionMode.
            SelectMachinesViewModel.SelectionMode selectionMode = (SelectMachinesViewModel.SelectionMode)value;

            switch (selectionMode)
            {
                case SelectMachinesViewModel.SelectionMode.SNMP_SINGLE_MACHINE:
                    newSelectionMode = SelectionMode.Single;

                    break;
                case SelectMachinesViewModel.SelectionMode.SCRIPT_TESTS_MULTIPLE:
                    newSelectionMode = SelectionMode.Extended;

                    break;
                default:
                    break;
            }
            return newSelectionMode;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // There is no reverse mapping, so the converter only works with one-way bindings.
            throw new NotSupportedException();
        }
    }
}
