/*
 * Says whether a parameter's owner is the master or a slave.
 */
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	[DataContractAttribute()]
	public enum ParamOwnerType
	{
		
		[EnumMemberAttribute()]
		MASTER = 0,
		
		[EnumMemberAttribute()]
		SLAVE = 1,
	}
}
