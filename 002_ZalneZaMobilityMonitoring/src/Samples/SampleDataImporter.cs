/*
 * Seeds the database with four sample monitoring devices and four sample patients. It then imports
 * the monitoring files found under a relative sample folder and gives each file the patient whose
 * device id matches. One DataLayer, created in the constructor and released in Dispose, does all
 * the database work, so an instance should be disposed after ImportSampleData. The end of the
 * import is signalled through the importer's static DataImported event. That event sets a private
 * flag, which ImportSampleData polls before its final patient updates and the patient-list
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.MMStringLib;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using ZalneZa.MobilityMonitoring.UnassignedFiles;
using System.Threading;

namespace ZalneZa.MobilityMonitoring.Samples
{
    public class SampleDataImporter : IDisposable
    {
        /// <summary>
        /// Owned by this instance: created in the constructor, used for every read and write in
        /// ImportSampleData, and disposed in Dispose.
        /// </summary>
        DataLayer _dal;
        /// <summary>
        /// Set only by the DataImported handler; ImportSampleData waits on it before touching the
        /// imported patients.
        /// </summary>
        bool sampleFilesImported = false;

        public SampleDataImporter()
        {
            _dal = new DataLayer();
        }

        public void Dispose()
        {
            _dal.Dispose();
        }

        public void ImportSampleData()
        {
            try
            {
                // Read once so all four patient names are looked up in the same culture; each
                // resource string becomes a patient's first name while the last name stays empty.
                String localizationManagerCurrentSystemFormatCultureName = LocalizationManager.CurrentSystemFormatCultureName;

                // Each device gets a fresh Guid key; the DeviceId strings are what the sample file
                // predefinitions are matched against further down.
                MonitoringDevice monitoringDevice1 = new MonitoringDevice { DeviceId = "021.02.0026s", MonitoringDeviceId = Guid.NewGuid() };
                MonitoringDevice monitoringDevice2 = new MonitoringDevice { DeviceId = "999.01.00T3s", MonitoringDeviceId = Guid.NewGuid() };
                MonitoringDevice monitoringDevice3 = new MonitoringDevice { DeviceId = "999.01.0002s", MonitoringDeviceId = Guid.NewGuid() };
                MonitoringDevice monitoringDevice4 = new MonitoringDevice { DeviceId = "099.01.0003s", MonitoringDeviceId = Guid.NewGuid() };
                
                _dal.DataEntities.AddToMonitoringDevices(monitoringDevice1);
                _dal.DataEntities.AddToMonitoringDevices(monitoringDevice2);
                _dal.DataEntities.AddToMonitoringDevices(monitoringDevice3);
                _dal.DataEntities.AddToMonitoringDevices(monitoringDevice4);

                // Devices are saved before the patients are built, and patients are saved before
                // the import begins, so both already exist in the store when the imported files
                // are processed.
                _dal.DataEntities.SaveChanges();

                Patient patient1 = new Patient
                {
                    PatientId = Guid.NewGuid(),
                    Firstname = StringLib.ResourceManager.GetString("SampleData_youngMobilePerson", new CultureInfo(localizationManagerCurrentSystemFormatCultureName)),
                    Lastname = string.Empty,
                    BirthDate = new DateTime(1930, 1, 1),
                    DepartmentId = Configuration.SAMPLE_DEPARTMENT_ID,
                    ShowMobilityToleranceWarning = false,
                    EntryDate = new DateTime(2012, 5, 1),
                    DischargeDate = null
                };
                Patient patient2 = new Patient
                {
                    PatientId = Guid.NewGuid(),
                    Firstname = StringLib.ResourceManager.GetString("SampleData_SeniorMobilePerson", new CultureInfo(localizationManagerCurrentSystemFormatCultureName)),
                    Lastname = string.Empty,
                    BirthDate = new DateTime(1930, 1, 1),
                    DepartmentId = Configuration.SAMPLE_DEPARTMENT_ID,
                    ShowMobilityToleranceWarning = false,
                    EntryDate = new DateTime(2012, 5, 1),
                    DischargeDate = null
                };
                Patient patient3 = new Patient
                {
                    PatientId = Guid.NewGuid(),
                    Firstname = StringLib.ResourceManager.GetString("SampleData_LowerThanAverageMobility", new CultureInfo(localizationManagerCurrentSystemFormatCultureName)),
                    Lastname = string.Empty,
                    BirthDate = new DateTime(1930, 1, 1),
                    DepartmentId = Configuration.SAMPLE_DEPARTMENT_ID,
                    ShowMobilityToleranceWarning = false,
                    EntryDate = new DateTime(2012, 5, 1),
                    DischargeDate = null
                };
                Patient patient4 = new Patient
                {
                    PatientId = Guid.NewGuid(),
                    Firstname = StringLib.ResourceManager.GetString("SampleData_HigherThanAverageMobility", new CultureInfo(localizationManagerCurrentSystemFormatCultureName)),
                    Lastname = string.Empty,
                    BirthDate = new DateTime(1930, 1, 1),
                    DepartmentId = Configuration.SAMPLE_DEPARTMENT_ID,
                    ShowMobilityToleranceWarning = false,
                    EntryDate = new DateTime(2012, 5, 1),
                    DischargeDate = null
                };

                _dal.DataEntities.AddToPatients(patient1);
                _dal.DataEntities.AddToPatients(patient2);
                _dal.DataEntities.AddToPatients(patient3);
                _dal.DataEntities.AddToPatients(patient4);

                _dal.DataEntities.SaveChanges();

                // Relative path, so it resolves against the process's current working directory.
                string sampleFilesPath = "Samples\\InitialPatients";
                                             
                // The importer returns predefinitions nested as device, device-patient and file;
                // the loops below flatten them into one list of file predefinitions.
                var importer = new MonitoringFilesImporter(sampleFilesPath);
                ObservableCollection<MonitoringDevicePreDefinition> monitoringDevicePreDefinitions = importer.GetMonitoringDevicePreDefinitions();

                List<MonitoringFilePreDefinition> monitoringFilePreDefinitions = new List<MonitoringFilePreDefinition>();
                foreach (MonitoringDevicePreDefinition monitoringDevicePreDefinition in monitoringDevicePreDefinitions)
                {
                    foreach (MonitoringDevicePatientPreDefinition monitoringDevicePatientPreDefinition in monitoringDevicePreDefinition.MonitoringDevicePatientPreDefinitions)
                    {
                        // Starts as null so a predefinition whose DeviceId matches none of the
                        // four sample devices is imported with no predefined patient; the four ids
                        // differ, so at most one branch assigns.
                        Patient predefinedPatient = null;
                        if (monitoringDevicePatientPreDefinition.DeviceId == monitoringDevice1.DeviceId) 
                        {
                            predefinedPatient = patient1;
                        }
                        if (monitoringDevicePatientPreDefinition.DeviceId == monitoringDevice2.DeviceId)
                        {
                            predefinedPatient = patient2;
                        }
                        if (monitoringDevicePatientPreDefinition.DeviceId == monitoringDevice3.DeviceId)
                        {
                            predefinedPatient = patient3;
                        }
                        if (monitoringDevicePatientPreDefinition.DeviceId == monitoringDevice4.DeviceId)
                        {
                            predefinedPatient = patient4;
                        }

                        // The patient is set on the device-patient level and copied onto each of
                        // its files, because only the flattened file list is handed to the import.
                        monitoringDevicePatientPreDefinition.PredefinedPatient = predefinedPatient;
                        foreach (MonitoringFilePreDefinition monitoringFilePreDefinition in monitoringDevicePatientPreDefinition.MonitoringFilePreDefinitions)
                        {
                            monitoringFilePreDefinition.PredefinedPatient = predefinedPatient;
                            monitoringFilePreDefinitions.Add(monitoringFilePreDefinition);
                        }
                    }
                }

                // Subscribed before the import starts so the completion event cannot be missed.
                MonitoringFilesImporter.DataImported += MonitoringFilesImporter_DataImported;
                MonitoringFilesImporter.ImportMonitoringFiles(monitoringFilePreDefinitions);
                // Blocks the calling thread, checking every 100 ms, until the handler sets the
                // flag; the patient updates below need the imported data to be in place.
                while (!sampleFilesImported)
                {
                    Thread.Sleep(100);
                }
                
                // Each patient is re-read through the DataLayer and its flag cleared, so the
                // sample patients are not shown as carrying new data after the import; the single
                // SaveChanges below persists all four.
                _dal.GetPatientByPatientId(patient1.PatientId).ContainsNewData = false;
                _dal.GetPatientByPatientId(patient2.PatientId).ContainsNewData = false;
                _dal.GetPatientByPatientId(patient3.PatientId).ContainsNewData = false;
                _dal.GetPatientByPatientId(patient4.PatientId).ContainsNewData = false;

                _dal.SaveChanges();

                // Refreshes the patient list control held in Configuration.
                Configuration.PatientListControl.DisplayPatients(false);
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer one;
                // the exception is not rethrown, so the caller sees no error.
                String message = ex.Message;
                if (ex.InnerException != null)
                    message = ex.InnerException.Message;
                Logger.Log(LogType.DbInstallError, "Error installing sample data: " + message);
            }
        }

        /// <summary>
        /// Handler for the static importer event; its arguments are not read, only completion is
        /// recorded.
        /// </summary>
        void MonitoringFilesImporter_DataImported(object sender, DataImportedEventArgs e)
        {
            sampleFilesImported = true;
        }
    }
}
