/*
 * Deletes a department only when it is not the last remaining department and has no patients;
 * either condition shows a warning and stops without changes. Otherwise every DepartmentUser link
 * to it, and then the department itself, are marked for deletion and removed in one SaveChanges.
 * Errors are logged with the department id and not rethrown.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.Extensions;
using System.Collections.Generic;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Data.Common;
using System.Data;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class DeleteDepartmentCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            // The parameter must be a DeleteDepartmentCommandParameter, because its DepartmentId
            // is read here and in the error log.
            DeleteDepartmentCommandParameter deleteDepartmentCommandParameter = parameter as DeleteDepartmentCommandParameter;
            try
            {
                using (DataLayer dataLayer = new DataLayer())
                {
                    // The entity is loaded first so that the patient check and the final log entry
                    // can use it.
                    Department deptToDelete = dataLayer.GetDepartmentById(deleteDepartmentCommandParameter.DepartmentId);
                    // At least one department is kept: when the total count is one, the request is
                    // refused.
                    if (dataLayer.GetAllDepartments().Count == 1)
                    {
                        MessageBox.Show(StringLib.DeleteDepartmentCommand_deleteNotPossible_onlyDepartment, StringLib.DeleteDepartmentCommand_deleteNotPossible_caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    // Patients are neither moved nor deleted, so a department that has any patient
                    // cannot be removed.
                    if (deptToDelete.Patients.Count > 0)
                    {
                        MessageBox.Show(StringLib.DeleteDepartmentCommand_deleteNotPossible_patients, StringLib.DeleteDepartmentCommand_deleteNotPossible_caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    // The links are materialised with ToList so the query is not enumerated while
                    // the loop marks its results for deletion.
                    List<DepartmentUser> deptUserAssignments = dataLayer.DataEntities.DepartmentUsers.Where(du => du.DepartmentId == deleteDepartmentCommandParameter.DepartmentId).ToList();
                    //Prepare a deletion of all department user assignments for department with id deleteDepartmentCommandParameter.DepartmentId
                    foreach (DepartmentUser deptUserAssignment in deptUserAssignments)
                    {
                        dataLayer.DataEntities.DepartmentUsers.DeleteObject(deptUserAssignment);
                    }
                    //Prepare a deletion of the department: deptToDelete
                    dataLayer.DataEntities.Departments.DeleteObject(deptToDelete);
                    // The link rows and the department are written together, so no DepartmentUser
                    // row is left pointing at a removed department.
                    dataLayer.DataEntities.SaveChanges();
                    // The name is read from the deleted entity after the save, and Trim removes
                    // surrounding spaces from the stored name.
                    Logger.Log(LogType.Department, "Department '" + deptToDelete.Name.Trim() + "' has been deleted.");
                }
            }
            catch (Exception ex)
            {
                // As in the other commands, an inner exception's message replaces the outer one in
                // the log.
                string msg = ex.Message;
                if (ex.InnerException != null) msg = ex.InnerException.Message;
                Logger.Log(
                    LogType.DepartmentError, 
                    "Error deleting departemen with id '" + deleteDepartmentCommandParameter.DepartmentId.ToString() + "': " + msg);
            }
        }
    }
    public class DeleteDepartmentCommandParameter
    {
        public Guid DepartmentId { get; set; }
    }
}
