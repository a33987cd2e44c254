using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// Application wide configuration: connection strings and settings, fixed ids, the version,
    /// the state of the running session and the command-line flags.
    /// </summary>
    public static partial class Configuration
    {
        /// <summary>Command-line flag of a process started by <see cref="RestartElevated"/>.</summary>
        private const string ELEVATED_ARGUMENT = "/elevated";
        /// <summary>Command-line flag that skips the install type selection and goes on with the default install.</summary>
        private const string BYPASS_INSTALL_DIALOG_ARGUMENT = "/bypassinstalldialog";
        private const string DB_SETTINGS_LOCKED_ARGUMENT = "/dbsettingslocked";
        private const string IGNORE_ACTIVE_DIRECTORY_ARGUMENT = "/ignoreactivedirectory";
        /// <summary>Win32 error of an elevation prompt answered with No.</summary>
        private const int ERROR_CANCELLED = 1223;

        /// <summary>
        /// Id of the department that holds the sample patients. Database rows carry it, so it must never change.
        /// </summary>
        public static readonly Guid SAMPLE_DEPARTMENT_ID = new Guid("5a3c1e0e-7d2b-4f65-9b1e-2f1c8d6a4e01");

        /// <summary>
        /// Id of the user "WirelessServer" that owns the files transferred by the wireless server. Database rows carry it, so it must never change.
        /// </summary>
        public static readonly Guid WirelessServerUserId = new Guid("0b7e9d4a-3c55-4a8e-8f2d-6e1a9c3b7d02");

        #region Connection and database

        internal static Properties.Settings Settings
        {
            get { return Properties.Settings.Default; }
        }

        /// <summary>
        /// The entity connection string of the database the application works with.
        /// </summary>
        public static string ConnectionString
        {
            get { return Settings.MobilityMonitoringDataEntities; }
        }

        /// <summary>
        /// The entity connection string used to create and install the database.
        /// </summary>
        public static string ConnectionString_Install
        {
            get { return Settings.MobilityMonitoringDataEntities_Install; }
        }

        private static MobilityMonitoringDataEntities _dataEntities_Install;

        /// <summary>
        /// The context used while the database is created; built on first use from <see cref="ConnectionString_Install"/>.
        /// </summary>
        public static MobilityMonitoringDataEntities DataEntities_Install
        {
            get
            {
                if (_dataEntities_Install == null)
                    _dataEntities_Install = new MobilityMonitoringDataEntities(ConnectionString_Install);
                return _dataEntities_Install;
            }
        }

        #endregion

        #region Constants and values

        /// <summary>
        /// The version of the running application, compared with the database version.
        /// </summary>
        public static Version CurrentVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// The date written as "last shown" for UI messages that were never shown.
        /// </summary>
        public static readonly DateTime LowerEndDateForUiMessages = new DateTime(2000, 1, 1, 8, 0, 0);

        /// <summary>
        /// Monitoring data older than this many days is old data.
        /// </summary>
        public static readonly int DaysThatMakeDataOld = 30;

        /// <summary>
        /// A network message the user has seen is shown again after this many days.
        /// </summary>
        public static readonly int NetworkMessagesRaiseAgainAfterXDays = 7;

        public static string LicenseServerUrl
        {
            get { return Settings.licenseServerUrl; }
        }

        public static DateTime? LicensePermissionExpiration { get; set; }

        /// <summary>
        /// The one-way hash that is stored for a password.
        /// </summary>
        public static string HashPassword(string password)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(password ?? String.Empty));
                return String.Concat(hash.Select(b => b.ToString("X2")));
            }
        }

        /// <summary>
        /// The hash of the initial administrator password, which is empty.
        /// </summary>
        public static string DefaultAdminPasswordHash
        {
            get { return HashPassword(String.Empty); }
        }

        #endregion

        #region Session state

        public static Guid CurrentlyLoggedInUserId { get; set; }

        /// <summary>
        /// The logged in user, read from the database. Before anybody logged in, it is a user
        /// without name and without rights, in the culture of the system.
        /// </summary>
        public static User CurrentUser
        {
            get
            {
                if (CurrentlyLoggedInUserId == Guid.Empty)
                {
                    return new User
                    {
                        UserId = Guid.Empty,
                        UserName = String.Empty,
                        Password = String.Empty,
                        Culture = LocalizationManager.CurrentSystemFormatCultureName,
                        IsAdmin = false,
                        Activated = false
                    };
                }
                using (DataLayer dataLayer = new DataLayer())
                {
                    return dataLayer.GetUserByUserId(CurrentlyLoggedInUserId);
                }
            }
        }

        public static List<string> WhatsNewVersionsToShow { get; set; }

        public static bool isFirstRunAfterDBcreation { get; set; }

        public static bool ShutdownApplication { get; set; }

        public static bool RestartApplication { get; set; }

        public static bool RestartComputer { get; set; }

        public static bool AppUpdatePossible { get; set; }

        public static bool ConnectedToLicenseServer { get; set; }

        public static bool ImportDataProgressBarWindowClosed { get; set; }

        #endregion

        #region Process and command line

        private static bool HasArgument(string argument)
        {
            return Environment.GetCommandLineArgs().Skip(1).Any(a => String.Equals(a, argument, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True in the process started by <see cref="RestartElevated"/>.
        /// </summary>
        public static bool IsElevatedExecution
        {
            get { return HasArgument(ELEVATED_ARGUMENT); }
        }

        public static bool BypassInstallDialog
        {
            get { return HasArgument(BYPASS_INSTALL_DIALOG_ARGUMENT); }
        }

        public static bool DBSettingsLocked
        {
            get { return HasArgument(DB_SETTINGS_LOCKED_ARGUMENT); }
        }

        public static bool IgnoreActiveDirectory
        {
            get { return HasArgument(IGNORE_ACTIVE_DIRECTORY_ARGUMENT); }
        }

        public static bool IsInDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        /// <summary>
        /// Starts the application again with administrator rights; the new process goes on with the default install.
        /// A declined elevation prompt starts nothing.
        /// </summary>
        public static void RestartElevated()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().Location, ELEVATED_ARGUMENT + " " + BYPASS_INSTALL_DIALOG_ARGUMENT)
            {
                UseShellExecute = true,
                Verb = "runas"
            };
            try
            {
                Process.Start(startInfo);
            }
            catch (Win32Exception ex) when (ex.NativeErrorCode == ERROR_CANCELLED)
            {
                // the user answered No
            }
        }

        #endregion
    }
}
