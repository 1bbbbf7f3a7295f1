/*
 * Keeps one process-wide controller through which the EIP views share the CAN messages, the
 * assemblies, the save-required flag and the keyboard state. Assigning ActiveProject points
 * Messages and Assemblies at that project's lists and then raises ActiveProjectChanged, so
 * listeners read the new lists. Keyboard character changes reach the views as ShortcutKeyPressed
 * only while Ctrl is held. Tree selection changes are relayed through
 * NotifySelectedTreeNodeChanged to every subscriber.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.project;
using com.callevio.joy.LibJoyEIP.eip;

namespace com.callevio.joy.eip.project
{
    /// <summary>
    /// The EIP twin of ProjectController: one shared instance holding the active EIP project and
    /// telling the views about changes.
    /// </summary>
    public sealed class EIPProjectController
    {
        /// <summary>
        /// Created eagerly when the type is initialized; the constructor is private, so Get hands
        /// out only this instance.
        /// </summary>
        private static readonly EIPProjectController _Instance = new EIPProjectController();

        public event ProjectSaveRequired_Handler ProjectSaveRequired;
        public event TreeNodeSelectedChangedHandler TreeNodeSelectedChange;
        public event EIPProjectEvent_Handler ActiveProjectChanged;
        public event EIPProjectEvent_Handler AddAssemblyPressed;
        public event EIPProjectEvent_Handler UndoAction;
        // Raised for a letter key while Ctrl is held; the views read KeyBoard to see which.
        public event EIPProjectEvent_Handler ShortcutKeyPressed;

        private bool _SaveRequired = false;
        public bool SaveRequired
        {
            get { return _SaveRequired; }
            // Raises ProjectSaveRequired on every assignment, even when the value does not change,
            // so setting false after a save also reaches listeners.
            set
            {
                _SaveRequired = value;
                if (ProjectSaveRequired != null)
                    ProjectSaveRequired(_SaveRequired);
            }
        }

        public KeyboardStatus KeyBoard { get; private set; }

        public List<CANMessage> Messages { get; set; }

        public List<Assembly> Assemblies { get; private set; }

        private EIPProjectController()
        {
            Messages = new List<CANMessage>();
            Assemblies = new List<Assembly>();
            KeyBoard = new KeyboardStatus();
            // The keyboard subscription is made once here and lasts as long as the shared instance
            // does.
            KeyBoard.CharacterKeyChange += new KeyBoardStatusChange_Handler(KeyBoard_CharacterKeyChange);
        }

        public static EIPProjectController Get()
        {
            return _Instance;
        }

        private void KeyBoard_CharacterKeyChange()
        {
            if (KeyBoard.IsCtrlPressed() && ShortcutKeyPressed != null)
                ShortcutKeyPressed();
        }

        public void NotifySelectedTreeNodeChanged(TreeNode node)
        {
            if (TreeNodeSelectedChange != null)
                TreeNodeSelectedChange(node);
        }

        private EIPProject _ActiveProject;
        public EIPProject ActiveProject
        {
            get { return _ActiveProject; }
            set
            {
                _ActiveProject = value;
                // The controller's lists are the project's own, so edits through them change the
                // project.
                if (_ActiveProject != null)
                {
                    // Until a non-null project is set, these stay the empty lists made in the
                    // constructor; assigning null keeps whichever lists were last set.
                    Messages = _ActiveProject.ProjectCANMessages;
                    Assemblies = _ActiveProject.ProjectEIPMessages;
                }
                // Raised after the lists are swapped, and also when the new value is null.
                if (ActiveProjectChanged != null)
                    ActiveProjectChanged();
            }
        }
    }
}
