/*
 * NUnit tests that drive the TagViewerSettings dialog and the static TagViewerForm.Export through
 * the shared Configuration.Instance. SetUp gives each test a fresh ConfigData and its own temp
 * directory, and TearDown deletes that directory. The dialog's controls are private fields, so the
 * tests read them by reflection. One test saves settings to a file and reloads them. The export
 * tests check the CSV text and how output is split or refused by the chosen viewer's limits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.callevio.joy.tag;
using com.callevio.joy.TagViewer;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using NUnit.Framework;

namespace TagViewer.Tests
{
    /// <summary>
    /// NonParallelizable because every test reads and writes the static
    /// Configuration.Instance.Config.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class TagViewerTests
    {
        string dir;

        [SetUp]
        public void Reset()
        {
            // Replaces the shared config so settings from an earlier test cannot leak into this
            // one.
            Configuration.Instance.Config = new ConfigData();
            dir = Path.Combine(Path.GetTempPath(), "tv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        [TearDown]
        public void Clean() { Directory.Delete(dir, true); }

        static T Ctl<T>(Form f, string name)
        {
            // GetField returns null for a field name that does not exist, so a renamed control
            // makes this throw NullReferenceException.
            return (T)f.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
        }

        [Test]
        public void SettingsAreSavedAndStayAfterRestart()
        {
            string file = Path.Combine(dir, "TagViewer.config");
            // The path is in the new empty directory, so no file exists yet when the dialog opens.
            Configuration.InitializeFromFile(file);
            using (TagViewerSettings dlg = new TagViewerSettings(UserRoles.Admin))
            {
                // Show is needed because a child control's Visible reads false while its form is
                // hidden.
                dlg.Show();
                // the defaults are entries of the dialog's lists
                Assert.AreEqual("None", Ctl<ComboBox>(dlg, "cmbExportViewerType").Text);
                Assert.AreEqual("System", Ctl<ComboBox>(dlg, "cmbTimezoneType").Text);
                Assert.IsTrue(Ctl<GroupBox>(dlg, "grpExportOptions").Visible);

                Ctl<TextBox>(dlg, "txtServiceAddress").Text = "127.0.0.1";
                Ctl<TextBox>(dlg, "txtServicePort").Text = "18001";
                // The test expects index 1 to mean ONCHANGE, and timezone index 2 to mean SPECIFY,
                // which makes cmbOtherTimeZone apply.
                Ctl<ComboBox>(dlg, "cmbRetrievalMode").SelectedIndex = 1;
                Ctl<ComboBox>(dlg, "cmbTimezoneType").SelectedIndex = 2;
                ComboBox zones = Ctl<ComboBox>(dlg, "cmbOtherTimeZone");
                zones.SelectedIndex = zones.Items.Count - 1;
                // The chosen zone's Id is kept to compare after the reload.
                string zone = ((TimeZoneInfo)zones.SelectedItem).Id;
                Ctl<ComboBox>(dlg, "cmbExportViewerType").SelectedIndex = 2;
                Ctl<RadioButton>(dlg, "radExportTabular").Checked = true;
                Ctl<Button>(dlg, "btnSave").PerformClick();
                Assert.AreEqual("Updated configuration.", Ctl<ToolStripStatusLabel>(dlg, "txtNotification").Text);

                // Saving, clearing and reloading proves the asserted values come from the file,
                // not from memory.
                Configuration.SaveToFile(file);
                Configuration.Instance.Config = new ConfigData();
                Configuration.InitializeFromFile(file);
                ConfigData c = Configuration.Instance.Config;
                // Address and port are expected to be joined with a colon.
                Assert.AreEqual("127.0.0.1:18001", c.ServiceURL);
                Assert.AreEqual(ConfigData.RetrievalType.ONCHANGE, c.RetrievalMode);
                Assert.AreEqual(ClientConfiguration.TimeZoneType.SPECIFY, c.TimeZoneUsed);
                Assert.AreEqual(zone, c.DefinedTimeZoneId);
                Assert.AreEqual(ExportLimitation.DefaultOfficeViewer.OFFICE_2007, c.ExportViewerType);
                Assert.AreEqual(ConfigData.ExportFormatOption.TABULAR, c.ExportFormat);
            }
        }

        [Test]
        public void BadPortIsRefusedAndViewerSeesNoExportOptions()
        {
            using (TagViewerSettings dlg = new TagViewerSettings(UserRoles.Viewer))
            {
                dlg.Show();
                Assert.IsFalse(Ctl<GroupBox>(dlg, "grpExportOptions").Visible);
                Ctl<TextBox>(dlg, "txtServicePort").Text = "99999";
                Ctl<Button>(dlg, "btnSave").PerformClick();
                // 99999 is above 65535, the largest TCP port, so the save is expected to fall back
                // to port 18000.
                Assert.AreEqual(18000, Configuration.Instance.Config.HostPort);
                Assert.AreEqual("Port value invalid...setting to default 18000", Ctl<ToolStripStatusLabel>(dlg, "txtNotification").Text);
            }
        }

        /// <summary>
        /// Returns the same instance so it can be used inside a collection initializer. The second
        /// argument sets the seconds of a fixed UTC time.
        /// </summary>
        static TagVariable Tag(TagVariable t, string name, int second, string unit)
        {
            t.TagVariableName = name;
            t.DisplayUnit = unit;
            t.TagUTCTime = new DateTime(2020, 9, 13, 12, 0, second, DateTimeKind.Utc);
            return t;
        }

        [Test]
        public void ExportWritesTaggedAndTabular()
        {
            ConfigData c = Configuration.Instance.Config;
            // UTC makes the written times equal TagUTCTime on any machine.
            c.TimeZoneUsed = ClientConfiguration.TimeZoneType.UTC;
            c.BooleanTrueString = "Yes";
            var data = new List<TagVariable> {
                Tag(new TagUint16 { Value = 385 }, "Eng.speed", 0, "kph"),
                Tag(new TagBoolean { Value = true }, "Eng.on", 0, "-"),
                Tag(new TagUint16 { Value = 390 }, "Eng.speed", 1, "kph") };

            string file = Path.Combine(dir, "tagged.csv");
            CollectionAssert.AreEqual(new[] { file }, TagViewerForm.Export(data, file, c));
            // Tagged format writes one line per sample, with times to the millisecond.
            CollectionAssert.AreEqual(new[] { "Time,Tag,Value,Unit", "2020-09-13 12:00:00.000,Eng.speed,385,kph",
                "2020-09-13 12:00:00.000,Eng.on,Yes,-", "2020-09-13 12:00:01.000,Eng.speed,390,kph" }, File.ReadAllLines(file));

            c.ExportFormat = ConfigData.ExportFormatOption.TABULAR;
            file = Path.Combine(dir, "tabular.csv");
            TagViewerForm.Export(data, file, c);
            // Tabular format writes one column per tag, headed "name [unit]", and one row per
            // time. Eng.on has no sample at 12:00:01, so that cell is empty and the row ends in a
            // comma.
            CollectionAssert.AreEqual(new[] { "Time,Eng.speed [kph],Eng.on [-]", "2020-09-13 12:00:00.000,385,Yes",
                "2020-09-13 12:00:01.000,390," }, File.ReadAllLines(file));
        }

        [Test]
        public void ExportKeepsToTheViewersLimits()
        {
            // every viewer the dialog offers, the default one included, has its limits
            Assert.IsTrue(ExportLimitation.KnownExportLimitationsText.Any(t => t.Viewer == new ConfigData().ExportViewerType));
            foreach (var t in ExportLimitation.KnownExportLimitationsText)
                Assert.IsTrue(ExportLimitation.KnowExportLimitations.ContainsKey(t.Viewer), t.ViewerText);

            ConfigData c = Configuration.Instance.Config;
            c.ExportViewerType = ExportLimitation.DefaultOfficeViewer.OFFICE_2003;
            // In the default tagged format this is 65536 data lines plus a header. With a limit of
            // 65536 lines, the first file holds the header and 65535 rows, and rows_2 holds a
            // header and the last row, which is 2 lines.
            var data = Enumerable.Range(0, 65536).Select(i => Tag(new TagUint8(), "T", 0, "")).ToList();
            string file = Path.Combine(dir, "rows.csv");
            List<string> files = TagViewerForm.Export(data, file, c);
            CollectionAssert.AreEqual(new[] { file, Path.Combine(dir, "rows_2.csv") }, files);
            Assert.AreEqual(65536, File.ReadAllLines(files[0]).Length);
            Assert.AreEqual(2, File.ReadAllLines(files[1]).Length);

            // 1024 columns in OpenOffice 3.x: a time column and 1024 tags are refused
            c.ExportViewerType = ExportLimitation.DefaultOfficeViewer.OPENOFFICE_3x;
            c.ExportFormat = ConfigData.ExportFormatOption.TABULAR;
            data = Enumerable.Range(0, 1024).Select(i => Tag(new TagUint8(), "T" + i, 0, "")).ToList();
            // 1024 tags plus the time column make 1025 columns, one over the limit.
            Assert.Throws<InvalidOperationException>(() => TagViewerForm.Export(data, Path.Combine(dir, "cols.csv"), c));
            // Without one tag this is 1024 columns; the test passes only if no exception is
            // thrown.
            TagViewerForm.Export(data.Skip(1).ToList(), Path.Combine(dir, "cols.csv"), c);
        }
    }
}
