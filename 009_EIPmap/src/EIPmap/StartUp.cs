/*
 * Start page built from the stored configuration. It shows a "Recent projects" heading with one
 * ProjectLink per entry in RecentProjects, in list order. A check box writes ShowStartup back into
 * the same configuration as soon as it is toggled. Clicking a link asks the open form named
 * "MainForm" to load that project's file.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using com.callevio.joy.eipmap;

namespace EIPmap
{
    /// <summary>
    /// Start page: the recent projects as links that open them, and whether to show this page at
    /// start up.
    /// </summary>
    public class StartUp : DockContent
    {
        public StartUp()
        {
            Text = "Start";
            FlowLayoutPanel links = new FlowLayoutPanel();
            links.Dock = DockStyle.Fill;
            links.FlowDirection = FlowDirection.TopDown;
            links.Controls.Add(new Label { Text = "Recent projects", AutoSize = true });
            // An empty recent list leaves only the heading.
            foreach (ProjectDetails details in Configuration.Instance.Config.RecentProjects)
            {
                ProjectLink link = new ProjectLink(details);
                link.AutoSize = true;
                link.LinkClicked += ProjectLink_LinkClicked;
                links.Controls.Add(link);
            }

            CheckBox showStartup = new CheckBox();
            showStartup.Text = "Show at start up";
            showStartup.AutoSize = true;
            showStartup.Dock = DockStyle.Bottom;
            showStartup.Checked = Configuration.Instance.Config.ShowStartup;
            // Each toggle writes into the in-memory configuration; this form does not save it to
            // disk.
            showStartup.CheckedChanged += (s, e) => Configuration.Instance.Config.ShowStartup = showStartup.Checked;

            Controls.Add(links);
            Controls.Add(showStartup);
        }

        private void ProjectLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The main form is looked up by name among the open forms; when none is open under
            // that name, the click does nothing.
            MainForm main = Application.OpenForms["MainForm"] as MainForm;
            if (main != null)
            {
                // The sender is the clicked ProjectLink, so its project supplies the file to load.
                main.LoadProject((sender as ProjectLink).Project.ProjectFile);
            }
        }
    }
}
