/*
 * Builds a Windows Forms editor for the DataLogger service settings, with one label and one text
 * box per ConfigEntry in a two-column table. The constructor finds the config path through
 * AppDir.config, parses the file into Config through the entries and fills each box from GetValue.
 * Save passes changed boxes through the entries and rewrites the file, keeping lines it does not
 * manage. RestartService stops and starts the Windows service. Errors go to a message box, and the
 * status label at the bottom shows the file path or the result of the last action.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ServiceConfigTool
{
    /// <summary>
    /// Window of the tool: one row per ConfigEntry of the DataLogger service's WCFserver.config.
    /// </summary>
    internal class MainForm : Form
    {
        internal const string ServiceName = "DataLoggerService";

        /// <summary>
        /// Order matters: Entries[i] pairs with Boxes[i] and with row i of the table.
        /// </summary>
        internal readonly ConfigEntry[] Entries =
        {
            new ConfigServicePort(), new ConfigLogPath(), new ConfigFlatFileStructure(), new ConfigCopyLogFileLocation()
        };
        internal readonly DataloggerServiceConfig Config = new DataloggerServiceConfig();
        internal readonly TextBox[] Boxes;
        internal readonly Label Status = new Label { Dock = DockStyle.Bottom, AutoSize = true };
        /// <summary>
        /// Stays null only when ConfigPath throws; then Save's Write throws and the error box is
        /// shown instead of writing.
        /// </summary>
        internal string ConfigFile;

        public MainForm()
        {
            Text = "DataLogger service configuration";
            Width = 520;
            Height = 240;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            Boxes = new TextBox[Entries.Length];
            for (int i = 0; i < Entries.Length; i++)
            {
                table.Controls.Add(new Label { Text = Entries[i].Field, AutoSize = true }, 0, i);
                table.Controls.Add(Boxes[i] = new TextBox { Width = 320 }, 1, i);
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            var save = new Button { Text = "Save", AutoSize = true };
            save.Click += (s, e) => Save();
            var restart = new Button { Text = "Restart service", AutoSize = true };
            restart.Click += (s, e) => RestartService();
            var about = new Button { Text = "About", AutoSize = true };
            about.Click += (s, e) => ShowAbout(new AboutModel("ServiceConfigTool",
                Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                "Edits the settings of " + ServiceName + " in WCFserver.config."));
            buttons.Controls.AddRange(new Control[] { save, restart, about });
            Controls.Add(table);
            Controls.Add(buttons);
            Controls.Add(Status);

            try
            {
                // A failure in locating or parsing the file leaves every box empty and Status
                // blank, and shows an error box instead of stopping the form.
                ConfigFile = ConfigPath();
                Read(ConfigFile, Config, Entries);
                for (int i = 0; i < Entries.Length; i++)
                    Boxes[i].Text = Entries[i].GetValue(Config);
                Status.Text = ConfigFile;
            }
            catch (Exception e)
            {
                ShowError(new ExceptionModel("Read configuration", "Could not read WCFserver.config", e));
            }
        }

        /// <summary>
        /// The file the service reads: the first line of AppDir.config in the working folder, then
        /// \JOY\Datalogger\ (023 DataLoggerService.getAppDir).
        /// </summary>
        internal static string ConfigPath()
        {
            // If AppDir.config is empty, ReadLine gives null and the result is the bare
            // \JOY\Datalogger\WCFserver.config, rooted at the current drive; a missing
            // AppDir.config throws FileNotFoundException, which the constructor catches.
            using (var reader = new StreamReader("AppDir.config"))
                return reader.ReadLine() + "\\JOY\\Datalogger\\WCFserver.config";
        }

        internal static void Read(string file, DataloggerServiceConfig config, ConfigEntry[] entries)
        {
            foreach (var line in File.ReadAllLines(file))
            {
                // Splits on every '=', so only the text between the first and the second '='
                // reaches FromConfig; the key must equal Field exactly, spaces and case included.
                var sections = line.Split('=');
                // Lines whose key matches no entry, such as blank lines or keys the tool does not
                // edit, are read past without effect.
                var entry = entries.FirstOrDefault(e => e.Field == sections[0]);
                if (entry != null)
                    entry.FromConfig(config, sections[1]);
            }
        }

        /// <summary>
        /// Keys the tool does not edit (File_type, X509, ...) stay as they are; the entries are
        /// written where NeedWriteToFile says so.
        /// </summary>
        internal static void Write(string file, DataloggerServiceConfig config, ConfigEntry[] entries)
        {
            // Drops every line whose key equals an entry's Field and appends the entries at the
            // end, so managed keys move to the end of the file. Example: X=1, P=8080, Y=2, where P
            // is an entry's Field, becomes X=1, Y=2, P=<GetValue>. An entry whose NeedWriteToFile
            // is false loses its line entirely.
            var lines = File.ReadAllLines(file).Where(l => !entries.Any(e => e.Field == l.Split('=')[0])).ToList();
            lines.AddRange(entries.Where(e => e.NeedWriteToFile(config)).Select(e => e.Field + "=" + e.GetValue(config)));
            File.WriteAllLines(file, lines);
        }

        /// <summary>
        /// Takes each edited value through ValidValue; rejected ones are marked and not stored, and
        /// the file is written only when a value was taken.
        /// </summary>
        internal void Save()
        {
            var changed = false;
            var rejected = new List<string>();
            for (int i = 0; i < Entries.Length; i++)
            {
                var entry = Entries[i];
                var text = Boxes[i].Text;
                // Skips unchanged boxes; a null GetValue counts as an empty string, so an empty
                // box for an unset entry is not treated as an edit.
                if (text == (entry.GetValue(Config) ?? string.Empty))
                    continue;

                object value = text;
                // FlatFileStructure is shown and written as yes/no but taken as a bool.
                if (entry is ConfigFlatFileStructure && (text == "yes" || text == "no"))
                    value = text == "yes";
                // If ValidValue throws InvalidCastException for a value of the wrong type, the
                // entry counts as rejected rather than stopping the save.
                bool ok;
                try
                {
                    ok = entry.ValidValue(Config, value);
                }
                catch (InvalidCastException)
                {
                    ok = false;
                }
                // Pink marks a rejected box, and an accepted box goes back to the normal window
                // colour, clearing an earlier mark; skipped boxes keep their colour.
                Boxes[i].BackColor = ok ? SystemColors.Window : Color.LightPink;
                if (ok)
                    changed = true;
                else
                    rejected.Add(entry.Field + "=" + text);
            }

            // Nothing is written unless at least one value was accepted; when some boxes are
            // accepted and others rejected, the accepted values are still written.
            if (changed)
            {
                try
                {
                    Write(ConfigFile, Config, Entries);
                }
                catch (Exception e)
                {
                    ShowError(new ExceptionModel("Save configuration", "Could not write " + ConfigFile, e));
                    // Returns before Status is updated, so the label keeps its previous text after
                    // a failed write.
                    return;
                }
            }
            // Rejections take priority in the message even when other values were saved.
            Status.Text = rejected.Count > 0 ? "Rejected, not stored: " + string.Join(", ", rejected)
                : changed ? "Saved to " + ConfigFile : "Nothing changed";
        }

        /// <summary>
        /// The service reads WCFserver.config when it starts, so it is stopped and started again.
        /// </summary>
        internal void RestartService()
        {
            try
            {
                using (var service = new ServiceController(ServiceName))
                {
                    // Stop is skipped for a service that is already stopped; each wait gives up
                    // after 30 seconds by throwing System.ServiceProcess.TimeoutException, which
                    // the catch below reports.
                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    }
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                Status.Text = ServiceName + " restarted";
            }
            catch (Exception e)
            {
                ShowError(new ExceptionModel("Restart service", "Could not restart " + ServiceName, e));
            }
        }

        private void ShowAbout(AboutModel about)
        {
            MessageBox.Show(about.Name + " " + about.Version + Environment.NewLine + about.Description, "About " + about.Name);
        }

        private void ShowError(ExceptionModel error)
        {
            MessageBox.Show(error.Message + Environment.NewLine + error.Exception.Message, error.Title,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
