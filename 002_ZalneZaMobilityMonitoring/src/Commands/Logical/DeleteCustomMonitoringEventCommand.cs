/*
 * Deletes one custom monitoring event by id through DataLayer and logs the deletion. Failures are
 * logged with the innermost message and rethrown.
 */
using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class DeleteCustomMonitoringEventCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            // The parameter must be a boxed Guid. This unboxing cast throws InvalidCastException
            // for any other type and NullReferenceException for null, before anything is logged.
            Guid customMonitoringEventId = (Guid)parameter;
            using (DataLayer dataLayer = new DataLayer())
            {
                try
                {
                    dataLayer.DeleteCustomMonitoringEvent(customMonitoringEventId);
                    Logger.Log(LogType.CustomMonitoringEvent, "Custom monitoring event deleted: " + customMonitoringEventId.ToString());
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    if (ex.InnerException != null) msg = ex.InnerException.Message;
                    Logger.Log(LogType.CustomMonitoringEventError, "Error deleting custom monitoring event '" + customMonitoringEventId.ToString() + "': " + msg);
                    throw;
                }
            }
        }
    }
}
