/*
 * Sets Activated to false for the user selected in the passed ListBox, saves the change, and
 * rebinds the list. Errors are logged with the innermost message and are not rethrown.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class DeactivateUserCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            ListBox userListBox = parameter as ListBox;
            User userToDeactivate = userListBox.SelectedItem as User;
            Guid userId = userToDeactivate.UserId;
            try
            {
                using (DataLayer dataLayer = new DataLayer())
                {
                    // The user is found again in this DataLayer's local users so the change is
                    // tracked; an unknown id makes First throw into the catch.
                    dataLayer.AllLocalUsers.Where(u => u.UserId == userId).First().Activated = false;
                    dataLayer.DataEntities.SaveChanges();
                    // Rebinding after the save makes the list show the new state.
                    userListBox.ItemsSource = dataLayer.AllLocalUsers;
                    Logger.Log(LogType.User, "User '" + userToDeactivate.UserName + "' (" + userId.ToString() + ") deactivated.");
                }
            }
            catch(Exception ex)
            {
                string msg = ex.Message;
                if (ex.InnerException != null) msg = ex.InnerException.Message;
                Logger.Log(LogType.UserError, "Error deactivating user '" + userToDeactivate.UserName + "' (" + userId.ToString() + "): " + msg);
            }
        }
    }
}
