/*
 * Turns timestamped tag variables into alarm rows for the alarm log, grouped by timestamp.
 */
using System.Collections.Generic;
using Joy.TagDefinition;
using SurfaceLogging.Models;

namespace SurfaceLogging.Quartz.TimeClasses
{
    public partial class AlarmScheduler
    {
        /// <summary>
        /// The events of each timestamp as alarm rows: state and severity bits, event number and
        /// text, keyed by event name and number.
        /// </summary>
        public Dictionary<string, Dictionary<string, AlarmLogModel>> GetAlarmOutputVariables(Dictionary<string, List<TagVariable>> alarmTags)
        {
            var output = new Dictionary<string, Dictionary<string, AlarmLogModel>>();
            foreach (var item in alarmTags)
            {
                var alarms = new Dictionary<string, AlarmLogModel>();
                foreach (TagVariable tagVariable in item.Value)
                {
                    TagEvent tagEvent = tagVariable as TagEvent;
                    // Tags that are not events, and events that carry no data, are skipped.
                    if (tagEvent == null || tagEvent.Value == null)
                        continue;
                    // Packs the severity into bit 6 and up and the alarm status into bit 5 (0x20).
                    // For example, severity 2 with status true gives 2<<6 | 0x20 = 160. The
                    // comma-separated result is read as severity first, state second.
                    string[] severityAndState = GetSeverityAndState(tagEvent.Value.Severity << 6 | (tagEvent.Value.EventAlarmStatus ? 0x20 : 0)).Split(',');
                    // A later event with the same name and number at the same timestamp overwrites
                    // the earlier row.
                    alarms[GetEventName(tagVariable.TagVariableName) + tagEvent.Value.EventId] = new AlarmLogModel
                    {
                        State = severityAndState[1],
                        Severity = severityAndState[0],
                        Number = tagEvent.Value.EventId.ToString(),
                        Text = tagEvent.Value.EventText
                    };
                }
                // Timestamps with no events are left out of the output.
                if (alarms.Count > 0)
                    output[item.Key] = alarms;
            }
            return output;
        }
    }
}
