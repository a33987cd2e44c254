/*
 * Runs the main window's startup, login and shutdown. When the window loads, it first upgrades the
 * stored user settings. It then publishes its controls through the static Configuration class and
 * makes sure a database exists and matches the application version, which may mean installing SQL
 * Server Express, creating the database or updating its schema. The restart and shutdown flags set
 * during that step decide whether the process ends or moves on to the asynchronous login. Login
 * runs the license check and then signs the user in through the login dialog, Active Directory or
 * the local administrator. FinalizeLogin then applies the user's culture, shows the patient list
 * and starts the background timers; closing the window marks the client inactive and closes every
 * other window.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Commands;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Microsoft.Data.ConnectionUI;
using ZalneZa.MobilityMonitoring.Licensing;
using System.Diagnostics;
using System.Deployment.Application;
using ZalneZa.MobilityMonitoring.AD;
using ZalneZa.MobilityMonitoring.Update;
using ZalneZa.MobilityMonitoring.ClientManagement;
using ZalneZa.MobilityMonitoring.Samples;
using ZalneZa.MobilityMonitoring.UnassignedFiles;
using ZalneZa.MobilityMonitoring.UsrManagement;
using System.Xaml;
using System.Windows.Markup;
using System.Threading;
using System.Globalization;
using System.IO;
using ZalneZa.MobilityMonitoring.MMStringLib;
using LicensingModels;
using System.ComponentModel;

#endregion
namespace ZalneZa.MobilityMonitoring
{
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Applies the system format culture before setting any text, then sets the versioned title
		/// and hooks the process-wide exception handler and the Closing handler.
		/// </summary>
		public MainWindow()
		{
			this.InitializeComponent();

			// RenewAfterCultureChanged reads StringLib right after this, so the toolbar texts
			// appear in the system culture until FinalizeLogin switches to the user's culture.
			LocalizationManager.ChangeCulture(new CultureInfo(LocalizationManager.CurrentSystemFormatCultureName));
			
			this.
			RenewAfterCultureChanged();

			this.Title = "Mobility & Care Manager " + Configuration.CurrentVersion.ToString();
			
			// Registered on the AppDomain, so an unhandled exception on any thread reaches
			// CurrentDomain_UnhandledException and ends the process.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.CurrentDomain_UnhandledException);

			this.Closing += new CancelEventHandler(this.MainWindow_Closing);
		}

		/// <summary>
		/// Marks this client inactive in the database, the counterpart of
		/// SetClientActiveStatus(true) in FinalizeLogin. Any failure is swallowed so the window
		/// still closes.
		/// </summary>
		private void MainWindow_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// ShutdownApplication is set on the paths where EnsureDataBaseAndVersions gave up
				// on the database, so no status write is attempted then.
				if (!Configuration.ShutdownApplication)
				{
					using (var dataLayer = new DataLayer())
					{
						dataLayer.SetClientActiveStatus(false);
					}
				}
			}
			catch { 
			}

			// Walks the collection backwards because each Close removes a window from
			// Application.Current.Windows, which would shift the indices of a forward loop.
			for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
				if (Application.Current.Windows[i] != this)
					Application.Current.Windows[i].Close();
		}

		void  CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// The error is shown with the main window as owner before Exit ends the process with
			// code 0.
			Logger.ShowFatalError(this, (Exception)e.ExceptionObject);
			System.Environment.Exit(0);
		}

		#region  Login
		/// <summary>
		/// Backing field for State, which the login steps set to short progress texts as they
		/// advance.
		/// </summary>
		string _State;

		protected string State
		{
			get { return _State; }
			set { _State = value; }
		}

		/// <summary>
		/// Begins the login process after the license has been checked.
		/// </summary>
		async Task BeginLoginAsync(Window parentWindow)
		{
			// The license check runs and finishes, including any title change or message box,
			// before any login dialog or Active Directory lookup starts.
			this.State = "checking license...";

			await this.EvaluateInitialLicenseStateAsync(this);

			using (DataLayer dataLayer = new DataLayer())
			{
				// Since && binds tighter than ||, the dialog is used for single-user mode,
				// multi-user mode with passwords, or whenever Configuration.IgnoreActiveDirectory
				// is set.
				if (dataLayer.Settings.UserManagement == (int)DataLayer.UserManagementTypes.SingleUser ||
					dataLayer.Settings.UsePasswords && dataLayer.Settings.UserManagement == (int)DataLayer.UserManagementTypes.MultipleUsers ||
					Configuration.IgnoreActiveDirectory)
				{
					// A false result means showLoginWindow has already asked the application to
					// shut down, so FinalizeLogin is skipped.
					if (!this.showLoginWindow())
						return;
				}

				else if (dataLayer.Settings.UserManagement == (int)DataLayer.UserManagementTypes.ActiveDirectory)
				{
					// Active Directory mode without the licensed feature falls back to the normal
					// login dialog after the message.
					if (!LicensingManager.IsFeatureEnabled(MCMFeatureList.ActiveDirectory))
					{
						MessageBox.Show(this,
							StringLib.Licensing_ActiveDirectoryIntegrationNotLicensed
													+ Environment.NewLine
													+ Environment.NewLine
													+ StringLib.Licensing_ContactByEMail,
										StringLib.Licensing_licenseInvalidCaption,
										MessageBoxButton.OK,
										MessageBoxImage.Hand);
						if (!this.showLoginWindow())
							return;
					}
					else
					{
						this.State = "contacting Active Directory...";

						// The Windows account name of the running process is the name looked up in
						// Active Directory.
						string userName = Environment.UserName;

						try
						{
							// Every failure in this block, including a null setting hitting Trim
							// or a failed decryption, ends in the catch below, which falls back to
							// the login dialog.
							string domain = dataLayer.Settings.AD_Domain.Trim();
							string ad_user = dataLayer.Settings.AD_User.Trim();
							string ad_passwordEncrypted = dataLayer.Settings.AD_Password;
							// The stored service-account password is decrypted and then turned
							// into a plain string for the ActiveDirectoryClient constructor.
							string ad_password = ZalneZa.MobilityMonitoring.UsrManagement.Passwords.ToInsecureString(ZalneZa.MobilityMonitoring.UsrManagement.Passwords.DecryptString(ad_passwordEncrypted));

							ActiveDirectoryClient client = new ActiveDirectoryClient(
									domain,
									ad_user,
									ad_password);

							// A missing or disabled account is raised as an exception so that it
							// shares the message-and-login-dialog path.
							if (!client.IsUserExisiting(userName))
								throw new Exception(string.Format("User {0} not found in Active Directory", userName));
							if (!client.IsUserEnabled(userName))
								throw new Exception(string.Format("User {0} is disabled in Active Directory", userName));

							using (var userMgmt = new UserManagement())
							{
								User user = userMgmt.InsertUser(userName, false, true, "");

								// The logged-in user id is set before the group updates, so it may
								// already be set when a later step fails. A successful login
								// dialog then overwrites it.
								Configuration.CurrentlyLoggedInUserId = user.UserId;

								List<string> groups = client.GetGroupsForUser(userName);

								// Department membership comes from the AD group names. Admin
								// rights come from membership in AD_AdminGroupName, and with no
								// admin group configured the user is made a non-admin.
								userMgmt.UpdateUsersDepartmentsBasedOnGroupNames(user, groups);


								if (dataLayer.Settings.AD_AdminGroupName != null)
								{
									userMgmt.UpdateUsersAdminStateBasedOnGroupNames(user, groups, dataLayer.Settings.AD_AdminGroupName.Trim());
								}
								else
								{
									userMgmt.SetUsersAdminState(user, false);
								}
							}


						}
						catch (Exception ex)
						{
							// The message box uses a fixed English caption, and the login dialog
							// offers a local login as the fallback.
							System.Windows.MessageBox.Show(this, ex.Message, "Active Directory Configuration", MessageBoxButton.OK, MessageBoxImage.Hand);

							if (!this.showLoginWindow())
								return;
						}
					}
				}

				else
				{
					// Any other UserManagement value signs in as the local administrator without a
					// dialog.
					Configuration.CurrentlyLoggedInUserId = dataLayer.LocalAdministratorUser.UserId;
				}
			}

			// Reached only after one of the branches above has set CurrentlyLoggedInUserId.
			this.FinalizeLogin();
		}

		private void FinalizeLogin()
		{
			// Configuration.CurrentUser is resolved from the user id set during login, so this
			// method must not run before a login branch succeeds.
			Logger.Log(LogType.General, "Application loaded for User '" + Configuration.CurrentUser.UserName + "' (" + Configuration.CurrentUser.UserId.ToString() + "). Current culture: " + Thread.CurrentThread.CurrentCulture.Name);

			this.userNameTextBlock.Text = Configuration.CurrentUser.UserName.Trim();

			this.State = "set language...";
			// If the user's culture is already active, only the texts are refreshed. Otherwise the
			// culture is switched first, so the main window and the patient list both reload their
			// strings in the new culture.
			if (LocalizationManager.CurrentUserCultureName == CultureInfo.CurrentCulture.Name)
			{
				RenewAfterCultureChanged();
				this.patientListControl.RenewAfterCultureChanged();
			}
			else
			{
				CultureInfo currentUserCulture = new CultureInfo(LocalizationManager.CurrentUserCultureName);
				LocalizationManager.ChangeCulture(currentUserCulture);

				RenewAfterCultureChanged();
				this.patientListControl.RenewAfterCultureChanged();

				Logger.Log(LogType.General, "Application culture changed to '" + Thread.CurrentThread.CurrentCulture.Name + "'.");
			}


			this.State = "loading patient list...";

			// Collapses every tab item container, so the tab headers never show and views are
			// switched only through commands such as ShowPatiensViewCommand.
			System.Windows.Style noBorderNoMarginStyle = new Style();
			noBorderNoMarginStyle.Setters.Add(new System.Windows.Setter(VisibilityProperty, System.Windows.Visibility.Collapsed));
			this.mainTabControl.ItemContainerStyle = noBorderNoMarginStyle;

			AppCommands.ShowPatiensViewCommand.Execute(null);
			this.patientListControl.DisplayPatients(true);

			

			using (DataLayer dataLayer = new DataLayer())
			{
				// Marks this client active. MainWindow_Closing resets the flag.
				dataLayer.SetClientActiveStatus(true);

				DateTime until;

				// On the first run after the database was created, sample data is imported only if
				// none exists, and an admin is taken to settings tab 1 in first-run mode. The
				// license check below runs only when this is not a first run.
				if (Configuration.isFirstRunAfterDBcreation)
				{
					if (!dataLayer.DoesSampleDataAlreadyExist())
					{
						(new SampleDataImporter()).ImportSampleData();
					}
					if (Configuration.CurrentUser.IsAdmin)
					{
						AppCommands.ShowSettingsWindowCommand.Execute(new ShowSettingsWindowCommandParameter() { SelectedTabIndex = 1, IsFirstRun = true });
					}

				}
				else if (!LicensingManager.IsLicenseValid(out until))
				{
					// check if the admin is also the logged in user
					if (Configuration.CurrentUser.IsAdmin)
						AppCommands.ShowSettingsWindowCommand.Execute(new ShowSettingsWindowCommandParameter() { IsFirstRun = false, SelectedTabIndex = 4 });
				}

				this.State = "soon ready!";

				ClientManager.InitializeClientManagementTimer();

				if (Configuration.WhatsNewVersionsToShow != null)
				{
					// Each listed version's what's-new window opens modally in turn, but only if a
					// version exists for the current language.
					foreach (string versionName in Configuration.WhatsNewVersionsToShow)
					{
						if (WhatsNewWindow.WindowAvailableForCurrentLanguage(versionName))
						{
							WhatsNewWindow newWindow = new WhatsNewWindow(versionName);
							newWindow.ShowDialog();
						}
					}
				}

				// The update timer starts only while the licensed update period still lies in the
				// future.
				if (LicensingManager.UpdatesUntil > DateTime.Now)
				{
					UpdateManager.InitializeUpdateTimer();
				}

				UnassignedFilesManager.InitializeUnassignedFilesManagementTimer();
				UnassignedFilesManager.CheckForUnassignedFiles(false);

				// The LiveView timer and an immediate first refresh run only when the LiveView
				// feature is licensed.
				if (LicensingManager.IsFeatureEnabled(MCMFeatureList.LiveView))
				{
					ZalneZa.MobilityMonitoring.LiveView.LiveViewManager.InitializeLiveViewTimer();
					ZalneZa.MobilityMonitoring.LiveView.LiveViewManager.UpdateLiveView();
				}

				ZalneZa.MobilityMonitoring.WirelessServerUpdates.WirelessServerUpdateManager.ManageWirelessServerUpdates();

				// Start database clean up timer
				if (!dataLayer.IsOtherClientDatabaseCleaner())
				{
					dataLayer.SetCurrentClientAsDatabaseCleaner();
					DatabaseCleaner.InitializeCleanDatabaseTimer();
					DatabaseCleaner.CleanDatabaseThreaded();
				}
			}
			
			// The online license re-check timer starts after the database work above is finished.
			OnlineLicensingManager.InitializeCheckLicenseOnlineTimer();
			
			// The main tabs become visible only after all the startup steps above have run.
			this.StartupInfo.Visibility = System.Windows.Visibility.Collapsed;
			this.mainTabControl.Visibility = System.Windows.Visibility.Visible;
		}
		#endregion


		/// <summary>
		/// Reassigns every localized toolbar text from StringLib. It is called from the constructor
		/// and from FinalizeLogin after a culture change, and it is public so other code can call
		/// it.
		/// </summary>
		public void RenewAfterCultureChanged()
		{
			this.showPatiensToolbarButton.Text = StringLib.inhabitantButtonText;
			this.settingsButton.Text = StringLib.MainWindow_SettingsButton_Text;
			this.helpButton.Text = StringLib.MainWindow_HelpButtonText;
			this.supportButton.Text = StringLib.MainWindow_SupportButtonText;
			this.logoutButton.ToolTip = StringLib.MainWindow_logoutButtonTooltip;

			// force list control redraw
			this.Width++;
			// The two steps leave Width at its previous value.
			this.Width--;
		}

		#region Licensing
		/// <summary>
		/// Obtains and verifies the client license.
		/// </summary>
		async Task EvaluateInitialLicenseStateAsync(Window parentWindow)
		{
			// Online Licensing
			await OnlineLicensingManager.CheckLicenseOnline(parentWindow);

			// License valid?
			DateTime until; // Until when the license is valid
			// Checked after the online lease check so the result reflects any new lease. The out
			// value feeds the expiry warning below.
			bool isLicenseValid = LicensingManager.IsLicenseValid(out until);

			// if the License status is invalid, check state and give correct message
			if (isLicenseValid == false)
			{
				LeaseStatus stat = OnlineLicensingManager.LastLeaseStatus;
				// Known lease failures get a localized text in the title and in the message. Any
				// other status shows its enum name.
				switch (stat)
				{
					case LeaseStatus.UnknownDatabaseId:
						this.Title += " - " + StringLib.OnlineLicensing_Error_UnknownDatabaseId;
						LicensingManager.ShowLicenseInvalidMessage(StringLib.OnlineLicensing_Error_UnknownDatabaseId);
						break;
					case LeaseStatus.EMailNotVerified:
						this.Title += " - " + StringLib.OnlineLicensing_Error_EMailNotVerified;
						LicensingManager.ShowLicenseInvalidMessage(StringLib.OnlineLicensing_Error_EMailNotVerified);
						break;
					default:
						this.Title += " - " + OnlineLicensingManager.LastLeaseStatus.ToString();
						LicensingManager.ShowLicenseInvalidMessage(OnlineLicensingManager.LastLeaseStatus.ToString());
						break;
				}
			}
			// The license is valid: show information for the customer
			else
			{
				// Show hospital with valid license
				if (!string.IsNullOrWhiteSpace(LicensingManager.Institution))
				{
					// With a valid license, the title gets the institution name and then at most
					// one suffix: unverified e-mail, invalid lease, or demo license when no
					// institution is set.
					this.Title += " " + StringLib.MainWindow_Institution_for + " " + LicensingManager.Institution;
				}
				if (OnlineLicensingManager.LastLeaseStatus == LeaseStatus.EMailNotVerified)
				{
					this.Title += " - " + StringLib.OnlineLicensing_Error_EMailNotVerified;
				}
				else if (OnlineLicensingManager.LastLeaseStatus == LeaseStatus.Invalid)
				{
					this.Title += " - " + StringLib.LicensingManager_licenseInvalid;
				}
				else if (string.IsNullOrWhiteSpace(LicensingManager.Institution))
				{
					this.Title += " - " + StringLib.MainWindow_demoLicenseValid;
				}

				// Notify user when license expires soon
				int days = (int)until.Subtract(DateTime.Now).TotalDays;
				if (days <= Configuration.Settings.licenseExpirationWarningDays)
				{
					string message = StringLib.MainWindow_LicenceExpiresMessage.Replace("{!days!}", days.ToString());
					MessageBox.Show(message, StringLib.MainWindow_LicenceExpiresCaption, MessageBoxButton.OK, MessageBoxImage.Warning);

					using (DataLayer dataLayer = new DataLayer()) {
						// After the expiry warning, the data layer is told to show internet
						// connection errors while looking for license leases, together with
						// LowerEndDateForUiMessages.
						dataLayer.SetShowInternetConnectionErrorWhenLookingForLicenseLeases(true, Configuration.LowerEndDateForUiMessages); 
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// The toolbar gets whatever width the logo and the three right-hand buttons leave, minus a
		/// 65-pixel margin. For example, 1200 - 150 - 90 - 80 - 90 - 65 gives 725.
		/// </summary>
		void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				double menubarxMargin = 65;
				double toolbarWidthCalc = e.NewSize.Width;
				toolbarWidthCalc -= this.logoImage.ActualWidth;
				toolbarWidthCalc -= this.settingsButton.ActualWidth;
				toolbarWidthCalc -= this.helpButton.ActualWidth;
				toolbarWidthCalc -= this.supportButton.ActualWidth;
				// A negative result, which Width rejects with an exception, is dropped by the
				// empty catch, so the toolbar keeps its last width on very narrow windows.
				this.menuToolBar.Width = toolbarWidthCalc - menubarxMargin;
			}
			catch { }
		}

		/// <summary>
		/// Shows the login dialog modally, owned by the main window, and registers it in
		/// Configuration.LoginWindow. OK stores the chosen user id and returns true. Anything else
		/// starts application shutdown and returns false.
		/// </summary>
		bool showLoginWindow()
		{
			LoginWindow loginWindow = new LoginWindow();

			Configuration.LoginWindow = loginWindow;
			loginWindow.Owner = this;
			bool? loginResult = loginWindow.ShowDialog();
			if (loginResult.Value)
			{
				Configuration.CurrentlyLoggedInUserId = loginWindow.SelectedUserId;
				return true;
			}
			else
			{
				Application.Current.Shutdown();
				return false;
			}
		}

		private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// ApplicationSettingsBase.Upgrade copies the previous version's user settings into the
			// current ones. Clearing the flag and saving means this runs only once per new
			// settings version.
			if (global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.UpgradeSettings)
			{
				global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.Upgrade();
				global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.UpgradeSettings = false;
				global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.Save();
			}

			Configuration.MainWindow = this;
			Configuration.MenuToolBar = this.menuToolBar;
			// Toolbar items 0 and 1 are cast to these button types, so they must stay first in the
			// XAML or the casts throw.
			Configuration.UnassignedFilesButton = (UnassignedFilesButton)this.menuToolBar.Items[0];
			Configuration.LiveViewButton = (LiveViewButton)this.menuToolBar.Items[1];

			Configuration.MainTabControl = this.mainTabControl;
			Configuration.PatientListControl = this.patientListControl;
			Configuration.LiveViewControl = this.liveViewControl;

			// The progress window stays visible while EnsureDataBaseAndVersions runs synchronously
			// on the UI thread, then it is hidden and closed.
			InstallApplicationWindow iaw = new InstallApplicationWindow();
			iaw.Show();

			EnsureDataBaseAndVersions(this);

			iaw.Visibility = Visibility.Hidden;
			iaw.Close();

			// Brings the main window back to the front after the setup windows have closed.
			this.Activate();

			// The flags set during the database step pick the outcome: reboot the computer,
			// restart the application, shut down, or go on to login.
			if (Configuration.RestartComputer)
			{
				Application.Current.Shutdown();
				Process.Start("shutdown", "/r");
			}
			else if (Configuration.RestartApplication)
			{
				// Forms Application.Restart starts a new instance, and the WPF application is then
				// shut down.
				System.Windows.Forms.Application.Restart();
				Application.Current.Shutdown();
			}
			else if (Configuration.ShutdownApplication)
			{
				Application.Current.Shutdown();
			}
			else
			{
				using (var dataLayer = new DataLayer())
				{
					// The log types and this client's entry are ensured before login, since the
					// login steps write log entries and client status.
					EnsureLogTypes(dataLayer.DataEntities);
					dataLayer.EnsureClientEntry();

					if (Configuration.isFirstRunAfterDBcreation)
					{
						// A freshly created database gets the demo server license string.
						dataLayer.SetServerLicenseString("demo");
						Logger.Log(LogType.Licensing, "Demo license has been automatically applied.");
					}
				}

				// awaited so that a failure reaches the unhandled-exception handler (Logger.ShowFatalError)
				await BeginLoginAsync(this);
			}
		}

		/// <summary>
		/// Checks the database and the the clients version compatibility.
		/// </summary>
		/// <param name="owner">The owner for this message boxes.</param>
		public static void EnsureDataBaseAndVersions(Window owner)
		{
			// databaseExisting drives the loop below. wasSqlServerInstalledSuccessfully tells the
			// creation dialog whether a SQL Server instance is available.
			bool databaseExisting = false;
			bool wasSqlServerInstalledSuccessfully = false;

			try
			{
				// check if database exists
				using (DataLayer dataLayer = new DataLayer(Configuration.ConnectionString))
				{
					// A database counts as existing only if it exists and has a DatabaseVersion.
					// On any exception the install connection string is tried, and if that fails
					// too, the database is treated as missing.
					databaseExisting = dataLayer.DataEntities.DatabaseExists() && dataLayer.DatabaseVersion != null;
				}
			}
			catch
			{
				try
				{
					using (DataLayer dataLayer = new DataLayer(Configuration.ConnectionString_Install))
					{
						databaseExisting = dataLayer.DataEntities.DatabaseExists() && dataLayer.DatabaseVersion != null;
					}
				}
				catch
				{
				}
			}

			// Each pass ends in a break, except two: a cancelled connection dialog and a database
			// user without schema rights. Both continue and return to the setup choice.
			while (true)
			{
				if (!databaseExisting)
				{
					#region db existing

					// query connection
					if (Configuration.DBSettingsLocked)
					{
						string dbSettingsLockedMessage = StringLib.DBSettingsLocked_message;

						string settings = global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.MobilityMonitoringDataEntities;
						// Strips the Entity Framework metadata prefix. The next line removes the
						// closing quote, leaving only the provider connection string for
						// SqlConnectionStringBuilder.
						settings = settings.Replace("metadata=res://*/DataEntities.csdl|res://*/DataEntities.ssdl|res://*/DataEntities.msl;provider=System.Data.SqlClient;provider connection string=\"", string.Empty);
						settings = settings.Substring(0, settings.Length - 1); // remove trailing quote

						SqlConnectionStringBuilder cnStringBuilder = new SqlConnectionStringBuilder(settings);

						// With integrated security, a localized label is shown instead of a user
						// id.
						string user = StringLib.SettingsWindow_DatabaseTabItem_integratedSecurity;
						if (!cnStringBuilder.IntegratedSecurity)
						{
							user = cnStringBuilder.UserID;
						}

						dbSettingsLockedMessage = dbSettingsLockedMessage.Replace("{!server!}", cnStringBuilder.DataSource);
						dbSettingsLockedMessage = dbSettingsLockedMessage.Replace("{!database!}", cnStringBuilder.InitialCatalog);
						dbSettingsLockedMessage = dbSettingsLockedMessage.Replace("{!user!}", user);

						System.Windows.MessageBox.Show(owner, dbSettingsLockedMessage, StringLib.DBSettingsLocked_caption, MessageBoxButton.OK, MessageBoxImage.Error);

						Configuration.ShutdownApplication = true;
						break;
					}

					bool sqlExpressInstanceInstalled = false;

					bool sqlExpress2014Installed =
						IsSqlServer2014WithInstanceSqlExpressInstalled(out sqlExpressInstanceInstalled);

					// The default-database option is enabled when the two flags agree, meaning
					// either no SQL Server 2014 is found or it has a SQLEXPRESS instance. It is
					// disabled when 2014 is found without that instance, or when both are found
					// and the process is not elevated.
					bool buttonCreateDefaultDatabaseEnabledValue = sqlExpress2014Installed == sqlExpressInstanceInstalled;
					if (sqlExpress2014Installed && sqlExpressInstanceInstalled && !Configuration.IsElevatedExecution)
						buttonCreateDefaultDatabaseEnabledValue = false;

					InstallTypeSelectionWindow selectionWindow = new InstallTypeSelectionWindow(buttonCreateDefaultDatabaseEnabledValue);

					// An elevated run with BypassInstallDialog picks the default install without
					// showing the selection window.
					if (Configuration.IsElevatedExecution && Configuration.BypassInstallDialog)
					{
						selectionWindow.InstallAction = InstallTypeSelectionWindow.InstallActions.Default;
					}
					else
					{
						selectionWindow.ShowDialog();
					}

					// The advanced option lets the user pick any SQL Server connection. On OK,
					// that connection string is wrapped in the Entity Framework format with MARS
					// enabled and saved as both the normal and the install setting.
					if (selectionWindow.InstallAction == InstallTypeSelectionWindow.InstallActions.Advanced)
					{
						DataConnectionDialog connectionDialog = new DataConnectionDialog(true);

						// and lets set a ConnectionTypeConfiguration for our new provider

						DataConnectionConfiguration dcc = new DataConnectionConfiguration(null);
						dcc.LoadConfiguration(connectionDialog);

						// and lets open the connection dialog
						if (DataConnectionDialog.Show(connectionDialog) == System.Windows.Forms.DialogResult.OK)
						{
							// ok, create the connection and let the dialog
							// do the rest of work

							using (SqlConnection connection = new SqlConnection(connectionDialog.ConnectionString))
							{
								string mobilityMonitoringDataEntities = @"metadata=res://*/DataEntities.csdl|res://*/DataEntities.ssdl|res://*/DataEntities.msl;provider=System.Data.SqlClient;provider connection string=""!{connectionString}!;multipleactiveresultsets=True;App=EntityFramework""";
								mobilityMonitoringDataEntities = mobilityMonitoringDataEntities.Replace("!{connectionString}!", connection.ConnectionString);

								global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.MobilityMonitoringDataEntities = mobilityMonitoringDataEntities;
								global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.MobilityMonitoringDataEntities_Install = mobilityMonitoringDataEntities;
								global::ZalneZa.MobilityMonitoring.Properties.Settings.Default.Save();

								using (DataLayer dataLayer = new DataLayer(mobilityMonitoringDataEntities))
								{
									// Unlike the first check, only existence is tested here. A
									// missing database falls through to the creation step below.
									databaseExisting = dataLayer.DataEntities.DatabaseExists();
								}
							}
						}
						else
						{
							// Cancelling the connection dialog shows the install type selection
							// again.
							continue;
						}
					}
					else if (selectionWindow.InstallAction == InstallTypeSelectionWindow.InstallActions.Default)
					{

						// The default install needs SQL Server 2014. If it is missing, a
						// non-elevated process restarts itself elevated and this instance shuts
						// down.
						if (!IsSqlServer2014WithInstanceSqlExpressInstalled())
						{
							if (!Configuration.IsElevatedExecution)
							{
								Configuration.RestartElevated();
								Configuration.ShutdownApplication = true;
								break;
							}
							else
							{
								// download and install SQL Express
								bool is64BitOperationsSystem = Environment.Is64BitOperatingSystem;

								// The x86 names are the defaults and are replaced on a 64-bit OS.
								// The matching unattended-setup configuration is written from
								// resources to the temp folder.
								string sqlExpressSetupFilename = "SQLEXPR32_x86_ENU.exe";
								string sqlConfigurationFilepath = System.IO.Path.GetTempPath() + @"\SQL_ConfigurationFile_x86.ini";

								if (is64BitOperationsSystem)
								{
									sqlExpressSetupFilename = "SQLEXPR_x64_ENU.exe";
									sqlConfigurationFilepath = System.IO.Path.GetTempPath() + @"\SQL_ConfigurationFile_x64.ini";

									File.WriteAllText(sqlConfigurationFilepath, global::ZalneZa.MobilityMonitoring.Properties.Resources.SQL_ConfigurationFile_x64);
								}
								else
								{
									File.WriteAllText(sqlConfigurationFilepath, global::ZalneZa.MobilityMonitoring.Properties.Resources.SQL_ConfigurationFile_x86);
								}

								string sqlSetupSource = "http://downloads.example/software/MobilityAndCareManager/1.0/SqlExpress2014/" + sqlExpressSetupFilename;

								// For a network deployment, the setup is fetched from the
								// deployment's update location. The manifest file name is removed
								// and the SqlExpress2014 folder is appended.
								if (ApplicationDeployment.IsNetworkDeployed)
								{
									sqlSetupSource = ApplicationDeployment.CurrentDeployment.UpdateLocation.ToString().Replace("MobilityMonitoring.application", string.Empty) + "SqlExpress2014/" + sqlExpressSetupFilename;
								}

								InstallApplicationWindow iNWin = new InstallApplicationWindow(sqlSetupSource, System.IO.Path.GetTempPath() + @"\" + sqlExpressSetupFilename, sqlConfigurationFilepath);

								// A true dialog result means SQL Express was installed. On
								// failure, the caught exception's message is shown and the
								// application shuts down.
								bool ok = iNWin.ShowDialog().Value;
								if (ok)
								{
									wasSqlServerInstalledSuccessfully = true;
								}
								else
								{
									System.Windows.MessageBox.Show(StringLib.InstallApplicationWindow_error_installing_sql_server + Environment.NewLine + iNWin.OccuredException.Message, StringLib.InstallApplicationWindow_errorInstallingTheDataBase_caption, MessageBoxButton.OK, MessageBoxImage.Error);
									Configuration.ShutdownApplication = true;
									break;
								}

							} // IsElevatedExecution
						}
						else
						// SqlServer2014 with instance SqlExpress detected
						{
							// An existing SQL Server 2014 installation counts as a successful
							// install for the creation step.
							wasSqlServerInstalledSuccessfully = true;
						}
					}
					else
					{
						// Any other choice, such as closing the selection window, shuts the
						// application down.
						Configuration.ShutdownApplication = true;
						break;
					}

					#endregion
				}

				// Create new database
				if (!databaseExisting)
				{
					InstallApplicationWindow iaw = new InstallApplicationWindow(wasSqlServerInstalledSuccessfully);

					// The creation dialog's result becomes the new existence flag, and a failure
					// leads to shutdown.
					databaseExisting = iaw.ShowDialog().Value;

					if (!databaseExisting)
						Configuration.ShutdownApplication = true;
				}

				// shutdown application
				if (!databaseExisting)
				{
					break;
				}

				using (DataLayer dataLayer = new DataLayer())
				{
					try
					{
						// The administrator's culture is applied when it differs from the current
						// one. Errors such as an unknown culture name are ignored.
						if (dataLayer.AdministratorCulture != CultureInfo.CurrentCulture.Name)
						{
							CultureInfo newCulture = new CultureInfo(dataLayer.AdministratorCulture);

							LocalizationManager.ChangeCulture(newCulture);
						}
					}
					catch (Exception)
					{
					}

					Version dbVersion = dataLayer.DatabaseVersion;
					Version appVersion = Configuration.CurrentVersion;

					// An older database is migrated, and a newer database triggers a software-only
					// update. Equal versions need nothing.
					if (dbVersion < appVersion)
					{
						if (!dataLayer.CanDbUserManipulateSchema)
						{
							System.Windows.MessageBox.Show(
								StringLib.CheckForUpdateCommand_userNotInDbOwnerRole_message.Replace("{!version!}", appVersion.ToString()),
								StringLib.CheckForUpdateCommand_userNotInDbOwnerRole_caption,
								MessageBoxButton.OK,
								MessageBoxImage.Exclamation);
							// Without schema rights, the database is treated as missing so the
							// loop goes back to setup and another connection can be chosen.
							databaseExisting = false;
							continue;
						}

						// The version is stored only after a successful update with no restart or
						// shutdown requested. For example, a 1.2 database with a 1.3 application
						// ends up storing "1.3". A failed update sets shutdown.
						bool isUpdateSuccessful = UpdateDataBaseSchema(dbVersion, appVersion);
						if (isUpdateSuccessful
							&& Configuration.RestartApplication == false
							&& Configuration.ShutdownApplication == false)
						{
							dataLayer.Settings.DatabaseVersion = Configuration.CurrentVersion.ToString();
							dataLayer.DataEntities.SaveChanges();
						}
						else
						{
							if (!isUpdateSuccessful)
								Configuration.ShutdownApplication = true;
						}
					}
					else if (dbVersion > appVersion)
					{
						System.Windows.MessageBox.Show(
							StringLib.App_AppNeedsToBeUpdatedMessage,
							StringLib.App_AppNeedsToBeUpdatedCaption,
							MessageBoxButton.OK,
							MessageBoxImage.Information);
						UpdateManager.UpdateSoftwareOnly();
					}
				}

				break;
			}
		}

		private static bool IsSqlServer2014WithInstanceSqlExpressInstalled()
		{
			bool SQLEXPRESS;
			// Convenience overload that discards the SQLEXPRESS instance flag.
			return IsSqlServer2014WithInstanceSqlExpressInstalled(out SQLEXPRESS);
		}

		private static bool IsSqlServer2014WithInstanceSqlExpressInstalled(out bool sqlExpressInstanceInstalled)
		{
			sqlExpressInstanceInstalled = false;

			try
			{
				// Looks for subkey names containing MSSQL12 and MSSQL12.SQLEXPRESS. If the key is
				// missing, OpenSubKey returns null and the resulting exception makes the method
				// return false with the instance flag still false.
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
				string[] subKeyNames = regKey.GetSubKeyNames();
				bool sqlServer12Installed = subKeyNames.Where(c => c.Contains("MSSQL12")).Any();

				sqlExpressInstanceInstalled = subKeyNames.Where(c => c.Contains("MSSQL12.SQLEXPRESS")).Any();

				return sqlServer12Installed;
			}
			catch
			{
				return false;
			}
		}

		private void EnsureLogTypes(MobilityMonitoringDataEntities dataEntities)
		{
			// Adds a SystemEventType row for each LogType name not yet present, comparing against
			// trimmed database names, and saves only if at least one row was added.
			string[] systemEventTypes = dataEntities.SystemEventTypes.Select(c => c.Name.Trim()).ToArray();
			bool entitiesCreated = false;
			foreach (string logtypeName in Enum.GetNames(typeof(LogType)))
			{
				if (systemEventTypes.Contains(logtypeName))
				{
					continue;
				}
				else
				{
					dataEntities.AddToSystemEventTypes(new SystemEventType()
					{
						SystemEventTypeId = Guid.NewGuid(),
						Name = logtypeName,
					});
					entitiesCreated = true;
				}
			}

			if (entitiesCreated) dataEntities.SaveChanges();
		}

		private static bool UpdateDataBaseSchema(Version dbVersion, Version runtimeVersion)
		{
			// The migration dialog runs only when IsDbUpdateNeeded says so. Otherwise the schema
			// counts as up to date and true is returned.
			if (InstallApplicationWindow.IsDbUpdateNeeded(dbVersion, runtimeVersion))
			{
				InstallApplicationWindow iaw = new InstallApplicationWindow(dbVersion, runtimeVersion);

				bool databaseUpdateSuccessful = iaw.ShowDialog().Value;

				return databaseUpdateSuccessful;
			}
			else
				return true;
		}

		public void UnselectAllToolbarButtons()
		{
			// Clears the selection on ToolbarButton and PatientToolbarButton items and leaves
			// other toolbar items untouched.
			foreach (object item in this.menuToolBar.Items)
			{
				if (item is ToolbarButton)
				{
					((ToolbarButton)item).SetSelected(false);
				}
				if (item is PatientToolbarButton)
				{
					((PatientToolbarButton)item).SetSelected(false);
				}
			}
		}

		public new void Activate()
		{
			// Hides Window.Activate so that calls from other threads are marshalled synchronously
			// onto the window's dispatcher thread.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(
					System.Windows.Threading.DispatcherPriority.Normal,
					new Action(() =>
						{
							base.Activate();
						}));
			}
			else
			{
				base.Activate();
			}
		}

	}
}
