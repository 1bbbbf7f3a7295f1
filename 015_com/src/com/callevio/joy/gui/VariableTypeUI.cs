using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using com.callevio.joy.project;
using System.Windows.Forms.Design;
using com.callevio.joy.can;
namespace com.callevio.joy.gui
{
    /// <summary>
    /// Property-grid drop-down editor for a CANMessageVariable; one CANVariableEditor is created
    /// lazily and reused for every edit.
    /// </summary>
    public class VariableTypeUI : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Get the style of the UI Elemnt
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(
            ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Edit the current value
        /// </summary>
        /// <param name="context">Type Context.</param>
        /// <param name="provider">Service Provider.</param>
        /// <param name="value">Value to edit.</param>
        /// <returns>Resulting value that was edited.(CANMessageVariable).</returns>
        public override object EditValue(
            ITypeDescriptorContext context, IServiceProvider
            provider, object value)
        {
            // The cast fails if value is not a CANMessageVariable; provider must be non-null.
            IWindowsFormsEditorService service1;
            service1 = (IWindowsFormsEditorService)provider.GetService
                (typeof(IWindowsFormsEditorService));

            //
            // If our UI is null, create a UI.
            //
            if (this.ui == null)
            {
                this.ui = new CANVariableEditor();
            }

            //
            // Set the current value.
            //
            this.ui.EditVariable = (CANMessageVariable)value;

            //
            // Set the editor service
            //
            this.ui.EditorService = service1;


            //
            // Lets determine if the current variable is an event
            // or message level variable. 
            // 
            // These variables will be disabled
            // because they are special variables that can not be edited.
            //
            bool editEnabled = false;
            // Despite its name, editEnabled becomes true when the variable is one of the special
            // or message-event variables, and those variables are then locked.
            foreach (KeyValuePair<string, CANVariable> entry in CANVariableConstants.SPECIAL_VARIABLES)
            {
                if (ui.EditVariable.Variable == entry.Value)
                {
                    editEnabled = true;
                    break;
                }
            }
            // Variables are compared by reference, so a clone of a constant does not match and
            // stays editable.
            foreach (KeyValuePair<string, CANVariable> entry in CANVariableConstants.MESSAGE_EVENT_VARS)
            {
                if (ui.EditVariable.Variable == entry.Value)
                {
                    editEnabled = true;
                    break;
                }
            }
            // For locked variables the drop-down is never shown and the value comes back
            // unchanged.
            if (editEnabled)
            {
                ui.Enabled = false;
            }
            else
            {
                ui.Enabled = true;
                service1.DropDownControl(this.ui);
            }


            // The same instance the editor holds is returned, so edits made in the drop-down apply
            // to it directly.
            return this.ui.EditVariable;
        }

        /// <summary>
        /// The UI to show.
        /// </summary>
        private CANVariableEditor ui = null;
    }
}
