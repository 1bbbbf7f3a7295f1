/*
 * Holds the application's settings: dock placement and visibility for four docked windows, the
 * main window's bounds, a startup flag, recent projects, logging configuration text, the CAN
 * definition import mode and the tag repository path. The constructor fills in first-run defaults,
 * which Configuration writes out as XML when no settings file exists yet. Setting Repository
 * raises RepositoryChanged with the new path, so listeners can follow the path without polling.
 */
using System.Collections.Generic;
using com.callevio.joy.tag;

namespace com.callevio.joy.candef {
    public class ConfigData {
        public enum eDockStyle {
              LEFT, RIGHT, BOTTOM, TOP, MIDDLE
        };

        public enum eImportCANDefition {
            ADD_ALL, ADD_MISSING
        };

        /// <summary>
        /// Raised only from the Repository setter, with the stored path as its argument; it fires
        /// on every assignment, even when the value is unchanged.
        /// </summary>
        public event RepositoryChange_Handler RepositoryChanged;

        private string _Repository;

        // Tag Definitions
        private string _RSEKeyLocation;

        // Main Windows settings
        private WindowDetails _ProjectWindow;
        private WindowDetails _CANDefinitionWindow;
        private WindowDetails _NotificationWindow;
        private WindowDetails _LayoutWindow;
        private WindowSettings _MainWindow;
        private bool _ShowStartup;
        /// <summary>
        /// Index 0 is the most recently opened project; Configuration.AddRecentProject moves
        /// repeats to the front and trims the list to five entries.
        /// </summary>
        private List<ProjectDetails> _RecentProjects;
        private string _log4net;

        private eImportCANDefition _ImportCANDefinition;
        
        // .ctor
        public ConfigData() {
            // Defaults to true, so a fresh configuration starts with the startup behaviour turned
            // on.
            ShowStartup = true;
            RecentProjects = new List<ProjectDetails>();

            WindowCANDefinition = new WindowDetails();
            WindowProject = new WindowDetails();
            WindowNotification = new WindowDetails();
            WindowLayout = new WindowDetails();
            // First-run layout (the fallbacks in MainForm never run, since these are never null).
            WindowCANDefinition.DockStyle = WeifenLuo.WinFormsUI.Docking.DockState.Document;
            // Only the CAN definition and notification windows are made visible here; the project
            // and layout windows keep whatever visibility WindowDetails starts with.
            WindowCANDefinition.Visible = true;
            WindowProject.DockStyle = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
            WindowNotification.DockStyle = WeifenLuo.WinFormsUI.Docking.DockState.DockBottom;
            WindowNotification.Visible = true;
            WindowLayout.DockStyle = WeifenLuo.WinFormsUI.Docking.DockState.DockBottom;

            // Without these values a first run would start from a zero-sized window at the origin;
            // 1024 by 768 at (10, 10) gives a usable default.
            MainWindow = new WindowSettings();
            MainWindow.X = 10;
            MainWindow.Y = 10;
            MainWindow.Width = 1024;
            MainWindow.Height = 768;
            // Set explicitly because the enum's zero value, and so the field's implicit default,
            // is ADD_ALL.
            ImportCANDefinition = eImportCANDefition.ADD_MISSING;
        }

        public string RSEKeyLocation {
            get { return _RSEKeyLocation; }
            set { _RSEKeyLocation = value; }
        }

        /* Window settings */

        public WindowDetails WindowProject {
            get { return _ProjectWindow; }
            set { _ProjectWindow = value; }
        }

        public WindowDetails WindowCANDefinition  {
            get { return _CANDefinitionWindow; }
            set { _CANDefinitionWindow = value; }
        }

        // Window settings for Error/Warning dock
        public WindowDetails WindowNotification {
            get { return _NotificationWindow; }
            set { _NotificationWindow = value; }
        }

        public WindowDetails WindowLayout {
            get { return _LayoutWindow; }
            set { _LayoutWindow = value; }
        }

        // Main window settings
        public WindowSettings MainWindow {
            get { return _MainWindow; }
            set { _MainWindow = value; }
        }

        public bool ShowStartup {
            get { return _ShowStartup; }
            set { _ShowStartup = value; }
        }

        // Recent projects
        public List<ProjectDetails> RecentProjects {
            get { return _RecentProjects; }
            set { _RecentProjects = value; }
        }

        // Log4Net configuration settings
        public string log4net {
            get { return _log4net; }
            set { _log4net = value; }
        }

        
        // Default import of CAN Definition mode.
        public eImportCANDefition ImportCANDefinition {
            get { return _ImportCANDefinition; }
            set { _ImportCANDefinition = value; }
        }

        /**
         * The PATH to the repository which stores the Tag XML files.
         */
        public string Repository {
            get { return _Repository; }
            set {
                this._Repository = value;
                // The event is null when nothing has subscribed, so invoking it unguarded would
                // throw.
                if (RepositoryChanged != null) {
                    RepositoryChanged(_Repository);
                }
            }
        }


    }
}
