/*
 * Enumerates four license version values.
 */
namespace ZalneZa.MobilityMonitoring
{
    public enum LicenseVersion
    {
        /// <summary>
        /// Implicit values 0 to 3 follow declaration order.
        /// </summary>
        V1,
        V2,
        Demo,
        Unknown
    }
}
