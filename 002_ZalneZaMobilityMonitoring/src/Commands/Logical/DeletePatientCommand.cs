/*
 * Deletes a patient only after a license check, an existence check, a check that no other client
 * is importing, and two confirmations. The deletion itself runs in DeletePatientProgressWindow. A
 * false dialog result means it failed, and the exception that window captured is logged and
 * rethrown. On success, the shared patient list is redisplayed.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.MMStringLib;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class DeletePatientCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            // Each time CanExecute is queried without a valid license, it shows the
            // license-invalid message with an empty argument.
            if(LicensingManager.IsLicenseValid())
                return true;
            LicensingManager.ShowLicenseInvalidMessage("");
            return false;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            PatientIdAndItemsControlCommandParameter patientIdAndItemsControl = parameter as PatientIdAndItemsControlCommandParameter;
            using (DataLayer dataLayer = new DataLayer())
            {
                // A missing patient ends the command with a message before anything else is
                // checked.
                if (!dataLayer.PatientExists(patientIdAndItemsControl.PatientId))
                {
                    MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
                Patient patient = dataLayer.GetPatientByPatientId(patientIdAndItemsControl.PatientId);
                // Deletion is blocked while another client is importing; this message uses the
                // Windows Forms MessageBox rather than the WPF one.
                if (dataLayer.IsOtherClientImporting())
                {
                    System.Windows.Forms.MessageBox.Show(StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_message, StringLib.FunctionNotAvailableBecauseOtherClientIsImporting_caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                // Two confirmations are required: Yes to the first question and OK to the warning.
                // Any other answer leaves the patient untouched.
                MessageBoxResult result =  MessageBox.Show(StringLib.PatientListControl_deletePatient_MessageBoxText, StringLib.PatientListControl_deletePatient_MessageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    MessageBoxResult result2 = MessageBox.Show(StringLib.PatientListControl_reallydeletePatient_MessageBoxText, StringLib.PatientListControl_reallydeletePatient_MessageBoxCaption, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    if (result2 == MessageBoxResult.OK)
                    {
                        DeletePatientProgressWindow window = new DeletePatientProgressWindow(patient);
                        // Value throws if the window closes without a result; false means the
                        // deletion failed and OccuredException holds the cause.
                        if (!window.ShowDialog().Value)
                        {
                            Logger.Log(LogType.PatientError, "Error deleting patient '" + patient.Firstname + " " + patient.Lastname + "': " + window.OccuredException.Message);
                            // Throwing the stored exception object resets its stack trace to this
                            // point.
                            throw window.OccuredException;
                        }
                        // The shared patient list held by Configuration is refreshed after a
                        // successful deletion.
                        Configuration.PatientListControl.DisplayPatients(false);
                    }
                }
            }
        }
    }
}
