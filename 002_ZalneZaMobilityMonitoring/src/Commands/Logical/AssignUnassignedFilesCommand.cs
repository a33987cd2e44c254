/*
 * Assigns a batch of unassigned monitoring files to patients inside one ReadCommitted transaction.
 * The parameter maps each file id to a patient id; each pair is assigned and logged, then all
 * changes are saved and committed together. Any failure rolls the whole batch back, logs the error
 * and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.Extensions;
using System.Data.Common;
using System.Data;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class AssignUnassignedFilesCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            DbTransaction transaction = null;
            try
            {
                // Keys are file ids and values are patient ids, so a file can go to only one
                // patient per call while a patient can receive several files.
                Dictionary<Guid, Guid> unassignedFilesAndPatientsToAssign = parameter as Dictionary<Guid, Guid>;
                using (DataLayer dataLayer = new DataLayer())
                {
                    transaction = dataLayer.BeginTransaction(IsolationLevel.ReadCommitted);
                    foreach (Guid fileId in unassignedFilesAndPatientsToAssign.Keys)
                    {
                        Guid patientId = unassignedFilesAndPatientsToAssign[fileId];
                        dataLayer.AssignUnassignedFile(fileId, patientId);
                        Logger.Log(LogType.UnassignedFiles, "MonitoringFile '" + fileId.ToString() + "' was assigned to patient '" + patientId.ToString());
                    }
                    // SaveChanges must come before Commit so that the pending assignments are
                    // written inside the open transaction.
                    dataLayer.SaveChanges();
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // The transaction is still null if the failure happened before BeginTransaction
                // returned, so there is nothing to roll back. Log entries written in the loop
                // remain even after a rollback.
                if (transaction != null)
                    transaction.Rollback();

                string msg = ex.Message;
                if (ex.InnerException != null) msg = ex.InnerException.Message;
                Logger.Log(LogType.UnassignedFilesError, "Error assigning files to patients: " + msg + " A rollback was performed on the transaction.");
                throw;
            }
        }
    }
}
