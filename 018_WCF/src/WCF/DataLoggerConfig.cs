/*
 * Maps one flat configuration record per row through Castle ActiveRecord: network, CAN, FTP, NTP,
 * time-zone and parameter settings sit side by side as columns, with no child tables. Nearly every
 * setting, including numeric-looking ones such as ports, speeds and IDs, is a string, so values
 * are stored exactly as given and any parsing or range check falls to the code that reads them. A
 * row ties to a machine only through the MachineId Guid.
 */
using System;
using Castle.ActiveRecord;

namespace WCF
{
    [ActiveRecord]
    public class DataLoggerConfig : ActiveRecordBase<DataLoggerConfig>
    {
        /// <summary>
        /// No generator is named on the attribute, so the ActiveRecord default key strategy
        /// applies.
        /// </summary>
        [PrimaryKey]
        public Guid id { get; set; }

        /// <summary>
        /// The W_ block groups settings sharing that prefix; the E_ block below repeats its
        /// address, subnet mask, gateway and DNS fields.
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
        public string W_Min_Speed { get; set; }

        [Property]
        public string E_IP_Address { get; set; }

        [Property]
        public string E_Subnet_mask { get; set; }

        [Property]
        public string E_Gateway { get; set; }

        [Property]
        public string E_Link_Speed { get; set; }

        [Property]
        public string E_Link_Duplex { get; set; }

        /// <summary>
        /// CAN speeds are text, so a value such as "500" is saved exactly as typed, with no numeric
        /// check here.
        /// </summary>
        [Property]
        public string CAN1_Speed { get; set; }

        [Property]
        public string CAN2_Speed { get; set; }

        [Property]
        public string Allow_Network_Adjust { get; set; }

        [Property]
        public string TimeZone { get; set; }

        [Property]
        public string TimeZone_id { get; set; }

        [Property]
        public string FTP_IP { get; set; }

        [Property]
        public string NTP_IP { get; set; }

        [Property]
        public string NTP_DNS { get; set; }

        [Property]
        public string FTP_DNS { get; set; }

        [Property]
        public string E_DNS { get; set; }

        [Property]
        public string W_DNS { get; set; }

        [Property]
        public string FTPuser { get; set; }

        [Property]
        public string FTPpassword { get; set; }

        [Property]
        public string FTPmode { get; set; }

        /// <summary>
        /// Like the other ports, FTPPort is text, so an empty or non-numeric value still saves.
        /// </summary>
        [Property]
        public string FTPPort { get; set; }

        [Property]
        public string ServerIP { get; set; }

        /// <summary>
        /// Each Active flag here is a string rather than a bool, paired with CAN ID and ID strings.
        /// </summary>
        [Property]
        public string Parameter_Active { get; set; }

        [Property]
        public string Parameter_DL_CANID { get; set; }

        [Property]
        public string Parameter_Time_CANID { get; set; }

        [Property]
        public string Parameter_Time_ID { get; set; }

        [Property]
        public string Parameter_Date_ID { get; set; }

        [Property]
        public string Parameter_TZ_ID { get; set; }

        [Property]
        public string Parameter_SN_Active { get; set; }

        [Property]
        public string Parameter_SN_CANID { get; set; }

        [Property]
        public string Parameter_SN_ID { get; set; }

        [Property]
        public string DL_Status_Active { get; set; }

        [Property]
        public string DL_Status_CANID { get; set; }

        [Property]
        public string DL_PN_Active { get; set; }

        [Property]
        public string DL_PN_CANID { get; set; }

        /// <summary>
        /// The RTC_ entries repeat one pattern four times, local and UTC by RX and TX, each with
        /// Active, Port and CANID strings.
        /// </summary>
        [Property]
        public string RTC_Local_RX_Active { get; set; }

        [Property]
        public string RTC_Local_RX_Port { get; set; }

        [Property]
        public string RTC_Local_RX_CANID { get; set; }

        [Property]
        public string RTC_Local_TX_Active { get; set; }

        [Property]
        public string RTC_Local_TX_Port { get; set; }

        [Property]
        public string RTC_Local_TX_CANID { get; set; }

        [Property]
        public string RTC_UTC_RX_Active { get; set; }

        [Property]
        public string RTC_UTC_RX_Port { get; set; }

        [Property]
        public string RTC_UTC_RX_CANID { get; set; }

        [Property]
        public string RTC_UTC_TX_Active { get; set; }

        [Property]
        public string RTC_UTC_TX_Port { get; set; }

        [Property]
        public string RTC_UTC_TX_CANID { get; set; }

        [Property]
        public string LMPort { get; set; }

        /// <summary>
        /// Unlike the string Active flags, this one is a bool; setting it changes a column and does
        /// not remove the row.
        /// </summary>
        [Property]
        public bool Isdeleted { get; set; }

        [Property]
        public Guid MachineId { get; set; }
      

        /// <summary>
        /// A plain int column, not an ActiveRecord [Version] property, so NHibernate does not
        /// increment it on save; callers must set it.
        /// </summary>
        [Property]
        public int EntryVersion { get; set; }

        /// <summary>
        /// Accelerometer and temperature entries each name a bus and a CAN ID; the stream and log
        /// rates below are strings too.
        /// </summary>
        [Property]
        public string DL_Accelerometer_Bus { get; set; }

        [Property]
        public string DL_Accelerometer_CAN_ID { get; set; }

        [Property]
        public string DL_Temperature_Bus { get; set; }

        [Property]
        public string DL_Temperature_CAN_ID { get; set; }

        [Property]
        public string DL_Min_Streamrate { get; set; }

        [Property]
        public string DL_Min_Lograte { get; set; }
      

    }
}
