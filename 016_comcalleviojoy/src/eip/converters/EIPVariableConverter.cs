/*
 * A property-grid type converter built on PropertySorter. It shows a CAN variable as text made of
 * its name and type, and it does not let the grid expand the value into sub-properties.
 */
using System;
using OrderedPropertyGrid;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Design;
using System.Reflection;


namespace com.callevio.joy.eip.converters 
{
    class EIPVariableConverter : PropertySorter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // This reports that CANVariable is a supported target, though ConvertTo below handles
            // only conversion to string.
            if (destinationType == typeof(com.callevio.joy.can.CANVariable)) return true;


            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is com.callevio.joy.can.CANVariable)
            {
                com.callevio.joy.can.CANVariable var = value as com.callevio.joy.can.CANVariable;
                // The text is the variable name, a comma and a space, then the type's ToString
                // text.
                return var.VariableName + ", " + var.VariableType.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning false keeps the grid from offering child properties, even though
            // GetProperties still passes through to the sorter.
            return false;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            
            return base.GetProperties(context, value, attributes);
        }
    }
}
