using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Printing;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Printing;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;

namespace ZalneZa.MobilityMonitoring.Controls
{
    public partial class PrintDialogWindow : Window
    {
        /// <summary>
        /// Height removed from mainGrid when the multiple-PDF panel is collapsed, kept so the same
        /// amount can be added back when the panel is shown again.
        /// </summary>
        private double reducingHeight;
        /// <summary>
        /// A value indicating if the window is allowed to ask the user if he wants one or multiple PDF documents
        /// </summary>
        private bool askForOneOrMultiplePdfs = true;
        /// <summary>
        /// Chosen start hour, by default from start of the day
        /// </summary>
        public TimeSpan StartHour = TimeSpan.Zero;
        /// <summary>
        /// Chosen interval hours, by default 24 hours (one day)
        /// </summary>
        public uint IntervalHours = 24;
        /// <summary>
        /// Indicate if the height of the window is already reduced if so the height should not be reduced another time
        /// </summary>
        private bool isHeightReduced = false;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintDialogWindow"/> class.
        /// </summary>
        /// <param name="printDialogType">Type of the print dialog.</param>
        /// <param name="startDate">The start date.</param>
        public PrintDialogWindow(PrintDialogTypes printDialogType, DateTime startDate, uint intervalHours, Guid patientId, MobilityToleranceConfiguration mobilityToleranceConfiguration)
        {
            // These are set before InitializeComponent, so the dependency properties already hold
            // their values when the XAML is built.
            PrintDialogType = printDialogType;
            PatientId = patientId;
            MobilityToleranceConfiguration = mobilityToleranceConfiguration;
            InitializeComponent();
            Owner = Configuration.MainWindow;
            // Sized to the owner's current actual size, so the owner must already be laid out;
            // before that ActualHeight and ActualWidth are 0.
            SetWindowHight();
            Loaded += new RoutedEventHandler(PrintDialogWindow_Loaded);

            // The two pickers constrain each other: "to" cannot be shown earlier than "from", and
            // "from" cannot be shown later than "to".
            fromDatePicker.SelectedDateChanged += new RoutedEventHandler(fromDatePicker_SelectedDateChanged);
            toDatePicker.SelectedDateChanged += new RoutedEventHandler(toDatePicker_SelectedDateChanged);

            if (PrintDialogType == PrintDialogTypes.Print)
            {
                // titleImage
                titleImage.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/print.png", UriKind.Relative));
                // TitleText
                TitleText.Text = MMStringLib.StringLib.PrintDialogWindow_title_print;
                // descriptionTextBlock
                descriptionTextBlock.Text = MMStringLib.StringLib.PrintDialogWindow_description_print;
            }
            else
            {
                // titleImage
                titleImage.Source = new BitmapImage(new Uri("/MobilityMonitoring;component/Images/pdf_file.png", UriKind.Relative));
                // TitleText
                TitleText.Text = MMStringLib.StringLib.PrintDialogWindow_title_pdf;
                // descriptionTextBlock
                descriptionTextBlock.Text = MMStringLib.StringLib.PrintDialogWindow_description_pdf;
            }

            // Only the hour of startDate is kept, so minutes and seconds are dropped; From and To
            // add this offset to the chosen dates.
            StartHour = new TimeSpan(startDate.Hour, 0, 0);
            IntervalHours = intervalHours;
            // The pickers show the dates of startDate as it was passed in, unconverted like
            // StartHour, so From keeps the caller's time base (UTC for an analysis view).
            fromDatePicker.SelectedDate = startDate;
            toDatePicker.SelectedDate = startDate.AddHours(intervalHours);
        }

        void toDatePicker_SelectedDateChanged(object sender, RoutedEventArgs e)
        {
            fromDatePicker.DatePickerControl.DisplayDateEnd = toDatePicker.SelectedDate;
        }

        void fromDatePicker_SelectedDateChanged(object sender, RoutedEventArgs e)
        {
            toDatePicker.DatePickerControl.DisplayDateStart = fromDatePicker.SelectedDate;
        }

        /// <summary>
        /// Handles the Loaded event of the PrintDialogWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void PrintDialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // This runs on Loaded rather than in the constructor, because the panel heights it
            // reads are only set after layout.
            ManageSingleDocumentVisability();
        }

        public string CurrentViewText
        {
            set { currentViewTextBlock.Text = value; }
            get { return currentViewTextBlock.Text; }
        }

        public bool AskForOneOrMultiplePdfs
        {
            get { return askForOneOrMultiplePdfs; }
            set { askForOneOrMultiplePdfs = value; }
        }

        /// <summary>
        /// Gets the type of the print dialog.
        /// </summary>
        /// <value>The type of the print dialog.</value>
        public PrintDialogTypes PrintDialogType { get; private set; }
        
        /// <summary>
        /// Gets a value indicating whether [use current view].
        /// </summary>
        /// <value><c>true</c> if [use current view]; otherwise, <c>false</c>.</value>
        public bool UseCurrentView { get { return currentViewRadioButton.IsChecked.Value; } }

