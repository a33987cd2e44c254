/*
 * Adds helpers that pass a MonitoringFile's start and end times through RemoveSeconds for display.
 * MonitoringFileState holds constant byte codes 1 to 4 for open, closed, completed and deleted
 * files.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Extensions
{
    public static class MonitoringFileExtension
    {
        public static DateTime RoundedMonitoringStartedAt(this MonitoringFile monitoringFile)
        {
            return monitoringFile.MonitoringStartedAt.RemoveSeconds();
        }

        public static DateTime RoundedMonitoringEndedAt(this MonitoringFile monitoringFile)
        {
            return monitoringFile.MonitoringEndedAt.RemoveSeconds();
        }
    }

    /// <summary>
    /// No code 0 is defined here, so a stored state of 0 matches none of these properties.
    /// </summary>
    public class MonitoringFileState
    {
        public static byte Open
        {
            get { return 1; }
        }
        public static byte Closed
        {
            get { return 2; }
        }
        public static byte Completed
        {
            get { return 3; }
        }
        public static byte Deleted
        {
            get { return 4; }
        }
    }
}
