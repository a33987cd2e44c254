/*
 * Requests a license lease from the online license server and, when the server refuses one, can
 * guide an admin through client registration and then ask again. A DispatcherTimer repeats the
 * check silently, and callers can also run it against a parent window. CheckLicenseOnline reads
 * settings and the current client through DataLayer to compute database and client ids. It then
 * loops: each lease response stores its status in LastLeaseStatus, an Ok lease goes to
 * RenewLicenseCommand and returns true, and other statuses either return false or open
 * registration dialogs whose outcome leads to another request. Exceptions mark the server as
 * unreachable, are logged and may raise a dismissible network error dialog.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalneZa.MobilityMonitoring.Controls;
using LicensingClientLib;
using LicensingModels;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Interop;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Licensing
{
    using static ZalneZa.MobilityMonitoring.Commands.AppCommands;

    public class OnlineLicensingManager
    {
        /// <summary>
        /// Static, so it holds the status of the latest lease response from any caller, whether the
        /// timer or an interactive check.
        /// </summary>
        public static LeaseStatus LastLeaseStatus { get; protected set; }

        #region online licensing

        /// <summary>
        /// The interval is built as zero hours, the setting's minutes and zero seconds; TimeSpan
        /// normalises it, so 90 gives one hour thirty. The timer is kept only by its Tick
        /// subscription and the dispatcher, and nothing here stops it.
        /// </summary>
        public static void InitializeCheckLicenseOnlineTimer()
        {
            DispatcherTimer checkForClientConnectabilityTimer = new DispatcherTimer();
            checkForClientConnectabilityTimer.Interval = new TimeSpan(0, Configuration.Settings.checkForOnlineLicenseIntervalMinutes, 0);
            checkForClientConnectabilityTimer.Tick += new EventHandler(checkForClientConnectabilityTimer_Tick);
            checkForClientConnectabilityTimer.Start();
        }


        /// <summary>
        /// Runs with no settings window and both flags true: non-Ok statuses only log and return
        /// false, and RenewLicenseCommand gets Silent true.
        /// </summary>
        private async static void checkForClientConnectabilityTimer_Tick(object sender, EventArgs e)
        {
            MainWindow mainWindow = Configuration.MainWindow;
            await OnlineLicensingManager.CheckLicenseOnline(null, mainWindow, true, true); //noLicenseMessages && silent checking
        }



        /// <summary>
        /// Interactive overload: dialogs may appear because silent is false, while
        /// noLicenseMessages stays true for the renew command.
        /// </summary>
        public async static Task<bool> CheckLicenseOnline(Window parentWindow)
        {
            return await CheckLicenseOnline(null, parentWindow, false, true); 
        }


        /// <summary>
        /// Returns true only when a lease with status Ok arrives. settingsWindow may be null and is
        /// only handed to the renew parameter. parentWindow owns the WPF dialogs and supplies the
        /// handle for the WinForms message boxes.
        /// </summary>
        public async static Task<bool> CheckLicenseOnline(SettingsWindow settingsWindow, Window parentWindow, bool silent, bool noLicenseMessages)
        {

            // These flags are declared outside the loop so their values carry from one lease
            // request to the next.
            bool registrationRequired = false;

            bool duplicateClientError = false;
            string duplicateClientErrorMessage = String.Empty;

            bool legacyLicenseAvailable = false;

            string legacyLicenseString =  string.Empty;

            // Set after a successful registration, so that if the next request still reports an
            // unconfirmed email the user is thanked and the check ends, instead of being offered
            // registration again.
            bool nowRegisteringAgainAfterEmailError = false;

            #region get settings from databsae

            Setting setting; byte[] databaseOwnerSid; DateTime databaseCreationTime; Client client;

            // The data layer is disposed before any network call; only the values read here are
            // used afterwards.
            using (DataLayer dataLayer = new DataLayer())
            { 
                setting = dataLayer.Settings;
                databaseOwnerSid = dataLayer.DatabaseOwnerSid;
                databaseCreationTime = dataLayer.DatabaseCreationTime;
                client = dataLayer.GetCurrentClient();
            }

            // Both ids are computed once and reused for every lease request and registration in
            // the loop.
            var licenseDatabaseId = LicenseID.ComputeLicenseDatabaseID(setting.SettingsId, databaseOwnerSid, databaseCreationTime);
            var licenseClientId = LicenseID.ComputeLicenseClientID(client.ClientId, client.CpuId, client.MachineName, client.UserName, ClientType.Desktop);

            #endregion

            LeaseRequestV3 lr = new LeaseRequestV3(licenseClientId, licenseDatabaseId, ClientType.Desktop, InquirerType.Desktop, client.MachineName, client.UserName);
            LeaseResponseV3 lrs;
            // Reset before the first request, so the value from an earlier check does not linger
            // while this one runs.
            OnlineLicensingManager.LastLeaseStatus = LeaseStatus.Ok;


            // One licensing client serves every request in the loop. The catch sits inside the
            // using, so the client is disposed both on return and on exception.
            using (LicensingClient lc = new LicensingClient(Configuration.LicenseServerUrl)) 
            {
                try
                {
                    // The loop only ends by a return or an exception; a pass that reaches the
                    // registration step without returning falls through and requests a lease
                    // again.
                    while (true)
                    {
                        lrs = (await lc.RequestLeaseV3(lr));
                        // Recorded before branching, so callers can read the server's last answer
                        // even when this method returns false.
                        OnlineLicensingManager.LastLeaseStatus = lrs.Status;

                        if (lrs.Status == LeaseStatus.Ok)
                        {                        
                            // Marks the server reachable and keeps PermissionValidTo as the
                            // license permission expiration.
                            Configuration.ConnectedToLicenseServer = true;
                            Configuration.LicensePermissionExpiration = lrs.PermissionValidTo;

                            //save AND update
                            RenewLicenseCommandParameter rlcp = new RenewLicenseCommandParameter() { SettingsWindow = settingsWindow, LicenseResponseString = lrs.LicenseKey, Silent = noLicenseMessages };
                            // The response's license key is passed to RenewLicenseCommand, and
                            // noLicenseMessages, not silent, becomes its Silent flag.
                            RenewLicenseCommand.Execute(rlcp);

                            return true;
                        }
                        else if (lrs.Status == LeaseStatus.EmailAddressNotYetConfirmed)
                        {
                            // Silent checks only log and stop, so no window is touched.
                            if (silent) 
                            {
                                Logger.Log(LogType.LicensingError, string.Format("The email address has not yet been confirmed.", new object[0]));
                                return false;
                            }

                            // This test comes before any dialog or window handle is used, so a
                            // non-admin sees nothing.
                            if (!Configuration.CurrentUser.IsAdmin) //can't register at all
                            {
                                //retry later anyway

                                return false;
                            }

                            // Wraps the WPF window's handle in a WinForms NativeWindow so the
                            // WinForms message boxes below can use it as their owner.
                            System.Windows.Forms.NativeWindow nativeParentWindow = new System.Windows.Forms.NativeWindow();
                            nativeParentWindow.AssignHandle(new WindowInteropHelper(parentWindow).Handle);

                            // Reached on the pass after a successful registration. The server
                            // still waits for email confirmation, so only the thanks message is
                            // shown.
                            if (nowRegisteringAgainAfterEmailError)
                            {
                                System.Windows.MessageBox.Show(parentWindow, MMStringLib.StringLib.OnlineLicensing_ThanksForRegistering, MMStringLib.StringLib.OnlineLicensing_RegistrationInProgress_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
                                return false;
                                //Try again after registered
                            }

                            // Fills {!url!} with the license server URL and {!REGISTERBUTTONNAME!}
                            // with the Cancel caption, because Cancel is the choice that leads
                            // toward re-registration here.
                            string errorMessage = MMStringLib.StringLib.OnlineLicensing_EmailAddressNotYetConfirmedMessage_text.Replace("{!url!}", Configuration.LicenseServerUrl).Replace("{!REGISTERBUTTONNAME!}", StringLib.WindowsForms_MessageBoxButton_Cancel_Text);

                            //Ask the user to retry registration
                            System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(
                                nativeParentWindow,
                                errorMessage,
                                MMStringLib.StringLib.OnlineLicensing_EmailAddressNotYetConfirmedMessage_caption,
                                System.Windows.Forms.MessageBoxButtons.OKCancel
                            );

                            // OK ends the check. Cancel leads to a second, Yes/No question before
                            // anything is registered.
                            if (dialogResult == System.Windows.Forms.DialogResult.OK)
                            {
                                return false;
                                //We're Done, done...Aborting anyway...
                            }
                            else if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
                            {
                                // Same text, now naming Yes as the button that re-registers.
                                errorMessage = MMStringLib.StringLib.OnlineLicensing_EmailAddressNotYetConfirmedMessage_text.Replace("{!url!}", Configuration.LicenseServerUrl).Replace("{!REGISTERBUTTONNAME!}", StringLib.WindowsForms_MessageBoxButton_Yes_Text);
                                dialogResult = System.Windows.Forms.MessageBox.Show(
                                    nativeParentWindow,
                                    errorMessage,
                                    MMStringLib.StringLib.OnlineLicensing_EmailAddressReallyReRegister_Caption,
                                    System.Windows.Forms.MessageBoxButtons.YesNo,
                                    System.Windows.Forms.MessageBoxIcon.Exclamation
                                );

                                // Yes falls through to the registration block below instead of
                                // returning.
                                if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                                {
                                    //register again
                                    registrationRequired = true;
                                }
                                else
                                {
                                    //no register again...aborting anyway...
                                    return false;
                                }
                            }
                            errorMessage = null;
                            nativeParentWindow = null;
                        }
                        else
                        {
                            //ERROR!

                            if (silent) 
                            {
                                // The log entry includes the status, so silent failures can be
                                // told apart.
                                Logger.Log(LogType.LicensingError, string.Format("License Server did not respond with a valid lease (Status {0})!", lrs.Status));
                                return false;
                            }

                            if (!Configuration.CurrentUser.IsAdmin) //can't register at all
                            {
                                //retry later anyway

                                return false;
                            }

                            //Ask the user to register
                            if (lrs.Status == LeaseStatus.Error)
                            {
                                // Error opens the registration window in normal mode.
                                // PcDuplicateError opens it in duplicate mode, with the response's
                                // CustomerName as the message shown.
                                duplicateClientError = false;
                            }
                            else if (lrs.Status == LeaseStatus.PcDuplicateError)
                            {
                                duplicateClientError = true;
                                duplicateClientErrorMessage = lrs.CustomerName;
                            }
                            else
                            {
                                //ERROR!

                                System.Windows.MessageBox.Show(parentWindow, MMStringLib.StringLib.OnlineLicensing_InvalidServerResponde_text.Replace("{!status!}", lrs.Status.ToString()), MMStringLib.StringLib.OnlineLicensing_InvalidServerResponde_caption);
                                return false;
                            }

                            // Both handled statuses fall through to registration.
                            registrationRequired = true; //We have to register
                        }

                        if (registrationRequired)
                        {
                            // A legacy license found locally forces duplicate mode, with the
                            // customer name read from that local license. The legacy string is
                            // later sent with the V2 registration forms.
                            if (LicensingManager.IsLegacyLicensePresent(out legacyLicenseString))
                            {
                                legacyLicenseAvailable = true;
                                duplicateClientError = true;
                                duplicateClientErrorMessage = GetLicenseCustomerName();
                            }

                            // The three values set the window's mode; the flags keep what earlier
                            // passes of the loop set.
                            ClientRegistrationWindow crw = new ClientRegistrationWindow(duplicateClientError, duplicateClientErrorMessage, legacyLicenseAvailable);
                            // Only true proceeds; false or null, for example after closing the
                            // window, is treated as cancel below.
                            bool? dialogResult = crw.ShowDialog();
                            if (dialogResult == true)
                            {
                                ClientRegistrationV2 crv;
                                // When RegisterButtonHit is true, the full form fields are sent.
                                // Otherwise only LoginEmail and LoginPassword are used for the
                                // account.
                                if (crw.RegisterButtonHit == true)
                                {
                                    // Only a legacy license selects the V2 form carrying
                                    // legacyLicenseString. ClientRegistrationV3 instances are
                                    // stored in the ClientRegistrationV2 variable in the other
                                    // cases.
                                    if (duplicateClientError)
                                    {
                                        if (legacyLicenseAvailable)
                                            crv = new ClientRegistrationV2(crw.CompanyName, crw.CountryCode, crw.DistributorId, crw.FirstName, crw.LastName, crw.Sex, crw.Email, crw.Password, Thread.CurrentThread.CurrentCulture.Name, licenseClientId, licenseDatabaseId, ClientType.Desktop, legacyLicenseString);
                                        else
                                            crv = new ClientRegistrationV3(crw.CompanyName, crw.CountryCode, crw.DistributorId, crw.FirstName, crw.LastName, crw.Sex, crw.Email, crw.Password, Thread.CurrentThread.CurrentCulture.Name, licenseClientId, licenseDatabaseId, ClientType.Desktop);
                                    }
                                    else
                                    {
                                        crv = new ClientRegistrationV3(crw.CompanyName, crw.CountryCode, crw.DistributorId, crw.FirstName, crw.LastName, crw.Sex, crw.Email, crw.Password, Thread.CurrentThread.CurrentCulture.Name, licenseClientId, licenseDatabaseId, ClientType.Desktop);
                                    }
                                }
                                else
                                {
                                    // Without a legacy license the login form carries CompanyName;
                                    // with one it carries legacyLicenseString instead.
                                    if (!legacyLicenseAvailable)
                                        crv = new ClientRegistrationV3(crw.LoginEmail, crw.LoginPassword, licenseClientId, licenseDatabaseId, ClientType.Desktop, crw.CompanyName);
                                    else
                                        crv = new ClientRegistrationV2(crw.LoginEmail, crw.LoginPassword, licenseClientId, licenseDatabaseId, ClientType.Desktop, legacyLicenseString);
                                }

                                // Registration uses the same licensing client, and its status
                                // decides what the next lease request leads to.
                                ClientRegistrationResponseV2 crrv = await lc.RegisterClientV2(crv);

                                if (crrv.Status == ClientRegistrationStatus.Ok)
                                {
                                    // Success brings no lease by itself. The loop asks again, and
                                    // an unconfirmed email then ends at the thanks message.
                                    nowRegisteringAgainAfterEmailError = true;
                                }
                                else
                                {
                                    // After a failed registration the loop requests a lease again,
                                    // which can reopen the registration window.
                                    System.Windows.MessageBox.Show(parentWindow, MMStringLib.StringLib.OnlineLicensing_RegistrationNotSuccessfulMessage_text.Replace("{!status!}", crrv.Status.ToString()), MMStringLib.StringLib.OnlineLicensing_RegistrationNotSuccessfulMessage_caption);
                                    //Try again after registered
                                }

                                //Free Memory
                                crv = null;
                                crrv = null;
                            }
                            else
                            {
                                // Closing or cancelling the registration window ends the check
                                // with false.
                                Logger.Log(LogType.LicensingError, string.Format("User cancelled registration process. No valid lease gained.", lrs.Status));
                                return false;
                            }

                            //Free Memory
                            crw = null;
                        }

                        //Free Memory
                        lrs = null;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from a request, registration or dialog ends up here; the
                    // server is marked unreachable and the method returns false.
                    Configuration.ConnectedToLicenseServer = false;

                    // Takes the inner exception's message when there is one, looking only one
                    // level deep.
                    string tempError = ex.Message;
                    if (ex.InnerException != null)
                        tempError = ex.InnerException.Message;

                    Logger.Log(LogType.LicensingError, "Error retrieving new online lease: " + tempError);

                    // The network error dialog is considered only for non-silent checks, and only
                    // while the client's flag allows it.
                    if (silent == false)
                    {
                        using (DataLayer dataLayer = new DataLayer())
                        {
                            if (dataLayer.GetCurrentClient().showInternetConnectionErrorWhenLookingForLicenseLeases)
                            {
                                CheckBoxedDialogBox cbdb = new CheckBoxedDialogBox(parentWindow, MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingNewOnlineLease_text, MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingNewOnlineLease_caption, false, MMStringLib.StringLib.OnlineLicensing_ErrorRetrievingNewOnlineLease_dontShowMeAgainText, false);
                                cbdb.ShowDialog();
                                if (cbdb.DontShowThisMessageAgain)
                                {
                                    // Ticking the box clears the flag and stamps the current time,
                                    // which the check below uses to decide when to re-enable the
                                    // message.
                                    dataLayer.SetShowInternetConnectionErrorWhenLookingForLicenseLeases(false, DateTime.Now);
                                }
                                
                                cbdb = null;
                            }

                            // GetCurrentClient is called again so values just written are read.
                            // Once the flag is off and its stamp is older than
                            // NetworkMessagesRaiseAgainAfterXDays days, the flag turns back on.
                            // For example, with 7 days, a stamp from ten days ago re-enables it,
                            // while a stamp set moments ago keeps it off.
                            if (!dataLayer.GetCurrentClient().showInternetConnectionErrorWhenLookingForLicenseLeases && dataLayer.GetCurrentClient().lastShowInternetConnectionErrorWhenLookingForLicenseLeases < DateTime.Now.AddDays(-1 * Configuration.NetworkMessagesRaiseAgainAfterXDays))
                            {
                                // LowerEndDateForUiMessages becomes the new stamp when the message
                                // is re-enabled.
                                dataLayer.SetShowInternetConnectionErrorWhenLookingForLicenseLeases(true, Configuration.LowerEndDateForUiMessages);
                            }
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Reads only the customer name from the locally stored license through IsLicenseValid,
        /// discarding its other outputs and its return value.
        /// </summary>
        private static string GetLicenseCustomerName()
        {
            DateTime _now;
            string _licenseHashCode;
            bool _isTemporary;
            DateTime _temporaryTo;
            LicenseVersion _licenseVersion;
            string _customerName;
            LicenseType _licenseType;

            LicensingManager.IsLicenseValid(out _now, out _licenseHashCode, out _isTemporary, out _temporaryTo, out _licenseVersion, out _customerName, out _licenseType);
            return _customerName;
        }
        #endregion
    }
}
