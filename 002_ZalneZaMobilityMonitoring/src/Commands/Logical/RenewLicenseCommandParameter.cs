/*
 * Input for RenewLicenseCommand: the license text, an optional settings window to refresh, and a
 * flag that suppresses the message boxes.
 */
using ZalneZa.MobilityMonitoring.Controls;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RenewLicenseCommandParameter
    {
        public string LicenseResponseString { get; set; }
        public SettingsWindow SettingsWindow { get; set;  }
        public bool Silent { get; set; }
    }
}
