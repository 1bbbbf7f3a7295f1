using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using NHibernate.Criterion;
using com.callevio.joy.can;
using com.callevio.joy.project;
using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;
using DorbeDex.can;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;

namespace WCF
{
    /// <summary>
    /// Tag data and event queries: the filed logs of a machine are read frame by frame and decoded
    /// into tag values with the machine's tag definition, as GetTagDataOnChangeIntervalledCount does.
    /// </summary>
    public partial class DataLoggerService
    {
        #region raw logs

        /// <summary>
        /// The lines of every log of the machine filed with from &lt;= FileDatetime &lt; to, in file
        /// order: header lines always, frame lines only of CANID (hex) when one is given.
        /// </summary>
        public List<string> GetData(DateTime from, DateTime to, string type, string model, string Serial, string CANID)
        {
            List<string> output = new List<string>();
            Machines mach = FindFirstMachine(type, model, Serial);
            if (mach == null)
                return output;

            Files[] files = Files.FindAll(new Order[] { Order.Asc("FileDatetime") },
                Restrictions.Ge("FileDatetime", from), Restrictions.Lt("FileDatetime", to),
                Restrictions.Eq("MachineId", mach.MachineId), Restrictions.Eq("FileIsdeleted", false));

            foreach (Files f in files)
            {
                if (!File.Exists(f.FilePath))
                    continue;
                string text;
                using (Stream s = OpenLog(f.FilePath))
                using (StreamReader r = new StreamReader(s, Encoding.GetEncoding("iso-8859-1")))
                    text = r.ReadToEnd();

                foreach (string line in text.Split('\n'))
                {
                    string l = line.TrimEnd('\r');
                    if (l.Length == 0)
                        continue;
                    string[] fields = l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (!String.IsNullOrEmpty(CANID) && fields.Length >= 4 && !SameCanId(fields[2], CANID))
                        continue;
                    output.Add(l);
                }
            }
            return output;
        }

        private static bool SameCanId(string a, string b)
        {
            uint x, y;
            if (UInt32.TryParse(a, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out x) &&
                UInt32.TryParse(b.Replace("0x", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out y))
                return x == y;
            return String.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        // a filed log, gunzipped when it is compressed
        private static Stream OpenLog(string path)
        {
            FileStream fs = File.OpenRead(path);
            bool gz = fs.ReadByte() == 0x1F && fs.ReadByte() == 0x8B;
            fs.Position = 0;
            return gz ? (Stream)new GZipStream(fs, CompressionMode.Decompress) : fs;
        }

        /// <summary>
        /// Reads a log in blocks: the header lines (key=value) give Offset and TimeZone, and every
        /// frame line from from (inclusive) to to (exclusive) becomes a CANData; startIndex frames
        /// are skipped and at most limit are kept (0: all).
        /// </summary>
        private ParseResult ParseZipAsyncBlockRead(string path, DateTime from, DateTime to, int startIndex, int limit)
        {
            RequestState state = new RequestState
            {
                From = from,
                To = to,
                StartIndex = startIndex,
                Limit = limit,
                Headers = new Dictionary<string, string>(),
                CANFrames = new List<CANData>(),
                Buffer = new byte[64 * 1024],
                LeftOvers = new byte[0],
                ResetEvent = new ManualResetEvent(false)
            };
            Exception error = null;

            using (Stream log = OpenLog(path))
            {
                state.GStream = log as GZipStream;
                AsyncCallback readBlock = null;
                readBlock = ar =>
                {
                    try
                    {
                        int n = log.EndRead(ar);
                        byte[] block = new byte[state.LeftOvers.Length + n];
                        Array.Copy(state.LeftOvers, block, state.LeftOvers.Length);
                        Array.Copy(state.Buffer, 0, block, state.LeftOvers.Length, n);

                        // the last line of a block waits for the rest of it in the next block
                        int end = n == 0 ? block.Length : Array.LastIndexOf(block, (byte)'\n') + 1;
                        foreach (string line in Encoding.ASCII.GetString(block, 0, end).Split('\n'))
                            ParseLogLine(state, line);
                        state.LeftOvers = block.Skip(end).ToArray();

                        if (n == 0 || (state.Limit > 0 && state.CANFrames.Count >= state.Limit))
                            state.ResetEvent.Set();
                        else
                            log.BeginRead(state.Buffer, 0, state.Buffer.Length, readBlock, state);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                        state.ResetEvent.Set();
                    }
                };
                log.BeginRead(state.Buffer, 0, state.Buffer.Length, readBlock, state);
                state.ResetEvent.WaitOne();
            }
            if (error != null)
                logger.Error("Could not read log " + path + ": " + error);

            return new ParseResult { CANFrames = state.CANFrames, TimeZone = state.TimeZone, Offset = state.Offset };
        }

        private void ParseLogLine(RequestState state, string line)
        {
            line = line.TrimEnd('\r');
            if (!state.HeaderParsed)
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    state.Headers[line.Substring(0, eq)] = line.Substring(eq + 1).Trim();
                    return;
                }
                if (line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length < 4)
                    return;
                // the first frame line ends the header
                state.HeaderParsed = true;
                string value;
                if (state.Headers.TryGetValue("Offset", out value))
                    Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out state.Offset);
                if (state.Headers.TryGetValue("TimeZone", out value))
                    Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out state.TimeZone);
            }
            if (state.Limit > 0 && state.CANFrames.Count >= state.Limit)
                return;

