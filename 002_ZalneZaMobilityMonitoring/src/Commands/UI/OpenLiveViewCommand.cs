/*
 * Switches the main view to the live view. It selects the first tab, marks the toolbar's second
 * item as selected, and then clears the selection of every patient button and plain toolbar
 * button. This depends on index 0 of the tab control and index 1 of the toolbar holding the
 * live-view parts.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class OpenLiveViewCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            ((System.Windows.Controls.TabItem)Configuration.MainTabControl.Items[0]).IsSelected = true;
            // The as cast yields null if index 1 holds another type, and SetSelected would then
            // throw.
            LiveViewButton lfb = Configuration.MenuToolBar.Items[1] as LiveViewButton;
            lfb.SetSelected(true);
            foreach (object obj in Configuration.MenuToolBar.Items)
            {
                if (obj is PatientToolbarButton)
                {
                    PatientToolbarButton ptb = (PatientToolbarButton)obj;
                    ptb.SetSelected(false);
                }
                if (obj is ToolbarButton)
                {
                    ToolbarButton tb = (ToolbarButton)obj;
                    tb.SetSelected(false);
                }
            }
        }
    }
}
