/*
 * License kinds with fixed numeric values, from Single at 0 to Unknown at 3.
 */
namespace ZalneZa.MobilityMonitoring
{
    public enum LicenseType
    {
        Single = 0,
        Server = 1,
        Online = 2,
        Unknown = 3
    }
}
