using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// Writes the application log into the database table LogEntry.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Writes a log entry of the given type with the current user and client, when known.
        /// Never throws, since it is called from error handlers.
        /// </summary>
        public static void Log(LogType logType, string message)
        {
            try
            {
                string logTypeName = logType.ToString();
                using (DataLayer dataLayer = new DataLayer())
                {
                    SystemEventType systemEventType = dataLayer.DataEntities.SystemEventTypes.First(c => c.Name.Trim() == logTypeName);
                    Client client = dataLayer.GetCurrentClient();
                    dataLayer.DataEntities.AddToLogEntries(new LogEntry
                    {
                        LogEntryId = Guid.NewGuid(),
                        SystemEventTypeId = systemEventType.SystemEventTypeId,
                        Time = DateTime.Now,
                        Message = message,
                        UserId = Configuration.CurrentlyLoggedInUserId == Guid.Empty ? (Guid?)null : Configuration.CurrentlyLoggedInUserId,
                        ClientId = client == null ? (Guid?)null : client.ClientId
                    });
                    dataLayer.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(DateTime.Now.ToString("s") + " " + logType + ": " + message + " (not written to the database: " + ex.Message + ")");
            }
        }

        /// <summary>
        /// Logs an exception the application cannot recover from and tells the user.
        /// </summary>
        public static void ShowFatalError(Window owner, Exception exception)
        {
            Log(LogType.Error, exception.ToString());
            string message = StringLib.MainWindow_UnhandledException_terminating + Environment.NewLine + Environment.NewLine + exception.ToString();
            if (owner != null && owner.Dispatcher.CheckAccess())
                MessageBox.Show(owner, message, "Mobility & Care Manager", MessageBoxButton.OK, MessageBoxImage.Error);
            else
                MessageBox.Show(message, "Mobility & Care Manager", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
