namespace SurfaceLogging
{
    using System.IO;
    using System.Linq;
    using log4net;
    using Topshelf;

    /// <summary>
    /// Contains Main entrypoint for application.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Main entry point to Program.
        /// </summary>
        /// <param name="args">Application arguments</param>
        private static void Main(string[] args)
        {
            // Add path to filename in log4net properties
            string filename = File.ReadLines(PathUtils.GetAppConfig()).First() + "surfacelogging";
            // This must be set before log4net reads its configuration, so the layout can resolve
            // the LogFileName property.
            GlobalContext.Properties["LogFileName"] = filename;

            // Create and start Topshelf host
            HostFactory.Run(host => 
            {
                // Changing the service name makes installs under the old name separate services.
                host.SetServiceName("SurfaceLoggingService");
                host.SetDisplayName("Surface Logging Service");
                host.SetDescription("An application which logs can bus messages decoded from datalogger");
                host.StartAutomatically();
                host.Service<SurfaceLoggingService>();
            }
            );
        }
    }
}
