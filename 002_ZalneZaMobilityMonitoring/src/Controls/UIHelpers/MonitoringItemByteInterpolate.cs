using System;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    /// <summary>
    /// Smooths per-minute byte values of the charts.
    /// </summary>
    public class MonitoringItemByteInterpolate
    {
        /// <summary>
        /// A single minute whose value differs from both neighbours while the neighbours agree is
        /// given the neighbours' value, so a one-minute spike or gap does not split a run. Any
        /// other value is returned unchanged.
        /// </summary>
        public Byte? getInterpolationIfNeeded(Byte? currentValue, Byte? previousValue, Byte? nextValue)
        {
            if (previousValue.HasValue && previousValue == nextValue && currentValue != previousValue)
            {
                return previousValue;
            }
            return currentValue;
        }
    }
}
