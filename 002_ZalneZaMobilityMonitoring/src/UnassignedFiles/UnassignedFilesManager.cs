/*
 * Tracks monitoring files not yet assigned to a patient and prepares them for assignment in the
 * UI. A dispatcher timer periodically checks the database and toggles the visibility of the
 * unassigned-files button, with each tick serialized by a static mutex.
 * GetUnassignedFilesPreDefinitions builds, for one device, a tree of device, file-group and file
 * predefinitions with time ranges. It stores that tree in the shared static
 * MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions list. The overlap check and the
 * two update methods walk that shared list, so they reflect whatever
 * GetUnassignedFilesPreDefinitions last built.
 */
using System;
using System.Windows.Threading;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using ZalneZa.MobilityMonitoring.UnassignedFiles;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using System.Threading;
using System.Windows;
using System.Data;
using System.Data.Entity;
using System.IO.Packaging;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.UnassignedFiles
{
    public class UnassignedFilesManager
    {
        static DateTime checkForUnassignedFilesOccurredAt = DateTime.MinValue;
        /// <summary>
        /// Held for the whole of one tick; WaitOne is called without a timeout, so a tick waits
        /// until any current holder releases it.
        /// </summary>
        private static Mutex isCurrentlyHandlingAssignements = new Mutex();
        private static DateTime assignUnassignedFilesWindowLastShown = DateTime.MinValue;

        /// <summary>
        /// The timer is created on the calling thread's dispatcher and its ticks run there; the
        /// interval is a whole number of seconds read from the settings.
        /// </summary>
        public static void InitializeUnassignedFilesManagementTimer()
        {
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, Configuration.Settings.checkForUnassignedFilesIntervalSeconds);
            dispatcherTimer.Tick += checkForUnassignedFilesTimer_Tick;
            dispatcherTimer.Start();
        }

        private static void checkForUnassignedFilesTimer_Tick(object sender, EventArgs e)
        {
            // WaitOne() without a timeout returns true once the mutex is acquired, so the check
            // runs each time the mutex is obtained.
            if (isCurrentlyHandlingAssignements.WaitOne())
            {
                try
                {
                    UnassignedFilesManager.CheckForUnassignedFiles(false);
                }
                catch (Exception ex)
                {
                    // Any failure during the check is fatal: the error is shown and the process
                    // exits with code -1, so the release below is reached only on success.
                    Logger.ShowFatalError(null, ex);
                    Environment.Exit(-1);
                }
                isCurrentlyHandlingAssignements.ReleaseMutex();
            }
        }

        public static void CheckForUnassignedFiles(bool showMessages)
        {
            CheckUnassignedFilesButtonVisability();
        }

        /// <summary>
        /// Opens a short-lived DataLayer per call. The button is shown when at least one unassigned
        /// file exists and collapsed otherwise, so it then takes no layout space.
        /// </summary>
        public static void CheckUnassignedFilesButtonVisability()
        {
            using (DataLayer dal = new DataLayer())
            {
                if (dal.GetUnassignedMonitoringFiles().Count > 0)
                    Configuration.UnassignedFilesButton.Visibility = Visibility.Visible;
                else
                    Configuration.UnassignedFilesButton.Visibility = Visibility.Collapsed;
            }
        }

        public ObservableCollection<MonitoringDevicePreDefinition> GetDevicesWithUnassignedFiles()
        {
            using (DataLayer dal = new DataLayer())
            {
                ObservableCollection<MonitoringDevicePreDefinition> retVal = new ObservableCollection<MonitoringDevicePreDefinition>();

                List<MonitoringFile> monitoringFiles = dal.GetUnassignedMonitoringFiles();
                // Files are reduced to their distinct file groups, then to each group's device,
                // ordered by the third dot-separated part of DeviceId compared as a string. For
                // example "a.b.c" sorts by "c". A DeviceId with fewer than two dots makes the
                // index throw.
                List<MonitoringDevice> monitoringDevices = monitoringFiles.Select(c => c.FileGroup).Distinct().Select(m => m.MonitoringDevice).OrderBy(d => d.DeviceId.Split('.')[2]).ToList();
                foreach (MonitoringDevice monitoringDevice in monitoringDevices)
                {
                    // Several groups can share a device, so a device already added by DeviceId is
                    // skipped, keeping one entry per device in sorted order.
                    if (!retVal.Any(m => m.DeviceId == monitoringDevice.DeviceId))
                        retVal.Add(new MonitoringDevicePreDefinition { DeviceId = monitoringDevice.DeviceId });
                }                
                return retVal;
            }
        }

        /// <summary>
        /// Only groups of the given device are kept, so the result holds at most one device
        /// predefinition, with one device-patient predefinition per file group. The result replaces
        /// the content of the shared static list before it is returned.
        /// </summary>
        public ObservableCollection<MonitoringDevicePreDefinition> GetUnassignedFilesPreDefinitions(string deviceId)
        {
            using (DataLayer dal = new DataLayer())
            {
                ObservableCollection<MonitoringDevicePreDefinition> retVal = new ObservableCollection<MonitoringDevicePreDefinition>();

                List<MonitoringFile> monitoringFiles = dal.GetUnassignedMonitoringFiles();
                List<FileGroup> fileGroups = monitoringFiles.Select(c => c.FileGroup).Distinct().Where(m => m.MonitoringDevice.DeviceId == deviceId).ToList();
                foreach (FileGroup currentFileGroupe in fileGroups)
                {
                    MonitoringDevicePreDefinition monitoringDevicePreDefinition = null;
                    // Finds the existing entry for this device so later groups attach to the same
                    // device predefinition instead of creating another.
                    IEnumerable<MonitoringDevicePreDefinition> sameMonitoringDevice = retVal.Where(c => c.DeviceId == currentFileGroupe.MonitoringDevice.DeviceId);
                    if (sameMonitoringDevice.Any())
                    {
                        monitoringDevicePreDefinition = sameMonitoringDevice.First();
                    }
                    else
                    {
                        monitoringDevicePreDefinition = new MonitoringDevicePreDefinition { DeviceId = currentFileGroupe.MonitoringDevice.DeviceId, MonitoringDevicePatientPreDefinitions = new ObservableCollection<MonitoringDevicePatientPreDefinition>() };
                        retVal.Add(monitoringDevicePreDefinition);
                    }
                    
                    // From and To start at the extremes so the first file's times always replace
                    // them; the question-mark patient marks the group as not yet assigned.
                    MonitoringDevicePatientPreDefinition currentMonitoringDevicePatientPredefinition = new MonitoringDevicePatientPreDefinition { Parent = monitoringDevicePreDefinition, DeviceId = currentFileGroupe.MonitoringDevice.DeviceId, MonitoringFilePreDefinitions = new ObservableCollection<MonitoringFilePreDefinition>(), From = DateTime.MaxValue, To = DateTime.MinValue, PredefinedPatient = new Patient { PatientId = PreDefinitionsComboBoxHelper.QuestionMarkId } };
                    monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions.Add(currentMonitoringDevicePatientPredefinition);

                    DateTime lowestDate = DateTime.MaxValue;
                    DateTime highestDate = DateTime.MinValue;
                    List<MonitoringFilePreDefinition> monitoringFilePreDefintionsLocalList = new List<MonitoringFilePreDefinition>();
                    foreach (MonitoringFile monitoringFile in currentFileGroupe.MonitoringFiles)
                    {
                        DateTime fileFrom;
                        // A file's range comes from its first and last monitoring items; if either
                        // lookup throws, the start or end time recorded on the file is used
                        // instead.
                        try
                        {
                            fileFrom = dal.GetFirstMonitoringItemTimeOfFile(monitoringFile.MonitoringFileId);
                        }
                        catch (Exception)
                        {
                            fileFrom = monitoringFile.MonitoringStartedAt;
                        }
                        DateTime fileTo;
                        try
                        {
                            fileTo = dal.GetLastMonitoringItemTimeOfFile(monitoringFile.MonitoringFileId);
                        }
                        catch (Exception)
                        {
                            fileTo = monitoringFile.MonitoringEndedAt;
                        }
                        // The group's range is the earliest start and latest end over its files:
                        // files at 08:00–10:00 and 09:00–12:00 give 08:00–12:00. A group with no
                        // files keeps MaxValue and MinValue.
                        if (lowestDate > fileFrom)
                            lowestDate = fileFrom;
                        if (highestDate < fileTo)
                            highestDate = fileTo;
                        monitoringFilePreDefintionsLocalList.Add(new MonitoringFilePreDefinition { MonitoringFileId = monitoringFile.MonitoringFileId, FilePath = monitoringFile.FileName, Parent = currentMonitoringDevicePatientPredefinition, From = fileFrom, To = fileTo, IncludeInImport = true, PredefinedPatient = new Patient { PatientId = PreDefinitionsComboBoxHelper.QuestionMarkId }, ProtocolVersion = monitoringFile.ProtocolVersion, FileState=monitoringFile.FileState });
                    }
                    currentMonitoringDevicePatientPredefinition.From = lowestDate;
                    currentMonitoringDevicePatientPredefinition.To = highestDate;
                    // Uses the group's final From, so the lookup returns the patient last used on
                    // this device up to the start of the group's earliest file.
                    currentMonitoringDevicePatientPredefinition.LastAssignedPatient = dal.GetLastUsedPatientUntilDateByMonitoringDeviceId(currentFileGroupe.MonitoringDevice.MonitoringDeviceId, currentMonitoringDevicePatientPredefinition.From);
                    // Files are added newest first by start time.
                    foreach (MonitoringFilePreDefinition currentFileDef in monitoringFilePreDefintionsLocalList.OrderByDescending(m => m.From))
                        currentMonitoringDevicePatientPredefinition.MonitoringFilePreDefinitions.Add(currentFileDef);
                }
                // Each device's children are replaced by a new collection sorted newest first, so
                // the collection object itself changes, not just its order.
                foreach (MonitoringDevicePreDefinition currentMonitoringDevicePreDefinition in retVal)
                    currentMonitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions = new ObservableCollection<MonitoringDevicePatientPreDefinition>(currentMonitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions.OrderByDescending(c => c.From));
                // reduce LastAssignedPatient count to 1
                foreach (MonitoringDevicePreDefinition currentMonitoringDevicePreDef in retVal)
                {
                    // Picks the group with the earliest From, the only one that keeps
                    // LastAssignedPatient. Every device predefinition in retVal got a child when
                    // it was created, so First has an element.
                    MonitoringDevicePatientPreDefinition lastOfThisList = currentMonitoringDevicePreDef.MonitoringDevicePatientPreDefinitions.OrderBy(c => c.From).First();
                    foreach (MonitoringDevicePatientPreDefinition currentMonitoringDevicePatientPreDef in currentMonitoringDevicePreDef.MonitoringDevicePatientPreDefinitions)
                    {
                        if (currentMonitoringDevicePatientPreDef != lastOfThisList)
                            currentMonitoringDevicePatientPreDef.LastAssignedPatient = null;
                    }

                }

                // The shared static list is cleared and refilled rather than replaced, so code
                // holding a reference to it sees the new content.
                MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.Clear();
                MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.AddRange(retVal);
                
                return retVal;    
            }
        }

        /// <summary>
        /// Returns true when another file assigned to the same real patient overlaps this file's
        /// rounded time range. Files marked with the question-mark or different-patient ids never
        /// conflict. Reads only the shared static list built by GetUnassignedFilesPreDefinitions.
        /// </summary>
        public static bool IsFileTimeCuttingAnotherFileTime(MonitoringFilePreDefinition monitoringFilePreDefinition)
        {
            if (monitoringFilePreDefinition.PredefinedPatient.PatientId == PreDefinitionsComboBoxHelper.DiffrentPatientSignId || monitoringFilePreDefinition.PredefinedPatient.PatientId == PreDefinitionsComboBoxHelper.QuestionMarkId)
                return false;
            
            List<MonitoringFilePreDefinition> monitoringFilePreDefinitions = new List<MonitoringFilePreDefinition>();
            foreach (MonitoringDevicePreDefinition currentMonitoringDevicePreDefinition in MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions)
                foreach (MonitoringDevicePatientPreDefinition currentMonitoringDevicePatientPreDefinition in currentMonitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions)
                    foreach (MonitoringFilePreDefinition currentMonitoringFilePreDefinition in currentMonitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions.Where(c => c.PredefinedPatient != null))
                    {
                        monitoringFilePreDefinitions.Add(currentMonitoringFilePreDefinition);
                    }
            foreach (MonitoringFilePreDefinition currentMonitoringFilePreDefinition in monitoringFilePreDefinitions)
            {
                // The file itself is recognised by its path and skipped.
                if (monitoringFilePreDefinition.FilePath == currentMonitoringFilePreDefinition.FilePath)
                    continue;
                if (monitoringFilePreDefinition.PredefinedPatient.PatientId != currentMonitoringFilePreDefinition.PredefinedPatient.PatientId)
                    continue;

                // A conflict is found when this file's start lies in the other's [From, To) or its
                // end lies in (From, To]. For example, 10:00–12:00 against 11:00–13:00 matches on
                // the end, while 10:00–11:00 against 11:00–12:00 only touches and does not match.
                if (((monitoringFilePreDefinition.RoundedFrom >= currentMonitoringFilePreDefinition.RoundedFrom && monitoringFilePreDefinition.RoundedFrom < currentMonitoringFilePreDefinition.RoundedTo) ||
                    (monitoringFilePreDefinition.RoundedTo > currentMonitoringFilePreDefinition.RoundedFrom && monitoringFilePreDefinition.RoundedTo <= currentMonitoringFilePreDefinition.RoundedTo)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Raises change notifications for the assignment properties and PredefinedPatient on every
        /// device-patient and file predefinition in the shared list, so bound views re-read them.
        /// Any exception ends the walk without a message.
        /// </summary>
        public static void UpdatePredefinedPatientsData()
        {
            try
            {
                foreach (MonitoringDevicePreDefinition currentMonitoringDevicePreDefinition in MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions)
                    foreach (MonitoringDevicePatientPreDefinition currentMonitoringDevicePatientPreDefinition in currentMonitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions)
                    {
                        currentMonitoringDevicePatientPreDefinition.RaiseAssignementPropertiesChangedEvent();
                        currentMonitoringDevicePatientPreDefinition.RaisePropertyChangedEvent("PredefinedPatient");
                        foreach (MonitoringFilePreDefinition currentMonitoringFilePreDefinition in currentMonitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                        {
                            currentMonitoringFilePreDefinition.RaiseAssignementPropertiesChangedEvent();
                            currentMonitoringFilePreDefinition.RaisePropertyChangedEvent("PredefinedPatient");
                        }
                    }
            }
            catch { }
        }

        /// <summary>
        /// Same walk as UpdatePredefinedPatientsData, but it raises only ActivePatients.
        /// </summary>
        public static void UpdateActivePatientsData()
        {
            try
            {
                foreach (MonitoringDevicePreDefinition currentMonitoringDevicePreDefinition in MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions)
                    foreach (MonitoringDevicePatientPreDefinition currentMonitoringDevicePatientPreDefinition in currentMonitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions)
                    {
                        currentMonitoringDevicePatientPreDefinition.RaisePropertyChangedEvent("ActivePatients");
                        foreach (MonitoringFilePreDefinition currentMonitoringFilePreDefinition in currentMonitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                        {
                            currentMonitoringFilePreDefinition.RaisePropertyChangedEvent("ActivePatients");
                        }
                    }
            }
            catch { }
        }
    }
}
