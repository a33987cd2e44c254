/*
 * Loads one patient by id, sets its ShowMobilityToleranceWarning flag to the requested value and
 * saves it within a single DataLayer scope. Success and failure are logged, and exceptions are
 * rethrown.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class SetShowMobilityToleranceWarningOnPatientCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {

            SetShowMobilityToleranceWarningOnPatientCommandParameter p = parameter as SetShowMobilityToleranceWarningOnPatientCommandParameter;

            try
            {
                using (DataLayer Source = new DataLayer())
                {
                    // The flag is set and saved inside the same using block. The new value is not
                    // compared with the current one, so a save runs even when nothing changes.
                    Patient Pat = Source.GetPatientByPatientId(p.PatientId);
                    Pat.ShowMobilityToleranceWarning = p.ShowMobilityToleranceWarning;
                    Source.DataEntities.SaveChanges();
                    Logger.Log(LogType.Patient, "Attribute 'ShowMobilityToleranceWarning' successfully changed to value '" + p.ShowMobilityToleranceWarning.ToString() + "' for patient with id '" + p.PatientId.ToString() + "'.");
                }
            }
            catch ( Exception e )
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.PatientError, "Error changing 'ShowMobilityToleranceWarning' attribute on patient with id '" + p.PatientId.ToString() + "': " + Msg);
                throw;
            }
        }

        #endregion
    }
}
