using System.Collections.Generic;
using com.callevio.joy.can;
using com.callevio.joy.project;
using com.callevio.joy.tag;

namespace com.callevio.joy.candef
{
    public partial class MainForm
    {
        /// <summary>
        /// Every "{name}" in a tag's conversion script must name a CAN variable of the project;
        /// one error per name that does not.
        /// </summary>
        List<INotify> ValidateVariables()
        {
            var notify = new List<INotify>();

            if (ProjectController.Get().Tags == null || ProjectController.Get().Messages == null)
                return notify;

            foreach (TagConversionVariable tag in ProjectController.Get().Tags)
            {
                Dictionary<string, CANVariable> scripted = GetScriptedCANVariables(varnames.Matches(tag.ConversionScript ?? string.Empty));
                foreach (KeyValuePair<string, CANVariable> entry in scripted)
                {
                    if (entry.Value == null)
                        notify.Add(new ErrorMessage(string.Format("Tag [{0}] conversion script uses unknown CAN variable [{1}].", tag.TagVariableName, entry.Key)));
                }
            }

            return notify;
        }

        /// <summary>
        /// File > New, for the start-up panel.
        /// </summary>
        public void NewProject()
        {
            tsmiFileNew_Click(this, System.EventArgs.Empty);
        }
    }
}
