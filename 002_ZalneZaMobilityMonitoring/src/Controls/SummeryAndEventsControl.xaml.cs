/*
 * Builds a summary of one patient's monitoring data over an analysis window and lets staff keep
 * one comment per analysis day. Initialize loads the monitoring items once from the data layer. It
 * then hands the same list to each Calculate method, and each method fills one summary text block.
 * The event list is loaded separately for the same range. The comment box saves through
 * ManageComment: clicking anywhere in the main window moves focus off the box, the lost-focus
 * handler then saves any pending edit and reloads the stored comment. The fields set in Initialize
 * must be in place before either handler runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Globalization;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using ZalneZa.MobilityMonitoring.Commands.Logical;
using ZalneZa.MobilityMonitoring.Commands;
using D = System.Diagnostics.Debug;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// One row of the event list, with display-ready properties for binding.
    /// </summary>
    public class MonitoringEvent
    {
        public Guid CustomMonitoringEventId { get; set; }
        public MonitoringEventType EventType { get; set; }
        public DateTime OccurredOn { get; set; }
        public string Message { get; set; }
        public string ToolTipMessage { get; set; }
        /// <summary>
        /// Converts to local time and shows a 24-hour clock, so an event at 14:05 local time shows
        /// as "14:05".
        /// </summary>
        public string OccurredOnString { get { return OccurredOn.ToLocalTime().ToString("HH:mm"); } }
        public Visibility ControlVisibility 
        { 
            get
            {
                // Hidden rather than Collapsed, so non-custom rows keep the layout space of the
                // custom-only controls.
                return EventType == MonitoringEventType.Custom ? Visibility.Visible : Visibility.Hidden;
            }
        }
    }
    /// <summary>
    /// Interaction logic for SummeryAndEventsControl.xaml
    /// </summary>
    public partial class SummeryAndEventsControl : UserControl
    {
        #region Properties
        /// <summary>
        /// Initialize always sets Visibility_Print and Visibility_NoPrint to opposite values, so
        /// exactly one of the two groups is shown.
        /// </summary>
        public static readonly DependencyProperty Visibility_PrintProperty =
                                     DependencyProperty.Register("Visibility_Print",
                                     typeof(Visibility),
                                     typeof(SummeryAndEventsControl), 
                                     new UIPropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty Visibility_NoPrintProperty =
                                     DependencyProperty.Register("Visibility_NoPrint",
                                     typeof(Visibility),
                                     typeof(SummeryAndEventsControl),
                                     new UIPropertyMetadata(Visibility.Visible));
        public Visibility Visibility_Print
        {
            get { return (Visibility)GetValue(Visibility_PrintProperty); }
            set { SetValue(Visibility_PrintProperty, value); }
        }
        public Visibility Visibility_NoPrint
        {
            get { return (Visibility)GetValue(Visibility_NoPrintProperty); }
            set { SetValue(Visibility_NoPrintProperty, value); }
        }
        #endregion Properties
        #region Fields
        private TimeSpan displayTimeSpan = TimeSpan.MinValue;
        private DateTime AnalysisStartTime = DateTime.MinValue;
        private DateTime AnalysisEndedTime = DateTime.MinValue;

        private Guid patientId = Guid.Empty;
        private PatientAnalysisControl patienAnalysisControl = null;
        private bool isPrintView = false;
        private bool commentTextChanged = false;
        /// <summary>
        /// The day a pending comment edit belongs to; it is set together with commentTextChanged on
        /// each accepted edit.
        /// </summary>
        private DateTime commentDate = DateTime.MinValue;
        #endregion Fields
        #region Construction
        public SummeryAndEventsControl()
        {
            InitializeComponent();
        }
        #endregion Construction
        #region Methods
        /// <summary>
        /// Stores the analysis window, switches between print and screen layout, loads the items
        /// once, and runs every summary calculation on that same list before loading the comment.
        /// </summary>
        public void Initialize(Guid patientId, DateTime analysisStartedDate, DateTime analysisEndedDate, PatientAnalysisControl patienAnalysisControl, bool isPrintView)
        {
            this.patientId = patientId;
            this.AnalysisStartTime = DateTimeHelper.RemoveSeconds(analysisStartedDate);
            this.AnalysisEndedTime = DateTimeHelper.RemoveSeconds(analysisEndedDate);
            this.patienAnalysisControl = patienAnalysisControl;
            this.isPrintView = isPrintView;

            if (isPrintView)
            {
                Visibility_Print = Visibility.Visible;
                Visibility_NoPrint = Visibility.Hidden;

                // A print page cannot scroll, so the scroll bar is hidden.
                EventItemsScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                Visibility_Print = Visibility.Hidden;
                Visibility_NoPrint = Visibility.Visible;
            }

            displayTimeSpan = AnalysisEndedTime.Subtract(AnalysisStartTime);
            using (DataLayer dal = new DataLayer())
            {
                List<MonitoringItem> items = dal.GetMonitoringItemRange(patientId, AnalysisStartTime, AnalysisEndedTime);

                //add the left-button-up event to move the focus away from the comment
                Configuration.MainWindow.MouseLeftButtonUp += MainWindow_MouseLeftButtonUp;

                //add the lost-focus event to save the comment
                commentTextBox.LostFocus += commentTextBox_LostFocus;

                TimeSpan bedOccupiedTimeSpan;
                // The occupied time is computed first because the activities-per-hour rate divides
                // by it.
                CalculateBedOccupiedTimeSpan(items, out bedOccupiedTimeSpan);
                CalculateActivitiesPerHour(items, bedOccupiedTimeSpan);
                CalculateBedExitCount(items);
                CalculateMaxTimeWithoutActivity(items);
                CalculateAcknowledgedRepositioningCount(items);

                EventItemsControl.ItemsSource = UIHelpers.MonitoringEventsHelper.GetMonitoringEvents(patientId, AnalysisStartTime, AnalysisEndedTime);

                this.commentTextBox.MaxLength = Configuration.Settings.maxCommentLength;
                // Runs after MaxLength is set. With no edit pending, this only loads the stored
                // comment into the box and labels.
                ManageComment(dal);
            }
        }

        /// <summary>
        /// Saves a pending edit first and then reloads what the data layer holds, so the labels
        /// show the stored state. If the patient no longer exists, a message is shown and nothing
        /// is saved or reloaded, and commentTextChanged stays as it was.
        /// </summary>
        private void ManageComment(DataLayer dal)
        {
            if (!dal.PatientExists(this.patientId))
            {
                MessageBox.Show(MMStringLib.StringLib.Database_ObjectNotFound_message, MMStringLib.StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (this.commentTextChanged)//-- criterias provided for saving and deleting comment
            {
                AddCommentCommandParameter acCommandParameter = new AddCommentCommandParameter()
                        {
                            Description = this.commentTextBox.Text,
                            PatientId = this.patientId,
                            Date = this.commentDate,
                            EditedOn = DateTime.UtcNow
                        };
                // Clearing the box removes the stored comment instead of saving an empty one.
                if (String.IsNullOrEmpty(this.commentTextBox.Text))
                {
                    AppCommands.RemoveCommentCommand.Execute(acCommandParameter);
                }
                else
                {
                    AppCommands.AddCommentCommand.Execute(acCommandParameter);
                }
            }
            this.commentTextChanged = false;


            //Serach a comment for the patient and the starttime
            this.commentTextBox.TextChanged -= commentTextBox_TextChanged;
            // Comments are keyed by the local calendar date of the analysis start, the same date
            // that commentDate takes on an edit.
            var comment = dal.GetComment(this.patientId, AnalysisStartTime.ToLocalTime().Date);
            if (comment != null)
            {
                commentTextBox.Text = comment.CommentText.Trim();
                commentTextBlock.Text = comment.CommentText.Trim();
                commentEditedOnTextBlock.Text = comment.EditedOn.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
                commentEditedByTextBlock.Text = comment.User.UserName.Trim();
            }
            else
            {
                commentTextBox.Text = String.Empty;
                commentTextBlock.Text = String.Empty;
                commentEditedOnTextBlock.Text = "--";
                commentEditedByTextBlock.Text = "--";
            }
            this.commentTextBox.TextChanged += commentTextBox_TextChanged;
        }

        /// <summary>
        /// Rejects edits that push the box past the configured line limit and otherwise marks the
        /// comment as changed.
        /// </summary>
        private void commentTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (commentTextBox.LineCount > Configuration.Settings.maxCommentLines)
            {
                // The first change is undone by removing exactly the characters it added at its
                // offset, and the caret goes back to that offset.
                TextChange change = e.Changes.FirstOrDefault();
                if (change != null)
                {
                    // Detached so that undoing the change does not trigger this handler again.
                    this.commentTextBox.TextChanged -= commentTextBox_TextChanged;
                    commentTextBox.Text = commentTextBox.Text.Remove(change.Offset, change.AddedLength);
                    commentTextBox.CaretIndex = change.Offset;
                    this.commentTextBox.TextChanged += commentTextBox_TextChanged;
                }
            }
            else
            {
                this.commentTextChanged = true;
                this.commentDate = AnalysisStartTime.ToLocalTime().Date;
            }
        }

        /// <summary>
        /// Each item whose control signal is above 1 adds one minute, so 90 such items give 1 h 30
        /// min. The result is passed out so that the hourly rate can use it.
        /// </summary>
        public void CalculateBedOccupiedTimeSpan(List<MonitoringItem> items, out TimeSpan bedOccupiedTimeSpan)
        {
            bedOccupiedTimeSpan = TimeSpan.Zero;

            foreach (MonitoringItem item in items)
            {
                if (item.Measures_ControlSignal > 1)
                    bedOccupiedTimeSpan = bedOccupiedTimeSpan.Add(new TimeSpan(0, 1, 0));
            }

            string displayValue = String.Empty;
            // Days are shown only from 24 hours upward. TimeSpan.Hours is then the remainder, so
            // 1500 minutes reads as 1 day 1 hour 0 minutes.
            if (bedOccupiedTimeSpan.TotalDays >= 1)
            {
                displayValue += ((int)bedOccupiedTimeSpan.TotalDays).ToString() + " " + MMStringLib.StringLib.SummeryAndEventsControl_days + " ";
            }
            displayValue += bedOccupiedTimeSpan.Hours.ToString() + " " + MMStringLib.StringLib.SummeryAndEventsControl_hours + " ";
            displayValue += bedOccupiedTimeSpan.Minutes.ToString() + " " + MMStringLib.StringLib.SummeryAndEventsControl_minutes;

            this.bedDurationTextBlock.Text = displayValue;
        }

        public void CalculateActivitiesPerHour(List<MonitoringItem> items, TimeSpan bedOccupiedTimeSpan)
        {
            int activitiesCount = 0;

            foreach (MonitoringItem item in items)
            {
                // An item counts as one activity if it has a relevant movement or a user input of
                // 2 or 3. A single item adds at most one, even when several of these hold.
                if ((item.Measures_RelevantMovement == 1 || item.Mobility_UserInput == 2) ||
                    item.Mobility_UserInput == 3)
                {
                    activitiesCount++;
                }
            }

            decimal averageActivityPerHour = 0;
            if (activitiesCount > 0)
            {
                // A zero occupied time would divide by zero, so the rate stays 0 in that case.
                if (bedOccupiedTimeSpan.TotalHours != 0)
                {
                    double dActivitiesPerHour = activitiesCount / bedOccupiedTimeSpan.TotalHours;
                    // For example, 12 activities over 4.5 hours give 2.666…, which is shown as
                    // 2.7.
                    averageActivityPerHour = Math.Round((decimal)dActivitiesPerHour, 1);
                }
            }

            this.averageActivityPerHourTextBlock.Text = averageActivityPerHour.ToString();
        }

        /// <summary>
        /// Counts the changes from occupied (control signal above 1) to not occupied. Signals
        /// 2,2,0,0,3,0 give 2 exits. An empty list gives 0.
        /// </summary>
        public void CalculateBedExitCount(List<MonitoringItem> items)
        {
            int bedExitCount = 0;
            bool bedOccupied = false;

            foreach (MonitoringItem item in items)
            {
                // The first item only sets the starting state, so a window that begins empty does
                // not count as an exit.
                if (item == items.First())
                {
                    bedOccupied = item.Measures_ControlSignal > 1;
                    continue;
                }

                bool currentIsOccupied = item.Measures_ControlSignal > 1;
                if (currentIsOccupied != bedOccupied)
                {
                    bedOccupied = currentIsOccupied;
                    if (!bedOccupied)
                    {
                        bedExitCount++;
                    }
                }
            }

            bedExitCountTextBlock.Text = bedExitCount.ToString() + " x";
        }

        /// <summary>
        /// Takes the largest LastActivity value, read as minutes. The TimeSpan constructor carries
        /// whole hours over, so 150 becomes 2 h 30 min.
        /// </summary>
        public void CalculateMaxTimeWithoutActivity(List<MonitoringItem> items)
        {
            TimeSpan maxTimeWithoutActivity = TimeSpan.Zero;
            foreach (MonitoringItem item in items)
            {
                if (item.Measures_LastActivity > maxTimeWithoutActivity.TotalMinutes)
                {
                    maxTimeWithoutActivity = new TimeSpan(0, item.Measures_LastActivity, 0);
                }
            }

            string displayValue = string.Empty;
            if (maxTimeWithoutActivity.TotalDays >= 1)
            {
                displayValue += ((int)maxTimeWithoutActivity.TotalDays).ToString() + " " + MMStringLib.StringLib.SummeryAndEventsControl_days + " ";
            }
            displayValue += maxTimeWithoutActivity.Hours.ToString() + " " + MMStringLib.StringLib.SummeryAndEventsControl_hours + " ";
            displayValue += maxTimeWithoutActivity.Minutes.ToString() + " " + MMStringLib.StringLib.SummeryAndEventsControl_minutes;

            this.maxDurationBetweenActivitiesTextBlock.Text = displayValue;
        }

        public void CalculateAcknowledgedRepositioningCount(List<MonitoringItem> items)
        {
            int acknowledgedRepositioningCount = 0;

            foreach (MonitoringItem item in items)
            {
                // User inputs 2 and 3 are the same values that CalculateActivitiesPerHour counts,
                // so each of these items also adds to the activity rate.
                if (item.Mobility_UserInput == 2 || item.Mobility_UserInput == 3)
                {
                    acknowledgedRepositioningCount++;
                }
            }

            this.acknowledgedRepositioningCountTextBlock.Text = acknowledgedRepositioningCount.ToString() + " x";
        }
        #endregion Methods
        #region Events
        /// <summary>
        /// Making the duration text block focusable and focusing it takes focus away from the
        /// comment box, and that raises the lost-focus save. Focus errors are ignored.
        /// </summary>
        private void MainWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.bedDurationTextBlock.Focusable = true;
                this.bedDurationTextBlock.Focus();
            }
            catch { }
        }

        private void commentTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // A new data layer is used because the one from Initialize was disposed when
            // Initialize returned.
            using(DataLayer dal = new DataLayer())
            {
                ManageComment(dal);
            }
        }
        #endregion Events
    }
}
