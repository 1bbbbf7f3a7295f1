/*
 * Turns machine settings, tag readings, parameter snapshots and alarm snapshots into
 * comma-separated files with CsvHelper, and packs most of these logs into a zip that has a
 * password. Each log writer builds a file name from the local clock (year, month, day, hour,
 * minute, second, millisecond) plus the machine type and serial. It writes a header and rows
 * inside using blocks, and only after those blocks close does it call ZipFiles, which writes the
 * zip into a directory taken from LogMachineHandler.Instance._Config, after which the caller
 * deletes the plain file. The two client-log writers instead leave a plain .csv in ClientDir, and
 * the data and client writers expect each list entry to be a comma-separated alias, value and unit
 * triple keyed by a timestamp string. The remaining methods write fixed sample records to a memory
 * stream, the console or Test.csv, and failures in the zip step or in the initial snapshot are
 * logged through the class's log4net logger.
 */
using CsvHelper;
using Ionic.Zip;
using Joy.TagDefinition.Client.data;
using log4net;
using SurfaceLogging.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SurfaceLogging.CSV
{
    /// <summary>
    /// Writes machine configuration, data, client, parameter and alarm logs to csv files.
    /// </summary>
    public class CsvWriting
    {
        /// <summary>
        /// initialize an instance of CsvWriting
        /// </summary>
        public CsvWriting()
        { }

        /// <summary>
        ///  Writes sample fields to an in-memory csv stream.
        /// </summary>
        public static void WriteToCsvFile()
        {
            // The writer does not need to dispose of the memory stream.
            var memoryStream = new MemoryStream();
            // AutoFlush makes the StreamWriter pass every write straight on to memoryStream, so
            // the read further down sees the bytes without an explicit Flush; the CsvWriter below
            // writes through this same StreamWriter.
            var textWriter = new StreamWriter(memoryStream) { AutoFlush = true };
            var csvWriter = new CsvWriter(textWriter);

            // Date
            var now = DateTime.Now.ToString();
            // Guid
            var guid = Guid.NewGuid().ToString();

            // Write fields
            csvWriter.WriteField("one");
            // A field that contains the delimiter, as "one, two" does, is written inside double
            // quotes so that the comma is not read as a column break.
            csvWriter.WriteField("one, two");
            // Embedded double quotes are doubled inside a quoted field, so this value is written
            // as "one ""two"" three" and reads back as the original text.
            csvWriter.WriteField("one \"two\" three");
            csvWriter.WriteField(" one ");
            // Example of how to convert values types.
            csvWriter.WriteField(now);
            // The generic overloads convert each number to text with CsvHelper's converter for
            // that type, so the short 1 and the float 4 each become one ordinary field in the same
            // record.
            csvWriter.WriteField<short>(1);
            csvWriter.WriteField<int>(2);
            csvWriter.WriteField<long>(3);
            csvWriter.WriteField<float>(4);
            csvWriter.WriteField<double>(5);
            csvWriter.WriteField(guid);
            // NextRecord closes the record, which at this point holds eleven fields: four literal
            // strings, the time text, five numbers and the Guid.
            csvWriter.NextRecord();

            var stream = new StreamReader(memoryStream);
            // After writing, the stream position sits at the end of the data; setting it back to 0
            // lets ReadToEnd return the whole record instead of nothing.
            memoryStream.Position = 0;
            var outValue = stream.ReadToEnd();

        }

        /// <summary>
        /// Creates new datalog csv file
        /// </summary>
        public static void CreateDataLogCsvFile(String fileName)
        {
            Console.WriteLine("Creating datalog file.");
            // fileName is used exactly as given, so a relative name resolves against the working
            // directory. File.AppendText creates the file when it is absent and appends when it
            // exists, so calling this twice on one file leaves two header rows.
            using (var fileStream = File.AppendText(fileName))
            using (var writer = new CsvWriter(fileStream))
            {
                // Write rows
                writer.WriteField("Tag Alias");
                writer.WriteField("Sensor Value");
                writer.WriteField("Unit");
                writer.WriteField("Time Stamp");
                // Only the four-column header record is written here; disposing the writers at the
                // end of the using blocks flushes it to disk.
                writer.NextRecord();
            }
        }

        /// <summary>
        /// Creates a csv file containing configuration information
        /// </summary>
        /// <param name="machine"></param>
        /// <param name="machineConfigurationModel"></param>
        /// <param name="tagDefinitions"></param>
        public static void WriteMachineConfiguration(Machine machine, MachineConfigurationModel machineConfigurationModel, List<TagDetails> tagDefinitions)
        {
            // Each property reads the local clock on its own; the seven values feed only the
            // timestamp part of the file name built below.
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;
            int hour = DateTime.Now.Hour;
            int minute = DateTime.Now.Minute;
            int second = DateTime.Now.Second;
            int millisecond = DateTime.Now.Millisecond;

            // Values below 10 get a leading zero so each part is two digits wide: month 3 becomes
            // "03" while month 11 stays "11". The year is used as it is, and the millisecond is
            // padded to three digits by the "000" format on the name line.
            string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
            string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
            string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
            string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
            string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();

            // The name has the form year, month, day, then "_", then hour, minute, second and
            // millisecond, then "_Type_Serial", with no extension yet: hour 9, minute 5, second 4
            // and millisecond 42 give the middle part "_090504042_".
            string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machine.Type + "_" + machine.Serial;
            // The .mcg file is created in the working directory, not in MachineConfigDir; only the
            // zip made afterwards ends up there. AppendText appends to an existing file of the
            // same name, which requires the same type and serial within the same millisecond.
            using (var mstream = File.AppendText(fileName + ".mcg"))
            using (var writer = new CsvWriter(mstream))
            {
                // The first record is a two-column Name/Value header, and every setting below
                // becomes one two-field record in the fixed order of the blocks that follow.
                writer.WriteField("Name");
                writer.WriteField("Value");
                writer.NextRecord();

                // MachineId, Type, Model and Serial come from the Machine argument rather than
                // from the configuration model, and are written with no trimming and no null
                // check.
                writer.WriteField("Machine");
                writer.WriteField(machine.MachineId);
                writer.NextRecord();

                writer.WriteField("Type");
                writer.WriteField(machine.Type);
                writer.NextRecord();

                writer.WriteField("Model");
                writer.WriteField(machine.Model);
                writer.NextRecord();

                writer.WriteField("Serial Number");
                writer.WriteField(machine.Serial);
                writer.NextRecord();

                writer.WriteField("Timezone");
                // TimeZone is written as it is; the rows from W_SSID onward use a null check and
                // Trim instead.
                writer.WriteField(machineConfigurationModel.TimeZone);
                writer.NextRecord();

                writer.WriteField("W_SSID");
                // A null property writes an empty Value cell so that the record still has two
                // fields; a non-null value is trimmed of leading and trailing whitespace, so "
                // abc " is written as "abc". Every configuration row down to
                // Test_Diagnostics_Enabled repeats this pattern.
                if (machineConfigurationModel.W_SSID != null)
                {
                    writer.WriteField(machineConfigurationModel.W_SSID.Trim());
                }
                else { writer.WriteField(string.Empty); }

                // NextRecord closes each Name/Value pair; without it the next label and value
                // would be appended to the same line, making a four-field record.
                writer.NextRecord();

                writer.WriteField("W_Security_Type");
                if (machineConfigurationModel.W_Security_Type != null)
                {
                    writer.WriteField(machineConfigurationModel.W_Security_Type.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("W_Encryption_Key");
                if (machineConfigurationModel.W_Encryption_Key != null)
                {
                    writer.WriteField(machineConfigurationModel.W_Encryption_Key.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("W_Key");
                if (machineConfigurationModel.W_Key != null)
                {
                    writer.WriteField(machineConfigurationModel.W_Key.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("W_IP_Address");
                if (machineConfigurationModel.W_IP_Address != null)
                {
                    writer.WriteField(machineConfigurationModel.W_IP_Address.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("W_Subnet_mask");
                if (machineConfigurationModel.W_Subnet_mask != null)
                {
                    writer.WriteField(machineConfigurationModel.W_Subnet_mask.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("W_Gateway");
                if (machineConfigurationModel.W_Gateway != null)
                {
                    writer.WriteField(machineConfigurationModel.W_Gateway.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("W_Min_Speed");
                if (machineConfigurationModel.W_Min_Speed != null)
                {
                    writer.WriteField(machineConfigurationModel.W_Min_Speed.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                // The E_ rows follow the same pattern; adding a setting means adding its label
                // field, the guarded value field and its own NextRecord at the position it should
                // take in the file.
                writer.WriteField("E_IP_Address");
                if (machineConfigurationModel.E_IP_Address != null)
                {
                    writer.WriteField(machineConfigurationModel.E_IP_Address.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("E_Subnet_mask");
                if (machineConfigurationModel.E_Subnet_mask != null)
                {
                    writer.WriteField(machineConfigurationModel.E_Subnet_mask.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("E_Gateway");
                if (machineConfigurationModel.E_Gateway != null)
                {
                    writer.WriteField(machineConfigurationModel.E_Gateway.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("E_Link_Speed");
                if (machineConfigurationModel.E_Link_Speed != null)
                {
                    writer.WriteField(machineConfigurationModel.E_Link_Speed.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("E_Link_Duplex");
                if (machineConfigurationModel.E_Link_Duplex != null)
                {
                    writer.WriteField(machineConfigurationModel.E_Link_Duplex.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                // The order of these blocks is the row order of the output, so moving a block
                // moves its row in every file written from then on.
                writer.WriteField("CAN1_Speed");
                if (machineConfigurationModel.CAN1_Speed != null)
                {
                    writer.WriteField(machineConfigurationModel.CAN1_Speed.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("CAN2_Speed");
                if (machineConfigurationModel.CAN2_Speed != null)
                {
                    writer.WriteField(machineConfigurationModel.CAN2_Speed.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Allow_Network_Adjust");
                if (machineConfigurationModel.Allow_Network_Adjust != null)
                {
                    writer.WriteField(machineConfigurationModel.Allow_Network_Adjust.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("TimeZone_id");
                if (machineConfigurationModel.TimeZone_id != null)
                {
                    writer.WriteField(machineConfigurationModel.TimeZone_id.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("M_Type");
                if (machineConfigurationModel.M_Type != null)
                {
                    writer.WriteField(machineConfigurationModel.M_Type.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("M_Serial");
                if (machineConfigurationModel.M_Serial != null)
                {
                    writer.WriteField(machineConfigurationModel.M_Serial.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("M_Model");
                if (machineConfigurationModel.M_Model != null)
                {
                    writer.WriteField(machineConfigurationModel.M_Model.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("FTP_IP");
                if (machineConfigurationModel.FTP_IP != null)
                {
                    writer.WriteField(machineConfigurationModel.FTP_IP.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("NTP_IP");
                if (machineConfigurationModel.NTP_IP != null)
                {
                    writer.WriteField(machineConfigurationModel.NTP_IP.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("E_DNS");
                if (machineConfigurationModel.E_DNS != null)
                {
                    writer.WriteField(machineConfigurationModel.E_DNS.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("W_DNS");
                if (machineConfigurationModel.W_DNS != null)
                {
                    writer.WriteField(machineConfigurationModel.W_DNS.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("FTP_User");
                if (machineConfigurationModel.FTP_User != null)
                {
                    writer.WriteField(machineConfigurationModel.FTP_User.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("FTP_Pass");
                if (machineConfigurationModel.FTP_Pass != null)
                {
                    writer.WriteField(machineConfigurationModel.FTP_Pass.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("FTP_Mode");
                if (machineConfigurationModel.FTP_Mode != null)
                {
                    writer.WriteField(machineConfigurationModel.FTP_Mode.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("FTP_DNS");
                if (machineConfigurationModel.FTP_DNS != null)
                {
                    writer.WriteField(machineConfigurationModel.FTP_DNS.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("FTPPort");
                if (machineConfigurationModel.FTPPort != null)
                {
                    writer.WriteField(machineConfigurationModel.FTPPort.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("NTP_DNS");
                if (machineConfigurationModel.NTP_DNS != null)
                {
                    writer.WriteField(machineConfigurationModel.NTP_DNS.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("ServerIP");
                if (machineConfigurationModel.ServerIP != null)
                {
                    writer.WriteField(machineConfigurationModel.ServerIP.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                // Trim is called on each of the Parameter_, DL_ and RTC_ values as on the rows
                // above, so they are handled as text and written unchanged apart from surrounding
                // whitespace.
                writer.WriteField("Parameter_Active");
                if (machineConfigurationModel.Parameter_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_DL_CANID");
                if (machineConfigurationModel.Parameter_DL_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_DL_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_Time_CANID");
                if (machineConfigurationModel.Parameter_Time_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_Time_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_Time_ID");
                if (machineConfigurationModel.Parameter_Time_ID != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_Time_ID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_Date_ID");
                if (machineConfigurationModel.Parameter_Date_ID != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_Date_ID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_TZ_ID");
                if (machineConfigurationModel.Parameter_TZ_ID != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_TZ_ID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_SN_Active");
                if (machineConfigurationModel.Parameter_SN_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_SN_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_SN_CANID");
                if (machineConfigurationModel.Parameter_SN_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_SN_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Parameter_SN_ID");
                if (machineConfigurationModel.Parameter_SN_ID != null)
                {
                    writer.WriteField(machineConfigurationModel.Parameter_SN_ID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_Status_Active");
                if (machineConfigurationModel.DL_Status_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Status_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_Status_CANID");
                if (machineConfigurationModel.DL_Status_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Status_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_PN_Active");
                if (machineConfigurationModel.DL_PN_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_PN_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_PN_CANID");
                if (machineConfigurationModel.DL_PN_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_PN_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_Local_RX_Active");
                if (machineConfigurationModel.RTC_Local_RX_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_Local_RX_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_Local_RX_Port");
                if (machineConfigurationModel.RTC_Local_RX_Port != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_Local_RX_Port.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_Local_RX_CANID");
                if (machineConfigurationModel.RTC_Local_RX_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_Local_RX_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_Local_TX_Active");
                if (machineConfigurationModel.RTC_Local_TX_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_Local_TX_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_Local_TX_Port");
                if (machineConfigurationModel.RTC_Local_TX_Port != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_Local_TX_Port.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_Local_TX_CANID");
                if (machineConfigurationModel.RTC_Local_TX_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_Local_TX_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_UTC_RX_Active");
                if (machineConfigurationModel.RTC_UTC_RX_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_UTC_RX_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_UTC_RX_Port");
                if (machineConfigurationModel.RTC_UTC_RX_Port != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_UTC_RX_Port.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_UTC_RX_CANID");
                if (machineConfigurationModel.RTC_UTC_RX_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_UTC_RX_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_UTC_TX_Active");
                if (machineConfigurationModel.RTC_UTC_TX_Active != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_UTC_TX_Active.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_UTC_TX_Port");
                if (machineConfigurationModel.RTC_UTC_TX_Port != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_UTC_TX_Port.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("RTC_UTC_TX_CANID");
                if (machineConfigurationModel.RTC_UTC_TX_CANID != null)
                {
                    writer.WriteField(machineConfigurationModel.RTC_UTC_TX_CANID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("LMPort");
                if (machineConfigurationModel.LMPort != null)
                {
                    writer.WriteField(machineConfigurationModel.LMPort.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                // The remaining DL_, Wifi_ and Test_ rows close the settings table; nothing after
                // Test_Diagnostics_Enabled belongs to it.
                writer.WriteField("DL_Accelerometer_Bus");
                if (machineConfigurationModel.DL_Accelerometer_Bus != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Accelerometer_Bus.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_Accelerometer_CAN_ID");
                if (machineConfigurationModel.DL_Accelerometer_CAN_ID != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Accelerometer_CAN_ID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_Temperature_Bus");
                if (machineConfigurationModel.DL_Temperature_Bus != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Temperature_Bus.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_Temperature_CAN_ID");
                if (machineConfigurationModel.DL_Temperature_CAN_ID != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Temperature_CAN_ID.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_Min_Streamrate");
                if (machineConfigurationModel.DL_Min_Streamrate != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Min_Streamrate.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("DL_Min_Lograte");
                if (machineConfigurationModel.DL_Min_Lograte != null)
                {
                    writer.WriteField(machineConfigurationModel.DL_Min_Lograte.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Wifi_Transmit");
                if (machineConfigurationModel.Wifi_Transmit != null)
                {
                    writer.WriteField(machineConfigurationModel.Wifi_Transmit.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Wifi_Transmit_Enabled");
                if (machineConfigurationModel.Wifi_Transmit_Enabled != null)
                {
                    writer.WriteField(machineConfigurationModel.Wifi_Transmit_Enabled.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Wifi_Sample");
                if (machineConfigurationModel.Wifi_Sample != null)
                {
                    writer.WriteField(machineConfigurationModel.Wifi_Sample.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Wifi_Sample_Enabled");
                if (machineConfigurationModel.Wifi_Sample_Enabled != null)
                {
                    writer.WriteField(machineConfigurationModel.Wifi_Sample_Enabled.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Wifi_Scanning_Enabled");
                if (machineConfigurationModel.Wifi_Scanning_Enabled != null)
                {
                    writer.WriteField(machineConfigurationModel.Wifi_Scanning_Enabled.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                writer.WriteField("Test_Diagnostics_Enabled");
                if (machineConfigurationModel.Test_Diagnostics_Enabled != null)
                {
                    writer.WriteField(machineConfigurationModel.Test_Diagnostics_Enabled.Trim());
                }
                else { writer.WriteField(string.Empty); }
                writer.NextRecord();

                // A record holding one empty field separates the settings table from the tag
                // table, so the file carries two tables one after the other.
                writer.WriteField("");
                writer.NextRecord();

                // The tag table has three columns, whereas the settings table above has two.
                writer.WriteField("Tag Alias/Name");
                writer.WriteField("Tag Description");
                writer.WriteField("Tag Unit");
                writer.NextRecord();

                //write tag definition data
                foreach (var td in tagDefinitions)
                {
                    // Each TagDetails entry becomes one row made of TagName, then TagType in the
                    // column headed Tag Description, then TagDisplayUnit. An empty list leaves
                    // only the header, and a null list makes the foreach throw a
                    // NullReferenceException.
                    writer.WriteField(td.TagName);
                    writer.WriteField(td.TagType);
                    writer.WriteField(td.TagDisplayUnit);
                    writer.NextRecord();
                }
            }
            // ZipFiles runs after both using blocks have been disposed, so the .mcg file is
            // flushed and closed before it is read into the archive; the zip lands in
            // MachineConfigDir with .zip in place of .mcg.
            ZipFiles(fileName + ".mcg", LogMachineHandler.Instance._Config.MachineConfigDir);
            // The plain .mcg file is removed only when ZipFiles returns normally; if it throws,
            // the exception leaves this method and the file stays in the working directory.
            File.Delete(fileName + ".mcg");
        }

        /// <summary>
        /// Writes the client log in row format (dictionary) to a csv file.
        /// </summary>
        /// <param name="outputList"></param>
        public static void WriteClientLogRowCsvFile(Dictionary<string, List<string>> outputList, Machine machine)
        {
            // An empty dictionary writes nothing at all, not even a header, and a null dictionary
            // throws when Count is read.
            if (outputList.Count > 0)
            {
                int year = DateTime.Now.Year;
                int month = DateTime.Now.Month;
                int day = DateTime.Now.Day;
                int hour = DateTime.Now.Hour;
                int minute = DateTime.Now.Minute;
                int second = DateTime.Now.Second;
                int millisecond = DateTime.Now.Millisecond;

                string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
                string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
                string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
                string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
                string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();
                // Two calls for the same machine within one millisecond produce the same name, and
                // because client files are not deleted, AppendText then adds a second header and
                // its rows to the existing file.
                string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machine.Type + "_" + machine.Serial;
                // Client logs go straight into ClientDir as a plain .csv with no zip step. The
                // directory and name are joined by string concatenation, so ClientDir needs its
                // trailing separator: "logs" plus "x.csv" would give "logsx.csv" beside the
                // directory.
                using (var fileStream = File.AppendText(LogMachineHandler.Instance._Config.ClientDir + fileName + ".csv"))
                using (var writer = new CsvWriter(fileStream))
                {
                    // Write rows
                    writer.WriteField("Time Stamp");
                    writer.WriteField("Tag Alias");
                    writer.WriteField("Sensor Value");
                    writer.WriteField("Display Unit");
                    writer.NextRecord();

                    // Each key is written as the Time Stamp of its rows, and each string in its
                    // list is split into alias, value and unit, so key t1 with "Temp,21.5,C" gives
                    // the row t1,Temp,21.5,C.
                    foreach (var item in outputList)
                    {
                        foreach (string val in item.Value)
                        {
                            // Null or empty entries are skipped, so a list can hold blank
                            // placeholders without producing blank rows.
                            if (!String.IsNullOrEmpty(val))
                            {
                                // Split is a plain comma split: an entry with fewer than three
                                // parts throws IndexOutOfRangeException at the missing index,
                                // parts after the third are dropped, and a value that itself
                                // contains a comma is split like any other separator.
                                var valuesArray = val.Split(',');
                                writer.WriteField(item.Key);
                                writer.WriteField(valuesArray[0]);
                                writer.WriteField(valuesArray[1]);
                                writer.WriteField(valuesArray[2]);
                                writer.NextRecord();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Writes the client log in column format (dictionary) to a csv file.
        /// </summary>
        /// <param name="outputList"></param>
        public static void WriteClientLogColumnCsvFile(Dictionary<string, List<string>> outputList, Machine machine)
        {
            // An empty dictionary writes no file; otherwise the file holds one row per key, with
            // all of that key's triples side by side instead of one row per value.
            if (outputList.Count > 0)
            {
                int year = DateTime.Now.Year;
                int month = DateTime.Now.Month;
                int day = DateTime.Now.Day;
                int hour = DateTime.Now.Hour;
                int minute = DateTime.Now.Minute;
                int second = DateTime.Now.Second;
                int millisecond = DateTime.Now.Millisecond;

                string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
                string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
                string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
                string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
                string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();
                string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machine.Type + "_" + machine.Serial;
                // As in the row variant, the file goes straight into ClientDir and is not zipped.
                using (var fileStream = File.AppendText(LogMachineHandler.Instance._Config.ClientDir + fileName + ".csv"))
                using (var writer = new CsvWriter(fileStream))
                {
                    // The header must name one alias/value/unit triple per entry of the longest
                    // list, so the largest Count is found first: lists of 2 and 5 entries give
                    // maxColumnLength 5 and a header of 1 + 15 fields.
                    int maxColumnLength = 0;
                    foreach (var item in outputList)
                    {
                        int localValuesLength = item.Value.Count;
                        if (maxColumnLength < localValuesLength)
                        {
                            maxColumnLength = localValuesLength;
                        }
                    }

                    // Write rows
                    writer.WriteField("Time Stamp");
                    // When every list is empty, maxColumnLength stays 0 and the header holds only
                    // Time Stamp.
                    for (int i = 0; i < maxColumnLength; i++)
                    {
                        writer.WriteField("Tag Alias");
                        writer.WriteField("Tag Value");
                        writer.WriteField("Tag Display Unit");
                    }
                    writer.NextRecord();
                    foreach (var item in outputList)
                    {
                        // Rows are not padded: a key with fewer values than the longest list ends
                        // its record early, and skipped empty entries shorten it further, so later
                        // triples move left rather than leaving gaps.
                        writer.WriteField(item.Key);
                        foreach (string val in item.Value)
                        {
                            if (!String.IsNullOrEmpty(val))
                            {
                                // Each non-empty entry must split into at least three
                                // comma-separated parts, as in the row writer, or the indexing
                                // throws.
                                var valuesArray = val.Split(',');
                                writer.WriteField(valuesArray[0]);
                                writer.WriteField(valuesArray[1]);
                                writer.WriteField(valuesArray[2]);
                            }
                        }
                        // NextRecord is called once per key, after all of that key's triples,
                        // which is what puts a whole list on one line.
                        writer.NextRecord();
                    }
                }
            }
        }


        /// <summary>
        /// Writes the datalog in row format (dictionary) to a csv file.
        /// </summary>
        /// <param name="outputList"></param>
        public static void WriteDataLogRowCsvFile(Dictionary<string, List<string>> outputList, Machine machine)
        {
            // An empty dictionary writes nothing; otherwise the file is written in the working
            // directory and then zipped into DataDir, not kept in a log directory like the client
            // files.
            if (outputList.Count > 0)
            {
                int year = DateTime.Now.Year;
                int month = DateTime.Now.Month;
                int day = DateTime.Now.Day;
                int hour = DateTime.Now.Hour;
                int minute = DateTime.Now.Minute;
                int second = DateTime.Now.Second;
                int millisecond = DateTime.Now.Millisecond;

                string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
                string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
                string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
                string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
                string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();
                string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machine.Type + "_" + machine.Serial;
                using (var fileStream = File.AppendText(fileName + ".csv"))
                using (var writer = new CsvWriter(fileStream))
                {
                    // Write rows
                    writer.WriteField("Time Stamp");
                    writer.WriteField("Tag Alias");
                    writer.WriteField("Sensor Value");
                    writer.WriteField("Display Unit");
                    writer.NextRecord();

                    foreach (var item in outputList)
                    {
                        // Entries are not checked before splitting: a null entry throws on Split,
                        // and an entry with fewer than three comma parts throws on the missing
                        // index, ending the method before the zip step.
                        foreach (string val in item.Value)
                        {
                            var valuesArray = val.Split(',');
                            writer.WriteField(item.Key);
                            writer.WriteField(valuesArray[0]);
                            writer.WriteField(valuesArray[1]);
                            writer.WriteField(valuesArray[2]);
                            writer.NextRecord();
                        }
                    }
                }
                // The using blocks above have already closed the file, so the zip reads its
                // complete contents; the archive keeps fileName with .zip in place of .csv.
                ZipFiles(fileName + ".csv", LogMachineHandler.Instance._Config.DataDir);
                // Deletion follows only a successful ZipFiles, since that method logs and rethrows
                // any failure.
                File.Delete(fileName + ".csv");
            }
        }

        /// <summary>
        /// Writes the datalog in column format (dictionary) to a csv file.
        /// </summary>
        /// <param name="outputList"></param>
        public static void WriteDataLogColumnCsvFile(Dictionary<string, List<string>> outputList, Machine machine)
        {
            // Same layout rules as WriteClientLogColumnCsvFile, but the file is written in the
            // working directory and then zipped into DataDir.
            if (outputList.Count > 0)
            {
                int year = DateTime.Now.Year;
                int month = DateTime.Now.Month;
                int day = DateTime.Now.Day;
                int hour = DateTime.Now.Hour;
                int minute = DateTime.Now.Minute;
                int second = DateTime.Now.Second;
                int millisecond = DateTime.Now.Millisecond;

                string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
                string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
                string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
                string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
                string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();
                string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machine.Type + "_" + machine.Serial;
                using (var fileStream = File.AppendText(fileName + ".csv"))
                using (var writer = new CsvWriter(fileStream))
                {
                    // The longest list decides how many triples the header names, exactly as in
                    // the client column writer.
                    int maxColumnLength = 0;
                    foreach (var item in outputList)
                    {
                        int localValuesLength = item.Value.Count;
                        if (maxColumnLength < localValuesLength)
                        {
                            maxColumnLength = localValuesLength;
                        }
                    }

                    // Write rows
                    writer.WriteField("Time Stamp");
                    for (int i = 0; i < maxColumnLength; i++)
                    {
                        writer.WriteField("Tag Alias");
                        writer.WriteField("Tag Value");
                        writer.WriteField("Tag Display Unit");
                    }
                    writer.NextRecord();
                    foreach (var item in outputList)
                    {
                        writer.WriteField(item.Key);

                        // Every entry is split without a null or empty check, so each must contain
                        // at least three comma-separated parts.
                        foreach (string val in item.Value)
                        {
                            var valuesArray = val.Split(',');
                            writer.WriteField(valuesArray[0]);
                            writer.WriteField(valuesArray[1]);
                            writer.WriteField(valuesArray[2]);
                        }
                        writer.NextRecord();
                    }
                }
                // Row and column data logs both end up in DataDir; their zip names differ only by
                // timestamp, type and serial, not by layout.
                ZipFiles(fileName + ".csv", LogMachineHandler.Instance._Config.DataDir);
                File.Delete(fileName + ".csv");
            }
        }

        /// <summary>
        /// Writes the parameter log to a csv file.
        /// </summary>
        /// <param name="outputDictionary"></param>
        /// <param name="machine"></param>
        public static void WriteParameterLogCsvFile(Dictionary<string, Dictionary<string, ParameterModel>> outputDictionary, Machine machine)
        {
            // Outer keys are timestamps and inner keys are parameter names; an empty outer
            // dictionary writes no file, and each inner entry becomes one row.
            if (outputDictionary.Count > 0)
            {
                int year = DateTime.Now.Year;
                int month = DateTime.Now.Month;
                int day = DateTime.Now.Day;
                int hour = DateTime.Now.Hour;
                int minute = DateTime.Now.Minute;
                int second = DateTime.Now.Second;
                int millisecond = DateTime.Now.Millisecond;

                string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
                string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
                string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
                string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
                string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();
                string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machine.Type + "_" + machine.Serial;
                // The .par file is written in the working directory and zipped into ParameterDir
                // further down.
                using (var fileStream = File.AppendText(fileName + ".par"))
                using (var writer = new CsvWriter(fileStream))
                {
                    // Write rows
                    writer.WriteField("Time Stamp");
                    // The eight header columns line up with the eight fields of each record below:
                    // the SET/GET text fills Parameter Type, the Response/Request text fills
                    // Parameter Method, and ParameterType fills Data Type.
                    writer.WriteField("Parameter Type");
                    writer.WriteField("Parameter Method");
                    writer.WriteField("Data Type");
                    writer.WriteField("Parameter ID");
                    writer.WriteField("Parameter Name");
                    writer.WriteField("Value");
                    writer.WriteField("Unit");
                    writer.NextRecord();

                    foreach (var item in outputDictionary)
                    {
                        foreach (var subitem in item.Value)
                        {
                            var parameterValue = subitem.Value;
                            var parameterName = subitem.Key;
                            writer.WriteField(item.Key);
                            // Convert.ToBoolean turns Set_NOTGet into a flag, true writing SET and
                            // false writing GET; a value it cannot convert throws here, and
                            // nothing in this method catches it, so the zip step is skipped.
                            if (Convert.ToBoolean(parameterValue.Set_NOTGet))
                            {
                                writer.WriteField("SET");
                            }
                            else
                            {
                                writer.WriteField("GET");
                            }
                            // Response_NOTRequest is converted the same way: true writes Response
                            // and false writes Request.
                            if (Convert.ToBoolean(parameterValue.Response_NOTRequest))
                            {
                                writer.WriteField("Response");
                            }
                            else
                            {
                                writer.WriteField("Request");
                            }
                            writer.WriteField(parameterValue.ParameterType);
                            writer.WriteField(parameterValue.ParameterID);
                            // The last character of each inner key is cut off before writing, so a
                            // key "abcX" is written as "abc"; an empty key makes Substring throw
                            // ArgumentOutOfRangeException.
                            writer.WriteField(parameterName.Substring(0, parameterName.Length - 1));
                            writer.WriteField(parameterValue.ParameterValue);
                            writer.WriteField(parameterValue.ParameterUnit);
                            writer.NextRecord();
                        }
                    }
                }
                // The archive goes to ParameterDir; ".par" has four characters, which is exactly
                // what ZipFiles strips when naming the zip.
                ZipFiles(fileName + ".par", LogMachineHandler.Instance._Config.ParameterDir);
                File.Delete(fileName + ".par");
            }
        }

        /// <summary>
        /// Writes the alarm log to a csv file.
        /// </summary>
        /// <param name="outputDictionary"></param>
        /// <param name="machine"></param>
        public static void WriteAlarmLogCsvFile(Dictionary<string, Dictionary<string, AlarmLogModel>> outputDictionary, Machine machine)
        {
            // An empty dictionary writes no file; otherwise each inner entry becomes one row
            // stamped with its outer key, and the inner keys themselves are not written.
            if (outputDictionary.Count > 0)
            {
                int year = DateTime.Now.Year;
                int month = DateTime.Now.Month;
                int day = DateTime.Now.Day;
                int hour = DateTime.Now.Hour;
                int minute = DateTime.Now.Minute;
                int second = DateTime.Now.Second;
                int millisecond = DateTime.Now.Millisecond;

                string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
                string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
                string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
                string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
                string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();
                string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machine.Type + "_" + machine.Serial;
                // The .alm file is written in the working directory and, once closed, zipped into
                // AlarmDir and deleted.
                using (var fileStream = File.AppendText(fileName + ".alm"))
                using (var writer = new CsvWriter(fileStream))
                {
                    // Write rows
                    writer.WriteField("Timestamp");
                    writer.WriteField("State");
                    writer.WriteField("Severity");
                    writer.WriteField("Number");
                    writer.WriteField("Text");
                    writer.NextRecord();

                    foreach (var item in outputDictionary)
                    {
                        foreach (var subitem in item.Value)
                        {
                            writer.WriteField(item.Key);
                            writer.WriteField(subitem.Value.State);
                            writer.WriteField(subitem.Value.Severity);
                            writer.WriteField(subitem.Value.Number);
                            writer.WriteField(subitem.Value.Text);
                            writer.NextRecord();
                        }
                    }
                }
                // As with the other logs, the zip is made after the writers are disposed and the
                // plain file is deleted only if zipping succeeds.
                ZipFiles(fileName + ".alm", LogMachineHandler.Instance._Config.AlarmDir);
                File.Delete(fileName + ".alm");
            }
        }

        /// <summary>
        ///  Create Csv file to write to
        /// </summary>
        /// <param name="fileName">File Name</param>
        /// <param name="machineType">Type of machine</param>
        /// <param name="serial">Serial number of machine</param>
        public static void CreateCsvFile(string fileName, string machineType, string serial)
        {
            Console.WriteLine("Writing to csv file.");

            // Output goes to Test.csv in the working directory, and FileMode.Create replaces any
            // existing file of that name.
            using (var stream = File.Open("Test.csv", FileMode.Create))
            using (var writer = new StreamWriter(stream))
            using (var csvWriter = new CsvWriter(writer))
            {
                // Write header.
                csvWriter.WriteField("String Column");
                csvWriter.WriteField("Int Column");
                csvWriter.WriteField("Guid Column");
                csvWriter.WriteField("Custom Type Column");
                // The header and the data record both have four fields, so each value sits under
                // its label.
                csvWriter.NextRecord();

                // Write data
                csvWriter.WriteField("one");
                csvWriter.WriteField(1.ToString());
                csvWriter.WriteField(Guid.NewGuid().ToString());
                csvWriter.WriteField(new CustomType { First = 1, Second = 2, Third = 3 });
                csvWriter.NextRecord();
            } // Dispose writes csv file.

            Console.WriteLine("Done writing");
        }

        /// <summary>
        /// Writes a sample header and one data record into a memory stream and prints what the
        /// stream holds; every value is turned into a string first, so CsvHelper only has to quote
        /// and escape text.
        /// </summary>
        public static void WriteRawFields()
        {
            Console.WriteLine("Write raw fields");
            // The memory stream, its writer and its reader share one buffer; the using statements
            // dispose in reverse order, so the CsvWriter is disposed first and the memory stream
            // last.
            using (var memoryStream = new MemoryStream())
            using (var stringWriter = new StreamWriter(memoryStream))
            using (var streamReader = new StreamReader(memoryStream))
            using (var csvWriter = new CsvWriter(stringWriter))
            {
                csvWriter.WriteField("String Column");
                csvWriter.WriteField("Int Column");
                csvWriter.WriteField("Guid Column");
                csvWriter.WriteField("Custom Type Column");
                csvWriter.NextRecord();

                csvWriter.WriteField("one");
                csvWriter.WriteField(1.ToString());
                csvWriter.WriteField(Guid.NewGuid().ToString());
                // ToString is called on the CustomType here, so the written text is whatever that
                // type's ToString returns.
                csvWriter.WriteField(new CustomType { First = 1, Second = 2, Third = 3 }.ToString());
                csvWriter.NextRecord();

                // Read values
                memoryStream.Position = 0;
                // The position is reset just above so that ReadToEnd starts at the first byte;
                // only bytes the StreamWriter has already passed on to the stream are read.
                Console.WriteLine(streamReader.ReadToEnd());
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Writes the four header labels and the four sample values into a single record, because
        /// NextRecord is called only once at the end.
        /// </summary>
        public static void WriteFields()
        {
            Console.WriteLine("Write fields");
            using (var memoryStream = new MemoryStream())
            using (var stringWriter = new StreamWriter(memoryStream))
            using (var streamReader = new StreamReader(memoryStream))
            using (var csvWriter = new CsvWriter(stringWriter))
            {
                csvWriter.WriteField("String Column");
                csvWriter.WriteField("Int Column");
                csvWriter.WriteField("Guid Column");
                csvWriter.WriteField("Custom Type Column");
                csvWriter.WriteField("one");
                // The generic overloads hand the int, Guid and CustomType values to CsvHelper's
                // converters for those types, unlike WriteRawFields, which passes only strings.
                csvWriter.WriteField<int>(1);
                csvWriter.WriteField<Guid>(Guid.NewGuid());
                csvWriter.WriteField<CustomType>(new CustomType { First = 1, Second = 2, Third = 3 });
                csvWriter.NextRecord();

                // Read values
                memoryStream.Position = 0;
                Console.WriteLine(streamReader.ReadToEnd());
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Builds two CustomObject instances and writes each through WriteRecord, which turns the
        /// object's members into fields by CsvHelper's mapping for that type, then prints the
        /// stream contents.
        /// </summary>
        public static void WriteRecordsNoAttributes()
        {
            Console.WriteLine("Write records no attributes:");

            var records = new List<CustomObject>
            {
                new CustomObject
                {
                    CustomTypeColumn = new CustomType { First = 1, Second = 2, Third = 3 },
                    GuidColumn = Guid.NewGuid(),
                    IntColumn = 1,
                    StringColumn = "one"
                },
                new CustomObject
                {
                    CustomTypeColumn = new CustomType { First = 4, Second = 5, Third = 6 },
                    GuidColumn = Guid.NewGuid(),
                    IntColumn = 2,
                    StringColumn = "two"
                }
            };

            using (var memoryStream = new MemoryStream())
            using (var stringWriter = new StreamWriter(memoryStream))
            using (var streamReader = new StreamReader(memoryStream))
            using (var csvWriter = new CsvWriter(stringWriter))
            {
                // Records are written one at a time with WriteRecord rather than passing the whole
                // list in one call.
                foreach (var record in records)
                {
                    csvWriter.WriteRecord(record);
                }

                // Read values
                memoryStream.Position = 0;
                Console.WriteLine(streamReader.ReadToEnd());
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Same steps as WriteRecordsNoAttributes, but with CustomObjectWithMapping, so CsvHelper's
        /// mapping for that type decides which fields are written and in what order.
        /// </summary>
        public static void WriteRecordsWithAttributes()
        {
            Console.WriteLine("Write records with attributes:");

            var records = new List<CustomObjectWithMapping>
            {
                new CustomObjectWithMapping
                {
                    CustomTypeColumn = new CustomType { First = 1, Second = 2, Third = 3 },
                    GuidColumn = Guid.NewGuid(),
                    IntColumn = 1,
                    StringColumn = "one"
                },
                new CustomObjectWithMapping
                {
                    CustomTypeColumn = new CustomType { First = 4, Second = 5, Third = 6 },
                    GuidColumn = Guid.NewGuid(),
                    IntColumn = 2,
                    StringColumn = "two"
                }
            };

            using (var memoryStream = new MemoryStream())
            using (var stringWriter = new StreamWriter(memoryStream))
            using (var streamReader = new StreamReader(memoryStream))
            using (var csvWriter = new CsvWriter(stringWriter))
            {
                foreach (var record in records)
                {
                    csvWriter.WriteRecord(record);
                }

                // Read values
                memoryStream.Position = 0;
                Console.WriteLine(streamReader.ReadToEnd());
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Writes one snapshot of every tag in machineTagValues._TagData under a single shared
        /// timestamp, then zips it into DataDir and deletes the plain file as the data-log writers
        /// do.
        /// </summary>
        public static void WriteInitialDataLog(MachineTagValues machineTagValues)
        {
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;
            int hour = DateTime.Now.Hour;
            int minute = DateTime.Now.Minute;
            int second = DateTime.Now.Second;
            int millisecond = DateTime.Now.Millisecond;

            string finalMonth = month > 9 ? month.ToString() : "0" + month.ToString();
            string finalDay = day > 9 ? day.ToString() : "0" + day.ToString();
            string finalHour = hour > 9 ? hour.ToString() : "0" + hour.ToString();
            string finalMinute = minute > 9 ? minute.ToString() : "0" + minute.ToString();
            string finalSecond = second > 9 ? second.ToString() : "0" + second.ToString();
            // The type and serial for the name come from machineTagValues.MachineDetails rather
            // than from a separate Machine argument.
            string fileName = year + finalMonth + finalDay + "_" + finalHour + finalMinute + finalSecond + millisecond.ToString("000") + "_" + machineTagValues.MachineDetails.Type + "_" + machineTagValues.MachineDetails.Serial;
            // Unlike the file name, the timestamp text written into each row is not zero-padded:
            // hour 9, minute 5 and second 4 are written as "9:5:4".
            string date = year + "/" + month + "/" + day + " " + hour + ":" + minute + ":" + second;
            // The file is created in the working directory; there is no empty-list check, so an
            // empty _TagData still produces a header-only file and a zip.
            using (var fileStream = File.AppendText(fileName + ".csv"))
            using (var writer = new CsvWriter(fileStream))
            {
                // Write rows
                writer.WriteField("Time Stamp");
                writer.WriteField("Tag Alias");
                writer.WriteField("Sensor Value");
                writer.WriteField("Display Unit");
                writer.NextRecord();

                foreach (var item in machineTagValues._TagData)
                {
                    // The try sits inside the loop, so a tag that throws is logged and the
                    // remaining tags are still written; the catch does not undo fields already
                    // written for that tag before the failure.
                    try
                    {
                        writer.WriteField(date);
                        writer.WriteField(item.TagName);

                        // A null TagValue or a null TagVariables writes an empty field, so the
                        // record keeps its four columns.
                        if (item.TagValue != null)
                        {
                            writer.WriteField(item.TagValue);
                        }
                        else { writer.WriteField(""); }
                        if (item.TagVariables != null)
                        {
                            // Only DisplayUnit is taken from TagVariables.
                            writer.WriteField(item.TagVariables.DisplayUnit);
                        }
                        else { writer.WriteField(""); }
                        writer.NextRecord();
                    }
                    catch (Exception excep)
                    { log.Error("Error occurred while writing initial values: " + excep.Message); }
                }
            }
            // The snapshot file is zipped under DataDir after the writers are closed, and deleted
            // only if ZipFiles does not throw.
            ZipFiles(fileName + ".csv", LogMachineHandler.Instance._Config.DataDir);
            File.Delete(fileName + ".csv");
        }
        /// <summary>
        /// Reads the zip password and packs one file into a zip under path. fileName is also the
        /// entry name and must end in a four-character extension such as .csv, because the last
        /// four characters are cut off to build the zip name: "abc.csv" with path "dir/" gives
        /// "dir/abc.zip".
        /// </summary>
        public static void ZipFiles(string fileName, string path)
        {
            //decryption key and vector for the zip password stored in file
            byte[] key = new byte[32];
            // The 32-byte and 16-byte arrays are passed as the AES key and initialization vector;
            // those sizes match a 256-bit AES key and the 16-byte AES block.
            byte[] iv = new byte[16];
            // The first line of the file returned by PathUtils.GetAppConfig is used as a path
            // prefix, and appending "file" names the file that holds the encrypted password; an
            // empty config file gives a null first line, so the name becomes just "file" in the
            // working directory.
            var appConfigPath = PathUtils.GetAppConfig();
            String fromDir = System.IO.File.ReadLines(appConfigPath).FirstOrDefault() + "file";
            // The whole file's bytes are decrypted into the password string. This and the two
            // reads above run outside the try, so their exceptions reach the caller without the
            // log entry written below.
            string pass = Encryption.DecryptStringFromBytes_Aes(System.IO.File.ReadAllBytes(fromDir), key, iv);
            try
            {
                // The ZipFile is disposed at the end of the using block, after Save has written
                // the archive.
                using (ZipFile zip = new ZipFile())
                {
                    // The password is set before AddFile, so the entry added next is encrypted
                    // with it.
                    zip.Password = pass;
                    // AddFile reads fileName relative to the working directory, which is where the
                    // callers wrote it, and the entry gets a comment naming the file.
                    zip.AddFile(fileName).Comment = "Added " + fileName + " to zip";
                    // path and the shortened name are joined by concatenation rather than
                    // Path.Combine, so each configured directory needs its own trailing separator.
                    zip.Save(path + fileName.Substring(0, fileName.Length - 4) + ".zip");
                }
            }
            catch (Exception excep)
            {
                // The failure is logged with stack trace, message and full exception text, then
                // rethrown, so the caller never reaches its File.Delete and the plain file is
                // kept.
                log.Error("Error occurred when trying to compress file : " + excep.StackTrace + " :: " + excep.Message + " :: " + excep.ToString());
                throw;
            }
        }

        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
