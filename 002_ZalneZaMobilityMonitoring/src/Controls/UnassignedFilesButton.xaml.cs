/*
 * Clicking the button asks the shared application command whether it can run, and runs it only
 * when it can, to open the window for assigning unassigned files.
 */
using System.Windows;
using System.Windows.Controls;

using ZalneZa.MobilityMonitoring.Commands;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for UnassignedFilesButton.xaml
    /// </summary>
    public partial class UnassignedFilesButton : UserControl
    {
        public UnassignedFilesButton()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (AppCommands.OpenAssignUnassignedFilesWindowCommand.CanExecute(null))
            {
                // The availability check passes null, but the command runs with true as its
                // parameter.
                AppCommands.OpenAssignUnassignedFilesWindowCommand.Execute(true);
            }
        }
    }
}
