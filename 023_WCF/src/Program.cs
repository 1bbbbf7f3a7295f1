/*
 * Hosts DataLoggerService as a Windows service through Topshelf, which builds one instance and
 * calls its start and stop methods when the host starts and stops.
 */
using System;
using System.Security.Principal;
using Pluralsight.Crypto;
using Topshelf;

namespace WCF
{
	public class Program
	{
		private static readonly string OVERHEAD_FOLDER = "JOY";
		private static readonly string PRODUCT_FOLDER = "DataLogger";
		private static string PROJECT_CONFIG_FILE = "";

		static void Main(string[] args)
		{
			try
			{
				// Run blocks until the host shuts down, so Main returns only after the service
				// stops.
				Topshelf.HostFactory.Run(x =>   
				{
					x.Service<DataLoggerService>(c =>
					{
						c.SetServiceName("DataLoggerService");
						c.ConstructUsing(() => new DataLoggerService());
						c.WhenStarted(d => d.start());
						c.WhenStopped(d => d.stop()); 
					});
                    x.SetEventTimeout(TimeSpan.FromMinutes(5));
					// The service runs under the LocalSystem account.
					x.RunAsLocalSystem();                       
				
					x.SetDescription("DataLoggerService");        
					x.SetDisplayName("DataLoggerService");        
					x.SetServiceName("DataLoggerService");       
				});
			}
			catch (Exception)
			{
			}

		}
	}
}
