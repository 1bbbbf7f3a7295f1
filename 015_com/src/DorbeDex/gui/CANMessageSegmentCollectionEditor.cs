/*
 * Lets the designer's collection editor add segments to a message. Building the form records the
 * object being edited, and each new segment item is then made by that object's AddSegment, so the
 * form must be built first.
 */
using com.callevio.joy.can;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace DorbeDex.gui
{
    class CANMessageSegmentCollectionEditor : CollectionEditor
    {
        private CANMessage _ContextCANMessage;
        private CollectionForm _CollectionForm;

        public CANMessageSegmentCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override object CreateInstance(Type itemType)
        {
            Console.WriteLine("Type: " + itemType);
            if (itemType == typeof(CANMessageSegment))
            {
                // The edited object must be a CANMessageMulti; otherwise the as-cast yields null
                // and this call throws.
                return (_ContextCANMessage as CANMessageMulti).AddSegment();
            };
            return base.CreateInstance(itemType);
        }

        protected override CollectionForm CreateCollectionForm()
        {
            _CollectionForm = base.CreateCollectionForm();
            _ContextCANMessage = Context.Instance as CANMessage;
            return _CollectionForm;
        }
    }
}
