/*
 * Converts between hex text and the ushort or byte values of property-grid fields: text coming in
 * is parsed as hex and cast to the edited property's type, and ushort or byte values going out are
 * printed as uppercase hex with no prefix or padding.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace LibJoyEIP.converter
{
    /// <summary>
    /// Lets a property grid edit assembly ids and sizes as hex text.
    /// </summary>
    class AssemblyIdConverter : System.ComponentModel.StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                uint returnVal = 0;
                // When parsing fails returnVal stays 0, so text such as "G1" or "0x1F" (HexNumber
                // takes no prefix) becomes 0.
                uint.TryParse((value as string), NumberStyles.HexNumber, new NumberFormatInfo(), out returnVal);
                // The grid sets ushort ids and sizes, so hand back the property's own type.
                Type target = (context != null && context.PropertyDescriptor != null) ? context.PropertyDescriptor.PropertyType : typeof(ushort);
                // Without a property descriptor the result is a ushort, and a value past the
                // target's range, e.g. "10000" (65536) for a ushort, makes ChangeType throw.
                return Convert.ChangeType(returnVal, target);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && (value is ushort || value is byte))
            {
                return String.Format("{0:X}", value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
