using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZalneZa.MobilityMonitoring.MonitoringFileImport
{
    /// <summary>
    /// One file group of a device (a folder of the import medium, or a FileGroup of unassigned
    /// files) with the patient its files are to be assigned to.
    /// </summary>
    public class MonitoringDevicePatientPreDefinition : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private Patient predefinedPatient;
        private bool includeInImport = true;

        public MonitoringDevicePreDefinition Parent { get; set; }
        public string DeviceId { get; set; }
        public string FolderPath { get; set; }
        public int FileGroupCounter { get; set; }
        public ObservableCollection<MonitoringFilePreDefinition> MonitoringFilePreDefinitions { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public Patient LastAssignedPatient { get; set; }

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
        /// The patients offered in the patient combo box (see PreDefinitionsComboBoxHelper).
        /// </summary>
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
            RaisePropertyChangedEvent("LastAssignedPatient");
            RaisePropertyChangedEvent("IncludeInImport");
        }

        public void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
