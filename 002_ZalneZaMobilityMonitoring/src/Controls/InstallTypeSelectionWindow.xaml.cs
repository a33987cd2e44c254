/*
 * Modal dialog that asks whether to run a default or an advanced installation, or to cancel; after
 * it closes, callers read InstallAction, and DialogResult is true for OK and false for cancel.
 * Configuration.MainWindow must be set before construction, because the dialog takes its owner and
 * its size from it. When the default option is not allowed, the advanced choice is preselected and
 * the default button is disabled.
 */
using System.Windows;
using System.Windows.Controls;

using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.LiveView;



namespace ZalneZa.MobilityMonitoring.Controls {
    /// <summary>
    /// Interaktionslogik für InstallTypeSelectionWindow.xaml
    /// </summary>
    public partial class InstallTypeSelectionWindow : Window {
        public enum InstallActions {
            Default,
            Advanced,
            Exit
        }
        public InstallTypeSelectionWindow(bool allowDefaultOption) {
            InitializeComponent();
            Owner = Configuration.MainWindow;
            SetWindowHight();
            if (!allowDefaultOption) {
                advancedInstallationRadioButton.IsChecked = true;
                defaultInstallationRadioButton.IsEnabled = false;
            }
        }
        private void SetWindowHight() {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        public InstallActions InstallAction { get; set; }

        private void OkButton_Click(object sender, RoutedEventArgs e) {
            // Anything other than a checked default button maps to Advanced, so the
            // disabled-default case yields Advanced once the advanced button stays checked.
            InstallAction = (bool)defaultInstallationRadioButton.IsChecked ? InstallActions.Default : InstallActions.Advanced;
            DialogResult = true;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e) {
            InstallAction = InstallActions.Exit;
            DialogResult = false;
        }
    }
}
