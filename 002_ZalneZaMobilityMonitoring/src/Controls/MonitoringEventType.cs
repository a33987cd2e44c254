/*
 * Kinds of monitoring events, from bed alerts to custom ones.
 */
namespace ZalneZa.MobilityMonitoring.Controls
{
    public enum MonitoringEventType
    {
        BedExitAlert,
        MobilityAlert,
        BedEntered,
        BedLeft,
        Custom
    }
}
