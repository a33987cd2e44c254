/*
 * Closes one analysis view, given an AnalysisViewCommandParameter. It removes the main tab whose
 * single- or multi-patient analysis control carries the parameter's MenuId, then removes the
 * patient toolbar button with the same MenuId, and finally shows the patients view through the
 * shared AppCommands instance.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class CloseAnalysisViewCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            AnalysisViewCommandParameter menuIdParam = parameter as AnalysisViewCommandParameter;
            TabItem analysisViewForPatient = null;

            #region Find and remove the TabItem for the given Menu ID

            // The loop scans every tab without stopping early, so if several tabs share the
            // MenuId, only the last match is kept and removed.
            foreach (TabItem item in Configuration.MainTabControl.Items)
            {
                if (item.Content is PatientAnalysisControl)
                {
                    PatientAnalysisControl control = item.Content as PatientAnalysisControl;
                    if (control.MenuId == menuIdParam.MenuId)
                    {
                        analysisViewForPatient = item;
                    }
                }
                if (item.Content is PatientMultiAnalysisControl && ((PatientMultiAnalysisControl)item.Content).MenuId == menuIdParam.MenuId)
                {
                    analysisViewForPatient = item;
                }
            }

            // Removal waits until the loop has finished, because a collection must not be changed
            // while it is being enumerated.
            if (analysisViewForPatient != null)
                Configuration.MainTabControl.Items.Remove(analysisViewForPatient);

            #endregion

            #region Find and remove the Button in the main nav for the given Menu ID

            PatientToolbarButton existingButton = null;
            foreach (object button in Configuration.MenuToolBar.Items)
            {
                if (button is PatientToolbarButton)
                {
                    PatientToolbarButton patientButton = button as PatientToolbarButton;
                    if (patientButton.MenuId == menuIdParam.MenuId)
                    {
                        existingButton = patientButton;
                    }
                }
            }

            if (existingButton != null)
                Configuration.MenuToolBar.Items.Remove(existingButton);

            #endregion

            // This runs even when no tab or button matched, so the patients view is shown in every
            // case.
            AppCommands.ShowPatiensViewCommand.Execute(null);
        }
    }
}
