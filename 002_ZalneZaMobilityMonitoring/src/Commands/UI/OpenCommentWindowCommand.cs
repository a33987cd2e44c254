using System;
using System.Windows.Input;

using ZalneZa.MobilityMonitoring.Controls; // CommentWindow

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Opens the comment overview of one patient over the whole time range.
    /// </summary>
    public class OpenCommentWindowCommand : ICommand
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
        /// <param name="parameter">Parameter is patient id</param>
        public void Execute(object parameter)
        {
            // The parameter must be a boxed Guid patient id; any other value throws here.
            Guid PatientId = (Guid)parameter;

            using (DataLayer DataLayerVar = new DataLayer())
            {
                if (!DataLayerVar.PatientExists(PatientId))
                {
                    System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_message,
                        ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_caption,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return;
                }
                Logger.Log(LogType.ShowCommentOverview, "Comment overview was showed for patient '" + PatientId.ToString() + "'.");
            }

            // Opens the window from DateTime.MinValue to MaxValue so every comment of the patient
            // is shown. The other arguments are passed as shown.
            ZalneZa.MobilityMonitoring.Controls.CommentWindow CommentWindowVar = new CommentWindow(PatientId, DateTime.MinValue, DateTime.MaxValue, false, 0, false);
            CommentWindowVar.ShowDialog();
        }

        #endregion
    }
}
