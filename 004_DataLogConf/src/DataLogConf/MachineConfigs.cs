/*
 * Builds a WinForms dialog in code that lists machine configs fetched from the DataLogger client
 * when the form loads. Each config text is parsed line by line for its type, model and serial,
 * which fill one list row, and the full text is kept on that row. Selecting exactly one row copies
 * those values into the public fields. A failed fetch shows an error box and leaves the list with
 * whatever rows were added before the failure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WCF;

namespace DataLogConf
{
    /// <summary>
    /// Lists the machines whose config the DataLogger service holds (type, model, serial). Picking
    /// one sets m to its type, model and serial and Importdata to its config text; the caller
    /// hooks btnGet (import the config, or upload a definition to that machine).
    /// </summary>
    public class MachineConfigs : Form
    {
        public Button btnGet;
        public ListView lvwConfig;
        /// <summary>
        /// Starts as three nulls until a row is picked, then holds that row's type, model and
        /// serial in column order.
        /// </summary>
        public string[] m = new string[3];
        public string Importdata;
        private Button btnClose;

        public MachineConfigs(bool importMode)
        {
            Dictionary<string, string> l = LangLib.LangImporter.Instance.Labels;
            Text = l["SELECT_A_MACHINE"];
            ClientSize = new Size(420, 300);
            StartPosition = FormStartPosition.CenterParent;
            lvwConfig = new ListView { Location = new Point(12, 12), Size = new Size(396, 240), View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            lvwConfig.Columns.Add(l["TYPE"], 130);
            lvwConfig.Columns.Add(l["MODEL"], 130);
            lvwConfig.Columns.Add(l["SERIAL"], 130);
            lvwConfig.SelectedIndexChanged += lvwConfig_SelectedIndexChanged;
            btnGet = new Button { Location = new Point(12, 264), Width = 90, Text = importMode ? l["IMPORT"] : l["EXPORT"] };
            btnClose = new Button { Location = new Point(108, 264), Width = 90, Text = l["CLOSE"] };
            btnClose.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { lvwConfig, btnGet, btnClose });
            Load += MachineConfigs_Load;
        }

        private void MachineConfigs_Load(object sender, EventArgs e)
        {
            try
            {
                foreach (string config in DataloggerClient.Instance.GetMachineConfigs())
                {
                    // A key missing from the config leaves its cell as an empty string rather than
                    // null.
                    string[] row = { "", "", "" };
                    // Splitting on both separators accepts configs with either Windows or Unix
                    // line endings.
                    foreach (string line in config.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                    {
                        int i = line.IndexOf('=');
                        if (i < 0)
                            continue;
                        // Only the exact text before the first '=' is compared, so
                        // "M_Serial=12345" puts "12345" in column 2. If a key repeats, its later
                        // line overwrites the earlier value.
                        int col = Array.IndexOf(new[] { "M_Type", "M_Model", "M_Serial" }, line.Substring(0, i));
                        if (col >= 0)
                            row[col] = line.Substring(i + 1).Trim();
                    }
                    // The untouched config text rides along in Tag so that a selection can hand it
                    // out as Importdata.
                    lvwConfig.Items.Add(new ListViewItem(row) { Tag = config });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(LangLib.LangImporter.Instance.Labels["ERROR_OCCURED"] + "\r\n" + ex.Message);
            }
        }

        private void lvwConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselection also raises this event with nothing selected. Returning here keeps m and
            // Importdata at the last row picked.
            if (lvwConfig.SelectedItems.Count != 1)
                return;
            ListViewItem item = lvwConfig.SelectedItems[0];
            m = new[] { item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text };
            Importdata = item.Tag as string;
        }
    }
}
