/*
 * Files a small set of loader logs and checks what the hosted service gives back from them: raw
 * tag rows, stepped and on-change rows with their counts and paging, decoded values, events with
 * texts and filters, and a single filed log. Frame, Drive and Alarm render CAN frames as text
 * lines. FileLoaderLog puts a machine header in front of those lines, gzips the text into a temp
 * folder and has the client file that folder. Every test starts with Loaders, which files the logs
 * only on its first call, so all tests read the same four logs in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using NUnit.Framework;
using WCF;

namespace DataLoggerService.Tests
{
    /// <summary>
    /// Tag data and event queries of the hosted service, on logs of two loaders (T1, T2) filed by
    /// FTPSyncFolder over two days and decoded with data/loader.tdf.
    /// </summary>
    public partial class DataLoggerServiceTests
    {
        /// <summary>
        /// Day1 and Day2 are the start times of the filed logs, and the query windows are built
        /// from them. For example, Day1.Date to Day1.Date.AddDays(1) covers T1's first two logs but
        /// not the third.
        /// </summary>
        private static readonly DateTime Day1 = new DateTime(2021, 3, 1, 10, 0, 0);
        private static readonly DateTime Day2 = new DateTime(2021, 3, 2, 9, 0, 0);
        private static readonly Machine T1 = new Machine { Type = "Loader", Model = "L2", Serial = "T1" };
        private static readonly Machine T2 = new Machine { Type = "Loader", Model = "L2", Serial = "T2" };
        private static readonly string[] Speed = { "Drive.speed" };
        /// <summary>
        /// Holds the uncompressed text of each filed T1 log, keyed by sequence number. The last
        /// test compares raw service output with entry 1, and a non-empty map tells Loaders that
        /// the logs are already filed.
        /// </summary>
        private readonly Dictionary<int, string> t1Logs = new Dictionary<int, string>();

        /// <summary>
        /// Gives seconds since the epoch with exactly three decimals in the invariant culture, so
        /// half a second past the hour always ends in ".500" whatever the locale. DateTime
        /// subtraction ignores Kind, so these times act as UTC.
        /// </summary>
        private static string Unix(DateTime t) { return (t - new DateTime(1970, 1, 1)).TotalSeconds.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture); }

        private static string Frame(DateTime t, string id, params int[] bytes)
        {
            // Renders one line as "<time> can0 <id> <byte count> <hex bytes>". The count is the
            // array length and each int is written with at least two uppercase hex digits, so each
            // value must fit in 0–255 to stay one byte.
            return Unix(t) + " can0 " + id + " " + bytes.Length + " " + string.Join(" ", bytes.Select(b => b.ToString("X2"))) + "\n";
        }

        // speed little endian, temp big endian, gear, fuel
        private static string Drive(DateTime t, int speed, int temp, int gear, int fuel)
        {
            // Frame 100 layout: speed low byte first, temp high byte first, then gear, a zero,
            // fuel and a zero. Speed 1000, temp 300, gear 0 and fuel 40 give E8 03 01 2C 00 00 28
            // 00.
            return Frame(t, "100", speed & 0xFF, speed >> 8, temp >> 8, temp & 0xFF, gear, 0, fuel, 0);
        }

        private static string Alarm(DateTime t, int id, bool on, int severity)
        {
            // Whole seconds since the epoch go into bytes 2–5, low byte first, so the event
            // carries its own timestamp. The fractional part of t is dropped.
            int sec = (int)(t - new DateTime(1970, 1, 1)).TotalSeconds;
            // The last byte packs the state: 0x20 when the alarm is on, and the severity in the
            // top two bits. On with severity 2 gives 0x20 | 0x80 = 0xA0, and on with severity 1
            // gives 0x60.
            return Frame(t, "102", id, 0, sec & 0xFF, (sec >> 8) & 0xFF, (sec >> 16) & 0xFF, sec >> 24, 0, (on ? 0x20 : 0) | severity << 6);
        }

        private string FileLoaderLog(DataloggerClient c, Machine m, int seq, DateTime start, string frames)
        {
            // Eight header lines come before the frames. Uptime is the whole-second part of start,
            // and TimeZone=1 is what puts local times one hour after UTC. The last test relies on
            // exactly eight header lines.
            string text = "M_Type=Loader\nM_Model=L2\nM_Serial=" + m.Serial + "\nUptime=" + Unix(start).Split('.')[0] +
                "\nOffset=0\nTimeZone=1\nSeq_num=" + seq + "\nM_Version=1.0\n" + frames;
            // The file name joins serial and sequence, so T1's second log becomes T12.jlg in the
            // temp folder that is then synced.
            string temp = logDest + "/ftp/temp/";
            Directory.CreateDirectory(temp);
            // Filing must wait until the GZipStream is disposed, because disposing flushes the
            // compressed data and writes the gzip trailer. Syncing inside the using block would
            // file an incomplete archive.
            using (var gz = new GZipStream(File.Create(temp + m.Serial + seq + ".jlg"), CompressionMode.Compress))
            {
                byte[] b = Encoding.ASCII.GetBytes(text);
                gz.Write(b, 0, b.Length);
            }
            c.FTPSyncFolder(temp);
            // Returns the plain text rather than the gzip bytes, so callers can compare the
            // service's raw output line by line.
            return text;
        }

        /// <summary>
        /// Each call gets a fresh admin client. Only the first call uploads definitions and files
        /// logs; later calls find t1Logs filled and return at once.
        /// </summary>
        private DataloggerClient Loaders()
        {
            DataloggerClient c = Admin();
            if (t1Logs.Count > 0)
                return c;
            // The same definition file from the test output's data folder is uploaded for both
            // serials. Each upload must succeed before logs are filed, because decoding depends on
            // it.
            byte[] tdf = File.ReadAllBytes(Path.Combine(TestContext.CurrentContext.TestDirectory, "data", "loader.tdf"));
            Assert.IsTrue(c.UploadTag_M(tdf, "Loader", "L2", "T1", "joy.tdf"));
            Assert.IsTrue(c.UploadTag_M(tdf, "Loader", "L2", "T2", "joy.tdf"));

            // T1 log 1 holds speed 1000 at 0.5 s and 1.5 s (gear going 0 to 1) and speed 1200 at
            // 2.5 s. It also holds an operator text split over two 101 frames, whose first byte is
            // a part index, and alarm 10 switching on with severity 2 at 3 s.
            t1Logs[1] = FileLoaderLog(c, T1, 1, Day1,
                Drive(Day1.AddSeconds(0.5), 1000, 300, 0, 40) +
                Frame(Day1.AddSeconds(0.6), "101", 0, 'J', 'a', 'n', 'e', ' ', 'D', 'o') +
                Frame(Day1.AddSeconds(0.7), "101", 1, 'e', 0, 0, 0, 0, 0, 0) +
                Drive(Day1.AddSeconds(1.5), 1000, 300, 1, 40) +
                Drive(Day1.AddSeconds(2.5), 1200, 301, 1, 38) +
                Alarm(Day1.AddSeconds(3), 10, true, 2));
            // T1 log 2, one minute later, repeats 1200 at 60.5 s, then has 800 at 61.5 s and alarm
            // 10 switching off at 62 s. The repeated 1200 is what the on-change queries must drop.
            t1Logs[2] = FileLoaderLog(c, T1, 2, Day1.AddMinutes(1),
                Drive(Day1.AddSeconds(60.5), 1200, 301, 1, 38) +
                Drive(Day1.AddSeconds(61.5), 800, 302, 1, 37) +
                Alarm(Day1.AddSeconds(62), 10, false, 2));
            // T1 log 3 on day 2 has one speed of 500 and alarm 11 on with severity 1. Only windows
            // that reach day 2 see it.
            t1Logs[3] = FileLoaderLog(c, T1, 3, Day2,
                Drive(Day2.AddSeconds(0.5), 500, 280, 0, 30) +
                Alarm(Day2.AddSeconds(1), 11, true, 1));
            // T2's only speed, 7777, never occurs for T1, so any mixing of machines in the results
            // shows up.
            FileLoaderLog(c, T2, 1, Day1, Drive(Day1.AddSeconds(0.5), 7777, 300, 0, 40));
            return c;
        }

        /// <summary>
        /// Every row must be a TagUint16, otherwise the cast throws. That is why the single-file
        /// test filters rows before calling this.
        /// </summary>
        private static ushort[] Values(List<TagVariable> tags)
        {
            return tags.Cast<TagUint16>().Select(t => t.Value).ToArray();
        }

        [Test]
        public void TagDataGivesTheLoggedValuesOfTheAskedTagsMachineAndWindow()
        {
            DataloggerClient c = Loaders();
            // The day window spans logs 1 and 2, so speeds from both files come back in time
            // order.
            List<TagVariable> day1 = c.GetTagData(Day1.Date, Day1.Date.AddDays(1), T1, Speed);
            CollectionAssert.AreEqual(new ushort[] { 1000, 1000, 1200, 1200, 800 }, Values(day1));
            Assert.AreEqual(Day1.AddSeconds(0.5), day1[0].TagUTCTime);
            Assert.AreEqual(Day1.AddSeconds(0.5).AddHours(1), day1[0].TagLocalTime);
            Assert.AreEqual("rpm", day1[0].DisplayUnit);

            // Widening the window to day 2 appends log 3's 500. Asking for T2 over day 1 gives
            // only T2's own value.
            CollectionAssert.AreEqual(new ushort[] { 1000, 1000, 1200, 1200, 800, 500 }, Values(c.GetTagData(Day1.Date, Day2.Date.AddDays(1), T1, Speed)));
            CollectionAssert.AreEqual(new ushort[] { 7777 }, Values(c.GetTagData(Day1.Date, Day1.Date.AddDays(1), T2, Speed)));

            // A window with no logs gives an empty list rather than null.
            List<TagVariable> none = c.GetTagData(new DateTime(2021, 3, 5), new DateTime(2021, 3, 6), T1, Speed);
            Assert.IsNotNull(none);
            Assert.AreEqual(0, none.Count);
        }

        [Test]
        public void IntervalledAndOnChangeRowsMatchTheirCountsAndPage()
        {
            DataloggerClient c = Loaders();
            DateTime from = Day1, to = Day1.AddMinutes(2);

            // one row per 1 s step with a value: the step's last value, stamped at the step's end
            List<TagVariable> steps = c.GetTagDataIntervalled(from, to, T1, Speed, 1000, 0, 100);
            // With 1000 ms steps, the frames at 0.5, 1.5, 2.5, 60.5 and 61.5 s fall into five
            // separate steps, and steps without a frame give no row.
            CollectionAssert.AreEqual(new ushort[] { 1000, 1000, 1200, 1200, 800 }, Values(steps));
            Assert.AreEqual(Day1.AddSeconds(1), steps[0].TagUTCTime);
            // The fifth frame, at 61.5 s, lies in the step that ends at 62 s.
            Assert.AreEqual(Day1.AddSeconds(62), steps[4].TagUTCTime);
            Assert.AreEqual(5UL, c.GetTagDataIntervalledCount(from, to, T1, Speed, 1000));
            // Offset 2 and count 2 skip two rows and return the rows from 2.5 s and 60.5 s, both
            // 1200.
            CollectionAssert.AreEqual(new ushort[] { 1200, 1200 }, Values(c.GetTagDataIntervalled(from, to, T1, Speed, 1000, 2, 2)));

            // A row is kept only when its value differs from the previous one, so 1000, 1000,
            // 1200, 1200, 800 reduces to 1000, 1200, 800, even across files.
            CollectionAssert.AreEqual(new ushort[] { 1000, 1200, 800 }, Values(c.GetTagDataOnChange(from, to, T1, Speed, 0, 100)));
            Assert.AreEqual(3UL, c.GetTagDataOnChangeCount(from, to, T1, Speed));
            // Offset 1 and count 1 pick the second changed value.
            CollectionAssert.AreEqual(new ushort[] { 1200 }, Values(c.GetTagDataOnChange(from, to, T1, Speed, 1, 1)));

            List<TagVariable> changedSteps = c.GetTagDataOnChangeIntervalled(from, to, T1, Speed, 1000, 0, 100);
            CollectionAssert.AreEqual(new ushort[] { 1000, 1200, 800 }, Values(changedSteps));
            // The first 1200 arrived at 2.5 s, so its step ends at 3 s.
            Assert.AreEqual(Day1.AddSeconds(3), changedSteps[1].TagUTCTime);
            Assert.AreEqual(3UL, c.GetTagDataOnChangeIntervalledCount(from, to, T1, Speed, 1000));

            // the async fetch hands the rows of each one-minute window to its own callback
            var windows = new List<ushort[]>();
            var done = new System.Threading.ManualResetEvent(false);
            int calls = 0;
            // This overload takes TagDetails instead of names and hands rows to a callback. The
            // event lets the test block until enough calls have arrived.
            c.GetTagDataIntervalledAsync(from, to, T1, new List<TagDetails> { new TagDetails { TagName = "Drive.speed" } }, 1000, rows =>
            {
                if (rows.Count > 0) windows.Add(Values(rows));
                // Empty windows count as calls but are not recorded; the wait ends on the fourth
                // call.
                if (++calls == 4) done.Set();
            });
            Assert.IsTrue(done.WaitOne(30000));
            // The first minute holds the 0.5, 1.5 and 2.5 s frames, and the second holds 60.5 and
            // 61.5 s.
            CollectionAssert.AreEqual(new[] { new ushort[] { 1000, 1000, 1200 }, new ushort[] { 1200, 800 } }, windows);
        }

        [Test]
        public void DecodingRules()
        {
            DataloggerClient c = Loaders();
            // The one-second window holds the frames at 0.5, 0.6 and 0.7 s. Keying by name and
            // millisecond keeps the two operator rows apart, and ToDictionary throws if a tag
            // comes back twice at the same time.
            var first = c.GetTagData(Day1, Day1.AddSeconds(1), T1, new[] { "Drive.speed", "Drive.temp", "Drive.kph", "Drive.gear", "Drive.load", "Operator" })
                .ToDictionary(t => t.TagVariableName + "@" + t.TagUTCTime.Millisecond);

            Assert.AreEqual(1000, ((TagUint16)first["Drive.speed@500"]).Value);   // little endian
            Assert.AreEqual(300, ((TagUint16)first["Drive.temp@500"]).Value);     // big endian
            Assert.AreEqual(490f, ((TagFloat32)first["Drive.kph@500"]).Value);    // 1000 * 0.5 - 10
            Assert.AreEqual(50f, ((TagFloat32)first["Drive.load@500"]).Value);    // script: 1000 / 100 + 40
            TagLookup gear = (TagLookup)first["Drive.gear@500"];
            Assert.AreEqual("neutral", gear.Value);
            Assert.AreEqual(1, gear.LookupSeverity);
            // Part 0 carries the first seven characters of the text and part 1 completes it. The
            // row at 600 ms therefore holds only the first part; padding is trimmed.
            Assert.AreEqual("Jane Do", ((TagString)first["Operator@600"]).Value.Trim());
            Assert.AreEqual("Jane Doe", ((TagString)first["Operator@700"]).Value.Trim());

            // lookup texts in the asked language; a step of 0 gives every value
            TagLookup second = (TagLookup)c.GetTagDataIntervalled(Day1.AddSeconds(1), Day1.AddSeconds(2), T1, new[] { "Drive.gear" }, 0, 0, 10, "de").Single();
            // The 1–2 s window holds only the 1.5 s frame, gear 1, whose lookup gives code 1,
            // severity 3 and a text in the asked language.
            Assert.AreEqual("erster", second.Value);
            Assert.AreEqual(1u, second.LookupCode);
            Assert.AreEqual(3, second.LookupSeverity);
        }

        [Test]
        public void EventDataWithTextsCountsTablesAndFilters()
        {
            DataloggerClient c = Loaders();
            // The window covers both days, so all three T1 alarm frames are included.
            DateTime from = Day1.Date, to = Day2.Date.AddDays(1);
            string[] alarm = { "Alarm" };

            List<TagEvent> events = c.GetTagEventData(from, to, T1, alarm, 0, 100, "fr", null).Cast<TagEvent>().ToList();
            // Alarm 10 appears twice, first switching on and then off.
            CollectionAssert.AreEqual(new[] { "surchauffe", "surchauffe", "huile basse" }, events.Select(e => e.Value.EventText));
            CollectionAssert.AreEqual(new[] { true, false, true }, events.Select(e => e.Value.EventAlarmStatus));
            // Severities come from the top two bits of the alarm's last byte: 0xA0 gives 2 and
            // 0x60 gives 1.
            CollectionAssert.AreEqual(new byte[] { 2, 2, 1 }, events.Select(e => e.Value.Severity));
            // The event time equals the 3 s frame time because Alarm wrote that second into the
            // frame.
            Assert.AreEqual(Day1.AddSeconds(3), events[0].Value.EventTimestamp);
            Assert.AreEqual("ALARMS", events[0].Value.EventTable);
            Assert.AreEqual(3UL, c.GetTagDataEventCount(from, to, "Loader", "L2", "T1", alarm, null));

            // AND with id 10 and status on matches only the first event.
            var and = new FilterTagEvent { FilterType = EFilterType.AND, FilterOperation = EFilterOperation.EQ, EventId = 10, EventAlarmStatus = true };
            Assert.AreEqual(new ushort[] { 10 }, c.GetTagEventData(from, to, T1, alarm, 0, 100, null, and).Cast<TagEvent>().Select(e => e.Value.EventId).ToArray());
            Assert.AreEqual(1UL, c.GetTagDataEventCount(from, to, "Loader", "L2", "T1", alarm, and));
            // OR with id 11 or status off matches alarm 11 switching on and alarm 10 switching
            // off, giving two events.
            var or = new FilterTagEvent { FilterType = EFilterType.OR, FilterOperation = EFilterOperation.EQ, EventId = 11, EventAlarmStatus = false };
            Assert.AreEqual(2, c.GetTagEventData(from, to, T1, alarm, 0, 100, null, or).Count);
            Assert.AreEqual(2UL, c.GetTagDataEventCount(from, to, "Loader", "L2", "T1", alarm, or));

            // T1's definition has one event table, with texts in two languages.
            EventTable table = c.GetMachineEventTables(T1).Single();
            Assert.AreEqual("ALARMS", table.TableName);
            CollectionAssert.AreEquivalent(new[] { "en", "fr" }, table.TableLanguages.Select(l => l.LangugeId));
        }

        [Test]
        public void OneFiledLogIsDecodedAndGivenBackRaw()
        {
            DataloggerClient c = Loaders();
            // Lists T1's filed logs from sequence 0 since a date before any log, then picks
            // sequence 1.
            SeqFile log1 = c.GetLogsFromSeq("Loader", "L2", "T1", 0, new DateTime(2000, 1, 1)).Single(s => s.seq == 1);

            // event tags may be asked for by their message's name (011 does)
            List<TagVariable> tags = c.GetTagFromLogFile("Loader", "L2", "T1", log1.filename, new List<string> { "Alarms", "Drive.speed" });
            // Only log 1 is read, so it gives three speeds and its single alarm event.
            CollectionAssert.AreEqual(new ushort[] { 1000, 1000, 1200 }, Values(tags.Where(t => t is TagUint16).ToList()));
            Assert.AreEqual(10, tags.OfType<TagEvent>().Single().Value.EventId);
            // A file name that was never filed gives null, not an empty list.
            Assert.IsNull(c.GetTagFromLogFile("Loader", "L2", "T1", log1.filename + ".gone", new List<string> { "Alarms" }));

            // The stored text ends with a newline, which is trimmed so the split leaves no empty
            // last entry.
            string[] lines = t1Logs[1].TrimEnd('\n').Split('\n');
            // With an empty filter the whole log comes back as written, header included, even the
            // alarm line stamped after the one-second window.
            CollectionAssert.AreEqual(lines, c.GetData(Day1, Day1.AddSeconds(1), "Loader", "L2", "T1", ""));
            // Filter "102" keeps the eight header lines and only the frames with id 102.
            CollectionAssert.AreEqual(lines.Take(8).Concat(lines.Where(l => l.Contains(" 102 "))), c.GetData(Day1, Day1.AddSeconds(1), "Loader", "L2", "T1", "102"));
        }
    }
}
