/*
 * Deletes a monitoring file's items through DataLayer, optionally keeping the file's link to its
 * patient, and logs the deletion. Errors are logged and rethrown.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class DeleteMonitoringFileCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            // This is a direct cast, so a parameter of the wrong type throws InvalidCastException
            // before the DataLayer is created.
            DeleteMonitoringFileCommandParameter deleteMonitoringFileCommandParameter = (DeleteMonitoringFileCommandParameter)parameter;
            using (DataLayer dataLayer = new DataLayer())
            {
                try
                {
                    // LeavePatientLink is passed straight to DataLayer, which decides what keeping
                    // the link means.
                    dataLayer.DeleteMonitoringItemsByMonitoringFileId(deleteMonitoringFileCommandParameter.MonitoringFileId, deleteMonitoringFileCommandParameter.LeavePatientLink);
                    Logger.Log(LogType.MonitoringFile, "Monitoring file deleted: " + deleteMonitoringFileCommandParameter.MonitoringFileId.ToString());
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    if (ex.InnerException != null) msg = ex.InnerException.Message;
                    Logger.Log(
                        LogType.MonitoringFileError, 
                        "Error deleting monitoring file '" 
                            + deleteMonitoringFileCommandParameter.MonitoringFileId.ToString() + "': " + msg);

                    throw;
                }
            }
        }
    }
    /// <summary>
    /// MonitoringFileId selects the file, and LeavePatientLink chooses whether its patient
    /// association is kept.
    /// </summary>
    public class DeleteMonitoringFileCommandParameter
    {
        public Guid MonitoringFileId { get; set; }
        public Boolean LeavePatientLink { get; set; }
    }
}
