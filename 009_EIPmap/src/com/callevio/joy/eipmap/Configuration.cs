/*
 * Keeps the program's single ConfigData and moves it to and from an XML file. InitializeFromFile
 * replaces it with the file's contents, or writes the defaults out when the file does not exist.
 * SaveToFile writes the current settings back. The recent-project list is kept most recent first
 * and capped at five entries.
 */
using System.IO;
using System.Xml;
using log4net;
using System.Xml.Serialization;

namespace com.callevio.joy.eipmap
{
    internal class Configuration
    {
        private static readonly int MAX_PROJ_HISTORY = 5;
        private static readonly int MAX_LIST_PROJ_HISTORY = MAX_PROJ_HISTORY - 1;

        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(Configuration));
        private static readonly Configuration _Config = new Configuration();

        private Configuration()
        {
            Config = new ConfigData();
        }

        public static Configuration Instance
        {
            get
            {
                return _Config;
            }
        }

        public static void InitializeFromFile(string file)
        {
            XmlSerializer xml = new XmlSerializer(typeof(ConfigData));
            bool needSave = false;
            try
            {
                // The XML reader refuses DTDs instead of processing them and resolves no external
                // resources.
                using (StreamReader sr = new StreamReader(file))
                using (XmlReader reader = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    var data = (ConfigData)xml.Deserialize(reader);
                    Instance.Config = data;
                }
            }
            catch (FileNotFoundException)
            {
                // The instance keeps the defaults from its constructor, and these are then written
                // to the file.
                logger.Warn("Application configuration not found. Generating default settings.");
                needSave = true;
            }
            catch (System.InvalidOperationException e)
            {
                // XmlSerializer reports malformed content as this exception; it is logged and
                // passed on to the caller.
                logger.Error("Configuration file format incorrect.");
                throw e;
            }
            if (needSave)
            {
                SaveToFile(file);
            }
        }

        public static void SaveToFile(string file)
        {
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(ConfigData));
                using (var sr = new StreamWriter(file))
                {
                    xml.Serialize(sr, Instance.Config);
                }
            }
            catch (System.IO.IOException e)
            {
                throw e;
            }
        }

        public ConfigData Config
        {
            get;
            set;
        }


        /// <summary>
        /// Moves a project to the front, first dropping any earlier entry with the same hash. With
        /// five entries and a new project, the list grows to six and the last entry, at index 5, is
        /// removed.
        /// </summary>
        public void AddRecentProject(ProjectDetails details)
        {
            string hash = details.ToMD5();
            foreach (ProjectDetails existing in Config.RecentProjects)
            {
                if (existing.ToMD5() == hash)
                {
                    Config.RecentProjects.Remove(existing);
                    // Leaving the loop right after Remove keeps the enumerator from moving on over
                    // a changed list, which would throw.
                    break;
                }
            }
            Config.RecentProjects.Insert(0, details);
            if (Config.RecentProjects.Count > MAX_PROJ_HISTORY)
            {
                Config.RecentProjects.RemoveAt(MAX_PROJ_HISTORY);
            }
        }

        /// <summary>
        /// Compares file names exactly, case included, and returns null when no recent project
        /// matches.
        /// </summary>
        public ProjectDetails FindProjectFor(string fileName)
        {
            ProjectDetails ret = null;
            foreach (ProjectDetails details in Config.RecentProjects)
            {
                if (details.ProjectFile == fileName)
                {
                    ret = details;
                    break;
                }
            }
            return ret;
        }
    }
}
