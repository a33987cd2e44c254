/*
 * Exports one merged PDF of day-by-day analysis pages for each patient that
 * GetPatientsAccessableByUserDepartments returns for the logged-in user, and puts it in a
 * per-department subfolder of a folder the user picks. Execute first asks for the folder. For each
 * patient outside the sample department that has at least one monitoring file, it works out the
 * first day window and the page count, lets a ProgressWindow produce the files it lists in
 * OutputFileURIs, and merges the first page of each into the final file. A single
 * PrintPatientAnalysisViewCommandParameter is shared and overwritten for every patient. A failure
 * is logged and shown for that patient only, and Explorer opens on the chosen folder at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Command used to export patient analysis info to pdf file
    /// </summary>
    public class ExportAllPatientsAnalysisViewToPdfCommand : ICommand
    {

        public String DATE_FILENAME_FORMAT = "yyyy-MM-dd";
        public String FILENAME__TO__SEPARATOR = " - ";

        #region ICommand Member

        /// <summary>
        /// Always returns true, so a bound control is never disabled by this command.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        // for every patient, create a pdf of the analysis views of all monitored days,
        // stored in a folder per department inside the chosen folder.
        public void Execute(object parameter)
        {
            // Stays false here, so the progress window counts one iteration per page and the merge
            // step below joins the pages listed in OutputFileURIs into one document per patient.
            bool SingleDocument = false;

            String FolderPath = String.Empty;
            // One parameter object serves every patient: PatientId and the analysis dates are
            // overwritten on each pass, while the two display flags set here stay the same.
            ZalneZa.MobilityMonitoring.Converters.PrintPatientAnalysisViewCommandParameter PrintPatientAnalysisViewCommandParameterVar =
                new ZalneZa.MobilityMonitoring.Converters.PrintPatientAnalysisViewCommandParameter()
                {
                    DisplaySmallChangeOfPosition = true,
                    IsMultiAnalysisView = false
                };

            // Get outputfolder
            using (System.Windows.Forms.FolderBrowserDialog OpenFolderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // The saved start folder is offered only when it is non-empty, and it is trimmed
                // before use.
                if (!String.IsNullOrEmpty(Configuration.CurrentUser.InitialPdfSaveDirectory))
                {
                    OpenFolderDialog.SelectedPath = Configuration.CurrentUser.InitialPdfSaveDirectory.Trim();
                }

                System.Windows.Forms.DialogResult result = OpenFolderDialog.ShowDialog();
                // Cancelling or picking a blank path ends the command before any database access
                // or cursor change.
                if ((result == System.Windows.Forms.DialogResult.OK) && (!string.IsNullOrWhiteSpace(OpenFolderDialog.SelectedPath)))
                {
                    FolderPath = OpenFolderDialog.SelectedPath;
                }
                else return;
            }

            // One DataLayer serves the whole loop and is disposed only after the last patient.
            using (DataLayer DatalayerVar = new DataLayer())
            {


                System.Collections.Generic.List<Patient> LoggedInUsersPatients = DatalayerVar.GetPatientsAccessableByUserDepartments(Configuration.CurrentlyLoggedInUserId);
                foreach (Patient PatientVar in LoggedInUsersPatients)
                {
                    if (PatientVar.DepartmentId == Configuration.SAMPLE_DEPARTMENT_ID) // skip patients in sample department
                        continue;

                    PrintPatientAnalysisViewCommandParameterVar.PatientId = PatientVar.PatientId;

                    DateTime MonitoringStart;
                    DateTime MonitoringEnd;
                    int NumberOfPages;
                    String FileName;

                    List<String> OutputFileURIs; // used only when creating multiple pdfs

                    int MultiDocumentSeriesProgressBarIterationCount;

                    String TitleOfProgressBar;
                    Controls.ProgressWindow ProgressWindowVar;

                    String OutputFilePath;
                    bool PermissionCheckPassedSuccessful;
                    string CurrentOutPutDepFolder; // Name of the folder for current dep
                    string CurrentOutPutDepFolderPath; // Folder where the pdfs for current dep are stored

                    try
                    {
                        if (DatalayerVar.GetOldestMonitoringFileByPatientId(PatientVar.PatientId) == null)
                            continue; // skip if there are no monitoring files found

                        MonitoringStart = DatalayerVar.GetOldestMonitoringFileByPatientId(PatientVar.PatientId).MonitoringStartedAt;
                        MonitoringEnd = DatalayerVar.GetLatestMonitoringFileByPatientId(PatientVar.PatientId).MonitoringEndedAt;
                        // Pages start as the whole days between the oldest start and the latest
                        // end, plus one. Example with DisplayStartHour 8 and DisplayTimeSpan 24: a
                        // start at 10:00 on day 1 and an end at 09:00 on day 3 span 1.96 days,
                        // truncated to 1, so 2 pages. The end hour 9 is past (8 + 24) % 24 = 8,
                        // giving 3 pages. The start hour 10 is past 8, so no page is added and the
                        // first window opens at 08:00 on day 1.
                        NumberOfPages = (int)((MonitoringEnd - MonitoringStart).TotalDays) + 1;

                        // Compares local hours. The modulo keeps the window's end hour in 0 to 23
                        // when start hour plus span reaches past midnight.
                        if (MonitoringEnd.ToLocalTime().Hour > (DatalayerVar.Settings.DisplayStartHour + DatalayerVar.Settings.DisplayTimeSpan) % 24)
                            ++NumberOfPages;

                        // set current DisplayStart as start date
                        if (MonitoringStart.ToLocalTime().Hour > DatalayerVar.Settings.DisplayStartHour)
                        {
                            // Monitoring began after the display start hour, so the first window
                            // opens at that hour on the same day.
                            PrintPatientAnalysisViewCommandParameterVar.AnalysisStartedDate = MonitoringStart.Date.AddHours(DatalayerVar.Settings.DisplayStartHour).ToUniversalTime();
                        }
                        else
                        {
                            // Monitoring began at or before the display start hour, so the first
                            // window opens at that hour on the previous day, which adds one page
                            // in front.
                            PrintPatientAnalysisViewCommandParameterVar.AnalysisStartedDate = MonitoringStart.Date.AddDays(-1 * 1).AddHours(DatalayerVar.Settings.DisplayStartHour).ToUniversalTime();
                            ++NumberOfPages;
                        }

                        // The first window always spans exactly one day from its start, whatever
                        // DisplayTimeSpan holds.
                        PrintPatientAnalysisViewCommandParameterVar.AnalysisEndedDate = PrintPatientAnalysisViewCommandParameterVar.AnalysisStartedDate.AddDays(1);
                        // Produces "Lastname, Firstname (PatientNumber)". The next line splits on
                        // every invalid file-name character and rejoins with underscores, so a
                        // slash in a name becomes an underscore.
                        FileName = String.Format("{1}, {2} ({0})", PatientVar.PatientNumber, PatientVar.Lastname, PatientVar.Firstname); // win7 compatibility
                        FileName = String.Join("_", FileName.Split(System.IO.Path.GetInvalidFileNameChars())); // fix windows7-illegal chars

                        // The wait cursor set for each patient is cleared only after the whole
                        // loop, so it stays on through error boxes and later patients.
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                        // A fresh list per patient; InitializeForPDF fills it by ref with the page
                        // files to merge.
                        OutputFileURIs = new List<String>();

                        MultiDocumentSeriesProgressBarIterationCount = NumberOfPages;
                        if (SingleDocument) MultiDocumentSeriesProgressBarIterationCount = 1;
                        TitleOfProgressBar = ZalneZa.MobilityMonitoring.MMStringLib.StringLib.PDFGeneration_ProgressbarTitle_MultipleDocuments;
                        ProgressWindowVar = new Controls.ProgressWindow(TitleOfProgressBar, Controls.ProgressWindowPropose.PFD);
                        ProgressWindowVar.InitializeForPDF(PatientVar, PrintPatientAnalysisViewCommandParameterVar, MultiDocumentSeriesProgressBarIterationCount, NumberOfPages, SingleDocument, FileName, FolderPath, ref OutputFileURIs);
                        // ShowDialog yields false when rendering failed. The window's stored
                        // exception is rethrown so the catch below logs it for this patient.
                        if (!ProgressWindowVar.ShowDialog().Value)
                            throw ProgressWindowVar.LastOccurredException;

                        OutputFilePath = ProgressWindowVar.LastUsedFilename; // in case ProgressWindowVar changed it

                        // Create needed output dep folders
                        PermissionCheckPassedSuccessful = true;
                        // The sanitized department name is both the subfolder name and the prefix
                        // of the output file name.
                        CurrentOutPutDepFolder = String.Join("_", PatientVar.Department.Name.Split(System.IO.Path.GetInvalidFileNameChars())); // fix windows7-illegal chars
                        CurrentOutPutDepFolderPath = FolderPath + @"\" + CurrentOutPutDepFolder;
                        // The folder is created only when missing, so patients of the same
                        // department share one folder.
                        if (!System.IO.Directory.Exists(CurrentOutPutDepFolderPath))
                        {
                            System.IO.Directory.CreateDirectory(CurrentOutPutDepFolderPath);
                        }

                        // Example: department "Ward A" gives FolderPath\Ward A\Ward A - Lastname,
                        // Firstname (123).pdf.
                        OutputFilePath = CurrentOutPutDepFolderPath + @"\" + String.Format("{0} - {1}.pdf", CurrentOutPutDepFolder, FileName);


                        if (PermissionCheckPassedSuccessful)
                        {
                            // merge temporary pdfs togehter to a multidocument pdf
                            PdfSharp.Pdf.PdfDocument InputPDFVar;
                            PdfSharp.Pdf.PdfDocument OutputPDFVar = new PdfSharp.Pdf.PdfDocument();
                            // The merged file opens showing one page at a time.
                            OutputPDFVar.PageLayout = PdfSharp.Pdf.PdfPageLayout.SinglePage;

                            foreach (String FileNameIter in OutputFileURIs)
                            {
                                // Import mode is what lets PdfSharp copy a page into another
                                // document. Only the first page of each file is taken, in the
                                // order of OutputFileURIs.
                                InputPDFVar = PdfSharp.Pdf.IO.PdfReader.Open(FileNameIter, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                                OutputPDFVar.AddPage(InputPDFVar.Pages[0]);
                                System.IO.File.Delete(FileNameIter); // and delete, once done
                            }
                            // The file is written only after every page has been added.
                            OutputPDFVar.Save(OutputFilePath);
                            FileName = OutputFilePath;
                        }
                    }
                    catch (Exception exc)
                    {
                        // The dates come from the shared parameter, so they are whatever was last
                        // assigned to it, possibly from the previous patient if the failure came
                        // first.
                        String LogText =
                            "Error exporting analysis view of patient '" + PatientVar.Firstname + " " + PatientVar.Lastname + "' (" + PatientVar.PatientId + ") from " +
                            PrintPatientAnalysisViewCommandParameterVar.AnalysisStartedDate.ToString("g") + " to " +
                            PrintPatientAnalysisViewCommandParameterVar.AnalysisEndedDate.ToString("g") + " as PDF: " + exc.Message;

                        Logger.Log(LogType.PrintError, LogText);
                        // The box blocks until dismissed, then the loop continues with the next
                        // patient.
                        System.Windows.MessageBox.Show(LogText, "PDF Save", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }

                }
            }

            // Runs once after all patients, even when some failed. Passing the folder itself makes
            // OpenExplorer open its parent with the folder selected.
            OpenExplorer(FolderPath);
            System.Windows.Input.Mouse.OverrideCursor = null;
        }


        /// <summary>
        /// Opens explorer and highlights the filename in the folder
        /// </summary>
        /// <param name="filename">file to highlight</param>
        private static void OpenExplorer(string filename)
        {
            // FileInfo only supplies the parent directory; for a folder path, that is the folder's
            // parent.
            System.IO.FileInfo FileInformation = new System.IO.FileInfo(filename);
            // The /select switch makes Explorer open the containing folder and highlight the given
            // item.
            string argument = "/select, " + filename;
            
            // Explorer is started only when the parent directory exists; otherwise nothing
            // happens.
            if (System.IO.Directory.Exists(FileInformation.DirectoryName))
                System.Diagnostics.Process.Start("explorer.exe", argument);
        }

        #endregion
    }
}
