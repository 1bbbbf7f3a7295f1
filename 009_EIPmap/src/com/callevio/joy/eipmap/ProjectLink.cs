/*
 * Link label tied to a project's details, whose text shows the project name, or "unknown" when the
 * name is null or empty.
 */
using System.ComponentModel;
using System.Windows.Forms;


namespace com.callevio.joy.eipmap
{
    public class ProjectLink :LinkLabel
    {
        private IContainer components;
        ProjectDetails _Project;

        public ProjectDetails Project
        {
            get { return _Project; }
            set
            {
                _Project = value;
                // The name is read from the new value at once, so a non-null details object is
                // required.
                this.Text = string.IsNullOrEmpty(_Project.ProjectName) ? "unknown" : _Project.ProjectName; }
        }


        public ProjectLink(ProjectDetails details)
        {
            Project = details;
        }


    }
}
