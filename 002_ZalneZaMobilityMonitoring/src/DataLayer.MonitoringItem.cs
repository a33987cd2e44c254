using System;
using System.Collections.Generic;
using System.Linq;
using ZalneZa.MobilityMonitoring.Extensions;

namespace ZalneZa.MobilityMonitoring
{
    public partial class DataLayer : IDisposable
    {

        /// <summary>
        /// Returns all <see cref="MonitoringItem"/> objects ordered by timestamp, that belong to the given <see cref="MonitoringFile"/>, have the given <see cref="Patient"/> and that fall within the inclusive time interval [<paramref name="start"/>, <paramref name="end"/>].
        /// </summary>
        /// <param name="patientId">The patientId the corresponding <see cref="MonitoringFile"/> must have for the item to be returned.</param>
        /// <param name="start">The timestamp the <see cref="MonitoringItem"/> must be equal or greater to be returned.</param>
        /// <param name="end">The timestamp the <see cref="MonitoringItem"/> must be equal or lower to be returned.</param>
        /// <returns>A previously sorted list of monitoring items, that all fall into the specified time range of the specified patient.</returns>
        public List<MonitoringItem> GetMonitoringItemRange(Guid patientId, DateTime start, DateTime end)
        {
            // Items with Counter -1 are excluded here but not in the other range queries in this
            // file.
            IOrderedQueryable<MonitoringItem> monitoringItems = DataEntities.MonitoringItems.Where(c => c.MonitoringFile.PatientId == patientId && c.Time >= start && c.Time <= end && c.Counter != -1).OrderBy(c => c.Time);
            if (monitoringItems.Any())
            {
                return new List<MonitoringItem>(monitoringItems);
            }
            else
                return new List<MonitoringItem>();
        }


        /// <summary>
        /// Returns the <see cref="MonitoringItem"/> with the HIGHEST TIMESTAMP that falls into the specified time range (inclusive it's border).
        /// </summary>
        /// <param name="patientId">The patientId the corresponding <see cref="MonitoringFile"/> must have.</param>
        /// <param name="start">The timestamp the <see cref="MonitoringItem"/> must be equal or greater to.</param>
        /// <param name="end">The timestamp the <see cref="MonitoringItem"/> must be equal or lower to.</param>
        /// <returns>A monitoring item that is the one with the highest timestamp between <paramref name="start"/> and <paramref name="end"/>.</returns>
        public MonitoringItem GetLastMonitoringItemInRange(Guid patientId, DateTime start, DateTime end)
        {
            // Includes items with Counter -1, unlike GetMonitoringItemRange.
            IOrderedQueryable<MonitoringItem> monitoringItems = DataEntities.MonitoringItems.Where(c => c.MonitoringFile.PatientId == patientId && c.Time >= start && c.Time <= end).OrderByDescending(c => c.Time);
            return monitoringItems.FirstOrDefault();
        }

        /// <summary>
        /// Returns the datetime of the first monitoring item available in the database, that has the <paramref name="monitoringFileId"/>. Throws if no such item exists.
        /// </summary>
        public DateTime GetFirstMonitoringItemTimeOfFile(Guid monitoringFileId)
        {
            // Tries items with Counter at least 1, then at least 0, then at least -1, returning
            // the earliest time found. If all three attempts find nothing, the exception from the
            // last try is rethrown.
            Exception lastException = null;
            int mininmalCounter = 1;
            while (mininmalCounter > -2)
            {
                IQueryable<DateTime> itemTimes = (DataEntities.MonitoringItems.Where(i => i.MonitoringFileId == monitoringFileId && i.Counter >= mininmalCounter).OrderBy(i => i.Time).Select(i => i.Time));
                DateTime itemTime;
                try
                {
                    itemTime = itemTimes.First();
                }
                catch (Exception e)
                {
                    mininmalCounter--;
                    lastException = e;
                    continue;
                }
                return itemTime;
            }
            throw lastException;
        }



        /// <summary>
        /// Returns the datetime of the last monitoring item available in the database, that has the highest counter and the specified <paramref name="monitoringFileId"/>. Throws if no such item exists.
        /// </summary>
        /// <param name="monitoringFileId"></param>
        /// <returns></returns>
        public DateTime GetLastMonitoringItemTimeOfFile(Guid monitoringFileId)
        {
            // Same fallback as GetFirstMonitoringItemTimeOfFile, but returning the latest time.
            Exception lastException = null;
            int mininmalCounter = 1;
            while (mininmalCounter > -2)
            {
                IQueryable<DateTime> itemTimes = (DataEntities.MonitoringItems.Where(i => i.MonitoringFileId == monitoringFileId && i.Counter >= mininmalCounter).OrderByDescending(i => i.Time).Select(i => i.Time));
                DateTime itemTime;
                try
                {
                    itemTime = itemTimes.First();
                }
                catch (Exception e)
                {
                    mininmalCounter--;
                    lastException = e;
                    continue;
                }
                return itemTime;
            }
            throw lastException;
        }


