/*
 * Type converters for a property grid. Both extend PropertySorter and turn a CAN message variable
 * or a CAN message into a one-line label built around its hex id. Every other conversion is passed
 * to the base class.
 */
using System;
using com.callevio.joy.can;
using System.ComponentModel;
using System.Globalization;
using OrderedPropertyGrid;

namespace com.callevio.joy.converters
{
    class CANMessageVariableConverter : PropertySorter
    {
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only a CANMessageVariable destination is answered here; PropertySorter decides every
            // other destination type.
            if (destinationType == typeof(CANMessageVariable))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CANMessageVariable)
            {
                CANMessageVariable cmv = (CANMessageVariable)value;
                // The message id is written in uppercase hex with no prefix or padding. For
                // example, id 419 and variable "Temp" give "1A3, Temp, " followed by the variable
                // type's ToString text.
                return String.Format("{0:X}", cmv.VariableMessage.CANMessageId) + ", " + cmv.Variable.VariableName + ", " + cmv.Variable.VariableType.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    class CANMessageConverter : PropertySorter
    {
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(CANMessage))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CANMessage)
            {
                CANMessage cms = (CANMessage)value;
                // Id 419 with name "Speed" gives "1A3 : Speed"; a null or empty name gives just
                // "1A3".
                return String.Format("{0:X}", cms.CANMessageId) + (String.IsNullOrEmpty(cms.MessageName)?"":" : "+cms.MessageName);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
