using System;
using ZalneZa.MobilityMonitoring;
using Xunit;

namespace MobilityMonitoring.Model.Tests
{
    /// <summary>Configuration's rules that the login and the licence check at start rest on.</summary>
    public class ConfigurationTests
    {
        [Fact] // login after install: the administrator is created with the default hash, which is that of the empty password
        public void DefaultAdministratorPasswordIsTheEmptyPassword()
        {
            Assert.Equal(Configuration.DefaultAdminPasswordHash, Configuration.HashPassword(string.Empty));
            Assert.NotEqual(Configuration.DefaultAdminPasswordHash, Configuration.HashPassword("ADMIN"));
        }

        [Fact] // licence check at start, before anybody logged in
        public void CurrentUserBeforeLoginIsNobodyWithoutRights()
        {
            Configuration.CurrentlyLoggedInUserId = Guid.Empty;

            User user = Configuration.CurrentUser;

            Assert.False(user.IsAdmin);
            Assert.Equal(string.Empty, user.UserName);
            Assert.Equal(LocalizationManager.CurrentSystemFormatCultureName, LocalizationManager.CurrentUserCultureName);
        }
    }
}
