/*
 * Gives a MonitoringItem a display time, which is its Time passed through RemoveSeconds.
 */
using System;
using ZalneZa.MobilityMonitoring;

namespace ZalneZa.MobilityMonitoring.Extensions
{
    public static class MonitoringItemExtension
    {
        public static DateTime DisplayTime(this MonitoringItem monitoringItem)
        {
            return monitoringItem.Time.RemoveSeconds();
        }
    }
}
