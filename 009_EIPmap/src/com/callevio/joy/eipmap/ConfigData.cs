/*
 * Holds the user settings that Configuration reads from and writes to XML: the startup flag,
 * recent projects, main window bounds, the layout of four dockable windows and a few options.
 */
using System.Collections.Generic;
using WeifenLuo.WinFormsUI.Docking;

namespace com.callevio.joy.eipmap
{
    public class ConfigData
    {
        /// <summary>
        /// Sets defaults so a new config is usable as is. XmlSerializer calls this constructor
        /// before reading elements, so anything missing from the file keeps these values.
        /// </summary>
        public ConfigData()
        {
            ShowStartup = true;
            RecentProjects = new List<ProjectDetails>();

            WindowEIPMapping = new WindowDetails();
            WindowProject = new WindowDetails();
            WindowNotification = new WindowDetails();
            WindowLayout = new WindowDetails();
            MainWindow = new WindowSettings();

            //defaults
            MainWindow.X = 10;
            MainWindow.Y = 10;
            MainWindow.Width = 1024;
            MainWindow.Height = 768;
            // The mapping window opens as a document tab, the project window docks left, and the
            // notification and layout windows dock at the bottom.
            WindowEIPMapping.DockStyle = DockState.Document;
            WindowProject.DockStyle = DockState.DockLeft;
            WindowNotification.DockStyle = DockState.DockBottom;
            WindowLayout.DockStyle = DockState.DockBottom;
        }

        /// <summary>
        /// Stays null unless read from the file; RestrictOnByteBoundry likewise starts false.
        /// </summary>
        public string RSEKeyLocation
        {
            get;
            set;
        }

        public WindowDetails WindowProject
        {
            get; set;
        }

        public WindowDetails WindowEIPMapping
        {
            get; set;
        }

        public WindowDetails WindowNotification
        {
            get; set;
        }

        public WindowDetails WindowLayout
        {
            get; set;
        }

        public WindowSettings MainWindow
        {
            get; set;
        }

        public bool ShowStartup
        {
            get;
            set;
        }

        public List<ProjectDetails> RecentProjects
        {
            get;
            set;
        }

        public bool RestrictOnByteBoundry
        {
            get;
            set;
        }

        public string log4net
        {
            get;
            set;
        }
    }
}
