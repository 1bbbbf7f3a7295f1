using System;
using System.Net.Sockets;
using System.Management;

namespace iTuner
{
	/// <summary>
	/// Both properties are set only by the constructor, so the values cannot change after the event
	/// is raised.
	/// </summary>
	public class UsbStateChangedEventArgs : EventArgs
	{
		public UsbStateChangedEventArgs(UsbStateChange state, UsbDisk disk)
		{
			State = state;
			Disk = disk;
		}

		///<summary>
		///Which Disk (Volume) this state change is for.
		///</summary>
		public UsbDisk Disk { get; private set; }
		///<summary>
		///What direction USB state changed in.
		///</summary>
		public UsbStateChange State { get; private set; }
	}
}
