/*
 * Runs an application update only for a network-deployed (ClickOnce) installation; otherwise it
 * does nothing. When a database upgrade is requested, it first waits until no other client is
 * active. Meanwhile it lists their machine and user names in a Retry/Cancel box and leaves on
 * Cancel. It then shows the update window modally. On success it logs the new version, informs the
 * user, restarts and shuts down this instance. A failed update throws the window's
 * UpdateException, which is logged and shown as an error before the application shuts down.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Deployment.Application;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows.Forms;
namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class UpgradeCommand : ICommand
    {
        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object p)
        {
            UpgradeCommandParameter parameter = p as UpgradeCommandParameter;

            if (ApplicationDeployment.IsNetworkDeployed)
            {
                using (DataLayer Source = new DataLayer())
                {
                    try
                    {
                        if (parameter.UpgradeDatabase )
                        {
                            // The list of active clients is queried again on each pass, so Retry
                            // re-checks after others close their clients. Cancel returns without
                            // updating or shutting down.
                            while (Source.GetOtherActiveClients().Count > 0)
                            {
                                string MessageText = StringLib.UpgradeCommand_updateNotPossible_message;

                                foreach (Client c in Source.GetOtherActiveClients())
                                {
                                    MessageText += Environment.NewLine + Environment.NewLine + StringLib.UpgradeCommand_updateNotPossible_message_computer + " " + c.MachineName.Trim() + ", " + StringLib.UpgradeCommand_updateNotPossible_message_user + " " + c.UserName.Trim();
                                }

                                var Result = System.Windows.Forms.MessageBox.Show(MessageText, StringLib.UpgradeCommand_updateNotPossible_caption, System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Warning);

                                if (Result == System.Windows.Forms.DialogResult.Retry)
                                {
                                    continue;
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }

                        
                        // start update process
                        UpdateApplicationWindow W = new UpdateApplicationWindow();
                        // ShowDialog returns a nullable bool; .Value requires the window to have
                        // set its DialogResult, and true means the update was installed.
                        bool UpdatePerformed = W.ShowDialog().Value;

                        if ( UpdatePerformed )
                        {
                            Logger.Log(LogType.Update, "Update successfully done to version " + W.UpdatedVersion.ToString());
                            System.Windows.MessageBox.Show(StringLib.UpgradeCommand_UpgradeDoneMessage, StringLib.UpgradeCommand_UpgradeDoneCaption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                            // Restart comes from Windows Forms and starts a new instance, then
                            // Shutdown closes the running WPF application.
                            System.Windows.Forms.Application.Restart();
                            System.Windows.Application.Current.Shutdown();
                        }
                        else
                            throw W.UpdateException;

                    }
                    catch (Exception e)
                    {
                        string Msg = e.Message;
                        if (e.InnerException != null)
                            Msg = e.InnerException.Message;

                        Logger.Log(LogType.UpdateError, "Could not install the latest version of the application: " + Msg);
                        System.Windows.MessageBox.Show(StringLib.UpgradeCommand_UpgradeFailedMessage, StringLib.UpgradeCommand_UpgradeFailedCaption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        // The application also shuts down when the update fails.
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
        }

        #endregion
    }
}
