/*
 * Wraps one CANMessageVariable in a single property bound to VariableTypeUI, so a property grid
 * offers that editor for it.
 */
using System.ComponentModel;
using System.Drawing.Design;
using com.callevio.joy.gui;
using com.callevio.joy.can;

namespace com.callevio.joy.converters
{
    // Edits the Variable Type
    public class CANMessageVariableEdit
    {
        private CANMessageVariable _MessageVariable;
        [Editor(typeof(VariableTypeUI), typeof(UITypeEditor))]
        public CANMessageVariable MessageVariable
        {
            get { return _MessageVariable; }
            set { _MessageVariable = value; }
        }

        public CANMessageVariableEdit(CANMessageVariable msgVariable)
        {
            MessageVariable = msgVariable;
        }
    } // class CANMessageVariableEdit
}
