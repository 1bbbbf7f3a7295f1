/*
 * Converts between the form's configuration controls and a settings text made of KEY=value lines.
 * getdata reads the controls, works out the time zone fields, scales the Wi-Fi rates and can fetch
 * a sequence number from the shared client, then returns the text. setdata parses such a text back
 * into the controls. cleardata blanks the fields and defaultdata applies preset values on top of
 * that. setdata, cleardata and defaultdata each end by calling WPAselect, so the EAP-related
 * fields are shown or hidden to match the security and encryption types they just set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;




namespace DataLogConf
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds the settings text from the current control values. It writes back to the form
        /// too: empty minimum stream and log rate boxes are set to "0" in the controls. A sample
        /// rate text that TimeSpan.Parse rejects raises its exception out of this method.
        /// </summary>
        string getdata()
        {
            //Check the MachineSN
            string seq = "0";
            // Only when role is 1 is the sequence number fetched from the service for the serial
            // number text. Otherwise M_Seq is written as "0".
            if(role==1)
            {
                // Stores the client's shared Instance in the form's wcfclient field before the
                // call.
                wcfclient= WCF.DataloggerClient.Instance;
                int i=(wcfclient.GetSequence(tbxMSNum.Text));
                seq=i.ToString();
            }
            
            
            // z holds the whole-hour base offset, j the zone Id and k the TZ rule text. If no
            // system zone's DisplayName equals the combo text exactly, they stay 0, "" and "" and
            // are written that way.
            int z = 0;
            string j = "";
            string k = "";
            // Each branch inside a match ends with break, so only the first zone whose DisplayName
            // matches is used.
            foreach (TimeZoneInfo t in TimeZoneInfo.GetSystemTimeZones())
            {
                if (t.DisplayName == cbxTimezone.Text)
                {
                    // Only the Hours part of the offset is taken: a +05:30 zone gives 5 here,
                    // while the minutes appear only in k.
                    z = t.BaseUtcOffset.Hours;
                    j = t.Id;
                    TimeZoneInfo.AdjustmentRule[] ajr = t.GetAdjustmentRules();
                    // A rule counts only if its date span strictly contains the current local
                    // time. Zones with rules for other years fall to the else branch.
                    if (ajr.Any(ar => ar.DateEnd > DateTime.Now && ar.DateStart < DateTime.Now))
                    {
                        foreach (TimeZoneInfo.AdjustmentRule ar in ajr)
                        {
                            // Only a rule whose date span contains the current moment is used.
                            if (ar.DateEnd > DateTime.Now && ar.DateStart < DateTime.Now)
                            {
                                // Offset in force during daylight time: a base of +01:00 with a
                                // delta of 1:00 gives 2:00.
                                TimeSpan daylight = t.BaseUtcOffset + ar.DaylightDelta;
                                // Signs of the hours are inverted and minutes and seconds are
                                // written as absolute values without zero padding. A +01:00 zone
                                // with a one-hour delta gives "DLT-1:0:0DLTDST-2:0:0,M", then each
                                // transition's Month, Week and Day properties joined by dots. A
                                // -03:30 base has Hours -3 and Minutes -30, which gives
                                // "DLT3:30:0".
                                k = "DLT" + (t.BaseUtcOffset.Hours * -1) + ":" + Math.Abs(t.BaseUtcOffset.Minutes) + ":" + Math.Abs(t.BaseUtcOffset.Seconds) + "DLTDST" + (daylight.Hours * -1) + ":" + Math.Abs(daylight.Minutes) + ":" + Math.Abs(daylight.Seconds) + ",M" + ar.DaylightTransitionStart.Month + "." + ar.DaylightTransitionStart.Week + "." + ar.DaylightTransitionStart.Day + ",M" + ar.DaylightTransitionEnd.Month + "." + ar.DaylightTransitionEnd.Week + "." + ar.DaylightTransitionEnd.Day;
                                // Stops at the first rule that covers the current time.
                                break;
                            }
                        }
                        // Leaves the zone loop once the matching zone is handled.
                        break;
                    }
                    else
                    {
                        // Zones with no adjustment rule covering today get only the standard part,
                        // with no DST section.
                        k = "DLT" + (t.BaseUtcOffset.Hours * -1) + ":" + Math.Abs(t.BaseUtcOffset.Minutes) + ":" + Math.Abs(t.BaseUtcOffset.Seconds);
                        // Leaves the zone loop; the matching zone has been handled.
                        break;
                    }
                }
            }
            // The replacement lands in the control itself, so after a save the form shows 0
            // instead of a blank.
            if (tbxDLMinStream.Text == "")
            {
                tbxDLMinStream.Text = "0";
            }

            if (tbxDLMinLog.Text == "")
            {
                tbxDLMinLog.Text = "0";
            }

            // Parsed with the invariant culture so that "2.5" reads the same on any system locale.
            // Text that is not a number falls back to 10, which is saved as 1000.
            double WifiTansmit;
            try
            {
                WifiTansmit = double.Parse(cbxWTransRate.Text, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                WifiTansmit = 10;
            }

            // Keys are joined with CRLF in a fixed order, and setdata accepts them in any order.
            // The Wi-Fi key box feeds both W_Encryption_Key and W_Key. M_Serial has its leading
            // zeros stripped, so "000123" becomes "123" and "000" becomes "". Wifi_Transmit is the
            // rate ×100, for example 2.5 gives "250". Wifi_Sample parses the sample text as a
            // TimeSpan and takes total seconds ×100/60: "1:30" parses as 1 h 30 min, which is 5400
            // s, giving 9000. setdata turns that 9000 back into "1:30".
            String outputstring = 
             "W_SSID=" + tbxWID.Text
             + "\r\nW_Security_Type=" + cbxWType.Text
             + "\r\nW_Encryption_Type=" + cbxWPA.Text
            
             + "\r\nW_EAP_Timeout=" + tbxTimeout.Text
             + "\r\nW_EAP_ServerIP=" + tbxWServerIP.Text
             + "\r\nW_EAP_Port=" + txbPort.Text
             + "\r\nW_Encryption_Key=" + tbxWKEY.Text

             + "\r\nW_Key=" + tbxWKEY.Text
             + "\r\nW_IP_Address=" + tbxWIP.Text
             + "\r\nW_DNS=" + tbxW_DNS.Text
             + "\r\nW_Subnet_mask=" + tbxWSUB.Text
             + "\r\nW_Gateway=" + tbxWGateway.Text
             + "\r\nW_Min_Speed=" + cbxWSpeed.Text
             + "\r\nE_IP_Address=" + tbxEIP.Text
             + "\r\nE_DNS=" + tbxE_DNS.Text
             + "\r\nE_Subnet_mask=" + tbxESunbet.Text
             + "\r\nE_Gateway=" + txbEGateway.Text
             + "\r\nE_Link_Speed=" + cbxESpeed.Text
             + "\r\nE_Link_Duplex=" + cbxDuplex.Text
             + "\r\nCAN1_Speed=" + cbxDeviceCAN1Speed.Text
             + "\r\nCAN2_Speed=" + cbxDeviceCAN2Speed.Text
             + "\r\nAllow_Network_Adjust=" + cbxAllow.Text
             + "\r\nTimeZone=" + z
             + "\r\nTimeZone_id=" + j
             + "\r\nTZ=" + k
             + "\r\nM_Type=" + cbxMType.Text
             + "\r\nM_Serial=" + tbxMSNum.Text.TrimStart('0')
             + "\r\nM_Model=" + tbxMModel.Text
             + "\r\nFTP_IP=" + tbxFTPIP.Text
             + "\r\nFTP_User=" + txbFTPUser.Text
             + "\r\nFTP_Pass=" + txbFTPPass.Text
             + "\r\nFTP_Mode=" + cbxFTPMode.Text
             + "\r\nFTP_DNS=" + tbxFTPDNS.Text
             + "\r\nFTPPort=" + tbxFTPPort.Text
             + "\r\nNTP_IP=" + tbxNTP.Text
             + "\r\nNTP_DNS=" + tbxNTPDNS.Text
             + "\r\nM_Seq=" +seq
             + "\r\nServerIP=" + tbxServerIP.Text
             + "\r\nParameter_Active=" + cbxParaRespond.Text
             + "\r\nParameter_DL_CANID=" + tbxParaDLCANID.Text
             + "\r\nParameter_Time_CANID=" + tbxParaDateCANID.Text
             + "\r\nParameter_Time_ID=" + tbxParaTimeId.Text
             + "\r\nParameter_Date_ID=" + tbxParaDateId.Text
             + "\r\nParameter_TZ_ID=" + tbxParaTZId.Text
             + "\r\nParameter_SN_Active=" + cbxParaRespondS.Text
             + "\r\nParameter_SN_CANID=" + tbxParaSNCANID.Text
             + "\r\nParameter_SN_ID=" + tbxParaSNId.Text
             + "\r\nDL_Status_Active=" + cbxDLStatusActive.Text
             + "\r\nDL_Status_CANID=" + tbxDLStatusCANID.Text
             + "\r\nDL_PN_Active=" + cbxDLPNActive.Text
             + "\r\nDL_PN_CANID=" + tbxDLPNCANID.Text
             + "\r\nRTC_Local_RX_Active=" + cbxRTCLocalRXActive.Text
             + "\r\nRTC_Local_RX_Port=" + tbxRTCLocalRXPort.Text
             + "\r\nRTC_Local_RX_CANID=" + tbxRTCLocalRXCANID.Text
             + "\r\nRTC_Local_TX_Active=" + cbxRTCLocalTXActive.Text
             + "\r\nRTC_Local_TX_Port=" + tbxRTCLocalTXPort.Text
             + "\r\nRTC_Local_TX_CANID=" + tbxRTCLocalTXCANID.Text
             + "\r\nRTC_UTC_RX_Active=" + cbxRTCUTCRXActive.Text
             + "\r\nRTC_UTC_RX_Port=" + tbxRTCUTCRXPort.Text
             + "\r\nRTC_UTC_RX_CANID=" + tbxRTCUTCRXCANID.Text
             + "\r\nRTC_UTC_TX_Active=" + cbxRTCUTCTXActive.Text
             + "\r\nRTC_UTC_TX_Port=" + tbxRTCUTCTXPort.Text
             + "\r\nRTC_UTC_TX_CANID=" + tbxRTCUTCTXCANID.Text
             + "\r\nLMPort=" + tbxLMPort.Text
             + "\r\nDL_Accelerometer_Bus=" + cbxACCELBus.Text
             + "\r\nDL_Accelerometer_CAN_ID=" + tbxDLACCELMsg.Text
             + "\r\nDL_Temperature_Bus=" + cbxTempBus.Text
             + "\r\nDL_Temperature_CAN_ID=" + tbxTempMsg.Text
             + "\r\nDL_Min_Streamrate=" + tbxDLMinStream.Text
             + "\r\nDL_Min_Lograte=" + tbxDLMinLog.Text


             + "\r\nWifi_Transmit=" + (WifiTansmit*100).ToString(System.Globalization.CultureInfo.InvariantCulture)
             + "\r\nWifi_Transmit_Enabled=" + cbxWTransEn.Text
             + "\r\nWifi_Sample=" + TimeSpan.Parse(cbxWSampleRate.Text).TotalSeconds * 100 / 60
             + "\r\nWifi_Sample_Enabled=" + cbxWSampleEn.Text

             + "\r\nWifi_Scanning_Enabled=" + cmbWifiScanningEnabled.Text
             + "\r\nTest_Diagnostics_Enabled=" + cmbDiagnosticsEnabled.Text
             + "\r\nLOG_ON_USB=" + cbxLogUSB.Text
             + "\r\nLOG_BUFF=" + sedGenLogBuff.Value
             ;
            // No line break follows the last entry.
            return outputstring;

        }

        /// <summary>
        /// Loads a settings text into the controls, one KEY=value line at a time. Keys that are
        /// absent leave their controls unchanged, and unknown keys are ignored. An exception on one
        /// line is written to the console and the loop moves on to the next line.
        /// </summary>
        void setdata(string text)
        {
            // Splits on CRLF first. If that yields a single piece, the text is split again on LF
            // alone, so files with Unix line endings load as well. A text that contains at least
            // one CRLF is not re-split, so any lone LF stays inside a line.
            string[] s = System.Text.RegularExpressions.Regex.Split(text, "\r\n");
            if (s.Count() == 1)
            {
                s = System.Text.RegularExpressions.Regex.Split(text, "\n");
            }

            for (int i = 0; i < s.Count(); i++)
            {
                
                String buffer = s[i];
                String[] parts;


                // Only the first '=' separates key from value, so a value may itself contain '='.
                parts = buffer.Split(new char[] { '=' }, 2);
                // Lines without an '=', such as blank lines, are skipped.
                if (parts.Length < 2)
                {
                    continue;
                }
                // Only the value is trimmed, which also removes a trailing '\r'. The key is not
                // trimmed, so a key with surrounding spaces matches no case.
                parts[1] = parts[1].Trim();


                
                // Wraps the whole switch so that a failing conversion on this line does not stop
                // the loading of later lines.
                try
                {
                    // Keys match exactly and case-sensitively.
                    switch (parts[0])
                    {
                        case "W_SSID":
                            tbxWID.Text = parts[1];
                            break;
                        case "W_Security_Type":
                            cbxWType.Text = parts[1];
                            break;
                        case "W_Encryption_Type":
                            cbxWPA.Text = parts[1];
                            break;
                        case "W_EAP_Timeout":
                            tbxTimeout.Text = parts[1];
                            break;
                        case "W_EAP_ServerIP":
                            tbxWServerIP.Text = parts[1];
                            break;
                        case "W_EAP_Port":
                            txbPort.Text = parts[1];
                            break;


                        // A value starting with 's' has its first two characters dropped, so
                        // "s:abc" loads as "abc". An empty value makes the index access throw, the
                        // outer catch handles it, and the key box keeps its previous text.
                        case "W_Key":
                            if (parts[1][0] == 's')
                            {
                                tbxWKEY.Text = parts[1].Substring(2);
                            }
                            else
                            {
                                tbxWKEY.Text = parts[1];
                            }
                            break;
                        case "W_IP_Address":
                            tbxWIP.Text = parts[1];
                            break;
                        case "W_DNS":
                            tbxW_DNS.Text = parts[1];
                            break;
                        case "W_Subnet_mask":
                            tbxWSUB.Text = parts[1];
                            break;
                        case "W_Gateway":
                            tbxWGateway.Text = parts[1];
                            break;
                        case "W_Min_Speed":
                            cbxWSpeed.Text = parts[1];
                            break;

                        case "E_IP_Address":
                            tbxEIP.Text = parts[1];
                            break;
                        case "E_DNS":
                            tbxE_DNS.Text = parts[1];
                            break;
                        case "E_Subnet_mask":
                            tbxESunbet.Text = parts[1];
                            break;
                        case "E_Gateway":
                            txbEGateway.Text = parts[1];
                            break;
                        case "E_Link_Speed":
                            cbxESpeed.Text = parts[1];
                            break;
                        case "E_Link_Duplex":
                            cbxDuplex.Text = parts[1];
                            break;
                        case "CAN1_Speed":
                            cbxDeviceCAN1Speed.Text = parts[1];
                            break;
                        case "CAN2_Speed":
                            cbxDeviceCAN2Speed.Text = parts[1];
                            break;

                        case "Allow_Network_Adjust":
                            cbxAllow.Text = parts[1];
                            break;
                        // Looks up the system zone with this Id and shows its DisplayName. An Id
                        // that is not found on this machine leaves the combo unchanged.
                        case "TimeZone_id":
                            foreach (TimeZoneInfo tzi in TimeZoneInfo.GetSystemTimeZones())
                            {
                                if (tzi.Id == parts[1])
                                {
                                    cbxTimezone.Text = tzi.DisplayName;
                                    break;
                                }
                            }
                            break;
                        case "M_Type":
                            cbxMType.Text = parts[1];
                            break;
                        // Loaded as written; getdata strips the leading zeros again on save.
                        case "M_Serial":
                            tbxMSNum.Text = parts[1];
                            break;
                        case "M_Model":
                            tbxMModel.Text = parts[1];
                            break;
                        case "FTP_IP":
                            tbxFTPIP.Text = parts[1];
                            break;
                        case "FTP_DNS":
                            tbxFTPDNS.Text = parts[1];
                            break;
                        case "FTP_Mode":
                            cbxFTPMode.Text = parts[1];
                            break;
                        case "FTP_User":
                            txbFTPUser.Text = parts[1];
                            break;
                        case "FTP_Pass":
                            txbFTPPass.Text = parts[1];
                            break;
                        case "FTPPort":
                            tbxFTPPort.Text = parts[1];
                            break;
                        case "NTP_IP":
                            tbxNTP.Text = parts[1];
                            break;
                        case "NTP_DNS":
                            tbxNTPDNS.Text = parts[1];
                            break;
                        case "ServerIP":
                            tbxServerIP.Text = parts[1];
                            break;
                        case "Parameter_Active":
                            cbxParaRespond.Text = parts[1];
                            break;
                        case "Parameter_DL_CANID":
                            tbxParaDLCANID.Text = parts[1];
                            break;
                        case "Parameter_Time_CANID":
                            tbxParaDateCANID.Text = parts[1];
                            break;
                        case "Parameter_Time_ID":
                            tbxParaTimeId.Text = parts[1];
                            break;
                        case "Parameter_Date_ID":
                            tbxParaDateId.Text = parts[1];
                            break;
                        case "Parameter_TZ_ID":
                            tbxParaTZId.Text = parts[1];
                            break;
                        case "Parameter_SN_Active":
                            cbxParaRespondS.Text = parts[1];
                            break;
                        case "Parameter_SN_CANID":
                            tbxParaSNCANID.Text = parts[1];
                            break;
                        case "Parameter_SN_ID":
                            tbxParaSNId.Text = parts[1];
                            break;
                        case "DL_Status_Active":
                            cbxDLStatusActive.Text = parts[1];
                            break;
                        case "DL_Status_CANID":
                            tbxDLStatusCANID.Text = parts[1];
                            break;
                        case "DL_PN_Active":
                            cbxDLPNActive.Text = parts[1];
                            break;
                        case "DL_PN_CANID":
                            tbxDLPNCANID.Text = parts[1];
                            break;
                        case "RTC_Local_RX_Active":
                            cbxRTCLocalRXActive.Text = parts[1];
                            break;
                        case "RTC_Local_RX_Port":
                            tbxRTCLocalRXPort.Text = parts[1];
                            break;
                        case "RTC_Local_RX_CANID":
                            tbxRTCLocalRXCANID.Text = parts[1];
                            break;
                        case "RTC_Local_TX_Active":
                            cbxRTCLocalTXActive.Text = parts[1];
                            break;
                        case "RTC_Local_TX_Port":
                            tbxRTCLocalTXPort.Text = parts[1];
                            break;
                        case "RTC_Local_TX_CANID":
                            tbxRTCLocalTXCANID.Text = parts[1];
                            break;
                        case "RTC_UTC_RX_Active":
                            cbxRTCUTCRXActive.Text = parts[1];
                            break;
                        case "RTC_UTC_RX_Port":
                            tbxRTCUTCRXPort.Text = parts[1];
                            break;
                        case "RTC_UTC_RX_CANID":
                            tbxRTCUTCRXCANID.Text = parts[1];
                            break;
                        case "RTC_UTC_TX_Active":
                            cbxRTCUTCTXActive.Text = parts[1];
                            break;
                        case "RTC_UTC_TX_Port":
                            tbxRTCUTCTXPort.Text = parts[1];
                            break;
                        case "RTC_UTC_TX_CANID":
                            tbxRTCUTCTXCANID.Text = parts[1];
                            break;
                        case "LMPort":
                            tbxLMPort.Text = parts[1];
                            break;
                        case "DL_Accelerometer_Bus":
                            cbxACCELBus.Text = parts[1];
                            break;
                        case "DL_Accelerometer_CAN_ID":
                            tbxDLACCELMsg.Text = parts[1];
                            break;
                        case "DL_Temperature_Bus":
                            cbxTempBus.Text = parts[1];
                            break;
                        case "DL_Temperature_CAN_ID":
                            tbxTempMsg.Text = parts[1];
                            break;
                        case "DL_Min_Lograte":
                            tbxDLMinLog.Text = parts[1];
                            break;
                        case "DL_Min_Streamrate":
                            tbxDLMinStream.Text = parts[1];
                            break;



                        case "Wifi_Transmit":
                            // Inverse of the ×100 scaling in getdata: 250 loads as "2.5", in the
                            // invariant culture like the parse on save.
                            cbxWTransRate.Text = (double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) / 100).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "Wifi_Transmit_Enabled":
                            cbxWTransEn.Text = parts[1];
                            break;
                        // The stored value is hundredths of a second: 9000 becomes 90 s and is
                        // shown as "1:30". This parse uses the current culture, unlike
                        // Wifi_Transmit. The "m:ss" pattern shows only minutes and seconds, so any
                        // hour part of the span is not displayed.
                        case "Wifi_Sample":
                            var ts = TimeSpan.FromSeconds(double.Parse(parts[1]) / 100);
                            // Wraps the span's ticks in a DateTime so it can be formatted with a
                            // custom date-time pattern.
                            var dt = new DateTime(ts.Ticks);
                            var min = dt.ToString("m:ss");
                            cbxWSampleRate.Text = min;
                            break;
                       
                        case "Wifi_Sample_Enabled":
                            cbxWSampleEn.Text = parts[1];
                            break;
                        
                        case "Wifi_Scanning_Enabled":
                            cmbWifiScanningEnabled.Text = parts[1];
                            break;
                        case "Test_Diagnostics_Enabled":
                            cmbDiagnosticsEnabled.Text = parts[1];
                            break;
                        case "LOG_ON_USB":
                            cbxLogUSB.Text = parts[1];
                            break;
                        // A value that cannot be converted or assigned is dropped without any
                        // message, and the control keeps its previous value.
                        case "LOG_BUFF":
                            try
                            {
                                sedGenLogBuff.Value = Convert.ToInt32(parts[1]);
                            }
                            catch
                            {
                            }

                            break;
                        // Ignores TimeZone, TZ, M_Seq and W_Encryption_Key, which getdata writes,
                        // along with any other unrecognised key. getdata recomputes the time zone
                        // keys from the combo and fetches M_Seq from the service.
                        default:
                            break;
                    }
                    
                }
                catch(Exception exp0)
                {
                    // Only the message is printed; this line's control stays as it was.
                    Console.WriteLine(exp0.Message);

                }
            }

            // Run after every line is applied, so the visibility of the EAP fields follows the
            // loaded security and encryption types.
            WPAselect();

        }

        /// <summary>
        /// Empties most configuration controls. The Wi-Fi rate and enable combos, the accelerometer
        /// and temperature fields, and the log buffer value are not touched here and keep their
        /// current contents.
        /// </summary>
        void cleardata()
        {
            cbxWPA.Text = "";
            tbxTimeout.Text = "";
            tbxWServerIP.Text = "";
            txbPort.Text = "";

            tbxWID.Text = "";
            cbxWType.Text = "";
            tbxWKEY.Text = "";
            tbxTimeout.Text = "";
            tbxWIP.Text = "";
            tbxWSUB.Text = "";
            tbxWGateway.Text = "";
            cbxWSpeed.Text = "";
            tbxEIP.Text = "";
            tbxESunbet.Text = "";
            txbEGateway.Text = "";
            cbxESpeed.Text = "";
            cbxDeviceCAN1Speed.Text = "";
            cbxDeviceCAN2Speed.Text = "";

            cbxAllow.Text = "";
            cbxTimezone.Text = "";
            cbxMType.Text = "";
            tbxMSNum.Text = "";
            tbxMModel.Text = "";
            tbxFTPIP.Text = "";

            tbxNTP.Text = "";
            tbxNTPDNS.Text = "";
            txbFTPPass.Text = "";
            txbFTPUser.Text = "";
            tbxW_DNS.Text = "";
            tbxE_DNS.Text = "";
            tbxFTPDNS.Text = "";
            cbxFTPMode.Text = "";
            tbxServerIP.Text = "";

            cbxParaRespond.Text = "";
            tbxParaDLCANID.Text = "";
            tbxParaDateCANID.Text = "";
            tbxParaTimeId.Text = "";
            tbxParaDateId.Text = "";
            tbxParaTZId.Text = "";

            cbxParaRespondS.Text = "";
            tbxParaSNCANID.Text = "";
            tbxParaSNId.Text = "";

            cbxDLPNActive.Text = "";
            cbxDLStatusActive.Text = "";
            tbxDLPNCANID.Text = "";
            tbxDLStatusCANID.Text = "";

            cbxRTCLocalRXActive.Text = "";
            cbxRTCLocalTXActive.Text = "";
            cbxRTCUTCRXActive.Text = "";
            cbxRTCUTCTXActive.Text = "";

            tbxRTCLocalRXCANID.Text = "";
            tbxRTCLocalRXPort.Text = "";
            tbxRTCLocalTXCANID.Text = "";
            tbxRTCLocalTXPort.Text = "";

            tbxRTCUTCRXCANID.Text = "";
            tbxRTCUTCRXPort.Text = "";
            tbxRTCUTCTXCANID.Text = "";
            tbxRTCUTCTXPort.Text = "";

            cbxDuplex.Text = "";
            tbxLMPort.Text = "";
            tbxFTPPort.Text = "";


            // Left blank here; getdata turns these into "0" when the text is next built.
            tbxDLMinStream.Text = "";
            tbxDLMinLog.Text = "";

            // These three combos are reset to "Yes" rather than to blank.
            cmbWifiScanningEnabled.Text = "Yes";
            cmbDiagnosticsEnabled.Text = "Yes";
            cbxLogUSB.Text = "Yes";

            // With the security type now empty, WPAselect takes its outer else branch and hides
            // the EAP fields.
            WPAselect();
        }

        /// <summary>
        /// Calls cleardata first, so every field it blanks starts empty, and then assigns the
        /// preset values. Fields not set again below keep the cleared state.
        /// </summary>
        void defaultdata()
        {
            cleardata();
            
            cbxWPA.Text = "";
            tbxTimeout.Text = "";
            tbxWServerIP.Text = "";
            txbPort.Text = "";
            // Preset network name and key text that the form shows until the user edits them or
            // loads a file.
            tbxWID.Text = "IxriNix";
            cbxWType.Text = "WPA-PSK";

            tbxTimeout.Text = "";
            tbxWKEY.Text = "YOUR_WIFI_KEY";
            tbxWIP.Text = "203.0.113.90";
            tbxWSUB.Text = "255.255.0.0";
            tbxWGateway.Text = "";
            cbxWSpeed.Text = "Best(automatic)";
            tbxEIP.Text = "203.0.113.91";
            tbxESunbet.Text = "255.255.0.0";
            txbEGateway.Text = "";
            cbxESpeed.Text = "Auto";
            cbxDeviceCAN1Speed.Text = "125";
            cbxDeviceCAN2Speed.Text = "500";

            cbxAllow.Text = "Yes";
            cbxTimezone.Text = "";
            cbxMType.Text = "";
            tbxMSNum.Text = "";
            tbxMModel.Text = "";
            tbxFTPIP.Text = "";
            tbxNTP.Text = "";
            tbxNTPDNS.Text = "";
            tbxFTPPort.Text = "21";
            tbxServerIP.Text = "";

            cbxParaRespond.Text = "ON";
            cbxParaRespond.Text = "";
            tbxParaDLCANID.Text = "";
            tbxParaDateCANID.Text = "";
            tbxParaTimeId.Text = "";
            tbxParaDateId.Text = "";
            tbxParaTZId.Text = "";

            cbxParaRespondS.Text = "ON";
            tbxParaSNCANID.Text = "";
            tbxParaSNId.Text = "";

            cbxDLPNActive.Text = "";
            cbxDLStatusActive.Text = "";
            tbxDLPNCANID.Text = "";
            tbxDLStatusCANID.Text = "ON";

            cbxRTCLocalRXActive.Text = "";
            cbxRTCLocalTXActive.Text = "ON";
            cbxRTCUTCRXActive.Text = "";
            cbxRTCUTCTXActive.Text = "ON";

            tbxRTCLocalRXCANID.Text = "";
            tbxRTCLocalRXPort.Text = "1";
            tbxRTCLocalTXCANID.Text = "";
            tbxRTCLocalTXPort.Text = "1";

            tbxRTCUTCRXCANID.Text = "";
            tbxRTCUTCRXPort.Text = "1";
            tbxRTCUTCTXCANID.Text = "";
            tbxRTCUTCTXPort.Text = "1";

            cbxDuplex.Text = "";
            tbxLMPort.Text = "11000";



            cmbWifiScanningEnabled.Text = "Yes";
            cmbDiagnosticsEnabled.Text = "Yes";
            cbxLogUSB.Text = "Yes";
            // Apart from setdata, this is the only place in these methods that sets the log buffer
            // value.
            sedGenLogBuff.Value = 20;

            // "WPA-PSK" is neither "WPA" nor "WPA2", so the EAP port, server IP and timeout fields
            // end up hidden.
            WPAselect();
        }
        /// <summary>
        /// Shows the EAP port, server IP and timeout boxes and their three labels only when the
        /// security type is exactly "WPA" or "WPA2" and the encryption type is "EAP". In every
        /// other case it hides them. The comparisons are case-sensitive. The encryption combo is
        /// made visible in the EAP branch but is not hidden by this method.
        /// </summary>
        void WPAselect()
        {
            // Trims the security type before comparing, so a value with surrounding spaces still
            // matches.
            if (cbxWType.Text.Trim() == "WPA" || cbxWType.Text.Trim() == "WPA2")
            {
                if (cbxWPA.Text.Trim() == "EAP")
                {
                    txbPort.Visible = true;
                    tbxWServerIP.Visible = true;
                    tbxTimeout.Visible = true;
                    cbxWPA.Visible = true;
                    label15.Visible = true;
                    label18.Visible = true;
                    label19.Visible = true;
                }
                else
                {
                    txbPort.Visible = false;
                    tbxWServerIP.Visible = false;
                    tbxTimeout.Visible = false;
                    label15.Visible = false;
                    label18.Visible = false;
                    label19.Visible = false;
                }
            }
            else
            {
                txbPort.Visible = false;
                tbxWServerIP.Visible = false;
                tbxTimeout.Visible = false;
                label15.Visible = false;
                label18.Visible = false;
                label19.Visible = false;
            }
        }

    }
}
