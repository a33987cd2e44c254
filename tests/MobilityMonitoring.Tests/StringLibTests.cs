using System.Globalization;
using System.Linq;
using System.Reflection;
using ZalneZa.MobilityMonitoring;
using ZalneZa.MobilityMonitoring.MMStringLib;
using Xunit;

namespace MobilityMonitoring.Tests
{
    /// <summary>The texts every screen reads from StringLib.</summary>
    public class StringLibTests
    {
        [Fact] // every screen: each StringLib property finds its text
        public void EveryStringLibPropertyResolvesToItsText()
        {
            PropertyInfo[] properties = typeof(StringLib).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).ToArray();

            Assert.Equal(627, properties.Length);
            Assert.Empty(properties.Where(p => string.IsNullOrEmpty((string)p.GetValue(null))).Select(p => p.Name));
            Assert.Equal("Program will terminate due to strange exception.\r\nPlease give the following text to your distributor or software reseller.\r\n\r\nPlease describe what you were doing when this happened.",
                StringLib.MainWindow_UnhandledException_terminating);
        }

        [Theory] // messages whose placeholder the code replaces
        [InlineData(nameof(StringLib.MainWindow_LicenceExpiresMessage), "{!days!}")]
        [InlineData(nameof(StringLib.DBSettingsLocked_message), "{!server!}", "{!database!}", "{!user!}")]
        [InlineData(nameof(StringLib.CheckForUpdateCommand_userNotInDbOwnerRole_message), "{!version!}")]
        [InlineData(nameof(StringLib.CheckForUpdateCommand_UpgradeAvailableQuestion), "{!version!}")]
        [InlineData(nameof(StringLib.CheckForUpdateCommand_MandatoryUpgradeAvailableMessage), "{!version!}")]
        [InlineData(nameof(StringLib.WhatsNewWindow_TitleText), "{!version!}")]
        [InlineData(nameof(StringLib.OnlineLicensing_EmailAddressNotYetConfirmedMessage_text), "{!url!}", "{!REGISTERBUTTONNAME!}")]
        [InlineData(nameof(StringLib.OnlineLicensing_InvalidServerResponde_text), "{!status!}")]
        [InlineData(nameof(StringLib.OnlineLicensing_RegistrationNotSuccessfulMessage_text), "{!status!}")]
        [InlineData(nameof(StringLib.LicensingManager_demoLicenseExpired), "{!date!}")]
        [InlineData(nameof(StringLib.LicensingManager_licenseDateExpired), "{!date!}")]
        [InlineData(nameof(StringLib.GenerateCommentOverviewPdfCommand_allComments), "{!count!}")]
        [InlineData(nameof(StringLib.GeneratePatientAnalysisViewPdfCommand_unableToOverwriteTheFile_message), "{!filename!}")]
        [InlineData(nameof(StringLib.RequestNewSingleLicenseCommand_MailText), "{!institution!}", "{!licenseid!}")]
        [InlineData(nameof(StringLib.RequestNewVolumeLicenseCommand_MailText), "{!institution!}", "{!licenseid!}")]
        [InlineData(nameof(StringLib.RequestNewLicenseCommand_unableToStartEmailProgramm_Message), "{!cpuid!}", "{!mailaddress!}")]
        [InlineData(nameof(StringLib.RemoveFolderFromDataSourceCommand_FolderDeletionError_message), "{!folderpath!}")]
        [InlineData(nameof(StringLib.RemoveFileFromDataSourceCommand_FileDeletionError_message), "{!filepath!}")]
        [InlineData(nameof(StringLib.MobilityMonitorAnalysisControl_ObservationTooltip), "{!START!}", "{!END!}", "{!USER!}")]
        public void TextCarriesThePlaceholdersTheCodeReplaces(string name, params string[] placeholders)
        {
            string text = (string)typeof(StringLib).GetProperty(name).GetValue(null);

            foreach (string placeholder in placeholders)
                Assert.Contains(placeholder, text);
        }

        [Fact] // login and install: the administrator and default department are found by name in every offered culture
        public void InitialNamesResolveInEveryOfferedCulture()
        {
            foreach (string culture in LocalizationManager.AvailableCultures.Values)
            {
                Assert.Equal("ADMIN", StringLib.ResourceManager.GetString("InitialUsers_Administrator", new CultureInfo(culture)));
                Assert.False(string.IsNullOrEmpty(StringLib.ResourceManager.GetString("InitialDepartments_DefaultDepartment", new CultureInfo(culture))));
            }
        }

        [Fact] // first run on a system culture that is not offered (en-GB, de-CH): the users created get an offered one, which Settings selects
        public void UsersGetAnOfferedCulture()
        {
            Assert.Equal("sv-SE", LocalizationManager.OfferedCultureName("sv-SE"));
            Assert.Equal("de-DE", LocalizationManager.OfferedCultureName("de-CH"));
            Assert.Equal("en-US", LocalizationManager.OfferedCultureName("ja-JP"));
            Assert.Contains(LocalizationManager.CurrentSystemFormatCultureName, LocalizationManager.AvailableCultures.Values);
        }
    }
}
