/*
 * Serializable result of one script test run on one machine. It names the machine and test by
 * strings rather than ids, and records the send, receive and run times along with the return code
 * and message.
 */
using System;

namespace DiagnosticSharedModels.Objects
{
    [Serializable]
    public class ScriptTestResult : Model
    {
        public String MachineType { get; set; }

        public String MachineModel { get; set; }

        public String MachineSerial { get; set; }
        public String ScriptTestName { get; set; }
        public String ScriptTestParams { get; set; }

        /// <summary>
        /// The times are nullable so that a result can exist before it is received or run. SendTime
        /// is an auto-property and, unlike ReceivedTime and RunTime, does not call
        /// NotifyPropertyChanged.
        /// </summary>
        public DateTime? SendTime { get; set; }

        DateTime? received_time;
        public DateTime? ReceivedTime
        {
            get
            {
                return received_time;
            }
            set
            {
                received_time = value;
                NotifyPropertyChanged("ReceivedTime");
            }
        }

        DateTime? run_time;
        public DateTime? RunTime
        {
            get
            {
                return run_time;
            }
            set
            {
                run_time = value;
                NotifyPropertyChanged("RunTime");
            }
        }

        /// <summary>
        /// ReturnCode is an auto-property with no NotifyPropertyChanged call, whereas ReturnMessage
        /// does make that call.
        /// </summary>
        public int ReturnCode { get; set; }

        String return_message;
        public String ReturnMessage
        {
            get
            {
                return return_message;
            }
            set
            {
                return_message = value;
                NotifyPropertyChanged("ReturnMessage");
            }
        }
    }
}
