using System;
using System.Collections.Generic;
using System.Globalization;
using Joy.TagDefinition;

namespace SurfaceLogging.Models
{
    public partial class MachineTagValues
    {
        /// <summary>
        /// Takes a new value of tag tagIndex: marks whether it changed, keeps it, and adds
        /// "alias,value,unit" under its timestamp to OutputList.
        /// </summary>
        public void ChangeComparision(int tagIndex, TagVariable tagVariable)
        {
            object value = ValueOf(tagVariable);
            TagData tag = _TagData[tagIndex];
            tag.TagChanged = !Equals(tag.TagValue, value);
            tag.TagValue = value;
            tag.TagVariables = tagVariable;
            Add(OutputList, tagVariable, value);
        }

        /// <summary>"alias,value,unit" of each tag variable, by timestamp.</summary>
        public Dictionary<string, List<string>> PrepareOutput(List<TagVariable> tagvars)
        {
            var output = new Dictionary<string, List<string>>();
            foreach (TagVariable tagVariable in tagvars)
                Add(output, tagVariable, ValueOf(tagVariable));
            return output;
        }

        private static void Add(Dictionary<string, List<string>> output, TagVariable tagVariable, object value)
        {
            string time = tagVariable.TagLocalTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (!output.ContainsKey(time))
                output[time] = new List<string>();
            output[time].Add(tagVariable.TagVariableName + "," + Convert.ToString(value, CultureInfo.InvariantCulture) + "," + tagVariable.DisplayUnit);
        }

        /// <summary>
        /// The Value of a TagVariable&lt;T&gt;; of an event, its number (text and state go to the
        /// alarm export).
        /// </summary>
        public static object ValueOf(TagVariable tagVariable)
        {
            var property = tagVariable.GetType().GetProperty("Value");
            object value = property == null ? null : property.GetValue(tagVariable, null);
            return value is TagEventData ? ((TagEventData)value).EventId : value;
        }
    }
}
