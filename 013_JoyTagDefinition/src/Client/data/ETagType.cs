/*
 * Value types a tag can carry: plain integers of several widths, floats, strings, lookups, a null
 * type, parameter values, events, MAC addresses and Wi-Fi logs. Data contracts serialize these
 * members by name.
 */
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	[DataContractAttribute()]
	public enum ETagType
	{
		
		[EnumMemberAttribute()]
		BOOLEAN = 0,
		
		[EnumMemberAttribute()]
		INT8 = 1,
		
		[EnumMemberAttribute()]
		INT16 = 2,
		
		[EnumMemberAttribute()]
		INT32 = 3,
		
		[EnumMemberAttribute()]
		UINT8 = 4,
		
		[EnumMemberAttribute()]
		UINT16 = 5,
		
		[EnumMemberAttribute()]
		UINT32 = 6,
		
		[EnumMemberAttribute()]
		FLOAT32 = 7,
		
		[EnumMemberAttribute()]
		STRING = 8,
		
		[EnumMemberAttribute()]
		LOOKUP = 9,
		
		[EnumMemberAttribute()]
		NULL = 10,
		
		[EnumMemberAttribute()]
		PARAM_UINT32 = 11,
		
		[EnumMemberAttribute()]
		PARAM_INT32 = 12,
		
		[EnumMemberAttribute()]
		PARAM_FLOAT32 = 13,
		
		[EnumMemberAttribute()]
		PARAM_DATE = 14,
		
		[EnumMemberAttribute()]
		PARAM_TIME = 15,
		
		[EnumMemberAttribute()]
		EVENT = 16,
		
		[EnumMemberAttribute()]
		MACADDR = 17,
		
		/// <summary>
		/// Add new members after this one so that every existing numeric value stays the same.
		/// </summary>
		[EnumMemberAttribute()]
		WIFILOG = 18,
	}
}
