/*
 * Tells GET parameter operations apart from SET ones, serialized by member name.
 */
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	[DataContractAttribute()]
	public enum ParamType
	{
		
		[EnumMemberAttribute()]
		GET = 0,
		
		[EnumMemberAttribute()]
		SET = 1,
	}
}
