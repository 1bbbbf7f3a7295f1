/*
 * Periodically deregisters frontends not heard from for over an hour, using the last-seen times
 * that FrontendListener refreshes.
 */
using System;
using System.Threading;
using System.Linq;
using DiagnosticService.RequestHandlers;

namespace DiagnosticService
{
	public class FrontendCleaner : IDisposable
	{
		private Timer clean_timer;
		private bool disposedValue = false;

		public FrontendCleaner ()
		{
			// Fires at once, then every 5 minutes; keys are copied to a list under FrontendLock so
			// DeregisterFrontend can change the dictionary mid-loop. Example: a frontend last seen
			// 61 minutes ago is removed, one seen 59 minutes ago is kept.
			clean_timer = new Timer (e => {
				lock(FrontendRegisterHandler.FrontendLock){
					var guids_to_remove = FrontendRegisterHandler.FrontendGuids.Keys.ToList();
					foreach(string k in guids_to_remove){
						var time_delta = DateTime.Now - FrontendRegisterHandler.FrontendGuids[k];

						if(time_delta > TimeSpan.FromHours(1)){
							//Time to go... This is the kill frontend functionality...
							FrontendRegisterHandler.DeregisterFrontend(k);
						}
					}
				}
			},null,0,(int)TimeSpan.FromMinutes(5).TotalMilliseconds);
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
