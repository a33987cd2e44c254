using System;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    /// <summary>
    /// The position change tolerance an analysis is drawn with: the device's own control signal,
    /// or a tolerance in hours chosen in the analysis view.
    /// </summary>
    public class MobilityToleranceConfiguration
    {
        public Boolean UseDeviceSettings { get; set; }
        public Int32? ToleranceHours { get; set; }

        /// <summary>
        /// Control signal for the minutes since the last activity: 2 (good mobility) while the
        /// last position change lies inside the tolerance, 3 (low mobility) once the tolerance
        /// has run out. Example: with 2 hours, 119 minutes give 2 and 120 minutes give 3.
        /// </summary>
        public Byte? GetControlSignal(Int32 lastActivity)
        {
            if (lastActivity < ToleranceHours * 60)
            {
                return 2;
            }
            return 3;
        }
    }
}
