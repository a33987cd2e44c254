using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ZalneZa.MobilityMonitoring.Extensions;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {
        /// <summary>
        /// Removes the sample rows of monitoring files already marked as deleted, leaving the file
        /// rows themselves for DeleteOutdatedMonitoringFiles. Each file is handled in its own
        /// transaction, so a failure keeps the deletions committed for earlier files and rethrows.
        /// </summary>
        public void DeleteMonitoringItemsOfDeletedMonitoringFiles()
        {
            // Files are only touched once their monitoring ended more than 25 hours ago, e.g. at
            // 12:00 UTC today only files that ended before 11:00 UTC yesterday qualify.
            int maximumAgeInHoursToDelete = 25;
            int totalNumberOfMonitoringItemsDeleted = 0;
            DateTime monitoringEndedLatest = DateTime.UtcNow.AddHours(-1*maximumAgeInHoursToDelete);
            // Files starting on or after 1 January 2028 are taken regardless of their end time, so
            // a deleted file with an implausible start date is cleaned up at once.
            List<MonitoringFile> deletedMonitoringFiles = DataEntities.MonitoringFiles.Where(c => c.FileState == MonitoringFileState.Deleted
                && (c.MonitoringEndedAt < monitoringEndedLatest || c.MonitoringStartedAt >= new DateTime(2028,1,1))).ToList();
            foreach (MonitoringFile deletedMonitoringFile in deletedMonitoringFiles)
            {
                //Create an enclosing transaction.
                DbTransaction transaction = BeginTransaction(IsolationLevel.Snapshot);
                try
                {
                    /*Perform your update, insert and delete operations within a transaction, e.g.
                    using ExecuteStoreCommand, which exists in the default EntityFramework file.*/
                    string sqlDelete = "DELETE FROM MonitoringItem WHERE MonitoringFileId = {0}";
                    // Returns the number of rows removed; a file with no samples adds zero and
                    // still commits an empty transaction.
                    int itemsDeleted = DataEntities.ExecuteStoreCommand(sqlDelete, deletedMonitoringFile.MonitoringFileId);
                    totalNumberOfMonitoringItemsDeleted += itemsDeleted;
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    // Accepts pending changes on the context after the rollback, so tracked
                    // entities no longer carry the state from the failed attempt.
                    DataEntities.AcceptAllChanges();
                    throw;
                }
            }

            // Nothing is logged when no samples were removed.
            if (totalNumberOfMonitoringItemsDeleted > 0)
            {
                Logger.Log(LogType.DbCleaning, "Successfully deleted " + totalNumberOfMonitoringItemsDeleted + " MonitoringItems.");
            }
        }

        /// <summary>
        /// Looks for any monitoring files marked as deleted, and deletes them if they are outdated.
        /// </summary>
        public void DeleteOutdatedMonitoringFiles()
        {
            // All qualifying files are deleted in one transaction, so a single failure rolls back
            // every deletion made in this run.
            int deletesCount = 0;
            //Create an enclosing transaction.
            DbTransaction transaction = BeginTransaction(IsolationLevel.Snapshot);
            try
            {
                // The query is enumerated while delete commands run on the same connection; this
                // relies on multipleactiveresultsets being set in the connection string template.
                foreach (MonitoringFile fileToDelete in DataEntities.MonitoringFiles.Where(c => c.FileState == MonitoringFileState.Deleted))
                {
                    // Age is measured from the start of monitoring, not its end, against the
                    // number of days in the application settings. Files whose start date is on or
                    // before 1 January 2000 are never deleted here.
                    if (DateTime.UtcNow.Subtract(fileToDelete.MonitoringStartedAt).TotalDays > Properties.Settings.Default.maxAgeOfDeletedFilesDays 
                        && fileToDelete.MonitoringStartedAt.Date > new DateTime(2000, 1, 1).Date)
                    {
                        /*Perform your update, insert and delete operations within a transaction, e.g.
                        using ExecuteStoreCommand, which exists in the default EntityFramework file.*/
                        string sqlDelete = "DELETE FROM MonitoringFile WHERE MonitoringFileId = {0}";
                        DataEntities.ExecuteStoreCommand(sqlDelete, fileToDelete.MonitoringFileId);
                        deletesCount++;
                    }
                }
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                DataEntities.AcceptAllChanges();
                throw;
            }
            if (deletesCount > 0)
            {
                Logger.Log(LogType.DbCleaning, "Successfully deleted " + deletesCount + " MonitoringFiles.");
            }
        }


        /// <summary>
        /// Deletes all log entries that are older than the number of days configured in the settings.
        /// </summary>
        public void DeleteOutdatedLogEntries()
        {
            int deletesCount = 0;
            // The cutoff uses local time, e.g. with ClearLogAfterXDays = 30 every entry older than
            // exactly 30 days before now goes.
            DateTime enterTimeLowerLimit = DateTime.Now.Subtract(new TimeSpan((int)Settings.ClearLogAfterXDays, 0, 0, 0));
            //Create an enclosing transaction.
            DbTransaction transaction = BeginTransaction(IsolationLevel.Snapshot);
            try
            {
                int affectedRows = 0;
                // Deletes in batches of 100 until a batch removes nothing, e.g. 250 old entries
                // take batches of 100, 100, 50 and a final empty one. All batches share one
                // transaction, so a failure undoes every batch.
                do
                {
                    /*Perform your update, insert and delete operations within a transaction, e.g.
                    using ExecuteStoreCommand, which exists in the default EntityFramework file.*/
                    string sqlDelete = "DELETE TOP (100) FROM LogEntry WHERE Time < {0}";
                    affectedRows = DataEntities.ExecuteStoreCommand(sqlDelete, enterTimeLowerLimit);
                    deletesCount += affectedRows;
                }
                while (affectedRows > 0);
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                DataEntities.AcceptAllChanges();
                throw;
            }
            if (deletesCount > 0)
            {
                Logger.Log(LogType.DbCleaning, "Successfully deleted " + deletesCount + " log entries.");
            }
        }


        /// <summary>
        /// Returns the file group, not a device, matching both the device id and the group counter,
        /// or null if there is none.
        /// </summary>
        public FileGroup GetMonitoringDeviceByGroupeCounterAndMonitoringDeviceId(Guid monitoringDeviceId, int fileGroupCounter)
        {
            IQueryable<FileGroup> fileGroup = DataEntities.FileGroups
                .Where(c => fileGroupCounter == c.FileGroupCounter
                        && monitoringDeviceId == c.MonitoringDeviceId);
            // Count followed by First issues two queries; with several matches the first row the
            // database returns is used, as there is no ordering.
            if (fileGroup.Count() > 0)
            {
                return fileGroup.First();
            }
            else
                return null;
        }

        /// <summary>
        /// Returns a MonitoringDevice object from database if it exists and matches the given device name.
        /// Returns null otherwise.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public MonitoringDevice GetMonitoringDeviceByName(string deviceId)
        {
            // The stored DeviceId is trimmed before comparing but the argument is not, so an
            // argument with surrounding spaces never matches.
            IOrderedQueryable<MonitoringDevice> monitoringDevices = DataEntities.MonitoringDevices
                .Where(c => deviceId == c.DeviceId.Trim())
                .OrderBy(c => c.DeviceId);
            if (monitoringDevices.Count() > 0)
            {
                return monitoringDevices.First();
            }
            else
                return null;
        }

        /// <summary>
        /// Returns a MonitoringDevice object from database if it exists and matches the given monitoringDeviceId.
        /// Returns null otherwise.
        /// </summary>
        /// <param name="monitoringDeviceId"></param>
        /// <returns></returns>
        public MonitoringDevice GetMonitoringDeviceById(Guid monitoringDeviceId)
        {
            IQueryable<MonitoringDevice> monitoringDevice = DataEntities.MonitoringDevices
                .Where(c => c.MonitoringDeviceId == monitoringDeviceId);
            return monitoringDevice.FirstOrDefault();
        }

        /// <summary>
        /// True only if an undeleted file with this device and file name belongs to a patient that
        /// counts as active. The file name is compared case-insensitively after trimming; the
        /// device name is compared trimmed but with the database collation.
        /// </summary>
        public bool ContainsMonitoringFile(string deviceName, string fileName, bool ignoreWirelessFiles)
        {
            IQueryable<MonitoringFile> monitoringFiles = DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted
                && c.FileGroup.MonitoringDevice.DeviceId.Trim() == deviceName
                && c.FileName.Trim().ToLower() == fileName.ToLower());
            // Rebuilds the query with the same conditions plus a filter that excludes files
            // created wirelessly.
            if (ignoreWirelessFiles)
            {
                monitoringFiles = DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted
                && c.FileGroup.MonitoringDevice.DeviceId.Trim() == deviceName
                && c.FileName.Trim().ToLower() == fileName.ToLower()
                && c.CreatedWireless == false);
            }

            foreach (MonitoringFile monitoringFile in monitoringFiles.ToList())
            {
                // Runs in memory after loading, so each file's patient is loaded separately.
                if (monitoringFile.Patient.Active())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This function returns all the wireless files that exists in the database and are assigned to a patient currently.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public List<MonitoringFile> GetPreexistigWirelesssMonitoringFile(string deviceName, string fileName)
        {
            // Despite the name, this does not filter on CreatedWireless; any undeleted matching
            // file of an active patient is returned. Returns an empty list when nothing matches.
            IQueryable<MonitoringFile> monitoringFiles = DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted && c.FileGroup.MonitoringDevice.DeviceId.Trim() == deviceName && c.FileName.Trim().ToLower() == fileName.ToLower());
            List<MonitoringFile> preexistingMonitoringFiles = new List<MonitoringFile>();
            foreach (MonitoringFile monitoringFile in monitoringFiles.ToList())
            {
                if (monitoringFile.Patient.Active())
                    preexistingMonitoringFiles.Add(monitoringFile);
            }
            return preexistingMonitoringFiles;
        }
    }
}
