/*
 * Holds fixed version and build-date strings, reached through one shared instance.
 */
using System;

namespace com.callevio.joy.TagViewer
{
    public class BuildInfo
    {
        public static BuildInfo Instance
        {
            get { return _Instance; }
        }


        string _Version;
        string _BuildDate;

        public string Version { get { return _Version; } }
        public string BuildDate { get { return _BuildDate; } }

        /// <summary>
        /// The static initializer runs before Instance is first read, so Instance never returns
        /// null.
        /// </summary>
        static readonly BuildInfo _Instance = new BuildInfo();

        /// <summary>
        /// Private, so this class alone creates instances; the values are set once here and never
        /// changed.
        /// </summary>
        BuildInfo()
        {
            _Version = "1.6.3";
            _BuildDate = "2014-04-25";
        }
    }
}
