using System.Collections.Generic;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.tag;
namespace com.callevio.joy.project
{
    public sealed class ProjectController
    {
        /// <summary>
        /// Single shared instance, created eagerly when the type is first used; the constructor is
        /// private, so Get() is the only way to reach it.
        /// </summary>
        private static readonly ProjectController _Instance = new ProjectController();

        // An event fires when a save is required or not
        public event ProjectSaveRequired_Handler ProjectSaveRequired;
        // An event to signal changes in a message
        public event CANMessageChanged MessageChange;
        // An event to signal changes in a message variable
        public event CANMessageVariableChanged MessageVariableChange;
        // An event to signal changes in the machine active versions
        public event MachineVersion_Changed MachineActiveVersionChange;
        // An event for the active project change
        public event ActiveProject_Changed ActiveProjectChange;
        // An event for the cleared list of messages
        public event MessageListChangedHandler MessageListCleared;
        // An event fires whenever a new element has been selected
        public event TreeNodeSelectedChangedHandler TreeNodeSelectedChange;

        // Keeps track whether a save on the project is required (data changes).
        private bool _SaveRequired = false;
        public bool SaveRequired
        {
            get { return _SaveRequired; }
            // The event fires on every assignment, even when the value is unchanged, so listeners
            // may see repeated true or false notifications.
            set
            {
                _SaveRequired = value;
                // Someone is listening, then notify the listeners
                if (ProjectSaveRequired != null)
                    ProjectSaveRequired(_SaveRequired);
            }
        } // property SaveRequired

        // Construction
        private ProjectController()
        {
            Messages = new List<CANMessage>();
            // Assigned through the property, so ProjectSaveRequired fires here too; no handler can
            // be attached yet, so nothing is raised.
            SaveRequired = false;
        }

        // Getter function Singleton
        public static ProjectController Get()
        {
            return _Instance;
        }

        // Notify method to alert any interested classes about changes in the currently selected element
        public void NotifySelectedTreeNodeChanged(TreeNode node)
        {
            if (TreeNodeSelectedChange != null)
                TreeNodeSelectedChange(node);
        }

        // Notify method to alert any interested classes about changes in a message
        public void NotifyMessageChange(CANMessage msg)
        {
            // Any message edit marks the project dirty before listeners run, so handlers already
            // see SaveRequired as true.
            SaveRequired = true;
            if (MessageChange != null)
                MessageChange(msg);
        }

        // Notify method to alert any interested classes about changes in a message variable
        public void NotifyMessageVariableChange(CANMessageVariable variable)
        {
            SaveRequired = true;
            if (MessageVariableChange != null)
                MessageVariableChange(variable);
        }

        // Notify method to alert any interested classes about changes in the machine's active message version
        public void NotifyMachineActiveVersionChanged(VersionedMessage activeMessages)
        {
            if (MachineActiveVersionChange != null)
            {
                MachineActiveVersionChange(activeMessages);
            }
        }

        // Clears all messages in the list for rebuilding
        public void ClearMessages()
        {
            // The list is cleared in place and the same instance is passed to listeners, so anyone
            // holding a reference sees it empty.
            Messages.Clear();
            if (MessageListCleared != null)
                MessageListCleared(Messages);
        }

        // Returns or sets a list of all joy messages. This list includes variables that are present
        // in multiple versions of the same message.
        public List<CANMessage> Messages { get; set; }

        // Returns or sets a list of all tag conversion variables
        public List<TagConversionVariable> Tags { get; set; }

        /// <summary>
        /// Tags is never assigned in this class and stays null until a caller sets it.
        /// </summary>
        private JoyProject _ActiveProject;

        public JoyProject ActiveProject
        {
            get { return _ActiveProject; }
            set {
                // A null assignment is ignored silently, so the previous project and message list
                // remain active.
                if (value == null)
                    return;
                _ActiveProject = value;
                // Messages becomes the first machine version's list itself, not a copy, so edits
                // through Messages change the project. This throws if MachineVersioning is empty.
                Messages = _ActiveProject.MachineVersioning[0].Messages;

                if (ActiveProjectChange != null)
                {
                    ActiveProjectChange(_ActiveProject);
                } // if someone is listening
            }
        } // property ActiveProject

        public void Initialize()
        {
            // NOOP
        }
    } // class ProjectController
}
