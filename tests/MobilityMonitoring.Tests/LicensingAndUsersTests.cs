using System;
using ZalneZa.MobilityMonitoring;
using ZalneZa.MobilityMonitoring.Licensing;
using ZalneZa.MobilityMonitoring.MMStringLib;
using ZalneZa.MobilityMonitoring.UsrManagement;
using Xunit;

namespace MobilityMonitoring.Tests
{
    /// <summary>Licence checks against the refusing licensing stand-in, and the stored Active Directory password.</summary>
    public class LicensingAndUsersTests
    {
        [Fact] // Settings window, Active Directory tab: the password is stored encrypted and read back at login
        public void AdPasswordIsStoredEncryptedAndReadBack()
        {
            string stored = Passwords.EncryptString(Passwords.ToSecureString("Dom@in-Pa55"));

            Assert.DoesNotContain("Dom@in-Pa55", stored);
            Assert.Equal("Dom@in-Pa55", Passwords.ToInsecureString(Passwords.DecryptString(stored)));
        }

        [Fact] // a stored value that is no such cipher text reads as an empty password, not as an error
        public void UnreadableStoredPasswordIsEmpty()
        {
            Assert.Equal(string.Empty, Passwords.ToInsecureString(Passwords.DecryptString("AAECAwQFBgcICQoLDA0ODw==")));
        }

        [Fact] // licence check at start and in the Settings licence tab: without the database facts no licence counts, not even the demo
        public void WithoutTheDatabaseFactsEveryLicenceIsInvalid()
        {
            bool valid = LicensingManager.IsLicenseValid("demo", new Version(1, 3), out DateTime expirationDate, out string invalidReason,
                out bool isDemo, out DateTime updatesUntil, out LicenseVersion licenseVersion, out string institution, out LicenseType licenseType);

            Assert.False(valid);
            Assert.Equal(StringLib.LicensingManager_licenseInvalid, invalidReason);
            Assert.False(isDemo);
            Assert.Equal(LicenseVersion.Unknown, licenseVersion);
        }

        [Fact] // feature gates (Active Directory login, live view, observation marking): no key parses, so no feature is licensed
        public void NoFeatureIsEnabledWithoutALicenceKey()
        {
            Assert.Empty(LicensingManager.LicensedFeatures());
            Assert.False(LicensingManager.IsFeatureEnabled(MCMFeatureList.ActiveDirectory));
        }
    }
}
