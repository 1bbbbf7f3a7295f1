/*
 * Abstract base for filters that check one comparison result and combine it with earlier checks,
 * either by AND or by the other filter type. CompareTo first maps an integer comparison result
 * through FilterOperation to a pass or fail. It then updates the Equal flag, which persists
 * between calls on the same instance. Because of that, the order in which a derived class calls it
 * affects later results. GetKnownTypes lets the serializer accept the listed types where this
 * abstract type is declared.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace Joy.TagDefinition.Client.data
{
    
    #region TagVariableFilter - 
    [DataContract]
    [KnownTypeAttribute("GetKnownTypes")]
    public abstract class TagVariableFilter
    {
        EFilterType filterType;
        EFilterOperation filterOperation;
        /// <summary>
        /// Not a DataMember, so it is never serialized and is false both after construction and
        /// after deserialization. It carries state from one CompareTo call to the next.
        /// </summary>
        Boolean equal = false;

        [DataMember]
        public data.EFilterType FilterType
        {
            get
            {
                return filterType;
            }
            set
            {
                filterType = value;
            }
        }
        
        [DataMember]
        public data.EFilterOperation FilterOperation
        {
            get
            {
                return filterOperation;
            }
            set
            {
                filterOperation = value;
            }
        }
        protected Boolean Equal
        {
            get
            {
                return equal;
            }
            set
            {
                equal = value;
            }
        }
           
        /// <summary>
        /// The KnownType attribute above names this method, and the serializer calls it to learn
        /// which concrete filter types it may meet.
        /// </summary>
        static Type[] GetKnownTypes()
        {
            Type[] knownTypes = new Type[]
			{
				typeof(TagVariableFilter),
                typeof(FilterTagEvent),
			};
            return knownTypes;
        }

        /// <summary>
        /// Zero is the pivot for cmp. For example, GE with cmp = -1 passes, GT with cmp = 0 fails,
        /// and LT with cmp = 2 passes. A FilterOperation outside the six listed cases leaves the
        /// result false.
        /// </summary>
        protected Boolean CompareTo(Int32 cmp)
        {
            Boolean result = false;
            // General Comparison
            switch (FilterOperation)
            {
                case EFilterOperation.EQ:
                    result = (cmp == 0)?true:false;                    
                    break;
                case EFilterOperation.GE:
                    result = (cmp <= 0)?true:false;
                    break;
                case EFilterOperation.GT:
                    result = (cmp < 0)?true:false;
                    break;
                case EFilterOperation.LE:
                    result = (cmp >= 0) ? true : false;
                    break;
                case EFilterOperation.LT:
                    result = (cmp > 0)?true:false;
                    break;
                case EFilterOperation.NE:
                    result = (cmp != 0) ? true : false;
                    break;
            }

            Boolean escapeResult = false;
            // Resolve AND Condition
            if (FilterType == EFilterType.AND)
            {
                if (!result)
                {
                    equal = false;
                    return false;
                }
                else
                {
                    escapeResult = true;
                    equal = true;
                }
            }
            else
            {
                // For any other filter type the method returns false every time. A passing
                // comparison sets Equal, and a failing one leaves it unchanged, so a true Equal
                // from an earlier call survives. The outcome can only be read through Equal.
                if (result)
                {
                    equal = true;
                    return false;
                }
                else
                {
                    if (equal)
                    {
                        return false;                        
                    }
                }

            }

            return escapeResult;
        }
    }
    #endregion TagVariableFilter
}
