/*
 * Exports a patient's comments as a PDF. After confirming the patient still exists, it shows the
 * print dialog window in PDF mode to choose between all comments and a date range. It then asks
 * for a target path, using a default name built from the patient's name and the range. The
 * comments are rendered to an XPS stream through PrintingHelper, converted to PDF with NiXPS and
 * written to disk, and Explorer is opened on the result. Errors are logged and rethrown, and the
 * wait cursor is cleared in the finally block on every exit.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Diagnostics;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Printing;
using NiXPS;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class GenerateCommentOverviewPdfCommand : ICommand
    {
        #region Members

        /// <summary>
        /// Because this flag is static, NiXPS license initialization happens once per process, even
        /// across several instances of the command.
        /// </summary>
        private static bool _NiXPS_Initialized = false;
        /// <summary>
        /// These are instance fields, so everyone using the shared AppCommands instance sees any
        /// change to them. For a range export the default name ends in "_comments_" followed by
        /// From, " - " and To, each formatted as year-month-day.
        /// </summary>
        public String DATE_FILENAME_FORMAT = "yyyy-MM-dd";
        public String FILENAME__TO__SEPARATOR = " - ";

        #endregion

        #region Interface

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            using (DataLayer dl = new DataLayer())
            {
                // Anything other than a PrintCommentOverviewParameter becomes null here, and
                // reading its PatientId then throws.
                PrintCommentOverviewParameter param = parameter as PrintCommentOverviewParameter;

                if (!dl.PatientExists(param.PatientId))
                {
                    MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                Patient patient = dl.GetPatientByPatientId(param.PatientId);
                string saveFilePath = String.Empty;
                string xpsFilePath = String.Empty;

                try
                {
                    #region show export view

                    // The dialog is seeded with midnight of the current UTC date. Its choice
                    // between the whole view and a range drives both the file name and the
                    // rendering below.
                    PrintDialogWindow pdw = new PrintDialogWindow(PrintDialogTypes.PDF, new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0), 24, param.PatientId, param.MobilityToleranceConfiguration);
                    pdw.AskForOneOrMultiplePdfs = false;
                    // The {!count!} token in the localized text is replaced by the patient's
                    // comment count; for example, 12 comments put "12" in place of the token.
                    pdw.CurrentViewText = StringLib.GenerateCommentOverviewPdfCommand_allComments.Replace("{!count!}", dl.GetCommentsCount(param.PatientId).ToString());
                    // Anything but an explicit true result ends the command here, before any file
                    // is touched.
                    if (!pdw.ShowDialog().Value) {
                        return;
                    }

                    #endregion

                    #region Determine save file name

                    Microsoft.Win32.SaveFileDialog dlgSave = new Microsoft.Win32.SaveFileDialog();

                    if (pdw.UseCurrentView)
                    {
                        dlgSave.FileName = patient.Firstname.Trim() + "_" + patient.Lastname.Trim() + "_comments";
                    }
                    else 
                    {
                        string filenameDatePostFix = (pdw.From.ToString(DATE_FILENAME_FORMAT) + FILENAME__TO__SEPARATOR + pdw.To.ToString(DATE_FILENAME_FORMAT));
                        dlgSave.FileName = patient.Firstname.Trim() + "_" + patient.Lastname.Trim() + "_comments_" + filenameDatePostFix;
                    }
                    // The user's preferred folder is used only if it is set and writable;
                    // otherwise the dialog keeps its own starting folder.
                    if (!string.IsNullOrEmpty(Configuration.CurrentUser.InitialPdfSaveDirectory) 
                        && FolderAccessChecker.CanWriteFile(Configuration.CurrentUser.InitialPdfSaveDirectory.Trim()))
                    {
                        dlgSave.InitialDirectory = Configuration.CurrentUser.InitialPdfSaveDirectory.Trim();
                    }
                    dlgSave.DefaultExt = ".pdf";
                    dlgSave.Filter = "PDF Documents (.pdf)|*.pdf";

                    if (!dlgSave.ShowDialog().Value)
                    {
                        return;
                    }

                    saveFilePath = dlgSave.FileName;

                    #endregion

                    #region Generate XPS

                    Mouse.OverrideCursor = Cursors.Wait;

                    System.Windows.Size contentSize = new System.Windows.Size(793, 1122);

                    DocumentPaginator paginator;
                    MemoryStream xpsStream;
                    // Exporting the whole view passes the widest DateTime range, DateTime.MinValue
                    // to DateTime.MaxValue, instead of the dates from the dialog.
                    if (pdw.UseCurrentView) {
                        xpsStream = PrintingHelper.GetXpsStreamForCommentOverview(patient.PatientId, DateTime.MinValue, DateTime.MaxValue, contentSize, true, out paginator);
                    } else {
                        xpsStream = PrintingHelper.GetXpsStreamForCommentOverview(patient.PatientId, pdw.From, pdw.To, contentSize, false, out paginator);
                    }

                    #endregion
                    
                    #region Save the PDF

                    // removing a locked pdf?
                    if (File.Exists(saveFilePath))
                    {
                        // The loop keeps trying until the existing file can be deleted, asking the
                        // user after each failure. OK retries the delete, and Cancel returns
                        // without writing; the finally block still resets the cursor.
                        bool overwrote = false;
                        while (!overwrote)
                        {
                            try
                            {
                                File.Delete(saveFilePath);
                                overwrote = true;
                            }
                            catch
                            {
                                string messageTemplate = StringLib.GeneratePatientAnalysisViewPdfCommand_unableToOverwriteTheFile_message;
                                string message = messageTemplate.Replace("{!filename!}", saveFilePath);

                                MessageBoxResult res = MessageBox.Show(message, StringLib.GeneratePatientAnalysisViewPdfCommand_unableToOverwriteTheFile_caption, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                                if (res == MessageBoxResult.Cancel)
                                    return;
                            }
                        }
                    }

                    // The whole PDF is built in memory and written in one call, so if the
                    // conversion throws, nothing is written to the target path.
                    MemoryStream pdfStream = new MemoryStream();

                    // Initialization must happen before the first conversion call.
                    InitializeNiXPS();
                    NiXPS.Converter.XpsToPdf(xpsStream, pdfStream);
                    File.WriteAllBytes(saveFilePath, pdfStream.ToArray());
                    if (pdw.UseCurrentView)
                    {
                        Logger.Log(LogType.Print, "Successfully exported comments of patient '" + patient.Firstname + " " + patient.Lastname + "' (" + patient.PatientId.ToString() + ") from " + pdw.From.ToString("g") + " to " + pdw.To.ToString("g") + " as PDF to '" + saveFilePath + "'.");
                    }
                    else
                    {
                        Logger.Log(LogType.Print, "Successfully exported comments of patient '" + patient.Firstname + " " + patient.Lastname + "' (" + patient.PatientId.ToString() + ") from " + pdw.From.ToString("g") + " to " + pdw.To.ToString("g") + " as PDF to '" + saveFilePath + "'.");
                    }

                    OpenExplorer(saveFilePath);

                    #endregion

                }
                catch (Exception ex)
                {
                    // The failure is logged with the patient's name and id, then rethrown
                    // unchanged so callers still see the exception.
                    Logger.Log(LogType.PrintError, "Error exporting comments of patient '" + patient.Firstname + " " + patient.Lastname + "' (" + patient.PatientId.ToString() + ") as PDF: " + ex.Message);
                    throw;
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// The license is set up on the first export only. The flag is set after Initialize
        /// returns, so if that call throws, it is tried again on the next export.
        /// </summary>
        private void InitializeNiXPS()
        {
            if (!_NiXPS_Initialized)
            {
                Converter.Initialize("YOUR-NIXPS-LICENSE-KEY");
                _NiXPS_Initialized = true;
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Opens Explorer with the saved file selected, but only if the file's folder exists; the
        /// file itself is not checked.
        /// </summary>
        private static void OpenExplorer(string filename)
        {
            FileInfo fi = new FileInfo(filename);

            string arguments = "/select, " + filename;
            if (Directory.Exists(fi.DirectoryName))
                Process.Start("explorer.exe", arguments);
        }

        #endregion
    }
}
