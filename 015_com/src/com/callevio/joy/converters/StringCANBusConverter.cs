/*
 * Limits a string property in a property grid to a drop-down of three bus names: can0, can1 and
 * int0. Because the list is exclusive, the grid accepts no other text.
 */
using System;
using System.ComponentModel;
namespace com.callevio.joy.converters
{
    class StringCANBusConverter : StringConverter
    {
        private static readonly string[] ALLOWED_CAN_BUSSES = new String[] { "can0", "can1", "int0" };
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        } 

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        } 

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(ALLOWED_CAN_BUSSES);
        }
    }
}
