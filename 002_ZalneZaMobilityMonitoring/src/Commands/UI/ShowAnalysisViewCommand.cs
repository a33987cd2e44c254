/*
 * Shows the analysis tab that belongs to a patient toolbar button, matched by MenuId. The button
 * with the matching MenuId supplies the time range and is selected, and the other patient buttons
 * are deselected. The main tab control is then searched for a single or multi analysis control
 * with that MenuId. If one is found, its tab is selected. Otherwise a new control of the requested
 * type is created for the range, wrapped in a collapsed tab, selected, and the opening is logged.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Printing;
using System.Windows;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class ShowAnalysisViewCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The parameter must be an AnalysisViewCommandParameter, since avcp is used without a
            // null check.
            AnalysisViewCommandParameter avcp = parameter as AnalysisViewCommandParameter;
            
            //Analysis Startedtime is Now -1 hour
            DateTime AnalysisStartedTime = DateTime.Now.AddHours(-1);
            //Analysis Endedtime is Now
            DateTime AnalysisEndedTime = DateTime.Now;
           
            // If no button matches the MenuId, the one-hour default range above is kept.
            foreach (object obj in Configuration.MenuToolBar.Items)
            {
                if (obj is PatientToolbarButton)
	            {
                    PatientToolbarButton ptb = (PatientToolbarButton)obj;
                    // If several buttons share the MenuId, each match overwrites the range, so the
                    // last match's range is used.
                    if (ptb.MenuId == avcp.MenuId)
                    {
                        AnalysisStartedTime = ptb.AnalysisStartedTime;
                        AnalysisEndedTime = ptb.AnalysisEndedTime;
                        ptb.SetSelected(true);
                    }
                    else
                    {
                        ptb.SetSelected(false);
                    }
	            }
            }

            // All tabs are scanned without breaking, so every tab with the MenuId gets selected in
            // turn and the last one stays selected.
            bool isAnalisysViewExisting = false;
            foreach (System.Windows.Controls.TabItem item in Configuration.MainTabControl.Items)
            {
                if (item.Content is PatientAnalysisControl)
                {
                    PatientAnalysisControl papContent = item.Content as PatientAnalysisControl;
                    if (papContent.MenuId == avcp.MenuId)
                    {
                        isAnalisysViewExisting = true;
                        item.IsSelected = true;
                    }
                }
                if (item.Content is PatientMultiAnalysisControl)
                {
                    PatientMultiAnalysisControl papContent = item.Content as PatientMultiAnalysisControl;
                    if (papContent.MenuId == avcp.MenuId)
                    {
                        isAnalisysViewExisting = true;
                        item.IsSelected = true;
                    }
                }
            }

            if (!isAnalisysViewExisting)
            {
                IMobilityMonitorAnalysisControlSettingsReceiver newControl = null;
                // Any type other than PatientAnalysisControl, including null, produces a
                // PatientMultiAnalysisControl.
                if (avcp.ControlToInstanciate == typeof(PatientAnalysisControl))
                {
                    newControl = new PatientAnalysisControl(avcp.PatientId, avcp.MenuId, AnalysisStartedTime, AnalysisEndedTime, false);
                }
                else
                {
                    newControl = new PatientMultiAnalysisControl(avcp.PatientId, avcp.MenuId, AnalysisStartedTime, AnalysisEndedTime, false);
                }

                // The collapsed visibility hides the tab header, so the tab is shown only by
                // selecting it in code.
                System.Windows.Controls.TabItem newItem = new System.Windows.Controls.TabItem()
                {
                    Visibility = Visibility.Collapsed,
                    Content = newControl,
                };
                Configuration.MainTabControl.Items.Add(newItem);
                // Selecting the tab right after adding it makes the new content appear at once.
                newItem.IsSelected = true;

                Logger.Log(LogType.Patient, "Analysis view was shown for patient '" + avcp.PatientId.ToString() + "'.");
            }
        }
    }
}
