using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.MMStringLib;
using ZalneZa.MobilityMonitoring.UnassignedFiles;

[assembly: InternalsVisibleTo("MobilityMonitoring.Tests")]

namespace ZalneZa.MobilityMonitoring.MonitoringFileImport
{
    /// <summary>
    /// Reads the monitoring files of an import medium and imports them for the chosen patients.
    /// Layout of the medium (import path): one folder per monitoring device, named by its device
    /// id (e.g. "021.02.0026s"), in it one folder per file group, named by the group counter
    /// (e.g. "1"), in it the .mob files of that group (see MonitoringFileContent).
    /// </summary>
    public class MonitoringFilesImporter
    {
        /// <summary>
        /// Raised on the import thread once ImportMonitoringFiles has ended.
        /// </summary>
        public static event EventHandler<DataImportedEventArgs> DataImported;

        // Progress of the running import, polled by ImportDataProgressBarWindow.
        public static double MinValue = 0;
        public static double MaxValue = 1;
        public static double CurrentValue = 0;

        private string importPath;

        public MonitoringFilesImporter(string importPath)
        {
            this.importPath = importPath;
        }

        /// <summary>
        /// Groups the files of the import path into device / file group / file predefinitions,
        /// leaves out files that are imported already, and suggests for each group the patient
        /// who used the device last (if still active).
        /// </summary>
        public ObservableCollection<MonitoringDevicePreDefinition> GetMonitoringDevicePreDefinitions()
        {
            ObservableCollection<MonitoringDevicePreDefinition> retVal = ReadMonitoringDevicePreDefinitions();

            using (DataLayer dal = new DataLayer())
            {
                foreach (MonitoringDevicePreDefinition monitoringDevicePreDefinition in retVal.ToList())
                {
                    MonitoringDevice monitoringDevice = dal.GetMonitoringDeviceByName(monitoringDevicePreDefinition.DeviceId);
                    foreach (MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinition in monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions.ToList())
                    {
                        foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions.ToList())
                        {
                            string fileName = Path.GetFileName(monitoringFilePreDefinition.FilePath);
                            if (dal.ContainsMonitoringFile(monitoringDevicePreDefinition.DeviceId, fileName, true))
                                monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions.Remove(monitoringFilePreDefinition);
                            else
                                monitoringFilePreDefinition.ImportProblematic = dal.GetPreexistigWirelesssMonitoringFile(monitoringDevicePreDefinition.DeviceId, fileName).Any();
                        }
                        if (monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions.Count == 0)
                        {
                            monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions.Remove(monitoringDevicePatientPreDefinition);
                            continue;
                        }

                        if (monitoringDevice != null)
                            monitoringDevicePatientPreDefinition.LastAssignedPatient = dal.GetLastUsedPatientUntilDateByMonitoringDeviceId(monitoringDevice.MonitoringDeviceId, monitoringDevicePatientPreDefinition.From);
                        if (monitoringDevicePatientPreDefinition.LastAssignedPatient != null && monitoringDevicePatientPreDefinition.LastAssignedPatient.Active())
                        {
                            monitoringDevicePatientPreDefinition.PredefinedPatient = monitoringDevicePatientPreDefinition.LastAssignedPatient;
                            foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                                monitoringFilePreDefinition.PredefinedPatient = monitoringDevicePatientPreDefinition.LastAssignedPatient;
                        }
                    }
                    if (monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions.Count == 0)
                        retVal.Remove(monitoringDevicePreDefinition);
                }
            }

            MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.Clear();
            MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.AddRange(retVal);
            return retVal;
        }

