/*
 * Checks the ClickOnce deployment for a newer version and, if the update goes ahead, runs the
 * application's upgrade command for both software and database. A failed check is logged and may
 * show a dialog the user can suppress; that choice is stored per client in the database and lifted
 * again after a configured number of days. An available version is refused when it is lower than
 * Configuration.CurrentVersion, or when the database user cannot change the schema. Optional
 * updates then need the user's consent, plus a second consent if the license would not be valid
 * for the new version. Each refused or declined update resets pending-deployment values in the
 * user's ClickOnce registry metadata via NoManualUpdate.
 */
using System.Windows.Input;
using System.Deployment.Application;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows;
using System.ServiceProcess;
using System;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows.Shell;
using ZalneZa.MobilityMonitoring.Licensing;
using Microsoft.Win32;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class CheckForUpdateCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            UpdateCheckInfo info = null;
            // Outside a network-deployed ClickOnce install the command does nothing.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                bool errorOccured = false;
                try
                {
                    info = ad.CheckForDetailedUpdate();
                }
                catch (DeploymentDownloadException dde)
                {
                    // Each catch sets errorOccured and returns. The finally block still runs
                    // before the return completes, so the dialog logic there sees the flag.
                    errorOccured = true;
                    Logger.Log(LogType.UpdateError, "The new version of the application cannot be downloaded at this time. Please check your network connection, or try again later. Error: " + dde.Message);
                    return;
                }
                catch (InvalidDeploymentException ide)
                {
                    errorOccured = true;
                    Logger.Log(LogType.UpdateError, "Cannot check for a new version of the application. The ClickOnce deployment is corrupt. Please redeploy the application and try again. Error: " + ide.Message);
                    return;
                }
                catch (InvalidOperationException ioe)
                {
                    errorOccured = true;
                    Logger.Log(LogType.UpdateError, "The application cannot be updated. It is likely not a ClickOnce application. Error: " + ioe.Message);
                    return;
                }
                catch (Exception e)
                {
                    errorOccured = true;
                    // For a general exception the log gets the message, the full ToString and the
                    // stack trace. When there is an inner exception, its message and stack trace
                    // are used instead.
                    string msg = e.Message + " || " + e.ToString() + " || " + e.StackTrace;
                    if (e.InnerException != null)
                    {
                        msg = e.InnerException.Message + " || " + e.ToString() + " || " + e.InnerException.StackTrace;
                    }
                    Logger.Log(LogType.UpdateError, "The application cannot be updated because an error occurred. Description in next entry.");
                    Logger.Log(LogType.UpdateError, msg);
                    return;
                }
                finally
                {
                    if (errorOccured)
                    {
                        using (DataLayer dataLayer = new DataLayer())
                        {
                            // The dialog appears only while the client's flag is on. Ticking its
                            // check box turns the flag off and stamps the current time.
                            if (dataLayer.GetCurrentClient().showInternetConnectionErrorWhenLookingForUpdates)
                            {
                                CheckBoxedDialogBox cbdb = new CheckBoxedDialogBox(StringLib.CheckForUpdateCommand_CheckNotPossibleMessage, StringLib.CheckForUpdateCommand_CheckNotPossibleCaption, false);
                                cbdb.ShowDialog();
                                if (cbdb.DontShowThisMessageAgain)
                                {
                                    dataLayer.SetShowInternetConnectionErrorWhenLookingForUpdates(false, DateTime.Now);
                                }
                            }
                            // Suppression expires: if the flag is off and was last stamped more
                            // than NetworkMessagesRaiseAgainAfterXDays ago, it is turned back on
                            // with LowerEndDateForUiMessages. With 7 days, a suppression stamped
                            // 10 days ago is lifted on the next failed check, while one stamped
                            // just now by the dialog above stays.
                            if (!(dataLayer.GetCurrentClient().showInternetConnectionErrorWhenLookingForUpdates)
                                && dataLayer.GetCurrentClient().lastShownInternetConnectionErrorWhenLookingForUpdates
                                < DateTime.Now.AddDays(-1 * Configuration.NetworkMessagesRaiseAgainAfterXDays))
                            {
                                dataLayer.SetShowInternetConnectionErrorWhenLookingForUpdates(true, Configuration.LowerEndDateForUiMessages);
                            }
                        }
                    }
                }
                // info is always set when this line is reached, because every failing path above
                // has returned.
                if (info.UpdateAvailable)
                {
                    using (DataLayer dataLayer = new DataLayer())
                    {
                        Logger.Log(LogType.Update, "Update available. Version: " + info.AvailableVersion.ToString());
                        // A lower available version is refused. For example, 1.2 on offer while
                        // 1.3 runs clears the pending markers and returns.
                        if (info.AvailableVersion < Configuration.CurrentVersion)
                        {
                            NoManualUpdate();
                            Logger.Log(LogType.Update, "Update will not be performed because the current version (" + Configuration.CurrentVersion.ToString() + ") is higher then the available version (" + info.AvailableVersion.ToString() + ")");
                            return;
                        }
                        else if (!dataLayer.CanDbUserManipulateSchema)
                        {
                            // Because the upgrade below also upgrades the database, a database
                            // user without schema rights only gets a warning that names the
                            // version.
                            MessageBox.Show(StringLib.CheckForUpdateCommand_userNotInDbOwnerRole_message.Replace("{!version!}", info.AvailableVersion.ToString()), StringLib.CheckForUpdateCommand_userNotInDbOwnerRole_caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                            NoManualUpdate();
                            return;
                        }
                    }
                    bool performUpdate = true;
                    // An optional update asks a Yes/No/Cancel question, and any answer but Yes
                    // declines it.
                    if (!info.IsUpdateRequired)
                    { 
                        MessageBoxResult MBResult = MessageBox.Show(StringLib.CheckForUpdateCommand_UpgradeAvailableQuestion.Replace("{!version!}", info.AvailableVersion.ToString()), StringLib.CheckForUpdateCommand_UpgradeAvailableCaption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                        if (MBResult != MessageBoxResult.Yes)
                        {
                            NoManualUpdate();
                            performUpdate = false;
                        }
                        else
                        {
                            // After a Yes, LicensingManager checks whether the license would still
                            // be valid for the new version; if not, a second question must also be
                            // answered Yes.
                            if (!LicensingManager.WouldLicenseBeValid(info.AvailableVersion))
                            {
                                MBResult = MessageBox.Show(StringLib.CheckForUpdateCommand_LicenseNotValidAfterUpdateMessage, StringLib.CheckForUpdateCommand_LicenseNotValidAfterUpdateCaption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                                if (MBResult != MessageBoxResult.Yes)
                                {
                                    NoManualUpdate();
                                    performUpdate = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A required update is only announced with its MinimumRequiredVersion;
                        // performUpdate stays true, so the upgrade runs without a choice.
                        MessageBox.Show(StringLib.CheckForUpdateCommand_MandatoryUpgradeAvailableMessage.Replace("{!version!}", info.MinimumRequiredVersion.ToString()), StringLib.CheckForUpdateCommand_MandatoryUpgradeAvailableCaption, MessageBoxButton.OK, MessageBoxImage.Information);
                    } 
                    if(performUpdate)
                    {
                        // Software and database are both upgraded in one command call.
                        AppCommands.UpgradeCommand.Execute(new UpgradeCommandParameter() { UpgradeSoftware = true, UpgradeDatabase = true });
                    }
                }
                else
                {
                    Logger.Log(LogType.Update, "No update available. Current version: " + ad.CurrentVersion.ToString());
                }
            }
        }

        /// <summary>
        /// Opens the current user's ClickOnce package metadata key for writing and resets
        /// pending-deployment values below it. A missing key is skipped, and any exception is only
        /// logged, so a refusal never fails because of the registry.
        /// </summary>
        private void NoManualUpdate()
        {
            try
            {
                RegistryKey packageMetadataKey = Registry.CurrentUser.OpenSubKey(
                "Software\\Classes\\Software\\Microsoft\\Windows\\CurrentVersion\\Deployment\\SideBySide\\2.0\\PackageMetadata", true);
                if (packageMetadataKey != null)
                {
                    ClearPendingDeployments(packageMetadataKey);
                }
            }
            catch (Exception e)
            {
                string msg = e.Message;
                if (e.InnerException != null)
                {
                    msg = e.InnerException.Message;
                }
                Logger.Log(LogType.UpdateError, "Error setting back the update information in the registry: " + msg);
            }
        }

        /// <summary>
        /// Walks the key tree depth first. In every key whose full name contains the fixed marker
        /// text, it overwrites each value whose name contains PendingDeployment with a two-byte
        /// binary value.
        /// </summary>
        private void ClearPendingDeployments(RegistryKey key)
        {
            string[] valueNames = key.GetValueNames();
            foreach(string valueName in valueNames)
            {
                if(valueName.IndexOf("PendingDeployment") != -1 && key.Name.IndexOf("mobi..tion") != -1)
                {
                    key.SetValue(valueName, new byte[2], RegistryValueKind.Binary);
                }
            }

            string[] subkeys = key.GetSubKeyNames();
            foreach (string subkeyStr in subkeys)
            {
                // key.Name is a full path that starts with HKEY_CURRENT_USER. Stripping that
                // prefix gives the path relative to the hive that Registry.CurrentUser.OpenSubKey
                // expects, opened writable for the recursive call.
                ClearPendingDeployments(Registry.CurrentUser.OpenSubKey(key.Name.Replace("HKEY_CURRENT_USER\\", "") + "\\" + subkeyStr, true));
            }
        }
    }
}
