// Stand-in for the Sentinel Keys vendor wrapper (SentinelKey, SentinelKeyEng and the generated licence
// classes). The USB dongle is a device that is not here: every call answers as the wrapper does when no
// key is plugged in, status 226 (unit not found), and never 0 (success).
namespace SenitnelKeyLib
{
    public class SentinelKey
    {
        public const uint SP_ERR_UNIT_NOT_FOUND = 226;

        public class DeviceInfo
        {
            public uint DevSN;
            public uint DrvVersion;
            public byte Year, Month, Day, Hour, Minute, Second;
        }

        public uint SFNTGetLicense(uint developerId, byte[] softwareKey, uint licenseId, uint flags)
        {
            return SP_ERR_UNIT_NOT_FOUND;
        }

        public uint SFNTReadString(uint featureId, byte[] buffer, uint length)
        {
            return SP_ERR_UNIT_NOT_FOUND;
        }

        public uint SFNTGetDeviceInfo(DeviceInfo info)
        {
            return SP_ERR_UNIT_NOT_FOUND;
        }
    }

    public class SentinelKeyEng : SentinelKey
    {
    }

    public class SentinelKeysLicense
    {
        public byte[] SOFTWARE_KEY = new byte[112];
    }

    public class SentinelKeysLicenseEng : SentinelKeysLicense
    {
    }
}
