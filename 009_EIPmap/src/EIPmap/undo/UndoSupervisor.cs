/*
 * Maps each control to its undo manager. The project is flagged as needing a save exactly when at
 * least one manager still holds an action.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EIPmap.undo
{
    public class UndoSupervisor : Dictionary<Control, UndoManager>
    {
        public void UpdateSaveStatus()
        {
            bool SaveRequired = false;
            foreach( Control k in this.Keys)
                if(this[k].TaksCount > 0)
                    {
                        SaveRequired = true;
                        break;
                    }

            // With no managers registered, or all stacks empty, this sets false.
            com.callevio.joy.eip.project.EIPProjectController.Get().SaveRequired = SaveRequired;

        }
    }
}