        /// <summary>
        /// Returns the HIGHEST Measures_LastActivity-value in all the monitoring items that belong to the <paramref name="patientId"/> between the given timestamps <paramref name="start"/> and <paramref name="end"/> (inclusive boundaries) or 0 if the database does not have such a monitoring item.
        /// </summary>
        /// <param name="patientId">The patientId of the <see cref="Patient"/> that the <see cref="MonitoringFile"/>s belong to which the <see cref="MonitoringItem"/> belongs to.</param>
        /// <param name="start">The timestamp that the monitoring item must have at least to be considered.</param>
        /// <param name="end">The timestamp that the monitoring item must maximum have to be considered.</param>
        /// <param name="anyResults">Will be true if a value could be obtained from the database, otherwise it will be set to false.</param>
        /// <returns>The highest Measures_LastActivity-value in all the monitoring items that belong to the <paramref name="patientId"/> between the given timestamps <paramref name="start"/> and <paramref name="end"/> - or 0 if no such monitoring items exist.</returns>
        public int GetHighestMonitoringItemLastActivityInRange(Guid patientId, DateTime start, DateTime end, out bool anyResults)
        {
            // When no item matches, anyResults is false and 0 is returned, which the caller cannot
            // tell apart from a real value of 0 without the flag.
            IQueryable<int> activitys = DataEntities.MonitoringItems.Where(c => c.MonitoringFile.PatientId == patientId && c.Time >= start && c.Time <= end)
                .OrderByDescending(c => c.Measures_LastActivity)
                .Select(c => c.Measures_LastActivity);
            anyResults = activitys.Any();
            return activitys.FirstOrDefault();
        }

        /// <summary>
        /// Returns the highest ControlSignal of the <see cref="MonitoringItem"/>s with the specified <paramref name="patientId"/> where the timestamp falls in the specified time range.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public byte GetHighestMonitoringItemControlSignalInRange(Guid patientId, DateTime start, DateTime end)
        {
            IQueryable<byte> controllSignals = DataEntities.MonitoringItems.Where(c => c.MonitoringFile.PatientId == patientId && c.Time >= start && c.Time <= end)
                .OrderByDescending(c => c.Measures_ControlSignal)
                .Select(c => c.Measures_ControlSignal);
            // Returns 0 when no item matches.
            return controllSignals.FirstOrDefault();
        }

        /// <summary>
        /// Returns all automatically generated <see cref="Event"/> objects that must:
        /// have the given <see cref="Patient"/> and 
        /// which timestamps fall within the inclusive time interval [<paramref name="start"/>, <paramref name="end"/>].
        /// </summary>
        /// <param name="patientId">The patientId the <see cref="Event"/> must belong to.</param>
        /// <param name="start">The timestamp the <see cref="Event"/> must be equal or greater to be returned.</param>
        /// <param name="end">The timestamp the <see cref="Event"/> must be equal or lower to be returned.</param>
        /// <returns>A previously sorted list of events, that all fall into the specified time range of the specified patient</returns>
        public List<Event> GetEventRange(Guid patientId, DateTime start, DateTime end)
        {
            IOrderedQueryable<Event> events = DataEntities.Events.Where(c => c.PatientID == patientId && c.Timestamp >= start && c.Timestamp <= end).OrderBy(c => c.Timestamp);
            if (events.Any())
            {
                return new List<Event>(events);
            }
            else
                return new List<Event>();
        }

        /// <summary>
        /// Returns all <see cref="CustomMonitoringEvent"/> objects of the given patient ordered by time, whose time falls within (<paramref name="start"/>, <paramref name="end"/>].
        /// </summary>
        public List<CustomMonitoringEvent> GetCustomMonitoringEventRange(Guid patientId, DateTime start, DateTime end)
        {
            // The start is exclusive and the end inclusive, unlike the other range queries here.
            IOrderedQueryable<CustomMonitoringEvent> customMonitoringEvents = DataEntities.CustomMonitoringEvents.Where(c => c.PatientId == patientId && c.Time > start && c.Time <= end).OrderBy(c => c.Time);
            if (customMonitoringEvents.Any())
            {
                return new List<CustomMonitoringEvent>(customMonitoringEvents);
            }
            else
                return new List<CustomMonitoringEvent>();
        }

        /// <summary>
        /// Deletes the <see cref="CustomMonitoringEvent"/> with the given id, if exactly one such event exists.
        /// </summary>
        public void DeleteCustomMonitoringEvent(Guid customMonitoringEventId)
        {
            IQueryable<CustomMonitoringEvent> customMonitoringEvents = DataEntities.CustomMonitoringEvents.Where(c => c.CustomMonitoringEventId == customMonitoringEventId);
            // When the id is missing nothing happens and no error is raised.
            if (customMonitoringEvents.Count() == 1)
            {
                DataEntities.CustomMonitoringEvents.DeleteObject(customMonitoringEvents.First());
                DataEntities.SaveChanges();
            }
        }

