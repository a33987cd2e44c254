// Stand-ins, only so that the data layer's files compile here; no test runs the code that calls them.
// Licensing/LicensingManager.cs needs the licensing libraries (DataLayer.Client.cs reads CpuId), and
// Logger.cs shows WPF message boxes (DataLayer.Misc.cs logs), which do not load under Mono.
namespace ZalneZa.MobilityMonitoring.Licensing
{
    internal static class LicensingManager
    {
        internal static string CpuId
        {
            get { return string.Empty; }
        }
    }
}

namespace ZalneZa.MobilityMonitoring
{
    internal static class Logger
    {
        internal static void Log(LogType logType, string message)
        {
        }
    }
}
