/*
 * Runs the service's lifecycle: start brings up database persistence, one SNMP harvester per
 * stored machine, the broker subscribers and publishers, job scheduling and the machine cleaner,
 * in that order, and stop disposes whatever was created. Static settings such as broker host and
 * port and the shared logger are filled in by Program before start runs. The order matters:
 * harvesters are built from database rows, and the broker must be connected before pings are let
 * through.
 */
using System;
using System.IO;
using System.Threading;
using ActiveMqManager;
using Apache.NMS;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework.Config;
using DiagnosticService.RequestHandlers;
using DiagnosticService.Scheduling;
using DiagnosticSharedModels.Requests;
using System.Linq;

namespace DiagnosticService
{
	public class DFService
	{
		public static log4net.ILog logger {get;set;}
		public static string MqServerHost {get;set;}
		public static string MqServerPort {get;set;}
		public static string DataloggerServiceHost {get;set;}
		public static string DataloggerServicePort {get;set;}
		private Manager mq_manager;
		private JobRunner job_runner;
		private FrontendCleaner frontend_cleaner;
		private MachineCleaner machine_cleaner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagnosticService+DFService"/> class.
		/// </summary>
		public DFService()
		{
		}

		/// <summary>
		/// Starts and completely intializes the service.
		/// </summary>
		public void start()
		{
			// Any failure is logged as fatal and rethrown so the host sees the service fail to
			// start.
			try {
				logger.Info("Setting up sub-services...");
				//Setup db persistence

				setupDiagDB ();
				setupSnmpHarvesters ();

				//Setup mq connection
				setupMq();

				setupScheduling ();

				machine_cleaner = new MachineCleaner ();
				
			} catch(Exception ex) {
				logger.Fatal("DFService cannot recover from this. Error was: " + ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Stops and completely kills memory of all started sub-services.
		/// </summary>
		public void stop()
		{
			// Null checks let stop run after a start that failed part way.
			if (mq_manager != null)
				mq_manager.Dispose ();

			foreach (SnmpHarvester harvester in SnmpHarvester.ActiveHarvesters.Values)
				harvester.Dispose ();

			if (job_runner != null)
				job_runner.Dispose ();

			if (frontend_cleaner != null)
				frontend_cleaner.Dispose ();

			if (machine_cleaner != null)
				machine_cleaner.Dispose ();
		}


		private void setupDiagDB ()
		{
			logger.Info ("Setting up DB persistence with Castle ActiveRecord");
			try {
				// The config path is the directory text read from AppDir.config, resolved against
				// the current directory, plus a fixed two-level subfolder and castlefig.xml.
				XmlConfigurationSource source = new XmlConfigurationSource (System.IO.Path.Combine(System.IO.File.ReadAllText("AppDir.config").Trim(),System.IO.Path.Combine("Veltrano", "DiagnosticService"), "castlefig.xml"));
				// Every record type used later must be registered here before any FindAll or
				// Update call on it.
				ActiveRecordStarter.Initialize (source,
					typeof(DiagnosticService.DB.Machine), 
					typeof(DiagnosticService.DB.ScriptTest),
					typeof(DiagnosticService.DB.ScriptTestResult),
					typeof(DiagnosticService.DB.RegisteredOid),
					typeof(DiagnosticService.DB.SNMPStaticCurrVal),
					typeof(DiagnosticService.DB.SNMPStaticChangeVal),
					typeof(DiagnosticService.DB.Schedule),
					typeof(DiagnosticService.DB.MachineTestSchedule)
				);

				// Every stored machine starts offline; pings handled by PingListener mark machines
				// online again.
				foreach(var mach in DiagnosticService.DB.Machine.FindAll())
				{
					mach.IsOnline = false;
					mach.Update();
				}

			} catch (Exception ex) {
				logger.Error ("Failed to setup persistence. Error read: " + ex.Message);
				throw ex;
			}
		}

		private void setupSnmpHarvesters()
		{
			logger.Info ("Setting up SNMP harvesters.");
			SnmpManager.snmp_init ();
			var all_present_machines = DiagnosticService.DB.Machine.FindAll ().ToList ();
			foreach (DiagnosticService.DB.Machine machine in all_present_machines) {
				// A harvester exists for every stored machine so later code can index
				// ActiveHarvesters by machine ID; only machines still flagged online are started.
				SnmpHarvester.ActiveHarvesters [machine.ID] = new SnmpHarvester (machine);
				if (machine.IsOnline)
				{
					logger.Debug ("Machine: " + machine.Type + " " + machine.Model + " " + machine.Serial + " already online... starting harvester.");
					SnmpHarvester.ActiveHarvesters [machine.ID].Start ();
				}
			}
		}

		private void setupMq()
		{
			Guid guid = Guid.NewGuid ();
			// A fresh GUID gives each service run a distinct client name on the broker.
			mq_manager = new Manager (MqServerHost,MqServerPort,"Server-" + guid);
			FrontendRegisterHandler.MqManager = mq_manager;

			frontend_cleaner = new FrontendCleaner ();

			//Set up ping listener
			QueueSubscriber ping_subscriber = new QueueSubscriber ("Ping", PingListener.OnPing);
			mq_manager.AddSubscriber (ping_subscriber);

			//Set up mes test req listener
			QueueSubscriber reqtest_subscriber = new QueueSubscriber ("ReqTest", ReqTestListener.OnReqTest);
			mq_manager.AddSubscriber (reqtest_subscriber);

			//Set up results listener
			QueueSubscriber results_subscriber = new QueueSubscriber ("Results", ResultListener.OnResult);
			mq_manager.AddSubscriber (results_subscriber);

			//Set up connection listening on the broker...
			TopicSubscriber connection_subscriber = new TopicSubscriber ("ActiveMQ.Advisory.Connection", ConnectionListener.OnConnectionMessage);
			mq_manager.AddSubscriber (connection_subscriber);


			//Set up frontend listener
			QueueSubscriber frontend_subscriber = new QueueSubscriber ("Backend", FrontendListener.onMessageFromFrontend);
			mq_manager.AddSubscriber (frontend_subscriber);
            
			
			FrontendListener.Replier = new QueuePublisher ("Frontend");
            mq_manager.AddPublisher(FrontendListener.Replier);

			ReqTestListener.Replier = new QueuePublisher ("ReqTest");
			mq_manager.AddPublisher (ReqTestListener.Replier);

			TestSendingHandler.TestRequester = new QueuePublisher ("Tests");
			mq_manager.AddPublisher (TestSendingHandler.TestRequester);
            
            try
            {
                mq_manager.Connect();
                // ShouldFlushPings starts true, so pings arriving during setup are discarded;
                // after a 4 ms wait it is cleared and pings are processed.
                Thread.Sleep(4);
                PingListener.ShouldFlushPings = false;
            }
            catch (NMSConnectionException ex)
            {
                throw ex;
            }
		}

		public void setupScheduling()
		{
			logger.Info ("Setting up scheduling");
			// Handlers keep a back reference to the first service that set them; later calls leave
			// it unchanged.
			if (ReqDeleteMachineHandler.service == null)
				ReqDeleteMachineHandler.service = this;

			if (ReqEditScriptTest.service == null)
				ReqEditScriptTest.service = this;

			if (ReqUpsertScheduleHandler.service == null)
				ReqUpsertScheduleHandler.service = this;

			if (ReqDeleteScheduleHandler.service == null)
				ReqDeleteScheduleHandler.service = this;

			// setupScheduling is public and may run again; the previous JobRunner is disposed
			// before ResultListener is pointed at the new one.
			if (job_runner != null)
				job_runner.Dispose ();

			job_runner = new JobRunner();
			ResultListener.JobRunner = job_runner;
		}
	}
}
