/*
 * Moves a set of monitoring files to another patient, taking the source patient from the first
 * file's PatientId. Each file is re-fetched by id and its PatientId is set to the destination. All
 * changes are saved together in one SaveChanges call at the end. Each move is logged inside the
 * loop, before that save runs. On failure the error is logged with both patients' names and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;



namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class ReAssignMonitoringFileCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            ReAssignMonitoringFileCommandParameter p = parameter as ReAssignMonitoringFileCommandParameter;

            using (DataLayer Source = new DataLayer())
            {
                // Requires MonitoringFiles to be non-empty and its first file to have a PatientId;
                // every file is logged as coming from this one patient.
                Patient sourcePatient = Source.GetPatientByPatientId(p.MonitoringFiles[0].PatientId.Value);
                Patient destinationPatient = Source.GetPatientByPatientId(p.PatientId);

                List<Guid> FileIdList = p.MonitoringFiles.Select(c => c.MonitoringFileId).ToList();

                try
                {
                    foreach (Guid Id in FileIdList)
                    {
                        MonitoringFile Mf = Source.GetMonitoringFileById(Id);
                        Mf.PatientId = destinationPatient.PatientId;

                        Logger.Log( LogType.Data, "Monitoring file with id '" + Id.ToString() + "' was transferred from patient '" + sourcePatient.PatientId.ToString() + "' to patient '" + destinationPatient.PatientId.ToString() + "'.");
                    }

                    Source.DataEntities.SaveChanges();
                }
                catch (Exception e)
                {
                    string Msg = e.Message;
                    if (e.InnerException != null)
                        Msg = e.InnerException.Message;

                    Logger.Log(LogType.MonitoringFileError, "Error assigning " + p.MonitoringFiles.Count().ToString() + " monitoring files from patient '" + sourcePatient.Firstname + " " + sourcePatient.Lastname + "' (" + sourcePatient.PatientId.ToString() + ") to patient '" + destinationPatient.Firstname + " " + destinationPatient.Lastname + "' (" + destinationPatient.PatientId.ToString() + "): " + Msg);
                    throw;
                }
            }
        }

        #endregion
    }
}
