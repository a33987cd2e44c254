using System;
using System.Collections.Generic;
using ZalneZa.MobilityMonitoring;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using Xunit;

namespace MobilityMonitoring.Tests
{
    /// <summary>The chart rules of Controls/UIHelpers, called as the mobility chart calls them.</summary>
    public class ControlsLtoZTests
    {
        [Fact] // time scale: quarter-hour columns as star widths of the displayed span
        public void TimeScaleSegmentsShareTheSpanInPercent()
        {
            TimeSpan displayTimeSpan = new TimeSpan(1, 0, 0);
            // A start at 22:07: 8 minutes up to 22:15, three quarters, 7 minutes at the end.
            var segments = new[] { 8, 15, 15, 15, 7 };

            double total = 0;
            foreach (int minutes in segments)
            {
                total += new TimePeriod { TimeSpan = new TimeSpan(0, minutes, 0) }.GetPercentage(displayTimeSpan);
            }

            Assert.Equal(25, new TimePeriod { TimeSpan = new TimeSpan(0, 15, 0) }.GetPercentage(displayTimeSpan), 6);
            Assert.Equal(100, total, 6);
        }

        [Fact] // mobility bar: value of a minute from the one before and the one after
        public void OneMinuteSpikeOrGapBetweenEqualNeighboursIsSmoothed()
        {
            var byteInterpolate = new MonitoringItemByteInterpolate();

            Assert.Equal((byte?)2, byteInterpolate.getInterpolationIfNeeded(4, 2, 2));
            Assert.Equal((byte?)2, byteInterpolate.getInterpolationIfNeeded(null, 2, 2));
            Assert.Equal((byte?)4, byteInterpolate.getInterpolationIfNeeded(4, 2, 4));
            Assert.Equal((byte?)4, byteInterpolate.getInterpolationIfNeeded(4, null, null));
        }

        [Fact] // error hatch: runs of device errors and the codes of their tooltip
        public void ErrorRunCollectsEachCodeOnce()
        {
            var codes = new List<int>();

            Assert.Null(ErrorHelper.GetCurrentError(null, ref codes));
            Assert.False(ErrorHelper.GetCurrentError(new MonitoringItem { System_Error = 0 }, ref codes));
            Assert.True(ErrorHelper.GetCurrentError(new MonitoringItem { System_Error = 8 }, ref codes));
            Assert.True(ErrorHelper.GetCurrentError(new MonitoringItem { System_Error = 8 }, ref codes));
            Assert.True(ErrorHelper.GetCurrentError(new MonitoringItem { System_Error = 9 }, ref codes));

            Assert.Equal(new List<int> { 8, 9 }, codes);
        }

        [Fact] // micro activity curve: average of the minutes around one minute
        public void MicroActivityAverageCountsOnlyMinutesWithTheBedOccupied()
        {
            var items = new List<MonitoringItem>
            {
                new MonitoringItem { Measures_ControlSignal = 2, Measures_CalculatedMicroActivity = 10m },
                new MonitoringItem { Measures_ControlSignal = 4, Measures_CalculatedMicroActivity = 30m },
                new MonitoringItem { Measures_ControlSignal = 1, Measures_CalculatedMicroActivity = 0m },
            };

            Assert.Equal(20m, MicroactivityCalculator.CalculateAverageMicroActivity(items));
            Assert.Equal(0m, MicroactivityCalculator.CalculateAverageMicroActivity(new List<MonitoringItem>()));
        }
    }
}
