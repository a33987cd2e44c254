/*
 * Switches the main view to the patient list. It selects the tab at index 1, marks the toolbar
 * item at index 2 as selected, and deselects every patient button and the live-view button. Both
 * indexes must match the layout of the tab control and the toolbar.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Printing;
using System.Windows;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class ShowPatiensViewCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            ((System.Windows.Controls.TabItem)Configuration.MainTabControl.Items[1]).IsSelected = true;
            // A different type at index 2 leaves tb null, and SetSelected then throws.
            ToolbarButton tb = Configuration.MenuToolBar.Items[2] as ToolbarButton;
            tb.SetSelected(true);
            foreach (object obj in Configuration.MenuToolBar.Items)
            {
                if (obj is PatientToolbarButton)
                {
                    PatientToolbarButton ptb = (PatientToolbarButton)obj;
                    ptb.SetSelected(false);
                }
                if (obj is LiveViewButton)
                {
                    LiveViewButton lfb = (LiveViewButton)obj;
                    lfb.SetSelected(false);
                }
            }
        }
    }
}
