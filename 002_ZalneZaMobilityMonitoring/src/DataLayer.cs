using ZalneZa.MobilityMonitoring.MMStringLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using System.Text;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// Used to connect to the database.
    /// </summary>
    public partial class DataLayer : IDisposable
    {
        /// <summary>
        /// Entity connection string; the placeholder is replaced by the SQL Server connection
        /// string. Multiple active result sets are required by the loops that run commands while
        /// reading.
        /// </summary>
        public static readonly string CONNECTION_STRING_TEMPLATE =
             "metadata=res://*/DataEntities.csdl|res://*/DataEntities.ssdl|res://*/DataEntities.msl;provider=System.Data.SqlClient;provider connection string=\"!{connectionString}!;multipleactiveresultsets=True;App=EntityFramework\"";

        public static readonly string CONNECTION_STRING_PLACEHOLDER = "!{connectionString}!";


        /// <summary>
        /// Stores
        /// <list type="bullet">
        /// <item>
        /// If single user mode is active, and the connected database uses users and passwords.
        /// </item>
        /// <item>
        /// If single user mode is inactive, and the connected database uses active directory authorization.
        /// </item>
        /// <item>
        /// If single user mode is inactive, and the connected database does not use active directory authentication.
        /// </item>
        /// </list>
        /// </summary>
        public enum UserManagementTypes
        {
            SingleUser = 0, MultipleUsers = 1, ActiveDirectory = 2
        }

        private bool disposedValue = false; // Wird zur Erkennung redundanter Aufrufe verwendet.

        private string _connectionString;

        /// <summary>
        /// Gets the database context used to manage objects by means of LINQ to SQL queries.
        /// <br/>
        /// Setting the ConnectionString parameter (using Get and Set) on <see cref="DataLayer"/> will also 
        /// manage latest changes (regarding connections to database) to this DataEntities class.
        /// </summary>
        public MobilityMonitoringDataEntities DataEntities { get; protected set; }

        /// <summary>
        /// The connection string used to login to the database as well as to identify it on the network.
        /// <br/>
        /// Setting this parameter (using Get and Set) on <see cref="DataLayer"/> will also manage latest changes (regarding connections to database) to <see cref="DataEntities"/>.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                // A new context is created for the assigned connection string.
                _connectionString = value;
                DataEntities = new MobilityMonitoringDataEntities(_connectionString);
            }
        }

        /// <summary>
        /// Initializes a new DataLayer as working layer for access to the database, based on the connection string returned by <see cref="Configuration.ConnectionString"/>.
        /// </summary>
        public DataLayer()
        {
            _connectionString = Configuration.ConnectionString;
            DataEntities = new MobilityMonitoringDataEntities(_connectionString);
        }

        /// <summary>
        /// Initializes the a new DataLayer as working layer for access to the database, based on the given connection string.
        /// </summary>
        /// <param name="connectionString">The connection string of the database.</param>
        public DataLayer(string connectionString)
        {
            _connectionString = connectionString;
            DataEntities = new MobilityMonitoringDataEntities(_connectionString);
        }

        #region IDisposable Support
        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first. An open connection is closed before the
            // context is disposed.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (DataEntities.Connection.State != ConnectionState.Closed)
                    {
                        DataEntities.Connection.Close();
                    }
                    DataEntities.Dispose();
                }

                disposedValue = true;
            }
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
            Dispose(true);
        }



        /// <summary>
        /// Gets a database transaction from the current database.
        /// </summary>
        /// <param name="isolationLevel"></param>
        /// <returns></returns>
        public DbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            // Opens the connection if needed, because a transaction cannot be started on a closed
            // connection. The caller must commit or roll back.
            if (DataEntities.Connection.State == ConnectionState.Closed)
            {
                DataEntities.Connection.Open();
            }
            return DataEntities.Connection.BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// Saves any changes made in the data entities.
        /// </summary>
        public void SaveChanges()
        {
            DataEntities.SaveChanges();
        }

        #endregion

        /// <summary>
        /// Returns the <see cref="Setting">Settings</see> of the connected database.
        /// </summary>
        public Setting Settings
        {
            get
            {
                // Throws when the Settings table is empty.
                return DataEntities.Settings.Select(c => c).First();
            }
        }

        /// <summary>
        /// <para>
        /// Returns the license string currently stored for this client. This list is read from database.
        /// </para>
        /// <para>This method will be deprecated soon and replaced by built in version updates.</para>
        /// </summary>
        public string ClientLicenseString
        {
            get
            {
                Client currentClientFromDatabase = GetCurrentClient();
                // An empty string stands for both a missing client row and a missing licence.
                if (currentClientFromDatabase == null)
                    return String.Empty;

                string clientLicense = currentClientFromDatabase.License;
                if (clientLicense == null)
                    return String.Empty;

                return clientLicense.Trim();
            }
        }

        /// <summary>
        /// <para>
        /// Returns the licence string currently stored for the server. This list is read from database.
        /// </para>
        /// <para>This method will be deprecated soon and replaced by built in version updates.</para>
        /// </summary>
        public string ServerLicenseString
        {
            get
            {
                string licence = DataEntities.Settings.Select(c => c).First().License;
                if (licence == null)
                    return String.Empty;

                return licence.Trim();
            }
        }

        /// <summary>
        /// Return the current database version as from the database, parsed without trailing whitespaces.
        /// </summary>
        public Version DatabaseVersion
        {
            get
            {
                var sql = @"SELECT DatabaseVersion FROM [dbo].[Settings]";
                // Throws if the trimmed text is not a valid version such as "1.2.3".
                string storedVersion = DataEntities.ExecuteStoreQuery<string>(sql).First().Trim();
                return new Version(storedVersion);
            }
        }

        /// <summary>
        /// Provides the name of the currently used database.
        /// </summary>
        public String DataBaseName
        {
            get
            {
                // Database name of the underlying store connection, used to look up the database
                // in sys.databases.
                return ((EntityConnection)DataEntities.Connection).StoreConnection.Database;
            }
        }

        /// <summary>
        /// Returns the creation time of the current database.
        /// </summary>
        public DateTime DatabaseCreationTime
        {
            get
            {
                var sql = @"SELECT create_Date FROM sys.databases WHERE name = {0}";
                var result = DataEntities.ExecuteStoreQuery<DateTime>(sql, DataBaseName);
                return result.First();
            }
        }

        /// <summary>
        /// Returns the SID of the user owning the database.
        /// </summary>
        public Byte[] DatabaseOwnerSid
        {
            get
            {
                var sql = @"SELECT owner_sid FROM sys.databases WHERE name = {0}";
                var result = DataEntities.ExecuteStoreQuery<Byte[]>(sql, DataBaseName);
                return result.First();
            }
        }

        /// <summary>
        /// Returns the string stored in the column culture of the user with the userId of the LocalAdministratorUserId. 
        /// </summary>
        public String AdministratorCulture
        {
            get
            {
                // Throws a NullReferenceException when no local administrator matches a localized
                // name.
                Guid administratorUserId = LocalAdministratorUser.UserId;
                String sql = @"SELECT Culture FROM [dbo].[User] WHERE UserId = {0}";
                var result = DataEntities.ExecuteStoreQuery<String>(sql, administratorUserId);
                return result.First().Trim();
            }
        }

        /// <summary>
        /// Distincts whether the currently used SQL user has permission to manipulate the schema of the database.
        /// </summary>
        public bool CanDbUserManipulateSchema
        {
            get
            {
                // Any failure, including missing permission to query, is reported as false.
                try
                {
                    var sql = @"SELECT IS_MEMBER ('db_owner');";
                    int returnValue = DataEntities.ExecuteStoreQuery<int>(sql).First();
                    if (returnValue == 1)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns all activated users that do not come from Active Directory.
        /// </summary>
        public List<User> ActiveUsers
        {
            get
            {
                // Users with FromActiveDirectory null or false count as local.
                IOrderedQueryable<User> users = DataEntities.Users.Where(c => 
                c.Activated 
                && (c.FromActiveDirectory == null || c.FromActiveDirectory != true))
                .OrderBy(c => c.UserName);

                return new List<User>(users);
            }
        }

        /// <summary>
        /// Returns all locally known users (pending, active, admins, suspended) excluding the wireless-transfer user.
        /// </summary>
        public List<User> AllLocalUsers
        {
            get
            {
                IOrderedQueryable<User> allLocalUsers = DataEntities.Users
                    .Where(c => c.UserId != Configuration.WirelessServerUserId
                    && (c.FromActiveDirectory == null
                    || c.FromActiveDirectory != true))
                    .OrderBy(c => c.UserName);

                return new List<User>(allLocalUsers);
            }
        }

        /// <summary>
        /// Returns the actual user object that matches a specific language 'Administrator' name of the current culture and/or of our own defaults. Note that this User can be the administrator but also cna be different!
        /// </summary>
        public User LocalAdministratorUser
        {
            get
            {
                // Collects the administrator name in every available culture, so an administrator
                // created under any of them is found.
                List<string> internationalAdminNames = new List<string>();
                foreach (KeyValuePair<String, String> item in LocalizationManager.AvailableCultures)
                {
                    internationalAdminNames.Add(StringLib.ResourceManager.GetString("InitialUsers_Administrator", new System.Globalization.CultureInfo(item.Value)));
                }

                IOrderedQueryable<User> allLocalAdminUsers = DataEntities.Users
                    .Where(c => c.IsAdmin && (c.FromActiveDirectory.Value == false || !c.FromActiveDirectory.HasValue))
                    .OrderBy(c => c.UserName);
                List<User> allLocalAdminUsersList = allLocalAdminUsers.ToList();
                // Compares names in lower case; returns null when none match, and the first match
                // in name order when several do.
                User adminUser = allLocalAdminUsersList.Find(n => internationalAdminNames.FindIndex(i => i.ToLower() == n.UserName.ToLower()) >= 0);

                return adminUser;
            }
        }

        /// <summary>
        /// Reads the user by its id.
        /// </summary>
        public User GetUserByUserId(Guid userId)
        {
            IQueryable<User> users = DataEntities.Users.Where(c => c.UserId == userId);
            // Throws when no user with this id exists.
            return users.First();
        }

        /// <summary>
        /// Reads the user by its name.
        /// </summary>
        public User GetUserByName(string userName)
        {
            // Throws when no user with this name exists; names are compared in lower case.
            IQueryable<User> users = DataEntities.Users.Where(c => c.UserName.ToLower() == userName.ToLower());
            return users.First();
        }
    }
}
