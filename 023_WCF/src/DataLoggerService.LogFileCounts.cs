/*
 * Counts and lists logged machine data for a WCF service, using the machine, file and tag
 * definition records in the database and the CAN log files on disk. GetMachineLogFileDetails
 * returns the files logged between two dates. GetTagDataOnChangeIntervalledCount selects tag
 * definitions, parses each file's CAN frames, decodes them by message kind and adds up the counts
 * that HandleTimeStepOnChangeCount returns for each file. That counting pass keeps window bounds
 * and a dictionary of pending values across files, so a time window can span two files, and it
 * records one FileDetails per parsed file in the shared _FileDetails list. HandleTimeStep,
 * FlushTimeStepOnChange and FlushTimeStepOnChangeCount group records into windows one log rate
 * wide, then either append the last value per tag to an output list or count the values that
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using com.callevio.joy.project;
using Castle.ActiveRecord;
using NHibernate.Criterion;
using log4net;
using System.Diagnostics;
using System.IO;
using Joy.TagDefinition;
using DorbeDex.can;
using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;
using com.callevio.joy.can;
using System.Security.AccessControl;
using System.Security.Principal;
using Joy.TagDefinition.Client.data;

using Joy.TagDefinition.Client;
using System.Security;
using WCF;



namespace WCF
{
    public partial class DataLoggerService : IDataLoggerService
    {
        #region private methods

        /*
         * Sets the new upper and lower bounds for the aggregation of the values by the OnChange Intervalled requests.
         * A return value of true instructs the caller to stop reading data from the machine logs.
         */
        private Boolean HandleTimeStep(ref DateTime lowerbound, ref DateTime upperbound, DateTime cantimestamp, ref TagVariable tv, Double timezone, Dictionary<String, TagVariable> timeframetags, List<TagVariable> tagvariables, TimeSpan lograte, ref Int32 skip, Int32 limit)
        {
            // The result stays false until the output limit is hit. The check is Count + 1 <=
            // limit, so the list never grows past limit entries, and a limit of 0 returns true on
            // the first record that would be added.
            Boolean limiter = false;
            // A zero or negative log rate turns windowing off. Each record past the skip count is
            // stamped with its own time and appended directly, and timeframetags and the bounds
            // are left untouched.
            if (lograte.Ticks <= 0)
            {
                // skip counts records to discard before output starts. It is passed by reference,
                // so the caller's counter goes down across calls; skip 2 drops the first two
                // records.
                if ((skip - 1) >= 0)
                {
                    skip--;
                    return limiter;
                }

                // Local time is UTC plus timezone hours, so with timezone 2.0 a frame at 10:00 UTC
                // gets 12:00 local.
                tv.TagLocalTime = cantimestamp.AddHours(timezone);
                tv.TagUTCTime = cantimestamp;
                if (tagvariables.Count + 1 <= limit)
                {
                    tagvariables.Add(tv);
                }
                else
                {
                    limiter = true;
                }
                return limiter;
            }

            // DateTime.MinValue marks bounds that are not yet set, so the first record seeds the
            // window. Its timestamp is cut to whole seconds to form upperbound, and lowerbound
            // sits one log rate earlier. With a 500 ms rate and a first record at 10:00:00.730,
            // the window is (09:59:59.500, 10:00:00].
            if (lowerbound == DateTime.MinValue)
            {
                lowerbound = new DateTime(cantimestamp.Year, cantimestamp.Month, cantimestamp.Day, cantimestamp.Hour, cantimestamp.Minute, cantimestamp.Second, 0);
                upperbound = lowerbound;
                lowerbound = lowerbound.Subtract(lograte);
            }

            // A window excludes lowerbound and includes upperbound. Only the latest record per tag
            // name is kept, so the last value seen in a window wins.
            if (cantimestamp > lowerbound && cantimestamp <= upperbound)
            {
                /* Update the stored time frame data if we're greater than lower bound, we're less than equal to the upper bound */
                if (!timeframetags.ContainsKey(tv.TagVariableName))
                    timeframetags.Add(tv.TagVariableName, tv);
                else
                    timeframetags[tv.TagVariableName] = tv;
            }
            else
            {
                /* Flush the variables in the tag frame tags to the return list */
                foreach (String key in timeframetags.Keys)
                {
                    // Flushed entries are stamped with the window's upperbound, not their own
                    // time. Skipped entries still use up skip, and reaching the limit stops the
                    // flush at once, leaving the later keys unsent.
                    if ((skip - 1) >= 0)
                    {
                        skip--;
                    }
                    else
                    {
                        timeframetags[key].TagLocalTime = upperbound.AddHours(timezone);
                        timeframetags[key].TagUTCTime = upperbound;
                        if (tagvariables.Count + 1 <= limit)
                        {
                            tagvariables.Add(timeframetags[key]);
                        }
                        else
                        {
                            limiter = true;
                            break;
                        }
                    }
                }

                // The window is emptied even when the limit stopped the flush, so entries that
                // were not added are dropped, not resent.
                timeframetags.Clear();

                /* If the log rate is 0, we will log every datapoint and will not need to adjust the time step.  Also since the log rate
                 * is 0 the upper and lower bounds will not be needed. 
                 */
                if (cantimestamp > upperbound && lograte.Ticks > 0)
                {
                    // Steps the window forward one log rate at a time until it holds the record.
                    // Continuing the example, 10:00:00.730 first gives (10:00:00, 10:00:00.500],
                    // which is still too early, then (10:00:00.500, 10:00:01], where the loop
                    // stops.
                    do
                    {
                        lowerbound = upperbound;
                        upperbound = upperbound.Add(lograte);
                        if (cantimestamp <= upperbound)
                            break;
                    } while (lograte.Ticks > 0);
                }
                else if (cantimestamp < lowerbound && cantimestamp < upperbound && cantimestamp != DateTime.MinValue)
                {
                    // A record older than the window restarts it, so the window ends exactly at
                    // that record and starts one log rate before it, with no rounding to whole
                    // seconds.
                    lowerbound = cantimestamp.Subtract(lograte);
                    upperbound = cantimestamp;
                }

                // The record that closed the previous window becomes the first entry of the new
                // one.
                if (!timeframetags.ContainsKey(tv.TagVariableName))
                    timeframetags.Add(tv.TagVariableName, tv);
                timeframetags[tv.TagVariableName] = tv;
            }
            return limiter;
        }

        /// <summary>
        /// Counts instead of collecting: each pending tag whose value TagValuesChanged reports as
        /// different from its mem_tags entry adds one row. mem_tags must hold every key in
        /// timeframetags, because its indexer throws for a missing key. A null entry on either side
        /// is not counted.
        /// </summary>
        private ulong FlushTimeStepOnChangeCount(ref DateTime lowerbound, ref DateTime upperbound, Dictionary<String, TagVariable> timeframetags, TimeSpan lograte, Dictionary<String, TagVariable> mem_tags, LookupTables lutables)
        {
            ulong rows = 0;

            foreach (String key in timeframetags.Keys)
            {
                if (timeframetags.ContainsKey(key) && mem_tags[key] != null && timeframetags[key] != null)
                {
                    // Check to see if the value has changed
                    if (TagValuesChanged(mem_tags[key], timeframetags[key]))
                    {
                        rows++;
                    }
                }
            }

            // Clearing here means the count uses up the pending window, so a second call right
            // after adds nothing.
            timeframetags.Clear();

            return rows;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Finds the machine by type, model and serial, then bounds the result by file sequence
        /// numbers, not dates. The earliest file at or after from and the latest file before to
        /// give the first and last sequence, and every file whose sequence lies between them,
        /// inclusive, is returned in sequence order.
        /// </summary>
        public List<LogFileDetails> GetMachineLogFileDetails(DateTime from, DateTime to, String type, String model, String serial)
        {
            List<LogFileDetails> output = new List<LogFileDetails>();
            System.Console.WriteLine("Return list of log file details");
            try
            {
                List<String> seqCount = new List<String>();

                ICriterion[] payloadcriteria = {
                    Expression.Eq("MachineType", type),
                    Expression.Eq("MachineModel", model),
                    Expression.Eq("MachineSerial", serial)
                };

                Machines mach = null;
                try
                {
                    // A database failure here becomes a FaultException, so a WCF client receives
                    // the DB_MACHINE_ERROR code. The outer catch rethrows FaultException unchanged
                    // to keep that code.
                    mach = (Machines)Machines.FindFirst(payloadcriteria);
                }
                catch (Exception ex)
                {
                    logger.Error("Could not find the machine on the system." + ex);
                    throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
                }

                // An unknown machine gives an empty list, not a fault.
                if (mach == null)
                {
                    return output;
                }

                ICriterion[] minFileDateCriterion = {
                        Expression.Ge("FileDatetime", from),
                        Expression.Eq("MachineId", mach.MachineId)};

                Order[] minFileDateOrder = { Order.Asc("FileDatetime") };

                // Only one row is fetched per bound. If no file starts at or after from, or none
                // is logged before to, indexing the empty array throws; the general catch below
                // logs it and the method returns an empty list.
                Files[] minFileResults = Files.SlicedFindAll(0, 1, minFileDateOrder, minFileDateCriterion);

                // Sequences are kept as strings and parsed back to Int32 for the Between query. If
                // the latest file before to has a lower sequence than the earliest file after
                // from, for example 118 against 120, the inclusive range is empty and so is the
                // result.
                seqCount.Add(minFileResults[0].FileSequence.ToString());

                ICriterion[] maxFileDateCriterion = {
                        Expression.Lt("FileDatetime", to),
                        Expression.Eq("MachineId", mach.MachineId)};

                Order[] maxFileDateOrder = { Order.Desc("FileDatetime") };

                Files[] maxFileDateResults = Files.SlicedFindAll(0, 1, maxFileDateOrder, maxFileDateCriterion);

                seqCount.Add(maxFileDateResults[0].FileSequence.ToString());

                ICriterion[] fileCriteria = {
                            Expression.Between("FileSequence", Int32.Parse(seqCount[0]), Int32.Parse(seqCount[1])),
                            Expression.Eq("MachineId", mach.MachineId)
                        };

                Order[] sortFiles = { Order.Asc("FileSequence") };

                /* First we produce a list of files which were generated during the specified time frame */
                Files[] results = Files.FindAll(sortFiles, (ICriterion[])fileCriteria);

                try
                {
                    // Each file becomes a LogFileDetails holding its id, logged time and sequence
                    // number.
                    foreach (Files fileDetails in results)
                    {
                        LogFileDetails newItem = new LogFileDetails();
                        newItem.FileId = fileDetails.FileId;
                        newItem.LoggedDateTime = fileDetails.FileDatetime;
                        newItem.SequenceNo = (UInt32)fileDetails.FileSequence;
                        output.Add(newItem);
                        System.Console.WriteLine(fileDetails.FileSequence);
                    }
                    System.Console.WriteLine("From sequence: " + minFileResults[0].FileSequence);
                    System.Console.WriteLine("To sequence: " + maxFileDateResults[0].FileSequence);
                }
                catch (Exception ex)
                {
                    logger.Error("GetData - " + ex);
                }
            }
            catch (FaultException)
            {
                // FaultException passes through so the client sees the fault code. Any other
                // exception is logged, and whatever was added to output so far is returned.
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("GetData - " + ex);
            }
            System.Console.WriteLine("Returning list size: " + output.Count);
            return output;
        }
        /// <summary>
        /// Returns how many on-change rows the requested tags would give between from and to at the
        /// given interval, without building the rows. It loads the machine and its tag definition,
        /// picks the tags the user may see, then parses every logged file in time order and counts
        /// per file. A missing machine gives 0, a database or definition load failure becomes a
        /// FaultException, and other errors are logged and the partial count is returned.
        /// </summary>
        public UInt64 GetTagDataOnChangeIntervalledCount(DateTime from, DateTime to, String type, String model, String serial, String[] tags, UInt32 milliseconds)
        {
            UInt64 rows = 0;

            List<String> filesToParse = new List<String>();
            List<String> payloadPath = new List<String>();
            List<String> pathSeq = new List<String>();
            TagDefinition tagdef = new TagDefinition();
            // LogRate is the window width for grouping; milliseconds 1500 gives 1.5 seconds.
            TimeSpan LogRate = new TimeSpan(0, 0, 0, 0, (int)milliseconds);

            List<TagVariable> tagvariables = new List<TagVariable>();

            // The role decides below whether tags built on internal-use CAN variables are hidden;
            // any role value above 2 hides them.
            Int32 userRoleType = getUserRole();

            // _FileDetails is instance state with one entry per parsed file, and it is rebuilt
            // from scratch on every call.
            if (_FileDetails.Count > 0)
            {
                System.Console.WriteLine("Building new index");
                _FileDetails.Clear();
            }

            // from moves back one log rate so the window ending at the requested start can still
            // collect its data. With a 1.5 s rate, 10:00:00 becomes 09:59:58.500.
            from = from.Subtract(LogRate);

            ICriterion[] payloadcriteria = {
                Expression.Eq("MachineType", type),
                Expression.Eq("MachineModel", model),
                Expression.Eq("MachineSerial", serial)
            };

            // mindate and maxdate are the window bounds passed by reference to every time-step
            // call. They start at DateTime.MinValue and are shared by all files, so a window can
            // run on from one file into the next.
            DateTime mindate = DateTime.MinValue;
            DateTime maxdate = DateTime.MinValue;

            Machines mach = null;
            try
            {
                mach = (Machines)Machines.FindFirst(payloadcriteria);
            }
            catch (Exception ex)
            {
                logger.Error("Could not find the machine on the system." + ex);
                throw new FaultException("Could not connect to the database", new FaultCode("DB_MACHINE_ERROR"));
            }

            if (mach == null)
            {
                return 0;
            }

            /* Load the tag definition file for the machine requested. */
            try
            {
                // The definition path is LogDestPath joined to the machine's stored tag path by
                // plain string concatenation. Only FileNotFoundException becomes a fault; other
                // import errors leave the method as they are.
                tagdef = new TagDefinitionImporter().ImportFromFile(LogDestPath + mach.MachineTagPath);
            }
            catch (FileNotFoundException ex)
            {
                logger.Error("Definition file could not be loaded for the specified machine." + ex);
                throw new FaultException("Defintion file could not be loaded for machine", new FaultCode("REP_MACHINE_DEF_LOAD_FAULT"));
            }


            // outputTagVariables holds the selected tag definitions.
            // outputTagVariablesDependencies maps each CAN variable name to the tags that use it.
            // mem_tags holds one value per selected tag name for change detection.
            List<TagConversionVariable> outputTagVariables = new List<TagConversionVariable>();
            Dictionary<String, List<TagConversionVariable>> outputTagVariablesDependencies = new Dictionary<String, List<TagConversionVariable>>();
            Dictionary<String, TagVariable> mem_tags = new Dictionary<String, TagVariable>();

            try
            {
                // With no tags given, every non-output tag name is collected and then processed
                // like a given list.
                if (tags == null)
                {
                    // Two passes: the first counts non-output tags to size the array exactly, and
                    // the second fills it in definition order.
                    Int32 i = 0;
                    int nonOutput = 0;
                    foreach (TagConversionVariable tag in tagdef.ConversionVariables)
                    {
                        if (!tag.IsOutputTag) nonOutput++;
                    }

                    tags = new String[nonOutput];
                    foreach (TagConversionVariable tag in tagdef.ConversionVariables)
                    {
                        if (!tag.IsOutputTag)
                        {
                            tags[i++] = tag.TagVariableName;
                        }
                    }

                }

                {

                    // Each requested name is matched against the definitions. Names with no
                    // matching definition are ignored without error, and a definition already
                    // selected is caught by the Contains check before any work is repeated.
                    foreach (String tag in tags)     // Loop through the list of tags which we wish to populate the data for.
                    {
                        foreach (TagConversionVariable tagvar in tagdef.ConversionVariables) // loop through the tag definitions to find the correct one.
                        {
                            if (tag == tagvar.TagVariableName)
                            {
                                if (outputTagVariables.Contains(tagvar))

                                    break;

                                /* The user is limited in access to INTERNAL variables.  Therefore tags which are dependent upon CAN variables
                                 * which are defined as internal will be hidden from the browsing user.
                                 */
                                Boolean internalError = false;
                                // Role values above 2 lose any tag with at least one internal-use
                                // dependency. The continue keeps scanning definitions, so another
                                // definition with the same name could still be selected.
                                foreach (CANVariable can in tagvar.Dependencies)
                                {
                                    if (can.InternalUseOnly == true && userRoleType > 2)
                                    {
                                        internalError = true;
                                        break;
                                    }
                                }
                                if (internalError)
                                {
                                    continue;
                                }

                                /* If we have dependencies on CAN Variables */
                                String strippedScript = tagvar.ConversionScript.Trim();
                                // A tag with one dependency whose script is a single braced
                                // reference is flagged StraightCopy and keeps its original names.
                                if (tagvar.Dependencies.Count == 1 && strippedScript.StartsWith("{") && strippedScript.EndsWith("}"))
                                {
                                    tagvar.StraightCopy = true;
                                }
                                else
                                {
                                    // Otherwise, spaces and dots become underscores in every
                                    // dependency name and in every regex match in the script, so
                                    // script references and variable names are spelled the same
                                    // way. A match '{Engine Speed.Raw}' loses its braces and
                                    // becomes Engine_Speed_Raw. These edits change the definition
                                    // objects in place.
                                    foreach (com.callevio.joy.can.CANVariable dependencyvar in tagvar.Dependencies)
                                    {
                                        dependencyvar.VariableName = dependencyvar.VariableName.Replace(' ', '_').Replace('.', '_');
                                    }

                                    {
                                        MatchCollection matches = varnames.Matches(tagvar.ConversionScript);
                                        String tempcopy = tagvar.ConversionScript;
                                        for (int i = 0; i < matches.Count; i++)
                                        {
                                            String candef = (matches[i].Value.Trim(new Char[] { '{', '}' })).Replace(' ', '_').Replace('.', '_');
                                            tempcopy = tempcopy.Replace(matches[i].Value, candef);
                                        }

                                        tagvar.ConversionScript = tempcopy;
                                    }
                                }

                                // mem_tags.Add throws if the tag name is already a key.
                                mem_tags.Add(tagvar.TagVariableName, GetTagVariable(tagvar));

                                outputTagVariables.Add(tagvar);
                                break;
                            }
                        }
                    }
                }

                // Builds the reverse index used for each CAN frame. A variable that feeds two tags
                // lists both, so one frame value can count toward each of them.
                foreach (TagConversionVariable tag in outputTagVariables)
                {
                    foreach (CANVariable can in tag.Dependencies)
                    {
                        if (!outputTagVariablesDependencies.ContainsKey(can.VariableName))
                            outputTagVariablesDependencies.Add(can.VariableName, new List<TagConversionVariable>());
                        outputTagVariablesDependencies[can.VariableName].Add(tag);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere in the selection block skips the rest of it, including the
                // dependency map, and counting then goes on with whatever was built.
                logger.Error("GetTagData: " + ex);
            }

            // The counting pass runs only when tel is 0; otherwise no files are read and the
            // method returns 0.
            if (tel == 0)
            {
                System.Console.Write(" New GetData Request :: ");

                List<String> paths = new List<String>();

                paths = new List<String>();
                try
                {
                    if (SessionUserName != null && UserRoleTypeId != 1)
                    {
                    }


                    ICriterion[] machineCriterion = {
                            Expression.Eq("MachineType", type),
                            Expression.Eq("MachineModel", model),
                            Expression.Eq("MachineSerial", serial)     
                        };


                    // The machine is looked up again, this time taking the row with the highest
                    // MachineVersion. If none matches, an empty Guid is used in the file query.
                    Order[] versionSort = { Order.Desc("MachineVersion") };

                    /* First we produce a list of files which were generated during the specified time frame */
                    Machines[] machResults = Machines.SlicedFindAll(0, 1, versionSort, machineCriterion);


                    Guid machineId;

                    if (machResults.Count() > 0)
                        machineId = machResults[0].MachineId;
                    else
                        machineId = new Guid();

                    // The date range is widened by one minute on each side, so files whose
                    // recorded time falls just outside the request are still parsed. Together with
                    // the earlier shift, the start of this range lies one log rate plus one minute
                    // before the requested from.
                    DateTime earlyInitial = from.AddMinutes(-1);

                    DateTime lateInitial = to.AddMinutes(1);

                    ICriterion[] fileCriterion = {
                            Expression.Between("FileDatetime", earlyInitial, lateInitial),
                            Expression.Eq("MachineId", machineId)
                        };

                    Order[] filesSort = { Order.Asc("FileDatetime") };

                    // Files are read in FileDatetime order, which keeps the shared window moving
                    // forward through time from file to file.
                    Files[] fileResults = Files.FindAll(filesSort, (ICriterion[])fileCriterion);

                    try
                    {
                        foreach (Files fileDetails in fileResults)
                        {
                            paths.Add(fileDetails.FilePath);
                            payloadPath.Add(fileDetails.FileSequence.ToString());
                        }

                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Could not retrieve machine logged files. " + ex);
                }

                if (logger.IsInfoEnabled)
                    logger.Info("Size of files to parse: " + paths.Count);

                try
                {

                    filesToParse = new List<String>();
                    pathSeq = new List<String>();
                    payloadPath = new List<String>();

                    // idx numbers parsed files in order, test is the pending window of tag values
                    // shared by all files, and count tracks how many existing files have been
                    // parsed so far.
                    int idx = 0;
                    Dictionary<String, TagVariable> test = new Dictionary<String, TagVariable>();
                    DateTime start = DateTime.Now;
                    int count = 0;
                    foreach (String path in paths)
                    {
                        if (File.Exists(path))
                        {
                            count++;

                            // The parse is given the adjusted from and to; the CAN frames and time
                            // zone it returns drive all the counting below.
                            ParseResult res = ParseZipAsyncBlockRead(path, from, to, 0, 0);

                            List<CANData> msgIds = res.CANFrames;
                            logger.Debug("Size of can messages returned: " + msgIds.Count);


                            FileDetails fileDetails = new FileDetails();
                            fileDetails.FileName = path;
                            fileDetails.FileIndex = idx++;
                            // For each frame, the definition messages are scanned for one with the
                            // same id and bus port. The handler for that message kind adds what
                            // HandleTimeStepOnChangeCount returns to the file's IndexCount, and a
                            // break ends the scan.
                            foreach (CANData data in msgIds)
                            {
                                foreach (CANMessage msg in tagdef.Messages)
                                {
                                    if (msg.CANMessageId == (long)data.MessageId && msg.PortNumber == data.BusId)
                                    {
                                        // An event message counts only against the selected event
                                        // tag that names this message; if no such tag was
                                        // selected, the break drops the frame.
                                        if (msg is CANMessageEvent)
                                        {
                                            TagConversionVariable variable = null;
                                            Boolean found = false;
                                            foreach (TagConversionVariable tagvar in outputTagVariables)
                                            {
                                                if (tagvar.TagVariableType == TagVariableType.EVENT && (tagvar as TagConversionEvent).EventMessageName == msg.MessageName)
                                                {
                                                    found = true;
                                                    variable = tagvar;
                                                    break;
                                                }
                                            }

                                            if (!found) break;

                                            CANMessageEvent evt = (msg as CANMessageEvent);

                                            try
                                            {
                                                // If decoding throws IndexOutOfRangeException,
                                                // continue moves on to the next message definition,
                                                // not the next frame, so a later definition with the
                                                // same id and port can still take the frame.
                                                evt.UpdateVariableData(data.Data);
                                            }
                                            catch (System.IndexOutOfRangeException ex)
                                            {
                                                logger.Error("Could not update string " + evt.MessageName);
                                                logger.Error(ex);
                                                continue;
                                            }

                                            // Event frames and matched WiFi-log frames pass the
                                            // message's whole variable list and a null single
                                            // variable. The other kinds pass one message variable
                                            // and a null list.
                                            fileDetails.IndexCount += (UInt32)HandleTimeStepOnChangeCount(ref mindate, ref maxdate, data.TimeStamp, variable.TagVariableName, res.TimeZone, test, LogRate, mem_tags, variable, null, tagdef.Lookups, evt.MessageVariables);

                                            break;
                                        }

                                        if (msg is CANMessageWifiLog)
                                        {
                                            TagConversionVariable variable = null;
                                            Boolean found = false;

                                            CANMessageWifiLog log;
                                            foreach (TagConversionVariable tagvar in outputTagVariables)
                                            {
                                                if (tagvar.TagVariableType == TagVariableType.WIFILOG)
                                                {
                                                    // Byte 0 of the payload is the channel number. A
                                                    // WiFi-log tag matches only when both the message
                                                    // name and the channel agree.
                                                    Byte channelNo = data.Data[0];

                                                    TagConversionWiFiLog wifilog = tagvar as TagConversionWiFiLog;

                                                    if (wifilog.WiFiLogMessageName == msg.MessageName && wifilog.WiFiLogChannelNo == channelNo)
                                                    {
                                                        found = true;
                                                        variable = tagvar;
                                                        break;
                                                    }
                                                }
                                            }

                                            log = msg as CANMessageWifiLog;

                                            try
                                            {
                                                log.UpdateVariableData(data.Data);
                                            }
                                            catch (System.IndexOutOfRangeException ex)
                                            {
                                                logger.Error("Could not update string " + log.MessageName);
                                                logger.Error(ex);
                                                continue;
                                            }

                                            // A matched WiFi-log tag counts once for the whole
                                            // message. With no match, each decoded variable fans
                                            // out through the dependency map to every tag that
                                            // uses it.
                                            if (found)
                                            {
                                                fileDetails.IndexCount += (UInt32)HandleTimeStepOnChangeCount(ref mindate, ref maxdate, data.TimeStamp, variable.TagVariableName, res.TimeZone, test, LogRate, mem_tags, variable, null, tagdef.Lookups, log.MessageVariables);
                                                break;
                                            }

                                            foreach (CANMessageVariable messageVar in log.MessageVariables)
                                            {
                                                if (outputTagVariablesDependencies.ContainsKey(messageVar.Variable.VariableName))
                                                {
                                                    foreach (TagConversionVariable tagvar in outputTagVariablesDependencies[messageVar.Variable.VariableName])
                                                    {

                                                        fileDetails.IndexCount += (UInt32)HandleTimeStepOnChangeCount(ref mindate, ref maxdate, data.TimeStamp, tagvar.TagVariableName, res.TimeZone, test, LogRate, mem_tags, tagvar, messageVar, tagdef.Lookups, null);
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                        if (msg is CANMessageString)
                                        {
                                            CANMessageString log = msg as CANMessageString;

                                            try
                                            {
                                                log.UpdateVariableData(data.Data);
                                            }
                                            catch (System.IndexOutOfRangeException ex)
                                            {
                                                logger.Error("Could not update string " + log.MessageName);
                                                logger.Error(ex);
                                                continue;
                                            }

                                            foreach (CANMessageVariable messageVar in log.MessageVariables)
                                            {
                                                // The segment marker variable carries no tag value
                                                // and is skipped, whether matched by reference or by
                                                // name.
                                                if (messageVar.Variable == CANSegment.Segment || messageVar.Variable.VariableName == "segment") continue;

                                                if (outputTagVariablesDependencies.ContainsKey(messageVar.Variable.VariableName))
                                                {
                                                    foreach (TagConversionVariable tagvar in outputTagVariablesDependencies[messageVar.Variable.VariableName])
                                                    {
                                                        foreach (CANVariable var in tagvar.Dependencies)
                                                        {
                                                            // Only dependencies that are the same object as the
                                                            // message variable and of STRING type are counted.
                                                            if (var == messageVar.Variable && messageVar.Variable.VariableType == com.callevio.joy.can.CANVariableType.STRING)
                                                            {
                                                                fileDetails.IndexCount += (UInt32)HandleTimeStepOnChangeCount(ref mindate, ref maxdate, data.TimeStamp, tagvar.TagVariableName, res.TimeZone, test, LogRate, mem_tags, tagvar, messageVar, tagdef.Lookups, null);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                        // This decoding call has no local try, so an exception
                                        // here ends the counting pass through the outer catch; the
                                        // rows counted up to then are still returned.
                                        if (msg is CANMessageSingle)
                                        {
                                            (msg as CANMessageSingle).UpdateVariableData(data.Data);
                                            foreach (CANMessageVariable messageVar in (msg as CANMessageSingle).MessageVariables)
                                            {
                                                if (outputTagVariablesDependencies.ContainsKey(messageVar.Variable.VariableName))
                                                {
                                                    foreach (TagConversionVariable tagvar in outputTagVariablesDependencies[messageVar.Variable.VariableName])
                                                    {
                                                        fileDetails.IndexCount += (UInt32)HandleTimeStepOnChangeCount(ref mindate, ref maxdate, data.TimeStamp, tagvar.TagVariableName, res.TimeZone, test, LogRate, mem_tags, tagvar, messageVar, tagdef.Lookups, null);
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                        if (msg is CANMessageMulti)
                                        {
                                            CANMessageMulti log = msg as CANMessageMulti;
                                            Byte segmentId;

                                            log.UpdateVariableData(data.Data);
                                            // Byte 0 selects the segment and must index within the list.
                                            segmentId = data.Data[0];
                                            // When segmentId is past the end of the segment list,
                                            // no break runs, so the scan goes on to later message
                                            // definitions.
                                            if (segmentId < log.MessageSegments.Count)
                                            {
                                                foreach (CANMessageVariable messageVar in log.MessageSegments[segmentId].MessageVariables)
                                                {
                                                    // skip variable if segment value or derived type variable
                                                    if (messageVar.Variable == CANSegment.Segment || messageVar.Variable.VariableName == "segment") continue;

                                                    if (outputTagVariablesDependencies.ContainsKey(messageVar.Variable.VariableName))
                                                    {
                                                        foreach (TagConversionVariable tagvar in outputTagVariablesDependencies[messageVar.Variable.VariableName])
                                                        {
                                                            fileDetails.IndexCount += (UInt32)HandleTimeStepOnChangeCount(ref mindate, ref maxdate, data.TimeStamp, tagvar.TagVariableName, res.TimeZone, test, LogRate, mem_tags, tagvar, messageVar, tagdef.Lookups, null);
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                        else if (msg is CANMessageParam)
                                        {
                                            CANMessageParam log = msg as CANMessageParam;
                                            log.UpdateVariableData(data.Data);

                                            // The parameter block whose ParamId equals the
                                            // message's ParamId after decoding is the one counted.
                                            // If none matches, no break runs and the scan goes on,
                                            // as with an out-of-range segment.
                                            CANParam param = null;
                                            foreach (CANParam par in log.MessageParams)
                                            {
                                                if (par.ParamId == log.ParamId)
                                                {
                                                    param = par;
                                                    break;
                                                }
                                            }
                                            if (param != null)
                                            {
                                                foreach (CANMessageVariable messageVar in param.MessageVariables)
                                                {

                                                    // The variable named Parameter Header is never
                                                    // counted.
                                                    if (messageVar.Variable.VariableName == "Parameter Header") continue;

                                                    if (outputTagVariablesDependencies.ContainsKey(messageVar.Variable.VariableName))
                                                    {
                                                        foreach (TagConversionVariable tagvar in outputTagVariablesDependencies[messageVar.Variable.VariableName])
                                                        {
                                                            fileDetails.IndexCount += (UInt32)HandleTimeStepOnChangeCount(ref mindate, ref maxdate, data.TimeStamp, tagvar.TagVariableName, res.TimeZone, test, LogRate, mem_tags, tagvar, messageVar, tagdef.Lookups, null);
                                                        }
                                                    }
                                                }

                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // Any other message kind ends the scan for this frame
                                            // without counting anything.
                                            break;
                                        }
                                    }
                                }
                            }
                            // rows sums the IndexCount of every file. The final carryover is added
                            // to both, so the total equals the sum over the _FileDetails entries.
                            rows += fileDetails.IndexCount;

                            // The pending window is flushed only after the last path, so values
                            // still waiting at the end of one file are counted in a later file.
                            // This final flush runs only when count reaches paths.Count, which
                            // needs every listed path to exist on disk.
                            if (count == paths.Count)
                            {
                                UInt32 carryover = 0;


                                carryover += (UInt32)FlushTimeStepOnChangeCount(ref mindate, ref maxdate, test, LogRate, mem_tags, tagdef.Lookups);


                                fileDetails.IndexCount += carryover;

                                rows += carryover;
                            }
                            else if (test.Count > 0)
                            {
                                // CarryOver marks a file that ended with values still pending in
                                // the shared window.
                                fileDetails.CarryOver = true;
                            }

                            // Entries are added in parse order, so each FileIndex equals the
                            // entry's position in _FileDetails.
                            _FileDetails.Add(fileDetails);
                        }
                    }

                    DateTime end = DateTime.Now;

                    System.Console.WriteLine("GetTagDataIntervalleedCount Started: {0}, Ended: {1}, Timespan {2} total count", start, end, end - start, rows);
                }
                catch (Exception ex)
                {
                    // Any failure while parsing or counting is logged, and the rows counted so far
                    // are returned.
                    logger.Error("Error counting OnChangeIntevalled data: " + ex);
                }

                if (logger.IsInfoEnabled)
                    logger.Info("Tagged variables to return: " + tagvariables.Count);
            }

            if (logger.IsInfoEnabled)
                logger.Info("   Log Entries: " + filesToParse.Count);

            return rows;
        }

        #endregion
        /// <summary>
        /// Appends the pending window to tagvariables, keeping only tags whose value changed
        /// against mem_tags and stamping each with the window's upperbound. skip drops the first
        /// changed values, limit caps the list size, and true is returned once the cap is reached.
        /// </summary>
        Boolean FlushTimeStepOnChange(ref DateTime lowerbound, ref DateTime upperbound, Dictionary<String, TagVariable> timeframetags, List<TagVariable> tagvariables, TimeSpan lograte, ref Int32 skip, Int32 limit, Dictionary<String, TagVariable> mem_tags, LookupTables lutables, Double timezone)
        {

            Boolean outputExceeded = false;

            /* Flush the variables in the tag frame tags to the return list */
            foreach (String key in timeframetags.Keys)
            {
                TagVariable flushVar = null;

                // An entry is output only when it is present in both dictionaries and
                // TagValuesChanged reports a difference from mem_tags. Unchanged entries do not
                // use up skip.
                if (timeframetags.ContainsKey(key) && mem_tags[key] != null && timeframetags[key] != null)
                {
                    flushVar = timeframetags[key];

                    // Check to see if the value has changed
                    if (!TagValuesChanged(mem_tags[key], timeframetags[key]))
                    {
                        flushVar = null;
                    }
                    else if ((skip - 1) >= 0)
                    {
                        skip--;
                        continue;
                    }
                }

                // The limit check runs for every key, including ones that give no row. So when the
                // list is already full, the flush stops and returns true even if the current entry
                // was unchanged.
                if (tagvariables.Count + 1 <= limit)
                {
                    if (flushVar != null)
                    {
                        flushVar.TagLocalTime = upperbound.AddHours(timezone);
                        flushVar.TagUTCTime = upperbound;
                        tagvariables.Add(flushVar);
                    }

                }
                else
                {
                    outputExceeded = true;
                    break;
                }
            }

            // The window is cleared even after an early stop, so pending entries beyond the limit
            // are discarded.
            timeframetags.Clear();

            return outputExceeded;
        }

    }
}
