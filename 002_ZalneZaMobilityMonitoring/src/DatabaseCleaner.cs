using System;
using System.Threading;
using System.Windows.Threading;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// Removes the samples and rows of deleted monitoring files and old log entries. Only the one
    /// client that has set itself as database cleaner runs it: once at start and then on a timer.
    /// </summary>
    public class DatabaseCleaner
    {
        /// <summary>Hours between two clean-ups; the samples of a deleted file are removed 25 hours after its end.</summary>
        public static readonly int CleanDatabaseIntervalHours = 24;

        private static int isCleaning = 0;

        public static void InitializeCleanDatabaseTimer()
        {
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(CleanDatabaseIntervalHours, 0, 0);
            dispatcherTimer.Tick += cleanDatabaseTimer_Tick;
            dispatcherTimer.Start();
        }

        private static void cleanDatabaseTimer_Tick(object sender, EventArgs e)
        {
            CleanDatabaseThreaded();
        }

        /// <summary>Runs the clean-up on a background thread; a clean-up still running is not started twice.</summary>
        public static void CleanDatabaseThreaded()
        {
            Thread cleanerThread = new Thread(CleanDatabase);
            cleanerThread.IsBackground = true;
            cleanerThread.Priority = ThreadPriority.BelowNormal;
            cleanerThread.Start();
        }

        public static void CleanDatabase()
        {
            if (Interlocked.Exchange(ref isCleaning, 1) == 1)
                return;
            try
            {
                using (var dataLayer = new DataLayer())
                {
                    dataLayer.DeleteMonitoringItemsOfDeletedMonitoringFiles();
                    dataLayer.DeleteOutdatedMonitoringFiles();
                    dataLayer.DeleteOutdatedLogEntries();
                }
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message;
                if (ex.InnerException != null) errorMessage = ex.InnerException.Message;

                Logger.Log(LogType.DbCleaningError, "Error cleaning the database: " + errorMessage);
            }
            finally
            {
                Interlocked.Exchange(ref isCleaning, 0);
            }
        }
    }
}
