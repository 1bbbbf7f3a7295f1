/*
 * Property-grid type converter for variable type classes. It offers a closed drop-down of the
 * class's instances and turns the chosen text back into an instance. Both directions use GetTypes
 * on the edited property's declared type, so the list shown and the text accepted come from the
 * same set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace com.callevio.joy.converters
{
    /// <summary>
    /// Drop-down list for the fixed variable type sets (CANVariableType, EIPVariableType): the
    /// type's VERSION_1 list when it has one, else its static instances; text maps back to the
    /// instance of that name.
    /// </summary>
    public class VariableTypeConverter : TypeConverter
    {
        /// <summary>
        /// When the type has a public static VERSION_1 field, its value, cast to ICollection, is
        /// the list. Otherwise every public static field whose type is the type itself is
        /// collected, e.g. a class with static fields A and B of its own type gives [A, B].
        /// </summary>
        private static ICollection GetTypes(Type type)
        {
            FieldInfo version = type.GetField("VERSION_1", BindingFlags.Public | BindingFlags.Static);
            if (version != null)
                return (ICollection)version.GetValue(null);
            ArrayList values = new ArrayList();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType == type)
                    values.Add(field.GetValue(null));
            }
            return values;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means the grid offers only the list, with no free text entry.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list comes from the edited property's declared type, so one converter serves any
            // such type class.
            return new StandardValuesCollection(GetTypes(context.PropertyDescriptor.PropertyType));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Without a context or property descriptor the target type is unknown, so the text
            // goes to the base converter.
            if (value is string && context != null && context.PropertyDescriptor != null)
            {
                foreach (object type in GetTypes(context.PropertyDescriptor.PropertyType))
                {
                    // Matching uses ToString with an exact, case-sensitive comparison. The first
                    // equal instance wins, and no match falls through to the base converter.
                    if (type.ToString() == (string)value)
                        return type;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
