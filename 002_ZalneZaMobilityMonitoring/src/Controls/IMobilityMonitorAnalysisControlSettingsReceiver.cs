/*
 * Write-only settings sink: callers set the tolerance configuration and the small-move display,
 * then call SettingsChanged.
 */
namespace ZalneZa.MobilityMonitoring.Controls
{
    public interface IMobilityMonitorAnalysisControlSettingsReceiver
    {
        ZalneZa.MobilityMonitoring.Controls.UIHelpers.MobilityToleranceConfiguration MobilityToleranceConfiguration { set; }
        bool DisplaySmallChangeOfPosition { set; }
        void SettingsChanged();
    }
}
