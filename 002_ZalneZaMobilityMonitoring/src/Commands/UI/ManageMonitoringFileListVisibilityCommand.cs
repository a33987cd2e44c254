using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Command used to show or hide monitoring file list control
    /// </summary>
    public class ManageMonitoringFileListVisibilityCommand : ICommand
    {
        #region ICommand Member

        /// <summary>
        /// Checks if command can be executed
        /// </summary>
        /// <param name="parameter">parameter for the command</param>
        /// <returns>True if command can be executed</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Occurs when the ability to execute the command changes
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Executes command
        /// </summary>
        /// <param name="parameter">Monitoring file list to manage visibility</param>
        public void Execute(object parameter)
        {
            // The parameter must be a MonitoringFileListControl with a linked expander button; any
            // other value fails on the next line.
            Controls.MonitoringFileListControl FileListControl = parameter as Controls.MonitoringFileListControl;
            Controls.RoundImageButton ButtonControl = FileListControl.AssoziatedExpanderButton;

            // Open or close control..
            if (FileListControl.Visibility == System.Windows.Visibility.Collapsed)
            {
                FileListControl.Visibility = System.Windows.Visibility.Visible;
                ButtonControl.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/" + "up.png"));
            }
            else
            {
                FileListControl.Visibility = System.Windows.Visibility.Collapsed;
                ButtonControl.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/" + "down.png"));
            }
        }

        #endregion
    }
}
