/*
 * Fetches logged tag datapoints for one machine from a DataloggerClient, with separate entry
 * points for initial, data, client, parameter and alarm logging. Each method first fixes a time
 * window. The window comes from the machine's last log entry after a staleness check, from
 * DateTime.Now, from a caller-supplied UTC time, or from the static fixed window when AbsoluteDate
 * is set. It then takes tag definitions from the caller or fetches them by type, model and serial,
 * and two methods drop names on the configured exclusion list. Rows are read through
 * GetTagDataIntervalled, mostly in pages of 10000 sized by a prior GetTagDataIntervalledCount
 * call, with interval lengths and the exclusion list read from the shared configuration reached
 * through LogMachineHandler.Instance. Exceptions are logged and turn into a null result, while a
 * window rejected as stale yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Joy.TagDefinition.Client.data;
using Joy.TagDefinition;
using WCF;
using Quartz;

namespace SurfaceLogging.Tags
{
    /// <summary>
    /// Has no instance state; every member is static, so callers use the retrieval methods through
    /// the type name and share the logger and the fixed-window fields below.
    /// </summary>
    public class TagRetriever
    {
        /// <summary>
        /// Logger named after this class through reflection on the running method's declaring type,
        /// so messages from all retrieval methods share one logger category.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Switch read by every retrieval method; when true, each one ignores the machine's last
        /// entry, the current time and any dateTime argument, skips the staleness check and uses
        /// the AbsFromDate to AbsToDate window. It is static and not readonly, so a change affects
        /// every later call.
        /// </summary>
        private static bool AbsoluteDate = false;
        /// <summary>
        /// Start of the fixed window used only while AbsoluteDate is true; its Kind is Unspecified,
        /// so it is handed to the client as written, with no UTC to local conversion.
        /// </summary>
        private static DateTime AbsFromDate = new DateTime(2019, 4, 25, 10, 30, 00);
        /// <summary>
        /// End of the fixed window, five minutes after AbsFromDate, under the same AbsoluteDate
        /// rule.
        /// </summary>
        private static DateTime AbsToDate = new DateTime(2019, 4, 25, 10, 35, 00);

        /// <summary>
        /// Empty constructor; no setup is needed because the class keeps no instance state.
        /// </summary>
        public TagRetriever()
        {

        }

        /// <summary>
        /// Get last Data Datapoints
        /// </summary>
        /// <param name="client"></param>
        /// <param name="machine"></param>
        /// <returns></returns>
        public static List<TagVariable> RetrieveInitialTags(DataloggerClient client, Machine machine)
        {
            List<TagDetails> tagDetails = null;
            // Logged before the try, so a null machine throws out of the method here instead of
            // being caught and turned into a null result.
            log.Info("Retrieving initial tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                // Page size handed to the client; this method requests only the page at offset 0
                // and makes no count query.
                int limit = 10000;
                int offset = 0;
                // History setting passed straight to the client; the two initial methods use 3000
                // where every other method uses 1000.
                uint minutesHistory = 3000;
                // Cleared when the last entry is too old; the fetch is then skipped and an empty
                // list, not null, is returned.
                bool process = true;
                // Placeholders only; every path that reaches the fetch assigns both values below.
                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // LogDataLastEntry is treated as UTC whatever its stored Kind, then converted
                    // to local time so it can be compared with DateTime.Now; an entry with no
                    // value makes .Value throw, which the catch turns into a null return.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // Staleness check: the age of the last entry is floored to whole minutes and
                    // must not exceed DataLogInterval plus 2. With an interval of 5 the limit is
                    // 7, so an age of 7.9 minutes floors to 7 and passes while 8.0 fails; a last
                    // entry later than now gives a negative age and also passes.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2)
                    {
                        // The window runs from interval plus 2 minutes before the last entry to 2
                        // minutes before it, so it always spans exactly the interval length. With
                        // the entry at 10:00 local and an interval of 5, fromDate is 09:53 and
                        // toDate is 09:58.
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        // Only logged; the method still returns normally with an empty list.
                        log.Info("Cannot retrieve initial tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                // Starts empty so a skipped fetch returns an empty list rather than null.
                List<TagVariable> tags = new List<TagVariable>();
                if (process)
                {
                    // Definitions are looked up by type, model and serial and passed unchanged to
                    // the data call, so no exclusion filtering applies here.
                    tagDetails = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);
                    // One call at offset 0 with limit 10000 supplies the whole result; its list
                    // replaces the empty one.
                    tags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                }

                return tags;
            }
            catch (Exception ex)
            {
                // Logs stack trace, message and full exception text; any failure from the client,
                // the configuration or the date arithmetic ends here.
                log.Error("Error while retrieving initial tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString() );
            }

            // Reached only after a caught exception, so null signals failure while an empty list
            // signals nothing to fetch.
            return null;
        }

        /// <summary>
        /// Get last Data Datapoints
        /// </summary>
        /// <param name="client"></param>
        /// <param name="machine"></param>
        /// <returns></returns>
        public static List<TagVariable> RetrieveDetailedInitialTags(DataloggerClient client, Machine machine, List<TagDetails> details)
        {
            // Same windowing as RetrieveInitialTags, but the caller supplies the tag definitions
            // and the entry log line is written inside the try, after the window is known.
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 3000;
                bool process = true;
                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Same UTC-to-local conversion of the last entry as the other last-entry
                    // methods; DateTime.Now is local, so comparing the raw UTC value would skew
                    // the age by the local offset.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // Allows at most DataLogInterval plus 2 whole minutes of age; the same figure
                    // is reused to size the window start.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        log.Info("Cannot retrieve initial tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                // Logs the chosen window before the process check, so for a stale entry the dates
                // shown are the default DateTime values and no fetch follows.
                log.Info("Retrieving initial tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status
                    + " From Date: " + fromDate + " To Date: " + toDate);

                List<TagVariable> tags = new List<TagVariable>();

                if (process)
                {
                    client.GetTagDataIntervalledCount(fromDate, toDate, machine, details, minutesHistory);
                    // Only the first page at offset 0 is requested with the caller's definitions;
                    // the list it returns becomes the result.
                    tags = client.GetTagDataIntervalled(fromDate, toDate, machine, details, minutesHistory, offset, limit);
                }

                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving initial tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }

            // Null here means an exception was caught and logged; a stale entry instead returns
            // the empty list.
            return null;
        }

        /// <summary>
        /// Get Intervalled Datapoints
        /// </summary>
        /// <param name="client"></param>
        /// <param name="machine"></param>

        public static List<TagVariable> RetrieveIntervalledTags(DataloggerClient client, Machine machine)
        {
            List<TagDetails> tagDetails = null;
            // Outside the try, so a null machine throws to the caller rather than producing null.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                // 1000 here and in each later method, against 3000 for the initial methods; it is
                // passed identically to the count and page calls.
                uint minutesHistory = 1000;
                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Window anchored on the current local time, not on the machine's last entry,
                    // and with no staleness check. With DataLogInterval 5 and now at 12:00, rows
                    // from 11:53 to 11:58 are requested.
                    fromDate = DateTime.Now.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                    toDate = DateTime.Now.AddMinutes(-2);
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                // Definitions are fetched fresh on every call, without exclusion filtering.
                tagDetails = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);
                // Total row count for the same window, definitions and history setting as the page
                // calls; the pages only line up with this count while all those arguments match.
                ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                List<TagVariable> tags = new List<TagVariable>();
                // Pages through the rows in steps of limit: a count of 25000 gives calls at
                // offsets 0, 10000 and 20000, and a count of 0 skips the loop and returns an empty
                // list.
                while (offset < (int)count)
                {
                    List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                    // Concat followed by ToList builds a new list with earlier pages first, so
                    // rows keep the order in which pages were fetched.
                    tags = tags.Concat(setOfTags).ToList();
                    // Advances by the full page size, independent of how many rows the page
                    // actually returned.
                    offset = offset + limit;
                }

                return tags;
            }
            catch (Exception ex)
            {
                // Any client or configuration failure during counting or paging is logged here,
                // and rows from pages already read are not returned.
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        /// <summary>
        /// Get Intervalled Datapoints
        /// </summary>
        /// <param name="client"></param>
        /// <param name="machine"></param>

        public static List<TagVariable> RetrieveDetailedIntervalledTags(DataloggerClient client, Machine machine, List<TagDetails> tagDetails)
        {
            // Outside the try, so a null machine throws to the caller.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                // Same current-time window as RetrieveIntervalledTags; the caller's tagDetails
                // replace the definitions lookup.
                if (!AbsoluteDate)
                {
                    fromDate = DateTime.Now.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                    toDate = DateTime.Now.AddMinutes(-2);
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                // Counts with the caller's list exactly as given, so the caller decides which tags
                // are covered.
                ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                List<TagVariable> tags = new List<TagVariable>();
                // Same 10000-row paging as RetrieveIntervalledTags, driven by the count above.
                while (offset < (int)count)
                {
                    List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                    tags = tags.Concat(setOfTags).ToList();
                    offset = offset + limit;
                }

                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception; a count of 0 returns an empty list instead.
            return null;
        }

        /// <summary>
        /// Get Intervalled Datapoints
        /// </summary>
        /// <param name="client"></param>
        /// <param name="machine"></param>

        public static List<TagVariable> RetrieveDataIntervalledTags(DataloggerClient client, Machine machine)
        {
            List<TagDetails> tagDetails = null;
            // Outside the try, so a null machine is not caught.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                bool process = true;
                // Definitions are fetched before the window is computed, so they are requested
                // even when the last entry turns out to be stale and no data is read.
                tagDetails = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);
                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Last entry treated as UTC and converted to local time for comparison with
                    // DateTime.Now.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // Same DataLogInterval plus 2 whole-minute limit; a rejected entry skips both
                    // the count and the page calls.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        // Only logged; the method returns an empty list afterwards.
                        log.Info("Cannot retrieve data tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();
                if (process)
                {
                    // The count is taken only inside the process branch, so a stale machine causes
                    // no count query.
                    ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                    // Debug level, so the count appears only when that log level is enabled.
                    log.Debug(count + " data tags to retrieve");
                    while (offset < (int)count)
                    {
                        // Each page reuses the same window, definitions and history setting as the
                        // count.
                        List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                        tags = tags.Concat(setOfTags).ToList();
                        offset = offset + limit;
                    }
                }
                // Empty list when stale or when the count is 0; the concatenated pages otherwise.
                return tags;
            }
            catch (Exception ex)
            {
                // Failures in the definitions lookup, the date handling or any page all end here.
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            return null;
        }


        /// <summary>
        /// Data variant that fetches definitions itself and drops any whose TagName appears in the
        /// configured ExclusionList before windowing and paging.
        /// </summary>
        public static List<TagVariable> RetrieveDataDetailedIntervalledTags(DataloggerClient client, Machine machine)
        {
            try
            {
                // Fetched inside the try, so a lookup failure returns null.
                List<TagDetails> details = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);

                // Filtered copy; kept definitions stay in their original order, and an empty
                // ExclusionList keeps all of them.
                List<TagDetails> tagDetails = new List<TagDetails>();
                foreach (TagDetails td in details)
                {
                    bool found = false;
                    // Exact Equals match against each excluded name; the scan does not stop at the
                    // first hit, so duplicate names in the list have no extra effect. A null
                    // ExclusionList makes Length throw, which ends in the catch.
                    for (int i = 0; i < LogMachineHandler.Instance._Config.ExclusionList.Length; i++)
                    {
                        if (LogMachineHandler.Instance._Config.ExclusionList[i].Equals(td.TagName))
                        {
                            found = true;
                        }
                    }
                    // A definition is kept only when no excluded name matched it.
                    if (!found)
                    {
                        tagDetails.Add(td);
                    }
                }

                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                bool process = true;

                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Same UTC-to-local conversion of the last entry as the unfiltered data
                    // variant.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // Staleness limit of DataLogInterval plus 2 whole minutes, checked after
                    // filtering, so the filtering work is done even for a stale machine.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        // Only logged; the empty list is returned.
                        log.Info("Cannot retrieve data tags, last log file uploaded too long ago");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();
                if (process)
                {
                    // Logged only when the window passed the staleness check, so the dates shown
                    // are the ones used.
                    log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status
                        + " From Date: " + fromDate + " To Date: " + toDate);
                    // Counts only the filtered definitions, so excluded tags neither enlarge the
                    // count nor appear in any page.
                    ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                    log.Debug(count + " data tags to retrieve");
                    client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                    // With a count of 10000 the loop runs once at offset 0; 10001 needs a second
                    // call at offset 10000.
                    while (offset < (int)count)
                    {
                        List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                        tags = tags.Concat(setOfTags).ToList();
                        offset = offset + limit;
                    }
                }

                // Filtered rows, or an empty list when stale or when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        /// <summary>
        /// Backfill variant: same exclusion filtering, but the window is anchored on the dateTime
        /// argument and there is no staleness check, so the fetch always runs unless an exception
        /// occurs.
        /// </summary>
        public static List<TagVariable> RetrieveDataDetailedWithDateIntervalledTags(DataloggerClient client, Machine machine, DateTime dateTime)
        {
            // Outside the try, so a null machine throws to the caller.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                // Fetched inside the try; a lookup failure returns null.
                List<TagDetails> details = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);

                List<TagDetails> tagDetails = new List<TagDetails>();
                foreach (TagDetails td in details)
                {
                    bool found = false;
                    // Same exact-name exclusion scan as RetrieveDataDetailedIntervalledTags,
                    // reading the shared configuration on each check.
                    for (int i = 0; i < LogMachineHandler.Instance._Config.ExclusionList.Length; i++)
                    {
                        if (LogMachineHandler.Instance._Config.ExclusionList[i].Equals(td.TagName))
                        {
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        tagDetails.Add(td);
                    }
                }

                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                // Declared without initial values; both branches below assign them, which the
                // compiler requires before use.
                DateTime fromDate;
                DateTime toDate;

                if (!AbsoluteDate)
                {
                    // dateTime must be a UTC value: SpecifyKind relabels it as UTC without
                    // shifting its ticks, so a local value passed here would be moved by the local
                    // offset when converted.
                    DateTime serverTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    // Window sized by DataLogInterval around the given time; with 5 and a dateTime
                    // that converts to 08:00 local, rows from 07:53 to 07:58 are requested.
                    fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                    toDate = locaService.AddMinutes(-2);
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                // Logs the number of rows about to be paged, before any page has been read.
                log.Debug(count + " backfill data tags retrieved");
                // Pages of 10000 from offset 0 until the offset reaches the count.
                while (offset < (int)count)
                {
                    List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                    tags = tags.Concat(setOfTags).ToList();
                    offset = offset + limit;
                }
                
                // Filtered rows for the dated window, or an empty list when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        public static List<TagVariable> RetrieveClientIntervalledTags(DataloggerClient client, Machine machine)
        {
            List<TagDetails> tagDetails = null;
            // Outside the try, so a null machine throws to the caller.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                bool process = true;

                // Definitions are fetched before the staleness check and are not filtered.
                tagDetails = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);

                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Last entry treated as UTC and converted to local time, as in the other
                    // last-entry methods.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // The client variants also use DataLogInterval for the age limit and the
                    // window length.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        // Only logged; an empty list is returned.
                        log.Info("Cannot retrieve client tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                if (process)
                {
                    // The count is taken only after the staleness check passed; the client
                    // variants log no debug count.
                    ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                    while (offset < (int)count)
                    {
                        List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                        tags = tags.Concat(setOfTags).ToList();
                        offset = offset + limit;
                    }
                }

                // Empty list when stale or when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        /// <summary>
        /// Client variant with caller-supplied definitions; nothing is logged before the try.
        /// </summary>
        public static List<TagVariable> RetrieveClientDetailedIntervalledTags(DataloggerClient client, Machine machine, List<TagDetails> tagDetails)
        {
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                bool process = true;

                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Same UTC-to-local conversion of the last entry.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // Same DataLogInterval plus 2 whole-minute age limit as the other client and
                    // data variants.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        // Only logged; an empty list is returned.
                        log.Info("Cannot retrieve client tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                if (process)
                {
                    // Entry log written only after the window passed the check, so the dates shown
                    // are the ones requested.
                    log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status
                        + " From Date: " + fromDate + " To Date: " + toDate);
                    ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                    // Pages of 10000 using the caller's definitions for both count and pages.
                    while (offset < (int)count)
                    {
                        List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                        tags = tags.Concat(setOfTags).ToList();
                        offset = offset + limit;
                    }
                }

                // Empty list when stale or when the count is 0; rows otherwise.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        public static List<TagVariable> RetrieveClientDetailedWithDateIntervalledTags(DataloggerClient client, Machine machine, List<TagDetails> tagDetails, DateTime dateTime)
        {
            // Outside the try, so a null machine throws to the caller.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;

                DateTime fromDate;
                DateTime toDate;

                if (!AbsoluteDate)
                {
                    // Treats dateTime as UTC, as in the other dated variants, before converting to
                    // local time.
                    DateTime serverTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    // Sized by DataLogInterval, the same interval the data variants use; only the
                    // parameter and alarm variants read their own interval.
                    fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.DataLogInterval) + 2));
                    toDate = locaService.AddMinutes(-2);
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                // No staleness check here, so count and pages are always requested for the
                // computed window.
                ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                while (offset < (int)count)
                {
                    List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                    tags = tags.Concat(setOfTags).ToList();
                    offset = offset + limit;
                }

                // Rows for the dated window, or an empty list when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        public static List<TagVariable> RetrieveParameterIntervalledTags(DataloggerClient client, Machine machine)
        {
            List<TagDetails> tagDetails = null;
            // Outside the try, so a null machine throws to the caller.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                bool process = true;
                // Definitions are fetched before the staleness check and are not filtered.
                tagDetails = client.GetTagDefinitions(machine.Type, machine.Model, machine.Serial);

                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Same UTC-to-local conversion of the last entry.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // The parameter variants read ParameterLogInterval for both the age limit and
                    // the window length. With ParameterLogInterval 30, an entry up to 32 whole
                    // minutes old passes and the window spans 30 minutes ending 2 minutes before
                    // the entry.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.ParameterLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.ParameterLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        // Only logged; an empty list is returned.
                        log.Info("Cannot retrieve parameter tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                if (process)
                {
                    ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                    // Debug-level count of parameter rows to page through.
                    log.Debug(count + " parameter tags to retrieve");
                    while (offset < (int)count)
                    {
                        List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                        tags = tags.Concat(setOfTags).ToList();
                        offset = offset + limit;
                    }
                }
                // Empty list when stale or when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        /// <summary>
        /// Parameter variant taking the caller's definitions; nothing is logged before the try.
        /// </summary>
        public static List<TagVariable> RetrieveParameterDetailedIntervalledTags(DataloggerClient client, Machine machine, List<TagDetails> tagDetails)
        {
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                bool process = true;

                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Same UTC-to-local conversion of the last entry.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // Same ParameterLogInterval plus 2 whole-minute age limit as
                    // RetrieveParameterIntervalledTags.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.ParameterLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.ParameterLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        log.Info("Cannot retrieve parameter tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                if (process)
                {
                    // Logged only after the window passed the check.
                    log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status
                        + " From Date: " + fromDate + " To Date: " + toDate);
                    ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                    log.Debug(count + " parameter tags to retrieve");
                    // Pages of 10000 with the caller's definitions.
                    while (offset < (int)count)
                    {
                        List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                        tags = tags.Concat(setOfTags).ToList();
                        offset = offset + limit;
                    }
                }
                // Empty list when stale or when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        public static List<TagVariable> RetrieveParameterDetailedWithDateIntervalledTags(DataloggerClient client, Machine machine, List<TagDetails> tagDetails, DateTime dateTime)
        {
            // Outside the try, so a null machine throws to the caller; this message begins with
            // Retrieve rather than the Retrieving used elsewhere.
            log.Info("Retrieve intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;

                DateTime fromDate;
                DateTime toDate;

                if (!AbsoluteDate)
                {
                    // dateTime is relabelled as UTC without shifting, then converted to local
                    // time.
                    DateTime serverTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();
                    
                    // ParameterLogInterval sets the window length; with 15 and a dateTime that
                    // converts to 14:00 local, the window is 13:43 to 13:58.
                    fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.ParameterLogInterval) + 2));
                    toDate = locaService.AddMinutes(-2);
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                // No staleness check, so the count is always requested for the computed window.
                ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                log.Debug(count + " parameter tags to retrieve");
                while (offset < (int)count)
                {
                    List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                    tags = tags.Concat(setOfTags).ToList();
                    offset = offset + limit;
                }

                // Rows for the dated window, or an empty list when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        /// <summary>
        /// Alarm variant. The staleness limit and the window length are read from AlarmLogInterval.
        /// </summary>
        public static List<TagVariable> RetrieveAlarmDetailedIntervalledTags(DataloggerClient client, Machine machine, List<TagDetails> tagDetails)
        {
            // Outside the try, so a null machine throws to the caller.
            log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status);
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;
                bool process = true;
                DateTime fromDate = new DateTime();
                DateTime toDate = new DateTime();

                if (!AbsoluteDate)
                {
                    // Same UTC-to-local conversion of the last entry.
                    DateTime serverTime = DateTime.SpecifyKind(machine.LogDataLastEntry.Value, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();

                    //check this value against local datetime
                    TimeSpan diff = DateTime.Now - locaService;
                    // For example, with an AlarmLogInterval of 10, an entry up to 12 minutes old
                    // passes this check, and the window then spans 10 minutes ending 2 minutes
                    // before that entry.
                    if (Math.Floor(diff.TotalMinutes) <= Convert.ToInt32(LogMachineHandler.Instance._Config.AlarmLogInterval) + 2)
                    {
                        fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.AlarmLogInterval) + 2));
                        toDate = locaService.AddMinutes(-2);
                    }
                    else
                    {
                        // Only logged; an empty list is returned.
                        log.Info("Cannot retrieve alarm tags, last log file uploaded too long ago.");
                        process = false;
                    }
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();
                if (process)
                {
                    // Counts with the caller's definitions over the AlarmLogInterval window.
                    ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                    log.Debug(count + " alarm tags to retrieve");
                    while (offset < (int)count)
                    {
                        List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                        tags = tags.Concat(setOfTags).ToList();
                        offset = offset + limit;
                    }
                }
                // Empty list when stale or when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }

        /// <summary>
        /// Alarm backfill anchored on dateTime, treated as UTC, with the window sized by
        /// AlarmLogInterval and no staleness check.
        /// </summary>
        public static List<TagVariable> RetrieveAlarmDetailedWithDateIntervalledTags(DataloggerClient client, Machine machine, List<TagDetails> tagDetails, DateTime dateTime)
        {
            // Unlike the other dated variants, nothing is logged before the try, so a null machine
            // is caught and yields null.
            try
            {
                int limit = 10000;
                int offset = 0;
                uint minutesHistory = 1000;

                DateTime fromDate;
                DateTime toDate;

                if (!AbsoluteDate)
                {
                    // dateTime is relabelled as UTC without shifting, then converted to local
                    // time.
                    DateTime serverTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    DateTime locaService = serverTime.ToLocalTime();
                    
                    // With AlarmLogInterval 10 and a dateTime converting to 06:00 local, rows from
                    // 05:48 to 05:58 are requested.
                    fromDate = locaService.AddMinutes(-(Convert.ToInt32(LogMachineHandler.Instance._Config.AlarmLogInterval) + 2));
                    toDate = locaService.AddMinutes(-2);
                }
                else
                {
                    fromDate = AbsFromDate;
                    toDate = AbsToDate;
                }

                List<TagVariable> tags = new List<TagVariable>();

                // Logged inside the try after the window is fixed, so the dates shown are the ones
                // requested.
                log.Info("Retrieving intervalled tags for: Serial: " + machine.Serial + " Type: " + machine.Type + " Model: " + machine.Model + " Status: " + machine.Status
                    + " From Date: " + fromDate + " To Date: " + toDate);
                ulong count = client.GetTagDataIntervalledCount(fromDate, toDate, machine, tagDetails, minutesHistory);
                log.Debug(count + " alarm tags to retrieve");
                // Pages of 10000 from offset 0 until the offset reaches the count.
                while (offset < (int)count)
                {
                    List<TagVariable> setOfTags = client.GetTagDataIntervalled(fromDate, toDate, machine, tagDetails, minutesHistory, offset, limit);
                    tags = tags.Concat(setOfTags).ToList();
                    offset = offset + limit;
                }
                // Alarm rows for the dated window, or an empty list when the count is 0.
                return tags;
            }
            catch (Exception ex)
            {
                log.Error("Error while retrieving intervalled tags: " + ex.StackTrace + " :: " + ex.Message + " :: " + ex.ToString());
            }
            // Null only after a caught exception.
            return null;
        }
    }
}
