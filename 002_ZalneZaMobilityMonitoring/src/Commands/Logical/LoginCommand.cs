/*
 * Completes a login from a LoginUserControl. When the settings require passwords, the typed
 * password is hashed and compared with the stored one; a mismatch calls LoginFailed on the control
 * and returns. Otherwise the selected user's id is written to the login window and its
 * DialogResult is set to true, which closes a window opened with ShowDialog. All outcomes are
 * logged, and exceptions are logged and rethrown.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class LoginCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {

            LoginUserControl LoginControl = parameter as LoginUserControl;

            using (DataLayer Source = new DataLayer())
            {
                try
                {
                    if (Source.Settings.UsePasswords)
                    {
                        // The stored value is trimmed before comparison, so trailing whitespace in
                        // it does not cause a mismatch. The typed password goes through
                        // Configuration.HashPassword and the two are compared as plain strings.
                        if (LoginControl.User.Password.Trim() != Configuration.HashPassword(LoginControl.Password))

                        {
                            LoginControl.LoginFailed();
                            Logger.Log(LogType.Security, "Logging failed for user '" + LoginControl.User.UserName + "' (" + LoginControl.User.UserId.ToString() + ").");
                            return;
                        }
                    }

                    Logger.Log(LogType.Security, "Logging successfull for user '" + LoginControl.User.UserName +"' (" + LoginControl.User.UserId.ToString() + ").");
                    Configuration.LoginWindow.SelectedUserId = LoginControl.User.UserId;
                    Configuration.LoginWindow.DialogResult = true;
                }
                catch (Exception e)
                {
                    string Msg = e.Message;
                    if (e.InnerException != null)
                        Msg = e.InnerException.Message;

                    Logger.Log(LogType.SecurityError, "Error logging in user '" + LoginControl.User.UserName + "' (" + LoginControl.User.UserId.ToString() + "): " + Msg);
                    throw;
                }
            }
        }

        #endregion
    }
}
