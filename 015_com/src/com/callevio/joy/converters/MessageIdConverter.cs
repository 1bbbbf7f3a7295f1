/*
 * Converts message ids between int and hexadecimal text. Strings are parsed as hex into an int,
 * and ints are shown as uppercase hex with no prefix, so "1A3" and 419 map to each other. Any
 * other source or value type is logged or passed on to StringConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace com.callevio.joy.converters
{
    class MessageIdConverter : System.ComponentModel.StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value.GetType() == typeof(String))
            {
                int returnVal = 0xFFF;
                // TryParse writes 0 to returnVal when parsing fails, so text that is not plain
                // hex, such as "0x1A3" or "G1", yields 0.
                int.TryParse(((value as string)), NumberStyles.HexNumber, new NumberFormatInfo(), out returnVal);
                return returnVal;
            }
            else
            {
                Console.WriteLine("MessageIdConverter ConverFrom");
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // An int is formatted as hex whatever destinationType was requested.
            if (value.GetType() == typeof(int))
            {
                int message = (int)value;
                return String.Format("{0:X}", message);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
