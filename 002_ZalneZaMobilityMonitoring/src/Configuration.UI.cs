using ZalneZa.MobilityMonitoring.Controls;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// The windows and controls of the running application that other parts reach.
    /// </summary>
    public static partial class Configuration
    {
        public static MainWindow MainWindow { get; set; }

        public static PatientListControl PatientListControl { get; set; }

        public static LiveViewControl LiveViewControl { get; set; }

        public static LiveViewButton LiveViewButton { get; set; }

        public static UnassignedFilesButton UnassignedFilesButton { get; set; }

        public static LoginWindow LoginWindow { get; set; }

        public static SettingsWindow CurrentSettingsWindow { get; set; }
    }
}
