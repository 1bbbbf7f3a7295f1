/*
 * Keeps one shared controller that collects error and warning messages and a log of output text,
 * held in lists a user interface can bind to. Every reported error and warning is stored, while
 * ActiveMessages holds a numbered view of only the kinds currently enabled. Changing ErrorEnabled
 * or WarningEnabled rebuilds that view through RedrawMessages, with warnings placed first and
 * errors after them. New messages are added to the end of the view instead. Output text is added
 * with AppendOutput and cleared with ClearOutput, and both notify subscribers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using log4net;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// 전체 에러와 경고 메시지를 관리하는 객체
    /// </summary>
    public sealed class InfoController
    {
        public event ErrorEventHandler ErrorOccured;
        public event OutputMessageAppendedHandler OutputMessageAppended;
        public event OutputMessageClearHandler OutputMessageClear;
        /// <summary>
        /// These flags decide which stored messages appear in ActiveMessages; both start enabled.
        /// </summary>
        bool _ErrorEnabled = true;

        bool _WarningEnabled = true;

        /// <summary>
        /// Starts disabled, and unlike the other two flags its setter does not rebuild
        /// ActiveMessages.
        /// </summary>
        bool _InformationEnabled = false;

        public bool InformationEnabled
        {
            get { return _InformationEnabled; }
            set { _InformationEnabled = value; }
        }

        BindingList<string> _OutputMessages = new BindingList<string>();
        /// <summary>
        /// Each entry's No is the list count just before it was added, which is its index at that
        /// moment.
        /// </summary>
        BindingList<MessageDetails> _ActiveMessages = new BindingList<MessageDetails>();
        List<ErrorMessage> _ErrorMessages = new List<ErrorMessage>();
        List<WarningMessage> _WarningMessages = new List<WarningMessage>();

        public BindingList<string> OutputMessages
        {
            get { return _OutputMessages; }
        }
        public BindingList<MessageDetails> ActiveMessages
        {
            get { return _ActiveMessages; }
        }

        public List<ErrorMessage> ErrorMessages
        {
            get { return _ErrorMessages; }
        }

        public List<WarningMessage> WarningMessages
        {
            get { return _WarningMessages; }
        }
        public bool ErrorEnabled
        {
            get { return _ErrorEnabled; }
            set
            {
                _ErrorEnabled = value;
                // Any assignment, even of the same value, clears and rebuilds the whole active
                // list.
                RedrawMessages();
            }
        }

        public bool WarningEnabled
        {
            get { return _WarningEnabled; }
            set {
                _WarningEnabled = value;
                RedrawMessages();
            }
        }

        /// <summary>
        /// Clearing first keeps entries from being listed twice. Warnings take the lowest numbers:
        /// two warnings and one error become No 0 and 1, then 2.
        /// </summary>
        protected void RedrawMessages()
        {
            _ActiveMessages.Clear();
            MessageDetails MD;
            if (_WarningEnabled)
            {
                foreach (WarningMessage warning in _WarningMessages)
                {
                    MD = new MessageDetails();
                    MD.Description = warning.Description;
                    MD.Variable = warning.Variable;
                    MD.Message = warning.Message;
                    MD.No = _ActiveMessages.Count;
                    _ActiveMessages.Add(MD);
                }
            }
            if (_ErrorEnabled)
            {
                foreach (ErrorMessage error in _ErrorMessages)
                {
                    MD = new MessageDetails();
                    MD.Description = error.Description;
                    MD.Variable = error.Variable;
                    MD.Message = error.Message;
                    MD.No = _ActiveMessages.Count;
                    _ActiveMessages.Add(MD);
                }
            }
        }
        public static InfoController Instance
        {
            get
            {
                return _ErrorController;
            }
        }

        /// <summary>
        /// The constructor is private, so the Instance property is the only way to get a
        /// controller.
        /// </summary>
        private InfoController()
        {
        }

        /// <summary>
        /// The error is stored even while errors are hidden, so enabling them later brings it into
        /// the view. A hidden error adds nothing to ActiveMessages, so the next entry's number does
        /// not skip.
        /// </summary>
        public void NewErrorOccured(ErrorMessage err)
        {
            _ErrorMessages.Add(err);
            MessageDetails MD = new MessageDetails();
            MD.Description = err.Description;
            MD.Variable = err.Variable;
            MD.Message = err.Message;
            MD.No = _ActiveMessages.Count;
            if(ErrorEnabled)
            {
                _ActiveMessages.Add(MD);
            }
            // Subscribers are told of every error, whatever ErrorEnabled is set to.
            if (ErrorOccured != null) ErrorOccured(err);
        }

        /// <summary>
        /// Stores and numbers a warning the same way as an error, but raises no event.
        /// </summary>
        public void NewWarningOccured(WarningMessage err)
        {
            _WarningMessages.Add(err);
            MessageDetails MD = new MessageDetails();
            MD.Description = err.Description;
            MD.Variable = err.Variable;
            MD.Message = err.Message;
            MD.No = _ActiveMessages.Count;
            if (WarningEnabled) _ActiveMessages.Add(MD);
        }

        public void AppendOutput(string msg)
        {
            _OutputMessages.Add(msg);
            if (OutputMessageAppended != null)
            {
                OutputMessageAppended(msg);
            }
        }
        public void ClearOutput()
        {
            _OutputMessages.Clear();
            if(OutputMessageClear != null) OutputMessageClear();
        }
        /// <summary>
        /// Empties the output list without raising OutputMessageClear.
        /// </summary>
        public void ClearOutputRequested()
        {
            _OutputMessages.Clear();
        }
        /// <summary>
        /// Empties the active view and the stored errors. Stored warnings are kept, so a later
        /// rebuild shows them again.
        /// </summary>
        public void ClearAll()
        {
            _ActiveMessages.Clear();
            _ErrorMessages.Clear();
        }
        public void Refresh()
        {
            if(ErrorEnabled)
            {

            }
            if (WarningEnabled)
            {

            }
            if (InformationEnabled)
            {
                
            }
        }

        /// <summary>
        /// Created once when the class is initialised, and returned by Instance.
        /// </summary>
        private static readonly InfoController _ErrorController = new InfoController();
    }
}
