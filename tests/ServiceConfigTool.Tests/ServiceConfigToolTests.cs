/*
 * Tests the service config tool's form and its config entries against a copy of the shipped
 * WCFserver.config. SetUp copies the files into a fresh temp folder and makes it the current
 * directory, so MainForm.ConfigPath resolves inside it. TearDown restores the directory and
 * deletes the folder. The form tests drive Boxes and Save, the entry tests call ValidValue,
 * GetValue and FromConfig directly, and the last test goes through MainForm's static Write and
 * Read.
 */
using System;
using System.IO;
using NUnit.Framework;
using ServiceConfigTool;

namespace ServiceConfigTool.Tests
{
    [TestFixture]
    public class ServiceConfigToolTests
    {
        private string _dir;
        private string _oldDir;
        private string _file;

        [SetUp]
        public void SetUp()
        {
            // A copy of the service's working folder with its shipped AppDir.config and WCFserver.config.
            _dir = Path.Combine(Path.GetTempPath(), "sct" + Guid.NewGuid().ToString("N"));
            var data = Path.Combine(TestContext.CurrentContext.TestDirectory, "service");
            Directory.CreateDirectory(Path.Combine(_dir, "JOY", "Datalogger"));
            File.Copy(Path.Combine(data, "AppDir.config"), Path.Combine(_dir, "AppDir.config"));
            _file = Path.Combine(_dir, "JOY", "Datalogger", "WCFserver.config");
            File.Copy(Path.Combine(data, "JOY", "Datalogger", "WCFserver.config"), _file);
            _oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _dir;
            // Stops early if ConfigPath does not find the copied file. The message names
            // MONO_IOMAP=all, Mono's setting for case-insensitive path lookup.
            Assert.IsTrue(File.Exists(MainForm.ConfigPath()), "run with MONO_IOMAP=all");
        }

        [TearDown]
        public void TearDown()
        {
            // The old directory is restored first, since the folder about to be deleted is the
            // current one.
            Environment.CurrentDirectory = _oldDir;
            Directory.Delete(_dir, true);
        }

        [Test]
        public void ShowsFileValuesAndSavesValidEdits()
        {
            var shipped = File.ReadAllLines(_file);
            using (var form = new MainForm())
            {
                // Entries and Boxes are parallel by index, and each box must show the value of a
                // matching Field=value line in the shipped file.
                for (int i = 0; i < form.Entries.Length; i++)
                    CollectionAssert.Contains(shipped, form.Entries[i].Field + "=" + form.Boxes[i].Text);
                // Box 0 holds the port and box 1 the log path, as the saved lines below confirm.
                form.Boxes[0].Text = "18001";
                form.Boxes[1].Text = _dir;
                form.Save();
            }
            var lines = File.ReadAllLines(_file);
            CollectionAssert.Contains(lines, "Port=18001");
            CollectionAssert.Contains(lines, "LogPath=" + _dir);
            // File_type is not edited here but must survive the save.
            CollectionAssert.Contains(lines, "File_type=.jlg");
        }

        [Test]
        public void RejectedValuesLeaveFileUnchanged()
        {
            var before = File.ReadAllBytes(_file);
            using (var form = new MainForm())
            {
                var port = form.Config.ServicePort;
                // Three bad values at once: a port above 65535, a folder that does not exist, and
                // a flag value that is not a boolean.
                form.Boxes[0].Text = "70000";
                form.Boxes[1].Text = Path.Combine(_dir, "missing");
                form.Boxes[2].Text = "maybe";
                form.Save();
                // Each rejected Field=value appears in the status text. The config keeps its old
                // port, and the file stays byte for byte as before.
                StringAssert.Contains("Port=70000", form.Status.Text);
                StringAssert.Contains("LogPath=", form.Status.Text);
                StringAssert.Contains("FlatFileStructure=maybe", form.Status.Text);
                Assert.AreEqual(port, form.Config.ServicePort);
            }
            CollectionAssert.AreEqual(before, File.ReadAllBytes(_file));
        }

        [Test]
        public void PortAcceptsOnlyZeroTo65535()
        {
            var config = new DataloggerServiceConfig();
            var entry = new ConfigServicePort();
            // Rejected values return false and leave the default port "18000" in place, while an
            // accepted value is stored as its string.
            Assert.IsFalse(entry.ValidValue(config, "70000"));
            Assert.IsFalse(entry.ValidValue(config, "-1"));
            Assert.IsFalse(entry.ValidValue(config, "abc"));
            Assert.AreEqual("18000", config.ServicePort);
            Assert.IsTrue(entry.ValidValue(config, "65535"));
            Assert.AreEqual("65535", config.ServicePort);
        }

        [Test]
        public void LogPathAndCopyLocationNeedExistingFolder()
        {
            var config = new DataloggerServiceConfig();
            var missing = Path.Combine(_dir, "missing");
            Assert.IsFalse(new ConfigLogPath().ValidValue(config, missing));
            // An empty log path is rejected and LogPath stays null, whereas an empty copy location
            // is accepted.
            Assert.IsFalse(new ConfigLogPath().ValidValue(config, ""));
            Assert.IsNull(config.LogPath);
            Assert.IsTrue(new ConfigLogPath().ValidValue(config, _dir));
            Assert.IsFalse(new ConfigCopyLogFileLocation().ValidValue(config, missing));
            Assert.IsTrue(new ConfigCopyLogFileLocation().ValidValue(config, ""));
            Assert.IsTrue(new ConfigCopyLogFileLocation().ValidValue(config, _dir));
            Assert.AreEqual(_dir, config.CopyLogFileLocation);
        }

        [Test]
        public void FlatFileStructureTakesOnlyBool()
        {
            var config = new DataloggerServiceConfig();
            var entry = new ConfigFlatFileStructure();
            // The string "maybe" throws InvalidCastException instead of returning false, so this
            // entry takes a bool value.
            Assert.Throws<InvalidCastException>(() => entry.ValidValue(config, "maybe"));
            Assert.IsTrue(entry.ValidValue(config, true));
            // true is rendered as "yes", but reading back "Yes" leaves the flag false, so the
            // match is case-sensitive.
            Assert.AreEqual("yes", entry.GetValue(config));
            entry.FromConfig(config, "Yes");
            Assert.IsFalse(config.FlatFileStructure);
        }

        [Test]
        public void WriteThenReadRoundTrips()
        {
            var entries = new ConfigEntry[] { new ConfigServicePort(), new ConfigLogPath(), new ConfigFlatFileStructure(), new ConfigCopyLogFileLocation() };
            var config = new DataloggerServiceConfig { ServicePort = "19000", LogPath = _dir, FlatFileStructure = true, CopyLogFileLocation = _dir };
            // Write and Read share the entry array, so each value must come back as written. Write
            // also emits the X509 line, which is not one of the entries.
            MainForm.Write(_file, config, entries);
            var read = new DataloggerServiceConfig();
            MainForm.Read(_file, read, entries);
            Assert.AreEqual(new object[] { "19000", _dir, true, _dir },
                new object[] { read.ServicePort, read.LogPath, read.FlatFileStructure, read.CopyLogFileLocation });
            CollectionAssert.Contains(File.ReadAllLines(_file), "X509=joy.datalogger");

            // Without a copy folder neither it nor the flat-file flag is written.
            config.CopyLogFileLocation = "";
            MainForm.Write(_file, config, entries);
            StringAssert.DoesNotContain("FlatFileStructure", File.ReadAllText(_file));
            StringAssert.DoesNotContain("CopyLogFileLocation", File.ReadAllText(_file));
        }
    }
}
