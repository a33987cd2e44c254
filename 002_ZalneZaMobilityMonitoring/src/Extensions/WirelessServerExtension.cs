/*
 * Treats a wireless server as online while its Heartbeat lies fewer than the configured minutes
 * before the current UTC time.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Extensions
{
    public static class WirelessServerExtension
    {
        public static bool IsOnline(this WirelessServer wirelessServer)
        {
            // The comparison is strict, so a heartbeat exactly at the threshold counts as offline.
            return DateTime.UtcNow.Subtract(wirelessServer.Heartbeat).TotalMinutes < Configuration.Settings.heartbeatDiffMinutesThatIndicatesServerIsOffline;
        }
    }
}
