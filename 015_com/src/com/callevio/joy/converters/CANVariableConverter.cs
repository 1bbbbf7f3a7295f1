using System;
using System.ComponentModel;
using System.Globalization;
using OrderedPropertyGrid;
using com.callevio.joy.can;

namespace com.callevio.joy.converters
{
    /// <summary>
    /// Grid converter that shows a CANVariable as "name, type" (as LibJoyEIP's EIPVariableConverter)
    /// and lists its properties in PropertyOrder.
    /// </summary>
    class CANVariableConverter : PropertySorter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CANVariable)
            {
                CANVariable var = value as CANVariable;
                return var.VariableName + ", " + var.VariableType.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
