/*
 * Defines a typed conversion-variable contract holding a value and converting an object to
 * TagVariable<T>. Also declares a callback signature that passes a TagConversionVariable.
 */
using com.callevio.joy.project;
using Joy.TagDefinition;
using com.callevio.joy.can;

namespace com.callevio.joy.tag
{
    public interface ITagConversionVariable<T>
    {
        T Value { get; set; }

        TagVariable<T> ToTagVariable(object value);
    }

    public delegate void TagConversionVariable_Handler(TagConversionVariable var);
}
