/*
 * Lets the user view and edit the shared client settings held in Configuration.Instance.Config
 * through a fixed-size dialog. On Load the form fills its combo boxes from built lists (export
 * limitations, all cultures, three time zone kinds, system time zones) and selects the entries
 * matching the stored values. UpdateConfigFields goes the other way, copying each control back,
 * substituting defaults for a bad port or empty boolean texts, and reporting in the status bar.
 * Two SelectedIndexChanged handlers show or enable dependent controls, and they also fire while
 * Load sets selections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using com.callevio.joy.tag;
using Joy.TagDefinition.Client.data;

namespace com.callevio.joy.TagViewer
{
    public partial class TagViewerSettings : Form
    {
        /// <summary>
        /// The export group can only be hidden after InitializeComponent creates it; for Viewer the
        /// form shrinks to 325 pixels high, moving the bottom-anchored Save buttons up.
        /// </summary>
        public TagViewerSettings(UserRoles role)
        {
            _UserRole = role;
            InitializeComponent();

            if (_UserRole == UserRoles.Viewer)
            {
                grpExportOptions.Enabled = false;
                grpExportOptions.Visible = false;
                Height = 325;
            }
            else
            {
                grpExportOptions.Enabled = true;
                grpExportOptions.Visible = true;
            }
        }

        private UserRoles _UserRole;


        /// <summary>
        /// The result flag records a bad port so the later "Updated configuration." message does
        /// not replace the port warning; for example "70000" or "abc" fails ushort.TryParse, stores
        /// 18000 and keeps the warning shown.
        /// </summary>
        protected void UpdateConfigFields()
        {
            Configuration.Instance.Config.HostAddress = txtServiceAddress.Text;
            ushort port = 18000;
            bool result = true;
            if (!ushort.TryParse(txtServicePort.Text, out port))
            {
                txtNotification.Text = "Port value invalid...setting to default 18000";
                port = 18000;
                result = false;
            }
            Configuration.Instance.Config.HostPort = port;

            if (numStepInterval.Value > numStepInterval.Maximum)
            {
                txtNotification.Text = "Step interval exceeds maximum of 10 seconds!";
            }
            else
            {
                // The control holds whole numbers from 0 to 10000, so the cast to uint keeps the
                // value intact.
                Configuration.Instance.Config.TimeInterval = (uint)numStepInterval.Value;

                // Indexes follow the designer's item order (Intervalled, On Change Only,
                // Intervalled Change); with no selection (-1) the stored mode is left as it was.
                switch (cmbRetrievalMode.SelectedIndex)
                {
                    case 0:
                        Configuration.Instance.Config.RetrievalMode = ConfigData.RetrievalType.INTERVALLED;
                        break;
                    case 1:
                        Configuration.Instance.Config.RetrievalMode = ConfigData.RetrievalType.ONCHANGE;
                        break;
                    case 2:
                        Configuration.Instance.Config.RetrievalMode = ConfigData.RetrievalType.INTERVALLED_ONCHANGE;
                        break;
                }
                if (result)
                    txtNotification.Text = "Updated configuration.";
            }

            // If neither radio button is checked, the stored export format is kept.
            if (radExportTabular.Checked)
                Configuration.Instance.Config.ExportFormat = ConfigData.ExportFormatOption.TABULAR;
            else if (radExportTagged.Checked)
                Configuration.Instance.Config.ExportFormat = ConfigData.ExportFormatOption.TAGGED;

            Configuration.Instance.Config.ExportViewerType = ((ExportLimitation.ExportTypes)cmbExportViewerType.SelectedItem).Viewer;

            // The trailing "Undefined" entry carries a null id, so choosing it stores null as the
            // language.
            UserCultureSelection selectedCulture = (UserCultureSelection)cmbLanguage.SelectedItem;
            Configuration.Instance.Config.UserLanguageId = selectedCulture.CultureInfoId;

            Configuration.Instance.Config.TimeZoneUsed = ((TimezoneType)cmbTimezoneType.SelectedItem).ClientTimeZoneType;
            // A zone id is kept only for the Other choice; UTC and System clear it to null.
            if (Configuration.Instance.Config.TimeZoneUsed == ClientConfiguration.TimeZoneType.SPECIFY)
                Configuration.Instance.Config.DefinedTimeZoneId = ((System.TimeZoneInfo)cmbOtherTimeZone.SelectedItem).Id;
            else
                Configuration.Instance.Config.DefinedTimeZoneId = null;

            // Only null or empty text falls back to the default after telling the user; whitespace
            // is stored as entered.
            if (string.IsNullOrEmpty(txtBooleanTrue.Text))
            {
                MessageBox.Show("Boolean True string being set to default 'On'", "Invalid boolean true text", MessageBoxButtons.OK);
                Configuration.Instance.Config.BooleanTrueString = "On";
            }
            else
                Configuration.Instance.Config.BooleanTrueString = txtBooleanTrue.Text;

            if (string.IsNullOrEmpty(txtBooleanFalse.Text))
            {
                MessageBox.Show("Boolean False string being set to default 'Off'", "Invalid boolean false text", MessageBoxButtons.OK);
                Configuration.Instance.Config.BooleanFalseString = "Off";
            }
            else
                Configuration.Instance.Config.BooleanFalseString = txtBooleanFalse.Text;

            Configuration.Instance.Config.NotifyOnMachineLog = chkLogNotification.Checked;
        }

        /// <summary>
        /// Saves without closing; the outcome shows in the status bar.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            this.UpdateConfigFields();
        }

        /// <summary>
        /// This order is the order shown in the Timezone Type box, and each entry's ToString
        /// supplies its text.
        /// </summary>
        private static readonly List<TimezoneType> ClientZoneTypes = new List<TimezoneType>()
        {
            new TimezoneType(ClientConfiguration.TimeZoneType.UTC, "UTC"),
            new TimezoneType(ClientConfiguration.TimeZoneType.SYSTEM, "System"),
            new TimezoneType(ClientConfiguration.TimeZoneType.SPECIFY, "Other")
        };

        private void TagViewerSettings_Load(object sender, EventArgs e)
        {
            txtServiceAddress.Text = Configuration.Instance.Config.HostAddress;
            txtServicePort.Text = Configuration.Instance.Config.HostPort.ToString();
            // The stored interval must lie within 0 to 10000, or NumericUpDown throws when Value
            // is set.
            numStepInterval.Value = Configuration.Instance.Config.TimeInterval;

            // Setting SelectedIndex fires cmbRetrievalMode_SelectedIndexChanged, so a stored
            // ONCHANGE opens with the interval box disabled.
            switch (Configuration.Instance.Config.RetrievalMode)
            {
                case ConfigData.RetrievalType.INTERVALLED:
                    cmbRetrievalMode.SelectedIndex = 0;
                    break;
                case ConfigData.RetrievalType.ONCHANGE:
                    cmbRetrievalMode.SelectedIndex = 1;
                    break;
                case ConfigData.RetrievalType.INTERVALLED_ONCHANGE:
                    cmbRetrievalMode.SelectedIndex = 2;
                    break;
            }

            // Any format other than TABULAR shows as Tagged.
            if (Configuration.Instance.Config.ExportFormat == ConfigData.ExportFormatOption.TABULAR)
            {
                radExportTabular.Checked = true;
                radExportTagged.Checked = false;
            }
            else
            {
                radExportTabular.Checked = false;
                radExportTagged.Checked = true;
            }

            cmbExportViewerType.DataSource = ExportLimitation.KnownExportLimitationsText;

            // Matches on Viewer, the same field UpdateConfigFields writes back.
            foreach (var item in ExportLimitation.KnownExportLimitationsText)
            {
                if (item.Viewer == Configuration.Instance.Config.ExportViewerType)
                {
                    cmbExportViewerType.SelectedItem = item;
                    break;
                }
            }

            // Cultures are sorted by display name in a plain list, then copied into the
            // BindingList; "Undefined" is added after sorting so it always stays last.
            BindingList<UserCultureSelection> cultures = new BindingList<UserCultureSelection>();
            List<UserCultureSelection> tmp = new List<UserCultureSelection>();
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                tmp.Add(new UserCultureSelection(culture.IetfLanguageTag, culture.DisplayName));
            }
            tmp.Sort(new SortOnLanguageName());
            foreach(var item in tmp)
            {
                cultures.Add(item);
            }
            cultures.Add(new UserCultureSelection(null, "Undefined", true));
            cmbLanguage.DataSource = cultures;
            // index counts entries up to the first id equal to the stored language; a null stored
            // id matches "Undefined", so with 800 cultures before it the index ends at 800.
            int index = 0;
            foreach (var item in cultures)
            {
                if (item.CultureInfoId == Configuration.Instance.Config.UserLanguageId)
                    break;
                else
                    index += 1;
            }
            cmbLanguage.SelectedIndex = index;

            // Binding and selecting here fire cmbTimezoneType_SelectedIndexChanged, which shows or
            // hides the Other zone controls.
            cmbTimezoneType.DataSource = ClientZoneTypes;
            foreach (var item in ClientZoneTypes)
            {
                if (item.ClientTimeZoneType == Configuration.Instance.Config.TimeZoneUsed)
                {
                    cmbTimezoneType.SelectedItem = item;
                    if (item.ClientTimeZoneType == ClientConfiguration.TimeZoneType.SPECIFY)
                    {
                        cmbOtherTimeZone.Enabled = true;
                        cmbOtherTimeZone.Visible = true;
                        lblOtherZone.Visible = true;
                    }
                    break;
                }
            }

            // Ids are compared exactly, so a stored id absent from this machine's zones leaves
            // this loop without selecting anything.
            cmbOtherTimeZone.DataSource = System.TimeZoneInfo.GetSystemTimeZones();
            if (Configuration.Instance.Config.TimeZoneUsed == ClientConfiguration.TimeZoneType.SPECIFY)
            {
                for (int i = 0; i < cmbOtherTimeZone.Items.Count; i++)
                {
                    if ((cmbOtherTimeZone.Items[i] as System.TimeZoneInfo).Id == Configuration.Instance.Config.DefinedTimeZoneId)
                    {
                        cmbOtherTimeZone.SelectedIndex = i;
                        break;
                    }
                }
            }

            txtBooleanTrue.Text = Configuration.Instance.Config.BooleanTrueString;
            txtBooleanFalse.Text = Configuration.Instance.Config.BooleanFalseString;
            chkLogNotification.Checked = Configuration.Instance.Config.NotifyOnMachineLog;

            // Only writes the current culture's tag to the console; nothing on the form depends on
            // it.
            System.Console.WriteLine(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
        }

        /// <summary>
        /// Closes even after an invalid port, since UpdateConfigFields has already stored 18000
        /// then.
        /// </summary>
        private void btnSaveAndClose_Click(object sender, EventArgs e)
        {
            UpdateConfigFields();
            Close();
        }

        private void cmbTimezoneType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((TimezoneType)cmbTimezoneType.SelectedItem).ClientTimeZoneType == ClientConfiguration.TimeZoneType.SPECIFY)
            {
                cmbOtherTimeZone.Enabled = true;
                cmbOtherTimeZone.Visible = true;
                lblOtherZone.Visible = true;
            }
            else
            {
                cmbOtherTimeZone.Enabled = false;
                cmbOtherTimeZone.Visible = false;
                lblOtherZone.Visible = false;
            }
        }

        /// <summary>
        /// Index 1 is "On Change Only", the one mode that locks the interval box;
        /// UpdateConfigFields still saves its value.
        /// </summary>
        private void cmbRetrievalMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cmbRetrievalMode.SelectedIndex == 1)
            {
                numStepInterval.Enabled = false;
            }
            else
            {
                numStepInterval.Enabled = true;
            }
        }

        /// <summary>
        /// Pairs a time zone kind with the label the combo box shows through ToString.
        /// </summary>
        private struct TimezoneType
        {
            public ClientConfiguration.TimeZoneType ClientTimeZoneType;
            public string DisplayText;
            public TimezoneType(ClientConfiguration.TimeZoneType zonetype, string text)
            {
                ClientTimeZoneType = zonetype;
                DisplayText = text;
            }

            public override string ToString()
            {
                return DisplayText;
            }
        }

        /// <summary>
        /// CultureInfoId is the IETF tag written to UserLanguageId and CultureText the visible
        /// name; the three-argument constructor builds the "Undefined" entry.
        /// </summary>
        private struct UserCultureSelection
        {
            public string CultureInfoId;
            public string CultureText;
            public bool IsEmpty;

            public UserCultureSelection(string id, string text)
            {
                CultureInfoId = id;
                CultureText = text;
                IsEmpty = false;
            }

            public UserCultureSelection(string id, string text, bool empty)
            {
                CultureInfoId = id;
                CultureText = text;
                IsEmpty = empty;
            }

            public override string ToString()
            {
                return CultureText;
            }
        }

        /// <summary>
        /// Orders entries by visible name with string.CompareTo, which uses the current culture's
        /// comparison rules.
        /// </summary>
        private class SortOnLanguageName : System.Collections.Generic.IComparer<UserCultureSelection>
        {
            public int Compare(UserCultureSelection x, UserCultureSelection y)
            {
                return x.CultureText.CompareTo(y.CultureText);
            }
        }
    }
}
