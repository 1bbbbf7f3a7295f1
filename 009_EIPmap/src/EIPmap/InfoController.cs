/*
 * Collects error and warning messages, plus free-text output, for the user interface through one
 * shared instance. Every error and warning goes into a full history list, and a BindingList of
 * MessageDetails rows shows only the kinds whose flag is on. Turning a flag on or off rebuilds
 * that list from the histories. Output text lives in its own BindingList, and events let other
 * code react to new errors and to output being added or cleared.
 */
namespace EIPmap
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;

    public sealed class InfoController
    {
        /// <summary>
        /// Created once during the class's static initialization; Instance always returns this
        /// object.
        /// </summary>
        private static readonly InfoController _ErrorController = new InfoController();
        private bool _ErrorEnabled = true;
        private bool _WarningEnabled = true;
        private BindingList<string> _OutputMessages = new BindingList<string>();
        /// <summary>
        /// Filtered view for the interface; the two history lists below stay complete whatever the
        /// flags are.
        /// </summary>
        private BindingList<MessageDetails> _ActiveMessages = new BindingList<MessageDetails>();
        private List<ErrorMessage> _ErrorMessages = new List<ErrorMessage>();
        private List<WarningMessage> _WarningMessages = new List<WarningMessage>();

        public event ErrorEventHandler ErrorOccured;

        public event OutputMessageAppendedHandler OutputMessageAppended;

        public event OutputMessageClearHandler OutputMessageClear;

        public bool ErrorEnabled
        {
            get
            {
                return _ErrorEnabled;
            }
            set
            {
                _ErrorEnabled = value;
                RedrawMessages();
            }
        }

        public bool WarningEnabled
        {
            get
            {
                return _WarningEnabled;
            }
            set
            {
                _WarningEnabled = value;
                RedrawMessages();
            }
        }

        /// <summary>
        /// Rebuilds the view with warnings first and then errors, renumbering from zero. With two
        /// warnings, one error and both flags on, the warnings get 0 and 1 and the error gets 2;
        /// with warnings off, the error gets 0. Rows added one at a time appear in arrival order,
        /// so a rebuild can reorder them.
        /// </summary>
        protected void RedrawMessages()
        {
            _ActiveMessages.Clear();
            if(_WarningEnabled)
            {
                foreach (WarningMessage wrnmsg in _WarningMessages)
                {
                    MessageDetails md = new MessageDetails();
                    md.Description = wrnmsg.Description;
                    md.Variable = wrnmsg.Variable;
                    md.Assembly = wrnmsg.Assembly;
                    md.No = _ActiveMessages.Count;
                    _ActiveMessages.Add(md);
                }
            }
            if (_ErrorEnabled)
            {
                foreach (ErrorMessage wrnmsg in _ErrorMessages)
                {
                    MessageDetails md = new MessageDetails();
                    md.Description = wrnmsg.Description;
                    md.Variable = wrnmsg.Variable;
                    md.Assembly = wrnmsg.Assembly;
                    md.No = _ActiveMessages.Count;
                    _ActiveMessages.Add(md);
                }
            }
        }

        public bool InformationEnabled
        {
            get;
            set;
        }

        public BindingList<string> OutputMessages
        {
            get
            {
                return _OutputMessages;
            }
        }

        public BindingList<MessageDetails> ActiveMessages
        {
            get
            {
                return _ActiveMessages;
            }
        }

        public List<ErrorMessage> ErrorMessages
        {
            get
            {
                return _ErrorMessages;
            }
        }

        public List<WarningMessage> WarningMessages
        {
            get
            {
                return _WarningMessages;
            }
        }

        private Thread Creator;
        /// <summary>
        /// Private so the only instance is the static one; it records the thread that runs this
        /// constructor.
        /// </summary>
        private InfoController()
        {
            Creator = Thread.CurrentThread;
        }

        public static InfoController Instance
        {
            get
            {
                return _ErrorController;
            }
        }

        /// <summary>
        /// Always stores the error in the history and adds a row only while errors are shown. It
        /// raises ErrorOccured whether or not the row was shown.
        /// </summary>
        public void NewErrorOccured(ErrorMessage err)
        {
            _ErrorMessages.Add(err);
            MessageDetails md = new MessageDetails();
            md.Description = err.Description;
            md.Variable = err.Variable;
            md.Assembly = err.Assembly;
            md.No = _ActiveMessages.Count;
            if (ErrorEnabled)
            {
                _ActiveMessages.Add(md);
            }
            if (ErrorOccured != null)
            {
                ErrorOccured(err);
            }
        }

        /// <summary>
        /// Same steps as NewErrorOccured but for warnings and the warning flag, with no event
        /// raised.
        /// </summary>
        public void NewWarningOccured(WarningMessage err)
        {
            _WarningMessages.Add(err);
            MessageDetails md = new MessageDetails();
            md.Description = err.Description;
            md.Variable = err.Variable;
            md.Assembly = err.Assembly;
            md.No = _ActiveMessages.Count;
            if (WarningEnabled)
            {
                _ActiveMessages.Add(md);
            }
        }

        public void AppendOutput(string msg)
        {
            _OutputMessages.Add(msg);
            if (OutputMessageAppended != null)
            {
                OutputMessageAppended(msg);
            }
        }

        /// <summary>
        /// Clears the text, then raises OutputMessageClear with no arguments.
        /// </summary>
        public void ClearOutput()
        {
            _OutputMessages.Clear();
            
            if (OutputMessageClear != null)
            {
                OutputMessageClear();
            }
        }

        /// <summary>
        /// Clears the text without raising OutputMessageClear, so a handler of that event can call
        /// it without raising the event again.
        /// </summary>
        public void ClearOutputRequested()
        {
            _OutputMessages.Clear();
        }

        /// <summary>
        /// Empties the view and both history lists but leaves the output text alone, and raises no
        /// event.
        /// </summary>
        public void ClearAll()
        {
            _ActiveMessages.Clear();
            _ErrorMessages.Clear();
            _WarningMessages.Clear();
        }

        public void Refresh()
        {
            bool error = this.ErrorEnabled;
            bool warning = this.WarningEnabled;
            bool info = this.InformationEnabled;
        }
    }

}
