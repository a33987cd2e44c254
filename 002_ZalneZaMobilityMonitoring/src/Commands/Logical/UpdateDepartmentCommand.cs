/*
 * Renames a department and sets its ActiveDirectoryGroupName, saving both with one SaveChanges
 * call. The trimmed old name is captured before the change, so the log entry can show both the old
 * and the new name. On failure the error is logged and rethrown.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class UpdateDepartmentCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object p)
        {
            UpdateDepartmentCommandParameter parameter = p as UpdateDepartmentCommandParameter;

            try
            {
                using (DataLayer Source = new DataLayer())
                {
                    Department Dept = Source.GetDepartmentById(parameter.DepartmentId);
                    // Read before the assignment below, because afterwards Dept.Name already holds
                    // the new value; Trim removes padding from the stored name in the log text.
                    string OldName = Dept.Name.Trim();
                    Dept.Name = parameter.Name;
                    Dept.ActiveDirectoryGroupName = parameter.ActiveDirectoryGroupName;
                    Source.DataEntities.SaveChanges();
                    Logger.Log(LogType.Department, "Department name was changed form '" + OldName + "' to '" + parameter.Name + "'.");
                }
            }
            catch ( Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.DepartmentError, "Error changing the department name for department '" + parameter.DepartmentId.ToString() + "' to '" + parameter.Name + "': " + Msg);
                throw;
            }

        }

        #endregion
    }
}
