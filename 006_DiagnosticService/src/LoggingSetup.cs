/*
 * Configures log4net from the first log4net.xml found in the application data config folder or the
 * application directory, writing to a log file named after the executable unless a name is given.
 */
using log4net;
using System.Reflection;
using System.IO;
using log4net.Config;
using log4net.Util;
using System;
using System.Collections.Generic;

namespace DiagnosticService
{
	internal class LoggingSetup
	{
		private LoggingSetup ()
		{
		}

		public static void setup(AppDetails app_details, string log_file_dir, string log_file_name = null)
		{
			if (log_file_name == null)
				log_file_name = Path.GetFileNameWithoutExtension(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

			var conf_finder = new ConfigurationFinder ("log4net.xml",new List<string> { Path.Combine (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Program.appdata_confpath),AppDetails.app_directory});
			var file_exists = conf_finder.fileExists ();
			if (!file_exists.Item1)
				throw new Exception ("Could not find log4net.xml");

			// Set before Configure so the XML can refer to LogFilePath; for example directory
			// C:\logs and name DiagnosticService give C:\logs\DiagnosticService.log.
			GlobalContext.Properties ["LogFilePath"] = Path.Combine(log_file_dir,log_file_name + ".log");
			XmlConfigurator.Configure (new FileInfo (file_exists.Item2));
		}
	}
}
