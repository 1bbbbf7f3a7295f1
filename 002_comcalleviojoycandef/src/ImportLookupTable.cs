/*
 * Lets the user map the columns of a CSV file to languages, then imports its rows into one lookup
 * table of the active project. Row 0 of the grid holds the mapping: the first two columns stand
 * for the event id and severity fields, and each added combo column picks a culture id for the
 * next CSV field in turn. Loading a file checks the mapping, packs the file name, table name,
 * language ids and options into an ExportArg, and runs the background worker. Its DoWork parses
 * the file, and its completion handler shows the ExportResult in the status bar. The form's Load
 * handler must run first, since it wires these handlers and fills the culture list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using com.callevio.joy.project;
using System.ComponentModel;
using System.IO;

namespace com.callevio.joy.candef {
  public partial class ImportLookupTable : Form {
    /// <summary>
    /// Shared data source for every language combo cell; filled once in the Load handler and sorted
    /// by display name.
    /// </summary>
    private readonly BindingList<UserCultureSelection> culturelist = new BindingList<UserCultureSelection>();
    private readonly BindingList<string> m_LookupTables = new BindingList<string>();
    /// <summary>
    /// A single worker, so a Load file click while an import is still running is ignored.
    /// </summary>
    private readonly BackgroundWorker _BG_Exporter = new BackgroundWorker();
    /// <summary>
    /// Suffix for the next added column's name: the first is named ColumnA, the next ColumnB, and
    /// so on.
    /// </summary>
    private char _LastHeader = 'A';  

    public ImportLookupTable() {
      InitializeComponent();
    }

    /// <summary>
    /// One culture choice: the combo cell stores CultureInfoId and shows CultureText, which
    /// ToString also returns.
    /// </summary>
    public struct UserCultureSelection {
      private string _CultureInfoId;
      private string _CultureText;

      public string CultureInfoId {
        get { return _CultureInfoId; }
        set { _CultureInfoId = value; }
      }

      public string CultureText {
        get { return _CultureText; }
        set { _CultureText = value; }
      }

      public UserCultureSelection(string id, string text) {
        _CultureInfoId = id;
        _CultureText = text;
      }

      public override string ToString() {
        return CultureText;
      }
    }
    /// <summary>
    /// Orders cultures by display text with string.CompareTo, so the combo list reads
    /// alphabetically.
    /// </summary>
    class SortOnLanguageName : IComparer<UserCultureSelection> {
      #region IComparer<UserCultureSelection> Members

      public int Compare(UserCultureSelection x, UserCultureSelection y) {
        return x.CultureText.CompareTo(y.CultureText);
      }

      #endregion
    }
    private Dictionary<string,string> temp = new Dictionary<string, string>();
    /// <summary>
    /// Appends a combo column bound to the shared culture list, whose cell value is the culture's
    /// IETF tag typed as string; the column also carries the Delete context menu.
    /// </summary>
    private void AddLanguageColumn(string prefix) {
      DataGridViewColumn col = new DataGridViewColumn();
      col.CellTemplate = new DataGridViewComboBoxCell();
      col.ContextMenuStrip = ctxEditColumn;
      ((DataGridViewComboBoxCell)col.CellTemplate).DataSource = culturelist;
      ((DataGridViewComboBoxCell)col.CellTemplate).ValueType = typeof(string);
      ((DataGridViewComboBoxCell)col.CellTemplate).ValueMember = "CultureInfoId";
      ((DataGridViewComboBoxCell)col.CellTemplate).DisplayMember = "CultureText";
      col.Width = 150;
      col.Name = prefix + _LastHeader.ToString();
      _LastHeader++;
      col.DataPropertyName = null;
      dgImportLookupTable.Columns.Add(col);
    }

    private void DisableUpload() {
      btnLoadFile.Enabled = false;
      cmbEventTables.Enabled = false;
    }
    private void EnableUpload() {
      btnLoadFile.Enabled = true;
      cmbEventTables.Enabled = true;
    }

    /// <summary>
    /// Wires the worker and grid events, seeds row 0 with the fixed field labels, then builds the
    /// culture list. With no active project it stops there, leaving upload disabled and adding no
    /// language column; with no lookup tables it disables upload but still adds one column.
    /// </summary>
    private void ImportLookupTable_Load(object sender, EventArgs e) {
      _BG_Exporter.DoWork += new DoWorkEventHandler(_BG_Exporter_DoWork);
      _BG_Exporter.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_BG_Exporter_RunWorkerCompleted);
      dgImportLookupTable.CellValueChanged += new DataGridViewCellEventHandler(dgImportLookupTable_CellValueChanged);

      // Rows.Add with one value fills only column 0; column 1 is set on the next line.
      dgImportLookupTable.Rows.Add("EventId");
      dgImportLookupTable.Rows[0].Cells[1].Value = "Severity";
      List<UserCultureSelection> tmp = new List<UserCultureSelection>();
      // AllCultures also yields neutral and invariant cultures; each one adds its IetfLanguageTag
      // as the id.
      foreach (CultureInfo curCulture in CultureInfo.GetCultures(CultureTypes.AllCultures)) {
        tmp.Add(new UserCultureSelection(curCulture.IetfLanguageTag, curCulture.DisplayName));
      }
      tmp.Sort(new SortOnLanguageName());
      foreach (UserCultureSelection t in tmp) {
        culturelist.Add(t);
      }

      LookupTables lkt;
      if (ProjectController.Get().ActiveProject == null) {
        DisableUpload();
        txtNotification.Text = "Please load a project before continuing";
        return;
      }
      lkt = ProjectController.Get().ActiveProject.Lookups;
      if (lkt == null || lkt.Count == 0) {
        DisableUpload();
        txtNotification.Text = "Please add lookup tables before attempting to import data into them.";
      }
      else {
        EnableUpload();
        foreach (string lkupName in lkt.Keys) m_LookupTables.Add(lkupName);
        cmbEventTables.DataSource = m_LookupTables;
      }
      AddLanguageColumn("Column");

    }
    private void dgImportLookupTable_DataError(object sender, DataGridViewDataErrorEventArgs e){
      
    }
    // Mono's combo cell commits the chosen item's display text; the cell keeps its culture id
    // (the ValueMember) instead.
    private void dgImportLookupTable_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
      // Writing SelectedValue back raises this event again, but the cell then equals the
      // selection, so the second pass changes nothing.
      ComboBox cb = dgImportLookupTable.EditingControl as ComboBox;
      if (cb != null && cb.SelectedValue != null && !cb.SelectedValue.Equals(dgImportLookupTable[e.ColumnIndex, e.RowIndex].Value))
        dgImportLookupTable[e.ColumnIndex, e.RowIndex].Value = cb.SelectedValue;
    }


    #region buttons for editing grids header
    private void btnAddColumnHeader_Click(object sender, EventArgs e) {
      AddLanguageColumn("Column");
    }

    /// <summary>
    /// Removes each selected cell's column after a Yes confirmation; columns headed Id or Severity,
    /// compared case-insensitively, are never offered for removal.
    /// </summary>
    private void btnRemoveHeader_Click(object sender, EventArgs e) {
      string txt;
      foreach (DataGridViewCell cell in dgImportLookupTable.SelectedCells) {
        txt = dgImportLookupTable.Columns[cell.ColumnIndex].HeaderText;
        if (txt.ToLower() != "id" && txt.ToLower() != "severity")
          if (MessageBox.Show("Are you sure you want to remove column " + txt, "Remove header", MessageBoxButtons.YesNo) == DialogResult.Yes)
            dgImportLookupTable.Columns.RemoveAt(cell.ColumnIndex);

      }
    }

    /// <summary>
    /// Same rule as the Remove Column button, reached from a language column's context menu.
    /// </summary>
    private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
      string txt;
      foreach (DataGridViewCell cell in dgImportLookupTable.SelectedCells) {
        txt = dgImportLookupTable.Columns[cell.ColumnIndex].HeaderText;
        if (txt.ToLower() != "id" && txt.ToLower() != "severity")
          if (MessageBox.Show("Are you sure you want to remove column " + dgImportLookupTable.Columns[cell.ColumnIndex].HeaderText, "Remove header", MessageBoxButtons.YesNo) == DialogResult.Yes)
            dgImportLookupTable.Columns.RemoveAt(cell.ColumnIndex);

      }
    }
    #endregion buttons for editing grids header

    /// <summary>
    /// A marquee speed of 0 freezes the bar, so speed and visibility are switched together here and
    /// in StopBusyLoading.
    /// </summary>
    private void ShowBusyLoading() {
      tsmiProgParse.MarqueeAnimationSpeed = 100;
      tsmiProgParse.Visible = true;
    }

    private void StopBusyLoading() {
      tsmiProgParse.MarqueeAnimationSpeed = 0;
      tsmiProgParse.Visible = false;
    }

    /// <summary>
    /// Requires a culture in row 0 for every column other than Id and Severity; at the first gap it
    /// sets the status text and returns false.
    /// </summary>
    private bool ImportFormatValid() {
      bool b = true;
      if (dgImportLookupTable.Rows.Count == 0 ||
        dgImportLookupTable.Rows[0] == null) {
        txtNotification.Text = "Cannot find any valid definition";
        b = false;
      }
      else {
        DataGridViewRow row = dgImportLookupTable.Rows[0];
        string txt;
        foreach (DataGridViewColumn col in dgImportLookupTable.Columns) {
          txt = col.HeaderText;
          if (txt.ToLower() != "id" && txt.ToLower() != "severity") {
            if (row.Cells[col.Index].Value == null) {
              txtNotification.Text = "There are columns with no language defined";
              b = false;
              break;
            }
          }
        }
      }
      return b;
    }

    /// <summary>
    /// Asks for a file first, then does nothing while an import is running. Language ids are
    /// collected in column index order, so the first language column takes the third CSV field, the
    /// second the fourth, and so on.
    /// </summary>
    private void btnLoadFile_Click(object sender, EventArgs e) {

      OpenFileDialog ofd = new OpenFileDialog();
      ofd.Filter = "CSV (*.csv)|*.csv|All files (*.*)|*.*";
      DialogResult dr = ofd.ShowDialog();
      if (dr != DialogResult.OK) return; // user cancelled

      if (!_BG_Exporter.IsBusy) {
        ExportArg args = new ExportArg();
        args.Filename = ofd.FileName;
        args.LookupTable = cmbEventTables.SelectedItem.ToString();
        args.LanguageIds = new List<string>();
        args.EventIdInHex = chkEventIdInHex.Checked;
        args.OverwriteExistingLanguage = chkOverwriteLanguage.Checked;

        // Validation follows the dialog, so an invalid mapping is reported only after a file has
        // been picked.
        if (!ImportFormatValid()) return;
        DataGridViewRow row = dgImportLookupTable.Rows[0];
        string txt;
        foreach (DataGridViewColumn col in dgImportLookupTable.Columns) {
          txt = col.HeaderText;
          if (txt.ToLower() != "id" && txt.ToLower() != "severity") {
            if (row.Cells[col.Index].Value != null) {
              string l = row.Cells[col.Index].Value.ToString();
              args.LanguageIds.Add(l);
            } else {
              txtNotification.Text = "There are columns with no language defined";
            }
          }
        }

        ShowBusyLoading();
        _BG_Exporter.RunWorkerAsync(args);
      }

    }

    /// <summary>
    /// A null or empty ResultCode means success; otherwise the message set in DoWork is appended to
    /// the status text.
    /// </summary>
    private void _BG_Exporter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      ExportResult er = (ExportResult)e.Result;
      if (string.IsNullOrEmpty(er.ResultCode)) {
        txtNotification.Text = "Imported events successfully";
      } else {
        txtNotification.Text = "Could not import events. " + er.ResultMessage;
      }
      StopBusyLoading();
    }

    /// <summary>
    /// Snapshot of the form's choices handed to the worker, so DoWork reads no controls.
    /// </summary>
    private struct ExportArg {
      public string Filename;
      public string LookupTable;
      public List<string> LanguageIds;
      public bool EventIdInHex;
      public bool OverwriteExistingLanguage;
    }

    /// <summary>
    /// ResultCode stays null on success; DoWork sets a code and a message for each failure.
    /// </summary>
    private struct ExportResult {
      public string ResultCode;
      public string ResultMessage;
    }

    /// <summary>
    /// Runs on the worker thread and returns its outcome only through e.Result. Rows already merged
    /// stay in the lookup table even when a later row stops the loop with an error.
    /// </summary>
    private void _BG_Exporter_DoWork(object sender, DoWorkEventArgs e) {
      ExportArg ea = (ExportArg)e.Argument;
      ExportResult er = new ExportResult();
      er.ResultCode = null;
      er.ResultMessage = null;
      bool DataImported = false;
      try {
        using (FileStream fs = new FileStream(ea.Filename, FileMode.Open)) {
          using (StreamReader sr = new StreamReader(fs)) {
            string line = null;
            bool foundError = false;
            LookupTable curLookupTable = ProjectController.Get().ActiveProject.Lookups[ea.LookupTable];
            bool skipHeaderRow = false;

            // The foundError test ends reading after the first event id that cannot be parsed.
            while ((line = sr.ReadLine()) != null && !foundError) {
              // Trailing spaces and line breaks are stripped, then fields are split at every
              // comma outside double quotes.
              string[] items = System.Text.RegularExpressions.Regex.Split(line.TrimEnd(new char[] { ' ', '\n', '\r' }), ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
              ushort eventId = 0;

              try {
                if (items.Length < 3) {
                  Console.WriteLine("Invalid line does not have enough columns");
                  continue;
                }
                // Only the first line with three or more fields is tested; it is dropped as a
                // header when its first field is not an event id (hex or decimal as chosen).
                if (!skipHeaderRow) {
                  skipHeaderRow = true;
                  ushort tmpId;
                  if (!ushort.TryParse(items[0], ea.EventIdInHex ? System.Globalization.NumberStyles.HexNumber : System.Globalization.NumberStyles.Integer, null, out tmpId)) {
                    continue;
                  }
                }

                // attempt to parse event id
                if (ea.EventIdInHex) {
                  // Hex example: "1A" gives 26, while "0x1A" throws FormatException; a decimal id
                  // above 65535, such as 70000, throws OverflowException. Both are caught below as
                  // a parse error.
                  eventId = ushort.Parse(items[0], System.Globalization.NumberStyles.HexNumber, new System.Globalization.NumberFormatInfo());
                } else
                  eventId = ushort.Parse(items[0]);
                // attempt to parse severity
                int sev = 1;
                // When the second field is not an integer, TryParse sets sev to 0, replacing the
                // default of 1.
                if (items.Length >= 2 && int.TryParse(items[1], out sev)) {
                }
                
                // update or create lookup items
                if (!curLookupTable.ContainsKey(eventId)) {
                  LookupValue lv = new LookupValue();
                  lv.LookupSeverity = sev;
                  curLookupTable.Add(eventId, lv);
                }
                int columnId = 0;
                int iItemPos = 2;
                while (columnId < ea.LanguageIds.Count && iItemPos < items.Length) {
                  string languageId = ea.LanguageIds[columnId];
                  // Empty fields leave the entry untouched. An existing text is replaced only when
                  // overwrite is chosen, and double quotes at either end are stripped before
                  // storing.
                  if (string.IsNullOrEmpty(items[iItemPos])) {
                    // do nothing
                  } else if (curLookupTable[eventId].ContainsKey(languageId) && ea.OverwriteExistingLanguage) {
                    curLookupTable[eventId][languageId] = items[iItemPos].Trim(new char[] {'"'});
                  } else if (!curLookupTable[eventId].ContainsKey(languageId)) {
                    curLookupTable[eventId].Add(languageId, items[iItemPos].Trim(new char[] {'"'}));
                  }

                  columnId++;
                  iItemPos++;
                }
                // Set once any row has merged, even if a later row then fails.
                DataImported = true;
              } catch (Exception ex) when (ex is FormatException || ex is OverflowException) {
                er.ResultCode = "SFC_ERR_EVT_PARSE";
                er.ResultMessage = "Could not parse event code in first column";
                foundError = true;
                continue;
              }
            }
          }
        }
      } catch (IOException ioe) {
        // Also covers a missing file, since FileMode.Open then throws FileNotFoundException, which
        // is an IOException.
        er.ResultCode = "SFC_IO_ERR";
        er.ResultMessage = "Could not parse the specified file. " + ioe.Message;
      }
      // Runs last, so when no row was merged, this code and message replace any IO or parse result
      // set above.
      if (!DataImported) {
        er.ResultCode = "SFC_ERR_NO_VALID_ROWS";
        er.ResultMessage = "A minimum of 3 columns must be present.";
      }
      e.Result = er;
    }

  }
}
