/*
 * Prepares a license request for this machine. It shows LicensingManager.CpuId in the given
 * TextBox and fills the institution and license id placeholders of the mail template. It then
 * opens the default mail program through a mailto URI addressed to the configured license request
 * address. If any step fails, including starting the mail program, the error is logged and not
 * rethrown. A message box then shows the CPU id and the address, so the request can be sent by
 * hand.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Licensing;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RequestNewSingleLicenseCommand : ICommand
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
                // The TextBox is filled before the mail program is started, so the id stays
                // visible even when the mail cannot be opened.
                TextBox CpuIdTextBox = p as TextBox;
                CpuIdTextBox.Text = LicensingManager.CpuId;

                string subject = "License Request";

                string body = StringLib.RequestNewSingleLicenseCommand_MailText;
                body = body.Replace("{!institution!}", LicensingManager.Institution);
                body = body.Replace("{!licenseid!}", LicensingManager.CpuId);

                System.Diagnostics.Process.Start(string.Format("mailto:{0}?subject={1}&body={2}", Configuration.Settings.licenseRequestMail, subject, body));
                Logger.Log(LogType.Licensing, "New license request generated for CPU Id '" + LicensingManager.CpuId + "'.");
            }
            catch (Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.LicensingError, "Error generating new license request for CPU Id '" + LicensingManager.CpuId + "': " + Msg);

                string MessageText = StringLib.RequestNewLicenseCommand_unableToStartEmailProgramm_Message;
                MessageText = MessageText.Replace("{!cpuid!}", LicensingManager.CpuId);
                MessageText = MessageText.Replace("{!mailaddress!}", Configuration.Settings.licenseRequestMail);

                System.Windows.MessageBox.Show(MessageText, StringLib.RequestNewLicenseCommand_unableToStartEmailProgramm_Caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }  
        }


        #endregion
    }
}
