/*
 * Works like the single-license request, but identifies the installation by the settings record's
 * SettingsId in upper case instead of the CPU id. The id is written into the TextBox, inserted
 * into the volume-license mail template and sent through a mailto URI. On failure the error is
 * logged without rethrowing, and a message box gives the id and the address for a manual request.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Licensing;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RequestNewVolumeLicenseCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object p)
        {
            // The DataLayer is opened outside the try block, so the catch can still read
            // Source.Settings for its log entry and message text.
            using (DataLayer Source = new DataLayer())
            {
                try
                {
                    TextBox CpuIdTextBox = p as TextBox;
                    CpuIdTextBox.Text = Source.Settings.SettingsId.ToString().ToUpper();

                    string subject = "License Request";

                    string body = StringLib.RequestNewVolumeLicenseCommand_MailText;
                    body = body.Replace("{!institution!}", LicensingManager.Institution);
                    body = body.Replace("{!licenseid!}", Source.Settings.SettingsId.ToString().ToUpper());

                    System.Diagnostics.Process.Start(string.Format("mailto:{0}?subject={1}&body={2}", Configuration.Settings.licenseRequestMail, subject, body));
                    Logger.Log(LogType.Licensing, "New license request generated for database id '" + Source.Settings.SettingsId.ToString().ToUpper() + "'.");
                }
                catch (Exception e)
                {
                    string Msg = e.Message;
                    if (e.InnerException != null)
                        Msg = e.InnerException.Message;

                    Logger.Log(LogType.LicensingError, "Error generating new license request for database id '" + Source.Settings.SettingsId.ToString().ToUpper() + "': " + Msg);

                    string MessageText = StringLib.RequestNewLicenseCommand_unableToStartEmailProgramm_Message;
                    // The shared failure template uses the {!cpuid!} placeholder, which here
                    // receives the database id instead.
                    MessageText = MessageText.Replace("{!cpuid!}", Source.Settings.SettingsId.ToString().ToUpper());
                    MessageText = MessageText.Replace("{!mailaddress!}", Configuration.Settings.licenseRequestMail);

                    System.Windows.MessageBox.Show(MessageText, StringLib.RequestNewLicenseCommand_unableToStartEmailProgramm_Caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }
        }


        #endregion
    }
}
