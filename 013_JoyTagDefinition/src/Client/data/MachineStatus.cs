/*
 * States a monitored machine can report. They cover its link (communicating, out of range, no
 * communication), whether it is disabled or unknown, and its activity (logging, uploading, idle).
 */
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	[DataContractAttribute()]
	public enum MachineStatus
	{
		
		[EnumMemberAttribute()]
		Communicating = 0,
		
		[EnumMemberAttribute()]
		Out_of_range = 1,
		
		[EnumMemberAttribute()]
		No_Communication = 2,
		
		[EnumMemberAttribute()]
		Disabled = 3,

		[EnumMemberAttribute()]
		Unknown = 4,

		[EnumMemberAttribute()]
		Logging = 5,

		[EnumMemberAttribute()]
		Uploading = 6,

		[EnumMemberAttribute()]
		Idle = 7,
	}
}
