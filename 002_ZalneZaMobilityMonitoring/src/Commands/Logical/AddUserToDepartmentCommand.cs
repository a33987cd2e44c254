/*
 * Links a user to a department through DataLayer.AddUserToDepartment and logs the link with both
 * names and ids. The names are looked up only after the link call, with two extra reads through
 * the same DataLayer. The error entry uses only the raw ids, so it does not depend on those
 * lookups; the error is then rethrown.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class AddUserToDepartmentCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            AddUserToDepartmentCommandParameter addUserToDepartmentCommandParameter = parameter as AddUserToDepartmentCommandParameter;
            using (DataLayer dataLayer = new DataLayer())
            {
                try
                {
                    // The command itself calls no SaveChanges, so persisting the link is left to
                    // this DataLayer method.
                    dataLayer.AddUserToDepartment(addUserToDepartmentCommandParameter.UserId, addUserToDepartmentCommandParameter.DepartmentId);
                    Logger.Log(
                        LogType.Department,
                        "Added user " 
                            + dataLayer.GetUserByUserId(addUserToDepartmentCommandParameter.UserId).UserName + " (" + addUserToDepartmentCommandParameter.UserId.ToString()
                            + ") to department " 
                            + dataLayer.GetDepartmentById(addUserToDepartmentCommandParameter.DepartmentId).Name 
                            + " (" + addUserToDepartmentCommandParameter.DepartmentId.ToString() + ").");
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    if (ex.InnerException != null) msg = ex.InnerException.Message;
                    Logger.Log(
                        LogType.DepartmentError, 
                        "Error adding user '" + addUserToDepartmentCommandParameter.UserId.ToString() + "' to department '"
                            + addUserToDepartmentCommandParameter.DepartmentId.ToString() + "': " + msg);

                    throw;
                }
            }
        }
    }
    /// <summary>
    /// Identifies the user and the department that the command links.
    /// </summary>
    public class AddUserToDepartmentCommandParameter
    {
        public Guid UserId { get; set; }
        public Guid DepartmentId { get; set; }
    }
}