        /// <summary>
        /// The file part of GetMonitoringDevicePreDefinitions: reads every .mob file of the import
        /// path for its time range. A file that fails to read is kept with ParseErrorOccurred set.
        /// Devices are ordered by the last part of their id, groups and files newest first.
        /// </summary>
        internal ObservableCollection<MonitoringDevicePreDefinition> ReadMonitoringDevicePreDefinitions()
        {
            List<MonitoringDevicePreDefinition> monitoringDevicePreDefinitions = new List<MonitoringDevicePreDefinition>();
            foreach (string deviceFolder in GetSubFolders(importPath))
            {
                MonitoringDevicePreDefinition monitoringDevicePreDefinition = new MonitoringDevicePreDefinition { DeviceId = Path.GetFileName(deviceFolder) };
                List<MonitoringDevicePatientPreDefinition> groups = new List<MonitoringDevicePatientPreDefinition>();
                foreach (string groupFolder in GetSubFolders(deviceFolder))
                {
                    int fileGroupCounter;
                    if (!int.TryParse(Path.GetFileName(groupFolder), out fileGroupCounter))
                        continue;
                    string[] filePaths = Directory.GetFiles(groupFolder, "*.mob");
                    if (filePaths.Length == 0)
                        continue;

                    MonitoringDevicePatientPreDefinition group = new MonitoringDevicePatientPreDefinition { Parent = monitoringDevicePreDefinition, DeviceId = monitoringDevicePreDefinition.DeviceId, FolderPath = groupFolder, FileGroupCounter = fileGroupCounter, From = DateTime.MaxValue, To = DateTime.MinValue };
                    List<MonitoringFilePreDefinition> files = new List<MonitoringFilePreDefinition>();
                    foreach (string filePath in filePaths)
                    {
                        MonitoringFilePreDefinition file = new MonitoringFilePreDefinition { FilePath = filePath, Parent = group, IncludeInImport = true, FileState = MonitoringFileState.Completed };
                        try
                        {
                            MonitoringFileContent content = MonitoringFileContent.Read(filePath);
                            file.From = content.From;
                            file.To = content.To;
                            file.ProtocolVersion = content.ProtocolVersion;
                            if (group.From > file.From)
                                group.From = file.From;
                            if (group.To < file.To)
                                group.To = file.To;
                        }
                        catch (Exception)
                        {
                            file.ParseErrorOccurred = true;
                            file.From = file.To = File.GetLastWriteTimeUtc(filePath);
                        }
                        files.Add(file);
                    }
                    if (group.From > group.To)
                        group.From = group.To = files[0].From;
                    group.MonitoringFilePreDefinitions = new ObservableCollection<MonitoringFilePreDefinition>(files.OrderByDescending(c => c.From));
                    groups.Add(group);
                }
                if (groups.Count == 0)
                    continue;
                monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions = new ObservableCollection<MonitoringDevicePatientPreDefinition>(groups.OrderByDescending(c => c.From));
                monitoringDevicePreDefinitions.Add(monitoringDevicePreDefinition);
            }
            return new ObservableCollection<MonitoringDevicePreDefinition>(monitoringDevicePreDefinitions.OrderBy(c => c.DeviceIdLastPart));
        }

