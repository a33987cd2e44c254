using System;
using System.ComponentModel;
using ZalneZa.MobilityMonitoring.Extensions;

namespace ZalneZa.MobilityMonitoring.LiveView
{
    /// <summary>
    /// One tile of the live view: a recently connected monitoring device, the patient of its most
    /// recent data and that data's alarm and error state.
    /// </summary>
    public class LiveViewDevice : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Guid MonitoringDeviceId { get; private set; }
        public string DeviceId { get; private set; }
        public Nullable<byte> ConnectionQuality { get; private set; }
        public Patient Patient { get; private set; }
        public MonitoringItem MostRecentMonitoringItem { get; private set; }

        public string PatientName_ForSorting
        {
            get { return (Patient.Lastname + " " + Patient.Firstname).Trim(); }
        }

        /// <summary>
        /// The most recent data carries a bed exit or mobility alert.
        /// </summary>
        public bool IsAlarmActive
        {
            get { return MostRecentMonitoringItem != null && (MostRecentMonitoringItem.BedExit_Alert != 0 || MostRecentMonitoringItem.Mobility_Alert != 0); }
        }

        /// <summary>
        /// The device has no connection, or its most recent data carries a device error code
        /// (see DeviceErrors).
        /// </summary>
        public bool IsErrorActive
        {
            get { return ConnectionQuality == MonitoringDeviceConnectionQuality.NotConnected || (MostRecentMonitoringItem != null && MostRecentMonitoringItem.System_Error != 0); }
        }

        public LiveViewDevice(MonitoringDevice monitoringDevice)
        {
            MonitoringDeviceId = monitoringDevice.MonitoringDeviceId;
        }

        public void Update(MonitoringDevice monitoringDevice, Patient patient, MonitoringItem mostRecentMonitoringItem)
        {
            DeviceId = monitoringDevice.DeviceId;
            ConnectionQuality = monitoringDevice.ConnectionQuality;
            Patient = patient;
            MostRecentMonitoringItem = mostRecentMonitoringItem;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
