/*
 * Holds fixed name strings, grouped by prefix into data-logger, parameter and Wi-Fi entries.
 * Because they are static readonly rather than const, other assemblies read their values at run
 * time instead of copying them in.
 */
namespace com.callevio.joy.datalogger
{
    public class IDLNames
    {
        public static readonly string DL_STATUS = "DL_Status";
        public static readonly string DL_PN = "DL_PN";
        public static readonly string DL_ACCEL = "DL_Accelerometer";
        public static readonly string DL_TEMP = "DL_Temperature";
        /// <summary>
        /// The field names start with DL_, but these values start with RTC_; only the value is seen
        /// at run time.
        /// </summary>
        public static readonly string DL_RX_UTC = "RTC_UTC_RX";
        public static readonly string DL_TX_UTC = "RTC_UTC_TX";
        public static readonly string DL_RX_LOCAL = "RTC_Local_RX";
        public static readonly string DL_TX_LOCAL = "RTC_Local_TX";

        public static readonly string PARAM_TIME = "Parameter_Time";
        public static readonly string PARAM_DATE = "Parameter_Date";
        public static readonly string PARAM_SN = "Parameter_SN";

        public static readonly string WIFI_CONNECTED_APN = "Wifi_Connected_APN";
        public static readonly string WIFI_STATS = "Wifi_Stats";
    }
}
