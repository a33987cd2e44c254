using System.Windows.Controls;
using System.Windows.Threading;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// The parts of the main window other parts reach. They stand apart from Configuration.cs, whose
    /// members also load where WPF is absent (the tests under Mono).
    /// </summary>
    public static partial class Configuration
    {
        public static ToolBar MenuToolBar { get; set; }

        public static TabControl MainTabControl { get; set; }

        public static Dispatcher ProgressWindowDispatcher { get; set; }
    }
}
