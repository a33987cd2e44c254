/*
 * Derives an observation's display start and end times, both trimmed through RemoveSeconds.
 */
using System;

namespace ZalneZa.MobilityMonitoring.Extensions
{
    public static class ObservationExtension
    {
        public static DateTime DisplayStartTime(this Observation observation)
        {
            return observation.Time.RemoveSeconds();
        }

        public static DateTime DisplayEndTime(this Observation observation)
        {
            // Minutes are added before trimming, so 10:15:40 with a duration of 30 becomes
            // 10:45:40 first.
            return observation.Time.AddMinutes(observation.DurationMinutes).RemoveSeconds();
        }
    }
}
