/*
 * Builds a time-line of alarm settings and alarm events for one patient over an analysis period.
 * Initialize clears earlier output, loads the monitoring items for the period once and hands the
 * same list to each builder. The state bands (bed-exit function, mobility function, and one band
 * each for mobility alarm hours 2, 3 and 4) step through the period minute by minute. They smooth
 * each value through MonitoringItemByteInterpolate and add a star-sized grid column whenever the
 * state changes. Event markers are small grids overlaid on alarmAndSettingsControlGrid, each
 * placed by splitting its width into the elapsed and remaining share of the period, and kept in
 * four lists so ClearScreen can remove them before the next build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.Extensions;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaktionslogik für AlarmAndSettingsControl.xaml
    /// </summary>
    public partial class AlarmAndSettingsControl : UserControl
    {

        private const int TIMESCALEBASEMINUTES = 15;
        /// <summary>
        /// Length of the analysed period, set in Initialize as the normalised end minus the
        /// normalised start.
        /// </summary>
        TimeSpan displayTimeSpan = TimeSpan.MinValue;
        /// <summary>
        /// Normalised start of the period; every band and marker measures its position in minutes
        /// from this value, and the per-minute loops look items up by exact equality with it plus
        /// whole minutes.
        /// </summary>
        DateTime AnalysisStartTime = DateTime.MinValue;
        /// <summary>
        /// Normalised end of the period; end minus start gives the totalMinutes divisor used for
        /// every width, so equal start and end leave no minutes to divide by.
        /// </summary>
        DateTime AnalysisEndedTime = DateTime.MinValue;
        /// <summary>
        /// Copied from the Initialize argument and read by AddNoDataHatchToRectangle when it builds
        /// the no-data fill.
        /// </summary>
        bool isPrintView = false;

        public AlarmAndSettingsControl()
        {
            InitializeComponent();
        }

        #region Custom Methods

        /// <summary>
        /// Rebuilds the whole view for one patient and period. The builders read AnalysisStartTime,
        /// AnalysisEndedTime and isPrintView, which are set only here, and ClearScreen runs first
        /// so that markers from an earlier call are not left on the grid.
        /// </summary>
        public void Initialize(Guid patientId, DateTime analysisStartedDate, DateTime analysisEndedDate, bool isPrintView)
        {

            ClearScreen();
            // Both bounds pass through DateTimeHelper.RemoveSeconds before anything else uses
            // them, because the diagrams match item display times against start plus whole minutes
            // with exact equality.
            AnalysisStartTime = DateTimeHelper.RemoveSeconds(analysisStartedDate);
            AnalysisEndedTime = DateTimeHelper.RemoveSeconds(analysisEndedDate);

            this.isPrintView = isPrintView;

            displayTimeSpan = AnalysisEndedTime.Subtract(AnalysisStartTime);

            // One data query feeds all nine builders; the data layer is disposed once the list is
            // loaded, and the builders only read the in-memory list.
            using(var dataLayer = new DataLayer()){

                List<MonitoringItem> monitoringItems = dataLayer.GetMonitoringItemRange(patientId, AnalysisStartTime, AnalysisEndedTime );
                InitializeBedExitAlarmDiagramm(monitoringItems);
                InitilizeBedExitAlarmCallEvents(monitoringItems);
                InitilizeBedExitAlarmCallConfirmationEvents(monitoringItems);
                InitializeMobilityAlarmDiagramm(monitoringItems);
                InitilizeMobilityAlarmCallEvents(monitoringItems);
                InitilizeMobilityAlarmCallConfirmationEvents(monitoringItems);
                // The same builder runs once per alarm hour value; each call fills its own grid
                // with black segments only where Mobility_Settings equals that hour.
                InitializeMobilityAlarmHourDiagramm(monitoringItems, mobilityAlarm2hGrid, 2, Colors.Black, StringLib.AlarmAndSettingsControl_mobilityAlarm2h);
                InitializeMobilityAlarmHourDiagramm(monitoringItems, mobilityAlarm3hGrid, 3, Colors.Black, StringLib.AlarmAndSettingsControl_mobilityAlarm3h);
                InitializeMobilityAlarmHourDiagramm(monitoringItems, mobilityAlarm4hGrid, 4, Colors.Black, StringLib.AlarmAndSettingsControl_mobilityAlarm4h);

            }

            // Print view narrows the left column to a fixed 50 pixels.
            if (isPrintView)
            {
                leftMainColumn.Width = new GridLength(50, GridUnitType.Pixel);
            }
       

            // The legend swatches use the same configured colours as the on and off segments of
            // the state bands; ColorConverter.ConvertFromString throws if a configured string is
            // not a valid colour.
            beLeavingAlarmOnRectangle.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Configuration.Settings.controlSignalColor_2));
            beLeavingAlarmOffRectangle.Fill = new SolidColorBrush((Color) ColorConverter.ConvertFromString(Configuration.Settings.standardDiagrammColor));

        }

        #region bedExit

        /// <summary>
        /// Undoes everything the builders add. Band grids lose their columns and children, while
        /// overlay marker grids are removed from alarmAndSettingsControlGrid one by one through the
        /// tracking lists, and the lists are then emptied so the next build starts from zero.
        /// Without this step, each Initialize call would stack new markers on top of the old ones.
        /// </summary>
        private void ClearScreen()
        {
            bedExitAlarmGrid.ColumnDefinitions.Clear();
            bedExitAlarmGrid.Children.Clear();

            foreach (Grid grid in newBedExitAlarmCallGrids)
            {
                alarmAndSettingsControlGrid.Children.Remove(grid);
            }

            newBedExitAlarmCallGrids.Clear();

            foreach (Grid grid in newBedExitAlarmCallConfirmationGrids)
            {
                alarmAndSettingsControlGrid.Children.Remove(grid);
            }

            newBedExitAlarmCallConfirmationGrids.Clear();

            mobilityAlarmGrid.ColumnDefinitions.Clear();
            mobilityAlarmGrid.Children.Clear();

            foreach (Grid grid in newMobilityAlarmCallGrids)
            {
                alarmAndSettingsControlGrid.Children.Remove(grid);
            }

            newMobilityAlarmCallGrids.Clear();

            foreach (Grid grid in newMobilityAlarmCallConfirmationGrids)
            {
                alarmAndSettingsControlGrid.Children.Remove(grid);
            }

            newMobilityAlarmCallConfirmationGrids.Clear();


            mobilityAlarm2hGrid.ColumnDefinitions.Clear();
            mobilityAlarm2hGrid.Children.Clear();
            mobilityAlarm3hGrid.ColumnDefinitions.Clear();
            mobilityAlarm3hGrid.Children.Clear();
            mobilityAlarm4hGrid.ColumnDefinitions.Clear();
            mobilityAlarm4hGrid.Children.Clear();

        }
       

        /// <summary>
        /// Returns the raw Mobility_Settings value, or null when no item exists for the minute;
        /// null later counts as a missing state rather than as zero.
        /// </summary>
        private byte? GetCurrentMobility_AlarmHour(MonitoringItem currentMonitoringItem)
        {
            if (currentMonitoringItem == null)
                return null;

            return currentMonitoringItem.Mobility_Settings;
        }

        /// <summary>
        /// Draws one band that is filled only where the mobility setting equals alarmHour. A
        /// segment closes whenever the smoothed state changes or the last minute is reached.
        /// Segments with any other value still get a column, left empty, so column indices stay in
        /// step with elapsed time.
        /// </summary>
        private void InitializeMobilityAlarmHourDiagramm(List<MonitoringItem> items, Grid grid, int alarmHour, Color color, string activeToolTip)
        {
           
            double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            byte? previousState = null;
            DateTime previousRectangleTime = AnalysisStartTime;
            // Starts at -1 and is incremented before each column is used, so the first segment
            // sits in column 0 and each rectangle lands in the column just added.
            int elementCounter = -1;

            var valueInterpolator = new MonitoringItemByteInterpolate();

            // Primes nextState with the item at the exact start minute; if no item matches, the
            // first state is null.
            var nextMonitoringItem = items.Where(c => c.DisplayTime().Equals(AnalysisStartTime)).FirstOrDefault();
            var nextState = GetCurrentMobility_AlarmHour(nextMonitoringItem);
            
            // One pass per minute of the period. oldValue is the state of the current minute and
            // nextState is the state one minute ahead, so the interpolator can look at
            // the neighbours on both sides. Example: 08:00 to 10:00 gives 120 passes.
            for (int i = 0; i < totalMinutes; i++)
            {
                DateTime currentTime = AnalysisStartTime.AddMinutes((double)i);

                // Each pass scans the whole list for the item one minute ahead, so a minute with
                // no exactly matching display time yields null.
                nextMonitoringItem = items.Where(c => c.DisplayTime().Equals(currentTime.AddMinutes(1))).FirstOrDefault();
                var oldValue = nextState;
                nextState = GetCurrentMobility_AlarmHour(nextMonitoringItem);

                // The first minute has no earlier neighbour to interpolate against, so its raw
                // value becomes the baseline state.
                if (i == 0)
                {
                    previousState = oldValue;
                }
                else
                {
                    oldValue = valueInterpolator.getInterpolationIfNeeded(oldValue, previousState, nextState);
                }

                // A segment closes when the state differs from the previous minute, or on the
                // final pass. Its width is its share of the period in star units: in a 120-minute
                // period, a state that changes after 30 minutes gives a column of 100 * 30 / 120 =
                // 25 star.
                if (oldValue.Equals(previousState) == false || i == totalMinutes - 1)
                {
                    double minutesSinceLastRect = currentTime.Subtract(previousRectangleTime).TotalMinutes;

                    ColumnDefinition splitter = new ColumnDefinition();
                    splitter.Width = new GridLength(((double)100 * minutesSinceLastRect) / totalMinutes, GridUnitType.Star);
                    grid.ColumnDefinitions.Add(splitter);

                    elementCounter++;

                    // previousState holds the value of the segment just closed, not of the current
                    // minute, so the rectangle covers the time from previousRectangleTime to
                    // currentTime.
                    if (previousState != null && (int)previousState == alarmHour)
                    {
                        Rectangle rectangle = new Rectangle();
 
                        // ToLocalTime treats a value of unspecified kind as UTC, so the tooltip
                        // shows local clock times when the stored times are UTC.
                        rectangle.ToolTip = activeToolTip + Environment.NewLine + previousRectangleTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture);

                        rectangle.Fill = new SolidColorBrush(color);

                        rectangle.SetValue(Grid.ColumnProperty, elementCounter);
                        grid.Children.Add(rectangle);
                    }
                    // The next segment starts where this one ended.
                    previousRectangleTime = currentTime;
                }

                // The smoothed value, not the raw one, becomes the comparison base for the next
                // minute.
                previousState = oldValue;
            }

        }

        /// <summary>
        /// Overlay grids for bed-exit confirmation markers, tracked so ClearScreen can remove them.
        /// </summary>
        List<Grid> newBedExitAlarmCallConfirmationGrids = new List<Grid>();

        /// <summary>
        /// Adds one marker in row 1 for every item whose BedExit_Confirmation flag is set; the
        /// previous item is not checked, so consecutive flagged items each get their own marker.
        /// </summary>
        void InitilizeBedExitAlarmCallConfirmationEvents(List<MonitoringItem> items)
        {

            double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            foreach (MonitoringItem item in items)
            {
                if (item.BedExit_Confirmation)
                {
  
                    Grid leftSplitterGrid = new Grid();
                    leftSplitterGrid.SetValue(Grid.ColumnProperty, 1);
                    leftSplitterGrid.SetValue(Grid.RowProperty, 1);
                    leftSplitterGrid.Height = 15;
                    leftSplitterGrid.Margin = new Thickness(0, 10, 0, 0);

                    // Position is the share of the period elapsed at the item's display time: an
                    // item at 09:30 in 08:00 to 10:00 gives 90 / 120 * 100 = 75, so the two
                    // columns are 75 and 25 star. GridLength does not accept negative values, so
                    // items must lie within the period.
                    double minutes = item.DisplayTime().Subtract(AnalysisStartTime).TotalMinutes;
                    double percentValue = ((double)100 * minutes) / totalMinutes;

                    leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(percentValue, GridUnitType.Star)
                    });
                    leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100d - percentValue, GridUnitType.Star)
                    });

                    // The image is left-aligned in the second column, so its left edge, not its
                    // centre, marks the time.
                    Image alarmEvent = new Image
                    {
                        Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/alarm_event_confirmation.png",UriKind.Relative)),
                        Margin = new Thickness(0, 0, 0, 0),
                        Width = 9,
                        HorizontalAlignment = HorizontalAlignment.Left, 
                        ToolTip = StringLib.AlarmAndSettingsControl_mobilityAlarmAcknowledged_lightSignal + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture)
                    };
                    alarmEvent.SetValue(Grid.ColumnProperty, 1);

                    leftSplitterGrid.Children.Add(alarmEvent);

                    // Tracked before being added so ClearScreen can find and remove it.
                    newBedExitAlarmCallConfirmationGrids.Add(leftSplitterGrid);
                    alarmAndSettingsControlGrid.Children.Add(leftSplitterGrid);
                }

            }

        }

        /// <summary>
        /// Overlay grids for mobility confirmation markers, tracked so ClearScreen can remove them.
        /// </summary>
        List<Grid> newMobilityAlarmCallConfirmationGrids = new List<Grid>();

        /// <summary>
        /// Uses the same layout as the bed-exit confirmation markers, but in row 4 and selected by
        /// Mobility_UserInput being 1 or 3; any other value, including 2, adds nothing.
        /// </summary>
        void InitilizeMobilityAlarmCallConfirmationEvents(List<MonitoringItem> items)
        {

            double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            foreach (MonitoringItem item in items)
            {
                if (item.Mobility_UserInput == 1 || item.Mobility_UserInput == 3)
                {

                    Grid leftSplitterGrid = new Grid();
                    leftSplitterGrid.SetValue(Grid.ColumnProperty, 1);
                    // Row 4 puts the marker with the mobility call markers rather than in the
                    // bed-exit row 1.
                    leftSplitterGrid.SetValue(Grid.RowProperty, 4);
                    leftSplitterGrid.Height = 15;
                    leftSplitterGrid.Margin = new Thickness(0, 10, 0, 0);

                    double minutes = item.DisplayTime().Subtract(AnalysisStartTime).TotalMinutes;
                    double percentValue = ((double)100 * minutes) / totalMinutes;

                    leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(percentValue, GridUnitType.Star)
                    });
                    leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100d - percentValue, GridUnitType.Star)
                    });

                    Image alarmEvent = new Image
                    {
                        Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/alarm_event_confirmation.png", UriKind.Relative)),
                        Margin = new Thickness(0, 0, 0, 0),
                        Width = 9,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        ToolTip = StringLib.AlarmAndSettingsControl_mobilityAlarmAcknowledged_lightSignal + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture)
                    };
                    alarmEvent.SetValue(Grid.ColumnProperty, 1);

                    leftSplitterGrid.Children.Add(alarmEvent);

                    newMobilityAlarmCallConfirmationGrids.Add(leftSplitterGrid);
                    alarmAndSettingsControlGrid.Children.Add(leftSplitterGrid);
                }
                
            }

        }


        /// <summary>
        /// Overlay grids for mobility and bed-exit call markers; ClearScreen removes and empties
        /// both.
        /// </summary>
        List<Grid> newMobilityAlarmCallGrids = new List<Grid>();
        List<Grid> newBedExitAlarmCallGrids = new List<Grid>();

        /// <summary>
        /// Adds a call marker in row 4 by comparing each item with the one before it in list order,
        /// so the result depends on the order in which the data layer returns items.
        /// </summary>
        void InitilizeMobilityAlarmCallEvents(List<MonitoringItem> items)
        {

            double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            MonitoringItem previousItem = null;

            foreach (MonitoringItem item in items)
            {

                // Each check below may set the flag; any one match is enough, and none of them
                // clears it again.
                bool addCall = false;

                // These four values add a marker on their own, whatever the previous item holds.
                if (item.Mobility_Call == 1)
                    addCall = true;
                if (item.Mobility_Call == 61)
                    addCall = true;
                if (item.Mobility_Call == 121)
                    addCall = true;
                if (item.Mobility_Call == 181)
                    addCall = true;

                // From 241 upwards, a marker is added whenever the value differs from the previous
                // item's value; the first item in the list never qualifies here because it has no
                // predecessor. Example: 241, 241, 242 gives one marker, at 242.
                if (item.Mobility_Call >= 241)
                {
                    if (previousItem != null &&
                        item.Mobility_Call != previousItem.Mobility_Call)  
                    {
                        addCall = true;
                    }
                }

                // Each of these pairs adds a marker only for the exact step to a value two above,
                // such as 0 followed by 2; a step from 1 to 2 adds nothing here.
                if(previousItem != null){
                    if (item.Mobility_Call == 2 && previousItem.Mobility_Call == 0)
                        addCall = true;
                    if (item.Mobility_Call == 62 && previousItem.Mobility_Call == 60)
                        addCall = true;
                    if (item.Mobility_Call == 122 && previousItem.Mobility_Call == 120)
                        addCall = true;
                    if (item.Mobility_Call == 182 && previousItem.Mobility_Call == 180)
                        addCall = true;

                }
                
                
                if (addCall)
                {
                    Grid leftSplitterGrid = new Grid();
                    leftSplitterGrid.SetValue(Grid.ColumnProperty, 1);
                    leftSplitterGrid.SetValue(Grid.RowProperty, 4);
                    leftSplitterGrid.Height = 15;
                    leftSplitterGrid.Margin = new Thickness(0, 10, 0, 0);

                    double minutes = item.DisplayTime().Subtract(AnalysisStartTime).TotalMinutes;
                    double percentValue = ((double)100 * minutes) / totalMinutes;

                    leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(percentValue, GridUnitType.Star)
                    });
                    leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(100d - percentValue, GridUnitType.Star)
                    });

                    Image alarmEvent = new Image
                    {
                        Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/alarm_event.png", UriKind.Relative)),
                        Margin = new Thickness(0, 0, 0, 0),
                        Width = 9,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        ToolTip = StringLib.AlarmAndSettingsControl_bedExitAlarm_lightSignal + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture)
                    };
                    alarmEvent.SetValue(Grid.ColumnProperty, 1);

                    leftSplitterGrid.Children.Add(alarmEvent);

                    newMobilityAlarmCallGrids.Add(leftSplitterGrid);
                    alarmAndSettingsControlGrid.Children.Add(leftSplitterGrid);
                
                }

                // Set after the checks so the next item compares against this one.
                previousItem = item;
                

            }

        }


        /// <summary>
        /// Reduces Mobility_Function to 1 for any positive value and to 0 otherwise, so the band
        /// shows only on or off; null means there was no item for that minute.
        /// </summary>
        private byte? GetCurrentMobility_Function(MonitoringItem currentMonitoringItem)
        {
            if (currentMonitoringItem == null)
                return null;

            if (currentMonitoringItem.Mobility_Function > 0)
                return (byte)1;
            else
                return (byte)0;
        }

        /// <summary>
        /// Draws the mobility function band with the same minute-by-minute segmentation as the
        /// alarm hour bands, but every segment gets a rectangle: the configured signal colour for
        /// on, the standard colour for off, and the no-data hatch when the state is null.
        /// </summary>
        private void InitializeMobilityAlarmDiagramm(List<MonitoringItem> items)
        {

            double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            byte? previousState = null;
            DateTime previousRectangleTime = AnalysisStartTime;
            int elementCounter = -1;

            var valueInterpolator = new MonitoringItemByteInterpolate();

            var nextMonitoringItem = items.Where(c => c.DisplayTime().Equals(AnalysisStartTime)).FirstOrDefault();
            var nextState = GetCurrentMobility_Function(nextMonitoringItem);
            
            for (int i = 0; i < totalMinutes; i++)
            {
                DateTime currentTime = AnalysisStartTime.AddMinutes((double)i);

                nextMonitoringItem = items.Where(c => c.DisplayTime().Equals(currentTime.AddMinutes(1))).FirstOrDefault();
                var oldValue = nextState;
                nextState = GetCurrentMobility_Function(nextMonitoringItem);

                if (i == 0)
                {
                    previousState = oldValue;
                }
                else
                {
                    oldValue = valueInterpolator.getInterpolationIfNeeded(oldValue, previousState, nextState);
                }

                if (oldValue.Equals(previousState) == false || i == totalMinutes - 1)
                {
                    double minutesSinceLastRect = currentTime.Subtract(previousRectangleTime).TotalMinutes;

                    ColumnDefinition splitter = new ColumnDefinition();
                    splitter.Width = new GridLength(((double)100 * minutesSinceLastRect) / totalMinutes, GridUnitType.Star);
                    mobilityAlarmGrid.ColumnDefinitions.Add(splitter);

                    elementCounter++;

                    Rectangle rectangle = new Rectangle();

                    // A null state means no item was found for those minutes, which is drawn as a
                    // hatched no-data segment instead of on or off.
                    if (previousState != null)
                    {
                        // Pink is only a placeholder; both branches below replace it.
                        Color activeColor = Colors.Pink;
                        string activeToolTip = string.Empty;

                        if (previousState > 0)
                        {
                            activeToolTip = StringLib.AlarmAndSettingsControl_bedExitAlarm_on + Environment.NewLine + previousRectangleTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture);
                            activeColor = (Color)ColorConverter.ConvertFromString(Configuration.Settings.controlSignalColor_2);
                        }
                        else
                        {
                            activeToolTip = StringLib.AlarmAndSettingsControl_bedExitAlarm_off + Environment.NewLine + previousRectangleTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture);
                            activeColor = (Color)ColorConverter.ConvertFromString(Configuration.Settings.standardDiagrammColor);
                        }

                        rectangle.Fill = new SolidColorBrush(activeColor);
                        rectangle.ToolTip = activeToolTip;
                    }
                    else
                    {
                        AddNoDataHatchToRectangle(rectangle, (Color)ColorConverter.ConvertFromString(Configuration.Settings.noDataColor));
                        rectangle.ToolTip = StringLib.MobilityMonitorAnalysisControl_noData;         
                    }
                    
                    rectangle.SetValue(Grid.ColumnProperty, elementCounter);
                    mobilityAlarmGrid.Children.Add(rectangle);
                   
                    

                    previousRectangleTime = currentTime;
                }

                previousState = oldValue;
            }

        }

        /// <summary>
        /// Applies the same reduction as GetCurrentMobility_Function, here to
        /// BedExit_FuntionSetting.
        /// </summary>
        private byte? GetCurrentBedExit_Funtion(MonitoringItem currentMonitoringItem)
        {
            if (currentMonitoringItem == null)
                return null;

            if( currentMonitoringItem.BedExit_FuntionSetting > 0)
                return (byte)1;
            else
                return (byte)0;
        }

        /// <summary>
        /// Draws the bed-exit function band into bedExitAlarmGrid with the same segmentation and
        /// colouring as the mobility function band.
        /// </summary>
        private void InitializeBedExitAlarmDiagramm(List<MonitoringItem> items)
        {

            double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            byte? previousBedExitState = null;
            DateTime previousRectangleTime = AnalysisStartTime;
            int elementCounter = -1;

            var valueInterpolator = new MonitoringItemByteInterpolate();

            var nextMonitoringItem = items.Where(c => c.DisplayTime().Equals(AnalysisStartTime)).FirstOrDefault();
            var nextBedExitState = GetCurrentBedExit_Funtion(nextMonitoringItem);
            
            for (int i = 0; i < totalMinutes; i++)
            {
                DateTime currentTime = AnalysisStartTime.AddMinutes((double)i);

                nextMonitoringItem = items.Where(c => c.DisplayTime().Equals(currentTime.AddMinutes(1))).FirstOrDefault();
                var oldValue = nextBedExitState;
                nextBedExitState = GetCurrentBedExit_Funtion(nextMonitoringItem);

                if (i == 0)
                {
                    previousBedExitState = oldValue;
                }
                else
                {
                    oldValue = valueInterpolator.getInterpolationIfNeeded(oldValue, previousBedExitState, nextBedExitState);
                }
                


                // Example for 10 minutes from 08:00, with items at 1 up to 08:03 and 0 from 08:04,
                // assuming the interpolator leaves the values unchanged: at i = 4 the state
                // differs, so a 40-star column holds an on rectangle from 08:00 to 08:04. At i =
                // 9, the last pass, a 50-star column closes the off segment from 08:04 to 08:09.
                if (oldValue.Equals(previousBedExitState) == false || i == totalMinutes - 1)
                {
                    double minutesSinceLastRect = currentTime.Subtract(previousRectangleTime).TotalMinutes;

                    ColumnDefinition splitter = new ColumnDefinition();
                    splitter.Width = new GridLength(((double)100 * minutesSinceLastRect) / totalMinutes, GridUnitType.Star);
                    bedExitAlarmGrid.ColumnDefinitions.Add(splitter);

                    elementCounter++;

                    Rectangle rectangle = new Rectangle();

                    if (previousBedExitState != null)
                    {
                        Color activeColor = Colors.Pink;
                        string activeToolTip = string.Empty;

                        if (previousBedExitState > 0)
                        {
                            activeToolTip = StringLib.AlarmAndSettingsControl_bedExitAlarm_on + Environment.NewLine + previousRectangleTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture);
                            activeColor = (Color)ColorConverter.ConvertFromString(Configuration.Settings.controlSignalColor_2);
                        }
                        else
                        {
                            activeToolTip = StringLib.AlarmAndSettingsControl_bedExitAlarm_off + Environment.NewLine + previousRectangleTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture) + " - " + currentTime.ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture);
                            activeColor = (Color)ColorConverter.ConvertFromString(Configuration.Settings.standardDiagrammColor);
                        }

                        rectangle.Fill = new SolidColorBrush(activeColor);
                        rectangle.ToolTip = activeToolTip;
                    }
                    else
                    {
                        AddNoDataHatchToRectangle(rectangle, (Color)ColorConverter.ConvertFromString(Configuration.Settings.noDataColor));
                        rectangle.ToolTip = StringLib.MobilityMonitorAnalysisControl_noData;         
                    }
                    
                    rectangle.SetValue(Grid.ColumnProperty, elementCounter);
                    bedExitAlarmGrid.Children.Add(rectangle);
                   
                    

                    previousRectangleTime = currentTime;
                }

                previousBedExitState = oldValue;
            }

        }

        /// <summary>
        /// Adds a bed-exit call marker in row 1, using lastCall, the previous item's BedExit_Call,
        /// to detect where a call starts.
        /// </summary>
        void InitilizeBedExitAlarmCallEvents(List<MonitoringItem> items)
        {
            
            byte? lastCall = null;
           
            double totalMinutes = AnalysisEndedTime.Subtract(AnalysisStartTime).TotalMinutes;

            foreach (MonitoringItem item in items)
            {
                 // A call starts in one of three ways. While lastCall is null, as before the first
                 // item, only a value of exactly 1 counts. Otherwise a rise from 0 to any positive
                 // value counts, and so does a drop to a smaller positive value. Example: 0, 3, 4,
                 // 2, 0, 1 gives markers at 3, 2 and 1, while the rise from 3 to 4 adds none.
                 if ((lastCall == null && item.BedExit_Call == 1) ||
                    (lastCall != null && item.BedExit_Call > 0 && lastCall == 0) ||
                    (lastCall != null && item.BedExit_Call > 0 && lastCall > item.BedExit_Call))
                 {

                     Grid leftSplitterGrid = new Grid();
                     leftSplitterGrid.SetValue(Grid.ColumnProperty, 1);
                     leftSplitterGrid.SetValue(Grid.RowProperty, 1);
                     leftSplitterGrid.Height = 15;
                     leftSplitterGrid.Margin = new Thickness(0, 10, 0, 0);

                     double minutes = item.DisplayTime().Subtract(AnalysisStartTime).TotalMinutes;
                     double percentValue = ((double)100 * minutes) / totalMinutes;

                     leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                     {
                         Width = new GridLength(percentValue, GridUnitType.Star)
                     });
                     leftSplitterGrid.ColumnDefinitions.Add(new ColumnDefinition()
                     {
                         Width = new GridLength(100d - percentValue, GridUnitType.Star)
                     });

                     Image alarmEvent = new Image
                     {
                         Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/alarm_event.png", UriKind.Relative)),
                         Margin = new Thickness(0, 0, 0, 0),
                         Width = 9,
                         HorizontalAlignment = HorizontalAlignment.Left
                     };
                     string toolTipString = StringLib.AlarmAndSettingsControl_bedExitAlarm_lightSignal;
                     // The tooltip names the mode: BedExit_Alert equal to 1 selects the edge text,
                     // and any other value the mass text.
                     if (item.BedExit_Alert == 1)
                     {
                         toolTipString += " (" + StringLib.AlarmAndSettingsControl_bedExitAlarm_mode_edge + ")";
                     }
                     else
                     {
                         toolTipString += " (" + StringLib.AlarmAndSettingsControl_bedExitAlarm_mode_mass + ")";
                     }
                     alarmEvent.ToolTip = toolTipString + Environment.NewLine + item.DisplayTime().ToLocalTime().ToString("HH:mm", CultureInfo.CurrentCulture);
                     alarmEvent.SetValue(Grid.ColumnProperty, 1);

                     leftSplitterGrid.Children.Add(alarmEvent);

                     newBedExitAlarmCallGrids.Add(leftSplitterGrid);
                     alarmAndSettingsControlGrid.Children.Add(leftSplitterGrid);
                 }

                // Updated for every item, marker or not, so each comparison is with the
                // immediately preceding item.
                lastCall = item.BedExit_Call;
                
            }

        }

        #endregion


        /// <summary>
        /// Fills a rectangle with diagonal hatching: a 10 by 10 tile holding one line is repeated
        /// across the rectangle in absolute units, so the stripe spacing stays 10 pixels whatever
        /// the rectangle's size.
        /// </summary>
        private void AddNoDataHatchToRectangle(Rectangle rect, Color hatchColor)
        {
           
            if(!isPrintView)
            {
                VisualBrush visualBrush = new VisualBrush
                {
                    TileMode = TileMode.Tile,
                    Viewport = new Rect(0, 0, 10, 10),
                    ViewportUnits = BrushMappingMode.Absolute,
                    Viewbox = new Rect(0, 0, 10, 10),
                    ViewboxUnits = BrushMappingMode.Absolute
                };
                Canvas visual = new Canvas();
                visual.Children.Add(new System.Windows.Shapes.Path
                {
                    Stroke = new SolidColorBrush(hatchColor),
                    Data = System.Windows.Media.Geometry.Parse("M 0 10 l 10 -10")
                });
                visualBrush.Visual = visual;
                rect.Fill = visualBrush;
            }
            else
            {
                VisualBrush visualBrush = new VisualBrush
                {
                    TileMode = TileMode.Tile,
                    Viewport = new Rect(0, 0, 10, 10),
                    ViewportUnits = BrushMappingMode.Absolute,
                    Viewbox = new Rect(0, 0, 10, 10),
                    ViewboxUnits = BrushMappingMode.Absolute
                };
                Canvas visual = new Canvas();
                visual.Children.Add(new System.Windows.Shapes.Path
                {
                    Stroke = new SolidColorBrush(hatchColor),
                    Data = System.Windows.Media.Geometry.Parse("M 0 10 l 10 -10")
                });
                visualBrush.Visual = visual;
                
                rect.Fill = visualBrush;
            }
        }

        #endregion

    }

}
