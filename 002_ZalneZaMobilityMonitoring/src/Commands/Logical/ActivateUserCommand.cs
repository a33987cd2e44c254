/*
 * Marks the user selected in a ListBox as activated, saves the change, and rebinds the list to the
 * refreshed local users so the new state shows. Failures are logged with the innermost exception
 * message and rethrown.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class ActivateUserCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            // The command parameter must be the ListBox itself, because its SelectedItem supplies
            // the User that is activated.
            ListBox userListBox = parameter as ListBox;
            User userToActivate = userListBox.SelectedItem as User;
            Guid userId = userToActivate.UserId;
            using (DataLayer dataLayer = new DataLayer())
            {
                try
                {
                    // The user is looked up again through this DataLayer so that the change is
                    // tracked by the context that SaveChanges writes. First throws if the id is
                    // not among the local users, which sends control to the catch.
                    dataLayer.AllLocalUsers.Where(u => u.UserId == userId).First().Activated = true;
                    dataLayer.DataEntities.SaveChanges();
                    // Reassigning ItemsSource makes the ListBox show the updated Activated state.
                    userListBox.ItemsSource = dataLayer.AllLocalUsers;
                    Logger.Log(LogType.User, "User '" + userToActivate.UserName + "' (" + userId.ToString() + ") activated.");
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    // When an inner exception exists, its message replaces the outer one in the
                    // log, and the bare throw keeps the original stack trace.
                    if (ex.InnerException != null) msg = ex.InnerException.Message;
                    Logger.Log(LogType.UserError, "Error activating user '" + userToActivate.UserName + "' (" + userId.ToString() + "): " + msg);
                    throw;
                }
            }
        }
    }
}
