/*
 * Turns broker advisory messages about connections into connect, disconnect or unknown events and
 * acts only on disconnects: the machine whose stored pipe id matches is marked offline, frontends
 * get a refreshed machine list, and its SNMP harvester is stopped. Type checks use exact GetType
 * comparisons, so subclasses of the matched types fall through and the message is ignored.
 */
using System;
using ActiveMqManager;
using Apache.NMS;
using Apache.NMS.ActiveMQ.Commands;
using Apache.NMS.ActiveMQ.Util;
using Apache.NMS.Util;
using System.Linq;

namespace DiagnosticService
{
	public static class ConnectionListener
	{
		public static void OnConnectionMessage (IMessage connection_message)
		{
			if (connection_message.GetType () == typeof(ActiveMQMessage))
			{
				ActiveMQMessage active_connection_message = (ActiveMQMessage)connection_message;
				object data_structure = active_connection_message.DataStructure;

				// Consumer advisories become UNKNOWN events, which ConnectionUpdate ignores.
				if (data_structure.GetType () == typeof(ConsumerInfo))
				{
					ConsumerInfo consumer_info = (ConsumerInfo)data_structure;
					var connection_event = new ConnectionEvent
					{
						ID = consumer_info.ConsumerId.ToString (),
						Date = DateTime.Now,
						Type = ConnectionEvent.ConnectionType.UNKNOWN
					};
					ConnectionUpdate (connection_event);
					return;
				}

				if (data_structure.GetType () == typeof(RemoveInfo))
				{
					RemoveInfo remove_info = (RemoveInfo)data_structure;
					// Derives the same short id PingListener stores as PipeId, so a disconnect can
					// be matched to a machine. Example: "ID:host-100-200-1:2" splits on ':' to
					// "host-100-200-1", then on '-' to four parts, and the third- and
					// second-from-last give "100-200". Requires a ':' and at least three '-' parts
					// after it.
					string[] id = remove_info.ObjectId.ToString ().Split (new char[] { ':' }) [1].Split (new char[] { '-' });
					string connection_id = id [id.Length - 3] + "-" + id [id.Length - 2];
					ConnectionEvent remove_connection_event = new ConnectionEvent
					{
						ID = connection_id,
						Date = DateTime.Now,
						Type = ConnectionEvent.ConnectionType.DISCONNECT
					};
					ConnectionUpdate (remove_connection_event);
					return;
				}

				if (data_structure.GetType () == typeof(ConnectionInfo))
				{
					ConnectionInfo connection_info = (ConnectionInfo)data_structure;
					ConnectionEvent new_connection_event = new ConnectionEvent
					{
						ID = connection_info.ClientId.ToString (),
						Date = DateTime.Now,
						Type = ConnectionEvent.ConnectionType.CONNECT
					};
					ConnectionUpdate (new_connection_event);
					return;
				}
			}
		}

		private static void ConnectionUpdate(ConnectionEvent connection_event)
		{
			// Only CONNECT is logged; UNKNOWN events do nothing.
			if (connection_event.Type == ConnectionEvent.ConnectionType.CONNECT)
			{
				DFService.logger.Info ("Something connected to the broker... connection_id: " + connection_event.ID);
				//Do nothing here...
			}	else if (connection_event.Type == ConnectionEvent.ConnectionType.DISCONNECT)
			{
				DFService.logger.Info ("connection_id: " + connection_event.ID + " disconnected.");

				DiagnosticService.DB.Machine machineWithPipeId = DiagnosticService.DB.Machine.FindByPipeId (connection_event.ID);

				//If the machine connection dropped, and the machine exists in the system.
				if (machineWithPipeId != null)
				{
					// The offline flag and broadcast happen only while the machine is still
					// online, so repeated disconnects do not republish.
					if (machineWithPipeId.IsOnline)
					{
						DFService.logger.Info ("connection_id: " + connection_event.ID + " is machine: " + machineWithPipeId.Type + " " + machineWithPipeId.Model + " " + machineWithPipeId.Serial);
						machineWithPipeId.IsOnline = false;
						machineWithPipeId.Update ();
						RequestHandlers.ReqMachineHandler.PublishMachineModels (RequestHandlers.FrontendRegisterHandler.FrontendGuids.Keys.ToList ());
					}

					// The harvester is stopped whether or not the machine was still marked online.
					SnmpHarvester.ActiveHarvesters [machineWithPipeId.ID].Stop ();
				}
			}
		}

		private class ConnectionEvent
		{
			public enum ConnectionType{CONNECT, DISCONNECT, UNKNOWN}
			public string ID {get;set;}
			public DateTime Date{get;set;}
			public ConnectionType Type {get;set;}
		}
	}
}
