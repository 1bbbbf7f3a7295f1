/*
 * Entry point: loads the admin XML config, requires administrator rights, applies config values to
 * logging, timing and broker settings, then hands the DFService lifecycle to Topshelf. Each stage
 * that fails writes to standard error and exits with code 1, since logging may not exist yet.
 */
using System;
using System.IO;
using ActiveMqManager;
using System.Xml;
using Topshelf;
using Topshelf.Log4Net;

namespace DiagnosticService
{
	/// <summary>
	/// Main executed class.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Sub-path that LoggingSetup joins to the application data folder when looking for
		/// log4net.xml.
		/// </summary>
		public static string appdata_confpath = Path.Combine ("Veltrano", "DiagnosticService");

		/// <summary>
		/// Constructing AppDetails sets the current directory to the application directory.
		/// </summary>
		private static AppDetails app_details = new AppDetails();
		public static AppDetails App_Details {
			get {
				return app_details;
			}
			private set {
				app_details = value;
			}
		}

		public static XmlNodeList admin_config_nodes;

		private static log4net.ILog logger;

		static void Main(string[] args)
		{
			//Load in admin config data... Falling back to the local configuration file if it cannot be loaded...
			try
			{
				var config_doc = new XmlDocument();
                try{
                    // The primary config lives under the directory named in AppDir.config; if that
                    // cannot be read or parsed, DiagnosticService.config in the current directory
                    // is tried instead.
                    config_doc.Load(Path.Combine(File.ReadAllText("AppDir.config").Trim(),Path.Combine("Veltrano", "DiagnosticService"), "DiagnosticService.config"));
                }catch (Exception){
                    config_doc.Load("DiagnosticService.config");
                }
                // Every configuration element is read; when several set the same key, the later
                // one wins.
                admin_config_nodes = config_doc.GetElementsByTagName("configuration");
			}catch (Exception ex){
				Console.Error.WriteLine ("Failed to load the admin config file. This requires a developers intervention." + ex.Message);
				Environment.Exit (1);
			}




			// Checked before logging is configured, so a refusal only reaches standard error.
			if (!app_details.isAdminRunning()) {
				Console.Error.WriteLine("Have to abort, service must be run with administrative priviledges.");
				Environment.Exit(1);
			}

			try{

				bool is_log_dir_variable_defined = false;

				foreach (XmlNode admin_config_node in admin_config_nodes)
				{
					
					if (admin_config_node ["LogFileDir"] != null)
					{
						// Logging is configured each time a node has LogFileDir, with the log
						// named DiagnosticService.
						LoggingSetup.setup(app_details, admin_config_node ["LogFileDir"].InnerText,"DiagnosticService");
						is_log_dir_variable_defined = true;	
					}

					// Int32.Parse throws on non-numeric text, which lands in the catch below and
					// exits.
					if (admin_config_node ["Stagger"] != null)
						AppDetails.StaggerTime = Int32.Parse (admin_config_node ["Stagger"].InnerText);

					if (admin_config_node ["Intervals"] != null)
						AppDetails.IntervalTime = Int32.Parse (admin_config_node ["Intervals"].InnerText);

					if (admin_config_node ["MqServerHost"] != null)
						DFService.MqServerHost = admin_config_node ["MqServerHost"].InnerText;

					if (admin_config_node ["MqServerPort"] != null)
						DFService.MqServerPort = admin_config_node ["MqServerPort"].InnerText;

					if (admin_config_node ["DataloggerServiceHost"] != null)
						DFService.DataloggerServiceHost = admin_config_node ["DataloggerServiceHost"].InnerText;

					if (admin_config_node ["DataloggerServicePort"] != null)
						DFService.DataloggerServicePort = admin_config_node ["DataloggerServicePort"].InnerText;
				}


				// LogFileDir is the only key enforced; missing broker settings are not checked
				// here.
				if (!is_log_dir_variable_defined)
				{
					throw new Exception ("LogFileDir is not configured in the configuration file. This requires developer intervention");
				}

				// The logger is fetched only after XmlConfigurator has run, then shared with
				// DFService as its static logger.
				logger = log4net.LogManager.GetLogger(typeof(DFService));
				DFService.logger = logger;
				logger.Info ("The logger has successfully been set up.");
			}catch(Exception ex){
				Console.Error.WriteLine ("Failed to setup logging and user configuration for the service. " + ex.Message + ". Aborting...");
				Environment.Exit (1);
			}

			try{
				// Topshelf builds DFService and calls start and stop on it, running as LocalSystem
				// under the service name DFService.
				HostFactory.Run (host_settings =>
				               {
					host_settings.UseLog4Net();
					host_settings.Service<DFService> (service_settings =>
					                                      {
						service_settings.ConstructUsing (() => new DFService ());
						service_settings.WhenStarted (d => d.start ());
						service_settings.WhenStopped (d => d.stop ());
					});

					host_settings.RunAsLocalSystem ();
					host_settings.SetDescription ("The Veltrano Diagnostic Framework Service manages diagnostic tests from Veltrano machines and communicates to the frontends.");
					host_settings.SetDisplayName ("DFService");
					host_settings.SetServiceName ("DFService");
				});
			}catch(Exception ex){
				Console.Error.WriteLine ("Failed to configure service: " + ex.Message);
				Environment.Exit (1);
			}





		}
	}
}
