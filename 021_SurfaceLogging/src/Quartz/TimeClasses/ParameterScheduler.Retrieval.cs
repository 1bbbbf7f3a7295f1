/*
 * Exports one machine's parameter tags as CSV parameter rows. Both public entry points call one
 * private method, and the presence of a reference date decides which TagRetriever call runs. Tag
 * definitions are filtered to those GetParameterName names, and their data is retrieved and
 * grouped by local timestamp under the parameter names. The rows are written through CsvWriting,
 * and only after that is ParameterLogLastRetrieved set; any exception is logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using SurfaceLogging.Models;
using SurfaceLogging.Tags;

namespace SurfaceLogging.Quartz.TimeClasses
{
    public partial class ParameterScheduler
    {
        /// <summary>Exports the parameter tags of the last ParameterLogInterval.</summary>
        public void GetParameterData(MachineTagValues machineTag)
        {
            GetParameterData(machineTag, null);
        }

        /// <summary>Exports the parameter tags of the interval before dateTime (backfill).</summary>
        public void GetParameterDataWithDate(MachineTagValues machineTag, DateTime dateTime)
        {
            GetParameterData(machineTag, dateTime);
        }

        private void GetParameterData(MachineTagValues machineTag, DateTime? dateTime)
        {
            try
            {
                WCF.DataloggerClient client = machineTag.Client;
                Machine machine = machineTag.MachineDetails;
                var names = new Dictionary<string, string>();
                var parameterTags = new List<TagDetails>();
                foreach (TagDetails details in client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial))
                {
                    string name = GetParameterName(details);
                    // An empty name marks a tag that is not a parameter; names maps each tag name
                    // to its parameter name so the rows can be keyed below.
                    if (name != string.Empty)
                    {
                        names[details.TagName] = name;
                        parameterTags.Add(details);
                    }
                }
                // Returns early when there are no parameter tags or no data, leaving
                // ParameterLogLastRetrieved unchanged.
                if (parameterTags.Count == 0)
                    return;

                List<TagVariable> tags = dateTime.HasValue
                    ? TagRetriever.RetrieveParameterDetailedWithDateIntervalledTags(client, machine, parameterTags, dateTime.Value)
                    : TagRetriever.RetrieveParameterDetailedIntervalledTags(client, machine, parameterTags);
                if (tags == null)
                    return;

                var output = new Dictionary<string, Dictionary<string, ParameterModel>>();
                foreach (TagVariable tag in tags)
                {
                    string time = tag.TagLocalTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    if (!output.ContainsKey(time))
                        output[time] = new Dictionary<string, ParameterModel>();
                    IParameter parameter = tag as IParameter;
                    // Rows are keyed by the parameter name of the tag's name, so a repeated tag at
                    // the same timestamp replaces the earlier row.
                    output[time][names[tag.TagVariableName]] = new ParameterModel
                    {
                        ParameterValue = MachineTagValues.ValueOf(tag),
                        ParameterUnit = tag.DisplayUnit,
                        ParameterType = tag.TagType.ToString(),
                        ParameterID = parameter == null ? string.Empty : parameter.ParamId.ToString(),
                        Reserved = string.Empty,
                        Set_NOTGet = (parameter != null && parameter.ParameterType == ParamType.SET).ToString(),
                        Response_NOTRequest = (parameter != null && parameter.ParameterMethod == ParamMethod.RESPONSE).ToString()
                    };
                }
                CSV.CsvWriting.WriteParameterLogCsvFile(output, machine);
                // Set only after the CSV is written, so a failed write leaves the previous time in
                // place.
                machineTag.ParameterLogLastRetrieved = DateTime.Now;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving parameter data : " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
        }
    }
}
