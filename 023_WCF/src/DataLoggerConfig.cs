/*
 * ActiveRecord entity holding one data logger configuration per row, tied to a machine by
 * MachineId and versioned by EntryVersion. Almost every setting is kept as a string column,
 * including values that look numeric such as speeds, ports and CAN ids, so parsing and checking
 * them is up to whoever reads or writes them. SiteConfig carries the same settings except the
 * machine link, the two IP addresses, the two CAN speeds, the minimum rates and Log_on_USB.
 */
using System;

using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;

using Castle.Components.Validator;


namespace WCF
{
    /// <summary>
    /// Property names map to columns exactly as written, so renaming a property changes the column
    /// it expects.
    /// </summary>
    [ActiveRecord]
    public class DataLoggerConfig : ActiveRecordBase<DataLoggerConfig>
    {
        #region Properties ///////////////////////////////////////////////////////////////
        // NOTE: naming convention is not supported.
        [PrimaryKey]
        public Guid id { get; set; }

        /// <summary>
        /// The W_ group holds security, EAP, key and addressing values, all as free-form strings.
        /// </summary>
        [Property]
        public string W_SSID { get; set; }

        [Property]
        public string W_Security_Type { get; set; }

        [Property]
        public string W_Encryption_Key { get; set; }

        [Property]
        public string W_Encryption_Type { get; set; }

        [Property]
        public string W_EAP_Timeout { get; set; }

        [Property]
        public string W_EAP_ServerIP { get; set; }

        [Property]
        public string W_EAP_Port { get; set; }

        [Property]
        public string W_Key { get; set; }

        [Property]
        public string W_IP_Address { get; set; }

        [Property]
        public string W_Subnet_mask { get; set; }

        [Property]
        public string W_Gateway { get; set; }

        [Property]
        public String W_Min_Speed { get; set; }

        /// <summary>
        /// The E_ columns repeat part of the W_ addressing set (address, mask, gateway, DNS) and
        /// add link speed and duplex.
        /// </summary>
        [Property]
        public String E_IP_Address { get; set; }

        [Property]
        public String E_Subnet_mask { get; set; }

        [Property]
        public String E_Gateway { get; set; }

        [Property]
        public String E_Link_Speed { get; set; }

        [Property]
        public String E_Link_Duplex { get; set; }

        /// <summary>
        /// These two CAN speed strings have no counterpart in SiteConfig, so they exist only per
        /// machine.
        /// </summary>
        [Property]
        public String CAN1_Speed { get; set; }

        [Property]
        public String CAN2_Speed { get; set; }

        [Property]
        public String Allow_Network_Adjust { get; set; }

        [Property]
        public String TimeZone { get; set; }

        [Property]
        public String TimeZone_id { get; set; }

        /// <summary>
        /// FTP and NTP targets are each held as a separate IP column and DNS column.
        /// </summary>
        [Property]
        public String FTP_IP { get; set; }

        [Property]
        public String NTP_IP { get; set; }

        [Property]
        public String NTP_DNS { get; set; }

        [Property]
        public String FTP_DNS { get; set; }

        [Property]
        public String E_DNS { get; set; }

        [Property]
        public String W_DNS { get; set; }

        /// <summary>
        /// FTP login, mode and port are plain string columns that the mapping reads and writes
        /// as-is.
        /// </summary>
        [Property]
        public String FTPuser { get; set; }

        [Property]
        public String FTPpassword { get; set; }

        [Property]
        public String FTPmode { get; set; }

        [Property]
        public String FTPPort { get; set; }

        [Property]
        public String ServerIP { get; set; }

        /// <summary>
        /// Parameter_ columns pair Active flags with CAN id and item id strings. The flags are
        /// strings too, so the code that fills them decides their accepted values.
        /// </summary>
        [Property]
        public String Parameter_Active { get; set; }

        [Property]
        public String Parameter_DL_CANID { get; set; }

        [Property]
        public String Parameter_Time_CANID { get; set; }

        [Property]
        public String Parameter_Time_ID { get; set; }

        [Property]
        public String Parameter_Date_ID { get; set; }

        [Property]
        public String Parameter_TZ_ID { get; set; }

        [Property]
        public String Parameter_SN_Active { get; set; }

        [Property]
        public String Parameter_SN_CANID { get; set; }

        [Property]
        public String Parameter_SN_ID { get; set; }

        [Property]
        public String DL_Status_Active { get; set; }

        [Property]
        public String DL_Status_CANID { get; set; }

        [Property]
        public String DL_PN_Active { get; set; }

        [Property]
        public String DL_PN_CANID { get; set; }

        /// <summary>
        /// Four RTC blocks (local and UTC, RX and TX) each hold an Active flag, a port and a CAN
        /// id, all as strings.
        /// </summary>
        [Property]
        public String RTC_Local_RX_Active { get; set; }

        [Property]
        public String RTC_Local_RX_Port { get; set; }

        [Property]
        public String RTC_Local_RX_CANID { get; set; }

        [Property]
        public String RTC_Local_TX_Active { get; set; }

        [Property]
        public String RTC_Local_TX_Port { get; set; }

        [Property]
        public String RTC_Local_TX_CANID { get; set; }

        [Property]
        public String RTC_UTC_RX_Active { get; set; }

        [Property]
        public String RTC_UTC_RX_Port { get; set; }

        [Property]
        public String RTC_UTC_RX_CANID { get; set; }

        [Property]
        public String RTC_UTC_TX_Active { get; set; }

        [Property]
        public String RTC_UTC_TX_Port { get; set; }

        [Property]
        public String RTC_UTC_TX_CANID { get; set; }

        [Property]
        public String LMPort { get; set; }

        /// <summary>
        /// Unlike the surrounding strings, Isdeleted, MachineId and EntryVersion are value types,
        /// so an unset one saves as its type's default rather than null.
        /// </summary>
        [Property]
        public bool Isdeleted { get; set; }

        [Property]
        public Guid MachineId { get; set; }

        [Property]
        public int EntryVersion { get; set; }

        /// <summary>
        /// Accelerometer and temperature each store a bus string and a CAN id string.
        /// </summary>
        [Property]
        public String DL_Accelerometer_Bus { get; set; }

        [Property]
        public String DL_Accelerometer_CAN_ID { get; set; }

        [Property]
        public String DL_Temperature_Bus { get; set; }

        [Property]
        public String DL_Temperature_CAN_ID { get; set; }

        [Property]
        public String DL_Min_Streamrate { get; set; }

        [Property]
        public String DL_Min_Lograte { get; set; }

        /// <summary>
        /// Each Wifi_ value is paired with a separate _Enabled string flag.
        /// </summary>
        [Property]
        public String Wifi_Transmit { get; set; }

        [Property]
        public String Wifi_Transmit_Enabled { get; set; }

        [Property]
        public String Wifi_Sample { get; set; }

        [Property]
        public String Wifi_Sample_Enabled { get; set; }

        /// <summary>
        /// Log_Buff is the only int among the setting columns, so it cannot hold null, and an unset
        /// value saves as 0.
        /// </summary>
        [Property]
        public int Log_Buff { get; set; }

        [Property]
        public String Log_on_USB { get; set; }

        [Property]
        public String Wifi_Scanning_Enabled { get; set; }

        [Property]
        public String Test_Diagnostics_Enabled { get; set; }

        #endregion Properties ////////////////////////////////////////////////////////////
    }
}
