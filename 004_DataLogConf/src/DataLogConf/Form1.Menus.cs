/*
 * Fills Form1's controls from a KEY=value defaults file and handles the form's menu and combo-box
 * events. Most import and export commands run in two steps. A menu handler opens a modal picker
 * (the USB drive list or the MachineConfigs machine list) and attaches a method of this class to
 * that picker's button, so the real work runs only when the user clicks it. The fields USBForm,
 * sync, filePaths and ImportPath carry state from the first step to the second, so the picker and
 * any file list must be in place before the button handler runs. DoWork wraps a server-up check in
 * a 10 s timeout, and a test item prints each system time zone's current daylight rule to the
 * console.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;
using System.Management;
using System.Linq;
using System.ServiceModel.Configuration;
using Joy.TagDefinition.Client;
using DorbeDex;
using LibJoyEIP;
using System.Runtime.Remoting.Messaging;
using DataLogConf;

namespace DataLogConf
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Fills the form from the default settings file under the user's application data. Each
        /// line is KEY=value, and keys the switch does not know are ignored. A missing file makes
        /// the StreamReader throw to the caller, since only the per-line work is inside the try.
        /// The form is cleared first so that keys absent from the file do not keep old values.
        /// </summary>
        private void defaultdatafile()
        {
            cleardata();
            // The path resolves to ApplicationData\JOY\Datalogger\ConfigDefault.config for the
            // current user, the same folder whose login file the logout item deletes.
            string cfgfile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JOY", "Datalogger", "ConfigDefault.config");
            StreamReader cf = new StreamReader(cfgfile);
            string line = string.Empty;
            // ReadLine returns null only at end of file, so blank lines still enter the loop. A
            // blank line splits to one empty element, matches no case, never touches dpair[1], and
            // is passed over.
            while ((line = cf.ReadLine()) != null)
            {
                // Only the first '=' separates key from value, so a value may itself contain '='.
                // A line with no '=' throws IndexOutOfRange on dpair[1], and the catch below skips
                // that line.
                string[] dpair = line.Split(new char[] { '=' }, 2);
                try
                {
                    // Keys are matched exactly and case-sensitively with no trimming, so "w_ssid"
                    // or "W_SSID " before the '=' matches nothing and that line is skipped without
                    // any message.
                    switch (dpair[0])
                    {
                        case "W_SSID":
                            // Plain text keys copy the value verbatim, surrounding spaces
                            // included; "W_SSID=" with nothing after it sets the box to an empty
                            // string.
                            tbxWID.Text = dpair[1];
                            break;
                        case "W_Security_Type":
                            // Clearing first means that if a list key appears twice in the file,
                            // only the later list remains.
                            cbxWType.Items.Clear();
                            // List values are ';'-separated. An entry starting with '!' becomes
                            // the selected text and is added without the '!'. An empty entry (e.g.
                            // a trailing ';') throws on s[0], which ends this key early, leaving
                            // the items added so far. The same pattern repeats for every list key
                            // below.
                            string[] ws = dpair[1].Split(';');
                            // Example: "Open;!WPA2;WEP" gives the items Open, WPA2 and WEP, in
                            // that order, with WPA2 as the text. If several entries carry '!', the
                            // last one processed becomes the text; if none does, the list is
                            // filled but no text is set by this key.
                            foreach (string s in ws)
                            {
                                if (s[0] == '!')
                                {
                                    cbxWType.Text = s.Substring(1);
                                    cbxWType.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxWType.Items.Add(s);
                                }
                            }
                            break;
                        case "W_Encryption_Type":
                            // Same ';' and '!' rule as W_Security_Type, rebuilding the encryption
                            // list from scratch.
                            cbxWPA.Items.Clear();
                            string[] wf = dpair[1].Split(';');
                            foreach (string s in wf)
                            {
                                if (s[0] == '!')
                                {
                                    cbxWPA.Text = s.Substring(1);
                                    cbxWPA.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxWPA.Items.Add(s);
                                }
                            }
                            break;
                        case "W_EAP_Timeout":
                            tbxTimeout.Text = dpair[1];
                            break;
                        case "W_EAP_ServerIP":
                            tbxWServerIP.Text = dpair[1];
                            break;
                        case "W_EAP_Port":
                            txbPort.Text = dpair[1];
                            break;
                        case "W_Key":
                            // A key starting with 's' has its first two characters dropped (e.g.
                            // "s:abc" -> "abc"); any other key is used as is. An empty value
                            // throws here and leaves the box unchanged.
                            if (dpair[1][0] == 's')
                            {
                                // Any value whose first character is a lowercase 's' loses two
                                // characters, so "secret1" becomes "cret1". A value of just "s"
                                // passes the test, but Substring(2) on a one-character string
                                // throws, so the box stays unchanged.
                                tbxWKEY.Text = dpair[1].Substring(2);
                            }
                            else
                            {
                                tbxWKEY.Text = dpair[1];
                            }
                            break;
                        case "W_IP_Address":
                            tbxWIP.Text = dpair[1];
                            break;
                        case "W_Subnet_mask":
                            tbxWSUB.Text = dpair[1];
                            break;
                        case "W_Gateway":
                            tbxWGateway.Text = dpair[1];
                            break;
                        case "W_Min_Speed":
                            // W_Min_Speed follows the same marking rule for the wireless speed
                            // list.
                            cbxWSpeed.Items.Clear();
                            string[] ws2 = dpair[1].Split(';');
                            foreach (string s in ws2)
                            {
                                if (s[0] == '!')
                                {
                                    cbxWSpeed.Text = s.Substring(1);
                                    cbxWSpeed.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxWSpeed.Items.Add(s);
                                }
                            }
                            break;
                        case "E_IP_Address":
                            tbxEIP.Text = dpair[1];
                            break;
                        case "E_Subnet_mask":
                            tbxESunbet.Text = dpair[1];
                            break;
                        case "E_Gateway":
                            txbEGateway.Text = dpair[1];
                            break;
                        case "E_Link_Speed":
                            // Link speed and duplex each touch only their own box, so the order of
                            // E_Link_Speed and E_Link_Duplex in the file does not change what this
                            // loader fills in.
                            cbxESpeed.Items.Clear();
                            string[] es = dpair[1].Split(';');
                            foreach (string s in es)
                            {
                                if (s[0] == '!')
                                {
                                    cbxESpeed.Text = s.Substring(1);
                                    cbxESpeed.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxESpeed.Items.Add(s);
                                }
                            }
                            break;
                        case "E_Link_Duplex":
                            cbxDuplex.Items.Clear();
                            string[] gs = dpair[1].Split(';');
                            foreach (string s in gs)
                            {
                                if (s[0] == '!')
                                {
                                   cbxDuplex.Text = s.Substring(1);
                                    cbxDuplex.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxDuplex.Items.Add(s);
                                }
                            }                            
                            break;
                        case "CAN1_Speed":
                            // CAN1 and CAN2 have separate keys and boxes, so one bus speed list
                            // can be changed in the file without affecting the other.
                            cbxDeviceCAN1Speed.Items.Clear();
                            string[] g = dpair[1].Split(';');
                            foreach (string s in g)
                            {
                                if (s[0] == '!')
                                {
                                    cbxDeviceCAN1Speed.Text = s.Substring(1);
                                    cbxDeviceCAN1Speed.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxDeviceCAN1Speed.Items.Add(s);
                                }
                            }
                            break;
                        case "CAN2_Speed":
                            cbxDeviceCAN2Speed.Items.Clear();
                            string[] g2 = dpair[1].Split(';');
                            foreach (string s in g2)
                            {
                                if (s[0] == '!')
                                {
                                    cbxDeviceCAN2Speed.Text = s.Substring(1);
                                    cbxDeviceCAN2Speed.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxDeviceCAN2Speed.Items.Add(s);
                                }
                            }
                            break;
                        case "Allow_Network_Adjust":
                            // Allow_Network_Adjust is read like every other list key, so its
                            // choices come entirely from the file rather than from fixed items.
                            cbxAllow.Items.Clear();
                            string[] g3 = dpair[1].Split(';');
                            foreach (string s in g3)
                            {
                                if (s[0] == '!')
                                {
                                    cbxAllow.Text = s.Substring(1);
                                    cbxAllow.Items.Add(s.Substring(1));
                                }
                                else
                                {
                                    cbxAllow.Items.Add(s);
                                }
                            }                            
                            break;
                        case "TimeZone_id":
                            // The file stores a system time zone Id, but the box shows the display
                            // name. An Id not found on this machine leaves the box unchanged.
                            foreach (TimeZoneInfo z in TimeZoneInfo.GetSystemTimeZones())
                            {
                                // The Id comparison is exact and case-sensitive. The inner break
                                // leaves only the foreach; the break after the loop then ends this
                                // case.
                                if (z.Id == dpair[1])
                                {
                                    cbxTimezone.Text = z.DisplayName;
                                    break;
                                }
                            }
                            break;
                        case "M_Type":
                            // The machine type box filled here is one of the three fields the
                            // database export checks for blanks.
                            cbxMType.Items.Clear();
                            string[] mt = dpair[1].Split(';');
                            foreach (string m in mt)
                            {
                                if (m[0] == '!')
                                {
                                    cbxMType.Text = m.Substring(1);
                                    cbxMType.Items.Add(m.Substring(1));
                                }
                                else
                                {
                                    cbxMType.Items.Add(m);
                                }
                            }
                            break;
                        case "M_Serial":
                            tbxMSNum.Text = dpair[1];
                            break;
                        case "M_Model":
                            tbxMModel.Text = dpair[1];
                            break;
                        case "FTP_IP":
                            tbxFTPIP.Text = dpair[1];
                            break;
                        case "NTP_IP":
                            tbxNTP.Text = dpair[1];
                            break;
                        // NTP and FTP each take both an IP and a DNS value, stored under separate
                        // keys and filled independently.
                        case "NTP_DNS":
                            tbxNTPDNS.Text = dpair[1];
                            break;
                        case "FTP_DNS":
                            tbxFTPDNS.Text = dpair[1];
                            break;
                        case "FTP_Mode":
                            cbxFTPMode.Items.Clear();
                            string[] nt = dpair[1].Split(';');
                            foreach (string m in nt)
                            {
                                if (m[0] == '!')
                                {
                                    cbxFTPMode.Text = m.Substring(1);
                                    cbxFTPMode.Items.Add(m.Substring(1));
                                }
                                else
                                {
                                    cbxFTPMode.Items.Add(m);
                                }
                            }
                            break;
                        case "FTP_User":
                            txbFTPUser.Text = dpair[1];
                            break;
                        case "FTP_Pass":
                            // The FTP password is read from the file as plain text and placed in
                            // the box as is.
                            txbFTPPass.Text = dpair[1];
                            break;
                        case "FTPPort":
                            tbxFTPPort.Text = dpair[1];
                            break;
                        case "W_DNS":
                            tbxW_DNS.Text = dpair[1];
                            break;
                        case "E_DNS":
                            tbxE_DNS.Text = dpair[1];
                            break;
                        case "ServerIP":
                            tbxServerIP.Text = dpair[1];
                            break;
                        case "Parameter_Active":
                            // The parameter, status, part-number and RTC groups below each pair an
                            // Active list, read with the ';' and '!' rule, with CAN ID and number
                            // fields copied as plain text.
                            cbxParaRespond.Items.Clear();
                            string[] para = dpair[1].Split(';');
                            foreach (string p in para)
                            {
                                if (p[0] == '!')
                                {
                                    cbxParaRespond.Text = p.Substring(1);
                                    cbxParaRespond.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxParaRespond.Items.Add(p);
                                }
                            }
                            break;
                        case "Parameter_DL_CANID":
                            tbxParaDLCANID.Text = dpair[1];
                            break;
                        case "Parameter_Time_CANID":
                            tbxParaDateCANID.Text = dpair[1];
                            break;
                        case "Parameter_Time_ID":
                            tbxParaTimeId.Text = dpair[1];
                            break;
                        case "Parameter_Date_ID":
                            tbxParaDateId.Text = dpair[1];
                            break;
                        case "Parameter_TZ_ID":
                            tbxParaTZId.Text = dpair[1];
                            break;
                        case "Parameter_SN_Active":
                            cbxParaRespondS.Items.Clear();
                            string[] para2 = dpair[1].Split(';');
                            foreach (string p in para2)
                            {
                                if (p[0] == '!')
                                {
                                    cbxParaRespondS.Text = p.Substring(1);
                                    cbxParaRespondS.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxParaRespondS.Items.Add(p);
                                }
                            }
                            break;
                        case "Parameter_SN_CANID":
                            tbxParaSNCANID.Text = dpair[1];
                            break;
                        case "Parameter_SN_ID":
                            tbxParaSNId.Text = dpair[1];
                            break;
                        case "DL_Status_Active":
                            cbxDLStatusActive.Items.Clear();
                            string[] para3 = dpair[1].Split(';');
                            foreach (string p in para3)
                            {
                                if (p[0] == '!')
                                {
                                    cbxDLStatusActive.Text = p.Substring(1);
                                    cbxDLStatusActive.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxDLStatusActive.Items.Add(p);
                                }
                            }                            
                            break;
                        case "DL_Status_CANID":
                            tbxDLStatusCANID.Text = dpair[1];
                            break;
                        case "DL_PN_Active":
                            cbxDLPNActive.Items.Clear();
                            string[] para4 = dpair[1].Split(';');
                            foreach (string p in para4)
                            {
                                if (p[0] == '!')
                                {
                                    cbxDLPNActive.Text = p.Substring(1);
                                    cbxDLPNActive.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxDLPNActive.Items.Add(p);
                                }
                            }
                            break;
                        case "DL_PN_CANID":
                            tbxDLPNCANID.Text = dpair[1];
                            break;
                        case "RTC_Local_RX_Active":
                            // The four RTC groups (local and UTC, receive and transmit) each take
                            // an Active list plus a port and a CAN ID as text; nothing here checks
                            // that ports or IDs are numbers.
                            cbxRTCLocalRXActive.Items.Clear();
                            string[] para5 = dpair[1].Split(';');
                            foreach (string p in para5)
                            {
                                if (p[0] == '!')
                                {
                                    cbxRTCLocalRXActive.Text = p.Substring(1);
                                    cbxRTCLocalRXActive.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxRTCLocalRXActive.Items.Add(p);
                                }
                            }
                            break;
                        case "RTC_Local_RX_Port":
                            tbxRTCLocalRXPort.Text = dpair[1];
                            break;
                        case "RTC_Local_RX_CANID":
                            tbxRTCLocalRXCANID.Text = dpair[1];
                            break;
                        case "RTC_Local_TX_Active":
                            cbxRTCLocalTXActive.Items.Clear();
                            string[] para6 = dpair[1].Split(';');
                            foreach (string p in para6)
                            {
                                if (p[0] == '!')
                                {
                                    cbxRTCLocalTXActive.Text = p.Substring(1);
                                    cbxRTCLocalTXActive.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxRTCLocalTXActive.Items.Add(p);
                                }
                            }
                            break;
                        case "RTC_Local_TX_Port":
                            tbxRTCLocalTXPort.Text = dpair[1];
                            break;
                        case "RTC_Local_TX_CANID":
                            tbxRTCLocalTXCANID.Text = dpair[1];
                            break;
                        case "RTC_UTC_RX_Active":
                            cbxRTCUTCRXActive.Items.Clear();
                            string[] para7 = dpair[1].Split(';');
                            foreach (string p in para7)
                            {
                                if (p[0] == '!')
                                {
                                    cbxRTCUTCRXActive.Text = p.Substring(1);
                                    cbxRTCUTCRXActive.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxRTCUTCRXActive.Items.Add(p);
                                }
                            }
                            break;
                        case "RTC_UTC_RX_Port":
                            tbxRTCUTCRXPort.Text = dpair[1];
                            break;
                        case "RTC_UTC_RX_CANID":
                            tbxRTCUTCRXCANID.Text = dpair[1];
                            break;
                        case "RTC_UTC_TX_Active":
                            cbxRTCUTCTXActive.Items.Clear();
                            string[] para8 = dpair[1].Split(';');
                            foreach (string p in para8)
                            {
                                if (p[0] == '!')
                                {
                                    cbxRTCUTCTXActive.Text = p.Substring(1);
                                    cbxRTCUTCTXActive.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxRTCUTCTXActive.Items.Add(p);
                                }
                            }
                            break;
                        case "RTC_UTC_TX_Port":
                            tbxRTCUTCTXPort.Text = dpair[1];
                            break;
                        case "RTC_UTC_TX_CANID":
                            tbxRTCUTCTXCANID.Text = dpair[1];
                            break;
                        case "LMPort":
                            tbxLMPort.Text = dpair[1];
                            break;
                        case "DL_Accelerometer_Bus":
                            // The bus keys set Text directly instead of rebuilding a list, so
                            // these boxes keep whatever items they already hold.
                            cbxACCELBus.Text = dpair[1];
                            break;
                        case "DL_Accelerometer_CAN_ID":
                            tbxDLACCELMsg.Text = dpair[1];
                            break;
                        case "DL_Temperature_Bus":
                            cbxTempBus.Text = dpair[1];
                            break;
                        case "DL_Temperature_CAN_ID":
                            tbxTempMsg.Text = dpair[1];
                            break;
                        case "DL_Min_Lograte":
                            // The minimum log and stream rates are copied as text with no range or
                            // number check in this loader.
                            tbxDLMinLog.Text = dpair[1];
                            break;
                        case "DL_Min_Streamrate":
                            tbxDLMinStream.Text = dpair[1];
                            break;
                        case "Wifi_Transmit":
                            // Wifi_Transmit is stored in hundredths and shown with one decimal,
                            // e.g. 250 -> 2.5 -> "2.5". A value that is not a number throws, and
                            // the outer catch skips this key.
                            cbxWTransRate.Text = (double.Parse(dpair[1], System.Globalization.CultureInfo.InvariantCulture) / 100).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "Wifi_Transmit_Enabled":
                            cbxWTransEn.Text = dpair[1];
                            break;
                        case "Wifi_Sample":
                            // Wifi_Sample is stored in hundredths of a second; the value becomes a
                            // time span shown as minutes and seconds, e.g. 12050 -> 120.5 s ->
                            // "2:00" (the fraction is dropped by the "m:ss" format). Spans of an
                            // hour or more wrap, because the hour part is not shown.
                            double a = double.Parse(dpair[1])/ 100;
                            long b = TimeSpan.FromSeconds(a).Ticks;
                            // The span's ticks become a date on the first day of year 1, so only
                            // its minute and second fields are printed. A negative value gives
                            // negative ticks, which the DateTime constructor rejects with an
                            // exception that the outer catch turns into a skipped key.
                            DateTime myDT = new DateTime(b);
                            string myStr = myDT.ToString("m:ss");
                            cbxWSampleRate.Text = myStr;
                            break;
                        case "Wifi_Sample_Enabled":
                            cbxWSampleEn.Text = dpair[1];
                            break;
                        case "LOG_BUFF":
                            // A value that is not a number, or is outside the control's range, is
                            // ignored, so the buffer keeps its current value instead of aborting
                            // the rest of the file.
                            try
                            {
                                // Convert.ToInt32 on a string needs a whole number, so "12.5"
                                // throws FormatException and is swallowed here.
                                sedGenLogBuff.Value = Convert.ToInt32(dpair[1]);
                            }
                            catch
                            { }
                            break;
                        case "LOG_ON_USB":
                            cbxLogUSB.Items.Clear();
                            string[] para9 = dpair[1].Split(';');
                            foreach (string p in para9)
                            {
                                if (p[0] == '!')
                                {
                                    cbxLogUSB.Text = p.Substring(1);
                                    cbxLogUSB.Items.Add(p.Substring(1));
                                }
                                else
                                {
                                    cbxLogUSB.Items.Add(p);
                                }
                            }
                            break;
                        case "Wifi_Scanning_Enabled":
                            // The scanning and diagnostics boxes take the value as plain text,
                            // like the bus keys, with no list rebuilt.
                            cmbWifiScanningEnabled.Text = dpair[1];
                            break;
                        case "Test_Diagnostics_Enabled":
                            cmbDiagnosticsEnabled.Text = dpair[1];
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from one line are only written to the console and reading
                    // continues with the next line, so one bad entry never stops the rest of the
                    // file from loading.
                    Console.WriteLine(e.Message);
                }
            }
            // The reader is closed here only after the loop reaches end of file.
            cf.Close();
            // Runs after every key is read, so it sees the final wireless security selection.
            WPAselect();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises the form's closing events before the main form goes away.
            this.Close();
        }

        /// <summary>
        /// The login file path is joined with literal backslashes, giving the same JOY\Datalogger
        /// folder used by defaultdatafile. File.Delete does not throw when the file itself is
        /// already gone.
        /// </summary>
        private void logoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Deleting the stored login data file ends the kept login before the form closes.
            File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\JOY\\Datalogger\\CTuserdata.dat");
            this.Close();
        }

        private void cbxESpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Duplex only applies to a fixed link speed. On "Auto" it is hidden and blanked, so no
            // stale duplex value is kept.
            if (cbxESpeed.Text == "Auto")
            {
                // The match is exact, so "auto" or "Auto " counts as a fixed speed and keeps the
                // duplex box visible.
                cbxDuplex.Visible = false;
                label48.Visible = false;
                cbxDuplex.Text = "";
            }
            else
            {
                // Switching back to a fixed speed shows the box again but does not restore the
                // value that was blanked on "Auto".
                cbxDuplex.Visible = true;
                label48.Visible = true;
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About about = new About();
            // ShowDialog is modal, so this form's menus are blocked until the About window closes.
            about.ShowDialog();
        }

        private void exportCANDefToUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void exportTagDefToUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void exportTagDefToDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Attached to the login child form's save button. It copies username, password, host, port
        /// and the stay-logged-in choice into this form's fields and sets Save to true. Only then
        /// does it close the child, so every value is read from the child's controls while they
        /// still exist.
        /// </summary>
        private void save(object sender, EventArgs e)
        {
            Save = true;
            Username = frmChild.tbxUsername.Text;
            Password = frmChild.tbxPassword.Text;
            Host = frmChild.tbxHost.Text;
            Port = frmChild.tbxPort.Text;
            keeplogedin = frmChild.cbxStayLogin.Checked;
            frmChild.Close();
        }
        private void close(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Its string-to-object signature matches DoWorkHandler, which lets DoWork run that method
        /// through the delegate's BeginInvoke and EndInvoke pair.
        /// </summary>
        private delegate object WorkDelegate(string str);
        /// <summary>
        /// Calls the service-up check on a thread-pool thread, waiting at most 10 s. On timeout it
        /// throws, and the background call is left running with its result never collected.
        /// Exceptions from the check are rethrown by EndInvoke.
        /// </summary>
        public object DoWork(string arg)
        {
            WorkDelegate dlgt = new WorkDelegate(DoWorkHandler);
            // BeginInvoke queues DoWorkHandler on a thread-pool thread and returns at once. No
            // callback or state object is passed, so completion is detected only by polling
            // IsCompleted.
            IAsyncResult ar = dlgt.BeginInvoke(arg, null, null);

            if (!ar.IsCompleted)
            {
                // WaitOne blocks the calling thread for up to 10000 ms; false leaves the
                // synchronization context as it is. Its return value is ignored, and IsCompleted
                // is checked again instead.
                ar.AsyncWaitHandle.WaitOne(10000, false);
                if (!ar.IsCompleted)
                {
                    throw new ApplicationException("Timeout");
                }
            }
            // On success EndInvoke hands back the value DoWorkHandler returned, the same value it
            // stored in serverup.
            return dlgt.EndInvoke((AsyncResult)ar);
        }

        private object DoWorkHandler(string arg)
        {
            // Also stores the result in serverup as a side effect, not only as the return value.
            serverup = wcfclient.ServerUp();
            // arg is never read; it exists only to fit WorkDelegate. serverup is written on the
            // thread-pool thread, so a call that timed out can still update it after DoWork has
            // thrown.
            return serverup;
        }

        private void exportTagDefFromUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs from the USB drive list's button, so USBForm is the form opened by whichever menu
        /// item attached this handler.
        /// </summary>
        private void usbtagexport(object sender, EventArgs e)
        {
            // Exactly one drive must be selected; the USB form is closed on both paths.
            if (USBForm.lvwUSB.SelectedItems.Count == 1)
            {
                // The selected item's text is used as the folder root, and "/config/" is appended
                // to it to build the search path.
                string s = USBForm.lvwUSB.SelectedItems[0].Text;
                USBForm.Close();

                // Looks in the drive's config folder. If that folder is missing, GetFiles throws,
                // and nothing here catches it.
                filePaths = Directory.GetFiles(s + "/config/", "*.tdf");

                // Count() is the LINQ extension on the array. With no matching file, the message
                // under NO_TAG is shown and no machine picker opens.
                if (filePaths.Count() == 0)
                {
                    MessageBox.Show(LangImp.Labels["NO_TAG"]);
                }
                else
                {
                    // filePaths is kept in a field because the database-upload handler reads it
                    // after the machine picker's button is clicked.
                    sync = new MachineConfigs(false);
                    // A new picker and subscription are created on each run, so only this run's
                    // handler is attached. ShowDialog blocks until the picker closes.
                    sync.btnGet.Click += new System.EventHandler(this.tagfromUSBToDatabase);
                    sync.ShowDialog();
                }
            }
            else
            {
                USBForm.Close();
                MessageBox.Show(LangImp.Labels["EXPORT_FAILED"]);
            }
        }

        private void exportCanDefFromUSBToDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Mirrors usbtagexport for CAN map files: it searches the drive's config folder for *.jcm,
        /// shows NO_CAN when there are none, and wires the picker's button to canfromUSBToDatabase.
        /// The same rules hold: exactly one drive must be selected, the USB form closes on both
        /// paths, and a missing config folder makes GetFiles throw.
        /// </summary>
        private void usbcanexport(object sender, EventArgs e)
        {
            if (USBForm.lvwUSB.SelectedItems.Count == 1)
            {
                string s = USBForm.lvwUSB.SelectedItems[0].Text;
                USBForm.Close();

                filePaths = Directory.GetFiles(s + "/config/", "*.jcm");

                if (filePaths.Count() == 0)
                {
                    MessageBox.Show(LangImp.Labels["NO_CAN"]);
                }
                else
                {
                    sync = new MachineConfigs(false);
                    sync.btnGet.Click += new System.EventHandler(this.canfromUSBToDatabase);
                    sync.ShowDialog();
                }
            }
            else
            {
                USBForm.Close();
                MessageBox.Show(LangImp.Labels["EXPORT_FAILED"]);
            }
        }

        private void exportCanDefToDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Prints, for every system time zone, the adjustment rule in force at this moment, first
        /// as readable fields and then as a one-line TZ-style string.
        /// </summary>
        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (TimeZoneInfo z in TimeZoneInfo.GetSystemTimeZones())
            {
                TimeZoneInfo.AdjustmentRule[] rules = z.GetAdjustmentRules();
                // Zones with no daylight rules return an empty array and print nothing.
                if (rules.Count() != 0)
                {
                    foreach (TimeZoneInfo.AdjustmentRule rule in rules)
                    {
                        // Only the adjustment rule in force today is printed; expired and future
                        // rules are skipped.
                        if (rule.DateEnd > DateTime.Now && rule.DateStart < DateTime.Now)
                        {
                            Console.WriteLine();
                            // BaseUtcOffset prints as a TimeSpan, such as "01:00:00" or
                            // "-05:00:00".
                            Console.WriteLine("Name: " + z.Id + "\r\nOffset: " + z.BaseUtcOffset);
                            Console.WriteLine("Start: " + rule.DaylightTransitionStart.Month + "," + rule.DaylightTransitionStart.Week + "," + rule.DaylightTransitionStart.Day + "\r\nEnd: " + rule.DaylightTransitionEnd.Month + "," + rule.DaylightTransitionEnd.Week + "," + rule.DaylightTransitionEnd.Day + "\r\nDelta: " + rule.DaylightDelta);
                            
                            // Ticks are 100 ns each, so 36000000000 ticks is one hour. The sign is
                            // flipped because the printed string counts offsets west of UTC as
                            // positive, e.g. UTC-5 -> +5.
                            double off = z.BaseUtcOffset.Ticks;
                            // 36000000000 is 60 × 60 × 10,000,000 ticks. Example: UTC+1 gives
                            // 36000000000 ticks, then 1, then -1 after the flip. A half-hour zone
                            // such as UTC+5:30 gives 5.5, then -5.5.
                            off = off / 36000000000;
                            off *= -1;

                            // The daylight offset is the standard offset plus the delta, with the
                            // same sign flip, e.g. base -5 h and delta 1 h -> -4 h -> "+4".
                            double off2 = (z.BaseUtcOffset.Ticks - rule.DaylightDelta.Ticks);
                            // Trace: base UTC+1 with a 1 h delta gives 36000000000 - 36000000000 =
                            // 0 ticks, then 0 hours, which prints as "+0".
                            off2 = off2 / 36000000000;
                            // The "+;-;+" format used below prints only a sign: "+" for positive
                            // and zero, "-" for negative. Math.Abs supplies the magnitude, so -1
                            // prints "-1" and 5.5 prints "+5.5".
                            off2 *= -1;

                            // This prints a POSIX-style TZ rule: standard and daylight offsets,
                            // then start and end as Month.Week.Day. Week 5 means the last such
                            // weekday of the month.
                            Console.WriteLine("DLT" + off.ToString("+;-;+") + Math.Abs(off) + "DLTDST" + off2.ToString("+;-;+") + Math.Abs(off2) + ",M" + rule.DaylightTransitionStart.Month + "." + rule.DaylightTransitionStart.Week + "." + rule.DaylightTransitionStart.Day + ",M" + rule.DaylightTransitionEnd.Month + "." + rule.DaylightTransitionEnd.Week + "." + rule.DaylightTransitionEnd.Day);
                        }

                    }
                }
            }
        }

        private void toUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // ImportPath is only stored here; nothing in this handler reads it. The work on
                // the chosen drive is left to CanExport, attached below to the USB form's button.
                FileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "JoyCanMap files (*.jcm)|*.jcm|All files (*.*)|*.*";
                // If the dialog is cancelled, ImportPath keeps its previous value and the USB form
                // still opens.
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    ImportPath = fileDialog.FileName;
                }

                USBForm = new USB(LangImp.Labels["CANEXPORT"]);
                USBForm.button1.Click += new System.EventHandler(this.CanExport);
                USBForm.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any exception from building or showing either dialog is written to the console,
                // and the handler returns with nothing else done.
                Console.WriteLine(ex.Message);
            }
        }

        private void fromUSBToDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The second step of this command is usbcanexport, which finds the .jcm files on the
            // drive chosen in this form.
            USBForm = new USB(LangImp.Labels["SELECT"]);
            USBForm.button1.Click += new System.EventHandler(this.usbcanexport);
            USBForm.ShowDialog();
        }


        private void canfromUSBToDatabase(object sender, EventArgs e)
        {
            // With no machine selected, the message is shown and the picker stays open, so the
            // user can pick one and click again.
            if (sync.lvwConfig.SelectedItems.Count == 0)
            {
                MessageBox.Show(LangImp.Labels["SELECT_A_MACHINE"]);
            }
            else
            {
                try
                {
                    // The client is taken from the shared WCF.DataloggerClient.Instance and kept
                    // in wcfclient, the field that toDatabaseToolStripMenuItem_Click also calls.
                    wcfclient = WCF.DataloggerClient.Instance;
                    // Only the first found file is uploaded, even when several match. sync.m
                    // supplies the picked machine's three identifying values.
                    FileInfo canFile = new FileInfo(filePaths[0]);
                    // The bytes come straight from filePaths[0]. The FileInfo above is used only
                    // for FullName in the success message.
                    byte[] tbf = File.ReadAllBytes(filePaths[0]);
                    wcfclient.UploadCAN_M(tbf, sync.m[0], sync.m[1], sync.m[2]);
                    // The picker closes only after the upload returns. Any exception from reading
                    // or uploading skips this line, so the picker stays open behind the
                    // EXPORT_FAILED message.
                    sync.Close();
                    MessageBox.Show(LangImp.Labels["EXPORTED_TO_DATABASE"] + ":" + canFile.FullName);
                }
                catch
                {
                    MessageBox.Show(LangImp.Labels["EXPORT_FAILED"]);
                }
            }
        }
        private void fromFileToDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "JoyCanMap files (*.jcm)|*.jcm|All files (*.*)|*.*";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                ImportPath = fileDialog.FileName;
                // Wraps the chosen file in a one-element array so the same upload handler serves
                // both the file and USB paths.
                filePaths = new string[1];
                filePaths[0] = ImportPath;
                sync = new MachineConfigs(false);
                sync.btnGet.Click += new System.EventHandler(this.canfromUSBToDatabase);
                sync.ShowDialog();
            }
            else
            {
                // A cancelled file dialog is reported as EXPORT_FAILED, no picker opens, and
                // filePaths keeps its earlier contents.
                MessageBox.Show(LangImp.Labels["EXPORT_FAILED"]);
            }
        }

        private void fromDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This picker gets true where the export paths pass false, and its button runs
            // getimportdata rather than an upload handler.
            sync = new MachineConfigs(true);
            sync.btnGet.Click += new System.EventHandler(this.getimportdata);
            sync.ShowDialog();
        }

        private void fromUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The second step is usbimport, run when the USB form's button is clicked.
            USBForm = new USB(LangImp.Labels["IMPORT"]);
            USBForm.button1.Click += new EventHandler(this.usbimport);
            USBForm.ShowDialog();
        }

        /// <summary>
        /// Trim makes fields holding only spaces count as blank, so the refusal below also applies
        /// to whitespace-only entries.
        /// </summary>
        private void toDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The export is refused only when model, serial number and type are all blank; one
            // filled field is enough.
            if (tbxMModel.Text.Trim() == "" && tbxMSNum.Text.Trim() == "" && cbxMType.Text.Trim() == "")
            {
                MessageBox.Show(LangImp.Labels["SELECT_A_MACHINE"]);
            }
            else
            {
                // The string from getdata is sent to SetConfig unchanged. No exception from the
                // call is caught here, so the success message appears only if SetConfig returns.
                string a = getdata();
                // Uses the existing wcfclient, which this handler never sets itself.
                wcfclient.SetConfig(a);
                MessageBox.Show(LangImp.Labels["EXPORTED_TO_DATABASE"]);
            }
        }


        private void toUSBToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The second step is usbexport, run from the USB form's button.
            USBForm = new USB(LangImp.Labels["EXPORT"]);
            USBForm.button1.Click += new EventHandler(this.usbexport);
            USBForm.ShowDialog();
        }

        private void toUSBToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                // Same flow as the CAN export item above, but for tag definition files (*.tdf)
                // with TagExport as the button handler. A cancelled dialog leaves ImportPath as it
                // was, and the USB form still opens.
                FileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "JoyTagDef files (*.tdf)|*.tdf|All files (*.*)|*.*";
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    ImportPath = fileDialog.FileName;
                }
                USBForm = new USB(LangImp.Labels["TAGEXPORT"]);
                USBForm.button1.Click += new System.EventHandler(this.TagExport);
                USBForm.ShowDialog();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

    }
}
