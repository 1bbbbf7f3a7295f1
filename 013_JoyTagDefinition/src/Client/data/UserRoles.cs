using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	/// <summary>
	/// The integer values are serialized, so changing them alters stored or transmitted roles.
	/// </summary>
	[DataContractAttribute()]
	public enum UserRoles
	{
		
		[EnumMemberAttribute()]
		Admin = 0,
		
		[EnumMemberAttribute()]
		JoyEngineering = 1,
		
		[EnumMemberAttribute()]
		JoyService = 2,
		
		[EnumMemberAttribute()]
		Joy = 3,
		
		[EnumMemberAttribute()]
		Customer = 4,
		
		[EnumMemberAttribute()]
		LinkMonitorUser = 5,
		
		[EnumMemberAttribute()]
		FTPUser = 6,

		// names the service gives the RoleTypeId values of its default users (DataLoggerService.Startup.cs)
		[EnumMemberAttribute()]
		AdminPortal = 1,

		[EnumMemberAttribute()]
		CustomerPortal = 5,

		[EnumMemberAttribute()]
		FTPProcessor = 6,

		[EnumMemberAttribute()]
		LinkMonitor = 7,

		// TagViewer user without the export options (022 TagViewerSettings)
		[EnumMemberAttribute()]
		Viewer = 8,
	}
}
