/*
 * Serializable data contract whose only member is a Reason string. It derives from no exception
 * type.
 */
using System.Runtime.Serialization;

namespace WCF
{
    [DataContract]
    public class MyFaultException
    {
        string _reason;

        [DataMember]
        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }
    }
}
