/*
 * Checks for licenses on two key libraries, a base one and an Eng one, through static instances
 * that all objects of this class share. GetPermision asks each library for a license and reports
 * which one granted it. GetDeviceInfo reads a string out of a key, trying the Eng library first,
 * and puts it before a text report of device details.
 */
using System;
using System.Linq;
using System.Text;

namespace SenitnelKeyLib
{
    public class SentinelKeyClass
    {
         uint status;
         uint DeveloperID;
         uint flags;

         /// <summary>
         /// Static, so every SentinelKeyClass instance works through the same key and license
         /// objects.
         /// </summary>
         public static SentinelKey oSentinelKey = new SentinelKey();
         public static SentinelKeyEng oSentinelKeyEng = new SentinelKeyEng();
         public static SentinelKeysLicense oSentinelKeysLicense = new SentinelKeysLicense();
         public static SentinelKeysLicenseEng oSentinelKeysLicenseEng = new SentinelKeysLicenseEng();

         public SentinelKeyClass()
        {
        }

        /// <summary>
        /// Returns 0 when neither library grants the license, 1 when only the base one does, and 2
        /// whenever the Eng one does, because its check runs second and overwrites output; a status
        /// of 0 counts as success.
        /// </summary>
        public int GetPermision()
        {
            int output = 0;

            DeveloperID = 3766553309;
            flags = 32;
            status = oSentinelKey.SFNTGetLicense(DeveloperID, oSentinelKeysLicense.SOFTWARE_KEY, 60771, flags);
            if (status == 0)
            {
                output = 1;
            }

            DeveloperID = 3766553309;
            flags = 32;
            status = oSentinelKeyEng.SFNTGetLicense(DeveloperID, oSentinelKeysLicenseEng.SOFTWARE_KEY, 11578, flags);
            if (status == 0)
            {
                output = 2;
            }

            return output;
        }




        public string GetDeviceInfo()

        {
            SentinelKey.DeviceInfo my_info = new SentinelKey.DeviceInfo();
            String result;
            uint ret;
            StringBuilder my_str;
            byte[] str_buf = new byte[100];

            /* Get device information */
            ret = oSentinelKeyEng.SFNTGetDeviceInfo(my_info);
            str_buf = new byte[100];
            my_str = new StringBuilder();

            /* Read string */
            ret =oSentinelKeyEng.SFNTReadString(9,str_buf,100);
            // On success, zero bytes are skipped and every other byte becomes one character, so a
            // buffer holding 'A', 'B' and then zeros yields "AB".
            if (ret == 0)
            {
                foreach (byte b in str_buf)
                {
                    if(b != 0)
                     my_str.Append((Char)b);
                }
            }
            else
            {
                // A fresh buffer keeps any bytes the failed Eng read may have left out of the
                // result.
                str_buf = new byte[100];

                /* Read string */
                ret = oSentinelKey.SFNTReadString(9, str_buf, 100);
                if (ret == 0)
                {
                    foreach (byte b in str_buf)
                    {
                        if (b != 0)
                            my_str.Append((Char)b);
                    }
                }
            }

            // If both reads fail, the report still begins with this line break.
            my_str.Append("\r\n");

            /* Write device information */       
            result = "HardwareProtectionKeySerialNumber: " + (my_info.DevSN.ToString("X"));
            result = result + "\r\nDriverVersion: " + my_info.DrvVersion.ToString();
            // Each date and time part is padded to two digits, so month 3 prints as 03.
            result = result + "\r\nDeviceTime " + my_info.Year.ToString("00") + "-" + my_info.Month.ToString("00")
                + "-" + my_info.Day.ToString("00") + " " + my_info.Hour.ToString("00") + ":" + my_info.Minute.ToString("00")
                + ":" + my_info.Second.ToString("00");

            return my_str + result;
        }





    }
}
