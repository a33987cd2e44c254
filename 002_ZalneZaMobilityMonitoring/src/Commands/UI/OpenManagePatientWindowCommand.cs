/*
 * Opens the patient dialog, either to edit an existing patient or, with an empty PatientId, to
 * create a new one. Before the dialog it checks that an edited patient still exists and that the
 * user has a department. Creating a patient also requires that no other client is importing. A
 * confirmed dialog refreshes the patient list. After a create, the show-empty-patients box is
 * ticked before that refresh.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Converters;
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows.Forms;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class OpenManagePatientWindowCommand : ICommand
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
            // A PatientId of Guid.Empty selects create mode, and any other id selects edit mode.
            // The parameter must be of this type, or the next member access throws.
            PatientIdAndItemsControlCommandParameter patientIdAndItemsControlCommandParameter = parameter as PatientIdAndItemsControlCommandParameter;
            using (DataLayer dataLayer = new DataLayer())
            {
                // The existence check runs only in edit mode, since Guid.Empty has no record. A
                // patient removed elsewhere stops here with the not-found message.
                if (patientIdAndItemsControlCommandParameter.PatientId != Guid.Empty && !dataLayer.PatientExists(patientIdAndItemsControlCommandParameter.PatientId))
                {
                    System.Windows.MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                
                if (dataLayer.GetDepartmentsByUserId(Configuration.CurrentlyLoggedInUserId).Count == 0)
                {
                    System.Windows.MessageBox.Show(StringLib.FunctionNotAvailableBecauseNoDepartment_message, StringLib.FunctionNotAvailableBecauseNoDepartment_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    return;
                }

                ManagePatientWindow mpw = new ManagePatientWindow();

                // Setting Owner ties the modal dialog to the main window.
                mpw.Owner = Configuration.MainWindow;

                if (patientIdAndItemsControlCommandParameter.PatientId != Guid.Empty)
                {
                    // The patient is loaded through the same DataLayer that has just confirmed it
                    // exists.
                    mpw.Initialize(dataLayer.GetPatientByPatientId(patientIdAndItemsControlCommandParameter.PatientId));
                }
                else
                {
                    // The importing check applies only to new patients; editing is still allowed
                    // while another client imports.
                    if (dataLayer.IsOtherClientImporting())
                    {
                        System.Windows.MessageBox.Show(StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_message, StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        return;
                    }
                    
                    mpw.Initialize();
                }
                bool dialogResult = mpw.ShowDialog().Value;
                if (dialogResult)
                {
                    if (patientIdAndItemsControlCommandParameter.PatientId == Guid.Empty)
                    {
                        // The box is ticked before DisplayPatients so that the refresh already
                        // uses the new filter state.
                        Configuration.PatientListControl.showEmptyPatientsCheckBox.IsChecked = true;
                    }
                    Configuration.PatientListControl.DisplayPatients(false);
                }
            }
        }
    }
}
