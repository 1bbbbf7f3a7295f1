/*
 * Every two minutes, starting at once, marks offline any online machine whose last ping is over 60
 * seconds old and, if any changed, sends the machine list to all registered frontends once.
 */
using System;
using System.Threading;
using System.Linq;
using DiagnosticService.RequestHandlers;
using DiagnosticService.DB;

namespace DiagnosticService
{
	public class MachineCleaner : IDisposable
	{
		private Timer clean_timer;
		private bool disposedValue = false;

		public MachineCleaner ()
		{
			clean_timer = new Timer (e => {
				var now = DateTime.Now;

				bool should_publish = false; 
				var all_machines = Machine.FindAll().ToList();
				foreach(var machine in all_machines){
					// Example: LastOnline 10:00:00 and now 10:01:05 gives 10:01:00 < now, so the
					// machine goes offline; PingListener keeps LastOnline fresh.
					if(machine.LastOnline + TimeSpan.FromSeconds(60) < now && machine.IsOnline){
						machine.IsOnline = false;
						machine.Update();
						should_publish = true;
					}
				}

				if(should_publish){
					ReqMachineHandler.PublishMachineModels(FrontendRegisterHandler.FrontendGuids.Keys.ToList());
				}

			},null,0,(int)TimeSpan.FromMinutes(2).TotalMilliseconds);
		}


		protected virtual void Dispose (bool disposing)
		{
			if (!disposedValue) {
				if (disposing) {
					this.clean_timer.Dispose ();
				}
			}
			disposedValue = true;
		}

		public void Dispose ()
		{
			Dispose (true); 
		}
	}
}
