/*
 * Drop-down list for choosing the type of a CANMessageVariable's variable. It lists the
 * CANVariableType.VERSION_1 types for which CANVariable has a fixed variable. Setting EditVariable
 * selects the current type. A user pick replaces the variable with a fixed one of that type and
 * closes the host drop-down through EditorService.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using com.callevio.joy.can;

namespace com.callevio.joy.gui
{
    /// <summary>
    /// Drop-down shown by VariableTypeUI: lists the fixed-size variable types; picking one gives the
    /// edited message variable a new variable of that type and closes the drop-down.
    /// </summary>
    public class CANVariableEditor : UserControl
    {
        private readonly ListBox lstTypes = new ListBox();
        private CANMessageVariable _EditVariable;
        /// <summary>
        /// True while EditVariable moves the selection, so that programmatic change is not taken as
        /// a user pick.
        /// </summary>
        private bool _Filling;

        public CANVariableEditor()
        {
            lstTypes.Dock = DockStyle.Fill;
            lstTypes.BorderStyle = BorderStyle.None;
            foreach (CANVariableType type in CANVariableType.VERSION_1)
            {
                // Types without a fixed variable are left out of the list.
                if (CANVariable.GetFixedVariableForType(type) != null)
                    lstTypes.Items.Add(type);
            }
            lstTypes.SelectedIndexChanged += new EventHandler(lstTypes_SelectedIndexChanged);
            Controls.Add(lstTypes);
            Height = 150;
        }

        public CANMessageVariable EditVariable
        {
            get { return _EditVariable; }
            set
            {
                _EditVariable = value;
                _Filling = true;
                // With no message variable or no inner variable, the selection is cleared.
                lstTypes.SelectedItem = (value != null && value.Variable != null) ? value.Variable.VariableType : null;
                _Filling = false;
            }
        }

        public IWindowsFormsEditorService EditorService { get; set; }

        private void lstTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            CANVariableType type = lstTypes.SelectedItem as CANVariableType;
            // The event also fires for a cleared selection and before EditVariable is set; both
            // cases are ignored.
            if (_Filling || type == null || _EditVariable == null)
                return;
            // Picking the type already held keeps the existing variable; only a different type, or
            // no variable at all, gets a new one.
            if (_EditVariable.Variable == null || _EditVariable.Variable.VariableType != type)
                _EditVariable.Variable = CANVariable.GetFixedVariableForType(type);
            // Without an editor service the drop-down stays open.
            if (EditorService != null)
                EditorService.CloseDropDown();
        }
    }
}
