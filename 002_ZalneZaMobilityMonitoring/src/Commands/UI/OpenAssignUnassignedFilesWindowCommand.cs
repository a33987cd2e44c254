/*
 * Opens the window for assigning unassigned monitoring files. It is guarded by a license check in
 * CanExecute and, in Execute, by the user belonging to a department and no other client importing.
 * While the window is open, a client import status is set through the DataLayer. A finally block
 * then clears it, refreshes the unassigned-files button and, if the dialog was accepted, reloads
 * the patient list. The bool parameter only decides whether the blocking reasons are shown to the
 * user.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Command used to open window to assign unassigned monitoring files
    /// </summary>
    public class OpenAssignUnassignedFilesWindowCommand : ICommand
    {
        #region ICommand Member

        /// <summary>
        /// Checks if command can be executed
        /// </summary>
        /// <param name="parameter">parameter for the command</param>
        /// <returns>True if command can be executed</returns>
        public bool CanExecute(object parameter)
        {
            // Each query made with an invalid license also shows the license message before
            // returning false.
            if (LicensingManager.IsLicenseValid()) return true;
            else
            {
                LicensingManager.ShowLicenseInvalidMessage("");
                return false;
            }
        }

        /// <summary>
        /// Occurs when the ability to execute the command changes
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Executes command
        /// </summary>
        /// <param name="parameter">bool value indicates whether or not a information when no file was imported should be shown</param>
        public void Execute(object parameter)
        {
            // The parameter must be a boxed bool; anything else makes the cast throw.
            bool ShowMessageOnNoDataImported = (bool)parameter;

            using (DataLayer DataLayerVar = new DataLayer())
            {
                // The missing-department case is always logged; the message box appears only when
                // asked for.
                if (DataLayerVar.GetDepartmentsByUserId(Configuration.CurrentlyLoggedInUserId).Count == 0)
                {
                    Logger.Log(LogType.UnassignedFilesError, "AsignUnassignedFilesWindow was not shown because the current user was not member of at least one department");

                    if (ShowMessageOnNoDataImported)
                    {
                        System.Windows.Forms.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.FunctionNotAvailableBecauseNoDepartment_message,
                            ZalneZa.MobilityMonitoring.MMStringLib.StringLib.FunctionNotAvailableBecauseNoDepartment_caption,
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }

                    return;
                }

                // Another client's import ends the command without logging and without touching
                // the import status.
                if (DataLayerVar.IsOtherClientImporting())
                {
                    if (ShowMessageOnNoDataImported)
                    {
                        System.Windows.Forms.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.OpenAssignUnassignedFilesWindowCommand_otherClientImporting_message,
                           ZalneZa.MobilityMonitoring.MMStringLib.StringLib.OpenAssignUnassignedFilesWindowCommand_otherClientImporting_caption,
                           System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }

                    return;
                }

                // The status is set before the window opens, and the finally block resets it even
                // if the window throws.
                DataLayerVar.SetClientImportStatus(true);
                bool DialogResult = false;

                try
                {
                    Controls.AssignUnAssignedFilesWindow AssignUnAssignedFilesWindowVar = new Controls.AssignUnAssignedFilesWindow();
                    DialogResult = AssignUnAssignedFilesWindowVar.ShowDialog().Value;
                }
                finally
                {
                    DataLayerVar.SetClientImportStatus(false);
                    // Runs whatever the dialog result.
                    UnassignedFiles.UnassignedFilesManager.CheckUnassignedFilesButtonVisability();

                    // The patient list is reloaded only after an accepted dialog.
                    if (DialogResult == true)
                    {
                        Configuration.PatientListControl.DisplayPatients(false);
                    }
                }
            }
        }

        #endregion
    }
}
