/*
 * Collection editor for a parameter message's CANParam list. Opening the form stores the edited
 * object as the owning message. Adding a CANParam then calls that message's AddParam, so the new
 * entry gets the next ID and a header and is already in the message's list. Other item types use
 * the default creation, and each requested type is logged to the console.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using com.callevio.joy.can;
namespace DorbeDex.gui
{
    class CANMessageParamCollectionEditor : CollectionEditor
    {
        public CANMessageParamCollectionEditor(Type type)
            : base(type)
        {
        }

        private CANMessage _ContextCANMessage = null;
        // Controlling instance of the collections form
        private CollectionEditor.CollectionForm _CollectionForm = null;

        protected override object CreateInstance(Type itemType)
        {
            Console.WriteLine("Type: " + itemType);
            if (itemType == typeof(CANParam))
                return (_ContextCANMessage as CANMessageParam).AddParam();
            else
                return base.CreateInstance(itemType);
        } // function CreateInstance

        protected override CollectionForm CreateCollectionForm()
        {
            _CollectionForm = base.CreateCollectionForm();
            _ContextCANMessage = Context.Instance as CANMessage;
            return _CollectionForm;
        } // function CreateCollectionForm
    }
}
