/*
 * Validates a license string with LicensingManager.IsLicenseValid. When it is valid, the string is
 * stored in the database as a client or server license, depending on its version and type. The
 * cached validity is then reset, so the next check reads the new string. Unless Silent is set, the
 * user sees a success box or a warning box that includes the validator's message. In both cases
 * the optional settings window is refreshed afterwards, and exceptions are logged and rethrown.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.MMStringLib;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RenewLicenseCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object p)
        {

            
            try
            {
                RenewLicenseCommandParameter parameter = p as RenewLicenseCommandParameter;

                // check license input string
                string licenseString = null;

                // A null response string stays null and is passed on to the validator as null; any
                // other string has its surrounding whitespace removed first.
                if (parameter.LicenseResponseString != null)
                {
                    licenseString = parameter.LicenseResponseString.Trim();
                }

                DateTime startDate;
                string warningMessage;
                bool userLimitReached;
                DateTime endDate;
                LicenseVersion licenseVersion;
                string Institution;
                LicenseType licenseType;


                // All seven out values are filled by the validator, but only licenseVersion,
                // licenseType and warningMessage are used below.
                bool licenseValid = LicensingManager.IsLicenseValid(licenseString, out startDate, out warningMessage, out userLimitReached, out endDate, out licenseVersion, out Institution, out licenseType);

                if (licenseValid)
                {
                    using (DataLayer Source = new DataLayer())
                    {
                        // write license string to database settings record
                        if (licenseVersion == LicenseVersion.V1)
                        {
                            Source.SetClientLicenseString(licenseString);
                        }
                        else if (licenseVersion == LicenseVersion.V2)
                        {
                            // Only V2 distinguishes license types: a Single license is stored as
                            // the client string and any other type as the server string. V1 and V3
                            // are always stored as the client string, and a version outside these
                            // three matches no branch, so no string is stored.
                            if (licenseType == LicenseType.Single)
                                Source.SetClientLicenseString(licenseString);
                            else
                                Source.SetServerLicenseString(licenseString);
                        }
                        else if (licenseVersion == LicenseVersion.V3)
                        {
                            Source.SetClientLicenseString(licenseString);
                        }

                        // invalidate license to regenerate new and valid license info for further requests
                        LicensingManager.ResetLicenseValidity();


                        Logger.Log(LogType.Licensing, "License successfully renewed.");

                        if (!parameter.Silent)
                        {
                            System.Windows.MessageBox.Show(StringLib.RenewLicenseCommand_licenseValidMessage, StringLib.RenewLicenseCommand_licenseValidCaption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                        }

                    }
                }
                else
                {
                    Logger.Log(LogType.LicensingError, "Unable to renew license. License was not valid.");

                    if (!parameter.Silent)
                    {
                        System.Windows.MessageBox.Show(StringLib.RenewLicenseCommand_licenseInvalid_Message + " " + warningMessage, StringLib.RenewLicenseCommand_licenseInvalid_Caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }
                }

                // Runs after both the valid and the invalid outcome, so an open settings window
                // shows the current license state.
                if (parameter.SettingsWindow != null)
                {
                    parameter.SettingsWindow.DisplayLicenseSettings();
                }

            }
            catch (Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.LicensingError, "Error renewing license: " + Msg);
                throw;
            }

            
        }

        #endregion
    }
}
