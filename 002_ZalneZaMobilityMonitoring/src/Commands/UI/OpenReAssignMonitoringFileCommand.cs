/*
 * Opens the dialog for reassigning monitoring files. It first checks that no other client is
 * importing and that every selected file still exists in the database. The parameter class carries
 * the files and the list model handed to the dialog. After the dialog closes, the monitoring file
 * views are reinitialized whatever the dialog result.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Converters;
using System.Collections.ObjectModel;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows.Forms;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class OpenReAssignMonitoringFileCommand : ICommand
    {
        /// <summary>
        /// Shows the license message as a side effect when the license is invalid, then returns
        /// false.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (LicensingManager.IsLicenseValid())
            {
                return true;
            }
            else
            {
                LicensingManager.ShowLicenseInvalidMessage();
                return false;
            }
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                // Checked before the parameter is read, so a blocked reassignment never looks at
                // the files.
                if (dataLayer.IsOtherClientImporting())
                {
                    System.Windows.Forms.MessageBox.Show(StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_message, StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }

                OpenReAssignMonitoringFileCommandParameter reAssignParameter = parameter as OpenReAssignMonitoringFileCommandParameter;

                // A single missing file aborts the whole operation with one message, and no dialog
                // opens for the remaining files.
                foreach (MonitoringFile monitoringFile in reAssignParameter.MonitoringFiles)
                {
                    if (!dataLayer.MonitoringFileExists(monitoringFile.MonitoringFileId))
                    {
                        System.Windows.MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                }		

                ReAssignMonitoringFileWindow ramfw = new ReAssignMonitoringFileWindow(reAssignParameter.MonitoringFiles, reAssignParameter.Model);

                ramfw.Owner = Configuration.MainWindow;
                // The dialog result is not used; the views below are reinitialized after both
                // confirm and cancel.
                ramfw.ShowDialog();
                MonitoringFileListControl.ReInitializeViews();
            }
        }
    }

    public class OpenReAssignMonitoringFileCommandParameter
    {
        /// <summary>
        /// Files to reassign. Each one is checked for existence by its MonitoringFileId before the
        /// dialog opens.
        /// </summary>
        public MonitoringFile[] MonitoringFiles { get; set; }
        /// <summary>
        /// Collection handed to the dialog together with the files. Because it is passed by
        /// reference, any changes the dialog makes to it are visible to whoever holds this model.
        /// </summary>
        public ObservableCollection<MonitoringFileContainer> Model { get; set; }
    }
}
