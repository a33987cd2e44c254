/*
 * Exposes fixed byte codes for device connection quality, from 0 for not applicable up to 3 for a
 * connection; each getter returns a constant and keeps no state.
 */
using ZalneZa.MobilityMonitoring;


namespace ZalneZa.MobilityMonitoring.Extensions
{
    public class MonitoringDeviceConnectionQuality
    {
        public static byte NotApplicable
        {
            get { return 0; }
        }
        public static byte NotConnected
        {
            get { return 1; }
        }
        public static byte BadConnection
        {
            get { return 2; }
        }
        public static byte Connection
        {
            get { return 3; }
        }
    }
}
