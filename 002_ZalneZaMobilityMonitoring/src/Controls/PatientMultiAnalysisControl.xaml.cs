/*
 * Shows one patient's mobility analysis as a legend plus five day diagrams: the first covers the
 * current start–end window and each later one is the same window moved back one more day. The
 * constructor loads the patient and makes this control the settings receiver of every child, so a
 * child changing settings triggers a full rebuild through SettingsChanged. All time navigation
 * goes through the same steps: change AnalysisStartedDate and AnalysisEndedDate, then call
 * InitilizeAnalysisControls. That method re-initializes every child, the name, the time controls
 * and the device id. The day and hour buttons collect quick repeated clicks through
 * DispatcherTimers and then apply one combined shift.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls
{
    public partial class PatientMultiAnalysisControl : UserControl, IMobilityMonitorAnalysisControlSettingsReceiver
    {
        /// <summary>
        /// Equals the number of day diagrams, mobilityMonitor_1 to mobilityMonitor_5. Being public,
        /// static and not readonly, it can be reassigned from outside.
        /// </summary>
        public static int DIAGRAMCOUNT = 5;

        #region Dependency Properties
        /// <summary>
        /// Width of the side navigation buttons: 100 in normal view and 0 in print view, where the
        /// buttons are hidden.
        /// </summary>
        public static readonly DependencyProperty SideButtonsWidthProperty = DependencyProperty.Register("SideButtonsWidth", typeof(int), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(int)));
        public int SideButtonsWidth
        {
            get { return (int)GetValue(SideButtonsWidthProperty); }
            set { SetValue(SideButtonsWidthProperty, value); }
        }

        public static readonly DependencyProperty Visibility_PrintProperty = DependencyProperty.Register("Visibility_Print", typeof(Visibility), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(Visibility)));
        public Visibility Visibility_Print
        {
            get { return (Visibility)GetValue(Visibility_PrintProperty); }
            set { SetValue(Visibility_PrintProperty, value); }
        }

        public static readonly DependencyProperty Visibility_NoPrintProperty = DependencyProperty.Register("Visibility_NoPrint", typeof(Visibility), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(Visibility)));
        public Visibility Visibility_NoPrint
        {
            get { return (Visibility)GetValue(Visibility_NoPrintProperty); }
            set { SetValue(Visibility_NoPrintProperty, value); }
        }

        /// <summary>
        /// The analysis window is held in UTC; the time controls convert it to local time only for
        /// display. The duration is end minus start, for example 16 hours for the day view.
        /// </summary>
        public static readonly DependencyProperty AnalysisStartedDateProperty = DependencyProperty.Register("AnalysisStartedDate", typeof(DateTime), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(DateTime)));
        public DateTime AnalysisStartedDate
        {
            get { return (DateTime)GetValue(AnalysisStartedDateProperty); }
            set { SetValue(AnalysisStartedDateProperty, value); }
        }
        public static readonly DependencyProperty AnalysisEndedDateProperty = DependencyProperty.Register("AnalysisEndedDate", typeof(DateTime), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(DateTime)));
        public DateTime AnalysisEndedDate
        {
            get { return (DateTime)GetValue(AnalysisEndedDateProperty); }
            set { SetValue(AnalysisEndedDateProperty, value); }
        }

        /// <summary>
        /// Tolerance settings handed to every child diagram. InitilizeAnalysisControls sets it
        /// again on each rebuild.
        /// </summary>
        public static readonly DependencyProperty MobilityToleranceConfigurationProperty = DependencyProperty.Register("MobilityToleranceConfiguration", typeof(MobilityToleranceConfiguration), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(null));
        public MobilityToleranceConfiguration MobilityToleranceConfiguration
        {
            get { return (MobilityToleranceConfiguration)GetValue(MobilityToleranceConfigurationProperty); }
            set { SetValue(MobilityToleranceConfigurationProperty, value); }
        }

        /// <summary>
        /// Handed unchanged to all six children on each initialization.
        /// </summary>
        public static readonly DependencyProperty DisplaySmallChangeOfPositionProperty = DependencyProperty.Register("DisplaySmallChangeOfPosition", typeof(bool), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(bool)));
        public bool DisplaySmallChangeOfPosition
        {
            get { return (bool)GetValue(DisplaySmallChangeOfPositionProperty); }
            set { SetValue(DisplaySmallChangeOfPositionProperty, value); }
        }

        /// <summary>
        /// Every DataLayer lookup uses this id, and every time change first checks that the patient
        /// still exists.
        /// </summary>
        public static readonly DependencyProperty PatientIdProperty = DependencyProperty.Register("PatientId", typeof(Guid), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(Guid)));
        public Guid PatientId
        {
            get { return (Guid)GetValue(PatientIdProperty); }
            set { SetValue(PatientIdProperty, value); }
        }

        /// <summary>
        /// Used to find this view's own PatientToolbarButton in the main menu toolbar.
        /// </summary>
        public static readonly DependencyProperty MenuIdProperty = DependencyProperty.Register("MenuId", typeof(Guid), typeof(PatientMultiAnalysisControl), new UIPropertyMetadata(default(Guid)));
        public Guid MenuId
        {
            get { return (Guid)GetValue(MenuIdProperty); }
            set { SetValue(MenuIdProperty, value); }
        }
        #endregion

        #region Private Attributes
        /// <summary>
        /// Loaded once in the constructor and only read afterwards, for the name text. It stays
        /// null with the parameterless constructor.
        /// </summary>
        private Patient patient = null;
        private bool isPrintView = false;
        /// <summary>
        /// Used as a fallback only while the legend has no configuration of its own, so a setting
        /// chosen in the legend takes priority after it exists.
        /// </summary>
        private MobilityToleranceConfiguration predefinedMobilityToleranceConfiguration = null;
        /// <summary>
        /// When set, it overrides DisplaySmallChangeOfPosition on every rebuild. When null, the
        /// current user's preference is applied once, on the first rebuild only.
        /// </summary>
        private bool? predefinedDisplaySmallChangeOfPosition = null;
        /// <summary>
        /// Loaded can be raised more than once, for example when the control is added to the visual
        /// tree again. This flag makes the height growth happen only once.
        /// </summary>
        private bool alreadyLoadedFired = false;
        private bool firstRound = true; // wird maßgeblich benötigt, damit die ausgewählten Werte bei refresh beibehalten werden wenn configuration nicht setze.

        // day forward timer
        DispatcherTimer dayForwardTimer = new DispatcherTimer(DispatcherPriority.Send);
        /// <summary>
        /// Number of forward day clicks collected since the last applied shift. The hour and back
        /// counters below follow the same pattern.
        /// </summary>
        int dayForwardCounter = 0;
        /// <summary>
        /// Starts at -1, so the first click raises it to 0; each further click before the tick adds
        /// one more wait.
        /// </summary>
        int dayForwardTimerWaits = -1;

        // hour forward timer
        DispatcherTimer hourForwardTimer = new DispatcherTimer(DispatcherPriority.Send);
        int hourForwardCounter = 0;
        int hourForwardTimerWaits = -1;

        // day back timer
        DispatcherTimer dayBackTimer = new DispatcherTimer(DispatcherPriority.Send);
        int dayBackCounter = 0;
        int dayBackTimerWaits = -1;

        // hour back timer
        DispatcherTimer hourBackTimer = new DispatcherTimer(DispatcherPriority.Send);
        int hourBackCounter = 0;
        int hourBackTimerWaits = -1;
        #endregion
        
        #region "Constructors"
        /// <summary>
        /// Used when a caller presets tolerance, small-change display and width, for example for
        /// printing. The presets are stored before InternalConstructor so that its first
        /// InitilizeAnalysisControls already uses them.
        /// </summary>
        public PatientMultiAnalysisControl(Guid patientId, Guid menuId, DateTime analysisStartedDate, DateTime analysisEndedDate, bool isPrintView, double width, MobilityToleranceConfiguration predefinedMobilityToleranceConfiguration, bool? predefinedDisplaySmallChangeOfPosition)
        {
            this.predefinedMobilityToleranceConfiguration = predefinedMobilityToleranceConfiguration;
            this.predefinedDisplaySmallChangeOfPosition = predefinedDisplaySmallChangeOfPosition;
            InternalConstructor(patientId, menuId, analysisStartedDate, analysisEndedDate, isPrintView);
            Width = width;
        }
        /// <summary>
        /// No presets: the tolerance comes from the legend or from a default with device settings,
        /// and small-change display from the current user.
        /// </summary>
        public PatientMultiAnalysisControl(Guid patientId, Guid menuId, DateTime analysisStartedDate, DateTime analysisEndedDate, bool isPrintView)
        {
            InternalConstructor(patientId, menuId, analysisStartedDate, analysisEndedDate, isPrintView);
        }
        /// <summary>
        /// Sets only the XAML content and the button width. No patient, dates or settings receivers
        /// are assigned.
        /// </summary>
        public PatientMultiAnalysisControl()
        {
            InitializeComponent();
            SideButtonsWidth = 100;
        }
        /// <summary>
        /// The order of steps matters. The patient is loaded before InitializeComponent. Named
        /// elements are set up only after InitializeComponent has created them. The children become
        /// settings receivers before the first initialization.
        /// </summary>
        private void InternalConstructor(Guid patientId, Guid menuId, DateTime analysisStartedDate, DateTime analysisEndedDate, bool isPrintView)
        {
            PatientId = patientId;
            MenuId = menuId;
            // Seconds are removed from both ends, so the window starts on whole minutes.
            AnalysisStartedDate = analysisStartedDate.RemoveSeconds();
            AnalysisEndedDate = analysisEndedDate.RemoveSeconds();
            this.isPrintView = isPrintView;

            // The DataLayer is disposed right after the single lookup; each later check opens a
            // new one.
            using (DataLayer dataLayer = new DataLayer())
            {
                patient = dataLayer.GetPatientByPatientId(patientId);
            }

            // Must run before the print or normal branch, which sets scrollViewer,
            // versionInformationTextBlock and the child monitors.
            InitializeComponent();
            // Print view shows the print-only parts, hides the navigation buttons and lets the
            // page grow to its full content height.
            if (isPrintView)
            {
                Visibility_Print = Visibility.Visible;
                Visibility_NoPrint = Visibility.Collapsed;
                SideButtonsWidth = 0;
                // Scrollbars are turned off and the height is set to NaN (auto), so all diagrams
                // lay out at full size and none is cut off by scrolling.
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scrollViewer.Height = Double.NaN;
                versionInformationTextBlock.Text = StringLib.PatientAnalysisControl_version + " " + Configuration.CurrentVersion;
            }
            else
            {
                Visibility_Print = Visibility.Collapsed;
                Visibility_NoPrint = Visibility.Visible;
                SideButtonsWidth = 100;
            }

            // Each child gets this control as its receiver, so a settings change in any diagram
            // calls SettingsChanged and redraws all of them the same way.
            mobilityMonitor_legend.MobilityMonitorAnalysisControlSettingsReceiver = this;
            mobilityMonitor_1.MobilityMonitorAnalysisControlSettingsReceiver = this;
            mobilityMonitor_2.MobilityMonitorAnalysisControlSettingsReceiver = this;
            mobilityMonitor_3.MobilityMonitorAnalysisControlSettingsReceiver = this;
            mobilityMonitor_4.MobilityMonitorAnalysisControlSettingsReceiver = this;
            mobilityMonitor_5.MobilityMonitorAnalysisControlSettingsReceiver = this;

            // The first full build uses the presets or defaults, because the legend has no
            // configuration yet.
            InitilizeAnalysisControls();
            // MANUELLES RESIZING DER GESAMTEN SEITE amHauptfenster
            Configuration.MainWindow.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Enlarges the scroll viewer by how much the main window is taller than 768. For example,
        /// a 900 pixel window adds 132. The SizeChanged handler then follows later changes.
        /// </summary>
        private void PatientMultiAnalysisControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can be raised again on re-attach; without this check the extra height would
            // be added each time.
            if (alreadyLoadedFired) return;
            alreadyLoadedFired = true;

            // RESIZE THE PATIENTMULTIANALYSIS CONTROL TO THE WINDOW SIZE
            double diff = Configuration.MainWindow.ActualHeight - 768;
            // Windows of 768 or less leave the designed height unchanged.
            if (diff > 0) scrollViewer.Height += diff;
        }

        // MANUELLES RESIZING DER GESAMTEN SEITE amHauptfenster
        void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only the change in height is applied. For example, growing the window from 800 to
            // 850 adds 50 to the scroll viewer, and shrinking it subtracts the same amount.
            double diff = e.NewSize.Height - e.PreviousSize.Height;
            scrollViewer.Height += diff;
        }

        /// <summary>
        /// Called back by the child monitors through the receiver interface. It rebuilds everything
        /// so the new settings, which the legend now holds, reach all diagrams.
        /// </summary>
        public void SettingsChanged()
        {
            InitilizeAnalysisControls();
        }

        /// <summary>
        /// Passes the print step on to the legend and all five diagrams. It is meant to be called
        /// after construction with isPrintView set.
        /// </summary>
        public void PrintPostInitilize()
        {
            mobilityMonitor_legend.PrintPostInitilize();
            mobilityMonitor_1.PrintPostInitilize();
            mobilityMonitor_2.PrintPostInitilize();
            mobilityMonitor_3.PrintPostInitilize();
            mobilityMonitor_4.PrintPostInitilize();
            mobilityMonitor_5.PrintPostInitilize();
        }

        /// <summary>
        /// Rebuilds the whole view from the current dates and settings. Every navigation path ends
        /// here.
        /// </summary>
        public void InitilizeAnalysisControls()
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                // If the patient has been deleted, it shows a message and stops before any child
                // is changed, so the old diagrams stay on screen.
                if (!dataLayer.PatientExists(PatientId))
                {
                    MessageBox.Show(StringLib.Database_ObjectNotFound_message,
                        StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            // In print view the wait cursor is not shown or cleared.
            if (!isPrintView) Mouse.OverrideCursor = Cursors.Wait;
            // The tolerance is chosen in this order: the legend's current configuration, then the
            // preset, then a new one that uses the device settings and zero tolerance hours.
            MobilityToleranceConfiguration mc = mobilityMonitor_legend.MobilityToleranceConfiguration;
            if (mc == null) mc = predefinedMobilityToleranceConfiguration;
            if (mc == null)
            {
                // Fallback used when there is neither a legend setting nor a preset.
                mc = new MobilityToleranceConfiguration(); mc.UseDeviceSettings = true; mc.ToleranceHours = 0;
            }
            MobilityToleranceConfiguration = mc;
            // A preset wins on every rebuild. Without one, the user's preference is used once, and
            // later rebuilds keep whatever value the property has by then.
            if (predefinedDisplaySmallChangeOfPosition != null) DisplaySmallChangeOfPosition = (bool)predefinedDisplaySmallChangeOfPosition;
            // firstRound is cleared here, so later refreshes keep the value chosen in the UI
            // instead of resetting it to the user default.
            if (firstRound && predefinedDisplaySmallChangeOfPosition == null) { firstRound = false; DisplaySmallChangeOfPosition = Configuration.CurrentUser.ShowSmallChangeOfPosition; }
            mobilityMonitor_legend.Initialize(PatientId, AnalysisStartedDate, AnalysisEndedDate, isPrintView, MobilityToleranceConfiguration, DisplaySmallChangeOfPosition);
            mobilityMonitor_1.Initialize(PatientId, AnalysisStartedDate, AnalysisEndedDate, isPrintView, MobilityToleranceConfiguration, DisplaySmallChangeOfPosition);
            // Diagrams 2 to 5 show the same clock window 1, 2, 3 and 4 days earlier. For example,
            // a 06:00–22:00 window on diagram 1 becomes 06:00–22:00 of the previous day on diagram
            // 2.
            mobilityMonitor_2.Initialize(PatientId, AnalysisStartedDate.AddDays(-1), AnalysisEndedDate.AddDays(-1), isPrintView, MobilityToleranceConfiguration, DisplaySmallChangeOfPosition);
            mobilityMonitor_3.Initialize(PatientId, AnalysisStartedDate.AddDays(-2), AnalysisEndedDate.AddDays(-2), isPrintView, MobilityToleranceConfiguration, DisplaySmallChangeOfPosition);
            mobilityMonitor_4.Initialize(PatientId, AnalysisStartedDate.AddDays(-3), AnalysisEndedDate.AddDays(-3), isPrintView, MobilityToleranceConfiguration, DisplaySmallChangeOfPosition);
            mobilityMonitor_5.Initialize(PatientId, AnalysisStartedDate.AddDays(-4), AnalysisEndedDate.AddDays(-4), isPrintView, MobilityToleranceConfiguration, DisplaySmallChangeOfPosition);

            // The preparation calls follow Initialize, so each child lays out data that was just
            // set. The legend gets its own layout, separate from the five day diagrams.
            mobilityMonitor_legend.PrepareLegendView();
            mobilityMonitor_1.PrepareMultiView();
            mobilityMonitor_2.PrepareMultiView();
            mobilityMonitor_3.PrepareMultiView();
            mobilityMonitor_4.PrepareMultiView();
            mobilityMonitor_5.PrepareMultiView();

            // The converter builds one display string from first name, last name and patient
            // number; the same string is used as the tooltip.
            patientNameTextBlock.Text = (string)new PatientFirstnameAndLastnameConverter().Convert(new object[] { patient.Firstname, patient.Lastname, patient.PatientNumber }, typeof(string), null, null);
            patientNameTextBlock.ToolTip = (string)new PatientFirstnameAndLastnameConverter().Convert(new object[] { patient.Firstname, patient.Lastname, patient.PatientNumber }, typeof(string), null, null);
            // Syncs the date picker and combo boxes to the possibly changed window without raising
            // their change handlers.
            InitializeDisplayTimeSpanControls();
            if (isPrintView)
            {
                // In print view the left column shrinks to 50 and the right column is removed.
                dataGridColumnLeft.Width = new GridLength(50);
                dataGridColumnRight.Width = new GridLength(0);
            }
            // Refreshes the device id for the new window. The wait cursor is cleared only after
            // this last step.
            DisplayDeviceId();
            if (!isPrintView) Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Shows the id of the device that recorded the last monitoring item in the window, split
        /// into a first part ending in a dot and a last part.
        /// </summary>
        private void DisplayDeviceId()
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                // Only the last item in the window is used, so if the device changed within the
                // window, the later device is shown.
                var lastItem = dataLayer.GetLastMonitoringItemInRange(PatientId, AnalysisStartedDate, AnalysisEndedDate);
                if (lastItem != null)
                {
                    string deviceId = lastItem.MonitoringFile.FileGroup.MonitoringDevice.DeviceId;
                    // Ids containing "_" are split on "_", and the output is still joined with
                    // dots. For example, "12_34_5678" shows as "12.34." and "5678", the same as
                    // "12.34.5678".
                    if (deviceId.Contains("_")) // DEPRECATED OLD BUG-DATA
                    {
                        DeviceIdFirstPart.Text = deviceId.Split("_".ToCharArray())[0] + "." + deviceId.Split("_".ToCharArray())[1] + ".";
                        DeviceIdLastPart.Text = deviceId.Split("_".ToCharArray())[2];
                    }
                    else
                    {
                        // Takes the first three dot-separated parts; any parts after the third are
                        // not shown.
                        DeviceIdFirstPart.Text = deviceId.Split(".".ToCharArray())[0] + "." + deviceId.Split(".".ToCharArray())[1] + ".";
                        DeviceIdLastPart.Text = deviceId.Split(".".ToCharArray())[2];
                    }
                }
                else
                {
                    // Placeholder shown when the window has no monitoring data.
                    DeviceIdFirstPart.Text = "---.--.----";
                    DeviceIdLastPart.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Sets the start-hour combo, the date picker and the span combo from the current window.
        /// It is called from InitilizeAnalysisControls.
        /// </summary>
        private void InitializeDisplayTimeSpanControls()
        {
            // The handlers are detached first. Otherwise setting the values below would call
            // timeControl_SelectionChanged, which rebuilds again and resets the dates from the
            // controls.
            timeSpanComboBox.SelectionChanged -= new SelectionChangedEventHandler(timeControl_SelectionChanged);
            startDateDatePicker.DatePickerControl.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(timeControl_SelectionChanged);
            startDateTimeComboBox.SelectionChanged -= new SelectionChangedEventHandler(timeControl_SelectionChanged);

            // Works in local time, with the combo index equal to the hour. For example, a local
            // start at 18:xx selects index 18.
            startDateTimeComboBox.SelectedIndex = AnalysisStartedDate.ToLocalTime().Hour;
            startDateDatePicker.SelectedDate = AnalysisStartedDate.ToLocalTime();

            // The whole-hour duration, truncated by the int cast, is matched to the item Tags. For
            // example, a 16 hour window selects the item tagged "16", and a 15.5 hour window
            // matches "15".
            double diffInHours = AnalysisEndedDate.Subtract(AnalysisStartedDate).TotalHours;
            foreach (ComboBoxItem timeSpanComboBoxItem in timeSpanComboBox.Items)
            {
                // Each item's Tag must parse as an integer, or int.Parse throws.
                if (int.Parse(timeSpanComboBoxItem.Tag.ToString()) == (int)diffInHours)
                    timeSpanComboBoxItem.IsSelected = true;
            }

            // Once a known span is selected, the first item is hidden and disabled. If the
            // duration matches no tag, it stays available.
            if (timeSpanComboBox.SelectedIndex != -1)
            {
                ((ComboBoxItem)timeSpanComboBox.Items[0]).Visibility = Visibility.Collapsed;
                ((ComboBoxItem)timeSpanComboBox.Items[0]).IsEnabled = false;
            }

            // Reattached after all values are set, so only real user changes reach the handler.
            timeSpanComboBox.SelectionChanged += new SelectionChangedEventHandler(timeControl_SelectionChanged);
            startDateDatePicker.DatePickerControl.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(timeControl_SelectionChanged);
            startDateTimeComboBox.SelectionChanged += new SelectionChangedEventHandler(timeControl_SelectionChanged);
        }

        /// <summary>
        /// Builds a new window from the three controls and rebuilds, after checking that the
        /// patient still exists.
        /// </summary>
        private void timeControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                if (!dataLayer.PatientExists(PatientId))
                {
                    MessageBox.Show(StringLib.Database_ObjectNotFound_message,
                        StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            Mouse.OverrideCursor = Cursors.Wait;
            // The first span item is hidden and disabled on the first user change, so it cannot be
            // chosen again.
            if (((ComboBoxItem)timeSpanComboBox.Items[0]).IsEnabled)
            {
                ((ComboBoxItem)timeSpanComboBox.Items[0]).Visibility = Visibility.Collapsed;
                ((ComboBoxItem)timeSpanComboBox.Items[0]).IsEnabled = false;
            }

            // The start is the picked date at the hour given before ":" in the time item's Tag,
            // with minutes and seconds set to zero. For example, "07:00" gives 07:00 local time,
            // which is then converted to UTC.
            DateTime startDate = new DateTime(startDateDatePicker.SelectedDate.Value.Year, startDateDatePicker.SelectedDate.Value.Month, startDateDatePicker.SelectedDate.Value.Day, int.Parse(((ComboBoxItem)startDateTimeComboBox.SelectedItem).Tag.ToString().Split(":".ToCharArray())[0]), 0, 0).ToUniversalTime();
            int timeSpanHours = int.Parse(((ComboBoxItem)timeSpanComboBox.SelectedItem).Tag.ToString());
            // The end is the start plus the chosen span's tagged hours. For example, a 07:00 start
            // with a 16 hour span ends at 23:00 local time.
            DateTime endDate = startDate.AddHours(timeSpanHours);

            AnalysisStartedDate = startDate;
            AnalysisEndedDate = endDate;
            InitilizeAnalysisControls();
        }

        #region Scrolling
        /// <summary>
        /// Collects day-forward clicks. Each click adds one Tick subscription and one wait, then
        /// restarts the timer with the configured delay.
        /// </summary>
        private void DayForwardButton_Click(object sender, RoutedEventArgs e)
        {
            dayForwardCounter++;
            // With one subscription per click, a single tick runs the handler once per pending
            // click.
            dayForwardTimerWaits++;
            dayForwardTimer.Interval = new TimeSpan(0, 0, 0, 0, Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            // This adds a new subscription on every click; each Tick handler run removes one.
            dayForwardTimer.Tick += new EventHandler(dayForwardTimer_Tick);
            dayForwardTimer.Start();
        }

        /// <summary>
        /// Each handler run removes one subscription and stops the timer. Earlier runs only count
        /// down the waits, and the last run applies the total. For example, three quick clicks give
        /// counter 3 and waits 2; the tick runs three times, with waits going 2→1, 1→0, and then a
        /// single 3 day shift.
        /// </summary>
        void dayForwardTimer_Tick(object sender, EventArgs e)
        {
            dayForwardTimer.Tick -= new EventHandler(dayForwardTimer_Tick);
            dayForwardTimer.Stop();
            // A positive wait means more subscriptions are still queued for this tick, so the
            // shift is held back.
            if (dayForwardTimerWaits > 0)
            {
                dayForwardTimerWaits--; // GEDULDET SICH NOCH ETWAS...
            }
            else
            {
                // Both ends move by the same amount, so the duration does not change.
                AnalysisStartedDate = AnalysisStartedDate.AddDays(dayForwardCounter);
                AnalysisEndedDate = AnalysisEndedDate.AddDays(dayForwardCounter);
                InitilizeAnalysisControls();
                UpdatePatienToolbarButton();

                // Reset to the idle state, so the next click starts again from counter 1 and waits
                // 0.
                dayForwardCounter = 0;
                dayForwardTimerWaits = -1;
            }
        }

        /// <summary>
        /// Works like the day-forward button, but with hour steps and its own timer, counter and
        /// waits.
        /// </summary>
        private void HourForwardButton_Click(object sender, RoutedEventArgs e)
        {
            hourForwardCounter++;
            hourForwardTimerWaits++;
            hourForwardTimer.Interval = new TimeSpan(0, 0, 0, 0, Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            hourForwardTimer.Tick += new EventHandler(hourForwardTimer_Tick);
            hourForwardTimer.Start();
        }

        /// <summary>
        /// Same countdown as dayForwardTimer_Tick. The final run moves the window forward by the
        /// collected number of hours.
        /// </summary>
        void hourForwardTimer_Tick(object sender, EventArgs e)
        {
            hourForwardTimer.Tick -= new EventHandler(hourForwardTimer_Tick);
            hourForwardTimer.Stop();
            if (hourForwardTimerWaits > 0)
            {
                hourForwardTimerWaits--; // GEDULDET SICH NOCH ETWAS...
            }
            else
            {
                AnalysisStartedDate = AnalysisStartedDate.AddHours(hourForwardCounter);
                AnalysisEndedDate = AnalysisEndedDate.AddHours(hourForwardCounter);
                InitilizeAnalysisControls();
                UpdatePatienToolbarButton();

                hourForwardCounter = 0;
                hourForwardTimerWaits = -1;
            }
        }

        /// <summary>
        /// Works like the day-forward button, but moves the window earlier.
        /// </summary>
        private void DayBackButton_Click(object sender, RoutedEventArgs e)
        {
            dayBackCounter++;
            dayBackTimerWaits++;
            dayBackTimer.Interval = new TimeSpan(0, 0, 0, 0, Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            dayBackTimer.Tick += new EventHandler(dayBackTimer_Tick);
            dayBackTimer.Start();
        }

        /// <summary>
        /// Same countdown as dayForwardTimer_Tick. The counter is negated, so three clicks move
        /// both ends back three days.
        /// </summary>
        void dayBackTimer_Tick(object sender, EventArgs e)
        {
            dayBackTimer.Tick -= new EventHandler(dayBackTimer_Tick);
            dayBackTimer.Stop();
            if (dayBackTimerWaits > 0)
            {
                dayBackTimerWaits--; // GEDULDET SICH NOCH ETWAS...
            }
            else
            {
                // -1 × counter makes the collected clicks move the window back. For example,
                // counter 2 gives AddDays(-2).
                AnalysisStartedDate = AnalysisStartedDate.AddDays(-1 * dayBackCounter);
                AnalysisEndedDate = AnalysisEndedDate.AddDays(-1 * dayBackCounter);
                InitilizeAnalysisControls();
                UpdatePatienToolbarButton();

                dayBackCounter = 0;
                dayBackTimerWaits = -1;
            }
        }

        /// <summary>
        /// Backward version of the hour button, with its own timer and state.
        /// </summary>
        private void HourBackButton_Click(object sender, RoutedEventArgs e)
        {
            hourBackCounter++;
            hourBackTimerWaits++;
            hourBackTimer.Interval = new TimeSpan(0, 0, 0, 0, Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            hourBackTimer.Tick += new EventHandler(hourBackTimer_Tick);
            hourBackTimer.Start();
        }

        /// <summary>
        /// Same countdown as the other ticks. The final run moves both ends back by the collected
        /// number of hours.
        /// </summary>
        void hourBackTimer_Tick(object sender, EventArgs e)
        {
            hourBackTimer.Tick -= new EventHandler(hourBackTimer_Tick);
            hourBackTimer.Stop();
            if (hourBackTimerWaits > 0)
            {
                hourBackTimerWaits--; // GEDULDET SICH NOCH ETWAS...
            }
            else
            {
                AnalysisStartedDate = AnalysisStartedDate.AddHours(-1 * hourBackCounter);
                AnalysisEndedDate = AnalysisEndedDate.AddHours(-1 * hourBackCounter);
                InitilizeAnalysisControls();
                UpdatePatienToolbarButton();

                hourBackCounter = 0;
                hourBackTimerWaits = -1;
            }
        }

        /// <summary>
        /// Copies the new start time to the toolbar button that belongs to this view's MenuId. It
        /// is called only after the day and hour shifts.
        /// </summary>
        private void UpdatePatienToolbarButton()
        {
            foreach (var button in Configuration.MenuToolBar.Items)
            {
                if (button is PatientToolbarButton)
                {
                    PatientToolbarButton ptb = button as PatientToolbarButton;
                    // Only the button with this view's MenuId is updated, so views of other
                    // patients or menus keep their own start time.
                    if (ptb.MenuId == MenuId)
                    {
                        ptb.AnalysisStartedTime = AnalysisStartedDate;
                    }
                }
            }
        }

        #endregion

        #region Set Standard-Time
        /// <summary>
        /// Preset: 12:00 local time on the current start day, for 24 hours, ending at 12:00 the
        /// next day.
        /// </summary>
        private void twentyFourHoursStandardViewButton_Click(object sender, RoutedEventArgs e)
        {
            int startHour = 12;
            int durationHours = 24;
            SetStandardTime(startHour, durationHours);
        }

        /// <summary>
        /// Preset: 06:00 local time for 16 hours, ending at 22:00 the same day.
        /// </summary>
        private void dayStandardViewButton_Click(object sender, RoutedEventArgs e)
        {
            int startHour = 6;
            int durationHours = 16;
            SetStandardTime(startHour, durationHours);
        }

        /// <summary>
        /// Preset: 18:00 local time for 16 hours, ending at 10:00 the next day.
        /// </summary>
        private void nightStandardViewButton_Click(object sender, RoutedEventArgs e)
        {
            int startHour = 18;
            int durationHours = 16;
            SetStandardTime(startHour, durationHours);
        }

        /// <summary>
        /// Moves the window to a fixed local start hour on the current start day with a fixed
        /// duration, then rebuilds. The patient is checked first, like the other time changes.
        /// </summary>
        private void SetStandardTime(int startHour, int durationHours)
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                if (!dataLayer.PatientExists(PatientId))
                {
                    MessageBox.Show(StringLib.Database_ObjectNotFound_message,
                        StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            Mouse.OverrideCursor = Cursors.Wait;

            // The date part is taken in local time, so the preset hour is a local clock hour. For
            // example, a start at 03:00 local on some day with startHour 18 gives 18:00 local on
            // that same day, converted back to UTC.
            DateTime startDate = AnalysisStartedDate.ToLocalTime().Date.AddHours(startHour).ToUniversalTime();
            DateTime endDate = startDate.AddHours(durationHours);

            AnalysisStartedDate = startDate;
            AnalysisEndedDate = endDate;
            InitilizeAnalysisControls();
        }

        #endregion

        #endregion
    }
}
