/*
 * Shows progress while a background STA thread renders analysis views to XPS and converts them to
 * PDF files, then closes itself with a true or false dialog result. The caller constructs the
 * window, calls InitializeForPDF to store the job and create the thread, then shows it; the Loaded
 * handler starts both the progress timer and the thread. The worker thread and the UI thread share
 * currentDoneTasks and totalTasks: the worker increments the count after each file, and the timer
 * copies both into the progress bar every 100 ms. On failure the exception is kept in
 * LastOccurredException; on success the last written path is kept in LastUsedFilename.
 */
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.Printing;
using NiXPS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace ZalneZa.MobilityMonitoring.Controls
{
    [Serializable()]
    public partial class ProgressWindow : Window
    {
        /// <summary>
        /// Selects which worker thread the Loaded handler starts.
        /// </summary>
        private ProgressWindowPropose progressWindowPropose;

        /// <summary>
        /// The pdf_ fields are filled by InitializeForPDF on the UI thread and read by GeneratePdfs
        /// on the worker thread.
        /// </summary>
        private Patient pfd_patient;
        private PrintPatientAnalysisViewCommandParameter pdf_printPatientAnalysisViewCommandParameter;
        private int pdf_totalDocuments;
        private int pdf_totalDays;
        private bool pdf_singleDocument;
        private string pdf_filename;
        private string pdf_folderName;
        /// <summary>
        /// The caller's list, passed by ref; every PDF path written is appended here, so the caller
        /// sees each file after the dialog returns.
        /// </summary>
        private List<string> pdf_tempFilePaths;
        
        
        /// <summary>
        /// totalTasks is the number of documents and becomes the progress bar maximum;
        /// currentDoneTasks counts finished files.
        /// </summary>
        private int totalTasks = 0;
        private int currentDoneTasks = 0;
        
        private DispatcherTimer progressbarTimer = null;

        /// <summary>
        /// A thread field stays null until it is assigned, so the matching initialization must
        /// happen before the window loads.
        /// </summary>
        private System.Threading.Thread pdfThread = null;       // PDF generation thread
        private System.Threading.Thread printThread = null;     // print generation thread

        public ProgressWindow(string descriptionText, ProgressWindowPropose _progressWindowPropose)
        {
            InitializeComponent();
            Owner = Configuration.MainWindow;
            SetWindowHight();
            Loaded += new RoutedEventHandler(PrintProgressWindow_Loaded);
            descriptionTextBlock.Text = descriptionText;
            progressWindowPropose = _progressWindowPropose;

            // Publishes this window's dispatcher through Configuration; each new ProgressWindow
            // replaces the previous value.
            Configuration.ProgressWindowDispatcher = this.Dispatcher;
        }
        
        /// <summary>
        /// Handels and sets the window hight according to the the size of the main window.
        /// </summary>
        private void SetWindowHight()
        {
            // Sizes the window to the main window's current rendered size.
            Height = Configuration.MainWindow.ActualHeight;
            Width = Configuration.MainWindow.ActualWidth;
        }

        /// <summary>
        /// Handles the Loaded event of the PrintProgressWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void PrintProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The DispatcherTimer ticks on the UI thread, so the worker thread never touches the
            // progress bar directly.
            progressbarTimer = new DispatcherTimer();
            progressbarTimer.Interval = TimeSpan.FromMilliseconds(100);
            progressbarTimer.Tick += new EventHandler(timer_Tick);
            progressbarTimer.Start();

            // The worker starts only after the window is loaded, so the progress controls exist
            // before any progress is reported.
            if (progressWindowPropose == ProgressWindowPropose.PFD)
            {
                pdfThread.Start();      // start the thread
            }
            else if (progressWindowPropose == ProgressWindowPropose.Print)
            {
                printThread.Start();      // start the thread
            }
        }

        public Exception LastOccurredException { get; set; }
        
        /// <summary>
        /// Must run before the window loads: it stores the job, resets the counters, picks the
        /// progress display and creates pdfThread without starting it.
        /// </summary>
        public void InitializeForPDF(Patient _patient, PrintPatientAnalysisViewCommandParameter _printPatientAnalysisViewCommandParameter, int _totalDocuments, int _totalDays,
            bool _singleDocument, string _filename, string _folderName, ref List<string>_tempFilePaths)
        {
            pfd_patient = _patient;
            pdf_printPatientAnalysisViewCommandParameter = _printPatientAnalysisViewCommandParameter;
            pdf_totalDocuments = _totalDocuments;
            pdf_totalDays = _totalDays;
            pdf_singleDocument = _singleDocument;
            pdf_filename = _filename;
            pdf_folderName = _folderName;

            pdf_tempFilePaths = _tempFilePaths;

            totalTasks = pdf_totalDocuments;
            currentDoneTasks = 0;
            
            // With a single document the bar would jump from 0 to 1, so the image is shown
            // instead.
            if (pdf_totalDocuments == 1)
            {
                progressBar.Visibility = Visibility.Collapsed;
                progressImage.Visibility = Visibility.Visible;
            }
            else
            {
                progressBar.Visibility = Visibility.Visible;
                progressImage.Visibility = Visibility.Collapsed;
            }
            
            pdfThread = new Thread(new ThreadStart(GeneratePdfs));
            // The thread is set to STA, the apartment WPF requires on threads that create its
            // objects; it starts later in the Loaded handler.
            pdfThread.SetApartmentState(ApartmentState.STA);
        }

        /// <summary>
        /// Set only on success; in multiple-document mode it holds the path of the last day's file.
        /// </summary>
        public string LastUsedFilename { get; set;  }
        private void GeneratePdfs()
        {
            try
            {
                // In single mode every pass writes to the pdf_filename given by the caller;
                // otherwise each pass i renders the day offset by i days into its own file.
                for (int i = 0; i < pdf_totalDocuments; i++)
                {
                    // The default page is wider than it is tall, so the page is landscape; a
                    // multi-analysis view swaps the sides to portrait.
                    System.Windows.Size pageSize = new System.Windows.Size(1122, 793);
                    if (this.pdf_printPatientAnalysisViewCommandParameter.IsMultiAnalysisView)
                    {
                        pageSize = new System.Windows.Size(793, 1122);
                    }
                    MemoryStream outputStream;

                    DocumentPaginator paginator;

                    if (this.pdf_singleDocument)
                    {
                        // Renders the whole chosen range in one stream, passing pdf_totalDays as
                        // the day count.
                        outputStream = PrintingHelper.GetXpsStreamForAnalysisView(
                            this.pdf_printPatientAnalysisViewCommandParameter.PatientId,
                            this.pdf_printPatientAnalysisViewCommandParameter.AnalysisStartedDate,
                            this.pdf_printPatientAnalysisViewCommandParameter.AnalysisEndedDate,
                            pageSize,
                            this.pdf_printPatientAnalysisViewCommandParameter.MobilityToleranceConfiguration,
                            this.pdf_printPatientAnalysisViewCommandParameter.DisplaySmallChangeOfPosition,
                            this.pdf_totalDays,
                            this.pdf_printPatientAnalysisViewCommandParameter.IsMultiAnalysisView,
                            out paginator);
                    }
                    else
                    {
                        
                        // Builds a name of the form First_Last_yyyy-MM-dd.pdf from the start date
                        // plus i days; splitting on invalid characters and joining with "_" turns
                        // each one into an underscore, so "A/B" becomes "A_B".
                        string filename = String.Format("{0}_{1}_{2}.pdf", pfd_patient.Firstname.Trim(), pfd_patient.Lastname.Trim(), this.pdf_printPatientAnalysisViewCommandParameter.AnalysisStartedDate.AddDays(i).ToString("yyyy-MM-dd"));
                        // make sure the filename will work:
                        filename = string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
                        // make sure the folder will work
                        pdf_folderName = string.Join("_", pdf_folderName.Split(Path.GetInvalidPathChars()));

                        // full path of the file
                        pdf_filename = pdf_folderName + "\\" + filename; 
                        // Shifts both ends of the range by i days and passes a day count of 1, so
                        // each file covers one day's slice.
                        outputStream = PrintingHelper.GetXpsStreamForAnalysisView(
                            this.pdf_printPatientAnalysisViewCommandParameter.PatientId,
                            this.pdf_printPatientAnalysisViewCommandParameter.AnalysisStartedDate.AddDays(i),
                            this.pdf_printPatientAnalysisViewCommandParameter.AnalysisEndedDate.AddDays(i),
                            pageSize,
                            this.pdf_printPatientAnalysisViewCommandParameter.MobilityToleranceConfiguration,
                            this.pdf_printPatientAnalysisViewCommandParameter.DisplaySmallChangeOfPosition,
                            1,     
                            this.pdf_printPatientAnalysisViewCommandParameter.IsMultiAnalysisView,
                            out paginator);
                    }

                    // Check if the file already exists
                    if (File.Exists(pdf_filename))
                    {
                        // A file that cannot be deleted, such as one that is open elsewhere,
                        // triggers a retry prompt. Cancel closes the window with a false result
                        // without setting LastOccurredException.
                        bool deleted = false;
                        // Keeps trying to delete the existing file until it succeeds or the user
                        // cancels; the old file must be gone before the new bytes are written.
                        while (!deleted)
                        {
                            try
                            {
                                File.Delete(pdf_filename);
                                deleted = true;
                            }
                            catch
                            {
                                string msg = MMStringLib.StringLib.GeneratePatientAnalysisViewPdfCommand_unableToOverwriteTheFile_message.Replace("{!filename!}", pdf_filename);
                                // The prompt is raised from the worker thread while the progress
                                // window stays open.
                                MessageBoxResult mbResult = MessageBox.Show(msg, MMStringLib.StringLib.GeneratePatientAnalysisViewPdfCommand_unableToOverwriteTheFile_caption, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                                if (mbResult == MessageBoxResult.Cancel)
                                {
                                    CloseWindow(false);
                                    return;
                                }
                            }
                        }
                    }

                    // The XPS stream is converted to PDF fully in memory, and the file is then
                    // written in one call.
                    MemoryStream outputStreamPdf = new MemoryStream();
                    
                    // Initializes the converter once per process; the static flag skips later
                    // calls.
                    InitializeNiXPS();
                    NiXPS.Converter.XpsToPdf(outputStream, outputStreamPdf);

                    File.WriteAllBytes(pdf_filename, outputStreamPdf.ToArray());
                    pdf_tempFilePaths.Add(pdf_filename);
                    
                    // Single mode logs each file here; multiple mode logs once after the loop with
                    // the start date and the last file path.
                    if (this.pdf_singleDocument)
                    {
                        if (this.pdf_printPatientAnalysisViewCommandParameter.IsMultiAnalysisView)
                        {
                            Logger.Log(LogType.Notice, "Successfully exported multi analysis view of patient '" + pfd_patient.Firstname + " " + pfd_patient.Lastname
                                + "' (" + pfd_patient.PatientId.ToString() + ") from " + pdf_printPatientAnalysisViewCommandParameter.AnalysisStartedDate.ToString("g") 
                                + " to " + pdf_printPatientAnalysisViewCommandParameter.AnalysisEndedDate.ToString("g") 
                                + " as PDF to '" + pdf_filename + "'.");
                        }
                        else
                        {
                            Logger.Log(LogType.Notice, "Successfully exported analysis view of patient '" + pfd_patient.Firstname + " " + pfd_patient.Lastname 
                                + "' (" + pfd_patient.PatientId.ToString() + ") from " + pdf_printPatientAnalysisViewCommandParameter.AnalysisStartedDate.ToString("g") 
                                + " to " + pdf_printPatientAnalysisViewCommandParameter.AnalysisEndedDate.ToString("g") 
                                + " as PDF to '" + pdf_filename + "'.");
                        }
                    }
                    
                    // Read by the next timer tick to move the progress bar.
                    currentDoneTasks++;
                }

                if (!this.pdf_singleDocument)
                {
                    Logger.Log(LogType.Notice, "Successfully exported analysis view of patient '" + pfd_patient.Firstname + " " + pfd_patient.Lastname + "' (" + pfd_patient.PatientId.ToString() + ") from " + pdf_printPatientAnalysisViewCommandParameter.AnalysisStartedDate.ToString("g") + " as PDF to '" + pdf_filename + "'.");
                }

                LastUsedFilename = pdf_filename;

                // Reached only after every document is written and no pass cancelled.
                CloseWindow(true);
            }
            catch (Exception ex)
            {
                // Any failure in rendering, conversion or writing ends the whole run; the caller
                // can read the exception after the dialog returns false.
                LastOccurredException = ex;

                CloseWindow(false);
            }
        }
        private static bool _NiXPS_Initialized = false;
        private void InitializeNiXPS()
        {
            if (!_NiXPS_Initialized)
            {
                NiXPS.Converter.Initialize("YOUR-NIXPS-LICENSE-KEY");
                _NiXPS_Initialized = true;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer fires on the UI thread, so the direct branch below is the one normally
            // taken.
            if (!progressBar.Dispatcher.CheckAccess())
            {
                progressBar.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    progressBar.Minimum = 0;
                    progressBar.Maximum = totalTasks;
                    progressBar.Value = currentDoneTasks;
                }));
            }
            else
            {
                progressBar.Minimum = 0;
                progressBar.Maximum = totalTasks;
                progressBar.Value = currentDoneTasks;
            }
        }

        /// <summary>
        /// Called from the worker thread; it stops the timer and then marshals the DialogResult
        /// assignment to the window's dispatcher, and setting DialogResult closes a window opened
        /// with ShowDialog.
        /// </summary>
        private void CloseWindow(bool dialogResult)
        {
            // make sure the timer will stop
            progressbarTimer.Stop();
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { DialogResult = dialogResult; }));
            }
            else
            {
                DialogResult = dialogResult;
            }
        }
    }
}
