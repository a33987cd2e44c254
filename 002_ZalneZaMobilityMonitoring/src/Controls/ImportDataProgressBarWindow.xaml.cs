/*
 * A progress window for the monitoring-file import: a 100 ms DispatcherTimer polls
 * MonitoringFilesImporter's static MinValue, MaxValue and CurrentValue into progressBar, and the
 * importer's DataImported event closes the window by setting DialogResult. The window and its
 * callers share Configuration.ImportDataProgressBarWindowClosed (false while open, true once
 * closing) and Configuration.MainWindow, which must be set before construction. The window has to
 * be shown with ShowDialog, because WPF only lets DialogResult be set on a modal window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for ImportDataProgressBarWindow.xaml
    /// </summary>
    public partial class ImportDataProgressBarWindow : Window
    {
        /// <summary>
        /// These are registered without metadata, so each reads as 0.0 until it is set.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(ImportDataProgressBarWindow));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(ImportDataProgressBarWindow));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ImportDataProgressBarWindow));

        
        public ImportDataProgressBarWindow()
        {
            // The flag is cleared before anything else so code checking it sees the window as open
            // from construction on.
            Configuration.ImportDataProgressBarWindowClosed = false;
            InitializeComponent();

            Owner = Configuration.MainWindow;
            // This must follow the Owner assignment and InitializeComponent so the main window's
            // current size is applied to the finished window.
            SetWindowHight();

            DispatcherTimer mTimer = new DispatcherTimer();
            mTimer.Interval = TimeSpan.FromMilliseconds(100);
            mTimer.Tick += timer_Tick;
            mTimer.Start();

            // The subscription is on a static event, so the Closing handler must remove it again.
            MonitoringFilesImporter.DataImported += DataImportCompleted;

            this.Closing += ImportDataProgressBarWindow_Closing;

            // This shows the wait cursor across the whole application until Closing resets it to
            // null.
            Mouse.OverrideCursor = Cursors.Wait;
        }

        void ImportDataProgressBarWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Mouse.OverrideCursor = null;
            // Unsubscribing stops later imports from calling back into this closed window.
            MonitoringFilesImporter.DataImported -= DataImportCompleted;
            Configuration.ImportDataProgressBarWindowClosed = true;
        }

        /// <summary>
        /// Closes the window once the data import has completed.
        /// </summary>
        private void DataImportCompleted(object sender, EventArgs e)
        {
            // DataImported may be raised on the importer's thread, and DialogResult may only be
            // set on the window's own thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                                                        delegate
                                                                            {
                                                                                // Setting DialogResult closes the modal window,
                                                                                // which raises Closing and runs its cleanup.
                                                                                this.DialogResult = true;
                                                                            }
                                                ));
            }
            else
            {
                this.DialogResult = true;
            }
            
        }


        private void SetWindowHight()
        {
            // ActualHeight and ActualWidth are 0 until the main window has been laid out, so this
            // copies its rendered size.
            this.Height = Configuration.MainWindow.ActualHeight;
            this.Width = Configuration.MainWindow.ActualWidth;
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // A DispatcherTimer fires on the thread that created it, so this normally takes the
            // direct branch below.
            if (!progressBar.Dispatcher.CheckAccess())
            {
                progressBar.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                              delegate
                                                  {
                                                      // Each tick copies the importer's current range and
                                                      // position; for example, with Min 0, Max 200 and
                                                      // CurrentValue 50, the bar shows one quarter full.
                                                      progressBar.Minimum = MonitoringFilesImporter.MinValue;
                                                      progressBar.Maximum = MonitoringFilesImporter.MaxValue;
                                                      progressBar.Value = MonitoringFilesImporter.CurrentValue;
                                                  }
                                              ));
            }
            else
            {
                progressBar.Minimum = MonitoringFilesImporter.MinValue;
                progressBar.Maximum = MonitoringFilesImporter.MaxValue;
                progressBar.Value = MonitoringFilesImporter.CurrentValue;    
            }
        }

    }
}
