/*
 * Removes a user from a department through DataLayer.RemoveUserFromDepartment and logs the change
 * with both names. An exception is logged here but not rethrown, so the caller returns normally
 * either way.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RemoveUserFromDepartmentCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            RemoveUserFromDepartmentCommandParameter p = parameter as RemoveUserFromDepartmentCommandParameter;

            try
            {
                using (DataLayer Source = new DataLayer())
                {
                    Source.RemoveUserFromDepartment(p.UserId, p.DepartmentId);
                    // The user and department names are looked up after the removal, so this log
                    // line needs both records to still exist.
                    Logger.Log(LogType.Department, "User " + Source.GetUserByUserId(p.UserId).UserName + " (" + p.UserId.ToString() + ") removed from department " + Source.GetDepartmentById(p.DepartmentId).Name + " (" + p.DepartmentId.ToString() + ").");
                }
            }
            catch ( Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.DepartmentError, "Error removing user '" + p.UserId.ToString() + "' from department '" + p.DepartmentId.ToString() + "': " + Msg);

            }
        }

        #endregion
    }
}
