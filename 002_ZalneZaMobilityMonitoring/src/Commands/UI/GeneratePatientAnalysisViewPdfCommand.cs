using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Converters;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Command used to create pdf file of patient analysis
    /// </summary>
    public class GeneratePatientAnalysisViewPdfCommand : ICommand
    {
        #region ICommand Member

        // String constants for generated files
        public String DATE_FILENAME_FORMAT = "yyyy-MM-dd";
        public String FILENAME__TO__SEPARATOR = " - ";

        /// <summary>
        /// Checks if command can be executed
        /// </summary>
        /// <param name="parameter">parameter for the command</param>
        /// <returns>True if command can be executed</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Occurs when the ability to execute the command changes
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Executes command
        /// </summary>
        /// <param name="parameter">PrintPatientAnalysisViewCommandParameter of the analysis which should be exported</param>
        public void Execute(object parameter)
        {
            // The parameter must be a PrintPatientAnalysisViewCommandParameter; its dates are
            // changed during the export and put back in the finally block.
            PrintPatientAnalysisViewCommandParameter Commandparameter = parameter as PrintPatientAnalysisViewCommandParameter;

            DateTime AnalysisStartedDateOld = Commandparameter.AnalysisStartedDate;
            DateTime AnalysisEndedate = Commandparameter.AnalysisEndedDate;

            Patient PatientVar;

            // safety check..
            using (DataLayer CheckDataLayerVar = new DataLayer())
            {
                // The patient may have been deleted since the view was opened, so existence is
                // checked before any dialog is shown.
                if (!CheckDataLayerVar.PatientExists(Commandparameter.PatientId))
                {
                    System.Windows.MessageBox.Show(ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_message, ZalneZa.MobilityMonitoring.MMStringLib.StringLib.Database_ObjectNotFound_caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return;
                }
                PatientVar = CheckDataLayerVar.GetPatientByPatientId(Commandparameter.PatientId);
            }
           
            string OriginalFileName = String.Empty;
            string OutputFileName = String.Empty;
            string OutputPath = String.Empty;
            // Stays at one page unless the print dialog asks for a fixed date range.
            int NumberOfPages = 1; // default page count for single views
            bool SingleDocumentType = false; // type dictated by radio buttons
            bool SingleDocumentType_WasChanged = false; // changed from true to false, to get a pdf with all pages..
            String MergedFilePath = String.Empty;

            // ask for filename to save into
            try
            {
                // Single analysis views show the print dialog first; a multi-analysis view skips
                // it and is always exported as one document.
                if (!Commandparameter.IsMultiAnalysisView)
                {
                    // Show PrintDialogWindow
                    Controls.PrintDialogWindow PrintDiagWin = new Controls.PrintDialogWindow(ZalneZa.MobilityMonitoring.Controls.PrintDialogTypes.PDF, Commandparameter.AnalysisStartedDate, (uint)(Commandparameter.AnalysisEndedDate - Commandparameter.AnalysisStartedDate).TotalHours, Commandparameter.PatientId, Commandparameter.MobilityToleranceConfiguration);

                    // if user didnt want to print
                    if (PrintDiagWin.ShowDialog().Value == false)
                    {
                        return;
                    }

                    OriginalFileName = Commandparameter.AnalysisStartedDate.ToString(DATE_FILENAME_FORMAT);

                    // if we have a fix range, get number of days to display and change commandparameter days..
                    if (!PrintDiagWin.UseCurrentView)
                    {
                        DateTime PrintIntervalStart = PrintDiagWin.From;
                        DateTime PrintIntervalEnd = PrintDiagWin.To;

                        // Pages are whole days in the chosen range plus one. Example: the 3rd to
                        // the 5th gives 2 + 1 = 3 pages.
                        NumberOfPages = (int)(PrintIntervalEnd - PrintIntervalStart).TotalDays + 1;

                        // The first page keeps the length of the current view but starts at the
                        // chosen From date; the dates are reset in finally.
                        TimeSpan ViewDuration = Commandparameter.AnalysisEndedDate - Commandparameter.AnalysisStartedDate;

                        Commandparameter.AnalysisStartedDate = PrintIntervalStart;
                        Commandparameter.AnalysisEndedDate = PrintIntervalStart + ViewDuration;

                        OriginalFileName = PrintDiagWin.From.ToString(DATE_FILENAME_FORMAT) + FILENAME__TO__SEPARATOR + PrintDiagWin.To.ToString(DATE_FILENAME_FORMAT);
                    }

                    // Check if the created pdfs should be merged.
                    // Print always with one-page option
                    SingleDocumentType = PrintDiagWin.SingleDocument;
                    // Asking for one document is turned into a set of one-page files merged
                    // afterwards, so the progress window always renders single pages.
                    if (SingleDocumentType)
                    {
                        SingleDocumentType = false;
                        SingleDocumentType_WasChanged = true;
                    }
                }
                else
                {
                    SingleDocumentType = true; // multi-analysis view can be only printed as single page
                }

                // Variable wich determines if the loop should be quit due to cancel request, etc.
                bool Result_Of_Save_Or_Open_Request = false;

                // Get location wher the pdfs are saved
                if ((SingleDocumentType) || (SingleDocumentType_WasChanged))
                {
                    Microsoft.Win32.SaveFileDialog SaveFileDialogVar = new Microsoft.Win32.SaveFileDialog();
                    if (Commandparameter.IsMultiAnalysisView)
                    {
                        SaveFileDialogVar.FileName = PatientVar.Firstname.Trim() + "_" + PatientVar.Lastname.Trim() + "_" + Commandparameter.AnalysisStartedDate.ToString(DATE_FILENAME_FORMAT)
                            + FILENAME__TO__SEPARATOR + Commandparameter.AnalysisStartedDate.AddDays(-1 * Controls.PatientMultiAnalysisControl.DIAGRAMCOUNT).ToString(DATE_FILENAME_FORMAT);
                    }
                    else
                    {
                        SaveFileDialogVar.FileName = PatientVar.Firstname.Trim() + "_" + PatientVar.Lastname.Trim() + "_" + OriginalFileName;
                    }

                    // The user's preferred folder is only offered as a start when it can be
                    // written to.
                    if ((!String.IsNullOrEmpty(Configuration.CurrentUser.InitialPdfSaveDirectory)) && (FolderAccessChecker.CanWriteFile(Configuration.CurrentUser.InitialPdfSaveDirectory.Trim())))
                    {
                        SaveFileDialogVar.InitialDirectory = Configuration.CurrentUser.InitialPdfSaveDirectory.Trim();
                    }

                    SaveFileDialogVar.FileName = String.Join("_", SaveFileDialogVar.FileName.Split(System.IO.Path.GetInvalidFileNameChars())); // fix windows7-illegal chars

                    SaveFileDialogVar.DefaultExt = ".pdf";
                    SaveFileDialogVar.Filter = "PDF Documents (.pdf)|*.pdf";
                    Result_Of_Save_Or_Open_Request = SaveFileDialogVar.ShowDialog().Value;
                    OutputFileName = SaveFileDialogVar.FileName;

                    // Backup, if type was changed, to create a seperate file at the users location, since we need temp files
                    if (SingleDocumentType_WasChanged)
                    {
                        // The pages go to the temp folder, and the name the user picked is kept
                        // for the merged file.
                        OutputPath = System.IO.Path.GetTempPath();
                        MergedFilePath = OutputFileName;
                    }
                }
                else
                {
                    System.Windows.Forms.FolderBrowserDialog OpenFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
                    if (!String.IsNullOrEmpty(Configuration.CurrentUser.InitialPdfSaveDirectory))
                    {
                        OpenFolderDialog.SelectedPath = Configuration.CurrentUser.InitialPdfSaveDirectory.Trim();
                    }
                    Result_Of_Save_Or_Open_Request = (OpenFolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK);
                    OutputPath = OpenFolderDialog.SelectedPath;
                }

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // Proceed if an save request has been acknowledged
                if (Result_Of_Save_Or_Open_Request)
                {
                    List<String> OutputFileURIs = new List<String>();

                    // start progress window, to give the user some more feedback about what.s going on..
                    int MultiDocumentSeriesProgressBarIterationCount = NumberOfPages;
                    // A single document is produced in one pass; otherwise there is one progress
                    // step per page.
                    if (SingleDocumentType) MultiDocumentSeriesProgressBarIterationCount = 1;
                    String TitleOfProgressBar = MMStringLib.StringLib.PDFGeneration_ProgressbarTitle_OneDocument;
                    if (MultiDocumentSeriesProgressBarIterationCount > 1) TitleOfProgressBar = ZalneZa.MobilityMonitoring.MMStringLib.StringLib.PDFGeneration_ProgressbarTitle_MultipleDocuments;
                    ZalneZa.MobilityMonitoring.Controls.ProgressWindow ProgressWindowVar = new Controls.ProgressWindow(TitleOfProgressBar, Controls.ProgressWindowPropose.PFD);
                    ProgressWindowVar.InitializeForPDF(PatientVar, Commandparameter, MultiDocumentSeriesProgressBarIterationCount, NumberOfPages, SingleDocumentType, OutputFileName, OutputPath, ref OutputFileURIs);

                    // A failed or cancelled progress window rethrows its last exception, which is
                    // logged and shown by the catch below.
                    if (!ProgressWindowVar.ShowDialog().Value)
                        throw ProgressWindowVar.LastOccurredException;
                    OutputFileName = ProgressWindowVar.LastUsedFilename;

                    if (SingleDocumentType_WasChanged)
                    {
                        // merge temporary pdfs togehter to a multidocument pdf
                        PdfSharp.Pdf.PdfDocument InputPDFVar;
                        PdfSharp.Pdf.PdfDocument OutputPDFVar = new PdfSharp.Pdf.PdfDocument();
                        OutputPDFVar.PageLayout = PdfSharp.Pdf.PdfPageLayout.SinglePage;

                        // Each temporary file gives its first page only and is deleted once
                        // copied; the merged file is saved under the name the user chose.
                        foreach (String FileNameIter in OutputFileURIs)
                        {
                            InputPDFVar = PdfSharp.Pdf.IO.PdfReader.Open(FileNameIter, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                            OutputPDFVar.AddPage(InputPDFVar.Pages[0]);
                            System.IO.File.Delete(FileNameIter); // and delete, once done
                        }
                        OutputPDFVar.Save(MergedFilePath);
                        OutputFileName = MergedFilePath;
                    }

                    // Explorer opens with the written file selected, or the folder when separate
                    // files were made.
                    OpenExplorer(OutputFileName);
                }
            }
            catch (Exception exc)
            {
                // PatientVar is always set here, since a missing patient returns before the try
                // block.
                String LogText = 
                    "Error exporting analysis view of patient '" + PatientVar.Firstname + " " + PatientVar.Lastname + "' (" + PatientVar.PatientId + ") from " +
                    Commandparameter.AnalysisStartedDate.ToString("g") + " to " +
                    Commandparameter.AnalysisEndedDate.ToString("g") + " as PDF: " + exc.Message;

                Logger.Log(LogType.PrintError, LogText);
                System.Windows.MessageBox.Show(LogText, "PDF Save", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            finally
            {
                // reset dates inside command parameter object
                Commandparameter.AnalysisStartedDate = AnalysisStartedDateOld;
                Commandparameter.AnalysisEndedDate = AnalysisEndedate;

                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        #endregion

        /// <summary>
        /// Opens explorer and highlights the filename in the folder
        /// </summary>
        /// <param name="filename">file to highlight</param>
        private static void OpenExplorer(string filename)
        {
            System.IO.FileInfo FileInformation = new System.IO.FileInfo(filename);
            string argument = "/select, " + filename;

            if (System.IO.Directory.Exists(FileInformation.DirectoryName))
                System.Diagnostics.Process.Start("explorer.exe", argument);
        }
    }
}
