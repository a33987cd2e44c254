using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using ZalneZa.MobilityMonitoring.Extensions;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {
        /// <summary>
        /// Gets all monitoring files with the given patientId as the one they are assigned to. Does only return undeleted ones.
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public List<MonitoringFile> GetMonitoringFilesByPatientId(Guid patientId)
        {
            // Newest start first; deleted files are excluded.
            string sql = "SELECT * FROM MonitoringFile WHERE PatientId = {0} and FileState <> {1} ORDER BY MonitoringStartedAt DESC";
            return DataEntities.ExecuteStoreQuery<MonitoringFile>(sql, "MonitoringFiles", MergeOption.AppendOnly, patientId, MonitoringFileState.Deleted).ToList();
        }

        /// <summary>
        /// Gets all monitoring files that belong to the given patientId and lie within the given timespan. Does only return undeleted ones.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="endTime"></param>
        /// <param name="startTime"></param>
        /// <returns></returns>
        public List<MonitoringFile> GetMonitoringFilesByPatientId(Guid patientId, DateTime startTime, DateTime endTime)
        {
            // Only files that lie completely inside the range count; a file overlapping either
            // border is left out.
            IOrderedQueryable<MonitoringFile> monitoringFiles =  DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted 
                && c.PatientId == patientId &&
                c.MonitoringStartedAt >= startTime
                && c.MonitoringEndedAt <= endTime).OrderByDescending(c => c.MonitoringStartedAt);

            return new List<MonitoringFile>(monitoringFiles);
        }

        /// <summary>
        /// Gets the latest monitoring file that belongs to the given person, because it is ordered so that the most recently monitored file is the one returned.
        /// FileState <> Deleted is obeyed.
        /// </summary>
        public MonitoringFile GetLatestMonitoringFileByPatientId(Guid patientId)
        {
            // Returns null when the patient has no undeleted file.
            string sql = "SELECT TOP 1 * FROM MonitoringFile WHERE PatientId = {0} and FileState <> {1} ORDER BY MonitoringEndedAt DESC";
            return DataEntities.ExecuteStoreQuery<MonitoringFile>(sql, "MonitoringFiles", MergeOption.AppendOnly, patientId, MonitoringFileState.Deleted).FirstOrDefault();
        }

        /// <summary>
        /// Returns the oldest <see cref="MonitoringFile"/> that belongs to the given person, because it is ordered so that the earliest ended file is the one returned.
        /// FileState <> Deleted is obeyed.
        /// </summary>
        public MonitoringFile GetOldestMonitoringFileByPatientId(Guid patientId)
        {
            string sql = "SELECT TOP 1 * FROM MonitoringFile WHERE PatientId = {0} and FileState <> {1} ORDER BY MonitoringEndedAt ASC";
            return DataEntities.ExecuteStoreQuery<MonitoringFile>(sql, "MonitoringFiles", MergeOption.AppendOnly, patientId, MonitoringFileState.Deleted).FirstOrDefault();
        }

        /// <summary>
        /// Returns the <see cref="MonitoringFile"/> with the given database primary key monitoringFileId. FileState <> Deleted is obeyed.
        /// </summary>
        /// <param name="monitoringFileId"></param>
        public MonitoringFile GetMonitoringFileById(Guid monitoringFileId)
        {
            // Throws when the file does not exist or is marked as deleted, because First is used.
            IOrderedQueryable<MonitoringFile> monitoringFiles = DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted && c.MonitoringFileId == monitoringFileId).OrderBy(c => c.MonitoringStartedAt);
            return monitoringFiles.First();
        }

        /// <summary>
        /// Gets the most recent MonitoringFile in the MonitoringFiles group with the given FileGroupId that is assigned to a patient.
        /// FileState <> Deleted is obeyed.
        /// </summary>
        public MonitoringFile GetMostRecentMonitoringFileByFileGroupId(Guid fileGroupId)
        {
            // Throws when the group does not exist; the filter and ordering on its files run in
            // memory after loading them.
            FileGroup fileGroup = GetFileGroupByFileGroupId(fileGroupId);
            IOrderedEnumerable<MonitoringFile> monitoringFiles = fileGroup.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted && c.PatientId != null).OrderByDescending(c => c.MonitoringEndedAt);
            return monitoringFiles.FirstOrDefault();
        }

        /// <summary>
        /// Returns true if a monitoring file with the given MonitoringFileId exists.
        /// </summary>
        /// <param name="monitoringFileId"></param>
        /// <returns></returns>
        public bool MonitoringFileExists(Guid monitoringFileId)
        {
            return DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted && c.MonitoringFileId == monitoringFileId).Any();
        }

        /// <summary>
        /// Returns the <see cref="FileGroup"/> with the given <paramref name="fileGroupId"/>.
        /// </summary>
        public FileGroup GetFileGroupByFileGroupId(Guid fileGroupId)
        {
            // Throws when no group with this id exists.
            IQueryable<FileGroup> fileGroups = DataEntities.FileGroups.Where(c => c.FileGroupId == fileGroupId);
            return fileGroups.First();
        }
    }
}
