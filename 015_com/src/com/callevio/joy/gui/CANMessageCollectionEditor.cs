using System;
using System.ComponentModel.Design;
using com.callevio.joy.can;

namespace com.callevio.joy.gui
{
    /// <summary>
    /// Collection editor for the variables of a message, segment or parameter: a new item is a
    /// CANMessageVariable of the message being edited (as DorbeDex.gui.CANMessageSegmentCollectionEditor
    /// does for segments).
    /// </summary>
    public class CANMessageCollectionEditor : CollectionEditor
    {
        public CANMessageCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override object CreateInstance(Type itemType)
        {
            if (itemType == typeof(CANMessageVariable))
            {
                CANMessage message = Context.Instance as CANMessage;
                if (Context.Instance is CANMessageSegment)
                    message = (Context.Instance as CANMessageSegment).CANMultiMessage;
                else if (Context.Instance is CANParam)
                    message = (Context.Instance as CANParam).CANParamMessage;
                return new CANMessageVariable(message);
            }
            return base.CreateInstance(itemType);
        }
    }
}
