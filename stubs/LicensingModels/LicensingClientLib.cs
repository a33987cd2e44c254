// Stand-in for the maker's licence server client (namespace LicensingClientLib), written from the calls
// in MobilityMonitoring. It contacts no server and has no database registered: every lease is refused
// with UnknownDatabaseId, every registration with Error, and it knows no distributor. The licence ids
// are computed from their inputs; no licence id counts as valid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using LicensingModels;

namespace LicensingClientLib
{
    public static class LicenseID
    {
        /// <summary>The licence id of one client on one database: database id and client id, each as 32 hex digits.</summary>
        public static string ComputeLicenseID(Guid settingsId, byte[] dbOwnerSid, DateTime dbCreationTime, Guid clientId, string cpuId, string machineName, string userName, ClientType clientType, byte[] extraData)
        {
            string id = ComputeLicenseDatabaseID(settingsId, dbOwnerSid, dbCreationTime).ToString("N")
                + ComputeLicenseClientID(clientId, cpuId, machineName, userName, clientType).ToString("N");
            if (extraData != null)
                id = HashToGuid(Encoding.UTF8.GetBytes(id), extraData).ToString("N") + id.Substring(32);
            return id;
        }

        public static Guid ComputeLicenseDatabaseID(Guid settingsId, byte[] dbOwnerSid, DateTime dbCreationTime)
        {
            return HashToGuid(settingsId.ToByteArray(), dbOwnerSid ?? new byte[0], BitConverter.GetBytes(dbCreationTime.Ticks));
        }

        public static Guid ComputeLicenseClientID(Guid clientId, string cpuId, string machineName, string userName, ClientType clientType)
        {
            return HashToGuid(clientId.ToByteArray(),
                Encoding.UTF8.GetBytes((cpuId ?? "").Trim() + "|" + (machineName ?? "").Trim().ToUpperInvariant() + "|" + (userName ?? "").Trim().ToUpperInvariant() + "|" + clientType));
        }

        /// <summary>Only the licence server issues valid licence ids; this stand-in has issued none.</summary>
        public static bool IsValidLicenseID(string licenseId)
        {
            return false;
        }

        private static Guid HashToGuid(params byte[][] parts)
        {
            using (var sha = SHA256.Create())
            {
                var all = parts.SelectMany(p => BitConverter.GetBytes(p.Length).Concat(p)).ToArray();
                return new Guid(sha.ComputeHash(all).Take(16).ToArray());
            }
        }
    }

    public class CountryInfo
    {
        public CountryInfo(string countryCode)
        {
            CountryCode = countryCode;
            try
            {
                CountryName = new RegionInfo(countryCode).DisplayName;
            }
            catch (ArgumentException)
            {
                CountryName = countryCode;
            }
        }

        public string CountryCode { get; }
        public string CountryName { get; }

        /// <summary>Every country the framework knows a specific culture for.</summary>
        public static IEnumerable<CountryInfo> GetAllAvailableCountryInfos()
        {
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => { try { return new RegionInfo(c.Name).TwoLetterISORegionName; } catch (ArgumentException) { return null; } })
                .Where(code => code != null && code.Length == 2)
                .Distinct()
                .Select(code => new CountryInfo(code))
                .ToList();
        }
    }

    public class LicensingClient : IDisposable
    {
        public LicensingClient(string serverUrl)
        {
            ServerUrl = serverUrl;
        }

        public string ServerUrl { get; }

        public Task<LeaseResponseV3> RequestLeaseV3(LeaseRequestV3 request)
        {
            return Task.FromResult(new LeaseResponseV3 { Status = LeaseStatus.UnknownDatabaseId });
        }

        public Task<ClientRegistrationResponseV2> RegisterClientV2(ClientRegistrationV2 registration)
        {
            return Task.FromResult(new ClientRegistrationResponseV2 { Status = ClientRegistrationStatus.Error });
        }

        public Task<List<CountryInfo>> GetAllDistributorCountriesV2()
        {
            return Task.FromResult(new List<CountryInfo>());
        }

        public Task<IEnumerable<DistributorInfo>> GetDistributorsV2(CountryInfo country)
        {
            return Task.FromResult<IEnumerable<DistributorInfo>>(new List<DistributorInfo>());
        }

        public void Dispose()
        {
        }
    }
}
