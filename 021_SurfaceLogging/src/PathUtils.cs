namespace SurfaceLogging
{
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Class that handles the path of the current executing Assembly.
    /// </summary>
    public class PathUtils
    {
        /// <summary>
        /// Variable holding the working directory of the Assembly.
        /// </summary>
        private static string _WorkingDirectory = null;

        /// <summary>
        /// Gets the path of the current executing assembly.
        /// </summary>
        /// <returns>Returns a string containing the path of the current executing assembly.</returns>
        public static string WorkingDirectory()
        {
            // The directory is computed on first call and cached for the process lifetime, so
            // later calls skip the reflection lookup; the check is not synchronized.
            if (_WorkingDirectory == null)
            {
                _WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }

            return _WorkingDirectory;
        }

        /// <summary>
        /// Gets the filepath of the configuration file.
        /// </summary>
        /// <returns>Returns a string with the filepath of the configuration file.</returns>
        public static string GetAppConfig()
        {
            // The config file must sit beside the assembly, e.g. "C:\Svc" gives
            // "C:\Svc\AppDir.config".
            return Path.Combine(WorkingDirectory(), "AppDir.config");
        }
    }
}
