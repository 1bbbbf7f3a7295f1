/*
 * Starts the TagViewer: sets up basic log4net logging, makes sure the per-user config folder
 * exists, loads the configuration from the file there and runs TagViewerForm.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net.Config;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TagViewer.Tests")]

namespace com.callevio.joy.TagViewer
{
    static class Program
    {
        /// <summary>
        /// The TagViewer's configuration file, %AppData%/Joy/TagViewer/TagViewer.config.
        /// </summary>
        internal static readonly string ConfigFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Joy", "TagViewer", "TagViewer.config");

        [STAThread]
        static void Main()
        {
            BasicConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // CreateDirectory does nothing when the folder already exists, and running it first
            // means the folder is there on a first start.
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            Configuration.InitializeFromFile(ConfigFile);

            Application.Run(new TagViewerForm());
        }
    }
}
