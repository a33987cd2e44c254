using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.LiveView
{
    /// <summary>
    /// Keeps the live view up to date: one tile per recently connected device with a patient,
    /// an error overlay when no single wireless server is online or it has no receiver, and the
    /// alarm and error counts of the live view toolbar button.
    /// </summary>
    public static class LiveViewManager
    {
        private const int updateLiveViewIntervalSeconds = 10;

        private static ObservableCollection<LiveViewDevice> liveViewDevices = new ObservableCollection<LiveViewDevice>();

        public static void InitializeLiveViewTimer()
        {
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, updateLiveViewIntervalSeconds);
            dispatcherTimer.Tick += liveViewTimer_Tick;
            dispatcherTimer.Start();
        }

        private static void liveViewTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateLiveView();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (ex.InnerException != null)
                    message = ex.InnerException.Message;
                Logger.Log(LogType.LiveViewError, "Error updating the live view: " + message);
            }
        }

        public static void UpdateLiveView()
        {
            using (DataLayer dal = new DataLayer())
            {
                // wireless server and receiver state
                string errorText = null;
                string statusText = null;
                List<WirelessServer> wirelessServers = dal.GetAllWirelessServers();
                List<WirelessServer> onlineWirelessServers = wirelessServers.Where(c => c.IsOnline()).ToList();
                if (wirelessServers.Count == 0)
                {
                    errorText = StringLib.LiveViewErrorMessage_NoServerActive;
                    statusText = StringLib.LiveViewErrorStatus_ServersCount.Replace("{count}", "0");
                }
                else if (onlineWirelessServers.Count == 0)
                {
                    errorText = StringLib.LiveViewErrorMessage_ServerNotRunning;
                    statusText = StringLib.LiveViewErrorStatus_ServersCount.Replace("{count}", "0");
                }
                else if (onlineWirelessServers.Count > 1)
                {
                    errorText = StringLib.LiveViewErrorMessage_TooManyServers;
                    statusText = StringLib.LiveViewErrorStatus_ServersCount.Replace("{count}", onlineWirelessServers.Count.ToString());
                }
                else if (!dal.Settings.SuppressReceiverErrors && dal.GetAllCommunicationsInterfaceByWirelessServerId(onlineWirelessServers[0].WirelessServerID).Count == 0)
                {
                    errorText = StringLib.LiveViewErrorMessage_NoReceiver;
                    statusText = StringLib.LiveViewErrorStatus_NoReceiver;
                }

                // devices
                List<MonitoringDevice> monitoringDevices = dal.GetLatelyConnectedDevices();
                List<Guid> shownMonitoringDeviceIds = new List<Guid>();
                foreach (MonitoringDevice monitoringDevice in monitoringDevices)
                {
                    MonitoringItem mostRecentMonitoringItem;
                    Patient patient = dal.GetMostRecentPatientByMonitoringDeviceId(monitoringDevice.MonitoringDeviceId, out mostRecentMonitoringItem);
                    if (patient == null)
                        continue;

                    LiveViewDevice liveViewDevice = liveViewDevices.FirstOrDefault(c => c.MonitoringDeviceId == monitoringDevice.MonitoringDeviceId);
                    if (liveViewDevice == null)
                    {
                        liveViewDevice = new LiveViewDevice(monitoringDevice);
                        liveViewDevices.Add(liveViewDevice);
                    }
                    liveViewDevice.Update(monitoringDevice, patient, mostRecentMonitoringItem);
                    shownMonitoringDeviceIds.Add(monitoringDevice.MonitoringDeviceId);
                }
                foreach (LiveViewDevice liveViewDevice in liveViewDevices.Where(c => !shownMonitoringDeviceIds.Contains(c.MonitoringDeviceId)).ToList())
                    liveViewDevices.Remove(liveViewDevice);

                if (!Configuration.LiveViewControl.AlreadyInitilized)
                    Configuration.LiveViewControl.InitilizeLiveTiles(liveViewDevices);
                else
                    Configuration.LiveViewControl.RefreshCollectionView();

                if (errorText != null)
                    Configuration.LiveViewControl.ShowError(errorText, statusText, null, onlineWirelessServers.Count == 0);
                else
                    Configuration.LiveViewControl.RemoveErrorGrid();

                Configuration.LiveViewButton.SetCurrentErrorCount(liveViewDevices.Count(c => c.IsAlarmActive), liveViewDevices.Count(c => c.IsErrorActive), errorText != null);
            }
        }
    }
}
