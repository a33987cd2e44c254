/*
 * Replaces a user's stored password with an already hashed value and logs the change under the
 * security log type. Errors are logged and rethrown.
 */
using System;
using System.Linq;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class ChangePasswordCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            ChangePasswordCommandParameter changePasswordCommandParameter = parameter as ChangePasswordCommandParameter;
            using (DataLayer dataLayer = new DataLayer())
            {
                try
                {
                    // First throws InvalidOperationException when no user has this id, which lands
                    // in the catch below.
                    User userToChangePassword = (from u in dataLayer.DataEntities.Users
                                                 where u.UserId == changePasswordCommandParameter.UserId
                                                 select u).First();
                    // No hashing is done here; the value from the parameter is stored as given.
                    userToChangePassword.Password = changePasswordCommandParameter.HashedPassword;
                    dataLayer.DataEntities.SaveChanges();
                    Logger.Log(LogType.Security, "Password changed for user '" + dataLayer.GetUserByUserId(changePasswordCommandParameter.UserId).UserName + "'");
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    if (ex.InnerException != null) msg = ex.InnerException.Message;
                    // The error entry looks the user up again by id to get the name.
                    Logger.Log(
                        LogType.SecurityError, 
                        "Error changing the password for user '" 
                        + dataLayer.GetUserByUserId(changePasswordCommandParameter.UserId).UserName + "':" + msg);

                    throw;
                }
            }
        }
    }
    /// <summary>
    /// HashedPassword is written directly to the user's Password field.
    /// </summary>
    public class ChangePasswordCommandParameter
    {
        public Guid UserId { get; set; }
        public String HashedPassword { get; set; }
    }
}