            CANData data;
            try
            {
                data = new CANData(line, state.Offset);
            }
            catch (Exception)
            {
                return;
            }
            if (!data.IsValidFrame || data.TimeStamp < state.From || data.TimeStamp >= state.To)
                return;
            if (state.StartIndex > 0)
            {
                state.StartIndex--;
                return;
            }
            state.CANFrames.Add(data);
        }

        #endregion

        #region decoding

        /// <summary>
        /// The machine's tag definition; a definition that cannot be loaded is a
        /// REP_MACHINE_DEF_LOAD_FAULT, as in GetTagDataOnChangeIntervalledCount.
        /// </summary>
        private TagDefinition LoadTagDefinition(Machines mach)
        {
            try
            {
                return new TagDefinitionImporter().ImportFromFile(LogDestPath + mach.MachineTagPath);
            }
            catch (Exception ex)
            {
                logger.Error("Definition file could not be loaded for the specified machine." + ex);
                throw new FaultException("Defintion file could not be loaded for machine", new FaultCode("REP_MACHINE_DEF_LOAD_FAULT"));
            }
        }

        /// <summary>
        /// The asked tags of the definition (all non-output tags when tags is null; an event tag is
        /// also asked for by its event message's name), prepared as the count prepares them: tags
        /// on internal variables are left out for roles above 2, a "{variable}" script is a straight
        /// copy, other scripts get their "{a.b c}" names as a_b_c identifiers. Fills mem_tags with
        /// each tag's start value and deps with the tags each CAN variable feeds.
        /// </summary>
        private List<TagConversionVariable> PrepareTags(TagDefinition tagdef, IList<string> tags, Dictionary<String, TagVariable> mem_tags, Dictionary<String, List<TagConversionVariable>> deps)
        {
            List<TagConversionVariable> outputTagVariables = new List<TagConversionVariable>();
            int userRoleType = getUserRole();

            foreach (TagConversionVariable tagvar in tagdef.ConversionVariables)
            {
                TagConversionEvent evt = tagvar as TagConversionEvent;
                bool asked = tags == null ? !tagvar.IsOutputTag
                    : tags.Contains(tagvar.TagVariableName) || (evt != null && tags.Contains(evt.EventMessageName));
                if (!asked || tagvar.Dependencies.Any(can => can.InternalUseOnly && userRoleType > 2))
                    continue;

                String strippedScript = tagvar.ConversionScript.Trim();
                if (tagvar.Dependencies.Count == 1 && strippedScript.StartsWith("{") && strippedScript.EndsWith("}"))
                {
                    tagvar.StraightCopy = true;
                }
                else
                {
                    foreach (CANVariable dependencyvar in tagvar.Dependencies)
                        dependencyvar.VariableName = dependencyvar.VariableName.Replace(' ', '_').Replace('.', '_');
                    tagvar.ConversionScript = varnames.Replace(tagvar.ConversionScript, m => m.Groups[1].Value.Replace(' ', '_').Replace('.', '_'));
                }

                mem_tags[tagvar.TagVariableName] = GetTagVariable(tagvar);
                outputTagVariables.Add(tagvar);
            }

            foreach (TagConversionVariable tag in outputTagVariables)
            {
                foreach (CANVariable can in tag.Dependencies)
                {
                    if (!deps.ContainsKey(can.VariableName))
                        deps.Add(can.VariableName, new List<TagConversionVariable>());
                    deps[can.VariableName].Add(tag);
                }
            }
            return outputTagVariables;
        }

        /// <summary>
        /// The logs of the machine a tag-data window reads, selected as the count selects them:
        /// stored from one minute before from to one minute after to, in time order; version, when
        /// given, keeps only the logs of that logger version.
        /// </summary>
        private List<string> TagDataPaths(Machines mach, DateTime from, DateTime to, string version)
        {
            List<ICriterion> fileCriterion = new List<ICriterion> {
                Expression.Between("FileDatetime", from.AddMinutes(-1), to.AddMinutes(1)),
                Expression.Eq("MachineId", mach.MachineId)
            };
            if (!String.IsNullOrEmpty(version))
                fileCriterion.Add(Expression.Eq("FileVersion", version));

            return Files.FindAll(new Order[] { Order.Asc("FileDatetime") }, fileCriterion.ToArray()).Select(f => f.FilePath).ToList();
        }

        /// <summary>
        /// Decodes the frames of the logs in order and hands every value of an asked tag, stamped
        /// with its frame's time, to sink; sink returns true to stop reading.
        /// </summary>
        private void DecodeTagData(List<string> paths, DateTime from, DateTime to, TagDefinition tagdef, List<TagConversionVariable> outputTagVariables, Dictionary<String, List<TagConversionVariable>> deps, string langid, Func<TagVariable, double, bool> sink)
        {
            foreach (string path in paths)
            {
                if (!File.Exists(path))
                    continue;
                ParseResult res = ParseZipAsyncBlockRead(path, from, to, 0, 0);
                foreach (CANData data in res.CANFrames)
                {
                    List<KeyValuePair<TagConversionVariable, List<CANMessageVariable>>> hits = MatchFrame(data, tagdef, outputTagVariables, deps);
                    foreach (var hit in hits)
                    {
                        TagVariable tv;
                        try
                        {
                            tv = TagValue(hit.Key, hit.Value, tagdef.Lookups, langid);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Could not convert tag " + hit.Key.TagVariableName + ": " + ex.Message);
                            continue;
                        }
                        tv.TagUTCTime = data.TimeStamp;
                        tv.TagLocalTime = data.TimeStamp.AddHours(res.TimeZone);
                        if (sink(tv, res.TimeZone))
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes one frame with the first message definition of its id and bus, as the count
        /// does, and gives the asked tags it feeds, each once; event and WiFi-log tags come with
        /// the message variables they are read from.
        /// </summary>
        private List<KeyValuePair<TagConversionVariable, List<CANMessageVariable>>> MatchFrame(CANData data, TagDefinition tagdef, List<TagConversionVariable> outputTagVariables, Dictionary<String, List<TagConversionVariable>> deps)
        {
            var hits = new List<KeyValuePair<TagConversionVariable, List<CANMessageVariable>>>();
            Action<IEnumerable<CANMessageVariable>> fed = vars =>
            {
                foreach (CANMessageVariable messageVar in vars)
                {
                    List<TagConversionVariable> fedTags;
                    if (!deps.TryGetValue(messageVar.Variable.VariableName, out fedTags))
                        continue;
                    foreach (TagConversionVariable tagvar in fedTags)
                        if (!hits.Any(h => h.Key == tagvar))
                            hits.Add(new KeyValuePair<TagConversionVariable, List<CANMessageVariable>>(tagvar, null));
                }
            };

            foreach (CANMessage msg in tagdef.Messages)
            {
                if (msg.CANMessageId != (long)data.MessageId || msg.PortNumber != data.BusId)
                    continue;
                try
                {
                    if (msg is CANMessageEvent)
                    {
                        CANMessageEvent evt = msg as CANMessageEvent;
                        TagConversionVariable variable = outputTagVariables.FirstOrDefault(t => t.TagVariableType == TagVariableType.EVENT && (t as TagConversionEvent).EventMessageName == msg.MessageName);
                        if (variable == null)
                            break;
                        evt.UpdateVariableData(data.Data);
                        hits.Add(new KeyValuePair<TagConversionVariable, List<CANMessageVariable>>(variable, evt.MessageVariables));
                        break;
                    }
                    if (msg is CANMessageWifiLog)
                    {
                        CANMessageWifiLog log = msg as CANMessageWifiLog;
                        Byte channelNo = data.Data[0];
                        TagConversionVariable variable = outputTagVariables.FirstOrDefault(t => t.TagVariableType == TagVariableType.WIFILOG &&
                            (t as TagConversionWiFiLog).WiFiLogMessageName == msg.MessageName && (t as TagConversionWiFiLog).WiFiLogChannelNo == channelNo);
                        log.UpdateVariableData(data.Data);
                        if (variable != null)
                            hits.Add(new KeyValuePair<TagConversionVariable, List<CANMessageVariable>>(variable, log.MessageVariables));
                        else
                            fed(log.MessageVariables);
                        break;
                    }
                    if (msg is CANMessageString)
                    {
                        CANMessageString log = msg as CANMessageString;
                        log.UpdateVariableData(data.Data);
                        fed(log.MessageVariables.Where(v => v.Variable.VariableType == com.callevio.joy.can.CANVariableType.STRING));
                        break;
                    }
                    if (msg is CANMessageSingle)
                    {
                        (msg as CANMessageSingle).UpdateVariableData(data.Data);
                        fed((msg as CANMessageSingle).MessageVariables);
                        break;
                    }
                    if (msg is CANMessageMulti)
                    {
                        CANMessageMulti log = msg as CANMessageMulti;
                        log.UpdateVariableData(data.Data);
                        Byte segmentId = data.Data[0];
                        if (segmentId < log.MessageSegments.Count)
                        {
                            fed(log.MessageSegments[segmentId].MessageVariables.Where(v => v.Variable != CANSegment.Segment && v.Variable.VariableName != "segment"));
                            break;
                        }
                    }
                    else if (msg is CANMessageParam)
                    {
                        CANMessageParam log = msg as CANMessageParam;
                        log.UpdateVariableData(data.Data);
                        CANParam param = log.MessageParams.FirstOrDefault(par => par.ParamId == log.ParamId);
                        if (param != null)
                        {
                            fed(param.MessageVariables.Where(v => v.Variable.VariableName != "Parameter Header"));
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                catch (IndexOutOfRangeException ex)
                {
                    // a payload too short for this definition: the next definition is tried
                    logger.Error("Could not update string " + msg.MessageName);
                    logger.Error(ex);
                }
            }
            return hits;
        }

        /// <summary>
        /// An empty value of the tag's type, carrying its name and unit.
        /// </summary>
        private TagVariable GetTagVariable(TagConversionVariable variable)
        {
            ETagType type;
            if (!TagVariableType.TAGMAPPING.TryGetValue(variable.TagVariableType, out type))
                type = ETagType.NULL;

            TagVariable tv;
            switch (type)
            {
                case ETagType.BOOLEAN: tv = new TagBoolean(); break;
                case ETagType.INT8: tv = new TagInt8(); break;
                case ETagType.INT16: tv = new TagInt16(); break;
                case ETagType.INT32: tv = new TagInt32(); break;
                case ETagType.UINT8: tv = new TagUint8(); break;
                case ETagType.UINT16: tv = new TagUint16(); break;
                case ETagType.UINT32: tv = new TagUint32(); break;
                case ETagType.FLOAT32: tv = new TagFloat32(); break;
                case ETagType.STRING: tv = new TagString(); break;
                case ETagType.LOOKUP: tv = new TagLookup(); break;
                case ETagType.PARAM_UINT32: tv = new TagParamUInt32(); break;
                case ETagType.PARAM_INT32: tv = new TagParamInt32(); break;
                case ETagType.PARAM_FLOAT32: tv = new TagParamFloat32(); break;
                case ETagType.PARAM_DATE: tv = new TagParamDate(); break;
                case ETagType.PARAM_TIME: tv = new TagParamTime(); break;
                case ETagType.EVENT: tv = new TagEvent(); break;
                case ETagType.MACADDR: tv = new TagMACAddress(); break;
                case ETagType.WIFILOG: tv = new TagWifiLog(); break;
                default: tv = new TagNull(); break;
            }
            tv.TagVariableName = variable.TagVariableName;
            tv.DisplayUnit = variable.DisplayUnit;
            return tv;
        }

        /// <summary>
        /// The tag's value from the CAN variables it depends on (just decoded): a straight copy,
        /// or its conversion script run by the script engine; a scalable tag with conversion
        /// details then takes value * factor + offset; a lookup tag the text of its code in the
        /// asked language (the first one when none is asked). Event and WiFi-log tags are read
        /// from their message's variables.
        /// </summary>
        private TagVariable TagValue(TagConversionVariable tagvar, List<CANMessageVariable> msgvars, LookupTables lutables, string langid)
        {
            TagVariable tv = GetTagVariable(tagvar);
            if (tv is TagEvent)
            {
                (tv as TagEvent).Value = GetTagEventData(msgvars, lutables, langid);
                return tv;
            }
            if (tv is TagWifiLog)
            {
                (tv as TagWifiLog).Value = GetWiFiLogData(msgvars);
                return tv;
            }

            object value;
            if (tagvar.StraightCopy)
            {
                value = CanValue(tagvar.Dependencies[0]);
            }
            else
            {
                foreach (CANVariable dep in tagvar.Dependencies)
                {
                    object v = CanValue(dep);
                    engine.SetValue(dep.VariableName, v is IConvertible && !(v is string) && !(v is bool) && !(v is DateTime) ? Convert.ToDouble(v) : v);
                }
                value = engine.Execute(tagvar.ConversionScript).GetCompletionValue().ToObject();
            }

            ScalableTagConversionVariable scalable = tagvar as ScalableTagConversionVariable;
            if (scalable != null && scalable.UseConversionDetails)
                value = Convert.ToDouble(value) * scalable.ConversionFactor + scalable.ConversionOffset;

            if (tv is TagLookup)
            {
                TagLookup lookup = tv as TagLookup;
                lookup.LookupCode = Convert.ToUInt32(value);
                string table = (tagvar as TagConversionLookup).LookupTable;
                if (String.IsNullOrEmpty(table))
                    table = tagvar.Dependencies.OfType<CANLookUpUInt16>().Select(d => d.LookupTable).FirstOrDefault();
                LookupValue text = null;
                if (lutables == null || table == null || !lutables.ContainsKey(table))
                    lookup.Value = "Unkown lookup table.";
                else if (!lutables[table].TryGetValue(lookup.LookupCode, out text))
                    lookup.Value = "Unkown lookup value.";
                else
                {
                    lookup.LookupSeverity = text.LookupSeverity;
                    lookup.Value = String.IsNullOrEmpty(langid) ? text.Values.FirstOrDefault()
                        : text.ContainsKey(langid) ? text[langid] : "Language not found.";
                }
                return tv;
            }

            System.Reflection.PropertyInfo property = tv.GetType().GetProperty("Value");
            Type target = property.PropertyType;
            if (target == typeof(string))
                value = Convert.ToString(value, CultureInfo.InvariantCulture);
            else if (target == typeof(bool) || target == typeof(float))
                value = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            else if (target.IsPrimitive)
                value = Convert.ChangeType(Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture)), target, CultureInfo.InvariantCulture);
            property.SetValue(tv, value, null);
            return tv;
        }

        private static object CanValue(CANVariable variable)
        {
            return variable.GetType().GetProperty("VariableValue").GetValue(variable, null);
        }

        /// <summary>
        /// Whether b holds another value than a (events and WiFi logs by their fields, byte
        /// values by their bytes).
        /// </summary>
        private bool TagValuesChanged(TagVariable a, TagVariable b)
        {
            object va = a.GetType().GetProperty("Value").GetValue(a, null);
            object vb = b.GetType().GetProperty("Value").GetValue(b, null);
            if (va is byte[] && vb is byte[])
                return !((byte[])va).SequenceEqual((byte[])vb);
            if (va is TagEventData && vb is TagEventData)
            {
                TagEventData x = (TagEventData)va, y = (TagEventData)vb;
                return x.EventId != y.EventId || x.EventAlarmStatus != y.EventAlarmStatus || x.Severity != y.Severity || x.EventTimestamp != y.EventTimestamp;
            }
            if (va is TagWiFiLogData && vb is TagWiFiLogData)
            {
                TagWiFiLogData x = (TagWiFiLogData)va, y = (TagWiFiLogData)vb;
                return x.WifiChannelNo != y.WifiChannelNo || x.WifiMacAddress != y.WifiMacAddress || x.WifiSignalStrength != y.WifiSignalStrength;
            }
            if (a is TagLookup && b is TagLookup && (a as TagLookup).LookupCode != (b as TagLookup).LookupCode)
                return true;
            return !Equals(va, vb);
        }

        #endregion

        #region time steps

        // Steps the window (lowerbound, upperbound] to the one holding timestamp, as HandleTimeStep does.
        private static void StepWindow(ref DateTime lowerbound, ref DateTime upperbound, DateTime timestamp, TimeSpan lograte)
        {
            if (timestamp > upperbound)
            {
                do
                {
                    lowerbound = upperbound;
                    upperbound = upperbound.Add(lograte);
                } while (timestamp > upperbound);
            }
            else if (timestamp < lowerbound && timestamp != DateTime.MinValue)
            {
                lowerbound = timestamp.Subtract(lograte);
                upperbound = timestamp;
            }
        }

        private static void SeedWindow(ref DateTime lowerbound, ref DateTime upperbound, DateTime timestamp, TimeSpan lograte)
        {
            if (lowerbound != DateTime.MinValue)
                return;
            upperbound = new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, timestamp.Second, 0);
            lowerbound = upperbound.Subtract(lograte);
        }

        /// <summary>
        /// The on-change twin of HandleTimeStep: without a log rate every value that differs from
        /// the tag's last one is emitted (paged by skip and limit); with one, the last value of
        /// each tag in a step is kept and, when the step closes, emitted at the step's end if it
        /// changed. The tag's last value is kept in mem_tags. True stops the reading.
        /// </summary>
        private Boolean HandleTimeStepOnChange(ref DateTime lowerbound, ref DateTime upperbound, TagVariable tv, Double timezone, Dictionary<String, TagVariable> timeframetags, List<TagVariable> tagvariables, TimeSpan lograte, ref Int32 skip, Int32 limit, Dictionary<String, TagVariable> mem_tags, LookupTables lutables)
        {
            DateTime timestamp = tv.TagUTCTime;
            if (lograte.Ticks <= 0)
            {
                bool changed = TagValuesChanged(mem_tags[tv.TagVariableName], tv);
                mem_tags[tv.TagVariableName] = tv;
                if (!changed)
                    return false;
                if (skip > 0)
                {
                    skip--;
                    return false;
                }
                if (tagvariables.Count + 1 > limit)
                    return true;
                tagvariables.Add(tv);
                return false;
            }

            SeedWindow(ref lowerbound, ref upperbound, timestamp, lograte);
            if (timestamp > lowerbound && timestamp <= upperbound)
            {
                timeframetags[tv.TagVariableName] = tv;
                return false;
            }

            List<TagVariable> step = timeframetags.Values.ToList();
            if (FlushTimeStepOnChange(ref lowerbound, ref upperbound, timeframetags, tagvariables, lograte, ref skip, limit, mem_tags, lutables, timezone))
                return true;
            foreach (TagVariable last in step)
                mem_tags[last.TagVariableName] = last;
            StepWindow(ref lowerbound, ref upperbound, timestamp, lograte);
            timeframetags[tv.TagVariableName] = tv;
            return false;
        }

        /// <summary>
        /// Counts what HandleTimeStepOnChange emits for one value of tagvar: decodes the value from
        /// msgvars (event and WiFi-log tags) or from tagvar's dependencies, and returns the
        /// changed values of the step it closes (or 1 for a changed value without a log rate).
        /// </summary>
        private ulong HandleTimeStepOnChangeCount(ref DateTime lowerbound, ref DateTime upperbound, DateTime timestamp, string tagName, double timezone, Dictionary<string, TagVariable> timeframetags, TimeSpan lograte, Dictionary<string, TagVariable> mem_tags, TagConversionVariable tagvar, CANMessageVariable msgvar, LookupTables lutables, List<CANMessageVariable> msgvars)
        {
            TagVariable tv;
            try
            {
                tv = TagValue(tagvar, msgvars, lutables, null);
            }
            catch (Exception ex)
            {
                logger.Error("Could not convert tag " + tagName + ": " + ex.Message);
                return 0;
            }
            tv.TagUTCTime = timestamp;
            tv.TagLocalTime = timestamp.AddHours(timezone);

            if (lograte.Ticks <= 0)
            {
                bool changed = TagValuesChanged(mem_tags[tagName], tv);
                mem_tags[tagName] = tv;
                return changed ? 1UL : 0UL;
            }

            SeedWindow(ref lowerbound, ref upperbound, timestamp, lograte);
            if (timestamp > lowerbound && timestamp <= upperbound)
            {
                timeframetags[tagName] = tv;
                return 0;
            }

            List<TagVariable> step = timeframetags.Values.ToList();
            ulong rows = FlushTimeStepOnChangeCount(ref lowerbound, ref upperbound, timeframetags, lograte, mem_tags, lutables);
            foreach (TagVariable last in step)
                mem_tags[last.TagVariableName] = last;
            StepWindow(ref lowerbound, ref upperbound, timestamp, lograte);
            timeframetags[tagName] = tv;
            return rows;
        }

        #endregion

        #region tag data

        // A tag-data request's machine, definition and prepared tags; false when the machine is unknown.
        private bool OpenTagQuery(string type, string model, string serial, IList<string> tags, out Machines mach, out TagDefinition tagdef,
            out List<TagConversionVariable> outputTagVariables, out Dictionary<String, List<TagConversionVariable>> deps, out Dictionary<String, TagVariable> mem_tags)
        {
            mem_tags = new Dictionary<String, TagVariable>();
            deps = new Dictionary<String, List<TagConversionVariable>>();
            outputTagVariables = null;
            tagdef = null;
            mach = FindFirstMachine(type, model, serial);
            if (mach == null)
                return false;
            tagdef = LoadTagDefinition(mach);
            outputTagVariables = PrepareTags(tagdef, tags, mem_tags, deps);
            return true;
        }

        /// <summary>Every value the machine's logs hold for the tags (all when null) from from to to.</summary>
        public List<TagVariable> GetTagData(DateTime from, DateTime to, string type, string model, string Serial, string[] tags, string Version)
        {
            List<TagVariable> tagvariables = new List<TagVariable>();
            Machines mach; TagDefinition tagdef; List<TagConversionVariable> outputTags;
            Dictionary<String, List<TagConversionVariable>> deps; Dictionary<String, TagVariable> mem_tags;
            if (!OpenTagQuery(type, model, Serial, tags, out mach, out tagdef, out outputTags, out deps, out mem_tags))
                return tagvariables;

            DecodeTagData(TagDataPaths(mach, from, to, Version), from, to, tagdef, outputTags, deps, null, (tv, tz) =>
            {
                tagvariables.Add(tv);
                return false;
            });
            return tagvariables;
        }

        /// <summary>
        /// The tags' values per step of milliseconds (the last value of each tag in a step, stamped
        /// at the step's end; every value when milliseconds is 0), rows startindex on, at most limit.
        /// </summary>
        public List<TagVariable> GetTagDataIntervalled(DateTime from, DateTime to, string type, string model, string serial, string[] tags, uint milliseconds, int startindex, int limit, string langid)
        {
            List<TagVariable> tagvariables = new List<TagVariable>();
            Machines mach; TagDefinition tagdef; List<TagConversionVariable> outputTags;
            Dictionary<String, List<TagConversionVariable>> deps; Dictionary<String, TagVariable> mem_tags;
            if (!OpenTagQuery(type, model, serial, tags, out mach, out tagdef, out outputTags, out deps, out mem_tags))
                return tagvariables;

            TimeSpan LogRate = new TimeSpan(0, 0, 0, 0, (int)milliseconds);
            // as in the count: the step that ends at from is read whole
            from = from.Subtract(LogRate);
            DateTime mindate = DateTime.MinValue, maxdate = DateTime.MinValue;
            Dictionary<String, TagVariable> frame = new Dictionary<String, TagVariable>();
            int skip = startindex;
            bool full = false;
            double timezone = 0;

            DecodeTagData(TagDataPaths(mach, from, to, null), from, to, tagdef, outputTags, deps, langid, (tv, tz) =>
            {
                timezone = tz;
                full = HandleTimeStep(ref mindate, ref maxdate, tv.TagUTCTime, ref tv, tz, frame, tagvariables, LogRate, ref skip, limit);
                return full;
            });

            // the last step is complete when the reading ends
            foreach (TagVariable last in full ? new List<TagVariable>() : frame.Values.ToList())
            {
                if (skip-- > 0)
                    continue;
                if (tagvariables.Count + 1 > limit)
                    break;
                last.TagLocalTime = maxdate.AddHours(timezone);
                last.TagUTCTime = maxdate;
                tagvariables.Add(last);
            }
            return tagvariables;
        }

        /// <summary>How many rows GetTagDataIntervalled gives for the same window, tags and step.</summary>
        public ulong GetTagDataIntervalledCount(DateTime from, DateTime to, string type, string model, string serial, string[] tags, uint milliseconds)
        {
            int hash = QueryHash(from, to, type, model, serial, tags, milliseconds);
            if (hash == m_GetTagDataIntervalledCountHash)
                return m_GetTagDataIntervalledCount;
            m_GetTagDataIntervalledCount = (ulong)GetTagDataIntervalled(from, to, type, model, serial, tags, milliseconds, 0, Int32.MaxValue, null).Count;
            m_GetTagDataIntervalledCountHash = hash;
            return m_GetTagDataIntervalledCount;
        }

        private static int QueryHash(params object[] args)
        {
            int hash = 17;
            foreach (object a in args)
            {
                IEnumerable<string> list = a as IEnumerable<string>;
                if (list != null && !(a is string))
                    foreach (string s in list)
                        hash = hash * 31 + (s ?? "").GetHashCode();
                else
                    hash = hash * 31 + (a == null ? 0 : a.GetHashCode());
            }
            return hash;
        }

        /// <summary>Every value that differs from the tag's previous one, rows startindex on, at most limit.</summary>
        public List<TagVariable> GetTagDataOnChange(DateTime from, DateTime to, string type, string model, string serial, string[] tags, int startindex, int limit, string langid)
        {
            return GetTagDataOnChangeIntervalled(from, to, type, model, serial, tags, 0, startindex, limit, langid);
        }

        /// <summary>How many rows GetTagDataOnChange gives for the same window and tags.</summary>
        public ulong GetTagDataOnChangeCount(DateTime from, DateTime to, string type, string model, string serial, string[] tags)
        {
            return (ulong)GetTagDataOnChange(from, to, type, model, serial, tags, 0, Int32.MaxValue, null).Count;
        }

        /// <summary>
        /// Per step of milliseconds, the tags whose last value in the step differs from their value
        /// at the end of the previous step, stamped at the step's end; rows startindex on, at most
        /// limit. GetTagDataOnChangeIntervalledCount counts them.
        /// </summary>
        public List<TagVariable> GetTagDataOnChangeIntervalled(DateTime from, DateTime to, string type, string model, string serial, string[] tags, uint milliseconds, int startindex, int limit, string langid)
        {
            List<TagVariable> tagvariables = new List<TagVariable>();
            Machines mach; TagDefinition tagdef; List<TagConversionVariable> outputTags;
            Dictionary<String, List<TagConversionVariable>> deps; Dictionary<String, TagVariable> mem_tags;
            if (!OpenTagQuery(type, model, serial, tags, out mach, out tagdef, out outputTags, out deps, out mem_tags))
                return tagvariables;

            TimeSpan LogRate = new TimeSpan(0, 0, 0, 0, (int)milliseconds);
            from = from.Subtract(LogRate);
            DateTime mindate = DateTime.MinValue, maxdate = DateTime.MinValue;
            Dictionary<String, TagVariable> frame = new Dictionary<String, TagVariable>();
            int skip = startindex;
            bool full = false;
            double timezone = 0;

            DecodeTagData(TagDataPaths(mach, from, to, null), from, to, tagdef, outputTags, deps, langid, (tv, tz) =>
            {
                timezone = tz;
                full = HandleTimeStepOnChange(ref mindate, ref maxdate, tv, tz, frame, tagvariables, LogRate, ref skip, limit, mem_tags, tagdef.Lookups);
                return full;
            });

            if (!full)
                FlushTimeStepOnChange(ref mindate, ref maxdate, frame, tagvariables, LogRate, ref skip, limit, mem_tags, tagdef.Lookups, timezone);
            return tagvariables;
        }

        /// <summary>
        /// Every value of the tags in one filed log (filename as the new-file callback gives it);
        /// event tags may be named by their event message. Null when the log or the machine's
        /// definition cannot be read (011 drops the file then).
        /// </summary>
        public List<TagVariable> GetTagFromLogFile(string type, string model, string serial, string filename, List<string> tags)
        {
            List<TagVariable> tagvariables = new List<TagVariable>();
            Machines mach; TagDefinition tagdef; List<TagConversionVariable> outputTags;
            Dictionary<String, List<TagConversionVariable>> deps; Dictionary<String, TagVariable> mem_tags;
            string path = File.Exists(filename) ? filename : LogDestPath + filename;
            try
            {
                if (!File.Exists(path) || !OpenTagQuery(type, model, serial, tags, out mach, out tagdef, out outputTags, out deps, out mem_tags))
                    return null;
            }
            catch (FaultException)
            {
                return null;
            }

            DecodeTagData(new List<string> { path }, DateTime.MinValue, DateTime.MaxValue, tagdef, outputTags, deps, null, (tv, tz) =>
            {
                tagvariables.Add(tv);
                return false;
            });
            return tagvariables;
        }

        #endregion

        #region events

        /// <summary>
        /// The event values of the event tags (all when null) from from to to that pass filter
        /// (when given), rows startindex on, at most limit; texts in langid.
        /// </summary>
        public List<TagVariable> GetTagEventData(DateTime from, DateTime to, string type, string model, string serial, string[] tags, int startindex, int limit, string langid, FilterTagEvent filter)
        {
            List<TagVariable> tagvariables = new List<TagVariable>();
            Machines mach; TagDefinition tagdef; List<TagConversionVariable> outputTags;
            Dictionary<String, List<TagConversionVariable>> deps; Dictionary<String, TagVariable> mem_tags;
            if (!OpenTagQuery(type, model, serial, tags, out mach, out tagdef, out outputTags, out deps, out mem_tags))
                return tagvariables;

            outputTags = outputTags.Where(t => t.TagVariableType == TagVariableType.EVENT).ToList();
            int skip = startindex;
            DecodeTagData(TagDataPaths(mach, from, to, null), from, to, tagdef, outputTags, new Dictionary<String, List<TagConversionVariable>>(), langid, (tv, tz) =>
            {
                if (filter != null && !filter.CompareTo(tv))
                    return false;
                if (skip > 0)
                {
                    skip--;
                    return false;
                }
                if (tagvariables.Count + 1 > limit)
                    return true;
                tagvariables.Add(tv);
                return false;
            });
            return tagvariables;
        }

        /// <summary>How many rows GetTagEventData gives for the same window, tags and filter.</summary>
        public ulong GetTagEventDataCount(DateTime from, DateTime to, string type, string model, string serial, string[] tags, FilterTagEvent filter)
        {
            int hash = filter == null ? QueryHash(from, to, type, model, serial, tags)
                : QueryHash(from, to, type, model, serial, tags, filter.FilterType, filter.FilterOperation, filter.EventId, filter.EventAlarmStatus, filter.Severity);
            if (hash == m_GetTagEventDataCountHash)
                return m_GetTagEventDataCount;
            m_GetTagEventDataCount = (ulong)GetTagEventData(from, to, type, model, serial, tags, 0, Int32.MaxValue, null, filter).Count;
            m_GetTagEventDataCountHash = hash;
            return m_GetTagEventDataCount;
        }

        /// <summary>
        /// The lookup tables the machine's event messages take their texts from, each with the
        /// languages it has texts in.
        /// </summary>
        public List<EventTable> GetMachineEventTables(string type, string model, string serial)
        {
            List<EventTable> tables = new List<EventTable>();
            Machines mach = FindFirstMachine(type, model, serial);
            if (mach == null)
                return tables;
            TagDefinition tagdef = LoadTagDefinition(mach);

            foreach (CANMessageEvent evt in tagdef.Messages.OfType<CANMessageEvent>())
            {
                foreach (CANMessageVariable messageVariable in evt.MessageVariables)
                {
                    if (messageVariable.Variable.UniqueId != CANEventId.Instance.UniqueId)
                        continue;
                    string lookuptable = (messageVariable.Variable as CANLookUpUInt16).LookupTable;
                    if (String.IsNullOrEmpty(lookuptable) || tables.Any(t => t.TableName == lookuptable))
                        continue;

                    List<EventLanguage> languages = new List<EventLanguage>();
                    if (tagdef.Lookups.ContainsKey(lookuptable))
                    {
                        foreach (string lang in tagdef.Lookups[lookuptable].Values.SelectMany(v => v.Keys).Distinct())
                            languages.Add(new EventLanguage { LangugeId = lang, LanguageName = LanguageName(lang) });
                    }
                    tables.Add(new EventTable { TableName = lookuptable, TableLanguages = languages });
                }
            }
            return tables;
        }

        private static string LanguageName(string lang)
        {
            try
            {
                return CultureInfo.GetCultureInfo(lang).EnglishName;
            }
            catch (ArgumentException)
            {
                return lang;
            }
        }

        #endregion
    }
}
