/*
 * Overwrites an existing patient's editable fields from an UpdatePatientCommandParameter and saves
 * them. EditedOn is stamped in UTC and EditedBy with the logged-in user. The old department id and
 * name are captured before the overwrite; when the department changed, a second log entry records
 * the move from old to new. Errors are logged with the patient's name and rethrown.
 */
using System;
using System.Windows.Input;
using System.Linq;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class UpdatePatientCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object p)
        {

            UpdatePatientCommandParameter parameter = p as UpdatePatientCommandParameter;
            
            using (DataLayer Source = new DataLayer())
            {
                // Loaded before the try block, so the catch can use Pat's name and id in its log
                // entry.
                Patient Pat = Source.GetPatientByPatientId(parameter.PatientId);

                try
                {

                    // set up logging for department changes
                    bool DepartmentChanged = Pat.DepartmentId != parameter.DepartmentId;

                    Guid OldDepartmentId = Pat.DepartmentId;
                    // Captured before DepartmentId is reassigned below, so it names the department
                    // the patient is leaving.
                    string OldDepartmentName = Pat.Department.Name.Trim();

                    Pat.Firstname = parameter.Firstname;
                    Pat.PatientNumber = parameter.PatientNumber;
                    Pat.Lastname = parameter.Lastname;
                    Pat.BirthDate = parameter.BirthDate;
                    Pat.DepartmentId = parameter.DepartmentId;

                    // A missing date here clears the stored value, so passing null removes an
                    // existing entry or discharge date; patient creation instead leaves it unset.
                    if ( parameter.EntryDate.HasValue )
                        Pat.EntryDate = parameter.EntryDate.Value;
                    else
                        Pat.EntryDate = null;

                    if (parameter.DischargeDate.HasValue)
                        Pat.DischargeDate = parameter.DischargeDate.Value;
                    else
                        Pat.DischargeDate = null;

                    Pat.EditedOn = DateTime.Now.ToUniversalTime();
                    Pat.EditedBy = Configuration.CurrentlyLoggedInUserId;

                    Source.DataEntities.SaveChanges();
                    Logger.Log(LogType.Patient, "Patient '" + Pat.Firstname + " " + Pat.Lastname + "' (" + Pat.PatientId.ToString() + ") has been updated.");

                    if (DepartmentChanged)
                    {
                        // The new department's name is fetched by id only for this log line.
                        Logger.Log(LogType.Department, "Department of Patient '" + Pat.Firstname + " " + Pat.Lastname + "' (" + Pat.PatientId.ToString() + ") was changed from '" + OldDepartmentName + "' (" + OldDepartmentId.ToString() + ") to '" + Source.GetDepartmentById( parameter.DepartmentId).Name.Trim() + "' (" + parameter.DepartmentId.ToString() + ").");
                    
                    }

                }
                catch (Exception e)
                {
                    string Msg = e.Message;
                    if (e.InnerException != null)
                        Msg = e.InnerException.Message;

                    Logger.Log(LogType.PatientError, "Error updating patient '" + Pat.Firstname + " " + Pat.Lastname + "' (" + Pat.PatientId.ToString() + "): " + Msg);
                    throw;
                }
            }
        }

        #endregion
    }
}
