/*
 * Creates a department with a new id, a name and a directory group name. In the same SaveChanges
 * it links the local administrator to that department through a DepartmentUser row. Errors are
 * logged with the department name and rethrown.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Converters;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class AddDepartmentCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            // The parameter must be an AddDepartmentCommandParameter, since its Name is read both
            // here and in the error log.
            AddDepartmentCommandParameter addDepartmentCommandParameter = parameter as AddDepartmentCommandParameter;
            try
            {
                // The id is generated in code, so the DepartmentUser row below can reference it
                // before anything is saved.
                Department newDepartment = new Department()
                {
                    DepartmentId = Guid.NewGuid(),
                    Name = addDepartmentCommandParameter.Name,
                    ActiveDirectoryGroupName = addDepartmentCommandParameter.ActiveDirectoryGroupName
                };
                using (DataLayer dataLayer = new DataLayer())
                {
                    // Both the department and the administrator link stay pending until the single
                    // SaveChanges below.
                    dataLayer.DataEntities.AddToDepartments(newDepartment);

                    //When a department is created, the local administrator needs to be added to that department
                    dataLayer.DataEntities.AddToDepartmentUsers(new DepartmentUser()
                    {
                        DepartmentUserId = Guid.NewGuid(),
                        DepartmentId = newDepartment.DepartmentId,
                        UserId = dataLayer.LocalAdministratorUser.UserId
                    });
                    dataLayer.DataEntities.SaveChanges();
                    Logger.Log(LogType.Department, "New department '" + addDepartmentCommandParameter.Name + "' (" + newDepartment.DepartmentId.ToString() + ") was created.");
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                if (ex.InnerException != null) msg = ex.InnerException.Message;
                Logger.Log(LogType.DepartmentError, "Error creating new department '" + addDepartmentCommandParameter.Name + "': " + msg);
                throw;
            }
        }
    }
    /// <summary>
    /// Inputs for AddDepartmentCommand; ActiveDirectoryGroupName is stored unchanged on the new
    /// department.
    /// </summary>
    public class AddDepartmentCommandParameter
    {
        public String Name { get; set; }
        public String ActiveDirectoryGroupName { get; set; }
    }
}
