/*
 * Handles machine heartbeats on the Ping queue: each ping identifies a machine by type, model and
 * serial, creates or refreshes its database record, keeps its SNMP harvester running on the
 * reported addresses, and then sends the machine list to every registered frontend. Pings are
 * ignored until DFService clears ShouldFlushPings after connecting.
 */
using System;
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;
using DiagnosticService.DB;
using System.Linq;
using DiagnosticService.RequestHandlers;

namespace DiagnosticService
{
	public static class PingListener
	{
		private static bool should_flush_pings = true;
		public static bool ShouldFlushPings {
			get {
				return should_flush_pings;
			}
			set {
				should_flush_pings = value;
			}
		}

		public static void OnPing(IMessage message)
		{
            if (ShouldFlushPings)
                return;

			// Only exact ActiveMQBytesMessage instances are processed; the machine data travels in
			// message properties, not the body.
			if (message.GetType () == typeof(ActiveMQBytesMessage))
			{
				ActiveMQBytesMessage pingmsg = (ActiveMQBytesMessage)message;

				//Get machine properties out...
				string model, type, serial, ethernet_ip, wireless_ip;
				try{
					model = pingmsg.Properties.GetString ("M_MODEL");
					type = pingmsg.Properties.GetString ("M_TYPE");
					serial = pingmsg.Properties.GetString ("M_SERIAL");
					ethernet_ip = pingmsg.Properties.GetString ("E_IP_Address");
					wireless_ip = pingmsg.Properties.GetString ("W_IP_Address");
				}catch(Exception ex){
					// A missing or unreadable property drops the whole ping.
					DFService.logger.Error ("Ill-formed ping message. Failed to retrieve M_MODEL, M_TYPE, M_SERIAL, E_IP_Address, W_IP_Address.");
					return;
				}

				var machine_with_id = Machine.FindBySpecs (type, model, serial);

				// Same id derivation as ConnectionListener, so a later disconnect advisory can
				// find this machine by PipeId.
				string[] id = pingmsg.ProducerId.ConnectionId.Split(new Char[] { ':' })[1].Split(new Char[] { '-' });
				string connection_id = id [id.Length - 3] + "-" + id [id.Length - 2];

				if (machine_with_id == null) {
					Machine mach = new Machine (type, model, serial,connection_id, ethernet_ip, wireless_ip, DateTime.Now);
					mach.Create();
					SnmpHarvester.ActiveHarvesters[mach.ID] = new SnmpHarvester(mach);
					SnmpHarvester.ActiveHarvesters[mach.ID].Start();
				} else {

					// The harvester is started only on the offline-to-online transition, relying
					// on the entry created at startup or on the first ping.
					if(!machine_with_id.IsOnline){
						SnmpHarvester.ActiveHarvesters[machine_with_id.ID].Start();
					}

					machine_with_id.PipeId = connection_id;
					machine_with_id.LastOnline = DateTime.Now;
					machine_with_id.IsOnline = true;
					machine_with_id.EthernetIp = ethernet_ip;
					machine_with_id.WirelessIp = wireless_ip;
					machine_with_id.Update ();

					// An address change restarts the harvester with the new preferred (ethernet)
					// and alternate (wireless) IPs.
					if(ethernet_ip != SnmpHarvester.ActiveHarvesters[machine_with_id.ID].PreferredIp || wireless_ip != SnmpHarvester.ActiveHarvesters[machine_with_id.ID].AlternateIp){
						SnmpHarvester.ActiveHarvesters[machine_with_id.ID].Stop();
						SnmpHarvester.ActiveHarvesters[machine_with_id.ID].PreferredIp = ethernet_ip;
						SnmpHarvester.ActiveHarvesters[machine_with_id.ID].AlternateIp = wireless_ip;
						SnmpHarvester.ActiveHarvesters[machine_with_id.ID].Start();
					}
				}

				ReqMachineHandler.PublishMachineModels(FrontendRegisterHandler.FrontendGuids.Keys.ToList());
			}
		}
	}
}
