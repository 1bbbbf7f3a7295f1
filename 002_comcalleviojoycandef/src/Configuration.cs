using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using log4net;

namespace com.callevio.joy.candef {
    /// <summary>
    /// This class converts ConfigData into XML and visa versa.
    /// 
    /// ConfigData is now separated from this class and has its own file
    /// so it can be referenced by other classes without hitting a circular
    /// dependency.
    /// </summary>
    class Configuration {
        /// <summary>
        /// Upper bound on RecentProjects after AddRecentProject. Index 0 is the newest entry and
        /// index 4 the oldest.
        /// </summary>
        private static readonly int MAX_PROJ_HISTORY = 5;
        private static readonly int MAX_LIST_PROJ_HISTORY = MAX_PROJ_HISTORY - 1;


        static readonly ILog logger = LogManager.GetLogger(typeof(Configuration));
        /// <summary>
        /// Single shared instance, built once when the type initializes. It starts with default
        /// ConfigData until InitializeFromFile replaces it.
        /// </summary>
        static readonly Configuration _Config = new Configuration();
        private ConfigData _Configuration;

        private String _ConfigFile;

        /// <summary>
        /// Create a default instance of ConfigData.
        /// </summary>
        private Configuration() {
            this.Config = new ConfigData();
        }
        /* Static */

	    public static Configuration Instance {
		    get { return _Config; }
	    }

        /// <summary>
        /// Read in the Configuration XML file and then deserializes it into the
        /// associated classes.
        /// </summary>
        /// <param name="file">Full path to the Configuration XML</param>
        public static void InitializeFromFile(String file) {
            XmlSerializer s = new XmlSerializer(typeof(ConfigData));

            bool use_default_config = false;
            
            // Only a successful read or default write sets ConfigFile. Save() depends on that.
            try {
                using (StreamReader sr = new StreamReader(file)) {
                    ConfigData config = (ConfigData)s.Deserialize(sr);

                    // Force the use of this configuration instead.
                    Instance.Config       = config;
                    Instance.ConfigFile  = file;

                }
            } catch (FileNotFoundException) {
                logger.Warn("Application configuration not found. Generating default settings.");
                use_default_config = true;
            } catch (InvalidOperationException ioe) {
                logger.Error("Configuration file format incorrect.");
                throw ioe;
            }

            // We'll do this outside the Try..catch block. If SaveToFile 
            // throws an exception, we don't really want to report that we couldn't
            // find the Configuration File.
            if (use_default_config) {
                SaveToFile(file);
                Instance.ConfigFile = file;
            }
        }

        /// <summary>
        /// Writes the current configuration to any path without changing ConfigFile.
        /// </summary>
        public static void SaveToFile(String file) {
            XmlSerializer s = new XmlSerializer(typeof(ConfigData));

            try {
                using (TextWriter writer = new StreamWriter(file)) {
                     s.Serialize(writer,Instance.Config);
                }
            } catch (IOException ioe) {
                throw ioe;
            }
        }

        public static void Save() {
            // Save needs a path recorded by a successful InitializeFromFile. Without one it throws
            // instead of guessing a location.
            if (Instance.ConfigFile != null) {
                XmlSerializer s = new XmlSerializer(typeof(ConfigData));

                try {
                    using (TextWriter writer = new StreamWriter(Instance.ConfigFile)) {
                        s.Serialize(writer, Instance.Config);
                    }
                } catch (IOException ioe) {
                    throw ioe;
                }
            } else {
                throw new Exception("Configuration never loaded from file.");
            }
            
        }

        /* Instance */
        public ConfigData Config {
            get { return _Configuration; }
            set { _Configuration = value; }
        }

        public String ConfigFile {
            get { return _ConfigFile; }
            set { _ConfigFile = value; }
        }

        /* Utility Methods */
        /// <summary>
        /// Keep track of the most recently opened projects.
        /// </summary>
        /// <param name="details">Project details of the currently opened project.</param>
        public void AddRecentProject(ProjectDetails details) {
            // Projects are treated as the same when their ToMD5 values match, not when the objects
            // are the same.
            string hash = details.ToMD5();

            // Look for the MRU project. If it already exists, remove it.
            foreach (ProjectDetails pd in Config.RecentProjects) {
                if (pd.ToMD5() == hash)
                {
                    // Removing inside the foreach is allowed only because of the break that
                    // follows. Continuing to enumerate after the change would throw.
                    Config.RecentProjects.Remove(pd);
                    break;
                }
            }

            // Always insert at 0 so the index refers to recency.
            Config.RecentProjects.Insert(0, details);
            // Any items greater than MAX_LIST_PROJ_HISTORY should be removed. 
            // After this, list of projects is always 0..MAX_LIST_PROJ_HISTORY.
            if (Config.RecentProjects.Count > MAX_PROJ_HISTORY)
                Config.RecentProjects.RemoveAt(MAX_PROJ_HISTORY);
        }



        /// <summary>
        /// Search the RecentlyOpenedProjects list for the project whose filename matches the given
        /// filename. 
        /// </summary>
        /// <param name="fileName">File name for the desired project.</param>
        /// <returns></returns>
        public ProjectDetails FindProjectFor(string fileName) {
            ProjectDetails pd = null;
            foreach (ProjectDetails project in Config.RecentProjects) {
                if (project.ProjectFile == fileName) {
                    pd = project;
                    break;
                }
            }
            return pd;
        }
    }
}
