/*
 * Contract for a parameter identified by ParamId within a GroupId. It carries its GET or SET type,
 * its request or response method, its master or slave owner and a CAN message id.
 */
using Joy.TagDefinition.Client.data;
using System.Runtime.Serialization;
namespace Joy.TagDefinition
{
	public interface IParameter
	{
		
		[DataMemberAttribute()]
		int ParamId
		{
			get;
			set;
		}
		
		[DataMemberAttribute()]
		int GroupId
		{
			get;
			set;
		}
		
		[DataMemberAttribute()]
		ParamType ParameterType
		{
			get;
			set;
		}
		
		[DataMemberAttribute()]
		ParamMethod ParameterMethod
		{
			get;
			set;
		}
		
		[DataMemberAttribute()]
		ParamOwnerType OwnerType
		{
			get;
			set;
		}
		
		[DataMemberAttribute()]
		int CANMessageId
		{
			get;
			set;
		}
		
	}
}