        /// <summary>
        /// Returns true is there is any data available for the given patient between the given time span.
        /// </summary>    
        public bool IsAnyDataAvailable(Guid patientId, DateTime start, DateTime end)
        {
            IQueryable<MonitoringItem> monitoringItems = DataEntities.MonitoringItems.Where(c => c.MonitoringFile.PatientId == patientId && c.Time >= start && c.Time <= end);
            return monitoringItems.Any();
        }

        /// <summary>
        /// Marks the MonitoringFile specified by the given <paramref name="monitoringFileId"/> as deleted and unlinks it from its patient.
        /// </summary>
        public void DeleteMonitoringItemsByMonitoringFileId(Guid monitoringFileId)
        {
            // Despite the name, the samples are kept; only the file is marked as deleted and
            // unlinked.
            DeleteMonitoringItemsByMonitoringFileId(monitoringFileId, false);
        }

        /// <summary>
        /// Marks the MonitoringFile specified by the given <paramref name="monitoringFileId"/> as deleted and, unless <paramref name="leavePatientLink"/> is set, unlinks it from its patient.
        /// </summary>
        public void DeleteMonitoringItemsByMonitoringFileId(Guid monitoringFileId, bool leavePatientLink)
        {
            // Throws when the file is missing or already deleted.
            MonitoringFile monitoringFile = GetMonitoringFileById(monitoringFileId);
            monitoringFile.FileState = MonitoringFileState.Deleted;
            if (!leavePatientLink) monitoringFile.PatientId = null;
            DataEntities.SaveChanges();
        }

        

        /// <summary>
        /// Returns the <see cref="Patient"/> whose most recently started monitoring file was recorded with the specified <paramref name="monitoringDevice"/>.
        /// This is the person that is most likely to be related to the device if we assume people never switch monitoring devices.
        /// </summary>
        public Patient GetPatientByLastUsedMonitoringDevice(MonitoringDevice monitoringDevice)
        {
            if (monitoringDevice == null) return null;
            return GetLastUsedPatientUntilDateByMonitoringDeviceId(monitoringDevice.MonitoringDeviceId, DateTime.UtcNow);
        }

        /// <summary>
        /// Returns the most recently used patient with the given monitoring device. This can be used to identify which patient most recently used the 
        /// given monitoring device id, and by that extension his files are probably related to the given monitoring device. Important: it is of course
        /// possible that in reality another patient used the given monitoring device alot longer and by that has more related monitoring files, than the
        /// monitoring device id reveals. In these cases the found patient is simply wrong, but it is not necessarily a problem, as in context we can say
        /// Device X was recently used and is linked to patient Y. 
        /// </summary>
        /// <param name="probablyLastUsedMonitoringDeviceId"></param>
        /// <param name="untilDate">Only use files started before this date.</param>
        /// <returns></returns>
        public Patient GetLastUsedPatientUntilDateByMonitoringDeviceId(Guid probablyLastUsedMonitoringDeviceId, DateTime untilDate)
        {
            // Only undeleted files with a patient, started strictly before untilDate, newest start
            // first.
            IOrderedQueryable<MonitoringFile> monitoringFiles = DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted
            && c.FileGroup.MonitoringDevice.MonitoringDeviceId == probablyLastUsedMonitoringDeviceId
            && c.MonitoringStartedAt < untilDate
            && c.Patient != null).OrderByDescending(c => c.MonitoringStartedAt);
            if (monitoringFiles.Any())
            {
                return monitoringFiles.First().Patient;
            }
            else
                return null;
        }

        /// <summary>
        /// Is really a <see cref="FileGroup"/> query <em>(usually contains 3 <see cref="MonitoringFile">MonitoringFiles</see>)</em>.
        /// Gets the <see cref="FileGroup"/> of the most recently ended <see cref="MonitoringFile"/> by device id that is assigned to a patient.
        /// Returns null, if no such monitoring file of any <see cref="MonitoringDevice"/> with the specified id exists.
        /// </summary>
        public FileGroup GetFileGroupOfLastMonitoringFileByDeviceId(Guid deviceID)
        {
            // Newest ended file first; null when the device has no undeleted file assigned to a
            // patient.
            IQueryable<FileGroup> fileGroup = DataEntities.MonitoringFiles.Where(c => c.FileState != MonitoringFileState.Deleted
            && c.FileGroup.MonitoringDeviceId == deviceID && c.PatientId != null).OrderByDescending(c => c.MonitoringEndedAt).Select(c => c.FileGroup);
            if (fileGroup.Any())
                return fileGroup.First();
            return null;
        }
    }
}
