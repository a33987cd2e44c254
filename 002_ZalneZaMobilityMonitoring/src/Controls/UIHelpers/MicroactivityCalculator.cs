using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    /// <summary>
    /// Rolling average and warn levels of the micro activity curve of the mobility chart.
    /// </summary>
    public static class MicroactivityCalculator
    {
        /// <summary>
        /// The average of a minute takes the items this many minutes before and after it.
        /// </summary>
        public static readonly Int32 MinutesForeAndBack_ForMicroactivityCalculation = 15;

        /// <summary>
        /// Top of the chart's y scale.
        /// </summary>
        public static readonly Double MaximumMicroActivityValue = 100;

        public static readonly Decimal UpperMicroactivityWarnLevel = 70;
        public static readonly Single LowerMicroactivityWarnLevel = 10;

        /// <summary>
        /// Averages the calculated micro activity over the measured minutes (control signal above
        /// 1, as in the chart); minutes with the bed unoccupied do not count. Without any measured
        /// minute the average is 0.
        /// </summary>
        public static Decimal CalculateAverageMicroActivity(List<MonitoringItem> monitoringItems)
        {
            List<MonitoringItem> measuredItems = monitoringItems.Where(c => c.Measures_ControlSignal > 1).ToList();
            if (measuredItems.Count == 0) return 0;
            return measuredItems.Average(c => c.Measures_CalculatedMicroActivity);
        }
    }
}
