/*
 * Holds process-wide settings: the running assembly's directory, stagger and interval times that
 * Program fills from config, and an administrator-role check; constructing an instance makes that
 * directory the current directory.
 */
using System;
using System.Reflection;
using System.IO;
using System.Security.Principal;

namespace DiagnosticService
{
	public class AppDetails
	{
		public static string app_directory = Path.GetDirectoryName (new Uri (Assembly.GetExecutingAssembly().CodeBase).LocalPath);
		public static int StaggerTime { get; set; }
		public static int IntervalTime { get; set; }

		public AppDetails()
		{
			Directory.SetCurrentDirectory (app_directory);
		}

		public bool isAdminRunning()
		{
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			WindowsPrincipal principal = new WindowsPrincipal(identity);
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}
	}
}
