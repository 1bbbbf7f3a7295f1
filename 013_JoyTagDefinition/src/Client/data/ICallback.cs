/*
 * Callback contract that lets a WCF service push a string notification to the client.
 */
using System.ServiceModel;
namespace Joy.TagDefinition.Client.data
{
	public interface ICallback
	{
		
		[OperationContract(IsOneWay=true)]
		void Notify(
                    string value);
	}
}
