/*
 * Holds connection, logging-switch, interval and directory settings as strings plus a string
 * array, and renders most of them as labelled text through ToString.
 */
namespace SurfaceLogging.Models
{
    public class ConfigModel
    {
        public string Server_Ip { set; get; }
        public string Server_Port { set; get; }
        public string UserName { set; get; }
        public string Password { set; get; }
        public string DataLogging { set; get; }
        public string ParameterLogging { set; get; }
        public string AlarmLogging { set; get; }
        public string ClientLogging { set; get; }
        /// <summary>
        /// Intervals and logging switches are kept as text, so callers must parse them; nothing
        /// here checks their format.
        /// </summary>
        public string DataLogInterval { set; get; }
        public string ParameterLogInterval { set; get; }
        public string AlarmLogInterval { set; get; }
        public string InitialDir { set; get; }
        public string DataDir { set; get; }
        public string MachineConfigDir { get; set; }
        public string ParameterDir { set; get; }
        public string AlarmDir { set; get; }
        public string ClientDir { set; get; }
        /// <summary>
        /// No default is assigned, so this stays null until set.
        /// </summary>
        public string[] ExclusionList { set; get; }
        public override string ToString()
        {
            // Joins one label-value pair per line with newlines, and a null property concatenates
            // as empty text; ClientLogging, InitialDir and ExclusionList are not included.
            return "Server Ip " + Server_Ip + "\nServer Port " + Server_Port + "\nUserName " + UserName + "\nPassword " + Password
                + "\nDataLogging " + DataLogging + "\nParameterLogging " + ParameterLogging + "\nAlarmLogging " + AlarmLogging
                + "\nDataLogInterval " + DataLogInterval + "\nParameterLogInterval " + ParameterLogInterval + "\nAlarmLogInterval " + AlarmLogInterval  
                + "\nDataDir " + DataDir + "\nMachineConfigDir " + MachineConfigDir + "\nParameterDir " + ParameterDir + "\nAlarmDir " + AlarmDir + "\nClientDir " + ClientDir; 

        }
    }
}
