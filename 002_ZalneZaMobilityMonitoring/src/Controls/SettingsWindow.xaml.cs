/*
 * Backs the settings dialog: it loads the current user and the stored system settings through a
 * DataLayer, fills the dialog's tabs from them and writes the edited values back on save. The
 * constructor decides what is shown. Personal settings are filled for every user, while admins
 * also get the system, users, departments, license and database tabs. Saving validates the
 * password fields and copies the personal controls into the User entity. For admins it then copies
 * the system controls into the Setting entity, with confirmations when password use changes, and
 * commits both with one SaveChanges. If an admin backs out, it reloads Settings from the store
 * instead. The DataLayer lives exactly as long as the window, and
 * Configuration.CurrentSettingsWindow points at this instance until it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using ZalneZa.MobilityMonitoring.Licensing;
using ZalneZa.MobilityMonitoring.MMStringLib;
using LicensingModels;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.AD;
using ZalneZa.MobilityMonitoring.UsrManagement;
using System.Data.SqlClient;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        #region Dependency Properties

        /// <summary>
        /// Backing store for the User property; null by default until the constructor loads the
        /// current user from _dal, after which SaveUserSettings edits that same entity.
        /// </summary>
        public static readonly System.Windows.DependencyProperty UserProperty = System.Windows.DependencyProperty.Register(
                "User", typeof(User), typeof(SettingsWindow), new UIPropertyMetadata(null));

        /// <summary>
        /// Backing store for the Settings property; holds the Setting entity taken from _dal,
        /// assigned in the constructor and assigned again at the start of each save.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SettingsProperty = System.Windows.DependencyProperty.Register(
                "Settings", typeof(Setting), typeof(SettingsWindow), new UIPropertyMetadata(null));

        #endregion

        /// <summary>
        /// Created in the constructor and disposed in SettingsWindow_Closed; User and Settings both
        /// come from it, so one SaveChanges on it commits edits to both, and nothing may use it
        /// once the window has closed.
        /// </summary>
        protected DataLayer _dal;
        /// <summary>
        /// Set to true by SaveUserSettings when the chosen culture differs from the stored one;
        /// nothing in this class sets it back to false, so a caller can read it after the dialog
        /// has closed.
        /// </summary>
        private bool _languageChanged = false;
        public bool LanguageChanged
        {
            get
            {
                return _languageChanged;
            }
            private set
            {
                _languageChanged = value;
            }
        }
        /// <summary>
        /// Set from outside; when true, SaveSystemSettings shows the no-password warning even if
        /// passwords were already off, and a cancelled warning leaves the passwords combo box as
        /// the admin left it.
        /// </summary>
        public bool IsFirstTimeDisplay
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters: controls must exist before any Display method touches them, _dal before
        /// User and Settings are loaded, and User before DisplayUserSettings reads IsAdmin and the
        /// personal values. Owner and size are taken from Configuration.MainWindow, so that window
        /// must already exist and be laid out.
        /// </summary>
        public SettingsWindow()
        {
            InitializeComponent();

            _dal = new DataLayer();

            // SetWindowHight reads the main window's rendered size, so the dialog opens as large
            // as the main window.
            Owner = Configuration.MainWindow;
            SetWindowHight();

            // Registers this instance globally; SettingsWindow_Closed clears the reference again.
            Configuration.CurrentSettingsWindow = this;

            // User
            this.User = _dal.GetUserByUserId(Configuration.CurrentUser.UserId);

            // User settings
            this.Settings = _dal.Settings;

            // Subscribed here so that every way of closing, Save, Cancel or the window frame, runs
            // the cleanup.
            this.Closed += SettingsWindow_Closed;

            // Display user settings
            DisplayUserSettings();

            // Display system settings
            if (this.User.IsAdmin)
            {
                // Each call fills one admin-only tab from Settings or _dal; for non-admins these
                // tabs stay empty and DisplayUserSettings hides them.
                DisplaySystemSettings();
                DiaplayMoreUsersSettings();
                DiaplayDepartmentSettings();
                DisplayLicenseSettings();
                DisplayDatabaseSettings();

                //open the system settings tab:
                tabControl.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Drops the global reference to this window and disposes _dal; after this the data layer
        /// must not be used.
        /// </summary>
        void SettingsWindow_Closed(object sender, EventArgs e)
        {
            Configuration.CurrentSettingsWindow = null;
            _dal.Dispose();
        }

        /// <summary>
        /// Lets callers switch tabs by index in tabControl, the same index scheme the constructor
        /// uses when it opens index 1 for admins.
        /// </summary>
        public void SetSelectedTab(int index)
        {
            tabControl.SelectedIndex = index;
        }

        /// <summary>
        /// Shows the data source, catalog and login of the stored entity connection string as text
        /// only; no connection is opened here.
        /// </summary>
        public void DisplayDatabaseSettings()
        {
            // Get the connection string
            string connectionString = Properties.Settings.Default.MobilityMonitoringDataEntities;
            // The stored value is an Entity Framework connection string. Removing the fixed
            // metadata and provider prefix, up to and including the opening quote of the provider
            // connection string, leaves the plain SQL Server part followed by its closing quote.
            // If the prefix text does not match exactly, Replace leaves it in place and
            // SqlConnectionStringBuilder rejects the unknown keyword.
            connectionString = connectionString.Replace("metadata=res://*/DataEntities.csdl|res://*/DataEntities.ssdl|res://*/DataEntities.msl;provider=System.Data.SqlClient;provider connection string=\"", string.Empty);
            // Drops that last character, the closing quote. For example ...connection string="Data
            // Source=A;Initial Catalog=B" becomes Data Source=A;Initial Catalog=B.
            connectionString = connectionString.Substring(0, connectionString.Length - 1);

            // Use it
            SqlConnectionStringBuilder builder =
                new SqlConnectionStringBuilder(connectionString);

            // Diplay data
            datasourceTextBlock.Text = builder.DataSource;
            databaseTextBlock.Text = builder.InitialCatalog;

            // With Windows authentication there is no SQL login name, so a localized text is shown
            // instead of UserID.
            if (builder.IntegratedSecurity)
            {
                databaseUserTextBlock.Text = StringLib.SettingsWindow_DatabaseTabItem_integratedSecurity;
            }
            else
            {
                databaseUserTextBlock.Text = builder.UserID;
            }

            // Started with /dbsettingslocked, the connection can't be changed, so it is not offered.
            configureDatabaseButton.Visibility = Configuration.DBSettingsLocked ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Rebuilds the license tab from LicensingManager and the online licensing state; it runs
        /// from the constructor for admins and again after an online check. Panel visibility comes
        /// first from ManageLicenseUi, then the texts, the image and the feature list are filled
        /// for either the valid or the invalid case.
        /// </summary>
        public void DisplayLicenseSettings()
        {
            #region License information

            DateTime licenseExpires;
            string licenseError;
            bool demoLicense;
            DateTime lastUpdate;
            LicenseVersion version;
            string institutionName;
            LicenseType licenseType;
            // One call returns the validity flag plus the expiry, error text, demo flag, version,
            // institution name and license type used by the branches below.
            bool licenseOk = LicensingManager.IsLicenseValid(out licenseExpires, out licenseError, out demoLicense, out lastUpdate, out version, out institutionName, out licenseType);
            // The legacy flag only affects which panels ManageLicenseUi shows.
            bool isLegacyLicense = LicensingManager.IsLegacyLicensePresent();

            // Prompt text for the response box; licenseResponseTextBox_GotFocus clears it on focus
            // as long as it is shorter than 50 characters.
            licenseResponseTextBox.Text = StringLib.SettingsWindow_enterLicense;
            // Panels are shown or hidden from the version and legacy flag alone, before any text
            // is filled.
            ManageLicenseUi(version, isLegacyLicense);

            // Show button by default
            checkLicenseButton.Visibility = System.Windows.Visibility.Visible;

            // Connection status to the license server
            if (Configuration.ConnectedToLicenseServer)
            {
                // Connected: ok image and connected description; the check button stays visible
                // unless the license is also valid.
                licenseServerConnectedDescriptionTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_isConnected_True_Description;
                licenseServerConnectedImage.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/license_ok.png", UriKind.Relative));

                // Hide check button if a valid license is present
                if (licenseOk)
                {
                    checkLicenseButton.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // Not connected: the last lease status picks the message. The three handled
                // statuses have localized texts, and any other value is shown as Error followed by
                // the enum member name in parentheses.
                switch (OnlineLicensingManager.LastLeaseStatus)
                {
                    case LeaseStatus.DatabaseIdNotSetInCslFile:
                        licenseServerConnectedDescriptionTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_isConnected_False_Description;
                        break;
                    case LeaseStatus.UnknownDatabaseId:
                        licenseServerConnectedDescriptionTextBlock.Text = StringLib.OnlineLicensing_Error_UnknownDatabaseId;
                        break;
                    case LeaseStatus.EMailNotVerified:
                        licenseServerConnectedDescriptionTextBlock.Text = StringLib.OnlineLicensing_Error_EMailNotVerified;
                        break;
                    default:
                        licenseServerConnectedDescriptionTextBlock.Text = string.Format("Error ({0})", OnlineLicensingManager.LastLeaseStatus.ToString());
                        break;
                }

                licenseServerConnectedImage.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/license_error.png", UriKind.Relative));
            }


            // Valid license: ok image, description, version or institution details, feature list
            // and expiration panel. The invalid branch further down shows the error text instead.
            if (licenseOk)
            {
                licenseImage.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/license_ok.png", UriKind.Relative));
                licenseIvalidTextBlock.Visibility = System.Windows.Visibility.Collapsed;

                if (demoLicense)
                {
                    licenseDescriptionTextBlock.Text = StringLib.MainWindow_demoLicenseValid;

                    // For a demo license the permission expiration is taken from the license
                    // itself; the 30-year check below can still clear it.
                    Configuration.LicensePermissionExpiration = licenseExpires;
                }
                else
                {
                    licenseDescriptionTextBlock.Text = StringLib.MainWindow_standardLicenseValid;

                    // License version
                    if (version == LicenseVersion.V1)
                    {
                        // A V1 license always shows as a single license. A version part of -1
                        // leaves "*" in its text block, so Major 3 and Minor -1 display as 3 and
                        // *.
                        MobilityMonitoringLicense_V1 license = LicensingManager.GetMobilityMonitoringLicense_V1();
                        majorVersionTextBlock.Text = "*";
                        minorVersionTextBlock.Text = "*";
                        if (license.Major != -1) majorVersionTextBlock.Text = license.Major.ToString();
                        if (license.Minor != -1) minorVersionTextBlock.Text = license.Minor.ToString();
                        licenseTypTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_licenseTyp_single;
                    }
                    else if (version == LicenseVersion.V2 || version == LicenseVersion.V3)
                    {
                        // V2 and V3 show the institution; only Single and Server map to a type
                        // text, and any other LicenseType leaves licenseTypTextBlock as it was.
                        institutionNameTextBlock.Text = institutionName;
                        if (licenseType == LicenseType.Single) licenseTypTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_licenseTyp_single;
                        if (licenseType == LicenseType.Server) licenseTypTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_licenseTyp_volume;
                    }
                }

                // Cleared first because this method runs again after an online check; without it
                // each run would append another full set of rows.
                LicenseFeatureListStackPanel.Children.Clear();

                // License features:
                foreach (var mcmFeature in Enum.GetValues(typeof(MCMFeatureList)))
                {
                    StackPanel licenseFeatureStackPanel = new StackPanel()
                    {
                        Orientation = System.Windows.Controls.Orientation.Horizontal,
                        Margin = new System.Windows.Thickness(0, 0, 0, 5)
                    };

                    TextBlock licenseFeatureDescription = new TextBlock()
                    {
                        Width = 200,
                        Text = mcmFeature.ToString() + ":",
                    };

                    TextBlock licenseFeatureEnabled = new TextBlock();

                    if (LicensingManager.IsFeatureEnabled((MCMFeatureList)mcmFeature))
                    {
                        licenseFeatureEnabled.Text = StringLib.SettingsWindow_LicenseTabItem_accessToLiveView_activated;
                    }
                    else
                    {
                        licenseFeatureEnabled.Text = StringLib.SettingsWindow_LicenseTabItem_accessToLiveView_deactivated;
                    }

                    licenseFeatureStackPanel.Children.Add(licenseFeatureDescription);
                    licenseFeatureStackPanel.Children.Add(licenseFeatureEnabled);
                    LicenseFeatureListStackPanel.Children.Add(licenseFeatureStackPanel);
                }


                // A permission expiration more than 30 years ahead counts as none at all. For
                // example, a value 40 years from now is set to null, and the expiration panel is
                // then hidden below.
                if (Configuration.LicensePermissionExpiration > DateTime.Now.AddYears(30))
                {
                    Configuration.LicensePermissionExpiration = null;
                }

                // When connected, the stored permission expiration is shown as a short date.
                // Offline, the license's own expiry is shown instead, labelled as a lease
                // expiration for non-demo licenses.
                if (Configuration.LicensePermissionExpiration != null)
                {
                    PermissionExpirationPanel.Visibility = System.Windows.Visibility.Visible;
                    expirationTextBlockDescription.Text = StringLib.SettingsWindow_LicenseTabItem_expirationDateDescription;

                    if (Configuration.ConnectedToLicenseServer)
                    {
                        expirationDateTextBlock.Text = ((DateTime)Configuration.LicensePermissionExpiration).ToString("d");
                    }
                    else
                    {
                        // Wenn es keine Demo Lizenz ist, dann soll die Ablaufzeit eher eine Lease Expiration sein und kei License Expiration.
                        if (!demoLicense)
                        {
                            expirationTextBlockDescription.Text = StringLib.SettingsWindow_LicenseTabItem_LeaseExpirationDesc;
                        }
                        expirationDateTextBlock.Text = licenseExpires.ToString("d");
                    }
                }
                else
                {
                    PermissionExpirationPanel.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // Invalid license: error image, the error text returned by IsLicenseValid, and no
                // permission expiration panel.
                licenseIvalidTextBlock.Visibility = System.Windows.Visibility.Visible;
                licenseImage.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/license_error.png", UriKind.Relative));
                licenseIvalidTextBlock.Text = licenseError;

                PermissionExpirationPanel.Visibility = System.Windows.Visibility.Collapsed;

                if (demoLicense)
                {
                    licenseDescriptionTextBlock.Text = StringLib.MainWindow_standardLicenseInvalid;

                    // A demo period runs from the database creation time. With DemoMonths of 3 and
                    // a database created on the 10th of a month, the shown end is the 10th three
                    // months later, as a short date. The feature list is hidden for this case.
                    expirationDateTextBlock.Text = _dal.DatabaseCreationTime.AddMonths(LicensingManager.DemoMonths).ToString("d");
                    LicenseFeaturesStackPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    licenseDescriptionTextBlock.Text = StringLib.MainWindow_standardLicenseInvalid;

                    // Starts from the never-expires text and replaces it with the short date
                    // unless the expiry falls on the date of DateTime.MaxValue.
                    expirationDateTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_licenseNeverExpires;

                    if (licenseExpires.Date != DateTime.MaxValue.Date) expirationDateTextBlock.Text = licenseExpires.ToString("d");

                    // License version
                    if (version == LicenseVersion.V1)
                    {
                        MobilityMonitoringLicense_V1 license = LicensingManager.GetMobilityMonitoringLicense_V1();
                        majorVersionTextBlock.Text = "*";
                        minorVersionTextBlock.Text = "*";
                        if (license.Major != -1) majorVersionTextBlock.Text = license.Major.ToString();
                        if (license.Minor != -1) minorVersionTextBlock.Text = license.Minor.ToString();
                        licenseTypTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_licenseTyp_single;
                        // An invalid V1 license also shows live view as deactivated, besides the
                        // version fields.
                        accessToLiveViewTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_accessToLiveView_deactivated;
                    }
                    else if (version == LicenseVersion.V2 || version == LicenseVersion.V3)
                    {
                        institutionNameTextBlock.Text = institutionName;
                        if (licenseType == LicenseType.Single) licenseTypTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_licenseTyp_single;
                        if (licenseType == LicenseType.Server) licenseTypTextBlock.Text = StringLib.SettingsWindow_LicenseTabItem_licenseTyp_volume;
                    }
                }
            }

            // IsNetworkDeployed is true for ClickOnce installs. Those get the automatic-update
            // text and no download link button, and all other installs get the other text and the
            // button.
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                automaticUpdatesDescriptionTextBlock.Text = StringLib.SettingsWindow_AutomaticUpdatesText;
                noAutomaticUpdatesLinkButton.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                automaticUpdatesDescriptionTextBlock.Text = StringLib.SettingsWindow_NoAutomaticUpdatesText;
                noAutomaticUpdatesLinkButton.Visibility = System.Windows.Visibility.Visible;
            }
            #endregion
        }

        /// <summary>
        /// Sets panel visibility in three steps whose order matters: per-version defaults, then the
        /// legacy flag, then the server connection. For a non-legacy license the second step
        /// collapses the version and type panels whatever the first step chose. For example, a
        /// non-legacy V1 license ends with licenseTypStackPanel collapsed although its case made it
        /// visible.
        /// </summary>
        private void ManageLicenseUi(LicenseVersion licenseVersion, bool isLegacyLicense)
        {
            switch (licenseVersion)
            {
                // Unknown hides the whole information panel; only a legacy license brings it back
                // below.
                case LicenseVersion.Unknown:
                    LicenseInformationStackPanel.Visibility = System.Windows.Visibility.Collapsed;

                    break;
                // Demo hides the online licensing info and institution panels; panels not named
                // here keep their current state.
                case LicenseVersion.Demo:
                    LicenseInformationStackPanel.Visibility = System.Windows.Visibility.Visible;
                    onlineLicencingInformationStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    institutionNameStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case LicenseVersion.V1:
                    institutionNameStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    licenseTypStackPanel.Visibility = System.Windows.Visibility.Visible;
                    versionStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    LicenseFeaturesStackPanel.Visibility = System.Windows.Visibility.Visible;
                    break;
                case LicenseVersion.V2:
                    LicenseInformationStackPanel.Visibility = System.Windows.Visibility.Visible;
                    institutionNameStackPanel.Visibility = System.Windows.Visibility.Visible;
                    licenseTypStackPanel.Visibility = System.Windows.Visibility.Visible;
                    versionStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    LicenseFeaturesStackPanel.Visibility = System.Windows.Visibility.Visible;
                    break;
                case LicenseVersion.V3:
                    LicenseInformationStackPanel.Visibility = System.Windows.Visibility.Visible;
                    institutionNameStackPanel.Visibility = System.Windows.Visibility.Visible;
                    licenseTypStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    versionStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    LicenseFeaturesStackPanel.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Any other version value leaves every panel as it was before the legacy and
                // connection steps.
                default:
                    break;
            }

            if (isLegacyLicense)
            {
                LicenseInformationStackPanel.Visibility = System.Windows.Visibility.Visible;
                licenseTypStackPanel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                versionStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                licenseTypStackPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The legacy license request panel is shown only while there is no connection to the
            // license server.
            if (Configuration.ConnectedToLicenseServer)
            {
                requestLegacyLicenseStackPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                requestLegacyLicenseStackPanel.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Admin-only users tab, bound directly to the local users from _dal; the handlers below
        /// reload or hand over this list box.
        /// </summary>
        private void DiaplayMoreUsersSettings()
        {
            usersListBox.ItemsSource = _dal.AllLocalUsers;
        }

        /// <summary>
        /// Admin-only departments tab, reloaded from _dal by the edit and delete handlers.
        /// </summary>
        private void DiaplayDepartmentSettings()
        {
            departmentsListBox.ItemsSource = _dal.GetAllDepartments();
        }

        /// <summary>
        /// Fills the admin-only system tab from Settings. UserManagement is used directly as the
        /// combo box index, and SaveSystemSettings writes SelectedIndex back, so the item order in
        /// the combo box defines the stored values.
        /// </summary>
        private void DisplaySystemSettings()
        {
            // Multible Users
            multipleUsersComboBox.SelectedIndex = Settings.UserManagement.Value;

            // Add AD Options if existent
            if (Settings.AD_Domain != null)
                AD_Domain.Text = Settings.AD_Domain.Trim();

            if (Settings.AD_User != null)
                AD_User.Text = Settings.AD_User.Trim();

            if (Settings.AD_Password != null)
                AD_Password.Password = Passwords.ToInsecureString(Passwords.DecryptString(Settings.AD_Password));

            if (Settings.AD_AdminGroupName != null)
                AD_AdminGroupName.Text = Settings.AD_AdminGroupName.Trim();

            // Use passwords
            if (Settings.UsePasswords)
            {
                // Yes/no combo boxes in this class use index 0 for true and 1 for false, on both
                // the display and the save side.
                usePasswordsComboBox.SelectedIndex = 0;
            }
            else
            {
                usePasswordsComboBox.SelectedIndex = 1;
            }

            // Option Visibility
            updateUserManagementVisibility();

            // Display start hour
            foreach (ComboBoxItem item in displayStartHourComboBox.Items)
            {
                // Selects the item whose numeric Tag equals the stored value. If no Tag matches,
                // the selection stays as it was, and a non-numeric Tag makes Int32.Parse throw.
                if (Int32.Parse(item.Tag.ToString()) == Settings.DisplayStartHour)
                    item.IsSelected = true;
            }

            // Time span
            foreach (ComboBoxItem item in timeSpanComboBox.Items)
            {
                if (Int32.Parse(item.Tag.ToString()) == Settings.DisplayTimeSpan)
                    item.IsSelected = true;
            }

            // Show small change of position
            if (Settings.ShowSmallChangeOfPosition)
            {
                showSmallChangeOfPositionComboBox.SelectedIndex = 0;
            }
            else
            {
                showSmallChangeOfPositionComboBox.SelectedIndex = 1;
            }

            // Allow import from disk
            if (Settings.AllowImportFromDisk)
            {
                allowImportFromDiskComboBox.SelectedIndex = 0;
            }
            else
            {
                allowImportFromDiskComboBox.SelectedIndex = 1;
            }

            // Clear usb stick after import default
            if (Settings.ClearUsbStickAfterImportDefault)
            {
                clearUsbStickAfterImportDefaultComboBox.SelectedIndex = 0;
            }
            else
            {
                clearUsbStickAfterImportDefaultComboBox.SelectedIndex = 1;
            }

            // Initial PDF save directory
            if (!string.IsNullOrEmpty(Settings.InitialPdfSaveDirectory))
            {
                initialPdfSaveDirectoryTextBox.Text = Settings.InitialPdfSaveDirectory.Trim();
                initialPdfSaveDirectoryTextBox.ToolTip = Settings.InitialPdfSaveDirectory.Trim();
            }
        }

        /// <summary>
        /// Fills the personal tab from User and hides the admin-only tabs for non-admins. Admins
        /// see their name in a text block, non-admins get an editable text box, and for an Active
        /// Directory user that box is read-only with a note shown.
        /// </summary>
        private void DisplayUserSettings()
        {
            if (!this.User.IsAdmin)
            {
                systemSettingsTabItem.Visibility = System.Windows.Visibility.Collapsed;
                moreUserTabItem.Visibility = System.Windows.Visibility.Collapsed;
                departmentsTabItem.Visibility = System.Windows.Visibility.Collapsed;
                licenseTabItem.Visibility = System.Windows.Visibility.Collapsed;
                databaseTabItem.Visibility = System.Windows.Visibility.Collapsed;

                userNameTextBlock.Visibility = System.Windows.Visibility.Collapsed;
                userNameTextBox.Visibility = System.Windows.Visibility.Visible;

            }
            else
            {
                // User name
                userNameTextBlock.Visibility = System.Windows.Visibility.Visible;
                userNameTextBox.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (this.User.FromActiveDirectory == true)
            {
                userNameTextBox.IsReadOnly = true;
                adUserDescription.Visibility = System.Windows.Visibility.Visible;
            }
            // Password boxes are hidden when passwords are off or the user comes from Active
            // Directory; ValidateUserSettings and SaveUserSettings still check UsePasswords on
            // their own.
            if (!_dal.Settings.UsePasswords || this.User.FromActiveDirectory == true)
            {
                passwordBoxDescription.Visibility = System.Windows.Visibility.Collapsed;
                passwordBox.Visibility = System.Windows.Visibility.Collapsed;
                repeatPasswordBoxDescription.Visibility = System.Windows.Visibility.Collapsed;
                repeatPasswordBox.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Culture
            switch (this.User.Culture.Trim())
            {
                // Maps the stored culture name to a combo box index. The items must be in this
                // order with these names as Tags, because SaveUserSettings compares and stores the
                // selected item's Tag. An unknown culture leaves the current selection.
                case "de-DE":
                    cultureComboBox.SelectedIndex = 0;
                    break;
                case "en-US":
                    cultureComboBox.SelectedIndex = 1;
                    break;
                case "fr-FR":
                    cultureComboBox.SelectedIndex = 2;
                    break;
                case "da-DK":
                    cultureComboBox.SelectedIndex = 3;
                    break;
                case "it-IT":
                    cultureComboBox.SelectedIndex = 4;
                    break;
                case "nb-NO":
                    cultureComboBox.SelectedIndex = 5;
                    break;
                case "sv-SE":
                    cultureComboBox.SelectedIndex = 6;
                    break;
                case "es-ES":
                    cultureComboBox.SelectedIndex = 7;
                    break;

                default:
                    break;
            }


            // Display start hour
            foreach (ComboBoxItem item in user_displayStartHourComboBox.Items)
            {
                if (Int32.Parse(item.Tag.ToString()) == this.User.DisplayStartHour)
                    item.IsSelected = true;
            }

            // Time span
            foreach (ComboBoxItem item in user_timeSpanComboBox.Items)
            {
                if (Int32.Parse(item.Tag.ToString()) == this.User.DisplayTimeSpan)
                    item.IsSelected = true;
            }

            // Show small change of position
            if (this.User.ShowSmallChangeOfPosition)
            {
                user_showSmallChangeOfPositionComboBox.SelectedIndex = 0;
            }
            else
            {
                user_showSmallChangeOfPositionComboBox.SelectedIndex = 1;
            }

            // Clear usb stick after import default
            if (this.User.ClearUsbStickAfterImportDefault)
            {
                user_clearUsbStickAfterImportDefaultComboBox.SelectedIndex = 0;
            }
            else
            {
                user_clearUsbStickAfterImportDefaultComboBox.SelectedIndex = 1;
            }

            // Initial PDF save directory
            if (!string.IsNullOrEmpty(this.User.InitialPdfSaveDirectory))
            {
                user_initialPdfSaveDirectoryTextBox.Text = this.User.InitialPdfSaveDirectory.Trim();
                user_initialPdfSaveDirectoryTextBox.ToolTip = this.User.InitialPdfSaveDirectory.Trim();
            }

            // OverwriteDepartments
            List<AgregatedDepartment> agregatedDepartments = new List<AgregatedDepartment>();

            // 1. Get all existing departments
            List<Department> existingDepartments = _dal.GetAllDepartments();

            // 2. Get all user departments
            List<Department> userDepartments = _dal.GetDepartmentsByUserId(this.User.UserId);

            // 3. Aggregate both
            foreach (Department currentDepartment in existingDepartments)
            {
                // Every existing department gets an entry, and SelectedByUser is true when the
                // user's list has the same DepartmentId. A user in 2 of 5 departments gets 2
                // checked and 3 unchecked entries.
                agregatedDepartments.Add(new AgregatedDepartment()
                {
                    DepartmentId = currentDepartment.DepartmentId,
                    Name = currentDepartment.Name.Trim(),
                    SelectedByUser = userDepartments.Where(c => c.DepartmentId == currentDepartment.DepartmentId).Any()
                });
            }

            // Descending order on the bool puts selected departments first; LINQ ordering is
            // stable, so each group keeps the order returned by GetAllDepartments.
            departmentsItemControl.ItemsSource = agregatedDepartments.OrderByDescending(c => c.SelectedByUser);
        }

        /// <summary>
        /// Copies ActualHeight and ActualWidth, the rendered size, so the main window needs to be
        /// laid out for this to give non-zero values.
        /// </summary>
        private void SetWindowHight()
        {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Closing with false leaves the database untouched, because control values are copied into
        /// User and Settings only in SaveButton_Click.
        /// </summary>
        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            // Do nothing custom settings
            DialogResult = false;
        }

        /// <summary>
        /// Validates the password fields, copies the personal controls into User and, for admins,
        /// the system controls into Settings, then commits both with one SaveChanges and writes log
        /// entries. An exception is logged and rethrown, with the dialog left open.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Get the actual settings from the database
                Settings = _dal.Settings;

                bool passwordChanged;

                // User settings are validated and applied before system settings. Two different
                // passwords leave the dialog open with nothing saved.
                if (!ValidateUserSettings())
                    return;

                // Only changes the tracked User entity; nothing reaches the database before
                // SaveChanges below.
                SaveUserSettings(out passwordChanged);

                if (User.IsAdmin)
                {
                    // Save system settings
                    bool proceed;
                    // proceed comes back false when the admin cancels the no-password warning or
                    // the new-password dialog.
                    SaveSystemSettings(out proceed);

                    if (!proceed)
                    {
                        // Discard systems settings changes
                        _dal.DataEntities.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, Settings);
                        return;
                    }
                }

                // One call commits the User and the Settings edits together.
                _dal.DataEntities.SaveChanges();

                // Log			        
                Logger.Log(LogType.User, "User '" + User.UserName.Trim() + "' (" + User.UserId.ToString() + ") changed his settings.");

                // A separate security entry is written only when SaveUserSettings actually
                // assigned a new password hash.
                if (passwordChanged)
                    Logger.Log(LogType.Security, "User '" + User.UserName.Trim() + "' (" + User.UserId.ToString() + ") changed his password.");

                if (User.IsAdmin)
                    Logger.Log(LogType.SystemSettings, "User '" + User.UserName.Trim() + "' (" + User.UserId.ToString() + ") changed the system settings.");

                // Setting DialogResult closes the modal dialog and returns true to the caller of
                // ShowDialog.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Logged as a user error and, for admins, also as a system settings error, before
                // the exception is passed on.
                Logger.Log(LogType.UserError, "Probably an error occurred changing user settings of user '" + User.UserName.Trim() + "' (" + User.UserId.ToString() + "): " + ex.Message);

                if (User.IsAdmin)
                    Logger.Log(LogType.SystemSettingsError, "Probably an error occurred changing the system settings: " + ex.Message);

                throw ex;
            }
        }

        /// <summary>
        /// Handles password-mode changes first, since they can abort the save through proceed, and
        /// only then copies the remaining system fields. On either cancel it restores the previous
        /// UsePasswords value and returns before any AD or display field is copied.
        /// </summary>
        private void SaveSystemSettings(out bool proceed)
        {
            proceed = true;

            // Stored as the combo box index, the same index DisplaySystemSettings selects from.
            Settings.UserManagement = multipleUsersComboBox.SelectedIndex;

            // Use passwords
            bool previousUsePasswordsValue = Settings.UsePasswords;

            Settings.UsePasswords = usePasswordsComboBox.SelectedIndex == 0;

            // Warns when passwords go from on to off, or when they are off on a first-time display
            // even if they were off before. Previous true with index 1 now warns; previous false
            // without first-time display gives no warning.
            if (!Settings.UsePasswords && previousUsePasswordsValue
                || !Settings.UsePasswords && IsFirstTimeDisplay)
            {
                // Ask whether to continue without passwords
                if (MessageBox.Show(StringLib.SettingsWindow_passwordNotInUseMessage,
                    StringLib.SettingsWindow_passwordNotInUseCaption,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                {
                    // Discard password settings changes
                    if (!IsFirstTimeDisplay)
                        usePasswordsComboBox.SelectedIndex = 0;
                    // Only on a later display is the combo box put back to yes; on the first
                    // display it keeps the admin's choice, while the entity gets the previous
                    // value in both cases.
                    Settings.UsePasswords = previousUsePasswordsValue;

                    // Stop execution
                    proceed = false;
                    return;
                }
            }

            //Wenn jetzt neu Passwords eingesätzt werden soll muss für den einzig vorhandenen User ein 
            //Password gesetzt werden, sonst kann ich mich nicht einloggen.
            //Deshalb soll nun hier ein Popup erscheinen und das Password gesetzt werden
            if (Settings.UsePasswords && !previousUsePasswordsValue)
            {
                // Switching from off to on opens a modal password dialog for the logged-in user,
                // and the save waits here for its result.
                ChangePasswordWindow passwordWindow = new ChangePasswordWindow(Configuration.CurrentlyLoggedInUserId);
                bool? passwordWindowResult = passwordWindow.ShowDialog();

                // A false result cancels the switch: UsePasswords becomes false again, the combo
                // box shows no, and the save stops.
                if (!passwordWindowResult.Value)
                {
                    // Discard password settings changes
                    Settings.UsePasswords = false;
                    usePasswordsComboBox.SelectedIndex = 1;

                    // Stop execution
                    proceed = false;
                    return;
                }
            }

            // Active Directory
            Settings.AD_Domain = AD_Domain.Text.Trim();
            Settings.AD_User = AD_User.Text.Trim();
            // SecurePassword is encrypted directly; DisplaySystemSettings reverses this when the
            // tab is filled.
            Settings.AD_Password = Passwords.EncryptString(AD_Password.SecurePassword);
            Settings.AD_AdminGroupName = AD_AdminGroupName.Text.Trim();

            // Display start hour
            Settings.DisplayStartHour = Byte.Parse(((ComboBoxItem)displayStartHourComboBox.SelectedItem).Tag.ToString());

            // Time span
            Settings.DisplayTimeSpan = Byte.Parse(((ComboBoxItem)timeSpanComboBox.SelectedItem).Tag.ToString());

            // Show small change of position
            Settings.ShowSmallChangeOfPosition = showSmallChangeOfPositionComboBox.SelectedIndex == 0;

            // Allow import from disk
            Settings.AllowImportFromDisk = allowImportFromDiskComboBox.SelectedIndex == 0;

            // Clear usb stick after import default
            Settings.ClearUsbStickAfterImportDefault = clearUsbStickAfterImportDefaultComboBox.SelectedIndex == 0;

            // Initial PDF save directory
            Settings.InitialPdfSaveDirectory = initialPdfSaveDirectoryTextBox.Text.Trim();
        }

        /// <summary>
        /// Copies the personal tab into User without saving; it runs ValidateUserSettings itself
        /// and copies nothing when that fails. passwordChanged becomes true only when a new hash is
        /// assigned.
        /// </summary>
        private void SaveUserSettings(out bool passwordChanged)
        {
            passwordChanged = false;

            // Validate user settings
            if (ValidateUserSettings())
            {
                // User name
                if (!User.IsAdmin)
                {
                    // Only non-admins rename themselves here, matching the editable box
                    // DisplayUserSettings shows them; the name is stored untrimmed.
                    User.UserName = userNameTextBox.Text;
                }

                // Culture
                if (User.Culture.Trim() != ((ComboBoxItem)cultureComboBox.SelectedItem).Tag.ToString())
                {
                    // The selected Tag is compared with the trimmed stored culture, so a stored
                    // "en-US " with a trailing space and a chosen en-US count as unchanged and
                    // LanguageChanged stays as it was.
                    User.Culture = ((ComboBoxItem)cultureComboBox.SelectedItem).Tag.ToString();
                    LanguageChanged = true;
                }

                // Password
                if (_dal.Settings.UsePasswords)
                {
                    // An empty or whitespace-only box keeps the current password; otherwise the
                    // text is hashed by Configuration.HashPassword before it is stored.
                    if (!string.IsNullOrWhiteSpace(passwordBox.Password))
                    {
                        User.Password = Configuration.HashPassword(passwordBox.Password);
                        passwordChanged = true;
                    }
                }

                // Display start hour
                User.DisplayStartHour = Byte.Parse(((ComboBoxItem)user_displayStartHourComboBox.SelectedItem).Tag.ToString());

                // Time span
                User.DisplayTimeSpan = Byte.Parse(((ComboBoxItem)user_timeSpanComboBox.SelectedItem).Tag.ToString());

                // Show small change of position
                User.ShowSmallChangeOfPosition = user_showSmallChangeOfPositionComboBox.SelectedIndex == 0;

                // Clear usb stick after import default
                User.ClearUsbStickAfterImportDefault = user_clearUsbStickAfterImportDefaultComboBox.SelectedIndex == 0;

                // Initial PDF save directory
                User.InitialPdfSaveDirectory = user_initialPdfSaveDirectoryTextBox.Text.Trim();
            }
        }

        /// <summary>
        /// Checks only when passwords are in use and at least one box has text. The two must match
        /// exactly, otherwise both borders turn red, a warning is shown and false is returned. Two
        /// empty boxes pass and mean no password change.
        /// </summary>
        private bool ValidateUserSettings()
        {
            if (_dal.Settings.UsePasswords && (!string.IsNullOrEmpty(passwordBox.Password) || !string.IsNullOrEmpty(repeatPasswordBox.Password)))
            {
                if (passwordBox.Password != repeatPasswordBox.Password)
                {
                    passwordBox.BorderBrush = new SolidColorBrush(Colors.Red);
                    repeatPasswordBox.BorderBrush = new SolidColorBrush(Colors.Red);
                    MessageBox.Show(StringLib.SettingsWindow_PasswordNotEqualMessage,
                        StringLib.SettingsWindow_PasswordNotEqualCaption,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The folder dialog starts at the stored system directory, not at the text now in the box.
        /// A chosen folder only updates the text box and its tooltip, and Settings gets it on save.
        /// </summary>
        private void initialPdfSaveDirectoryButton_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog() { ShowNewFolderButton = true };

            if (!string.IsNullOrEmpty(Settings.InitialPdfSaveDirectory))
            {
                folderBrowserDialog.SelectedPath = Settings.InitialPdfSaveDirectory;
            }

            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                initialPdfSaveDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
                initialPdfSaveDirectoryTextBox.ToolTip = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Same as the system picker, but for the personal PDF directory, starting from the stored
        /// User value.
        /// </summary>
        private void user_initialPdfSaveDirectoryButton_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog() { ShowNewFolderButton = true };

            if (!string.IsNullOrEmpty(this.User.InitialPdfSaveDirectory))
            {
                folderBrowserDialog.SelectedPath = this.User.InitialPdfSaveDirectory;
            }

            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                user_initialPdfSaveDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
                user_initialPdfSaveDirectoryTextBox.ToolTip = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Activate, deactivate and edit buttons are hidden when nothing is selected or an admin is
        /// selected. For any other user exactly one of activate or deactivate is shown, chosen by
        /// Activated.
        /// </summary>
        private void usersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (usersListBox.SelectedItem == null)
            {
                activateUserButton.Visibility = System.Windows.Visibility.Collapsed;
                deactivateUserButton.Visibility = System.Windows.Visibility.Collapsed;
                editUserButton.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                User selectedUser = (User)usersListBox.SelectedItem;

                if (selectedUser.IsAdmin)
                {
                    activateUserButton.Visibility = System.Windows.Visibility.Collapsed;
                    deactivateUserButton.Visibility = System.Windows.Visibility.Collapsed;
                    editUserButton.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    if (selectedUser.Activated)
                    {
                        activateUserButton.Visibility = System.Windows.Visibility.Collapsed;
                        deactivateUserButton.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        activateUserButton.Visibility = System.Windows.Visibility.Visible;
                        deactivateUserButton.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    editUserButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void newUserButton_Click(object sender, RoutedEventArgs e)
        {
            // Show new user window
            ManageUserWindow manageUserWindow = new ManageUserWindow(usersListBox, _dal.Settings.UsePasswords || usePasswordsComboBox.SelectedIndex == 0, Guid.Empty, false);
            manageUserWindow.ShowDialog();
        }

        private void editUserButton_Click(object sender, RoutedEventArgs e)
        {
            // Show edit user window
            Guid userId = ((User)usersListBox.SelectedItem).UserId;
            // Editing passes the selected user's id with true; in both cases the window receives
            // the list box.
            ManageUserWindow manageUserWindow = new ManageUserWindow(usersListBox, _dal.Settings.UsePasswords || usePasswordsComboBox.SelectedIndex == 0, userId, true);
            manageUserWindow.ShowDialog();
        }

        /// <summary>
        /// Edit and delete are offered only while a department is selected.
        /// </summary>
        private void departmentsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (departmentsListBox.SelectedItem == null)
            {
                editDepartmentButton.Visibility = System.Windows.Visibility.Collapsed;
                deleteDepartmentButton.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                editDepartmentButton.Visibility = System.Windows.Visibility.Visible;
                deleteDepartmentButton.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Guid.Empty opens the department window for a new department.
        /// </summary>
        private void newDepartmentButton_Click(object sender, RoutedEventArgs e)
        {
            // Show new department window
            ManageDepartmentWindow manageDepartmentWindow = new ManageDepartmentWindow(departmentsListBox, Guid.Empty);
            manageDepartmentWindow.ShowDialog();
        }

        private void editDepartmentButton_Click(object sender, RoutedEventArgs e)
        {
            // Show edit department window
            Department selectedDepartment = (Department)departmentsListBox.SelectedItem;

            // The department may have been removed since the list was loaded. If so, an error is
            // shown and the list is reloaded instead of opening the editor.
            if (!_dal.DepartmentExists(selectedDepartment.DepartmentId))
            {
                MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Error);
                departmentsListBox.ItemsSource = _dal.GetAllDepartments();
                return;
            }

            ManageDepartmentWindow manageDepartmentWindow = new ManageDepartmentWindow(departmentsListBox, selectedDepartment.DepartmentId);
            manageDepartmentWindow.ShowDialog();
        }

        private void deleteDepartmentButton_Click(object sender, RoutedEventArgs e)
        {
            // Delete runs the same existence check as edit, then DeleteDepartmentCommand, and
            // reloads the list afterwards.
            Department selectedDepartment = (Department)departmentsListBox.SelectedItem;

            if (!_dal.DepartmentExists(selectedDepartment.DepartmentId))
            {
                MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Error);
                departmentsListBox.ItemsSource = _dal.GetAllDepartments();
                return;
            }

            // Execute command
            AppCommands.DeleteDepartmentCommand.Execute(new DeleteDepartmentCommandParameter()
            {
                DepartmentId = selectedDepartment.DepartmentId
            });

            //Refresh
            departmentsListBox.ItemsSource = _dal.GetAllDepartments();
        }

        /// <summary>
        /// Hands this window and the trimmed response text to RenewLicenseCommand, with Silent
        /// false.
        /// </summary>
        private void RenewLicenseButton_Click(object sender, RoutedEventArgs e)
        {
            RenewLicenseCommandParameter parameter = new RenewLicenseCommandParameter()
            {
                SettingsWindow = this,
                LicenseResponseString = licenseResponseTextBox.Text.Trim(),
                Silent = false
            };

            AppCommands.RenewLicenseCommand.Execute(parameter);
        }

        private void licenseResponseTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Text shorter than 50 characters is treated as the prompt set in
            // DisplayLicenseSettings and cleared. A longer pasted response is kept when the box
            // gets focus again.
            if (licenseResponseTextBox.Text.Length < 50)
                licenseResponseTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Resets the personal display options to the system defaults without saving. Admins copy
        /// the system tab's current, possibly unsaved, selections index by index, so each pair of
        /// combo boxes needs the same items in the same order. Non-admins, whose system tab is
        /// hidden, get the stored Settings values.
        /// </summary>
        private void applyDefaultSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            if (User.IsAdmin)
            {
                user_displayStartHourComboBox.SelectedIndex = displayStartHourComboBox.SelectedIndex;
                user_timeSpanComboBox.SelectedIndex = timeSpanComboBox.SelectedIndex;
                user_showSmallChangeOfPositionComboBox.SelectedIndex = showSmallChangeOfPositionComboBox.SelectedIndex;
                user_clearUsbStickAfterImportDefaultComboBox.SelectedIndex = clearUsbStickAfterImportDefaultComboBox.SelectedIndex;
                user_initialPdfSaveDirectoryTextBox.Text = initialPdfSaveDirectoryTextBox.Text;
                user_initialPdfSaveDirectoryTextBox.ToolTip = initialPdfSaveDirectoryTextBox.Text;
            }
            else
            {
                // Display start hour
                foreach (ComboBoxItem item in user_displayStartHourComboBox.Items)
                {
                    if (Int32.Parse(item.Tag.ToString()) == Settings.DisplayStartHour)
                        item.IsSelected = true;
                }

                // Time span
                foreach (ComboBoxItem item in user_timeSpanComboBox.Items)
                {
                    if (Int32.Parse(item.Tag.ToString()) == Settings.DisplayTimeSpan)
                        item.IsSelected = true;
                }

                // Show small change of position
                if (Settings.ShowSmallChangeOfPosition)
                {
                    user_showSmallChangeOfPositionComboBox.SelectedIndex = 0;
                }
                else
                {
                    user_showSmallChangeOfPositionComboBox.SelectedIndex = 1;
                }

                // Clear usb stick after import default
                if (Settings.ClearUsbStickAfterImportDefault)
                {
                    user_clearUsbStickAfterImportDefaultComboBox.SelectedIndex = 0;
                }
                else
                {
                    user_clearUsbStickAfterImportDefaultComboBox.SelectedIndex = 1;
                }

                // Initial PDF save directory
                if (!string.IsNullOrEmpty(Settings.InitialPdfSaveDirectory))
                {
                    // An empty default directory leaves the personal directory text unchanged.
                    user_initialPdfSaveDirectoryTextBox.Text = Settings.InitialPdfSaveDirectory.Trim();
                    user_initialPdfSaveDirectoryTextBox.ToolTip = Settings.InitialPdfSaveDirectory.Trim();
                }
            }

            // The confirmation is shown in both cases; the copied values only reach the database
            // through Save.
            MessageBox.Show(StringLib.SettingsWindow_applyDefaultSettings_successMessage_message,
                StringLib.SettingsWindow_applyDefaultSettings_successMessage_topic,
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        #region Properties
        /// <summary>
        /// CLR wrapper around UserProperty; set once in the constructor.
        /// </summary>
        public User User
        {
            get { return (User)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        /// <summary>
        /// CLR wrapper around SettingsProperty; SaveButton_Click reassigns it from _dal before
        /// saving.
        /// </summary>
        public Setting Settings
        {
            get { return (Setting)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }
        #endregion

        /// <summary>
        /// Opens the download page through OpenBrowserCommand. For the fr, da and it main cultures
        /// a fixed English page is used, and every other culture keeps the link with its culture
        /// token as written.
        /// </summary>
        private void noAutomaticUpdatesLinkButton_Click(object sender, RoutedEventArgs e)
        {
            string link = "http://www.vendor-software.example/{!culture!}/software/";

            string currentCulture = LocalizationManager.CurrentUserMainCultureName;

            if (currentCulture == "fr") link = "http://www.vendor-software.example/en/software/";
            if (currentCulture == "da") link = "http://www.vendor-software.example/en/software/";
            if (currentCulture == "it") link = "http://www.vendor-software.example/en/software/";

            AppCommands.OpenBrowserCommand.Execute(link);
        }

        /// <summary>
        /// Opens Configuration.LicenseServerUrl through OpenBrowserCommand.
        /// </summary>
        private void onlineLicencingInformationLinkButton_Click(object sender, RoutedEventArgs e)
        {
            string link = Configuration.LicenseServerUrl;
                
            AppCommands.OpenBrowserCommand.Execute(link);
        }

        /// <summary>
        /// Shows a busy state, awaits the online check and then rebuilds the license tab. The
        /// finally block restores the button text, its enabled state and the image even when the
        /// check throws.
        /// </summary>
        private async void checkLicenseButton_Click(object sender, RoutedEventArgs e)
        {
            // Custom
            var oldButtonContent = checkLicenseButton.Text;

            try
            {
                licenseServerConnectedDescriptionTextBlock.Text = StringLib.OnlineLicensing_ContactingServer;
                checkLicenseButton.Text = StringLib.SettingsWindow_LicenseTabItem_checkForNewLicenseButton_CheckingState;
                checkLicenseButton.IsEnabled = false;
                // Hidden rather than Collapsed keeps the image's space in the layout while the
                // check runs.
                licenseServerConnectedImage.Visibility = System.Windows.Visibility.Hidden;
                // The continuation after await runs on the UI thread, so DisplayLicenseSettings
                // can update the controls directly.
                bool success = await OnlineLicensingManager.CheckLicenseOnline(this);
                DisplayLicenseSettings();
            }
            finally
            {
                licenseServerConnectedImage.Visibility = System.Windows.Visibility.Visible;
                checkLicenseButton.Text = oldButtonContent;
                checkLicenseButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Shows either the Active Directory fields or the passwords choice. AD mode forces
        /// passwords on at index 0 and hides the choice. Other modes show it and reset it from the
        /// stored Settings.UsePasswords, so an unsaved change to that combo box is lost whenever
        /// the mode changes.
        /// </summary>
        private void updateUserManagementVisibility()
        {
            // Check to prevent that the comboBox might not be initialized
            if (usePasswordsComboBox == null) return;

            if ((multipleUsersComboBox.SelectedItem as ComboBoxItem).Tag as string == "ActiveDirectory")
            {
                usePasswordsComboBox.IsEnabled = false;
                usePasswordsComboBox.SelectedIndex = 0;
                usePasswordsComboBox.Visibility = System.Windows.Visibility.Collapsed;
                Label_UsePasswords.Visibility = System.Windows.Visibility.Collapsed;
                ADConfig.Visibility = Visibility.Visible;
            }
            else
            {
                usePasswordsComboBox.IsEnabled = true;
                usePasswordsComboBox.Visibility = System.Windows.Visibility.Visible;
                Label_UsePasswords.Visibility = System.Windows.Visibility.Visible;

                if (Settings.UsePasswords)
                {
                    usePasswordsComboBox.SelectedIndex = 0;
                }
                else
                {
                    usePasswordsComboBox.SelectedIndex = 1;
                }

                ADConfig.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// If Active Directory is chosen while that license feature is off, an error is shown and
        /// the selection moves back one index. That raises SelectionChanged again for the item
        /// before it, and updateUserManagementVisibility runs for the resulting selection.
        /// </summary>
        private void UserManagementComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((multipleUsersComboBox.SelectedItem as ComboBoxItem).Tag as string == "ActiveDirectory")
            {
                if (!LicensingManager.IsFeatureEnabled(MCMFeatureList.ActiveDirectory))
                {
                    MessageBox.Show(
					    this,
					    StringLib.Licensing_ActiveDirectoryIntegrationNotLicensed + Environment.NewLine + Environment.NewLine + StringLib.Licensing_ContactByEMail,
					    StringLib.Licensing_licenseInvalidCaption,
					    MessageBoxButton.OK,
					    MessageBoxImage.Error);

                    multipleUsersComboBox.SelectedIndex--;
                }
            }

            updateUserManagementVisibility();
        }

        /// <summary>
        /// Tests the AD values as typed, before any save. It connects with the entered domain, user
        /// and password, looks up that user and its groups, then the admin group if one is named.
        /// The message starts as information and becomes an error when the group is missing or a
        /// warning when none is named; any exception is shown as an error instead.
        /// </summary>
        private void checkActiveDirectoryButton_Click(object sender, RoutedEventArgs e)
        {
            string caption = "Active Directory Settings Test";

            // Wait cursor while the directory lookups run.
            Mouse.OverrideCursor = Cursors.Wait;
            // Uses the typed values, including the plain PasswordBox text, not the encrypted value
            // stored in Settings.
            ActiveDirectoryClient AD = new ActiveDirectoryClient(AD_Domain.Text, AD_User.Text, AD_Password.Password);

            try
            {

                var adUser = AD.GetUser(AD_User.Text);
                var groups = AD.GetGroupsForUser(AD_User.Text);

                MessageBoxImage msgImage = MessageBoxImage.Information;

                string msg = string.Format("Connection to domain {0} successfull.\n\nUser \"{1} ({2})\" found in Active Directory.\n\n",
                    AD_Domain.Text.ToUpper(),
                    adUser.DisplayName,
                    adUser.SamAccountName);

                // Check for configured group
                if (AD_AdminGroupName.Text != string.Empty)
                {
                    var grp = AD.GetGroup(AD_AdminGroupName.Text);

                    if (grp != null)
                        msg += string.Format("Group {0} exists.",
                            grp.Name.ToUpper());
                    else
                    {
                        msg += string.Format("Group {0} NOT found.",
                            AD_AdminGroupName.Text);

                        msgImage = MessageBoxImage.Error;
                    }
                }
                else
                {
                    msg += "No group defined as Mobility & Care Manager Administrators.";
                    msgImage = MessageBoxImage.Warning;
                }

                MessageBox.Show(this,
                        msg,
                        caption,
                        MessageBoxButton.OK,
                        msgImage);

            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                        ex.Message,
                        caption,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
            }

            // Restores the normal cursor after either message box.
            Mouse.OverrideCursor = Cursors.Arrow;

        }

        private void pdfExport_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
