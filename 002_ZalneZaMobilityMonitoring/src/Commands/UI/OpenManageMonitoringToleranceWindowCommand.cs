/*
 * Lets the user change the mobility tolerance of an analysis control and redraws the control with
 * the new setting. The dialog is seeded from the current configuration, with null hours standing
 * for device settings. On Save, a new configuration is built from the dialog and passed to the
 * control's Initialize. The control's existing patient, time range and print flag are passed along
 * unchanged.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class OpenManageMonitoringToleranceWindowCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The parameter must be a MobilityMonitorAnalysisControl. Any other value leaves mmac
            // null, and the next access throws.
            MobilityMonitorAnalysisControl mmac = parameter as MobilityMonitorAnalysisControl;

            ManageMonitoringToleranceWindow mmtw = new ManageMonitoringToleranceWindow();
            if (mmac.MobilityToleranceConfiguration.UseDeviceSettings)
            {
                mmtw.Initialize(true, true, null);
            }
            else
            {
                mmtw.Initialize(true, true, mmac.MobilityToleranceConfiguration.ToleranceHours);
            }
            
            bool? isSavePressed = mmtw.ShowDialog();
            // Only a true result rebuilds the view, so closing without saving leaves the control
            // as it was.
            if (isSavePressed.Value)
            {
                //Display analysis view
                MobilityMonitoring.Controls.UIHelpers.MobilityToleranceConfiguration mmc = new MobilityMonitoring.Controls.UIHelpers.MobilityToleranceConfiguration()
                {
                    UseDeviceSettings = (bool)mmtw.toleranceDeviceRadioButton.IsChecked,
                    ToleranceHours = null
                };

                // ToleranceHours stays null when device settings are chosen, matching how the
                // dialog was seeded above.
                if (!mmc.UseDeviceSettings)
                {
                    mmc.ToleranceHours = mmtw.GetConfiguredMobilityToleranceHour();
                }             

                // The wait cursor is set here but is not reset anywhere in this method.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                mmac.Initialize(mmac.PatientId, mmac.AnalysisStartTime, mmac.AnalysisEndedTime, mmac.IsPrintView, mmc, null);
            }
        }
    }
}
