/*
 * Gives property grids the display text for a CANMessageSegment: the owning message's id in hex,
 * the segment number and, when one is set, the message name. Any other conversion goes to the
 * PropertySorter base.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using OrderedPropertyGrid;
using com.callevio.joy.can;

namespace DorbeDex.converters
{
    class CANMessageSegmentConverter : PropertySorter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(CANMessageSegment))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String) && value is CANMessageSegment)
            {
                CANMessageSegment segment = (CANMessageSegment)value;
                // For id 419 and segment 2 this gives "1A3 - 2", and then " : Brake" is added if
                // the message name is Brake.
                return String.Format("{0:X} - {1}", segment.CANMultiMessage.CANMessageId, segment.SegmentId) + (String.IsNullOrEmpty(segment.CANMultiMessage.MessageName) ? "" : " : " + segment.CANMultiMessage.MessageName);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
