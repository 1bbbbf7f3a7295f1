/*
 * Lists the project's versions, sorted, with the last one preselected, and on Create builds a new
 * version from the selected one. The new version gets the selected version's CAN speeds and Clone
 * copies of its messages, conversion tags and config entries. It is then appended to the project's
 * list, reported through VersionMessageAdded, and the dialog closes. HighestVersionMessage tracks
 * the last version placed in the combo box.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using com.callevio.joy.can;
using com.callevio.joy.project;
using com.callevio.joy.tag;


namespace com.callevio.joy.gui
{
    public partial class FormNewVersioning : Form
    {
        private static readonly Regex VersionNotationRegex = new Regex("(\\d+.\\d+.\\d+)");

        private JoyProject activeProject;

        public JoyProject ActiveProject 
        { 
            get { return activeProject; }
            set { activeProject = value; }
        }

        /// <summary>
        /// Raised with the new version after it has been added to the project and the combo box,
        /// just before the dialog closes.
        /// </summary>
        public event VersionedMessage_Added VersionMessageAdded;
        private VersionedMessage highestVersionMessage;

        public VersionedMessage HighestVersionMessage
        {
            get { return highestVersionMessage; }
            set { highestVersionMessage = value; }
        }

        public FormNewVersioning(JoyProject project)
        {
            InitializeComponent();
            // The project must be assigned before CheckAndSort runs, because CheckAndSort reads
            // ActiveProject.
            ActiveProject = project;

            CheckAndSort();
        }

        private void CheckAndSort()
        {
            comboBasedOnVersion.Items.Clear();

            // With no version list the combo box stays empty, so Create finds no selected item and
            // asks the user to select a version.
            if (ActiveProject.MachineVersioning != null)
            {
                // Sorts the project's own list in place, so the loop leaves HighestVersionMessage
                // set to whichever entry the comparer puts last.
                ActiveProject.MachineVersioning.Sort(new CompareMachineVersioning());
                foreach (VersionedMessage vm in ActiveProject.MachineVersioning)
                {
                    comboBasedOnVersion.Items.Add(vm);
                    HighestVersionMessage = vm;
                }

                // Preselects that last entry; an empty list gives -1, which leaves nothing
                // selected.
                comboBasedOnVersion.SelectedIndex = comboBasedOnVersion.Items.Count - 1;
            }
        }

        /// <summary>
        /// Creates a new version from the selected one. The dialog closes only on success, so
        /// each error message leaves it open for another try.
        /// </summary>
        private void btnBaseOnCreate_Click(object sender, EventArgs e)
        {
            VersionedMessage vm = comboBasedOnVersion.SelectedItem as VersionedMessage;

            string version = txtVersionTag.Text;

            if (string.IsNullOrEmpty(version))
            {
                MessageBox.Show("Please enter a valid version tag.");
            }
            else if (vm == null)
            {
                MessageBox.Show("Please select a version to base the new one on.");
            }
            else
            {

                // The check is exact string equality, so "1.0.0" and "1.0.0 " count as different
                // tags.
                bool isUnique = true;
                if (ActiveProject != null)
                {
                    foreach (VersionedMessage vms in ActiveProject.MachineVersioning)
                    {
                        if (vms.Version == version)
                        {
                            isUnique = false;
                            break;
                        }
                    }
                }

                if (!isUnique)
                {
                    MessageBox.Show("Specified tag version is already in use.");
                }
                else
                {
                    // The new version gets a fresh Guid and its own CANConfig, so neither is
                    // shared with the source version.
                    VersionedMessage nvm = new VersionedMessage(version);
                    nvm.VersionId = Guid.NewGuid();
                    nvm.CANConfiguration = new CANConfig();
                    nvm.CANConfiguration.CAN0Speed = vm.CANConfiguration.CAN0Speed;
                    nvm.CANConfiguration.CAN1Speed = vm.CANConfiguration.CAN1Speed;

                    ActiveProject.MachineVersioning.Add(nvm);
                    // Each message, conversion tag and config entry goes in as its own Clone
                    // rather than as the source object.
                    foreach (CANMessage m in vm.Messages)
                    {
                        CANMessage x = (CANMessage)m.Clone();
                        Console.WriteLine("TypeOf instance: {0}", m.GetType());
                        nvm.Messages.Add((CANMessage)m.Clone());
                    }

                    foreach (TagConversionVariable var in vm.ConversionTags)
                    {
                        nvm.ConversionTags.Add((TagConversionVariable)var.Clone());
                    }

                    foreach (BaseConfigEntry bce in vm.CANConfiguration.ConfigEntries)
                    {
                        nvm.CANConfiguration.ConfigEntries.Add((BaseConfigEntry)bce.Clone());
                    }

                    // Adding the new version here also makes it the highest version.
                    comboBasedOnVersion.Items.Add(nvm);
                    HighestVersionMessage = nvm;

                    if (VersionMessageAdded != null)
                        VersionMessageAdded(nvm);

                    Close();
                }
            }
        }

        private void comboBasedOnVersion_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
