/*
 * The start page, docked content with a New project link and one link per recent project in the
 * configuration. Each link calls the MainForm that hosts the dock panel, then closes the page.
 * MainWindow is looked up only when a link is clicked, through DockPanel.FindForm, so the page
 * must be docked in a panel by then.
 */
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Start page: a new project, or one of the recently opened ones.
    /// </summary>
    public class StartUp : DockContent
    {
        public StartUp()
        {
            Text = "Start";
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(20) };
            panel.Controls.Add(new Label { Text = "CANdef", AutoSize = true, Font = new Font(Font.FontFamily, 16f, FontStyle.Bold) });

            LinkLabel newProject = new LinkLabel { Text = "New project", AutoSize = true };
            newProject.LinkClicked += (s, e) => { MainWindow.NewProject(); Close(); };
            panel.Controls.Add(newProject);

            panel.Controls.Add(new Label { Text = "Recent projects", AutoSize = true, Margin = new Padding(0, 16, 0, 4) });
            foreach (ProjectDetails project in Configuration.Instance.Config.RecentProjects)
            {
                // The path is copied into a local for each project, so each link's handler keeps
                // and loads its own file.
                string file = project.ProjectFile;
                LinkLabel link = new LinkLabel { Text = project.ProjectName + "  (" + file + ")", AutoSize = true };
                link.LinkClicked += (s, e) => { MainWindow.LoadProject(file); Close(); };
                panel.Controls.Add(link);
            }
            Controls.Add(panel);
        }

        MainForm MainWindow
        {
            // Null when the dock panel's form is not a MainForm; the link handlers call it without
            // a check.
            get { return DockPanel.FindForm() as MainForm; }
        }
    }
}
