/*
 * Builds a new Patient record from a CreateNewPatientCommandParameter and stamps it with the
 * current UTC time and the logged-in user id. It then adds the record through a short-lived
 * DataLayer and saves it with a single SaveChanges call. Success and failure are both logged. On
 * failure the logged message is taken from the first InnerException when one exists, and the
 * exception is rethrown to the caller.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class CreateNewPatientCommand : ICommand
    {

        #region ICommand Members

        /// <summary>
        /// Returns true for any parameter, so the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object p)
        {

            CreateNewPatientCommandParameter parameter = p as CreateNewPatientCommandParameter;

            try
            {
                Patient NewP = new Patient() { PatientId = parameter.PatientId, PatientNumber = parameter.PatientNumber, Firstname = parameter.Firstname, Lastname = parameter.Lastname, BirthDate = parameter.BirthDate, DepartmentId = parameter.DepartmentId, ShowMobilityToleranceWarning = parameter.ShowMobilityToleranceWarning };
                // Entry and discharge dates are copied only when they hold a value; otherwise they
                // are left unset on the new patient.
                if (parameter.EntryDate.HasValue)
                    NewP.EntryDate = parameter.EntryDate.Value;

                if (parameter.DischargeDate.HasValue)
                    NewP.DischargeDate = parameter.DischargeDate.Value;

                // EditedOn is stored in UTC, not local time, so readers of this column must
                // convert it for display.
                NewP.EditedOn = DateTime.Now.ToUniversalTime();
                NewP.EditedBy = Configuration.CurrentlyLoggedInUserId;

                using (DataLayer Source = new DataLayer())
                {
                    Source.DataEntities.AddToPatients(NewP);
                    Source.DataEntities.SaveChanges();
                }

                Logger.Log(LogType.Patient, "New patient created: '" + NewP.Firstname + " " + NewP.Lastname + "' (" + NewP.PatientId.ToString() + ").");
                   
            }
            catch ( Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.PatientError, "Error creating new patient '" + parameter.Firstname + " " + parameter.Lastname + "': " + Msg);
                throw;
            }
        }

        #endregion
    }
}
