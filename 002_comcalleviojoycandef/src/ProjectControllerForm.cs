using System.Windows.Forms;
using com.callevio.joy.gui;
using com.callevio.joy.project;
using WeifenLuo.WinFormsUI.Docking;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Project details panel: hosts the project control (machine versions, CAN speeds).
    /// </summary>
    public class ProjectControllerForm : DockContent
    {
        public ProjectControllerForm()
        {
            Text = "Project Details";
            ProjectControl control = new ProjectControl();
            control.Dock = DockStyle.Fill;
            control.ActiveProject = ProjectController.Get().ActiveProject;
            Controls.Add(control);
        }
    }
}
