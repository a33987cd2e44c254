using System;
using System.Collections.Generic;
using System.Linq;
using ZalneZa.MobilityMonitoring.Extensions;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {

        /// <summary>
        /// Retrieves all the device devices whereas their last connections are within the specified time frame which can be adjusted in the settings (includeDeviceInLiveViewHours). 
        /// This is considered the live-state of a monitoring device <em>(at least for the managing software)</em>.
        /// </summary>
        /// <returns></returns>
        public List<MonitoringDevice> GetLatelyConnectedDevices()
        {
            // Uses local time, so LastConnection must be stored in local time for the window to be
            // right, e.g. 6 hours before now when includeDeviceInLiveViewHours is 6.
            DateTime latelyEnds = DateTime.Now.AddHours(-1 * Configuration.Settings.includeDeviceInLiveViewHours);
            IQueryable<MonitoringDevice> recentlyConnectedDevices = DataEntities.MonitoringDevices.Where(c => c.LastConnection != null && c.LastConnection.Value > latelyEnds);
            return recentlyConnectedDevices.ToList();
        }

        /// <summary>
        /// Returns the most recent patient that got monitored with the given <see cref="MonitoringDevice"/>, or null.
        /// </summary>
        /// <param name="monitoringDeviceId"></param>
        /// <returns></returns>
        public Patient GetMostRecentPatientByMonitoringDeviceId(Guid monitoringDeviceId)
        {
            // Placeholders: {0} device, {1} deleted state; the patient of the newest ended
            // undeleted file of this device is returned, or null.
            string sql = "select top 1 p.* from " +
                " [dbo].[Patient] p" +
                " join[dbo].[MonitoringFile] f on f.PatientId = p.PatientId" +
                " join[dbo].[FileGroup] g on g.FileGroupId = f.FileGroupId" +
                " join[dbo].[MonitoringDevice] d on g.MonitoringDeviceId = d.MonitoringDeviceId where d.MonitoringDeviceId = {0}" +
                " and f.FileState <> {1} order by f.MonitoringEndedAt desc;";
            return DataEntities.ExecuteStoreQuery<Patient>(sql, "Patients", System.Data.Entity.Core.Objects.MergeOption.AppendOnly, monitoringDeviceId, MonitoringFileState.Deleted).FirstOrDefault();
        }


        /// <summary>
        /// Returns the patient object that belongs to the several files to which the most recent <see cref="MonitoringItem"/>, that belongs to it, also belongs.
        /// </summary>
        /// <param name="monitoringDeviceId">The <see cref="MonitoringDevice"/> which the most recent <see cref="MonitoringItem"/> and the samples being done by the <see cref="Patient"/> belong to.</param>
        /// <param name="mostRecentMonitoringItem">The most recent installed <see cref="MonitoringItem"/> in the database for the given <paramref name="monitoringDeviceId"/>.</param>
        /// <returns></returns>
        public Patient GetMostRecentPatientByMonitoringDeviceId(Guid monitoringDeviceId, out MonitoringItem mostRecentMonitoringItem)
        {
            // Returns null both when the device has no items and when the newest item's file has
            // no patient.
            mostRecentMonitoringItem = GetMostRecentMonitoringItemByMonitoringDeviceId(monitoringDeviceId);
            if (mostRecentMonitoringItem != null)
            {
                return mostRecentMonitoringItem.MonitoringFile.Patient;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the most recent <see cref="MonitoringItem"/> that is present in the database and is related to the specified <see cref="MonitoringDevice"/> with the given <paramref name="monitoringDeviceId"/> as <see cref="Guid"/>.
        /// </summary>
        public MonitoringItem GetMostRecentMonitoringItemByMonitoringDeviceId(Guid monitoringDeviceId)
        {
            // Deleted files are not excluded.
            IOrderedQueryable<MonitoringItem> monitoringItems = DataEntities.MonitoringItems
                .Where(c => c.MonitoringFile.FileGroup.MonitoringDeviceId == monitoringDeviceId)
                .OrderByDescending(c => c.Time);
            return monitoringItems.FirstOrDefault();
        }

    }
}
