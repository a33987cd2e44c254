/*
 * Shows one patient's mobility analysis for a time window held as a start and an end date, and
 * lets the user move or reshape that window. Construction stores the patient, menu id, window and
 * print mode in dependency properties, loads the patient record and builds the XAML tree. It then
 * calls InitilizeAnalysisControls, which passes the window to the summary, mobility and alarm
 * child controls and refreshes the name, device id, time-span pickers and observation button. The
 * time pickers, the three standard views and the hour and day step buttons all change the window
 * the same way: they write new start and end dates, then call InitilizeAnalysisControls again. The
 * step buttons gather rapid clicks through one dispatcher timer per direction and apply the summed
 * shift in a single refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.Converters;
using System.Windows.Threading;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for PatientAnalysisControl.xaml
    /// </summary>
    public partial class PatientAnalysisControl : UserControl, IMobilityMonitorAnalysisControlSettingsReceiver
    {
        #region Constructors
        /// <summary>
        /// Each registered property starts at its type's default, so the dates start at
        /// DateTime.MinValue and the ids at Guid.Empty until InternalConstructor sets them.
        /// </summary>
        public static readonly DependencyProperty SideButtonsWidthProperty =
    DependencyProperty.Register("SideButtonsWidth", typeof(int), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(int)));

        public static readonly DependencyProperty Visibility_PrintProperty =
            DependencyProperty.Register("Visibility_Print", typeof(Visibility), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(Visibility)));

        public static readonly DependencyProperty Visibility_NoPrintProperty =
            DependencyProperty.Register("Visibility_NoPrint", typeof(Visibility), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(Visibility)));

        public static readonly DependencyProperty AnalysisStartedDateProperty =
DependencyProperty.Register("AnalysisStartedDate", typeof(DateTime), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(DateTime)));

        public static readonly DependencyProperty AnalysisEndedDateProperty =
DependencyProperty.Register("AnalysisEndedDate", typeof(DateTime), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(DateTime)));

        public static readonly DependencyProperty MobilityToleranceConfigurationProperty =
DependencyProperty.Register("MobilityToleranceConfiguration", typeof(MobilityToleranceConfiguration), typeof(PatientAnalysisControl), new UIPropertyMetadata(null));

        public static readonly DependencyProperty DisplaySmallChangeOfPositionProperty =
DependencyProperty.Register("DisplaySmallChangeOfPosition", typeof(bool), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(bool)));

        public static readonly DependencyProperty PatientIdProperty =
            DependencyProperty.Register("PatientId", typeof(Guid), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(Guid)));

        public static readonly DependencyProperty MenuIdProperty =
            DependencyProperty.Register("MenuId", typeof(Guid), typeof(PatientAnalysisControl), new UIPropertyMetadata(default(Guid)));

        public static readonly DependencyProperty PatientAnalysisControlInstanceProperty =
            DependencyProperty.Register("PatientAnalysisControlInstance", typeof(PatientAnalysisControl), typeof(PatientAnalysisControl), new UIPropertyMetadata(null));

        /// <summary>
        /// Read once in InternalConstructor. InitilizeAnalysisControls reads its name fields on
        /// every refresh, so it must be set before the first refresh, and it is not reloaded when
        /// the window moves.
        /// </summary>
        private Patient patient = null;
        /// <summary>
        /// Fixed at construction. Every refresh checks it to decide the column widths, the wait
        /// cursor and the observation lookup.
        /// </summary>
        private bool isPrintView = false;

        public PatientAnalysisControl(Guid patientId, Guid menuId, DateTime analysisStartedDate, DateTime analysisEndedDate, bool isPrintView, double width, MobilityToleranceConfiguration predefinedMobilityToleranceConfiguration, bool? predefinedDisplaySmallChangeOfPosition)
        {
            // Both values are stored before InternalConstructor runs, because that method ends by
            // calling InitilizeAnalysisControls, which reads them.
            this.predefinedMobilityToleranceConfiguration = predefinedMobilityToleranceConfiguration;
            this.predefinedDisplaySmallChangeOfPosition = predefinedDisplaySmallChangeOfPosition;
            InternalConstructor(patientId, menuId, analysisStartedDate, analysisEndedDate, isPrintView);
            Width = width;
        }

        /// <summary>
        /// Leaves both predefined fields at null. InitilizeAnalysisControls then uses the monitor's
        /// own tolerance configuration or the device-settings default.
        /// </summary>
        public PatientAnalysisControl(Guid patientId, Guid menuId, DateTime analysisStartedDate, DateTime analysisEndedDate, bool isPrintView)
        {
            InternalConstructor(patientId, menuId, analysisStartedDate, analysisEndedDate, isPrintView);
        }

        /// <summary>
        /// Shared setup for both constructors that take data. The dependency properties, print mode
        /// and patient record are set before the first refresh at the end reads them.
        /// </summary>
        private void InternalConstructor(Guid patientId, Guid menuId, DateTime analysisStartedDate, DateTime analysisEndedDate, bool isPrintView)
        {
            PatientId = patientId;
            MenuId = menuId;
            AnalysisStartedDate = analysisStartedDate;
            AnalysisEndedDate = analysisEndedDate;
            // The control stores a reference to itself in its own dependency property.
            PatientAnalysisControlInstance = this;
            this.isPrintView = isPrintView;
            // Print mode gives the side buttons width 0 and shows the print-only elements.
            // Interactive mode gives width 100 and reverses the two visibilities.
            if (isPrintView)
            {
                Visibility_Print = Visibility.Visible;
                Visibility_NoPrint = Visibility.Collapsed;
                SideButtonsWidth = 0;
            }
            else
            {
                Visibility_Print = Visibility.Collapsed;
                Visibility_NoPrint = Visibility.Visible;
                SideButtonsWidth = 100;
            }
            using (DataLayer dataLayer = new DataLayer())
            {
                // Loaded before InitilizeAnalysisControls performs its patient existence check.
                // The field holds whatever GetPatientByPatientId returns for this id.
                patient = dataLayer.GetPatientByPatientId(patientId);
            }
            InitializeComponent();

            // Set before the first refresh initializes the monitor, so the monitor can report back
            // through this control's interface.
            mobilityMonitor.MobilityMonitorAnalysisControlSettingsReceiver = this;

            InitilizeAnalysisControls();

            // The version label is the localized prefix, a space, then
            // Configuration.CurrentVersion.
            versionInformationTextBlock.Text = ZalneZa.MobilityMonitoring.MMStringLib.StringLib.PatientAnalysisControl_version + " " + Configuration.CurrentVersion.ToString();
        }

        /// <summary>
        /// Callback required by IMobilityMonitorAnalysisControlSettingsReceiver; this control takes
        /// no action on it.
        /// </summary>
        public void SettingsChanged()
        {
        }

        /// <summary>
        /// Passes the post-initialization step for printing straight to the mobility monitor.
        /// </summary>
        public void PrintPostInitilize()
        {
            mobilityMonitor.PrintPostInitilize();
        }
        /// <summary>
        /// Rebuilds all child views for the current PatientId, AnalysisStartedDate and
        /// AnalysisEndedDate, and runs again after every window change. If the patient no longer
        /// exists, it shows an error box and returns before touching any child control, so the
        /// previous view stays in place.
        /// </summary>
        public void InitilizeAnalysisControls()
        {
            MobilityToleranceConfiguration mobilityToleranceConfiguration;
            using (DataLayer dataLayer = new DataLayer())
            {
                if (!dataLayer.PatientExists(PatientId))
                {
                    System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_message,
                                                     ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    return;
                }
            }
            // The wait cursor is shown only outside print view and is cleared at the end of this
            // method under the same condition.
            if (!isPrintView) System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            summeryAndEventsControlControl.Initialize(PatientId, AnalysisStartedDate, AnalysisEndedDate, this, isPrintView);
            // Tolerance configuration precedence: first whatever the monitor currently holds, then
            // the constructor's predefined value, then a default that uses device settings with
            // zero tolerance hours.
            mobilityToleranceConfiguration = mobilityMonitor.MobilityToleranceConfiguration;
            if (mobilityToleranceConfiguration == null) mobilityToleranceConfiguration = predefinedMobilityToleranceConfiguration;
            if (mobilityToleranceConfiguration == null)
            {
                mobilityToleranceConfiguration = new MobilityToleranceConfiguration()
                {
                    UseDeviceSettings = true,
                    ToleranceHours = 0
                };
            }
            mobilityMonitor.Initialize(PatientId, AnalysisStartedDate, AnalysisEndedDate, isPrintView, mobilityToleranceConfiguration, predefinedDisplaySmallChangeOfPosition);
            alarmAndSettingsControl.Initialize(PatientId, AnalysisStartedDate, AnalysisEndedDate, isPrintView);

            // Text and tooltip both receive the converter's string built from first name, last
            // name and patient number.
            patientNameTextBlock.Text = (string)new PatientFirstnameAndLastnameConverter().Convert(new object[] { patient.Firstname, patient.Lastname, patient.PatientNumber }, typeof(string), null, null);
            patientNameTextBlock.ToolTip = (string)new PatientFirstnameAndLastnameConverter().Convert(new object[] { patient.Firstname, patient.Lastname, patient.PatientNumber }, typeof(string), null, null);
            // This call detaches the selection handlers while it works, so refreshing the pickers
            // here does not recurse into timeControl_SelectionChanged.
            InitializeDisplayTimeSpanControls();
            if (isPrintView)
            {
                // The print layout narrows the left column to 50 and collapses the right one to 0.
                dataGridColumnLeft.Width = new GridLength(50);
                dataGridColumnRight.Width = new GridLength(0);
            }
            DisplayDeviceId();
            if (!isPrintView)
            {
                using (DataLayer dataLayer = new DataLayer())
                {
                    // The star icon shows whether any observation falls in the current window. At
                    // least one observation gives the filled star with the add tooltip; an empty
                    // list gives the stroked star with the mark tooltip.
                    List<Observation> observations = dataLayer.GetObservationsByPatientId(PatientId, AnalysisStartedDate, AnalysisEndedDate);
                    if (observations.Count > 0)
                    {
                        AddObservationImageButton.ImageSource = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/Star_32x32.png", UriKind.Relative));
                        AddObservationImageButton.ToolTip = ZalneZa.MobilityMonitoring.MMStringLib.StringLib.AddObservationButton_ToolTip;
                    }
                    else
                    {
                        AddObservationImageButton.ImageSource = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/StarStroked_32x32.png", UriKind.Relative));
                        AddObservationImageButton.ToolTip = ZalneZa.MobilityMonitoring.MMStringLib.StringLib.PatientAnalysisControl_markObservation_tooltip;
                    }
                }
            }

            if (!isPrintView) System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Shows the device that recorded the last monitoring item in the window, split into a
        /// first part of two dot-terminated segments and a last part. The separator is '_' if the
        /// id contains one, otherwise '.'; for example, "AB_12_345" shows "AB." "12." and "345".
        /// The id must have at least three segments. When no item lies in the window, a placeholder
        /// pattern is shown and the last part is emptied.
        /// </summary>
        private void DisplayDeviceId()
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                MonitoringItem monitoringLastItem = dataLayer.GetLastMonitoringItemInRange(PatientId, AnalysisStartedDate, AnalysisEndedDate);
                if (monitoringLastItem != null)
                {
                    string stringDeviceId = monitoringLastItem.MonitoringFile.FileGroup.MonitoringDevice.DeviceId;
                    if (stringDeviceId.Contains("_"))
                    {
                        DeviceIdFirstPart.Text = stringDeviceId.Split("_".ToCharArray())[0] + "." + stringDeviceId.Split("_".ToCharArray())[1] + ".";
                        DeviceIdLastPart.Text = stringDeviceId.Split("_".ToCharArray())[2];
                    }
                    else
                    {
                        DeviceIdFirstPart.Text = stringDeviceId.Split(".".ToCharArray())[0] + "." + stringDeviceId.Split(".".ToCharArray())[1] + ".";
                        DeviceIdLastPart.Text = stringDeviceId.Split(".".ToCharArray())[2];
                    }
                }
                else
                {
                    DeviceIdFirstPart.Text = "---.--.----";
                    DeviceIdLastPart.Text = String.Empty;
                }
            }
        }

        /// <summary>
        /// Loads the current window into the start date, start hour and span pickers. The three
        /// handlers are detached first and reattached afterwards, so these programmatic changes do
        /// not raise timeControl_SelectionChanged and start another refresh.
        /// </summary>
        private void InitializeDisplayTimeSpanControls()
        {
            timeSpanComboBox.SelectionChanged -= new SelectionChangedEventHandler(timeControl_SelectionChanged);
            startDateDatePicker.DatePickerControl.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(timeControl_SelectionChanged);
            startDateTimeComboBox.SelectionChanged -= new SelectionChangedEventHandler(timeControl_SelectionChanged);

            // The hour combo is indexed by hour, so index n selects hour n of the local start
            // time.
            startDateTimeComboBox.SelectedIndex = AnalysisStartedDate.ToLocalTime().Hour;
            startDateDatePicker.SelectedDate = AnalysisStartedDate.ToLocalTime();

            // The window length is truncated to whole hours and compared with each item's numeric
            // Tag. For example, 24.5 hours selects the item tagged 24; a length that matches no
            // tag selects nothing new.
            double hoursBetween = AnalysisEndedDate.Subtract(AnalysisStartedDate).TotalHours;

            foreach (ComboBoxItem item in timeSpanComboBox.Items)
            {
                if (int.Parse(item.Tag.ToString()) == (int)hoursBetween) item.IsSelected = true;
            }
            // a matching time span was found, so the first item is no longer offered
            if (timeSpanComboBox.SelectedIndex != -1)
            {
                ((ComboBoxItem)timeSpanComboBox.Items[0]).Visibility = Visibility.Collapsed;
                ((ComboBoxItem)timeSpanComboBox.Items[0]).IsEnabled = false;
            }

            // Reattached only after all picker values are set.
            timeSpanComboBox.SelectionChanged += new SelectionChangedEventHandler(timeControl_SelectionChanged);
            startDateDatePicker.DatePickerControl.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(timeControl_SelectionChanged);
            startDateTimeComboBox.SelectionChanged += new SelectionChangedEventHandler(timeControl_SelectionChanged);

            // The print header shows the local start in the current culture's short general
            // pattern "g". The "to" text is the label of the selected span, not an end time.
            printDateTimeFrom.Text = AnalysisStartedDate.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture);
            printDateTimeTo.Text = timeSpanComboBox.SelectedItem != null ? ((ComboBoxItem)timeSpanComboBox.SelectedItem).Content.ToString() : String.Empty;
        }

        /// <summary>
        /// Rebuilds the window from the three pickers whenever one of them changes. The start is
        /// the picked local date at the hour taken from the text before ':' in the selected hour
        /// item's Tag, converted to UTC; the end adds the span tag in hours. For example, an hour
        /// tag "08:00" with a span tag of 16 gives 08:00 local through 16 hours later.
        /// </summary>
        private void timeControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                if (!dataLayer.PatientExists(PatientId))
                {
                    System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_message,
                                                     ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    return;
                }
            }
            // InitilizeAnalysisControls clears this cursor at its end when not in print view.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

            // After the first user change, the first span item is hidden and disabled, as happens
            // after a match in InitializeDisplayTimeSpanControls.
            if (((ComboBoxItem)timeSpanComboBox.Items[0]).IsEnabled)
            {
                ((ComboBoxItem)timeSpanComboBox.Items[0]).Visibility = Visibility.Collapsed;
                ((ComboBoxItem)timeSpanComboBox.Items[0]).IsEnabled = false;
            }

            // These locals shadow the properties of the same name. A DateTime built from parts has
            // Unspecified kind, which ToUniversalTime treats as local time. This needs a date in
            // the picker and a selected hour item.
            DateTime AnalysisStartedDate = new DateTime(startDateDatePicker.SelectedDate.Value.Year, startDateDatePicker.SelectedDate.Value.Month, startDateDatePicker.SelectedDate.Value.Day,
                int.Parse(((ComboBoxItem)startDateTimeComboBox.SelectedItem).Tag.ToString().Split(":".ToCharArray())[0]), 0, 0).ToUniversalTime();
            int hoursBetween = int.Parse(((ComboBoxItem)timeSpanComboBox.SelectedItem).Tag.ToString());
            // A span tag of -1 stands for the current user's DisplayTimeSpan setting.
            if (hoursBetween == -1)
            {
                hoursBetween = Configuration.CurrentUser.DisplayTimeSpan;
            }
            DateTime AnalysisEndedDate = AnalysisStartedDate.AddHours(hoursBetween);
            // Both properties are written before the refresh, which reads them.
            this.AnalysisStartedDate = AnalysisStartedDate;
            this.AnalysisEndedDate = AnalysisEndedDate;

            InitilizeAnalysisControls();
        }

        /// <summary>
        /// Builds only the visual tree and sets the side buttons to width 100. No patient is
        /// loaded, no window is set, the child controls are not initialized, and the predefined
        /// fields stay null.
        /// </summary>
        public PatientAnalysisControl()
        {
            InitializeComponent();
            SideButtonsWidth = 100;
        }

        #endregion Constructors

        #region Dependency Property Callbacks

        /// <summary>
        /// Gets or sets the SideButtonsWidth property.  
        /// </summary>
        public int SideButtonsWidth
        {
            get { return (int)GetValue(SideButtonsWidthProperty); }
            set { SetValue(SideButtonsWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Visibility_Print property.  
        /// </summary>
        public Visibility Visibility_Print
        {
            get { return (Visibility)GetValue(Visibility_PrintProperty); }
            set { SetValue(Visibility_PrintProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Visibility_NoPrint property.  
        /// </summary>
        public Visibility Visibility_NoPrint
        {
            get { return (Visibility)GetValue(Visibility_NoPrintProperty); }
            set { SetValue(Visibility_NoPrintProperty, value); }
        }
        /// <summary>
        /// Gets or sets the AnalysisStartedDate property.  
        /// </summary>
        public DateTime AnalysisStartedDate
        {
            // The code stores this value in UTC; the pickers, the print header and the standard
            // views convert it with ToLocalTime.
            get { return (DateTime)GetValue(AnalysisStartedDateProperty); }
            set { SetValue(AnalysisStartedDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AnalysisEndedDate property.  
        /// </summary>
        public DateTime AnalysisEndedDate
        {
            get { return (DateTime)GetValue(AnalysisEndedDateProperty); }
            set { SetValue(AnalysisEndedDateProperty, value); }
        }
        /// <summary>
        /// Gets or sets the MobilityToleranceConfiguration property.  
        /// </summary>
        public MobilityToleranceConfiguration MobilityToleranceConfiguration
        {
            get { return (MobilityToleranceConfiguration)GetValue(MobilityToleranceConfigurationProperty); }
            set { SetValue(MobilityToleranceConfigurationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DisplaySmallChangeOfPosition property.  
        /// </summary>
        public bool DisplaySmallChangeOfPosition
        {
            get { return (bool)GetValue(DisplaySmallChangeOfPositionProperty); }
            set { SetValue(DisplaySmallChangeOfPositionProperty, value); }
        }
        /// <summary>
        /// Gets or sets the PatientId property.  
        /// </summary>
        public Guid PatientId
        {
            get { return (Guid)GetValue(PatientIdProperty); }
            set { SetValue(PatientIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MenuId property.  
        /// </summary>
        public Guid MenuId
        {
            get { return (Guid)GetValue(MenuIdProperty); }
            set { SetValue(MenuIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the PatientAnalysisControlInstance property.  
        /// </summary>
        public PatientAnalysisControl PatientAnalysisControlInstance
        {
            // Holds this same control, set in InternalConstructor.
            get { return (PatientAnalysisControl)GetValue(PatientAnalysisControlInstanceProperty); }
            set { SetValue(PatientAnalysisControlInstanceProperty, value); }
        }
        #endregion Dependency Property Callbacks

        #region UI buttons

        /// <summary>
        /// Supplied through the longer constructor. The tolerance configuration is used only when
        /// the monitor has none; the small-change flag is passed unchanged to the monitor on every
        /// refresh.
        /// </summary>
        private MobilityToleranceConfiguration predefinedMobilityToleranceConfiguration = null;
        private bool? predefinedDisplaySmallChangeOfPosition = null;

        /// <summary>
        /// Each step direction owns a timer, a count of clicks since the last applied shift, and a
        /// waits value. Waits starts at -1, so the first click raises it to 0. The timers run at
        /// Send, the highest dispatcher priority.
        /// </summary>
        DispatcherTimer dayForwardTimer = new DispatcherTimer(DispatcherPriority.Send);
        private int dayForwardCounter = 0;
        private int dayForwardTimerWaits = -1;
        /// <summary>
        /// Each click adds one to the counter and to waits, sets the interval from
        /// diagramButtonClickPerformanceDelayMilliseconds, subscribes the tick handler once more
        /// and starts the timer. After n clicks there are n subscriptions and waits equals n minus
        /// 1.
        /// </summary>
        private void DayForwardButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            dayForwardCounter++;
            dayForwardTimerWaits++;
            dayForwardTimer.Interval = new TimeSpan(0,0,0,0,Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            dayForwardTimer.Tick += new EventHandler(dayForwardTimer_Tick);
            dayForwardTimer.Start();
        }
        /// <summary>
        /// Each run removes one subscription and stops the timer; while waits is above 0 it only
        /// counts waits down. The run that finds waits at 0 shifts both dates by the whole counter,
        /// refreshes the views and toolbar button, and resets the counter to 0 and waits to -1. For
        /// example, three clicks give counter 3 and waits 2: two runs lower waits to 0, and the
        /// third moves the window three days forward.
        /// </summary>
        private void dayForwardTimer_Tick(object sender, EventArgs e)
        {
            dayForwardTimer.Tick -= new EventHandler(dayForwardTimer_Tick);
            dayForwardTimer.Stop();
            if (dayForwardTimerWaits > 0)
            {
                dayForwardTimerWaits--;
                return;
            }
            // Both dates move by the same amount, so the window keeps its length.
            AnalysisStartedDate = AnalysisStartedDate.AddDays(dayForwardCounter);
            AnalysisEndedDate = AnalysisEndedDate.AddDays(dayForwardCounter);
            InitilizeAnalysisControls();
            UpdatePatienToolbarButton();
            dayForwardCounter = 0;
            dayForwardTimerWaits = -1;
        }

        DispatcherTimer hourForwardTimer = new DispatcherTimer(DispatcherPriority.Send);
        private int hourForwardCounter = 0;
        private int hourForwardTimerWaits = -1;
        /// <summary>
        /// Same click-gathering scheme as the day-forward button, with hours as the step.
        /// </summary>
        private void HourForwardButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            hourForwardCounter++;
            hourForwardTimerWaits++;
            hourForwardTimer.Interval = new TimeSpan(0, 0, 0, 0, Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            hourForwardTimer.Tick += new EventHandler(hourForwardTimer_Tick);
            hourForwardTimer.Start();
        }
        /// <summary>
        /// Same countdown as the day-forward tick; the run that finds waits at 0 moves both dates
        /// forward by the counter in hours.
        /// </summary>
        private void hourForwardTimer_Tick(object sender, EventArgs e)
        {
            hourForwardTimer.Tick -= new EventHandler(hourForwardTimer_Tick);
            hourForwardTimer.Stop();
            if (hourForwardTimerWaits > 0)
            {
                hourForwardTimerWaits--;
                return;
            }
            AnalysisStartedDate = AnalysisStartedDate.AddHours(hourForwardCounter);
            AnalysisEndedDate = AnalysisEndedDate.AddHours(hourForwardCounter);
            InitilizeAnalysisControls();
            UpdatePatienToolbarButton();
            hourForwardCounter = 0;
            hourForwardTimerWaits = -1;
        }
        DispatcherTimer dayBackTimer = new DispatcherTimer(DispatcherPriority.Send);
        private int dayBackCounter = 0;
        private int dayBackTimerWaits = -1;
        /// <summary>
        /// Same click-gathering scheme as the day-forward button, moving backwards.
        /// </summary>
        private void DayBackButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            dayBackCounter++;
            dayBackTimerWaits++;
            dayBackTimer.Interval = new TimeSpan(0, 0, 0, 0, Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            dayBackTimer.Tick += new EventHandler(dayBackTimer_Tick);
            dayBackTimer.Start();
        }
        /// <summary>
        /// Same countdown as the day-forward tick, with the shift negated.
        /// </summary>
        private void dayBackTimer_Tick(object sender, EventArgs e)
        {
            dayBackTimer.Tick -= new EventHandler(dayBackTimer_Tick);
            dayBackTimer.Stop();
            if (dayBackTimerWaits > 0)
            {
                dayBackTimerWaits--;
                return;
            }
            // The negative multiplier moves the window back; for example, counter 2 moves both
            // dates two days earlier.
            AnalysisStartedDate = AnalysisStartedDate.AddDays(-1 * dayBackCounter);
            AnalysisEndedDate = AnalysisEndedDate.AddDays(-1 * dayBackCounter);
            InitilizeAnalysisControls();
            UpdatePatienToolbarButton();
            dayBackCounter = 0;
            dayBackTimerWaits = -1;
        }

        DispatcherTimer hourBackTimer = new DispatcherTimer(DispatcherPriority.Send);
        private int hourBackCounter = 0;
        private int hourBackTimerWaits = -1;
        /// <summary>
        /// Same click-gathering scheme, stepping back in hours.
        /// </summary>
        private void HourBackButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            hourBackCounter++;
            hourBackTimerWaits++;
            hourBackTimer.Interval = new TimeSpan(0, 0, 0, 0, Configuration.Settings.diagramButtonClickPerformanceDelayMilliseconds);
            hourBackTimer.Tick += new EventHandler(hourBackTimer_Tick);
            hourBackTimer.Start();
        }
        /// <summary>
        /// Same countdown; the final run moves both dates back by the counter in hours.
        /// </summary>
        private void hourBackTimer_Tick(object sender, EventArgs e)
        {
            hourBackTimer.Tick -= new EventHandler(hourBackTimer_Tick);
            hourBackTimer.Stop();
            if (hourBackTimerWaits > 0)
            {
                hourBackTimerWaits--;
                return;
            }
            AnalysisStartedDate = AnalysisStartedDate.AddHours(-1 * hourBackCounter);
            AnalysisEndedDate = AnalysisEndedDate.AddHours(-1 * hourBackCounter);
            InitilizeAnalysisControls();
            UpdatePatienToolbarButton();
            hourBackCounter = 0;
            hourBackTimerWaits = -1;
        }

        /// <summary>
        /// Finds every PatientToolbarButton in the menu toolbar whose MenuId equals this control's
        /// and copies the new start into it; other items are skipped. It is called after each
        /// applied step shift.
        /// </summary>
        private void UpdatePatienToolbarButton()
        {
            foreach (object toolbarButton in Configuration.MenuToolBar.Items)
            {
                if (toolbarButton is PatientToolbarButton)
                {
                    PatientToolbarButton patientToolbarButton = toolbarButton as PatientToolbarButton;
                    if (patientToolbarButton.MenuId == MenuId)
                    {
                        patientToolbarButton.AnalysisStartedTime = AnalysisStartedDate;
                    }
                }
            }
        }

        /// <summary>
        /// Noon-to-noon view: starts at 12:00 local on the current start's day and lasts 24 hours.
        /// </summary>
        private void twentyFourHoursStandardViewButton_Click(object sender, RoutedEventArgs e)
        {
            int startHour = 12;
            int durationHours = 24;
            SetStandardTime(startHour, durationHours);
        }

        /// <summary>
        /// Day view: 06:00 to 22:00 local.
        /// </summary>
        private void dayStandardViewButton_Click(object sender, RoutedEventArgs e)
        {
            int startHour = 6;
            int durationHours = 16;
            SetStandardTime(startHour, durationHours);
        }

        /// <summary>
        /// Night view: 18:00 local until 10:00 the next morning.
        /// </summary>
        private void nightStandardViewButton_Click(object sender, RoutedEventArgs e)
        {
            int startHour = 18;
            int durationHours = 16;
            SetStandardTime(startHour, durationHours);
        }

        /// <summary>
        /// Resets the window to a fixed local hour on the local day of the current start. For
        /// example, with a current start of 03:00 local, the night view gives 18:00 that same local
        /// day through 10:00 the next. A missing patient stops the method before anything changes.
        /// </summary>
        private void SetStandardTime(int startHour, int durationHours)
        {
            using (DataLayer dataLayer = new DataLayer())
            {
                if (!dataLayer.PatientExists(PatientId))
                {
                    System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_message,
                                                     ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    return;
                }
            }
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

            // The local date of the current start is combined with a fixed local hour before
            // conversion to UTC.
            DateTime startDateTimeUTC = AnalysisStartedDate.ToLocalTime().Date.AddHours(startHour).ToUniversalTime();
            // The duration is added to the UTC start, so the window spans exactly that many
            // elapsed hours.
            DateTime endDateTimeUTC = startDateTimeUTC.AddHours(durationHours);
            AnalysisStartedDate = startDateTimeUTC;
            AnalysisEndedDate = endDateTimeUTC;
            InitilizeAnalysisControls();
        }


        #endregion UI buttons

        /// <summary>
        /// Caps the patient name width at the main window's width minus 830 (130 plus 700); a
        /// 1280-wide window gives 450. Any exception from this assignment is swallowed, and the
        /// previous width stays in place.
        /// </summary>
        private void UserControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                patientNameTextBlock.MaxWidth = Configuration.MainWindow.Width - 130 - 700; //830
            }
            catch { }
        }
    }
}
