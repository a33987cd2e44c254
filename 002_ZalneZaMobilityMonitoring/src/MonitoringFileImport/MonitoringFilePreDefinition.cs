using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalneZa.MobilityMonitoring.UnassignedFiles;

namespace ZalneZa.MobilityMonitoring.MonitoringFileImport
{
    /// <summary>
    /// One monitoring file of the import medium (FilePath is its full path) or one unassigned
    /// file of the database (MonitoringFileId, FilePath is the stored file name), with the
    /// patient it is to be assigned to.
    /// </summary>
    public class MonitoringFilePreDefinition : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private Patient predefinedPatient;
        private bool includeInImport = true;

        public Guid MonitoringFileId { get; set; }
        public string FilePath { get; set; }
        public MonitoringDevicePatientPreDefinition Parent { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string ProtocolVersion { get; set; }
        public byte FileState { get; set; }

        /// <summary>
        /// The file failed the checksum, is a known corrupt file or could not be parsed.
        /// </summary>
        public bool ParseErrorOccurred { get; set; }

        /// <summary>
        /// A wirelessly transmitted file of the same device and name is assigned already; the
        /// import replaces its data.
        /// </summary>
        public bool ImportProblematic { get; set; }

        public DateTime RoundedFrom
        {
            get { return From.RemoveSeconds(); }
        }

        public DateTime RoundedTo
        {
            get { return To.RemoveSeconds(); }
        }

        public Patient PredefinedPatient
        {
            get { return predefinedPatient; }
            set
            {
                predefinedPatient = value;
                RaisePropertyChangedEvent("PredefinedPatient");
                RaiseAssignementPropertiesChangedEvent();
            }
        }

        public bool IncludeInImport
        {
            get { return includeInImport; }
            set
            {
                includeInImport = value;
                RaisePropertyChangedEvent("IncludeInImport");
            }
        }

        /// <summary>
        /// A file can be imported when it was read without error, has a patient, does not overlap
        /// another file of the same patient in this import and the patient has no other data in
        /// its time range.
        /// </summary>
        public bool ImportPossible
        {
            get
            {
                if (ParseErrorOccurred || PredefinedPatient == null)
                    return false;
                if (UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(this))
                    return false;
                return MonitoringFilesImporter.CanDataRangeBeImported(PredefinedPatient.PatientId, From, To, ImportProblematic);
            }
        }

        /// <summary>
        /// An unassigned file can be assigned when it does not overlap another file of the same
        /// patient in the tree and the patient has no data in its time range.
        /// </summary>
        public bool AssignmentPossible
        {
            get
            {
                if (PredefinedPatient == null)
                    return false;
                if (UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(this))
                    return false;
                return MonitoringFilesImporter.CanDataRangeBeImported(PredefinedPatient.PatientId, From, To, false);
            }
        }

        public IEnumerable<Patient> ActivePatients
        {
            get { return PreDefinitionsComboBoxHelper.Instance.ActivePatients; }
        }

        public void RaiseAllPropertyChangedEvents()
        {
            RaisePropertyChangedEvent(string.Empty);
        }

        public void RaiseAssignementPropertiesChangedEvent()
        {
            RaisePropertyChangedEvent("ImportPossible");
            RaisePropertyChangedEvent("ImportProblematic");
            RaisePropertyChangedEvent("AssignmentPossible");
        }

        public void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
