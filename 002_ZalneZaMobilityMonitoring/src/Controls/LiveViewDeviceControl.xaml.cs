/*
 * Code-behind for a live-view device tile whose button opens the analysis view for the tile's
 * patient, showing live data, through a shared application command.
 */
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Commands;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for LiveViewDeviceControl.xaml
    /// </summary>
    public partial class LiveViewDeviceControl : UserControl
    {
        public LiveViewDeviceControl()
        {
            InitializeComponent();
        }

        private void JumpToAnalysisControl_Click(object sender, RoutedEventArgs e)
        {
            // Precondition: DataContext must be a LiveView.LiveViewDevice with a non-null Patient,
            // or the cast or property access throws.
            var parameter = new AnalysisViewCommandParameter {PatientId = ((LiveView.LiveViewDevice)DataContext).Patient.PatientId, ShowLiveData = true};
            AppCommands.OpenAnalysisViewCommand.Execute(parameter);
        }
    }
}