        /// <summary>
        /// Sub folders of a folder; folders that can't be read (e.g. "System Volume Information")
        /// count as empty.
        /// </summary>
        private static string[] GetSubFolders(string folder)
        {
            try
            {
                return Directory.GetDirectories(folder).OrderBy(c => c).ToArray();
            }
            catch (UnauthorizedAccessException)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Deletes the given files from the import medium, then the group and device folders
        /// left empty.
        /// </summary>
        public void ClearUsbStick(List<string> filePaths)
        {
            foreach (string filePath in filePaths)
            {
                try
                {
                    File.Delete(filePath);
                    string groupFolder = Path.GetDirectoryName(filePath);
                    if (!Directory.EnumerateFileSystemEntries(groupFolder).Any())
                        Directory.Delete(groupFolder);
                    string deviceFolder = Path.GetDirectoryName(groupFolder);
                    if (!Directory.EnumerateFileSystemEntries(deviceFolder).Any())
                        Directory.Delete(deviceFolder);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogType.MonitoringFileImportError, "Error clearing " + filePath + " from the USB stick: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Looks for a removable drive holding monitoring files; isFromUsbStick tells the import
        /// window it may offer to clear the stick afterwards. Without one, a folder can be chosen
        /// if the settings allow import from disk. Returns null when the folder choice is
        /// cancelled and an empty string when nothing was found.
        /// </summary>
        public static string GetDataPath(out bool isFromUsbStick)
        {
            isFromUsbStick = false;
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(c => c.DriveType == DriveType.Removable && c.IsReady))
            {
                string root = drive.RootDirectory.FullName;
                if (GetSubFolders(root).Any(d => GetSubFolders(d).Any(g => Directory.GetFiles(g, "*.mob").Length > 0)))
                {
                    isFromUsbStick = true;
                    return root;
                }
            }

            bool allowImportFromDisk;
            using (DataLayer dal = new DataLayer())
            {
                allowImportFromDisk = dal.Settings.AllowImportFromDisk;
            }
            if (!allowImportFromDisk)
                return string.Empty;

            using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return null;
                return folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// True when the patient has no monitoring data between from and to. With
        /// ignoreWirelessData, data of wirelessly transmitted files does not count: an imported
        /// file replaces the wireless file of the same name.
        /// </summary>
        public static bool CanDataRangeBeImported(Guid patientId, DateTime from, DateTime to, bool ignoreWirelessData)
        {
            using (DataLayer dal = new DataLayer())
            {
                if (!ignoreWirelessData)
                    return !dal.IsAnyDataAvailable(patientId, from, to);
                return !dal.DataEntities.MonitoringItems.Any(c => c.MonitoringFile.PatientId == patientId && !c.MonitoringFile.CreatedWireless && c.MonitoringFile.FileState != MonitoringFileState.Deleted && c.Time >= from && c.Time <= to);
            }
        }

        /// <summary>
        /// Starts the import of the given files on a background thread and returns at once.
        /// DataImported is raised on that thread when all files are done.
        /// </summary>
        public static void ImportMonitoringFiles(List<MonitoringFilePreDefinition> monitoringFilePreDefinitions)
        {
            MinValue = 0;
            MaxValue = monitoringFilePreDefinitions.Count;
            CurrentValue = 0;
            Guid userId = Configuration.CurrentlyLoggedInUserId;

            Thread importThread = new Thread(() => ImportMonitoringFilesThreaded(monitoringFilePreDefinitions, userId));
            importThread.IsBackground = true;
            importThread.Start();
        }

        private static void ImportMonitoringFilesThreaded(List<MonitoringFilePreDefinition> monitoringFilePreDefinitions, Guid userId)
        {
            List<string> importedFilePaths = new List<string>();
            List<string> failedFilePaths = new List<string>();
            foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringFilePreDefinitions)
            {
                try
                {
                    if (ImportMonitoringFile(monitoringFilePreDefinition, userId))
                        importedFilePaths.Add(monitoringFilePreDefinition.FilePath);
                    else
                        failedFilePaths.Add(monitoringFilePreDefinition.FilePath);
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    if (ex.InnerException != null)
                        message = ex.InnerException.Message;
                    Logger.Log(LogType.MonitoringFileImportError, "Error importing " + monitoringFilePreDefinition.FilePath + ": " + message);
                    failedFilePaths.Add(monitoringFilePreDefinition.FilePath);
                }
                CurrentValue++;
            }

            EventHandler<DataImportedEventArgs> handler = DataImported;
            if (handler != null)
                handler(null, new DataImportedEventArgs { ImportSuccessfull = importedFilePaths.Count > 0, SuccessfullyImportedFilePaths = importedFilePaths });

            if (failedFilePaths.Count > 0)
                MessageBox.Show(StringLib.MonitoringFilesImporter_errorImportingFileMessage + Environment.NewLine + string.Join(Environment.NewLine, failedFilePaths), StringLib.MonitoringFilesImporter_errorImportingFileCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Imports one file for its predefined patient. A file imported before is skipped (true);
        /// a file whose time range overlaps other data of the patient is refused (false). A
        /// wirelessly transmitted file of the same device and name is replaced.
        /// </summary>
        private static bool ImportMonitoringFile(MonitoringFilePreDefinition monitoringFilePreDefinition, Guid userId)
        {
            MonitoringFileContent content = MonitoringFileContent.Read(monitoringFilePreDefinition.FilePath);
            string deviceId = monitoringFilePreDefinition.Parent.DeviceId;
            string fileName = Path.GetFileName(monitoringFilePreDefinition.FilePath);
            Guid patientId = monitoringFilePreDefinition.PredefinedPatient.PatientId;

            using (DataLayer dal = new DataLayer())
            {
                if (dal.ContainsMonitoringFile(deviceId, fileName, true))
                {
                    Logger.Log(LogType.MonitoringFileImport, "Monitoring file " + deviceId + "/" + fileName + " was imported before.");
                    return true;
                }

                List<MonitoringFile> wirelessMonitoringFiles = dal.GetPreexistigWirelesssMonitoringFile(deviceId, fileName);
                if (UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(monitoringFilePreDefinition)
                    || !CanDataRangeBeImported(patientId, content.From, content.To, wirelessMonitoringFiles.Count > 0))
                {
                    Logger.Log(LogType.MonitoringFileImportError, "Monitoring file " + monitoringFilePreDefinition.FilePath + " not imported: the patient has other data from " + content.From + " to " + content.To + ".");
                    return false;
                }

                foreach (MonitoringFile wirelessMonitoringFile in wirelessMonitoringFiles)
                {
                    wirelessMonitoringFile.FileState = MonitoringFileState.Deleted;
                    wirelessMonitoringFile.PatientId = null;
                }

                MonitoringDevice monitoringDevice = dal.GetMonitoringDeviceByName(deviceId);
                if (monitoringDevice == null)
                {
                    monitoringDevice = new MonitoringDevice { MonitoringDeviceId = Guid.NewGuid(), DeviceId = deviceId };
                    dal.DataEntities.AddToMonitoringDevices(monitoringDevice);
                }
                FileGroup fileGroup = dal.GetMonitoringDeviceByGroupeCounterAndMonitoringDeviceId(monitoringDevice.MonitoringDeviceId, monitoringFilePreDefinition.Parent.FileGroupCounter);
                if (fileGroup == null)
                {
                    fileGroup = new FileGroup { FileGroupId = Guid.NewGuid(), FileGroupCounter = monitoringFilePreDefinition.Parent.FileGroupCounter, MonitoringDeviceId = monitoringDevice.MonitoringDeviceId };
                    dal.DataEntities.AddToFileGroups(fileGroup);
                }

                MonitoringFile monitoringFile = new MonitoringFile
                {
                    MonitoringFileId = Guid.NewGuid(),
                    UserId = userId,
                    PatientId = patientId,
                    MonitoringStartedAt = content.From,
                    MonitoringEndedAt = content.To,
                    DeviceConfig = content.DeviceConfig,
                    SoftwareVersion = content.SoftwareVersion,
                    ProtocolVersion = content.ProtocolVersion,
                    FileName = fileName,
                    LastCheckedItemCounter = content.MonitoringItems.Last().Counter,
                    FileState = MonitoringFileState.Completed,
                    CreatedWireless = false,
                    FileGroupId = fileGroup.FileGroupId
                };
                dal.DataEntities.AddToMonitoringFiles(monitoringFile);
                foreach (MonitoringItem monitoringItem in content.MonitoringItems)
                {
                    monitoringItem.MonitoringFileId = monitoringFile.MonitoringFileId;
                    dal.DataEntities.AddToMonitoringItems(monitoringItem);
                }

                dal.GetPatientByPatientId(patientId).ContainsNewData = true;
                dal.SaveChanges();
            }
            Logger.Log(LogType.MonitoringFileImport, "Monitoring file " + monitoringFilePreDefinition.FilePath + " imported.");
            return true;
        }
    }
}
