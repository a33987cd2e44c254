using System;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    /// <summary>
    /// One segment of the time scale of the mobility chart.
    /// </summary>
    public class TimePeriod
    {
        public TimeSpan TimeSpan { get; set; }
        public Boolean IsHour { get; set; }
        public Int32 Hour { get; set; }

        /// <summary>
        /// The segment's share of the whole span in percent, used as a star width like the other
        /// columns of the chart. Example: 15 minutes of 8 hours give 3.125.
        /// </summary>
        public Double GetPercentage(TimeSpan totalTimeSpan)
        {
            return 100 * this.TimeSpan.TotalMinutes / totalTimeSpan.TotalMinutes;
        }
    }
}
