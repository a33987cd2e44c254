/*
 * Opens an analysis view for one patient and keeps the row of patient buttons in the main toolbar
 * within a limit. Execute checks that the patient exists, clears its ContainsNewData flag and
 * saves at once, then refreshes the patient list. It takes the time window from a given monitoring
 * file, live data, the latest monitoring file or an explicit date. It builds a
 * PatientToolbarButton with a fresh MenuId and a new parameter bound to
 * AppCommands.ShowAnalysisViewCommand, appends it and runs that command immediately. When patient
 * buttons exceed the configured maximum, the first one and the tab whose control carries its
 * MenuId are removed; the finally block clears the wait cursor on every exit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.Controls;


namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Command used to show the patients analysis
    /// </summary>
    public class OpenAnalysisViewCommand : ICommand
    {
        #region ICommand Member

        /// <summary>
        /// Checks if command can be executed
        /// </summary>
        /// <param name="parameter">parameter for the command</param>
        /// <returns>True if command can be executed</returns>
        public bool CanExecute(object parameter)
        {
            // Always true. The checks happen inside Execute instead, where they end in a message
            // box.
            return true;
        }

        /// <summary>
        /// Occurs when the ability to execute the command changes
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Executes command
        /// </summary>
        /// <param name="parameter">parameter is AnalysisViewCommandParameter</param>
        public void Execute(object parameter)
        {
            // There is no catch, so exceptions reach the caller, but the finally still clears the
            // wait cursor.
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // The parameter must be an AnalysisViewCommandParameter. Anything else leaves
                // CommandParameter null, and the next access throws.
                AnalysisViewCommandParameter CommandParameter = parameter as AnalysisViewCommandParameter;

                using (DataLayer DataLayerTmp = new DataLayer())
                {
                    if (!DataLayerTmp.PatientExists(CommandParameter.PatientId))
                    {
                        System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_message, ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        return;
                    }

                    // The flag is cleared and saved before the window is worked out, so it stays
                    // cleared even if a later check returns early.
                    DataLayerTmp.GetPatientByPatientId(CommandParameter.PatientId).ContainsNewData = false;
                    DataLayerTmp.DataEntities.SaveChanges();

                    Configuration.PatientListControl.DisplayPatients(false);

                    DateTime MonitoringStartAt;
                    DateTime MonitoringEndAt;
                    AnalysisViewCommandParameter CommandParams;
                    PatientToolbarButton ToolbarButtonVar;
                    Patient PatientVar;
                    PatientToolbarButton ToolbarButtonNavigationBarVar;
                    int ToolbarButtonCount;

                    #region Analysis Start and End DateTime

                    // The window source is chosen in this order: a given monitoring file, live
                    // data, no date (the latest file), then the given date.
                    if (CommandParameter.MonitoringFileId != Guid.Empty)
                    {
                        // A file id that no longer exists stops the command with the not-found
                        // message.
                        if (!DataLayerTmp.MonitoringFileExists(CommandParameter.MonitoringFileId))
                        {
                            System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_message, ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            return;
                        }

                        MonitoringFile MonitoringFileVar = DataLayerTmp.GetMonitoringFileById(CommandParameter.MonitoringFileId);
                        // The file's own stored start and end are used unchanged, with no
                        // alignment to the display start hour.
                        MonitoringStartAt = MonitoringFileVar.MonitoringStartedAt;
                        MonitoringEndAt = MonitoringFileVar.MonitoringEndedAt;
                    }
                    else
                    {
                        if (CommandParameter.ShowLiveData) // last complete real time hour..
                        {
                            // The current local time is cut to the minute, moved one hour ahead
                            // and converted to UTC; the start lies DisplayTimeSpan hours earlier.
                            // Example: at 14:37:52 local with a span of 24, the window runs from
                            // 15:37 the previous day to 15:37 today, local time.
                            MonitoringEndAt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0).AddHours(1).ToUniversalTime();
                            MonitoringStartAt = MonitoringEndAt.AddHours(-1 * Configuration.CurrentUser.DisplayTimeSpan);
                        }
                        else if (CommandParameter.Date == DateTime.MinValue)
                        {
                            // With no date given, the latest monitoring file anchors the window.
                            MonitoringFile MonitoringFileVar = DataLayerTmp.GetLatestMonitoringFileByPatientId(CommandParameter.PatientId);

                            // Abort if no monitoring file found for this patient, avoid nullexception
                            if (MonitoringFileVar == null)
                            {
                                System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.PatientAnalysisControl_noDataForTheSelectedPatient_message, ZalneZa.MobilityMonitoring.MMStringLib.StringLib.PatientAnalysisControl_noDataForTheSelectedPatient_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                                return;
                            }

                            // Takes the calendar date of MonitoringEndedAt as stored, sets the
                            // hour to DisplayStartHour and steps back one day. The result has
                            // unspecified kind, so ToUniversalTime treats it as local. Example
                            // with DisplayStartHour 8 and span 24: a file ending on day 5 gives
                            // 08:00 on day 4 to 08:00 on day 5, local.
                            MonitoringEndAt = new DateTime(MonitoringFileVar.MonitoringEndedAt.Year, MonitoringFileVar.MonitoringEndedAt.Month, MonitoringFileVar.MonitoringEndedAt.Day, (int)Configuration.CurrentUser.DisplayStartHour, 0, 0).AddDays(-1);
                            MonitoringStartAt = (MonitoringEndAt).ToUniversalTime();
                            MonitoringEndAt = MonitoringStartAt.AddHours(Configuration.CurrentUser.DisplayTimeSpan);
                        }
                        else
                        {
                            // An explicit date opens its window at DisplayStartHour on that date.
                            // The time is read as local, converted to UTC and lasts
                            // DisplayTimeSpan hours.
                            MonitoringEndAt = new DateTime(CommandParameter.Date.Year, CommandParameter.Date.Month, CommandParameter.Date.Day, (int)Configuration.CurrentUser.DisplayStartHour, 0, 0);
                            MonitoringStartAt = MonitoringEndAt.ToUniversalTime();
                            MonitoringEndAt = MonitoringStartAt.AddHours(Configuration.CurrentUser.DisplayTimeSpan);
                        }
                    }

                    #endregion

                    #region Create Result Command and ToolbarButton

                    // A new MenuId per opening ties this button to the tab the command creates,
                    // and the trimming below relies on that link. ShowLiveData and Date are not
                    // copied; the computed window travels on the button instead.
                    CommandParams = new AnalysisViewCommandParameter()
                    {
                        PatientId = CommandParameter.PatientId,
                        MonitoringFileId = CommandParameter.MonitoringFileId,
                        MenuId = Guid.NewGuid(),
                    };

                    CommandParams.ControlToInstanciate = CommandParameter.ControlToInstanciate;
                    // Without a requested control type, the standard analysis control is used.
                    if (CommandParams.ControlToInstanciate == null) CommandParams.ControlToInstanciate = typeof(Controls.PatientAnalysisControl);

                    ToolbarButtonVar = new PatientToolbarButton();

                    PatientVar = DataLayerTmp.GetPatientByPatientId(CommandParams.PatientId);
                    PatientFirstnameAndLastnameConverter PatientFirstnameAndLastnameConverterVar = new PatientFirstnameAndLastnameConverter();

                    // The converter is called directly with first name, last name and patient
                    // number, in the order it expects.
                    ToolbarButtonVar.PatientName = (string)PatientFirstnameAndLastnameConverterVar.Convert(new object[] { PatientVar.Firstname, PatientVar.Lastname, PatientVar.PatientNumber }, typeof(string), null, null);
                    ToolbarButtonVar.PatientId = CommandParams.PatientId;
                    ToolbarButtonVar.MenuId = CommandParams.MenuId;
                    ToolbarButtonVar.AnalysisStartedTime = MonitoringStartAt;
                    ToolbarButtonVar.AnalysisEndedTime = MonitoringEndAt;
                    ToolbarButtonVar.MonitoringFileId = CommandParams.MonitoringFileId;

                    ToolbarButtonVar.Command = AppCommands.ShowAnalysisViewCommand;
                    ToolbarButtonVar.CommandParameter = CommandParams;
                    // The height is copied from the toolbar item at index 2, which must exist and
                    // be a ToolbarButton or the cast throws.
                    ToolbarButtonVar.Height = ((ToolbarButton)Configuration.MenuToolBar.Items[2]).ActualHeight;
                    Configuration.MenuToolBar.Items.Add(ToolbarButtonVar);

                    #endregion

                    // Runs the same command the button runs on click, so the view opens right
                    // away.
                    ToolbarButtonVar.Command.Execute(CommandParams);

                    #region Remove first toolbar button and its tab when there are too many

                    ToolbarButtonNavigationBarVar = null;
                    ToolbarButtonCount = 0;

                    // New buttons are appended at the end, so the first patient button in toolbar
                    // order is the oldest; all patient buttons are counted.
                    foreach (object EnumeratorVar in Configuration.MenuToolBar.Items)
                    {
                        if (EnumeratorVar is PatientToolbarButton)
                        {
                            if (ToolbarButtonNavigationBarVar == null)
                                ToolbarButtonNavigationBarVar = EnumeratorVar as PatientToolbarButton;
                            ++ToolbarButtonCount;
                        }
                    }

                    // Only a count strictly above the maximum trims, and one button goes per call.
                    // Example: with a maximum of 5, opening a sixth view removes the first.
                    if (ToolbarButtonCount > Configuration.Settings.maximumToolbarButtons)
                    {
                        System.Windows.Controls.TabItem TabItemVariabel = null;

                        // The tab is found through the MenuId held by either analysis control
                        // type; other tab contents are skipped.
                        foreach (System.Windows.Controls.TabItem Tabi in Configuration.MainTabControl.Items)
                        {
                            if (Tabi.Content is PatientAnalysisControl)
                            {
                                if (((PatientAnalysisControl)(Tabi.Content)).MenuId == ToolbarButtonNavigationBarVar.MenuId)
                                {
                                    TabItemVariabel = Tabi;
                                    break;
                                }
                            }
                            else if (Tabi.Content is Controls.PatientMultiAnalysisControl)
                            {
                                if (((PatientMultiAnalysisControl)(Tabi.Content)).MenuId == ToolbarButtonNavigationBarVar.MenuId)
                                {
                                    TabItemVariabel = Tabi;
                                    break;
                                }
                            }
                        }

                        // The tab is removed before its toolbar button.
                        Configuration.MainTabControl.Items.Remove(TabItemVariabel);
                        Configuration.MenuToolBar.Items.Remove(ToolbarButtonNavigationBarVar);
                    }
                    #endregion
                }
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        #endregion
    }
}
