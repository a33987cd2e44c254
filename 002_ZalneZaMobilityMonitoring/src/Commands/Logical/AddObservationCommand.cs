/*
 * Records an observation for a patient over an analysis time window, and is available only when
 * the ObservationMarking license feature is enabled. Execute first checks that the patient still
 * exists. If observations already exist for that patient in the window, it opens
 * ManageObservationsWindow and adds the new observation only when that dialog returns true.
 * Afterwards it reinitialises the patient's analysis controls.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Converters;
using System.Collections.Generic;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows;
using ZalneZa.MobilityMonitoring.Licensing;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class AddObservationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter)
        {
            // CanExecute has a visible side effect: when the feature is not licensed, it shows a
            // message box every time it is queried and then returns false.
            if (LicensingManager.IsFeatureEnabled(MCMFeatureList.ObservationMarking))
                return true;
            MessageBox.Show(
                (StringLib.Licensing_FeatureNotEnabled + Environment.NewLine + Environment.NewLine + StringLib.Licensing_ContactByEMail),
                StringLib.Licensing_licenseInvalidCaption);
            return false;
        }
        public void Execute(object parameter)
        {
            AddObservationCommandParameter addObservationCommandParameter = parameter as AddObservationCommandParameter;
            DateTime start = addObservationCommandParameter.AnalysisStartedDate;
            DateTime end = addObservationCommandParameter.AnalysisEndedDate;
            using (DataLayer dataLayer = new DataLayer())
            {
                // A missing patient ends the command with a message, and nothing is saved or
                // logged.
                if (!dataLayer.PatientExists(addObservationCommandParameter.PatientId))
                {
                    MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
                try
                {
                    List<Observation> existingObservations = dataLayer.GetObservationsByPatientId(addObservationCommandParameter.PatientId, start, end);
                    bool doEdit = true;
                    // With no existing observations in the window the dialog is skipped and the
                    // new observation is added directly.
                    if (existingObservations.Count > 0)
                    {
                        ManageObservationsWindow window = new ManageObservationsWindow(addObservationCommandParameter.PatientId, start, end);
                        bool? dialogResult = window.ShowDialog();
                        // Closing or cancelling the dialog gives false or null, and both skip the
                        // insert.
                        if (dialogResult.HasValue && dialogResult.Value)
                        {
                            doEdit = true;
                        }
                        else
                        {
                            doEdit = false;
                        }
                    }

                    if (doEdit)
                    {
                        // DurationMinutes is the window length cast to short, which drops
                        // fractional minutes: 09:00 to 10:30:40 is 90.67 minutes and stores 90.
                        Observation observation = new Observation()
                        {
                            ObservationId = Guid.NewGuid(),
                            PatientId = addObservationCommandParameter.PatientId,
                            Time = start,
                            DurationMinutes = (short)(end - start).TotalMinutes,
                            UserId = Configuration.CurrentlyLoggedInUserId
                        };
                        dataLayer.DataEntities.AddToObservations(observation);
                        dataLayer.DataEntities.SaveChanges();
                        Logger.Log(LogType.Observation, "Observation added for patient '" + addObservationCommandParameter.PatientId.ToString() + "'.");
                    }
                    // The analysis controls are reinitialised whether or not an observation was
                    // added.
                    addObservationCommandParameter.PatientAnalysisControl.InitilizeAnalysisControls();
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    if (ex.InnerException != null) msg = ex.InnerException.Message;
                    Logger.Log(LogType.ObservationError, "Error adding observation: " + msg);
                    throw;
                }
            }
        }
    }
}
