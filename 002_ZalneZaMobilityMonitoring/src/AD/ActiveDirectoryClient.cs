using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;

namespace ZalneZa.MobilityMonitoring.AD
{
    /// <summary>
    /// Looks up users and groups in the Active Directory domain given in the settings, signed in with
    /// the configured service account.
    /// </summary>
    public class ActiveDirectoryClient
    {
        private readonly string domain;
        private readonly string user;
        private readonly string password;

        public ActiveDirectoryClient(string domain, string user, string password)
        {
            this.domain = domain;
            this.user = user;
            this.password = password;
        }

        private PrincipalContext CreateContext()
        {
            return new PrincipalContext(ContextType.Domain, domain, user, password);
        }

        public bool IsUserExisiting(string userName)
        {
            using (var context = CreateContext())
            using (var userPrincipal = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, userName))
            {
                return userPrincipal != null;
            }
        }

        public bool IsUserEnabled(string userName)
        {
            using (var context = CreateContext())
            using (var userPrincipal = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, userName))
            {
                return userPrincipal != null && userPrincipal.Enabled == true;
            }
        }

        /// <summary>Returns the user, or throws when the domain or the user cannot be found.</summary>
        public UserPrincipal GetUser(string userName)
        {
            var userPrincipal = UserPrincipal.FindByIdentity(CreateContext(), IdentityType.SamAccountName, userName);
            if (userPrincipal == null)
                throw new Exception(string.Format("User {0} not found in Active Directory", userName));
            return userPrincipal;
        }

        /// <summary>Returns the group, or null when there is none of that name.</summary>
        public GroupPrincipal GetGroup(string groupName)
        {
            return GroupPrincipal.FindByIdentity(CreateContext(), groupName);
        }

        /// <summary>The names of the groups the user belongs to, directly or through other groups.</summary>
        public List<string> GetGroupsForUser(string userName)
        {
            using (var context = CreateContext())
            using (var userPrincipal = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, userName))
            {
                if (userPrincipal == null)
                    return new List<string>();
                return userPrincipal.GetAuthorizationGroups().Select(g => g.Name).Where(n => n != null).ToList();
            }
        }
    }
}