        /// <summary>
        /// Gets the from.
        /// </summary>
        /// <value>From.</value>
        public DateTime From
        {
            get 
            { 
                // The picker's date at midnight plus StartHour, e.g. date 2024-03-05 with
                // StartHour 06:00 gives 2024-03-05 06:00. It throws if no date is selected.
                return new DateTime(fromDatePicker.SelectedDate.Value.Year, fromDatePicker.SelectedDate.Value.Month, fromDatePicker.SelectedDate.Value.Day, 0, 0, 0) + StartHour; 
            }
        }

        /// <summary>
        /// Gets the to.
        /// </summary>
        /// <value>To.</value>
        public DateTime To
        {
            get 
            {
                // Check for time duration less that a single day, e.g. 12:00 - 18:00 hours only take the last to hours.
                DateTime newTo = From.AddHours(IntervalHours);
                // To is the later of two values: From plus IntervalHours, and the "to" date at
                // StartHour less one minute. Example: From 03-05 06:00 with 24 hours gives 03-06
                // 06:00; a "to" date of 03-08 gives 03-08 05:59, and that one is used.
                long newToTicks = newTo.Ticks;
                    
                // Both values are compared as raw ticks, so the result has
                // DateTimeKind.Unspecified.
                return new DateTime( Math.Max( newToTicks, (new DateTime(toDatePicker.SelectedDate.Value.Year, toDatePicker.SelectedDate.Value.Month, toDatePicker.SelectedDate.Value.Day, 0, 0, 0) + StartHour).AddMinutes(-1).Ticks) );  
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is single document.
        /// </summary>
        /// <value><c>true</c> if this instance is single document; otherwise, <c>false</c>.</value>
        public bool SingleDocument { get { return singleDocumentRadioButton.IsChecked.Value; } }

        /// <summary>
        /// Handels and sets the window hight according to the the size of the main window.
        /// </summary>
        private void SetWindowHight()
        {
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Handles the Click event of the OkButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // A cleared date leaves the dialog open, as in ManageCommentWindow; From and To need both.
            if (!UseCurrentView && (!fromDatePicker.SelectedDate.HasValue || !toDatePicker.SelectedDate.HasValue))
                return;
            DialogResult = true;
        }

        /// <summary>
        /// Handles the Click event of the CancleButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void RadioButton_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // When the window may not offer one-or-multiple PDFs, changing the range choice leaves
            // the panel as it is.
            if (!askForOneOrMultiplePdfs) return;

            ManageSingleDocumentVisability();
        }
        private void ManageSingleDocumentVisability()
        {
            if (PrintDialogType == PrintDialogTypes.Print)
            {
                // In print mode the panel is always hidden, and only once, so the grid never
                // shrinks twice.
                if (!isHeightReduced)
                {
                    reducingHeight = multiplePdfStackPanel.ActualHeight + 20;
                    mainGrid.Height = mainGrid.ActualHeight - reducingHeight;
                    multiplePdfStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    isHeightReduced = true;
                }
            }
            else
            {
                // Checking the current view collapses the panel and shrinks the grid by the panel
                // height plus 20 for its margin. Checking the period restores it with the last
                // stored reducingHeight.
                if (currentViewRadioButton.IsChecked.Value)
                {
                    // Unlike the print branch, this does not check isHeightReduced, so the grid
                    // shrinks each time this branch runs.
                    reducingHeight = multiplePdfStackPanel.ActualHeight + 20;
                    mainGrid.Height = mainGrid.ActualHeight - reducingHeight;
                    multiplePdfStackPanel.Visibility = System.Windows.Visibility.Collapsed;
                    isHeightReduced = true;
                }
                else
                {
                    // If the panel was never collapsed, reducingHeight is still 0 and the height
                    // is only fixed at its current actual value.
                    mainGrid.Height = mainGrid.ActualHeight + reducingHeight;
                    multiplePdfStackPanel.Visibility = System.Windows.Visibility.Visible;
                    isHeightReduced = false;
                }
            }
        }
        public Guid PatientId
        {
            get { return (Guid)GetValue(PatientIdProperty); }
            set { SetValue(PatientIdProperty, value); }
        }

        public static readonly DependencyProperty PatientIdProperty =
            DependencyProperty.Register("PatientId", typeof(Guid), typeof(PrintDialogWindow));

        public MobilityToleranceConfiguration MobilityToleranceConfiguration
        {
            get { return (MobilityToleranceConfiguration)GetValue(MobilityToleranceConfigurationProperty); }
            set { SetValue(MobilityToleranceConfigurationProperty, value); }
        }

        public static readonly DependencyProperty MobilityToleranceConfigurationProperty =
            DependencyProperty.Register("MobilityToleranceConfiguration", typeof(MobilityToleranceConfiguration), typeof(PrintDialogWindow));

    }
}
