/*
 * Edits the lookup tables of the active project, with table names in a list on the left and rows
 * in a grid on the right. Selecting a name runs ShowTable, which rebuilds the grid's columns and
 * rows from that table. Grid edits stay in the grid until Save table; SaveTable then clears the
 * table and refills it from the rows. Adding, removing and saving set SaveRequired on
 * ProjectController. Lookups is read from ProjectController on every access, so each action works
 * on whichever project is active at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.callevio.joy.project;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// View > Lookup Tables: adds and removes the project's lookup (event) tables and edits their
    /// rows: hex id, severity and one text per language column.
    /// </summary>
    public class LookupTableForm : Form
    {
        readonly ListBox lstTables = new ListBox { Dock = DockStyle.Left, Width = 160 };
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };

        LookupTables Lookups
        {
            get { return ProjectController.Get().ActiveProject.Lookups; }
        }

        public LookupTableForm()
        {
            Text = "Lookup Tables";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(700, 420);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            Button add = new Button { Text = "Add table", AutoSize = true };
            Button remove = new Button { Text = "Remove table", AutoSize = true };
            Button addLanguage = new Button { Text = "Add language", AutoSize = true };
            Button save = new Button { Text = "Save table", AutoSize = true };
            Button close = new Button { Text = "Close", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { add, remove, addLanguage, save, close });

            // The Fill grid is added first and the docked list and button bar after it, because
            // WinForms docks later-added controls first and the grid then takes the space left
            // over.
            Controls.Add(grid);
            Controls.Add(lstTables);
            Controls.Add(buttons);

            // A table is added only for a non-empty name that is not already a key; a cancel, an
            // empty name or a duplicate does nothing and shows no message.
            add.Click += (s, e) =>
            {
                string name = "";
                if (VariableForm.InputBox("Lookup table", "Table name:", ref name) == DialogResult.OK
                    && name.Length > 0 && !Lookups.ContainsKey(name))
                {
                    Lookups.Add(name, new LookupTable());
                    ProjectController.Get().SaveRequired = true;
                    FillTables(name);
                }
            };
            // Removal happens at once, with no confirmation; FillTables(null) then selects the
            // first remaining table or, if none is left, clears the grid's columns.
            remove.Click += (s, e) =>
            {
                if (lstTables.SelectedItem != null)
                {
                    Lookups.Remove((string)lstTables.SelectedItem);
                    ProjectController.Get().SaveRequired = true;
                    FillTables(null);
                }
            };
            // This only adds a grid column. The language reaches the table on Save table, and only
            // for rows with text in it; ShowTable derives its columns from stored texts, so a
            // language with no text disappears when the table is shown again.
            addLanguage.Click += (s, e) =>
            {
                string language = "";
                if (VariableForm.InputBox("Language", "Language id (e.g. en-US):", ref language) == DialogResult.OK && language.Length > 0)
                    grid.Columns.Add(language, language);
            };
            save.Click += (s, e) => SaveTable();
            lstTables.SelectedIndexChanged += (s, e) => ShowTable();

            FillTables(null);
        }

        /// <summary>
        /// Rebuilds the name list, then selects the given name, or the first table, or clears the
        /// grid when there are none; the selection change is what runs ShowTable.
        /// </summary>
        void FillTables(string select)
        {
            lstTables.Items.Clear();
            foreach (string name in Lookups.Keys)
                lstTables.Items.Add(name);
            if (select != null)
                lstTables.SelectedItem = select;
            else if (lstTables.Items.Count > 0)
                lstTables.SelectedIndex = 0;
            else
                grid.Columns.Clear();
        }

        void ShowTable()
        {
            // Both rows and columns are rebuilt, since the language columns differ from table to
            // table.
            grid.Rows.Clear();
            grid.Columns.Clear();
            if (lstTables.SelectedItem == null)
                return;
            LookupTable table = Lookups[(string)lstTables.SelectedItem];
            grid.Columns.Add("Id", "Id (hex)");
            grid.Columns.Add("Severity", "Severity");
            // One column per language found in any row of the table. For example, rows with
            // {en-US, de-DE} and {en-US} give the two columns en-US and de-DE.
            foreach (string language in table.Values.SelectMany(v => v.Keys).Distinct())
                grid.Columns.Add(language, language);

            foreach (KeyValuePair<uint, LookupValue> entry in table)
            {
                int row = grid.Rows.Add();
                // Ids are shown as uppercase hex without a prefix, e.g. 4660 as "1234"; SaveTable
                // parses them back with NumberStyles.HexNumber, which does not accept "0x".
                grid.Rows[row].Cells[0].Value = entry.Key.ToString("X");
                grid.Rows[row].Cells[1].Value = entry.Value.LookupSeverity.ToString();
                for (int c = 2; c < grid.Columns.Count; c++)
                {
                    string text;
                    // A language the row has no text for leaves its cell null, and SaveTable skips
                    // null cells.
                    if (entry.Value.TryGetValue(grid.Columns[c].Name, out text))
                        grid.Rows[row].Cells[c].Value = text;
                }
            }
        }

        /// <summary>
        /// Writes the grid back into the selected table; rows without a valid hex id are dropped.
        /// </summary>
        void SaveTable()
        {
            if (lstTables.SelectedItem == null)
                return;
            LookupTable table = Lookups[(string)lstTables.SelectedItem];
            // The table is cleared before it is refilled, so rows deleted in the grid and rows
            // whose id fails to parse are gone from the table. If two rows have the same id, the
            // later one wins: "1A" and "1a" both parse to 26.
            table.Clear();
            foreach (DataGridViewRow row in grid.Rows)
            {
                uint id;
                if (row.IsNewRow || row.Cells[0].Value == null
                    || !uint.TryParse(row.Cells[0].Value.ToString(), System.Globalization.NumberStyles.HexNumber, null, out id))
                    continue;
                LookupValue value = new LookupValue();
                int severity;
                // An empty or non-numeric severity gives 0: Convert.ToString(null) is "" and a
                // failed TryParse leaves 0.
                int.TryParse(Convert.ToString(row.Cells[1].Value), out severity);
                value.LookupSeverity = severity;
                for (int c = 2; c < grid.Columns.Count; c++)
                    if (row.Cells[c].Value != null)
                        value[grid.Columns[c].Name] = row.Cells[c].Value.ToString();
                table[id] = value;
            }
            // Set after every save, even when nothing in the table changed.
            ProjectController.Get().SaveRequired = true;
        }
    }
}
