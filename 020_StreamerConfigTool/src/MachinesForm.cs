/*
 * Provides machine-picker dialogs backed by the DataLogger service. The protected base constructor
 * builds a three-column list, filled from DataloggerClient.Instance.GetMachines when the form
 * loads, plus an action button and a Close button. Each public constructor labels the action
 * button and attaches its own handler. The handler reads the one selected row through Selected,
 * calls the service with its type, model and serial, and closes the form only on success; a
 * failure shows a message box and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using com.callevio.joy.LibJoyEIP.can;
using com.callevio.joy.project;
using Joy.TagDefinition.Client.data;
using WCF;

namespace StreamerConfigTool
{
    /// <summary>
    /// Picks a machine known to the DataLogger service and imports from it: its CAN definition
    /// into ProjectController (canMode), or its peers.xml into Temp_data\tempfile.xml, where
    /// Form1 reads it.
    /// </summary>
    public class MachinesForm : Form
    {
        protected ListView lvwMachines;
        protected Button btnOK;
        private bool canMode;
        // where Form1 reads the imported peers
        private static readonly string TempFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/JOY/Datalogger/Temp_data/tempfile.xml";

        /// <summary>
        /// Chains to the protected constructor first, so the list and the button exist before they
        /// are labelled and wired here.
        /// </summary>
        public MachinesForm(bool canMode) : this()
        {
            this.canMode = canMode;
            Text = canMode ? "Import CAN definition" : "Import peers";
            btnOK.Text = "Import";
            btnOK.Click += btnImport_Click;
        }

        protected MachinesForm()
        {
            ClientSize = new Size(420, 300);
            StartPosition = FormStartPosition.CenterParent;
            lvwMachines = new ListView { Location = new Point(12, 12), Size = new Size(396, 240), View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            lvwMachines.Columns.Add("Type", 130);
            lvwMachines.Columns.Add("Model", 130);
            lvwMachines.Columns.Add("Serial", 130);
            btnOK = new Button { Location = new Point(12, 264), Width = 90 };
            Button btnClose = new Button { Location = new Point(108, 264), Width = 90, Text = "Close" };
            btnClose.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { lvwMachines, btnOK, btnClose });
            // Machines are fetched when the form loads rather than in the constructor; a service
            // failure shows its message and leaves the list empty.
            Load += (s, e) =>
            {
                try
                {
                    foreach (Machine m in DataloggerClient.Instance.GetMachines())
                        lvwMachines.Items.Add(new ListViewItem(new[] { m.Type, m.Model, m.Serial }));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            };
        }

        /// <summary>
        /// Type, model and serial of the chosen machine, or null when none is chosen.
        /// </summary>
        protected string[] Selected()
        {
            // MultiSelect is off, so the count is 0 or 1; with no selection, the handlers return
            // and the dialog stays open.
            if (lvwMachines.SelectedItems.Count != 1)
                return null;
            ListViewItem i = lvwMachines.SelectedItems[0];
            // The sub-item order follows the columns added in the constructor: type, model,
            // serial.
            return new[] { i.SubItems[0].Text, i.SubItems[1].Text, i.SubItems[2].Text };
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            string[] m = Selected();
            if (m == null)
                return;
            try
            {
                DataloggerClient client = DataloggerClient.Instance;
                if (canMode)
                {
                    // The service returns bytes but the importer reads from a path, so the
                    // definition passes through a temporary file that is deleted after the import.
                    string file = Path.GetTempFileName();
                    File.WriteAllBytes(file, client.GetCanDefinition(m[0], m[1], m[2]));
                    CANDefinition c = new CANDefinitionImporter().FromCANDefinitionFile(file);
                    File.Delete(file);
                    // Replaces the active project with a new empty one, then fills in its messages
                    // and lookups from the imported definition.
                    ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
                    ProjectController.Get().Messages = c.ProjectCANMessages;
                    ProjectController.Get().ActiveProject.Lookups = c.Lookups;
                }
                else
                {
                    // Creates Temp_data if it is missing; WriteAllBytes overwrites any earlier
                    // import.
                    Directory.CreateDirectory(Path.GetDirectoryName(TempFile));
                    File.WriteAllBytes(TempFile, client.GetPeerDefinition(m[0], m[1], m[2]));
                }
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Import Failed\r\n" + ex.Message);
            }
        }
    }

    /// <summary>
    /// Picks a machine and uploads the given peers.xml to the DataLogger service for it.
    /// </summary>
    public class MachinesExpForm : MachinesForm
    {
        /// <summary>
        /// Read only when Export is clicked, so a file that is missing at that time is reported as
        /// "Export Failed".
        /// </summary>
        private string peersXmlPath;

        /// <summary>
        /// Implicitly runs the protected base constructor, which attaches no handler, so only
        /// btnExport_Click runs on the button.
        /// </summary>
        public MachinesExpForm(string peersXmlPath)
        {
            this.peersXmlPath = peersXmlPath;
            Text = "Export peers";
            btnOK.Text = "Export";
            btnOK.Click += btnExport_Click;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            string[] m = Selected();
            if (m == null)
                return;
            try
            {
                DataloggerClient.Instance.UploadPeers_M(File.ReadAllBytes(peersXmlPath), m[0], m[1], m[2]);
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Export Failed\r\n" + ex.Message);
            }
        }
    }
}
