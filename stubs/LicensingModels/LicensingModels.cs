// Stand-in for the maker's licensing models (namespace LicensingModels), written from the calls in
// MobilityMonitoring. No licence key parses: LicenseKeyV2V3.Parse always throws, so every stored or
// pasted key is invalid and the program runs only on its stored "demo" licence.
using System;
using System.Collections.Generic;

namespace LicensingModels
{
    public enum ClientType { Desktop, MMR }

    public enum InquirerType { Desktop }

    public enum LeaseStatus { Ok, EmailAddressNotYetConfirmed, Error, PcDuplicateError, UnknownDatabaseId, EMailNotVerified, Invalid, DatabaseIdNotSetInCslFile }

    public enum ClientRegistrationStatus { Ok, Error }

    public enum Sex { Male, Female }

    /// <summary>An online (V2/V3) licence key. The key layout and the maker's signing key are not available, so no string parses.</summary>
    public class LicenseKeyV2V3
    {
        private LicenseKeyV2V3() { }

        public DateTime ExpirationDate { get; private set; }
        public string Institution { get; private set; }
        public bool? SignatureValid { get; private set; }
        public string LicenseId { get; private set; }
        public IEnumerable<int> Features { get; private set; }

        public static LicenseKeyV2V3 Parse(string key, bool verifySignature)
        {
            throw new FormatException("Licensing stand-in: no licence key is accepted.");
        }
    }

    public class LeaseRequestV3
    {
        public LeaseRequestV3(Guid clientId, Guid databaseId, ClientType clientType, InquirerType inquirerType, string machineName, string userName)
        {
            ClientId = clientId;
            DatabaseId = databaseId;
            ClientType = clientType;
            InquirerType = inquirerType;
            MachineName = machineName;
            UserName = userName;
        }

        public Guid ClientId { get; }
        public Guid DatabaseId { get; }
        public ClientType ClientType { get; }
        public InquirerType InquirerType { get; }
        public string MachineName { get; }
        public string UserName { get; }
    }

    public class LeaseResponseV3
    {
        public LeaseStatus Status { get; set; }
        public DateTime? PermissionValidTo { get; set; }
        public string LicenseKey { get; set; }
        public string CustomerName { get; set; }
    }

    public class ClientRegistrationV2
    {
        public ClientRegistrationV2(string companyName, string countryCode, Guid distributorId, string firstName, string lastName, Sex sex, string email, string password, string cultureName, Guid clientId, Guid databaseId, ClientType clientType, string legacyLicenseKey)
        {
            CompanyName = companyName;
            CountryCode = countryCode;
            DistributorId = distributorId;
            FirstName = firstName;
            LastName = lastName;
            Sex = sex;
            Email = email;
            Password = password;
            CultureName = cultureName;
            ClientId = clientId;
            DatabaseId = databaseId;
            ClientType = clientType;
            LegacyLicenseKey = legacyLicenseKey;
        }

        public ClientRegistrationV2(string loginEmail, string loginPassword, Guid clientId, Guid databaseId, ClientType clientType, string legacyLicenseKey)
        {
            Email = loginEmail;
            Password = loginPassword;
            ClientId = clientId;
            DatabaseId = databaseId;
            ClientType = clientType;
            LegacyLicenseKey = legacyLicenseKey;
        }

        public string CompanyName { get; protected set; }
        public string CountryCode { get; }
        public Guid DistributorId { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public Sex Sex { get; }
        public string Email { get; }
        public string Password { get; }
        public string CultureName { get; }
        public Guid ClientId { get; }
        public Guid DatabaseId { get; }
        public ClientType ClientType { get; }
        public string LegacyLicenseKey { get; }
    }

    public class ClientRegistrationV3 : ClientRegistrationV2
    {
        public ClientRegistrationV3(string companyName, string countryCode, Guid distributorId, string firstName, string lastName, Sex sex, string email, string password, string cultureName, Guid clientId, Guid databaseId, ClientType clientType)
            : base(companyName, countryCode, distributorId, firstName, lastName, sex, email, password, cultureName, clientId, databaseId, clientType, null)
        {
        }

        public ClientRegistrationV3(string loginEmail, string loginPassword, Guid clientId, Guid databaseId, ClientType clientType, string companyName)
            : base(loginEmail, loginPassword, clientId, databaseId, clientType, null)
        {
            CompanyName = companyName;
        }
    }

    public class ClientRegistrationResponseV2
    {
        public ClientRegistrationStatus Status { get; set; }
    }

    public class DistributorInfo
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
