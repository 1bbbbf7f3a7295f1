/*
 * Holds a machine's network, CAN bus, time-zone, NTP, FTP and logging settings as a flat set of
 * public string properties. Nothing here parses, validates or defaults a value, so each property
 * starts null. Ports, speeds, addresses and on/off flags all stay as text until a caller converts
 * them. Related settings, such as an IP and its DNS counterpart, are independent fields with no
 * rule tying them together.
 */
using System;
namespace SurfaceLogging.Models
{
    public class MachineConfigurationModel
    {
        /// <summary>
        /// The W_ group carries its own IP address, subnet mask, gateway and DNS, separate from the
        /// matching E_ fields further down.
        /// </summary>
        public string W_SSID { get; set; }
        public string W_Security_Type { get; set; }
        public string W_Encryption_Type { get; set; }
        public string W_EAP_Timeout { get; set; }
        public string W_EAP_ServerIP { get; set; }
        public string W_EAP_Port { get; set; }
        public string W_Encryption_Key { get; set; }
        public string W_Key { get; set; }
        public string W_IP_Address { get; set; }
        public string W_Subnet_mask { get; set; }
        public string W_Gateway { get; set; }
        public string W_Min_Speed { get; set; }
        /// <summary>
        /// Mirrors the W_ address fields for the E_ group; nothing keeps the two sets consistent
        /// with each other.
        /// </summary>
        public string E_IP_Address { get; set; }
        public string E_Subnet_mask { get; set; }
        public string E_Gateway { get; set; }
        public string E_Link_Speed { get; set; }
        public string E_Link_Duplex { get; set; }
        /// <summary>
        /// CAN speeds are plain text; no unit or allowed range is enforced here.
        /// </summary>
        public string CAN1_Speed { get; set; }
        public string CAN2_Speed { get; set; }
        public string Allow_Network_Adjust { get; set; }
        /// <summary>
        /// TimeZone and TimeZone_id are set independently, so a caller changing one must update the
        /// other to keep them matching.
        /// </summary>
        public string TimeZone { get; set; }
        public string TimeZone_id { get; set; }
        public string M_Type { get; set; }
        public string M_Serial { get; set; }
        public string M_Model { get; set; }
        /// <summary>
        /// FTP and NTP each have both an IP and a DNS field; this class does not decide which one
        /// takes precedence.
        /// </summary>
        public string FTP_IP { get; set; }
        public string NTP_IP { get; set; }
        public string E_DNS { get; set; }
        public string W_DNS { get; set; }
        public string FTP_User { get; set; }
        public string FTP_Pass { get; set; }
        public string FTP_Mode { get; set; }
        public string FTP_DNS { get; set; }
        public string FTPPort { get; set; }
        public string NTP_DNS { get; set; }
        public string ServerIP { get; set; }
        #region New Parameters
        /// <summary>
        /// The _Active and _Enabled properties in this region hold flags as text, and their
        /// accepted values are not defined in this class.
        /// </summary>
        public string Parameter_Active { get; set; }
        public string Parameter_DL_CANID { get; set; }
        public string Parameter_Time_CANID { get; set; }
        public string Parameter_Time_ID { get; set; }
        public string Parameter_Date_ID { get; set; }
        public string Parameter_TZ_ID { get; set; }
        public string Parameter_SN_Active { get; set; }
        public string Parameter_SN_CANID { get; set; }
        public string Parameter_SN_ID { get; set; }
        public string DL_Status_Active { get; set; }
        public string DL_Status_CANID { get; set; }
        public string DL_PN_Active { get; set; }
        public string DL_PN_CANID { get; set; }
        /// <summary>
        /// The four RTC_ groups, Local and UTC crossed with RX and TX, each repeat the same Active,
        /// Port and CANID trio.
        /// </summary>
        public string RTC_Local_RX_Active { get; set; }
        public string RTC_Local_RX_Port { get; set; }
        public string RTC_Local_RX_CANID { get; set; }
        public string RTC_Local_TX_Active { get; set; }
        public string RTC_Local_TX_Port { get; set; }
        public string RTC_Local_TX_CANID { get; set; }
        public string RTC_UTC_RX_Active { get; set; }
        public string RTC_UTC_RX_Port { get; set; }
        public string RTC_UTC_RX_CANID { get; set; }
        public string RTC_UTC_TX_Active { get; set; }
        public string RTC_UTC_TX_Port { get; set; }
        public string RTC_UTC_TX_CANID { get; set; }
        public string LMPort { get; set; }
        public string DL_Accelerometer_Bus { get; set; }
        public string DL_Accelerometer_CAN_ID { get; set; }
        public string DL_Temperature_Bus { get; set; }
        public string DL_Temperature_CAN_ID { get; set; }
        /// <summary>
        /// Minimum rates carry no stated unit, so the code that reads them decides what they mean.
        /// </summary>
        public string DL_Min_Streamrate { get; set; }
        public string DL_Min_Lograte { get; set; }
        /// <summary>
        /// Wifi_Transmit and Wifi_Sample each have a matching _Enabled flag, stored as a separate
        /// string.
        /// </summary>
        public string Wifi_Transmit { get; set; }
        public string Wifi_Transmit_Enabled { get; set; }
        public string Wifi_Sample { get; set; }
        public string Wifi_Sample_Enabled { get; set; }
        public string Wifi_Scanning_Enabled { get; set; }
        public string Test_Diagnostics_Enabled { get; set; }
        #endregion
    }

}
