using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZalneZa.MobilityMonitoring.MonitoringFileImport
{
    /// <summary>
    /// One monitoring device in the import and assignment trees, with one patient predefinition
    /// per file group (folder) of that device.
    /// </summary>
    public class MonitoringDevicePreDefinition : INotifyPropertyChanged
    {
        /// <summary>
        /// The device tree currently shown; the overlap check compares against it.
        /// </summary>
        public static List<MonitoringDevicePreDefinition> AllMonitoringDevicePreDefinitions = new List<MonitoringDevicePreDefinition>();

        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<MonitoringDevicePatientPreDefinition> monitoringDevicePatientPreDefinitions = new ObservableCollection<MonitoringDevicePatientPreDefinition>();

        public string DeviceId { get; set; }

        /// <summary>
        /// The last part of the device id, e.g. "0026s" of "021.02.0026s" (the analysis views also read ids written with '_').
        /// </summary>
        public string DeviceIdLastPart
        {
            get
            {
                string[] parts = DeviceId.Split('.', '_');
                return parts[parts.Length - 1];
            }
        }

        public ObservableCollection<MonitoringDevicePatientPreDefinition> MonitoringDevicePatientPreDefinitions
        {
            get { return monitoringDevicePatientPreDefinitions; }
            set
            {
                monitoringDevicePatientPreDefinitions = value;
                RaisePropertyChangedEvent("MonitoringDevicePatientPreDefinitions");
            }
        }

        public void RaiseAllPropertyChangedEvents()
        {
            RaisePropertyChangedEvent(string.Empty);
        }

        public void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
