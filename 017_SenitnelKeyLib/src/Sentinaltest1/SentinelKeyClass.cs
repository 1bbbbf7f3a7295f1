using System;
using WELVEVIA.SecurityKeyLib;
namespace Sentinaltest1
{
    class SentinelKeyClass
    {
            //Sentinel Key 
            //
            public static SentinelKey oSentinelKey = new SentinelKey();
            public static SentinelKeyEng oSentinelKeyEng = new SentinelKeyEng();
           
            //Before client is Opended we need to define the Licence instanses to be avaiable for us to use in verifying the 
            //standard or the enger edditions of the software
            //
            //SentinelKey is used for standard Edetion 
            // and SentinelKeyEng is used for Ingeneering verson
            public static SentinelKeysLicense oSentinelKeysLicense = new SentinelKeysLicense();
            public static SentinelKeysLicenseEng oSentinelKeysLicenseEng = new SentinelKeysLicenseEng();
            private uint status;
            private uint DeveloperID;
            private uint flags;
            public SentinelKeyClass()
            { }

            /// <summary>
            /// Returns 0 for no licence, 1 for standard, 2 for engineering.
            /// </summary>
            public Int32 getPermision()
            {
                // Stays 0 when neither key grants a licence.
                Int32 myval=0;


                DeveloperID = 3766553309;
                flags = 0x20;
                status = oSentinelKey.SFNTGetLicense(DeveloperID, oSentinelKeysLicense.SOFTWARE_KEY, 60771, flags);
                // Only a status of 0 counts as a granted licence; any other status leaves the
                // result as it was.
                if (status == 0)
                {
                    myval = 1;
                }
                flags = 0x20;
                status = oSentinelKeyEng.SFNTGetLicense(DeveloperID, oSentinelKeysLicenseEng.SOFTWARE_KEY, 11578, flags);
                // Engineering is checked after standard, so a user holding both licences gets 2,
                // not 1.
                if (status == 0)
                {
                    myval = 2;
                }
                return(myval);
            }

    }
}
