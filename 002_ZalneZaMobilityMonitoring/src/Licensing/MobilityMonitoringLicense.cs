// Stand-in for the maker's V1 and V2 licence key classes. The key layout is not in the code, so no key
// string parses: both constructors throw, and the checks in LicensingManager treat every such key as
// invalid. Kept in this assembly because a V2 key reports the program's own LicenseType.
using System;

namespace ZalneZa.MobilityMonitoring.Licensing
{
    public class MobilityMonitoringLicense_V1
    {
        public MobilityMonitoringLicense_V1(string licenseString)
        {
            throw new FormatException("Licensing stand-in: no V1 licence key is accepted.");
        }

        public DateTime ExpirationDate { get; private set; }
        public string ComputerID { get; private set; }
        /// <summary>-1 means any version.</summary>
        public int Major { get; private set; }
        /// <summary>-1 means any version.</summary>
        public int Minor { get; private set; }

        public bool CheckSignature()
        {
            return false;
        }
    }

    public class MobilityMonitoringLicense_V2
    {
        public MobilityMonitoringLicense_V2(string licenseString)
        {
            throw new FormatException("Licensing stand-in: no V2 licence key is accepted.");
        }

        public DateTime ExpirationDate { get; private set; }
        public bool LiveViewActivated { get; private set; }
        public DateTime UpdatesUntil { get; private set; }
        public string Institution { get; private set; }
        public LicenseType LicenseType { get; private set; }
        public string LicenseId { get; private set; }

        public bool CheckSignature()
        {
            return false;
        }
    }
}
