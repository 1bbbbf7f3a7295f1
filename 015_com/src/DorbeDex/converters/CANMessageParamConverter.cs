/*
 * Type converter for CANParam that inherits PropertySorter, so grid properties follow their
 * PropertyOrder, and renders a parameter as text. The text is the message ID in hex, then the
 * parameter ID, then an optional message name. Example: ID 0x1A0, parameter 3 and name Speed give
 * "1A0 - 3 : Speed"; with no name the result is "1A0 - 3".
 */
using System;
using System.ComponentModel;
using com.callevio.joy.can;
using OrderedPropertyGrid;
using DorbeDex.gui;
using DorbeDex.converters;

namespace DorbeDex.converters
{
    class CANMessageParamConverter: PropertySorter
    {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(CANMessageSegment))
				return true;
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
            if (destinationType == typeof(string) && value is CANParam)
			{
                CANParam s = (CANParam)value;
                return string.Format("{0:X} - {1}",s.CANParamMessage.CANMessageId, s.ParamId) + (string.IsNullOrEmpty(s.CANParamMessage.MessageName) ? "" : " : " + s.CANParamMessage.MessageName);
			}
			return base.ConvertTo( context,  culture,  value,  destinationType);
		}
    }
}
