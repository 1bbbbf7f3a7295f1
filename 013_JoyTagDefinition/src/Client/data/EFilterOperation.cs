/*
 * Comparison operators a filter can pick from; data contract serialization writes member names, so
 * renaming one changes the contract.
 */
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	[DataContractAttribute()]
	public enum EFilterOperation
	{
		
		[EnumMemberAttribute()]
		EQ = 0,
		
		[EnumMemberAttribute()]
		LE = 1,
		
		[EnumMemberAttribute()]
		GE = 2,
		
		[EnumMemberAttribute()]
		NE = 3,
		
		[EnumMemberAttribute()]
		GT = 4,
		
		[EnumMemberAttribute()]
		LT = 5,
	}
}
