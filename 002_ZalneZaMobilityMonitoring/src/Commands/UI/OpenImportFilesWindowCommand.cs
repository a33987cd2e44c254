/*
 * Opens the monitoring-file import dialog, but only if the current user belongs to at least one
 * department and no other client is importing. While the import runs, app updates are blocked and
 * this client's import status is set in the database. The finally block restores both even if a
 * dialog throws. The data path is looked up in a loop: a null path ends the loop silently, an
 * empty path offers Retry or Cancel, and any other path opens the import window. A positive result
 * from that window refreshes the patient list.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using System.Data.EntityClient;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows.Forms;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class OpenImportFilesWindowCommand : ICommand
    {
        /// <summary>
        /// Reports the license state. An invalid license also shows the license message before
        /// returning false, so each query of CanExecute in that state can display it.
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
            // One DataLayer serves the checks and both status updates, and it is disposed when
            // Execute returns.
            using (DataLayer dataLayer = new DataLayer())
            {
                if (dataLayer.GetDepartmentsByUserId(Configuration.CurrentlyLoggedInUserId).Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show(StringLib.FunctionNotAvailableBecauseNoDepartment_message, StringLib.FunctionNotAvailableBecauseNoDepartment_caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                if (dataLayer.IsOtherClientImporting())
                {
                    System.Windows.Forms.MessageBox.Show(StringLib.OpenImportFilesWindowCommand_otherClientImporting_message, StringLib.OpenImportFilesWindowCommand_otherClientImporting_caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }

                // Both flags are set before the try so that the finally block below can always
                // undo them.
                Configuration.AppUpdatePossible = false;
                dataLayer.SetClientImportStatus(true);
                try
                {
                    while (true)
                    {
                        bool isFromUsbStick;
                        // GetDataPath gives null, an empty string or a path, and the out flag is
                        // handed on to the import window with the path.
                        string path = MonitoringFilesImporter.GetDataPath(out isFromUsbStick);
                        if (path != null)
                        {
                            if (path != string.Empty)
                            {
                                ImportFilesWindow ifw = new ImportFilesWindow(path, isFromUsbStick);
                                bool success = ifw.ShowDialog().Value;

                                if (success)
                                {
                                    Configuration.PatientListControl.DisplayPatients(false);
                                }
                            }
                            else
                            {
                                //Data Path search failed
                                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(StringLib.OpenImportFilesWindowCommand_noUsbFound_message, StringLib.OpenImportFilesWindowCommand_noUsbFound_caption, System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                // Retry repeats the path lookup. Cancel falls through to the break
                                // below.
                                if (result == System.Windows.Forms.DialogResult.Retry)
                                {
                                    continue;
                                }
                            }
                        }
                        // Reached after an import window closes, after a null path, or after
                        // Cancel, so the loop repeats only while the user keeps choosing Retry.
                        break;
                    }
                }
                finally
                {
                    // Runs on every exit from the try, including exceptions, so the import status
                    // and the update block are never left set by this method.
                    Configuration.AppUpdatePossible = true;
                    dataLayer.SetClientImportStatus(false);
                }
            }
        }
    }
}
