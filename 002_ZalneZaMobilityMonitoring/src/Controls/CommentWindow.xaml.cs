/*
 * Shows a patient's comments in a window sized to the main window, either one page at a time or,
 * when all comments are requested or a full date range is given, as a single list. The window owns
 * a DataLayer for its lifetime and disposes it when closed. Every load goes through
 * DisplayComments, which checks the patient still exists, fetches the comments, sets the count and
 * highest page index, then refreshes the four paging buttons. The paging handlers only move
 * pageIndex and call it again. A print layout variant turns off scrolling and fixes the width for
 * output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZalneZa.MobilityMonitoring;
using ZalneZa.MobilityMonitoring.Commands;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Windows.Media.Effects;

namespace ZalneZa.MobilityMonitoring.Controls
{
    using UIHelpers;
    


    /// <summary>
    /// Interaction logic for CommentWindow.xaml
    /// </summary>
    public partial class CommentWindow : Window
    {
        /// <summary>
        /// Dependency properties let the XAML bind to the patient data and to the print/no-print
        /// visibility switches; each has a CLR wrapper of the same name further down.
        /// </summary>
        public static readonly DependencyProperty PatientIdProperty = DependencyProperty.Register("PatientId",
                                                                                               typeof(Guid),
                                                                                               typeof(CommentWindow));

        public static readonly DependencyProperty PatientProperty = DependencyProperty.Register("Patient",
                                                                        typeof(Patient),
                                                                        typeof(CommentWindow));

        public static readonly DependencyProperty MobilityToleranceConfigurationProperty =
          DependencyProperty.Register("MobilityToleranceConfiguration", typeof(MobilityToleranceConfiguration),
          typeof(CommentWindow));

        public static readonly DependencyProperty Visibility_PrintProperty = DependencyProperty.Register("Visibility_Print",
            typeof(Visibility), typeof(CommentWindow));

        public static readonly DependencyProperty Visibility_NoPrintProperty = DependencyProperty.Register("Visibility_NoPrint",
            typeof(Visibility), typeof(CommentWindow));


        /// <summary>
        /// Owned by this window: created in the constructor and disposed in the Closed handler, so
        /// it must not be used after the window closes.
        /// </summary>
        DataLayer _dal;
        private int commentsCount = 0;
        private int maxPageIndex = 0;
        /// <summary>
        /// Starts from the configured page size, but DisplayComments overwrites it with the comment
        /// count whenever it loads one full list.
        /// </summary>
        private int pageSize = Configuration.Settings.commentsPageSize;
        /// <summary>
        /// Zero-based page shown; the paging handlers keep it between 0 and maxPageIndex.
        /// </summary>
        private int pageIndex = 0;
        private bool isPrintView = false;
        private bool displayAllComments = false;

        public CommentWindow(Guid patientId, DateTime fromDate, DateTime toDate, bool isPrintView, double printWidth, bool displayAllComments)
        {
            this.PatientId = patientId;
            this.isPrintView = isPrintView;
            this.displayAllComments = displayAllComments;

            this.Closed += new EventHandler(CommentWindow_Closed);
            this._dal = new DataLayer();
            // Default tolerance uses the device settings with zero extra hours; the same object
            // goes into the print/PDF command parameter below.
            MobilityToleranceConfiguration = new MobilityToleranceConfiguration { UseDeviceSettings = true, ToleranceHours = 0 };


            // The patient is loaded before InitializeComponent, through the DataLayer created just
            // above, so the data layer must exist before this call.
            this.Patient = _dal.GetPatientByPatientId(patientId);
            InitializeComponent();
            this.Owner = Configuration.MainWindow;
            // Owner is set first, and Configuration.MainWindow must already be laid out, since its
            // ActualHeight and ActualWidth are copied.
            SetWindowHight();
            // Both buttons share one parameter object that carries the patient id and the
            // tolerance settings.
            printButton.CommandParameter = pdfButton.CommandParameter = new PrintCommentOverviewParameter { PatientId = patientId, MobilityToleranceConfiguration = MobilityToleranceConfiguration };
            if (isPrintView)
            {
                this.Visibility_Print = System.Windows.Visibility.Visible;
                this.Visibility_NoPrint = System.Windows.Visibility.Collapsed;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                double margin = 30;
                // A NaN height lets the grid size to its content, so the whole list is laid out
                // for printing. The width leaves a 30-unit left margin: a printWidth of 800 gives
                // a 770-wide grid offset by 30.
                mainGrid.Height = double.NaN;
                mainGrid.Width = printWidth - margin;
                mainGrid.Margin = new Thickness(margin, 0, 0, 0);
                patinetNameStackPanel.Margin = new Thickness(0, 0, 0, 15);
                this.versionInformationTextBlock.Text = StringLib.PatientAnalysisControl_version + " " + Configuration.CurrentVersion.ToString();
            }
            else
            {
                this.Visibility_Print = System.Windows.Visibility.Collapsed;
                this.Visibility_NoPrint = System.Windows.Visibility.Visible;
            }

            // Initial load. With MinValue/MaxValue bounds and displayAllComments false, this shows
            // the first page.
            DisplayComments(fromDate, toDate);
        }

        void CommentWindow_Closed(object sender, EventArgs e)
        {
            this._dal.Dispose();
        }

        /// <summary>
        /// Used by the paging handlers: the open-ended bounds force the paged branch unless
        /// displayAllComments is set.
        /// </summary>
        public void DisplayComments()
        {
            DisplayComments(DateTime.MinValue, DateTime.MaxValue);
        }

        public void DisplayComments(DateTime fromDate, DateTime toDate)
        {
            // Existence is checked on each load. If the check fails, the list already shown stays
            // and no counters change.
            if (!_dal.PatientExists(PatientId))
            {
                MessageBox.Show(StringLib.Database_ObjectNotFound_message,
                               StringLib.Database_ObjectNotFound_caption,
                               MessageBoxButton.OK,
                               MessageBoxImage.Error);
                return;
            }

            List<Comment> comments = null;

            // Both bounds must differ from the open-ended values to count as a date range. A range
            // with only one bound set falls through to paging, and its dates are not used.
            if ((displayAllComments) || ((fromDate != DateTime.MinValue) && (toDate != DateTime.MaxValue)))
            {
                this.maxPageIndex = 0;
                this.pageIndex = 0;
                comments = _dal.GetComments(PatientId, fromDate, toDate);
                this.commentsCount = comments.Count;
                // The whole list is one page, so the page size becomes the count and maxPageIndex
                // 0 leaves every paging button disabled.
                pageSize = commentsCount;
            }
            else
            {
                this.commentsCount = _dal.GetCommentsCount(PatientId);
                // Integer division gives the last zero-based page. 25 comments at page size 10
                // give (24)/10 = 2, and 20 give 1. With 0 comments, (-1)/10 truncates to 0, and
                // Max keeps it there.
                this.maxPageIndex = Math.Max(0, (commentsCount - 1) / pageSize);
                // pageIndex is used as it stands here; only the paging handlers bound it.
                comments = _dal.GetComments(PatientId, pageIndex, pageSize);
            }

            CommentItemsControl.ItemsSource = comments;
            ManagePagingButtonVisibility();
        }

        /// <summary>
        /// Sets IsEnabled on the first/back/forward/last buttons from pageIndex and maxPageIndex,
        /// and gives each button the active or inactive image that matches.
        /// </summary>
        private void ManagePagingButtonVisibility()
        {
            // More than one page exists; with a single page the else branch disables every button.
            if (maxPageIndex > 0)
            {
                if (this.pageIndex > 0)
                {
                    this.fullBackButton.IsEnabled = true;
                    this.fullBackButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_left_full.png"));
                    this.backButton.IsEnabled = true;
                    this.backButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_left.png"));

                    if (this.pageIndex < maxPageIndex)
                    {
                        this.forwardButton.IsEnabled = true;
                        this.forwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right.png"));
                        this.fullForwardButton.IsEnabled = true;
                        this.fullForwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right_full.png"));
                    }
                    else
                    {
                        this.forwardButton.IsEnabled = false;
                        this.forwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right_inactive.png"));
                        this.fullForwardButton.IsEnabled = false;
                        this.fullForwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right_full_inactive.png"));
                    }
                }
                else
                {
                    // On the first page only forward movement is possible, and it is always
                    // available here because maxPageIndex > 0.
                    this.fullBackButton.IsEnabled = false;
                    this.fullBackButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_left_full_inactive.png"));
                    this.backButton.IsEnabled = false;
                    this.backButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_left_inactive.png"));
                    this.forwardButton.IsEnabled = true;
                    this.forwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right.png"));
                    this.fullForwardButton.IsEnabled = true;
                    this.fullForwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right_full.png"));
                }
            }
            else
            {
                this.fullBackButton.IsEnabled = false;
                this.fullBackButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_left_full_inactive.png"));
                this.backButton.IsEnabled = false;
                this.backButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_left_inactive.png"));
                this.forwardButton.IsEnabled = false;
                this.forwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right_inactive.png"));
                this.fullForwardButton.IsEnabled = false;
                this.fullForwardButton.ImageSource = new BitmapImage(new Uri("pack://application:,,,/MobilityMonitoring;component/Images/page_right_full_inactive.png"));
            }
        }

        private void SetWindowHight()
        {
            // Copies the main window's rendered size, so the result only makes sense once that
            // window has been laid out.
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog.
            DialogResult = true;
        }

        private void RoundImageButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as RoundImageButton;
            // The date to open is read from the button's Tag. This fails if the sender is not a
            // RoundImageButton or the Tag is not a DateTime.
            var selectedDate = (DateTime)button.Tag;

            // Opens the analysis view for this patient and day with no particular monitoring file,
            // then closes this window.
            AnalysisViewCommandParameter commandParameter = new AnalysisViewCommandParameter()
            {
                PatientId = this.PatientId,
                Date = selectedDate,
                MonitoringFileId = Guid.Empty
            };
            AppCommands.OpenAnalysisViewCommand.Execute(commandParameter);
            DialogResult = true;
        }

        public Guid PatientId
        {
            get { return (Guid)GetValue(PatientIdProperty); }
            set { SetValue(PatientIdProperty, value); }
        }

        public Patient Patient
        {
            get { return (Patient)GetValue(PatientProperty); }
            set { SetValue(PatientProperty, value); }
        }

        public MobilityToleranceConfiguration MobilityToleranceConfiguration
        {
            get { return (MobilityToleranceConfiguration)GetValue(MobilityToleranceConfigurationProperty); }
            set { SetValue(MobilityToleranceConfigurationProperty, value); }
        }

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

        private void AddCommentButton_Click(object sender, RoutedEventArgs e)
        {
            // Same existence check as DisplayComments, so no editor opens for a patient that no
            // longer exists.
            if (!_dal.PatientExists(PatientId))
            {
                MessageBox.Show(StringLib.Database_ObjectNotFound_message,
                               StringLib.Database_ObjectNotFound_caption,
                               MessageBoxButton.OK,
                               MessageBoxImage.Error);
                return;
            }

            // This window is passed to the editor, which is shown modally and blocks until it
            // closes.
            ManageCommentWindow newManageCommentWindow = new ManageCommentWindow(PatientId, this);
            newManageCommentWindow.ShowDialog();
        }

        private void fullBackButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Each paging handler changes only pageIndex. DisplayComments then re-reads the count,
            // recomputes maxPageIndex and refreshes the buttons.
            this.pageIndex = 0;
            this.DisplayComments();
        }

        private void backButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Clamped so repeated clicks never go below page 0.
            if (this.pageIndex > 0)
                this.pageIndex--;
            this.DisplayComments();
        }

        private void forwardButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Clamped so repeated clicks never pass the last page computed by the previous load.
            if (this.pageIndex < maxPageIndex)
                this.pageIndex++;
            this.DisplayComments();
        }

        private void fullForwardButton_Clicked(object sender, RoutedEventArgs e)
        {
            this.pageIndex = maxPageIndex;
            this.DisplayComments();
        }

    }
}
