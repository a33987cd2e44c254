using System;

namespace ZalneZa.MobilityMonitoring
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The time cut down to its minute, e.g. 10:15:40 gives 10:15:00. The Kind stays.
        /// </summary>
        public static DateTime RemoveSeconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0, dateTime.Kind);
        }
    }
}
