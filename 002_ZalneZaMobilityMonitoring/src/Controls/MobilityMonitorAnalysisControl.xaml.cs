/*
 * Draws a minute-by-minute analysis of one patient's monitoring data between a start time and an
 * end time. The bands are a coloured mobility band, hatched error periods, marker lines for
 * relocations and for large and small changes of position, event dots, a quarter-hour time scale
 * with night shading, observation markers and stars, and a smoothed micro-activity curve.
 * Initialize is the entry point: it clears every band, stores the patient, the range and the
 * tolerance settings, loads items, events and observations through DataLayer, and then runs one
 * builder per band. Most bands are rows of star-sized grid columns that are 100 × elapsed minutes
 * / total minutes wide, so each column's share matches its share of the time range. The curve
 * points are kept in microActivities and turned into pixels by DrawPolyline on load and whenever
 * the main window is resized. PrepareMultiView, PrepareLegendView and PrintPostInitilize adjust an
 * already initialised control for multi-view, legend and print use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Media;
using ZalneZa.MobilityMonitoring.Extensions;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls
{
    public partial class MobilityMonitorAnalysisControl : UserControl
    {
        /// <summary>
        /// Quarter-hour step of the time scale: a tick is made at every minute whose Minute value
        /// is divisible by 15, and the tick at minute 0 counts as an hour mark.
        /// </summary>
        private const int TIMESCALEBASEMINUTES = 15;
        /// <summary>
        /// Static, so the show or hide choice is shared by every instance of this control.
        /// microActivityInfoImage_MouseDown toggles it, and each Initialize call applies it, so the
        /// choice carries over to other instances and to later rebuilds.
        /// </summary>
        protected static Visibility s_microActivityInfoGridVisibility = Visibility.Visible;
        /// <summary>
        /// Created once in the constructor. It serves the range queries in Initialize, the device
        /// lookup, the night-hour settings of the time scale and the patient existence checks in
        /// the click handlers.
        /// </summary>
        protected DataLayer _dal;

        /// <summary>
        /// Set by Initialize to end minus start, with seconds already removed.
        /// InitializeTimeLineScala loops over its whole minutes and sizes its columns against it;
        /// it stays MinValue until the first Initialize.
        /// </summary>
        private TimeSpan displayTimeSpan = TimeSpan.MinValue;
        /// <summary>
        /// True until the first Initialize finishes. While it is true, and outside print view, the
        /// checkbox is seeded from the current user's ShowSmallChangeOfPosition setting. A non-null
        /// displaySmallChangeOfPosition argument clears it at once, so an explicit value always
        /// wins over the user setting.
        /// </summary>
        private Boolean isFirstCallOfInitialize = true;

        /// <summary>
        /// Set by Initialize with its seconds removed. All per-minute loops step from here with
        /// AddMinutes.
        /// </summary>
        public DateTime AnalysisStartTime { get; private set; }
        /// <summary>
        /// Exclusive end of the per-minute loops: minute i runs while i &lt; total minutes, so no
        /// loop reaches the end time itself.
        /// </summary>
        public DateTime AnalysisEndedTime { get; private set; }
        public Boolean IsPrintView { get; private set; }
        /// <summary>
        /// Optional listener. When it is not null, it receives the tolerance configuration and the
        /// checkbox state after each Initialize, and after each user change made through the button
        /// or the checkbox.
        /// </summary>
        public IMobilityMonitorAnalysisControlSettingsReceiver MobilityMonitorAnalysisControlSettingsReceiver { get; set; }

        /// <summary>
        /// The Loaded and Unloaded handlers attach the main-window resize redraw only while the
        /// control is in the visual tree.
        /// </summary>
        public MobilityMonitorAnalysisControl()
        {
            this.InitializeComponent();

            this._dal = new DataLayer();
            this.Loaded += MobilityMonitorAnalysisControl_Loaded;
            this.Unloaded += MobilityMonitorAnalysisControl_Unloaded;
        }

        /// <summary>
        /// Call after Initialize, because the title, the device lookup and the print branch read
        /// AnalysisStartTime, PatientId and IsPrintView. It collapses the left column, hides both
        /// legends and the info sign, and writes the start time into the title. It then shows the
        /// device id of the last monitoring item in the range, or collapses that text when there is
        /// no item.
        /// </summary>
        public void PrepareMultiView()
        {
            //multiview modifications
            this.leftMainColumn.Width = new GridLength(0);

            mobilityLegendWrapPanel.Visibility = Visibility.Hidden;
            analysisLegendWrapPanel.Visibility = Visibility.Hidden;
            mobilityAnalysisInfoSignGrid.Visibility = Visibility.Collapsed;

            // The "g" format gives the culture's short date plus short time of the local start
            // time; for example, in an English culture this is something like "3/5/2021 8:00 PM".
            titleTextBlock.Text = StringLib.PatientAnalysisControl_MobilityMonitorTopicText
                + " (" + this.AnalysisStartTime.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture) + ")";

            // In print view the title gets a tighter bottom margin and black text, and the
            // micro-activity high and low labels give way to multiviewSpaceSaver.
            if (IsPrintView)
            {
                titleTextBlock.Margin = new Thickness(0, 0, 0, 3);
                titleTextBlock.Foreground = new SolidColorBrush(Colors.Black);

                this.microactivityHighLabel.Visibility = Visibility.Hidden;
                this.microactivityLowLabel.Visibility = Visibility.Hidden;
                multiviewSpaceSaver.Visibility = Visibility.Visible;
            }
            else
            {
                titleTextBlock.Margin = new Thickness(0, 0, 0, 10);
            }

            // Only the device chain of the item returned for this patient and range is read; with
            // no item, the device id text is collapsed.
            MonitoringItem deviceLookUp = _dal.GetLastMonitoringItemInRange(PatientId, AnalysisStartTime, AnalysisEndedTime);
            if (deviceLookUp != null)
            {
                deviceIdTextBlock.Text = deviceLookUp.MonitoringFile.FileGroup.MonitoringDevice.DeviceId;
                deviceIdTextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                deviceIdTextBlock.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Turns an initialised control into a bare legend: it hides every diagram band, the title
        /// and the info signs, and it collapses the left column, so only the legend panels and the
        /// tolerance button remain visible.
        /// </summary>
        public void PrepareLegendView()
        {
            //multiview modifications
            this.leftMainColumn.Width = new GridLength(0);

            titleTextBlock.Visibility = Visibility.Hidden;
            mobilityGrid.Visibility = Visibility.Hidden;
            errorGrid.Visibility = Visibility.Hidden;
            relocationGrid.Visibility = Visibility.Hidden;
            activityGrid.Visibility = Visibility.Hidden;
            smallActivityGrid_to15mm.Visibility = Visibility.Hidden;
            smallActivityGrid_to20mm.Visibility = Visibility.Hidden;
            relocationTriangleTopGrid.Visibility = Visibility.Hidden;
            relocationTriangleBottomGrid.Visibility = Visibility.Hidden;
            eventGrid.Visibility = Visibility.Hidden;
            timeLineGrid.Visibility = Visibility.Hidden;
            timeLineGrid.Visibility = Visibility.Hidden;
            microActivityGrid.Visibility = Visibility.Hidden;
            mobilityAnalysisInfoSignGrid.Visibility = Visibility.Collapsed;
            microActivityInfoSignGrid.Visibility = Visibility.Collapsed;
            observationMarkersGrid.Visibility = Visibility.Hidden;
            observationStarsGrid.Visibility = Visibility.Hidden;

            // The print styling mirrors the print branch of Initialize, and also widens the
            // spacing around the two legend panels.
            if (IsPrintView)
            {
                mobilityToleranceButton.Style = this.FindResource("MobilityToleranceImageButtonPrintStyle") as Style;
                mobilityToleranceButton.ImageSource = null;
                // Trim removes leading padding from the button text, such as the five spaces that
                // Initialize adds before the hour count outside print view.
                mobilityToleranceButton.Text = mobilityToleranceButton.Text.Trim();
                mobilityToleranceButton.Margin = new Thickness(-2, 0, 2, 0);

                mobilityLegendWrapPanel.Margin = new Thickness(0, 5, 0, 0);
                analysisLegendWrapPanel.Margin = new Thickness(0, 5, 0, 5);
            }
        }

        /// <summary>
        /// The curve's x positions depend on mobilityGrid.ActualWidth, so any resize of the main
        /// window must recompute them.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DrawPolyline();
        }

        private void MobilityMonitorAnalysisControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Configuration.IsInDesignMode)
            {
                // The handler ties this control to the main window while the control is loaded.
                // It is skipped in the designer, where no main window exists.
                Configuration.MainWindow.SizeChanged -= MainWindow_SizeChanged;
                // Paired with the removal just above, so a Loaded event that fires more than once
                // still leaves exactly one subscription on the main window.
                Configuration.MainWindow.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
            }
            // The curve is drawn here because the call at the end of InitilizeMicroActivityChart
            // returns at once while mobilityGrid has no width yet.
            DrawPolyline();
        }

        private void MobilityMonitorAnalysisControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching stops the main window from holding a handler that would keep redrawing
            // this control after it leaves the tree. Unlike Loaded, this also checks that
            // MainWindow is not null.
            if (!Configuration.IsInDesignMode && Configuration.MainWindow != null)
            {
                Configuration.MainWindow.SizeChanged -= MainWindow_SizeChanged;
            }
        }

        /// <summary>
        /// Print step run after Initialize: it draws the curve, forces a layout pass so that actual
        /// sizes are current, removes the micro-activity grid's margin, and then replaces the live
        /// diagram with a bitmap snapshot.
        /// </summary>
        public void PrintPostInitilize()
        {
            DrawPolyline();
            // ReplaceDiagramByImage sizes its bitmap from diagramGrid.ActualWidth and
            // ActualHeight, which are only valid after a layout pass.
            UpdateLayout();
            microActivityGrid.Margin = new Thickness(0);

            ReplaceDiagramByImage();
        }

        /// <summary>
        /// Renders diagramGrid into a bitmap at 1.75 times its size with a DPI of 96 × 1.75 = 168.
        /// The image therefore keeps the same logical size but has more pixels; for example, an 800
        /// × 300 grid becomes a 1400 × 525 pixel bitmap. The (int) casts truncate any fraction.
        /// </summary>
        private void ReplaceDiagramByImage()
        {
            double scaling = 1.75;

            RenderTargetBitmap bmp = new RenderTargetBitmap((int)(diagramGrid.ActualWidth * scaling), (int)(diagramGrid.ActualHeight * scaling), 96 * scaling, 96 * scaling, System.Windows.Media.PixelFormats.Default);

            bmp.Render(diagramGrid);

            Image image = new Image() { Source = bmp };

            // Removes whatever child sits first in mainGrid and appends the image as the last
            // child; mainGrid must have at least one child for the index to exist.
            mainGrid.Children.Remove(mainGrid.Children[0]);
            mainGrid.Children.Add(image);
        }

        public MobilityToleranceConfiguration MobilityToleranceConfiguration
        {
            get;
            private set;
        }

        public Guid PatientId
        {
            get;
            private set;
        }

        /// <summary>
        /// Rebuilds every band for the given patient and range. A null displaySmallChangeOfPosition
        /// keeps the checkbox state (or, on the first call, seeds it from the user setting). A
        /// value forces the checkbox to that state. The small change-of-position bands are drawn
        /// when the checkbox ends up checked or the value is true.
        /// </summary>
        public void Initialize(Guid patientId, DateTime analysisStartedDate, DateTime analysisEndedDate, Boolean isPrintView, MobilityToleranceConfiguration mobilityToleranceConfiguration, Boolean? displaySmallChangeOfPosition)
        {
            // Clearing first keeps columns and children from piling up when Initialize runs again,
            // for example from the checkbox handler.
            ClearScreen();

            this.PatientId = patientId;
            // Removing seconds puts AnalysisStartTime.AddMinutes(i) on whole minutes, which the
            // per-minute Equals and == lookups against DisplayTime() depend on.
            this.AnalysisStartTime = DateTimeHelper.RemoveSeconds(analysisStartedDate);
            this.AnalysisEndedTime = DateTimeHelper.RemoveSeconds(analysisEndedDate);
            this.IsPrintView = isPrintView;
            this.MobilityToleranceConfiguration = mobilityToleranceConfiguration;
            // An explicit value makes the later branch apply that value instead of the user's
            // stored preference, even on the first call.
            if (displaySmallChangeOfPosition.HasValue) { isFirstCallOfInitialize = false; }

            displayTimeSpan = AnalysisEndedTime.Subtract(AnalysisStartTime);

            // The three lists are fetched once and shared by all the builders below. The items
            // list is scanned again for every minute in several builders.
            List<MonitoringItem> monitoringItrems = _dal.GetMonitoringItemRange(patientId, AnalysisStartTime, AnalysisEndedTime);
            List<Event> events = _dal.GetEventRange(patientId, AnalysisStartTime, AnalysisEndedTime);
            List<Observation> observations = _dal.GetObservationsByPatientId(PatientId, AnalysisStartTime, AnalysisEndedTime);

            // With device settings, the button shows the device text, a tooltip and an icon.
            // Otherwise it shows the tolerance hour count with no tooltip or icon, padded with
            // five leading spaces outside print view.
            if (mobilityToleranceConfiguration.UseDeviceSettings)
            {
                mobilityToleranceButton.Text = StringLib.MobilityTolerance_device;
                mobilityToleranceButton.ToolTip = StringLib.MobilityTolerance_device_tooltip;
                mobilityToleranceButton.ImageSource = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/device_icon.png", UriKind.Relative));
            }
            else
            {
                if (IsPrintView)
                {
                    mobilityToleranceButton.Text = mobilityToleranceConfiguration.ToleranceHours.ToString() + StringLib.MobilityTolerance_hour;
                }
                else
                {
                    mobilityToleranceButton.Text = "     " + mobilityToleranceConfiguration.ToleranceHours.ToString() + StringLib.MobilityTolerance_hour;
                }

                mobilityToleranceButton.ToolTip = null;
                mobilityToleranceButton.ImageSource = null;
            }

            // In print view the print style replaces the normal style, and the icon set above is
            // removed again.
            if (IsPrintView)
            {
                mobilityToleranceButton.Style = this.FindResource("MobilityToleranceImageButtonPrintStyle") as Style;
                mobilityToleranceButton.ImageSource = null;
                mobilityToleranceButton.Margin = new Thickness(-2, 0, 2, 0);
            }

            // Each builder fills its own grid and reads only the items list and the stored range,
            // so their relative order does not matter. The micro-activity curve stays the
            // exception, because it needs layout before DrawPolyline can draw it.
            InitializeMobilityDiagramm(monitoringItrems, mobilityToleranceConfiguration);
            InitilizeErrorDiagramm(monitoringItrems);
            InitilizeRelocationDiagramm(monitoringItrems);
            InitilizeBigChangeOfPositionDiagramm(monitoringItrems);

            // The Checked and Unchecked handlers are removed while IsChecked is set in code.
            // Otherwise the handler would fire and run Initialize again from inside this call.
            if (isFirstCallOfInitialize && !isPrintView)
            {
                displaySmallChangeOfPositionCheckBox.Checked -= this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                displaySmallChangeOfPositionCheckBox.Unchecked -= this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                displaySmallChangeOfPositionCheckBox.IsChecked = Configuration.CurrentUser.ShowSmallChangeOfPosition;
                displaySmallChangeOfPositionCheckBox.Checked += this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                displaySmallChangeOfPositionCheckBox.Unchecked += this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
            }
            else if (displaySmallChangeOfPosition.HasValue)
            {
                displaySmallChangeOfPositionCheckBox.Checked -= this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                displaySmallChangeOfPositionCheckBox.Unchecked -= this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                displaySmallChangeOfPositionCheckBox.IsChecked = displaySmallChangeOfPosition.Value;
                displaySmallChangeOfPositionCheckBox.Checked += this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                displaySmallChangeOfPositionCheckBox.Unchecked += this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
            }

            // Either source is enough. Both small change-of-position bands are left empty when
            // neither is set, because ClearScreen already emptied their grids.
            if (displaySmallChangeOfPositionCheckBox.IsChecked.Value || (displaySmallChangeOfPosition.HasValue && displaySmallChangeOfPosition.Value))
            {
                InitilizeSmallChangeOfPositionTo20mmDiagramm(monitoringItrems);
                InitilizeSmallChangeOfPositionTo40mmDiagramm(monitoringItrems);

                if (displaySmallChangeOfPosition.HasValue)
                {
                    displaySmallChangeOfPositionCheckBox.Checked -= this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                    displaySmallChangeOfPositionCheckBox.Unchecked -= this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                    displaySmallChangeOfPositionCheckBox.IsChecked = displaySmallChangeOfPosition.Value;
                    displaySmallChangeOfPositionCheckBox.Checked += this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                    displaySmallChangeOfPositionCheckBox.Unchecked += this.displaySmallChangeOfPositionCheckBox_CheckedChanged;
                }
            }

            // The triangles use the same selection as the relocation lines, but each one sits in
            // its own overlay grid instead of a column row.
            InitilizeRelocationTriangleImagesDiagramm(monitoringItrems);

            InitilizeEventDiagramm(events);
            InitializeTimeLineScala();

            // Observation markers and stars are never drawn in print view; their grids stay as
            // ClearScreen left them.
            if (!isPrintView)
            {
                InitializeObservationMarkers(observations);
                InitializeObservationStars(observations);
            }

            InitilizeMicroActivityChart(monitoringItrems);
            InitializeMicroActivityInfoGrid(monitoringItrems);

            // Applies the shared show or hide state, so a rebuild keeps the info grid as the user
            // last set it.
            microActivityInfoGrid.Visibility = s_microActivityInfoGridVisibility;

            // Print view reserves a 50-pixel left column; PrepareMultiView and PrepareLegendView
            // set it to zero again.
            if (isPrintView) { leftMainColumn.Width = new GridLength(50); }

            // The legend swatches use the same colour settings as the mobility band: _2 is good,
            // _3 is low, _4 is no mobility and _1 is bed unoccupied.
            goodMobilityRectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_2));
            lowMobilityRectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_3));
            noMobilityRectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_4));
            bedUnoccupiedRectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_1));
            errorOccurredHatchDescriptionPath.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.errorColor));

            // The receiver gets the final checkbox state, after any seeding or explicit value, so
            // it always matches what was drawn.
            if (MobilityMonitorAnalysisControlSettingsReceiver != null)
            {
                MobilityMonitorAnalysisControlSettingsReceiver.MobilityToleranceConfiguration = this.MobilityToleranceConfiguration;
                MobilityMonitorAnalysisControlSettingsReceiver.DisplaySmallChangeOfPosition = displaySmallChangeOfPositionCheckBox.IsChecked.Value;
            }

            // A checked box in print view is shown as a static checked image instead of the
            // interactive checkbox. An unchecked box in print view stays visible as the checkbox
            // itself.
            if (isPrintView && displaySmallChangeOfPositionCheckBox.IsChecked.Value)
            {
                displaySmallChangeOfPositionCheckBox.Visibility = Visibility.Hidden;
                checkedCheckboxImage.Visibility = Visibility.Visible;
            }
            else
            {
                displaySmallChangeOfPositionCheckBox.Visibility = Visibility.Visible;
                checkedCheckboxImage.Visibility = Visibility.Hidden;
            }

            if (isPrintView)
            {
                mobilityAnalysisInfoSignGrid.Visibility = Visibility.Collapsed;
                microActivityInfoSignGrid.Visibility = Visibility.Collapsed;
            }

            // From now on the checkbox keeps its own state across rebuilds and is no longer seeded
            // from the user setting.
            isFirstCallOfInitialize = false;
        }

        /// <summary>
        /// Empties every band grid that the builders fill. The triangle grids have only children
        /// removed, because their overlays bring their own columns. The curve canvas is not touched
        /// here; DrawPolyline clears it.
        /// </summary>
        private void ClearScreen()
        {
            this.mobilityGrid.ColumnDefinitions.Clear();
            this.mobilityGrid.Children.Clear();

            this.relocationGrid.ColumnDefinitions.Clear();
            this.relocationGrid.Children.Clear();

            this.activityGrid.ColumnDefinitions.Clear();
            this.activityGrid.Children.Clear();

            this.smallActivityGrid_to15mm.ColumnDefinitions.Clear();
            this.smallActivityGrid_to15mm.Children.Clear();

            this.smallActivityGrid_to20mm.ColumnDefinitions.Clear();
            this.smallActivityGrid_to20mm.Children.Clear();

            this.relocationTriangleTopGrid.Children.Clear();
            this.relocationTriangleBottomGrid.Children.Clear();

            this.eventGrid.ColumnDefinitions.Clear();
            this.eventGrid.Children.Clear();

            this.timeLineGrid.ColumnDefinitions.Clear();
            // The loop stops at index 1, so the first child of timeLineGrid survives every
            // rebuild. All other children come back from InitializeTimeLineScala.
            Int32 gridCountChildren = timeLineGrid.Children.Count;
            for (Int32 i = gridCountChildren - 1; i > 0; i--) { timeLineGrid.Children.RemoveAt(i); }

            this.observationMarkersGrid.ColumnDefinitions.Clear();
            this.observationMarkersGrid.Children.Clear();

            this.observationStarsGrid.ColumnDefinitions.Clear();
            this.observationStarsGrid.Children.Clear();

            this.errorGrid.ColumnDefinitions.Clear();
            this.errorGrid.Children.Clear();

            this.microActivityInfoGrid.ColumnDefinitions.Clear();
            this.microActivityInfoGrid.Children.Clear();
        }

        /// <summary>
        /// Per-minute state of the micro-activity warning band; null is used only before the first
        /// minute is classified.
        /// </summary>
        private enum MicroactivityInfo
        {
            TooHigh,
            TooLow,
            OK
        }

        /// <summary>
        /// Classifies each minute as TooHigh, TooLow or OK from the average micro-activity in a
        /// window around it, and merges runs of equal minutes into one column. A closed run is
        /// shaded dark khaki only when it was TooHigh for at least 45 minutes or TooLow for at
        /// least 60 minutes; all other runs get a transparent column.
        /// </summary>
        private void InitializeMicroActivityInfoGrid(List<MonitoringItem> items)
        {
            Double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            MicroactivityInfo? lastMAstate = null;
            DateTime lastTime = AnalysisStartTime;
            int lastColumn = -1;

            for (int i = 0; i < totalMinutes; ++i)
            {
                DateTime currentTime = AnalysisStartTime.AddMinutes(i);
                MonitoringItem item = items.Where(c => c.DisplayTime().Equals(currentTime)).FirstOrDefault();
                // Minutes that have no item are OK, so gaps in the data never start or extend a
                // warning run.
                MicroactivityInfo? currentMAstate = MicroactivityInfo.OK;

                if (item != null)
                {
                    // The window is inclusive on both sides. For example, if
                    // MinutesForeAndBack_ForMicroactivityCalculation were 5, minute 30 would
                    // average the items from minute 25 to minute 35.
                    var monitoringMinutes = items.Where(
                                    c => c.DisplayTime() >= AnalysisStartTime.AddMinutes(i - MicroactivityCalculator.MinutesForeAndBack_ForMicroactivityCalculation)
                                       && c.DisplayTime() <= AnalysisStartTime.AddMinutes(i + MicroactivityCalculator.MinutesForeAndBack_ForMicroactivityCalculation)).ToList();

                    decimal averageMicroActivityValue = MicroactivityCalculator.CalculateAverageMicroActivity(monitoringMinutes);

                    if (averageMicroActivityValue >= MicroactivityCalculator.UpperMicroactivityWarnLevel)
                        currentMAstate = MicroactivityInfo.TooHigh;
                    // This check runs after the high check, so a value that meets both thresholds
                    // ends up TooLow.
                    if ((float)averageMicroActivityValue <= MicroactivityCalculator.LowerMicroactivityWarnLevel)
                        currentMAstate = MicroactivityInfo.TooLow;
                    // A control signal of 0 or 1 overrides both thresholds, so those minutes never
                    // count toward a warning run.
                    if (item.Measures_ControlSignal == 1 || item.Measures_ControlSignal == 0)
                        currentMAstate = MicroactivityInfo.OK;
                }

                // Seeding with the first state keeps minute 0 from closing an empty column.
                if (i == 0) lastMAstate = currentMAstate;

                // A column closes on a state change or at the final minute. Its width covers
                // lastTime up to the current minute and it represents the previous run. For
                // example, in a 480-minute range, a 60-minute TooLow run gives a column of 100 ×
                // 60 / 480 = 12.5 star and meets the 60-minute rule.
                if (currentMAstate != lastMAstate || i == totalMinutes - 1)
                {
                    var minutesPassed = currentTime.Subtract(lastTime).TotalMinutes;
                    microActivityInfoGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * minutesPassed / totalMinutes, GridUnitType.Star)
                    });

                    lastColumn++;

                    Rectangle rect = new Rectangle();
                    var color = Colors.Transparent;

                    if (lastMAstate.HasValue)
                    {
                        // The run length is the width of the column just closed, so the 45 and 60
                        // minute rules are measured on whole runs, not on single minutes.
                        if ((lastMAstate.Value == MicroactivityInfo.TooHigh && minutesPassed >= 45)
                            || (lastMAstate.Value == MicroactivityInfo.TooLow && minutesPassed >= 60))
                        {
                            color = Colors.DarkKhaki;

                            // The print view uses a slightly lower opacity than the screen view.
                            if (!IsPrintView)
                                rect.Opacity = 0.6;
                            else
                                rect.Opacity = 0.55;
                        }
                    }

                    rect.Fill = new SolidColorBrush(color);
                    rect.SetValue(Grid.ColumnProperty, lastColumn);

                    microActivityInfoGrid.Children.Add(rect);
                    lastTime = currentTime;
                }
                lastMAstate = currentMAstate;
            }
        }

        /// <summary>
        /// Builds the curve data: it splits the range into runs of valid minutes, meaning a control
        /// signal above 1, and stores one point list per run. Each point is (minute index, windowed
        /// average micro-activity). DrawPolyline then converts the lists to pixels and smooths
        /// them.
        /// </summary>
        private void InitilizeMicroActivityChart(List<MonitoringItem> items)
        {
            //create subsections from items
            //each subsection decides upon the measures values if the curves os cut of or if it is split to milltiple curves

            microActivities = new List<List<Point>>();

            var totalMinutes = AnalysisEndedTime.Subtract(this.AnalysisStartTime).TotalMinutes;

            bool? wasLastMeasureOk = null;
            List<Point> currentSessionList = null;

            // A three-item window slides along: at step i, secondLastItem is the item at minute
            // i−1, lastItem the one at minute i and currentItem the one at minute i+1. All three
            // start as the item at the start time.
            MonitoringItem currentItem = items.Where(c => c.DisplayTime() == AnalysisStartTime).FirstOrDefault();
            MonitoringItem lastItem = currentItem;
            MonitoringItem secondLastItem = currentItem;

            for (int i = 0; i < totalMinutes; ++i)
            {
                secondLastItem = lastItem;
                lastItem = currentItem;
                currentItem = items.Where(c => c.DisplayTime() == AnalysisStartTime.AddMinutes(i + 1)).FirstOrDefault();

                // Validity is judged on the item at minute i; a missing item counts as invalid.
                Boolean isMeasureOk = lastItem != null && lastItem.Measures_ControlSignal > 1;

                if (!isMeasureOk)
                {
                    // A single invalid minute between two valid ones is bridged. For example,
                    // signals 3, 0, 3 at minutes 4, 5 and 6 keep minute 5 on the curve instead of
                    // splitting it in two. Swapping lastItem for secondLastItem makes the next
                    // step see the minute i−1 item as its predecessor.
                    if (secondLastItem != null && currentItem != null)
                    {
                        if (secondLastItem.Measures_ControlSignal > 1 && currentItem.Measures_ControlSignal > 1)
                        {
                            isMeasureOk = true;
                            lastItem = secondLastItem;
                        }
                    }
                }
                // Seeding with the first minute's validity makes the start-of-run check below
                // depend only on the i == 0 case for the first minute.
                if (i == 0) wasLastMeasureOk = isMeasureOk;

                // A new point list starts each time an invalid stretch turns valid, or at minute 0
                // when it is valid. During invalid stretches, currentSessionList still points at
                // the finished run but gets no points added.
                if (wasLastMeasureOk != isMeasureOk || i == 0)
                {
                    if (isMeasureOk)
                    {
                        currentSessionList = new List<Point>();
                        microActivities.Add(currentSessionList);
                    }
                }

                if (isMeasureOk)
                {
                    var monitoringMinutes = items.Where(
                                c => c.DisplayTime() >= AnalysisStartTime.AddMinutes(i - MicroactivityCalculator.MinutesForeAndBack_ForMicroactivityCalculation)
                                   && c.DisplayTime() <= AnalysisStartTime.AddMinutes(i + MicroactivityCalculator.MinutesForeAndBack_ForMicroactivityCalculation)).ToList();

                    // X holds the minute index, not pixels; DrawPolyline scales both axes later,
                    // so the data survives resizes.
                    currentSessionList.Add(new Point(i, (Double)MicroactivityCalculator.CalculateAverageMicroActivity(monitoringMinutes)));
                }
                wasLastMeasureOk = isMeasureOk;
            }

            //draw the subsections to canvas
            DrawPolyline();
        }

        /// <summary>
        /// Curve data shared between InitilizeMicroActivityChart, which rebuilds it, and
        /// DrawPolyline, which reads it on every resize. Each inner list is one unbroken run in
        /// minute and value units.
        /// </summary>
        private List<List<Point>> microActivities = new List<List<Point>>(); //list of activity polylines, each polyline is it's own list of values

        /// <summary>
        /// Scales every stored run to the canvas, then fits a smooth Bezier spline through its
        /// points. Each run becomes one open Path with a 3-pixel stroke in the configured curve
        /// colour, and each call replaces the previous curves.
        /// </summary>
        private void DrawPolyline()
        {
            // Until layout gives mobilityGrid a width, nothing is drawn, and the old curves are
            // left in place because the canvas is cleared only after this check.
            if (mobilityGrid.ActualWidth == 0) return;

            var totalMinutes = AnalysisEndedTime.Subtract(this.AnalysisStartTime).TotalMinutes;
            double canvasWidth = mobilityGrid.ActualWidth;
            // For example, 960 pixels over a 480-minute range gives 2 pixels per minute, so minute
            // 120 lands at x = 240.
            double pixelPerMinute = canvasWidth / totalMinutes;

            microActivityCanvas.Children.Clear();

            //process all subchapters
            foreach (List<Point> curveValues in microActivities)
            {
                //convert values into diagram based values
                List<Point> points = new List<Point>();

                // A Bezier segment needs two points, so runs with fewer points are skipped.
                if (curveValues.Count < 2) continue; //do not draw anything if we have just one or no point available

                foreach (Point val in curveValues)
                {
                    var pointX = val.X * pixelPerMinute;

                    // The y axis is inverted, so value 0 sits at the bottom and
                    // MaximumMicroActivityValue at the top. For example, a canvas Height of 60, a
                    // maximum of 100 and a value of 25 give y = 60 − 0.6 × 25 = 45.
                    var pointY = microActivityCanvas.Height - (microActivityCanvas.Height / MicroactivityCalculator.MaximumMicroActivityValue) * val.Y;

                    points.Add(new Point(pointX, pointY));
                }

                //convert line into beziers
                Point[] firstControlPoints;
                Point[] secondControlPoints;

                // The helper returns two control-point arrays; segment i uses entry i of each to
                // join point i to point i+1.
                BezierSpline.GetCurveControlPoints(points.ToArray(), out firstControlPoints, out secondControlPoints);

                //this is simply converting beziers from polyline coordinates
                PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

                // Each segment ends at points[i + 1], so there can be at most one control pair
                // fewer than there are points.
                for (int i = 0; i < firstControlPoints.Length; i++)
                {
                    pathSegmentCollection.Add(new BezierSegment(firstControlPoints[i], secondControlPoints[i], points[i + 1], true));
                }

                //converting curve lines to BezierSegments
                PathFigure pathFig = new PathFigure(points[0],
                                                    pathSegmentCollection,
                                                    false);

                // The figure starts at the first point and is created with closed set to false, so
                // the curve does not join its end back to its start.
                PathGeometry path = new PathGeometry(new PathFigure[] { pathFig });

                //drawing BezierSegments as path
                Brush curveStrokeBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.microActivityCurveColor));
                System.Windows.Shapes.Path myPath = new System.Windows.Shapes.Path() { Stroke = curveStrokeBrush, StrokeThickness = 3, Data = path };

                microActivityCanvas.Children.Add(myPath);
            }
        }

        /// <summary>
        /// Draws a 4-pixel vertical line in the employee relocation colour at the time of each item
        /// with Mobility_UserInput 2 or 3 and no system error. Each line sits on the right edge of
        /// a column that spans from the previous line, or from the start, to the item. The lines
        /// land on the right times only when items arrive in ascending DisplayTime order.
        /// </summary>
        private void InitilizeRelocationDiagramm(List<MonitoringItem> items)
        {
            Double totalMinutes, elapsedMinutesSinceLastItemTime; DateTime lastItemTime; Int32 lastColumnIndex;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            lastItemTime = AnalysisStartTime;
            lastColumnIndex = -1;
            #endregion

            foreach (MonitoringItem item in items)
            {
                if ((item.Mobility_UserInput == 2
                     || item.Mobility_UserInput == 3)
                    && item.System_Error == 0)
                {
                    #region Init Gridrecord
                    // For example, with a 480-minute range from 08:00 and a relocation at 10:00,
                    // the first column is 100 × 120 / 480 = 25 star wide, and its right edge marks
                    // 10:00.
                    elapsedMinutesSinceLastItemTime = item.DisplayTime().Subtract(lastItemTime).TotalMinutes;
                    relocationGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;

                    Line line = new Line();
                    line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.changeOfPositionByEmployeeColor));
                    line.X1 = 0;
                    line.X2 = 0;
                    line.Y1 = 0;
                    // The line height comes from mobilityGrid's Height property, so the marker is
                    // as tall as the mobility band's set height.
                    line.Y2 = mobilityGrid.Height;
                    line.StrokeThickness = 4;
                    line.SetValue(Grid.ColumnProperty, lastColumnIndex);
                    line.ToolTip = StringLib.MobilityMonitorAnalysisControl_ChangeOfPositionByEmployee + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    // Right alignment with a −1 right margin centres the 4-pixel line over the
                    // column's right boundary.
                    line.HorizontalAlignment = HorizontalAlignment.Right;
                    line.Margin = new Thickness(0, 0, -1, 0);
                    relocationGrid.Children.Add(line);
                    #endregion

                    lastItemTime = item.DisplayTime();
                }

                // After the final item, a filler column runs from the last line, or the start, to
                // the end of the range, so the star widths add up to the whole range. With an
                // empty list no column is added at all.
                if (item == items.Last())
                {
                    #region (Hack) Complete Last Gridrecord on absuolute line end
                    elapsedMinutesSinceLastItemTime = AnalysisEndedTime.Subtract(lastItemTime).TotalMinutes;
                    relocationGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;
                    #endregion
                }
            }
        }

        /// <summary>
        /// Adds a top and a bottom triangle image at the time of every relocation chosen by the
        /// same rule as the relocation lines. Each image gets its own overlay grid, so this band
        /// does not depend on the items being in order.
        /// </summary>
        private void InitilizeRelocationTriangleImagesDiagramm(List<MonitoringItem> items)
        {
            Double totalMinutes, elapsedMinutesSinceBeginning, columnWidth;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            #endregion

            foreach (MonitoringItem item in items)
            {
                if ((item.Mobility_UserInput == 2
                     || item.Mobility_UserInput == 3)
                    && item.System_Error == 0)
                {
                    #region Init Gridrecord
                    elapsedMinutesSinceBeginning = item.DisplayTime().Subtract(AnalysisStartTime).TotalMinutes;
                    // For example, an item 120 minutes into a 480-minute range splits its overlay
                    // 25 : 75, and the image starts at the boundary between the two columns.
                    columnWidth = 100 * elapsedMinutesSinceBeginning / totalMinutes;

                    //Top
                    Grid gridTop = new Grid(); gridTop.SetValue(Grid.ColumnProperty, 0); gridTop.SetValue(Grid.RowProperty, 0);
                    gridTop.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(columnWidth, GridUnitType.Star) });
                    gridTop.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100 - columnWidth, GridUnitType.Star) });
                    Image imgTop = new Image();
                    imgTop.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/relocation_top.png", UriKind.Relative));
                    // The −6 left margin pulls the image left so that it straddles the time
                    // boundary instead of starting at it.
                    imgTop.Margin = new Thickness(-6, 0, 0, 0);
                    imgTop.HorizontalAlignment = HorizontalAlignment.Left;
                    imgTop.ToolTip = StringLib.MobilityMonitorAnalysisControl_ChangeOfPositionByEmployee + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    imgTop.SetValue(Grid.ColumnProperty, 1);
                    gridTop.Children.Add(imgTop);
                    relocationTriangleTopGrid.Children.Add(gridTop);
                    //Bottom
                    Grid gridBottom = new Grid(); gridBottom.SetValue(Grid.ColumnProperty, 0); gridBottom.SetValue(Grid.RowProperty, 0);
                    gridBottom.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(columnWidth, GridUnitType.Star) });
                    gridBottom.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100 - columnWidth, GridUnitType.Star) });
                    Image imgBottom = new Image();
                    imgBottom.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/relocation_bottom.png", UriKind.Relative));
                    imgBottom.Margin = new Thickness(-6, 0, 0, 0);
                    imgBottom.HorizontalAlignment = HorizontalAlignment.Left;
                    imgBottom.ToolTip = StringLib.MobilityMonitorAnalysisControl_ChangeOfPositionByEmployee + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    imgBottom.SetValue(Grid.ColumnProperty, 1);
                    gridBottom.Children.Add(imgBottom);
                    relocationTriangleBottomGrid.Children.Add(gridBottom);
                    #endregion
                }


            }
        }

        /// <summary>
        /// Dashed 2-pixel black lines for items with Measures_Displacement 2 or 3 that are not a
        /// relevant movement, laid out in smallActivityGrid_to15mm with the same column scheme as
        /// the relocation lines, including the closing filler column.
        /// </summary>
        private void InitilizeSmallChangeOfPositionTo20mmDiagramm(List<MonitoringItem> items)
        {
            Double totalMinutes, elapsedMinutesSinceLastItemTime; DateTime lastItemTime; Int32 lastColumnIndex;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            lastItemTime = AnalysisStartTime;
            lastColumnIndex = -1;
            #endregion

            foreach (MonitoringItem item in items)
            {
                // Items with Measures_RelevantMovement 1 are left out here, so
                // InitilizeBigChangeOfPositionDiagramm draws them instead.
                if ((item.Measures_Displacement == 2
                     || item.Measures_Displacement == 3)
                    && !(item.Measures_RelevantMovement == 1))
                {
                    #region Init Gridrecord
                    elapsedMinutesSinceLastItemTime = item.DisplayTime().Subtract(lastItemTime).TotalMinutes;
                    smallActivityGrid_to15mm.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;

                    Line line = new Line();
                    line.Stroke = new SolidColorBrush(Colors.Black);
                    line.X1 = 0;
                    line.X2 = 0;
                    line.Y1 = 0;
                    line.Y2 = mobilityGrid.Height;
                    line.StrokeDashArray = new DoubleCollection(new double[] { 2, 1 });
                    line.StrokeThickness = 2;
                    line.SetValue(Grid.ColumnProperty, lastColumnIndex);
                    line.ToolTip = StringLib.MobilityMonitorAnalysisControl_ChangeOfPosition_small + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    line.HorizontalAlignment = HorizontalAlignment.Right;
                    smallActivityGrid_to15mm.Children.Add(line);
                    #endregion

                    lastItemTime = item.DisplayTime();
                }

                if (item == items.Last())
                {
                    #region (Hack) Complete Last Gridrecord on absuolute line end
                    elapsedMinutesSinceLastItemTime = AnalysisEndedTime.Subtract(lastItemTime).TotalMinutes;
                    smallActivityGrid_to15mm.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;
                    #endregion
                }
            }
        }

        /// <summary>
        /// Same column scheme for Measures_Displacement values 4, 5 and 6 that are not relevant
        /// movements, drawn as dashed lines in smallActivityGrid_to20mm.
        /// </summary>
        private void InitilizeSmallChangeOfPositionTo40mmDiagramm(List<MonitoringItem> items)
        {
            Double totalMinutes, elapsedMinutesSinceLastItemTime; DateTime lastItemTime; Int32 lastColumnIndex;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            lastItemTime = AnalysisStartTime;
            lastColumnIndex = -1;
            #endregion

            foreach (MonitoringItem item in items)
            {
                if ((item.Measures_Displacement == 4
                     || item.Measures_Displacement == 5
                     || item.Measures_Displacement == 6)
                    && !(item.Measures_RelevantMovement == 1))
                {
                    #region Init Gridrecord
                    elapsedMinutesSinceLastItemTime = item.DisplayTime().Subtract(lastItemTime).TotalMinutes;
                    smallActivityGrid_to20mm.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;

                    Line line = new Line();
                    line.Stroke = new SolidColorBrush(Colors.Black);
                    line.X1 = 0;
                    line.X2 = 0;
                    line.Y1 = 0;
                    line.Y2 = mobilityGrid.Height;
                    line.StrokeDashArray = new DoubleCollection(new double[] { 2, 1 });
                    line.StrokeThickness = 2;
                    line.SetValue(Grid.ColumnProperty, lastColumnIndex);
                    line.ToolTip = StringLib.MobilityMonitorAnalysisControl_ChangeOfPosition_small + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    line.HorizontalAlignment = HorizontalAlignment.Right;
                    smallActivityGrid_to20mm.Children.Add(line);
                    #endregion

                    lastItemTime = item.DisplayTime();
                }

                if (item == items.Last())
                {
                    #region (Hack) Complete Last Gridrecord on absuolute line end
                    elapsedMinutesSinceLastItemTime = AnalysisEndedTime.Subtract(lastItemTime).TotalMinutes;
                    smallActivityGrid_to20mm.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;
                    #endregion
                }
            }
        }

        /// <summary>
        /// Solid 2-pixel black lines for every item with Measures_RelevantMovement 1, laid out in
        /// activityGrid with the same column scheme as the relocation lines.
        /// </summary>
        private void InitilizeBigChangeOfPositionDiagramm(List<MonitoringItem> items)
        {
            Double totalMinutes, elapsedMinutesSinceLastItemTime; DateTime lastItemTime; Int32 lastColumnIndex;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            lastItemTime = AnalysisStartTime;
            lastColumnIndex = -1;
            #endregion

            foreach (MonitoringItem item in items)
            {
                if (item.Measures_RelevantMovement == 1)
                {
                    #region Init Gridrecord
                    elapsedMinutesSinceLastItemTime = item.DisplayTime().Subtract(lastItemTime).TotalMinutes;
                    activityGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;

                    Line line = new Line();
                    line.Stroke = new SolidColorBrush(Colors.Black);
                    line.X1 = 0;
                    line.X2 = 0;
                    line.Y1 = 0;
                    line.Y2 = mobilityGrid.Height;
                    line.StrokeThickness = 2;
                    line.SetValue(Grid.ColumnProperty, lastColumnIndex);
                    line.ToolTip = StringLib.MobilityMonitorAnalysisControl_ChangeOfPosition + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    line.HorizontalAlignment = HorizontalAlignment.Right;
                    activityGrid.Children.Add(line);
                    #endregion

                    lastItemTime = item.DisplayTime();
                }

                if (item == items.Last())
                {
                    #region (Hack) Complete Last Gridrecord on absuolute line end
                    elapsedMinutesSinceLastItemTime = AnalysisEndedTime.Subtract(lastItemTime).TotalMinutes;
                    activityGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;
                    #endregion
                }
            }
        }

        /// <summary>
        /// Right margin for the mobility band by range length: 8 hours gives 2, 12 and 16 hours
        /// give 1, and 24 hours or any other length gives 0. The exact double comparison matches
        /// only whole-minute spans, for example 480.0 for 8 hours.
        /// </summary>
        private Thickness GetMobilityGridMargin(Double totalMinutes)
        { 
            if(totalMinutes == new TimeSpan(8, 0, 0).TotalMinutes) return new Thickness(0,0,2,0);
            else if(totalMinutes == new TimeSpan(12, 0, 0).TotalMinutes) return new Thickness(0,0,1,0);
            else if(totalMinutes == new TimeSpan(16, 0, 0).TotalMinutes) return new Thickness(0,0,1,0);
            else if(totalMinutes == new TimeSpan(24, 0, 0).TotalMinutes) return new Thickness(0,0,0,0);
            else return new Thickness(0);
        }


        /// <summary>
        /// Maps one item to the value that selects its colour in the mobility band. A missing item
        /// gives null, meaning no data. Signals 0 and 1 both become 0. Otherwise the value is the
        /// device's own signal, or the value that the tolerance configuration gives for
        /// Measures_LastActivity. So within this method only GetControlSignal can produce the value
        /// 1.
        /// </summary>
        private Byte? GetCurrentControlSignal(MonitoringItem currentMonitoringItem, MobilityToleranceConfiguration mobilityToleranceConfiguration)
        {
            if (currentMonitoringItem == null) return null;
            if (currentMonitoringItem.Measures_ControlSignal == 1
                || currentMonitoringItem.Measures_ControlSignal == 0)
            {
                return 0;
            }
            else if (mobilityToleranceConfiguration.UseDeviceSettings)
            {
                return currentMonitoringItem.Measures_ControlSignal;
            }
            else
            {
                return mobilityToleranceConfiguration.GetControlSignal(currentMonitoringItem.Measures_LastActivity);
            }
        }

        /// <summary>
        /// Colours the mobility band minute by minute. It looks one minute ahead, smooths each
        /// value through MonitoringItemByteInterpolate, and closes a column whenever the shown
        /// value changes or the last minute is reached. Closed columns are filled by value: 0 and 1
        /// are bed unoccupied, 2 good, 3 low and 4 no mobility. Any other value is pink with an
        /// empty tooltip, and null gets a no-data hatch.
        /// </summary>
        private void InitializeMobilityDiagramm(List<MonitoringItem> items, MobilityToleranceConfiguration mobilityToleranceConfiguration)
        {
            Double totalMinutes; Byte? lastByte; DateTime lastItemTime; Int32 lastColumnIndex;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            lastByte = null;
            lastItemTime = AnalysisStartTime;
            lastColumnIndex = -1;
            #endregion

            MonitoringItemByteInterpolate byteInterpolate = new MonitoringItemByteInterpolate();

            // currentByte is seeded with the start minute, so that inside the loop lastValue holds
            // minute i and currentByte holds minute i + 1.
            MonitoringItem currentItem = items.Where(c => c.DisplayTime().Equals(AnalysisStartTime)).FirstOrDefault();
            Byte? currentByte = GetCurrentControlSignal(currentItem, mobilityToleranceConfiguration);

            for (Int32 i = 0; i < totalMinutes; i++)
            {
                DateTime currentTime = AnalysisStartTime.AddMinutes(i);

                MonitoringItem lastItem = currentItem;
                currentItem = items.Where(c => c.DisplayTime().Equals(currentTime.AddMinutes(1))).FirstOrDefault();

                Byte? lastValue = currentByte;
                currentByte = GetCurrentControlSignal(currentItem, mobilityToleranceConfiguration);

                // Minute 0 is not interpolated and seeds lastByte. Later minutes pass their value,
                // the previous shown value and the next value to getInterpolationIfNeeded.
                if (i == 0)
                {
                    lastByte = lastValue;
                }
                else
                {
                    lastValue = byteInterpolate.getInterpolationIfNeeded(lastValue, lastByte, currentByte);
                }
                
                // For example, in a 480-minute range with value 2 for minutes 0 to 59 and 3 from
                // minute 60, step 60 closes a column of 100 × 60 / 480 = 12.5 star in
                // controlSignalColor_2, with a tooltip from the start time to minute 60.
                if (lastValue!= lastByte || i == totalMinutes - 1)
                {
                    #region Init Gridrecord
                    var elapsedMinutesSinceLastItemTime = currentTime.Subtract(lastItemTime).TotalMinutes;
                    mobilityGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;

                    Rectangle rect = new Rectangle();
                    if (lastByte.HasValue)
                    {
                        // Pink and the empty tooltip remain only for values outside 0 to 4.
                        Color color = Colors.Pink;

                        String toolTip = String.Empty;
                        switch (lastByte.Value)
                        {
                            case 0:
                                color = (Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_0);
                                toolTip = StringLib.MobilityMonitorAnalysisControl_bedUnoccupied + Environment.NewLine + lastItemTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                                break;
                            case 1:
                                color = (Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_1);
                                toolTip = StringLib.MobilityMonitorAnalysisControl_bedUnoccupied + Environment.NewLine + lastItemTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                                break;
                            case 2:
                                color = (Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_2);
                                toolTip = StringLib.MobilityMonitorAnalysisControl_goodMobility + Environment.NewLine + lastItemTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                                break;
                            case 3:
                                color = (Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_3);
                                toolTip = StringLib.MobilityMonitorAnalysisControl_lowMobility + Environment.NewLine + lastItemTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                                break;
                            case 4:
                                color = (Color)ColorConverter.ConvertFromString(Properties.Settings.Default.controlSignalColor_4);
                                toolTip = StringLib.MobilityMonitorAnalysisControl_noMobility + Environment.NewLine + lastItemTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                                break;
                        }

                        rect.Fill = new SolidColorBrush(color);
                        rect.ToolTip = toolTip;
                    }
                    else
                    {
                        // No data uses the hatch and Configuration.Settings.noDataColor, instead
                        // of the Properties colour settings used for the other values.
                        AddColorHatchToRectangle(rect, (Color)ColorConverter.ConvertFromString(Configuration.Settings.noDataColor));
                        rect.ToolTip = StringLib.MobilityMonitorAnalysisControl_noData;
                    }
                    rect.SetValue(Grid.ColumnProperty, lastColumnIndex);
                    mobilityGrid.Children.Add(rect);

                    // Set on every closed column, but the value depends only on the range length,
                    // so it is the same each time.
                    mobilityGrid.Margin = GetMobilityGridMargin(totalMinutes);
                    #endregion

                    lastItemTime = currentTime;
                }
                // lastByte tracks the interpolated value, so the next interpolation compares
                // against what was drawn, not against the raw signal.
                lastByte = lastValue;
            }
        }

        /// <summary>
        /// Places event dots on a timeline. Events are grouped by the whole minute of their
        /// DisplayTime. Each group gets a star filler column for the time since the previous group,
        /// then an auto-sized column holding its dots, so the dot columns take their own width and
        /// the star columns share the rest.
        /// </summary>
        private void InitilizeEventDiagramm(List<Event> events)
        {
            Double totalMinutes; DateTime lastItemTime; Int32 lastColumnIndex;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            lastItemTime = AnalysisStartTime;
            lastColumnIndex = -1;
            #endregion

            for (Int32 currentMinute = 0; currentMinute < totalMinutes; currentMinute++)
            {
                // Only events whose DisplayTime falls exactly on one of the range's whole minutes
                // are ever drawn.
                IEnumerable<Event> currentEvents = events.Where(c => c.DisplayTime() == AnalysisStartTime.AddMinutes(currentMinute));

                if (currentEvents.Any())
                {
                    List<Event> eventList = currentEvents.ToList();

                    #region Fillempty Column
                    // The filler is measured from the previous group's minute, not from the end of
                    // the previous dot column.
                    Double columnWidthForElapsedTimeSinceLastEvents = eventList[0].DisplayTime().Subtract(lastItemTime).TotalMinutes;
                    eventGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * columnWidthForElapsedTimeSinceLastEvents / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;
                    #endregion

                    #region Add Additional Column For Next Event
                    eventGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    });
                    lastColumnIndex++;
                    #endregion

                    #region Add Event Column with warpanel

                    // The vertical WrapPanel caps each dot column at 40 pixels. Each dot takes 8
                    // pixels plus a 2-pixel top margin, so four dots fill a column and a fifth
                    // starts a new one to the right.
                    WrapPanel eventDotsPanel = new WrapPanel() { Orientation = Orientation.Vertical, MaxHeight = 40 };
                    eventDotsPanel.SetValue(Grid.ColumnProperty, lastColumnIndex);
                    eventGrid.Children.Add(eventDotsPanel);

                    foreach (Event ev in eventList)
                    {
                        // convert colors
                        System.Drawing.Color bgColor = System.Drawing.Color.FromArgb((int)ev.EventDefinition.BackgroundColor);
                        System.Windows.Media.Color mediaBgColor = System.Windows.Media.Color.FromArgb(bgColor.A, bgColor.R, bgColor.G, bgColor.B);

                        System.Drawing.Color fgColor = System.Drawing.Color.FromArgb((int)ev.EventDefinition.ForegroundColor);
                        System.Windows.Media.Color mediaFgColor = System.Windows.Media.Color.FromArgb(fgColor.A, fgColor.R, fgColor.G, fgColor.B);
                        // create ellipse
                        Ellipse el = new Ellipse()
                        {
                            Height = 8,
                            Width = 8,
                            Fill = new SolidColorBrush(mediaBgColor),
                            Margin = new Thickness(0, 2, 2, 0),
                            StrokeThickness = 1,
                            Stroke = new SolidColorBrush(mediaFgColor),
                        };

                        el.ToolTip = MonitoringEventsHelper.CreateEventTooltipDescription(ev);

                        eventDotsPanel.Children.Add(el);
                    }
                    #endregion

                    lastItemTime = eventList[0].DisplayTime();

                    // The closing filler to the end of the range is added only when the group
                    // contains the list's last event, so the star widths then add up to the whole
                    // range.
                    if (eventList[eventList.Count - 1] == events.Last())
                    {
                        #region Fillempty Column Hmmm...
                        columnWidthForElapsedTimeSinceLastEvents = AnalysisEndedTime.Subtract(lastItemTime).TotalMinutes;
                        eventGrid.ColumnDefinitions.Add(new ColumnDefinition()
                        {
                            Width = new GridLength((100 * columnWidthForElapsedTimeSinceLastEvents) / totalMinutes, GridUnitType.Star)
                        });
                        lastColumnIndex++;
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Draws hatched error periods. ErrorHelper.GetCurrentError returns each minute's error
        /// state and adds codes to allErrorsWithinRange through ref. Runs of the same state become
        /// columns, and error runs get a white base plus a hatch with a tooltip listing the
        /// collected codes and the time span.
        /// </summary>
        private void InitilizeErrorDiagramm(List<MonitoringItem> items)
        {
            Double totalMinutes; Boolean? lastIsError; List<Int32> allErrorsWithinRange;
            DateTime lastItemTime; Int32 lastColumnIndex;
            #region Init Component Specific Values
            totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;
            lastIsError = null;
            allErrorsWithinRange = new List<Int32>();
            lastItemTime = AnalysisStartTime;
            lastColumnIndex = -1;
            #endregion

            for (Int32 i = 0; i < totalMinutes; i++)
            {
                DateTime currentTime = AnalysisStartTime.AddMinutes(i);

                MonitoringItem currentItem = items.Where(c => c.DisplayTime().Equals(currentTime)).FirstOrDefault();
                Boolean? currentIsError = ErrorHelper.GetCurrentError(currentItem, ref allErrorsWithinRange);

                if (i == 0)
                {
                    lastIsError = currentIsError;
                }

                // Nullable Equals treats null as a separate state, so a run also closes when a
                // minute moves between an error, no error and no state.
                if (currentIsError.Equals(lastIsError) == false || i == totalMinutes - 1)
                {
                    #region Init Gridrecord
                    var elapsedMinutesSinceLastItemTime = currentTime.Subtract(lastItemTime).TotalMinutes;
                    errorGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;

                    // The white rectangle under the hatch gives the column an opaque background,
                    // so the hatch's gaps do not show through to what lies behind the grid.
                    if (lastIsError.HasValue && lastIsError.Value)
                    {
                        //Emty rectangle to fill holes caused by mouse click or similar
                        Rectangle emptyRect = new Rectangle();
                        emptyRect.Fill = new SolidColorBrush(Colors.White);
                        emptyRect.SetValue(Grid.ColumnProperty, lastColumnIndex);
                        errorGrid.Children.Add(emptyRect);

                        //div error
                        Rectangle rect = new Rectangle();
                        AddColorHatchToRectangle(rect, (Color)ColorConverter.ConvertFromString(Properties.Settings.Default.errorColor));
                        rect.SetValue(Grid.ColumnProperty, lastColumnIndex);
                        String toolTip = String.Empty;
                        foreach (var item in allErrorsWithinRange)
                        {
                            // Codes 7, 8 and 9 have their own texts; any other code gets the
                            // unspecified-error text followed by the number itself.
                            if (item == 7)
                            {
                                toolTip += StringLib.LiveView_error_noPower + Environment.NewLine;
                                continue;
                            }
                            if (item == 8)
                            {
                                toolTip += StringLib.LiveView_error_sensorUnplugged + Environment.NewLine;
                                continue;
                            }
                            if (item == 9)
                            {
                                toolTip += StringLib.LiveView_error_uncalibrated + Environment.NewLine;
                                continue;
                            }
                            toolTip += StringLib.LiveView_error_unspecifiedError + item + Environment.NewLine;
                        }
                        rect.ToolTip = toolTip + lastItemTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                        errorGrid.Children.Add(rect);

                        // The code list is reset only after an error column is drawn, so anything
                        // the helper adds during a non-error run carries into the next error
                        // tooltip.
                        allErrorsWithinRange = new List<Int32>();
                    }
                    #endregion

                    lastItemTime = currentTime;
                }
                lastIsError = currentIsError;
            }
        }

        /// <summary>
        /// Builds the time scale. It first cuts the range into segments at every quarter-hour mark,
        /// then works out the night hours from the settings. For each segment it adds a
        /// proportional column, a horizontal bar (black for night hours, the curve colour for day
        /// hours), a right-edge tick (taller at full hours) and two-digit hour labels.
        /// </summary>
        private void InitializeTimeLineScala()
        {
            List<TimePeriod> timePeriodSegments = new List<TimePeriod>();

            for (Int32 i = 0; i < displayTimeSpan.TotalMinutes; i++)
            {
                DateTime currentTime = AnalysisStartTime.AddMinutes(i);
                // At each quarter mark, a segment is added that ends at that mark. The first mark
                // usually lies less than 15 minutes from the start, so it gets a shorter segment.
                // For example, a start at 08:07 gives an 8-minute first segment ending at 08:15; a
                // start at 08:00 gives a 0-minute one.
                if (currentTime.Minute % TIMESCALEBASEMINUTES == 0)
                {
                    //normal timescale item                    
                    if (currentTime.Subtract(AnalysisStartTime).TotalMinutes >= TIMESCALEBASEMINUTES)
                    {
                        timePeriodSegments.Add(new TimePeriod() { TimeSpan = new TimeSpan(0, TIMESCALEBASEMINUTES, 0), IsHour = currentTime.Minute == 0, Hour = currentTime.ToLocalTime().Hour });
                    }
                    else
                    {
                        timePeriodSegments.Add(new TimePeriod() { TimeSpan = new TimeSpan(0, (int)currentTime.Subtract(AnalysisStartTime).TotalMinutes, 0), IsHour = currentTime.Minute == 0, Hour = currentTime.ToLocalTime().Hour });
                    }
                }
                else
                {
                    // The final minute, when it is not a quarter mark, adds a remainder segment of
                    // its Minute modulo 15. For example, a last minute of 15:59 gives 14 minutes.
                    if (i == displayTimeSpan.TotalMinutes - 1)
                    {
                        //end part
                        timePeriodSegments.Add(new TimePeriod() { TimeSpan = new TimeSpan(0, currentTime.Minute % TIMESCALEBASEMINUTES, 0), IsHour = currentTime.Minute == 0, Hour = currentTime.ToLocalTime().Hour });
                        continue;
                    }
                }
            }

            #region Add Night Visualisation Atm
            // A fixed date is used only to compare hours. When the start hour is later than the
            // end hour, the end moves to the next day, so the window can wrap past midnight.
            DateTime nightStart = new DateTime(2000, 06, 15, (Int32)_dal.Settings.NightStartHour, 0, 0);
            DateTime nightEnd = new DateTime(2000, 06, 15, (Int32)_dal.Settings.NightEndtHour, 0, 0);
            if (nightStart > nightEnd) nightEnd = nightEnd.AddDays(1);

            List<Int32> nightHours = new List<Int32>();
            // For example, a night from 22 to 6 collects the hours 22, 23 and 0 to 5. Equal start
            // and end hours collect none, because the first step already fails the t < nightEnd
            // test.
            for (Int32 i = 0; i < 24; i++)
            {
                DateTime t = nightStart.AddHours(i);
                if (t < nightEnd)
                {
                    nightHours.Add(t.Hour);
                    continue;
                }
                break;
            }
            #endregion

            Boolean isFirst = true;
            for (Int32 seg = 0; seg < timePeriodSegments.Count; seg++)
            {
                #region Add Column With Information about current elapsed part
                timeLineGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(timePeriodSegments[seg].GetPercentage(displayTimeSpan), GridUnitType.Star)
                });
                #endregion

                // The first segment is always shorter than 15 minutes (the first quarter mark lies
                // within 15 minutes of the start), so it gets only its column, with no bar, tick
                // or label.
                if (seg == 0 && timePeriodSegments[seg].TimeSpan.TotalMinutes < TIMESCALEBASEMINUTES) continue;

                #region Upper Time Scala Rendering (Tickmark upload the time elapsed timeline (thick one(night part), thin one(day part))
                Rectangle horizLine = new Rectangle();
                horizLine.Height = 2;
                horizLine.VerticalAlignment = VerticalAlignment.Top;
                // The horizontal bar is placed one column to the right of its segment, but it is
                // coloured by this segment's hour.
                horizLine.SetValue(Grid.ColumnProperty, seg + 1);
                horizLine.SetValue(Grid.RowProperty, 1);
                horizLine.Margin = new Thickness(0, -2, 0, 0);
                if (nightHours.Contains(timePeriodSegments[seg].Hour))
                {
                    horizLine.Fill = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    horizLine.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.microActivityCurveColor));
                }
                timeLineGrid.Children.Add(horizLine);

                // For the first drawn segment in night hours, an extra black bar fills its own
                // column as well, so the night line starts at the left edge.
                if (isFirst && nightHours.Contains(timePeriodSegments[seg].Hour))
                {
                    Rectangle leadingNightLine = new Rectangle();
                    leadingNightLine.Height = 2;
                    leadingNightLine.VerticalAlignment = VerticalAlignment.Top;
                    leadingNightLine.SetValue(Grid.ColumnProperty, seg);
                    leadingNightLine.SetValue(Grid.RowProperty, 1);
                    leadingNightLine.Margin = new Thickness(0, -2, 0, 0);
                    leadingNightLine.Fill = new SolidColorBrush(Colors.Black);
                    timeLineGrid.Children.Add(leadingNightLine);
                }

                // The tick sits on the segment's right edge: 8 pixels tall for full hours and 4
                // for quarter hours.
                Rectangle topDownLine = new Rectangle();
                topDownLine.HorizontalAlignment = HorizontalAlignment.Right;
                topDownLine.VerticalAlignment = VerticalAlignment.Top;
                topDownLine.SetValue(Grid.ColumnProperty, seg);
                topDownLine.SetValue(Grid.RowProperty, 1);
                topDownLine.Width = 2;
                if (nightHours.Contains(timePeriodSegments[seg].Hour))
                {
                    topDownLine.Fill = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    topDownLine.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.microActivityCurveColor));
                }
                if (timePeriodSegments[seg].IsHour)
                {
                    topDownLine.Height = 8;
                }
                else
                {
                    topDownLine.Height = 4;
                }
                timeLineGrid.Children.Add(topDownLine);
                #endregion

                #region Lower Time Scale Rendering (Time level diagram)
                // Hour labels are padded to two digits and centred across this column and the
                // next, which puts them on the hour tick. The last segment never gets a label.
                // Night-hour labels keep the default foreground, while day-hour labels use the
                // curve colour.
                if (timePeriodSegments[seg].IsHour)
                {
                    TextBlock lbl = new TextBlock();
                    if (seg == 0)
                    {
                        lbl.Text = timePeriodSegments[seg].Hour.ToString();
                        if (timePeriodSegments[seg].Hour < 10)
                            lbl.Text = "0" + lbl.Text;
                        lbl.HorizontalAlignment = HorizontalAlignment.Right;
                        lbl.SetValue(Grid.ColumnProperty, seg);
                        lbl.SetValue(Grid.RowProperty, 2);
                    }
                    else if (seg == timePeriodSegments.Count - 1)
                    {
                        lbl = null;
                    }
                    else
                    {
                        lbl.Text = timePeriodSegments[seg].Hour.ToString();
                        if (timePeriodSegments[seg].Hour < 10)
                            lbl.Text = "0" + lbl.Text;
                        lbl.HorizontalAlignment = HorizontalAlignment.Center;
                        lbl.SetValue(Grid.ColumnProperty, seg);
                        lbl.SetValue(Grid.ColumnSpanProperty, 2);
                        lbl.SetValue(Grid.RowProperty, 2);
                    }

                    if (lbl != null)
                    {
                        if (nightHours.Contains(timePeriodSegments[seg].Hour) == false)
                        {
                            lbl.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Properties.Settings.Default.microActivityCurveColor));
                        }

                        timeLineGrid.Children.Add(lbl);
                    }
                }
                #endregion
                isFirst = false;
            }

            // The base rectangle spans every generated column, or one column when none were
            // generated.
            timeLineBaseRectangle.SetValue(Grid.ColumnSpanProperty, System.Math.Max(1, timeLineGrid.ColumnDefinitions.Count));
        }

        /// <summary>
        /// Places a 16-pixel star at the centre time of each observation whose centre lies in the
        /// range. Each star gets its own two-column overlay split at its percentage from the start.
        /// </summary>
        private void InitializeObservationStars(List<Observation> observations)
        {
            Double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            foreach (var obs in observations)
            {
                // For example, an observation starting at 10:00 and lasting 30 minutes gets its
                // star at 10:15.
                var obsCenterTime = obs.DisplayStartTime().AddMinutes(obs.DurationMinutes/2);

                if (obsCenterTime >= AnalysisStartTime && obsCenterTime <= AnalysisEndedTime)
                {// obs star in range
                    Double minutesToObservationCenter = obsCenterTime.Subtract(AnalysisStartTime).TotalMinutes;

                    Double percentFromStart = (100 * minutesToObservationCenter) / totalMinutes;

                    Grid grid = new Grid();
                    grid.SetValue(Grid.ColumnProperty, 0);
                    grid.SetValue(Grid.RowProperty, 0);
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(percentFromStart, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100 - percentFromStart, GridUnitType.Star) });

                    Image img = new Image();
                    img.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/Star_32x32.png", UriKind.Relative));
                    img.Width = 16;
                    img.Height = 16;
                    // The −9 left margin moves the 16-pixel star so that it sits roughly centred
                    // on the split line.
                    img.Margin = new Thickness(-9, 0, 0, 0);
                    img.HorizontalAlignment = HorizontalAlignment.Left;
                    img.VerticalAlignment = VerticalAlignment.Top;
                    // The {!USER!} slot is filled with the name of the user currently logged in,
                    // taken from Configuration.CurrentUser, not from the observation.
                    img.ToolTip = StringLib.MobilityMonitorAnalysisControl_ObservationTooltip
                        .Replace("{!START!}", obs.DisplayStartTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture))
                        .Replace("{!END!}", obs.DisplayEndTime().ToLocalTime().ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture))
                        .Replace("{!USER!}", Configuration.CurrentUser.UserName);
                    img.SetValue(Grid.ColumnProperty, 1);

                    grid.Children.Add(img);

                    observationStarsGrid.Children.Add(grid);
                }
            }
        }

        /// <summary>
        /// Marks observed periods with coloured columns. Each observation sets a per-minute flag
        /// for every minute from obs.Time to obs.Time plus its duration, inclusive. Runs of flags
        /// then become columns in observationPeriodColor for observed runs and transparent ones
        /// otherwise. Unlike the stars, this uses obs.Time rather than DisplayStartTime.
        /// </summary>
        private void InitializeObservationMarkers(List<Observation> observations)
        {
            Boolean hasObservations = observations.Count > 0;

            // With no observations, the grid is left empty.
            if (!hasObservations) return;

            Double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            // One flag per whole minute; the cast truncates a fractional minute count.
            Boolean[] hasObservation = Enumerable.Repeat(false, (int)totalMinutes).ToArray();

            DateTime start = AnalysisStartTime;

            foreach (Observation obs in observations)
            {
                DateTime from = obs.Time;
                DateTime to = from.AddMinutes(obs.DurationMinutes);

                for (Int32 i = 0; i < totalMinutes; i++)
                {
                    DateTime current = start.AddMinutes(i);

                    if (current >= from && current <= to)
                    {
                        hasObservation[i] = true;
                    }
                }
            }

            Boolean lastHasObservation = !hasObservation[0]; //init with wrong value to show first tag on start, in case observation markers are available
            Int32 lastColumnIndex = -1;
            for (Int32 i = 0; i < hasObservation.Length; i++)
            {
                DateTime current = AnalysisStartTime.AddMinutes(i);

                // start_hasObservation holds the look-ahead value from the previous step, and
                // lastHasObservation takes the next minute's flag. For example, the flags F, F, T,
                // T, F give a zero-width observed column at step 0, a 1-minute transparent column,
                // a 2-minute observed column and a final 1-minute transparent one.
                Boolean start_hasObservation = lastHasObservation;
                if (i < hasObservation.Length - 1)
                {
                    lastHasObservation = hasObservation[i + 1];
                }
                else
                {
                    // At the last minute there is no next flag, so the current value is kept; the
                    // closing column then comes from the final-minute check.
                    lastHasObservation = start_hasObservation;
                }

                if (start_hasObservation != lastHasObservation || i == totalMinutes - 1)
                {
                    var elapsedMinutesSinceLastItemTime = current.Subtract(start).TotalMinutes;
                    observationMarkersGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100 * elapsedMinutesSinceLastItemTime / totalMinutes, GridUnitType.Star)
                    });
                    lastColumnIndex++;

                    Rectangle rect = new Rectangle();

                    System.Windows.Media.Color color = Colors.Transparent;

                    // The colour follows the run just closed, which is the state held before this
                    // step's look-ahead.
                    if (start_hasObservation)
                    {
                        color = (Color)ColorConverter.ConvertFromString(Properties.Settings.Default.observationPeriodColor);
                    }
                    else
                    {
                        color = Colors.Transparent;
                    }

                    rect.Fill = new SolidColorBrush(color);

                    rect.SetValue(Grid.ColumnProperty, lastColumnIndex);

                    observationMarkersGrid.Children.Add(rect);

                    start = current;
                }
            }
        }

        /// <summary>
        /// Fills a rectangle with a hatch: a 10 × 10 pixel tile holding one diagonal line from its
        /// bottom-left to its top-right, repeated in absolute units so the stripe spacing does not
        /// change with the rectangle's size.
        /// </summary>
        private void AddColorHatchToRectangle(Rectangle rect, Color hatchColor)
        {
            if (!IsPrintView)
            {
                VisualBrush vb = new VisualBrush() { TileMode = TileMode.Tile, Viewport = new Rect(0, 0, 10, 10), ViewportUnits=BrushMappingMode.Absolute, Viewbox = new Rect(0, 0, 10, 10), ViewboxUnits = BrushMappingMode.Absolute };

                Canvas canvas = new Canvas();
                canvas.Children.Add(new System.Windows.Shapes.Path() { Stroke = new SolidColorBrush(hatchColor), Data = Geometry.Parse("M 0 10 l 10 -10") });

                vb.Visual = canvas;
                rect.Fill = vb;
            }
            else
            {
                VisualBrush vb = new VisualBrush() { TileMode = TileMode.Tile, Viewport = new Rect(0, 0, 10, 10), ViewportUnits = BrushMappingMode.Absolute, Viewbox = new Rect(0, 0, 10, 10), ViewboxUnits = BrushMappingMode.Absolute };

                Canvas canvas = new Canvas();
                canvas.Children.Add(new System.Windows.Shapes.Path() { Stroke = new SolidColorBrush(hatchColor), Data = Geometry.Parse("M 0 10 l 10 -10") });

                vb.Visual = canvas;
                rect.Fill = vb;
            }
        }

        /// <summary>
        /// Opens the tolerance management window through the application command with this control
        /// as its parameter. It then resets the cursor and pushes the current tolerance
        /// configuration and checkbox state to the receiver, ending with SettingsChanged. A patient
        /// that no longer exists gets a not-found message instead.
        /// </summary>
        private void mobilityToleranceButton_Click(object sender, RoutedEventArgs e)
        {
            if (!_dal.PatientExists(PatientId))
            {
                MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                Commands.AppCommands.OpenManageMonitoringToleranceWindowCommand.Execute(this);
                Mouse.OverrideCursor = null;

                if (MobilityMonitorAnalysisControlSettingsReceiver != null)
                {
                    MobilityMonitorAnalysisControlSettingsReceiver.MobilityToleranceConfiguration = this.MobilityToleranceConfiguration;
                    MobilityMonitorAnalysisControlSettingsReceiver.DisplaySmallChangeOfPosition = displaySmallChangeOfPositionCheckBox.IsChecked.Value;
                    MobilityMonitorAnalysisControlSettingsReceiver.SettingsChanged();
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole analysis when the user toggles the checkbox. The rebuild passes null,
        /// so the new checkbox state decides whether the small change-of-position bands are drawn,
        /// with a wait cursor shown during it. It then reports the new state to the receiver.
        /// </summary>
        private void displaySmallChangeOfPositionCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (!_dal.PatientExists(PatientId))
            {
                MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // By this point isFirstCallOfInitialize is already false, so the rebuild does not
                // reset the box to the user's stored preference.
                this.Initialize(this.PatientId, this.AnalysisStartTime, this.AnalysisEndedTime, this.IsPrintView, this.MobilityToleranceConfiguration, null);

                Mouse.OverrideCursor = null;

                if (MobilityMonitorAnalysisControlSettingsReceiver != null)
                {
                    MobilityMonitorAnalysisControlSettingsReceiver.MobilityToleranceConfiguration = this.MobilityToleranceConfiguration;
                    MobilityMonitorAnalysisControlSettingsReceiver.DisplaySmallChangeOfPosition = displaySmallChangeOfPositionCheckBox.IsChecked.Value;
                    MobilityMonitorAnalysisControlSettingsReceiver.SettingsChanged();
                }
            }
        }

        /// <summary>
        /// Toggles the shared static visibility. This instance updates at once, and other instances
        /// pick up the change at their next Initialize.
        /// </summary>
        private void microActivityInfoImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (s_microActivityInfoGridVisibility == Visibility.Hidden)
                s_microActivityInfoGridVisibility = Visibility.Visible;
            else
                s_microActivityInfoGridVisibility = Visibility.Hidden;

            microActivityInfoGrid.Visibility = s_microActivityInfoGridVisibility;
        }
    }
}
