/*
 * Marks a parameter message as either a request or a response.
 */
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	[DataContractAttribute()]
	public enum ParamMethod
	{
		
		[EnumMemberAttribute()]
		REQUEST = 0,
		
		[EnumMemberAttribute()]
		RESPONSE = 1,
	}
}
