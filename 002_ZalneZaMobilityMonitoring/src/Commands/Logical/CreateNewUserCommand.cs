/*
 * Adds a new user after making sure no user with the same name exists. The duplicate check relies
 * on GetUserByName throwing InvalidOperationException when nothing is found. A found user is
 * logged and ends the command with an ArgumentException; insert errors are logged and rethrown.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class CreateNewUserCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            User userToAdd = parameter as User;
            using (DataLayer dataLayer = new DataLayer())
            {
                try
                {
                    dataLayer.GetUserByName(userToAdd.UserName);
                    Logger.Log(LogType.User, "New user not added! '" + userToAdd.UserName + "' already exists.");
                    // ArgumentException is not an InvalidOperationException, so it escapes the
                    // catch below and leaves the command before anything is added.
                    throw new ArgumentException("UserName already exists");
                }
                catch(InvalidOperationException)
                {
                    //It's ok that the user was not found
                }
                try
                {
                    // The User object from the parameter is inserted as given; no fields,
                    // including UserId, are set here.
                    dataLayer.DataEntities.AddToUsers(userToAdd);
                    dataLayer.DataEntities.SaveChanges();
                    Logger.Log(LogType.User, "New user created: '" + userToAdd.UserName + "' (" + userToAdd.UserId.ToString() + ").");
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    if (ex.InnerException != null) msg = ex.InnerException.Message;
                    Logger.Log(LogType.UserError, "Error creating new user '" + userToAdd.UserName + "': " + msg);
                    throw;
                }
            }
        }
    }
}
