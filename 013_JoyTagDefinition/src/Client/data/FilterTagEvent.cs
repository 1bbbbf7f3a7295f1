using System;
using System.Runtime.Serialization;
namespace Joy.TagDefinition.Client.data
{
	/// <summary>
	/// Each null criterion is skipped, so a filter with all three null reduces to the initial Equal
	/// value of false.
	/// </summary>
	[DataContractAttribute()]
	public  class FilterTagEvent:TagVariableFilter
	{
		
		[DataMemberAttribute()]
		public ushort? EventId
		{
			get;
			set;
		}
		
		[DataMemberAttribute()]
		public bool? EventAlarmStatus
		{
			get;
			set;
		}
		
		[DataMemberAttribute()]
		public byte? Severity
		{
			get;
			set;
		}
	/// <summary>
	/// Criteria are checked in order id, alarm status, severity; under AND the first one the base
	/// check rejects ends the match, under OR every criterion is checked.
	/// </summary>
	public bool CompareTo(object obj)
	{
		Equal=false;
		var tEvt=obj as TagEvent; 
		if(tEvt!=null)
		{
			// A TagEvent with a null Value throws NullReferenceException rather than returning
			// false.
			if(tEvt.Value==null)
			throw new NullReferenceException();
			if(EventId!=null)
			{
				int res=EventId.Value.CompareTo(tEvt.Value.EventId);
				if(!base.CompareTo(res) && FilterType==EFilterType.AND)
				return this.Equal;	
			}
			if(EventAlarmStatus!=null)
			{
				int res=EventAlarmStatus.Value.CompareTo(tEvt.Value.EventAlarmStatus);
				if(!base.CompareTo(res) && FilterType==EFilterType.AND)
				{
					return this.Equal;
				}
			}
			if(Severity!=null)
			{
				int res=Severity.Value.CompareTo(tEvt.Value.Severity);
				if(!base.CompareTo(res) && FilterType==EFilterType.AND)
				{
					return this.Equal;
				}
			}
			return this.Equal;
		}
		else
		throw new ArgumentException("Object is not a Temperature");			
	}
}
}
