/*
 * Shows an XPS help document from the Documents folder in a DocumentViewer, optionally starting at
 * a given page. On load it activates the window and loads the file. It then starts a one-shot 250
 * ms timer that activates the window a second time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZalneZa.MobilityMonitoring.Commands;
using System.IO;
using System.Windows.Threading;

namespace ZalneZa.MobilityMonitoring.Controls
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        /// <summary>
        /// One-shot timer: the tick handler stops it before calling Activate again.
        /// </summary>
        private DispatcherTimer windowActivationTimer;
        private string fileName = string.Empty;
        /// <summary>
        /// Stays 0 when the two-argument constructor is used.
        /// </summary>
        private int initialPage = 0;

        public HelpWindow(string fileName, string windowTitle)
        {
            InitializeComponent();
            this.Title = windowTitle;
            this.fileName = fileName;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
            ShowFile();
            //hack to activet the window
            windowActivationTimer = new DispatcherTimer();
            windowActivationTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            windowActivationTimer.Tick += new EventHandler(timer_Tick);
            windowActivationTimer.Start();
        }

        private void timer_Tick(Object sender, EventArgs e)
        {
            windowActivationTimer.Stop();
            this.Activate();
        }

        /// <summary>
        /// Same as the two-argument constructor, but also stores the page passed to GoToPage when
        /// the file is shown.
        /// </summary>
        public HelpWindow(string fileName, string windowTitle, int initialPage)
        {
            InitializeComponent();
            this.Title = windowTitle;
            this.fileName = fileName;
            this.initialPage = initialPage;
        }

        private void ShowFile()
        {
            // The path is relative to the current working directory. If the file cannot be opened,
            // the XpsDocument constructor throws, and this happens inside Window_Loaded.
            System.Windows.Xps.Packaging.XpsDocument xpsDoc = new System.Windows.Xps.Packaging.XpsDocument("Documents\\" + fileName, System.IO.FileAccess.Read);
            documentViewer.Document = xpsDoc.GetFixedDocumentSequence();
            documentViewer.IsEnabled = true;
            documentViewer.GoToPage(initialPage);
        }
    }
}
