/*
 * Gives an Event a display time, which is its Timestamp passed through RemoveSeconds.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Extensions
{
    public static class EventExtension
    {
        public static DateTime DisplayTime(this Event currentEvent)
        {
            return currentEvent.Timestamp.RemoveSeconds();
        }
    }
}
