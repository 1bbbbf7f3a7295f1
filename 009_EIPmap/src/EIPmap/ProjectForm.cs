/*
 * Docked property grid for EIPProjectController's active project. It re-selects the project on
 * each ActiveProjectChanged, moving to the UI thread when needed. Any edited value marks the
 * project as needing a save, and the form unsubscribes from the controller when disposed.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using com.callevio.joy.eip.project;

namespace EIPmap
{
    /// <summary>
    /// Docked property grid of the active project's details (name, author, revisions, product
    /// type, ...), the values the EDS export writes.
    /// </summary>
    public class ProjectForm : DockContent
    {
        private readonly PropertyGrid propProject = new PropertyGrid();

        public ProjectForm()
        {
            Text = "Project Details";
            propProject.Name = "propProject";
            propProject.Dock = DockStyle.Fill;
            // Any edit made in the grid sets SaveRequired on the controller.
            propProject.PropertyValueChanged += (s, e) => EIPProjectController.Get().SaveRequired = true;
            Controls.Add(propProject);
            EIPProjectController.Get().ActiveProjectChanged += ShowActiveProject;
            ShowActiveProject();
        }

        private void ShowActiveProject()
        {
            if (InvokeRequired)
            {
                // The change event may come from another thread, so the update is queued on the
                // form's thread and this call returns.
                BeginInvoke(new MethodInvoker(ShowActiveProject));
                return;
            }
            propProject.SelectedObject = EIPProjectController.Get().ActiveProject;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing keeps the controller from calling into a disposed form.
            EIPProjectController.Get().ActiveProjectChanged -= ShowActiveProject;
            base.Dispose(disposing);
        }
    }
}
