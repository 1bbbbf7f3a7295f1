/*
 * Sets whether a filter joins its criteria with OR or AND.
 */
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	[DataContractAttribute()]
	public enum EFilterType
	{
		
		[EnumMemberAttribute()]
		OR = 0,
		
		[EnumMemberAttribute()]
		AND = 1,
	}
}
