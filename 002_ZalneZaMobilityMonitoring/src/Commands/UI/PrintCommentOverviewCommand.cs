/*
 * Prints either all comments of one patient or only those within a chosen time range. After
 * confirming that the patient exists, it shows the app's print options window, labelled with the
 * patient's comment count. It then shows the system print dialog, set to the printer's default
 * ticket in portrait. The comment pages are built for the printable area and sent to the printer,
 * and the outcome is logged. Errors are logged and rethrown, and the finally block always clears
 * the wait cursor.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Printing;
using ZalneZa.MobilityMonitoring.Controls;
using System.Windows;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class PrintCommentOverviewCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            using (DataLayer dataLayer = new DataLayer())
            {

                // The parameter must be a PrintCommentOverviewParameter; otherwise pcop is null
                // and the next line throws.
                PrintCommentOverviewParameter pcop = parameter as PrintCommentOverviewParameter;
                if (!dataLayer.PatientExists(pcop.PatientId))
                {
                    System.Windows.MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // Loaded before the try so that the catch block can name the patient in its log
                // entry.
                Patient p = dataLayer.GetPatientByPatientId(pcop.PatientId);

                try
                {
                    // The window's From and To are read back below only when its current-view
                    // option is not chosen.
                    PrintDialogWindow pdw = new PrintDialogWindow(PrintDialogTypes.Print, DateTime.Now, 24, pcop.PatientId, pcop.MobilityToleranceConfiguration);
					// The {!count!} placeholder in the localized text is replaced by the patient's
					// comment count; for example, 12 comments puts "12" in its place.
					pdw.CurrentViewText = StringLib.GenerateCommentOverviewPdfCommand_allComments.Replace("{!count!}", dataLayer.GetCommentsCount(pcop.PatientId).ToString());

                    bool printdialogResult = pdw.ShowDialog().Value;
                    // Cancelling the options window returns before any printer dialog, and the
                    // finally block still resets the cursor.
                    if (!printdialogResult)
                        return;

                    System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();

                    pd.PageRangeSelection = System.Windows.Controls.PageRangeSelection.AllPages;
                    pd.UserPageRangeEnabled = true;
                    // The ticket is taken from the queue's default before orientation is set, so
                    // other printer defaults are kept and only the orientation is forced to
                    // portrait.
                    pd.PrintTicket = pd.PrintQueue.DefaultPrintTicket;
                    pd.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;

                    if (pd.ShowDialog().Value)
                    {
                        // The wait cursor covers page generation and printing, and the finally
                        // block resets it.
                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        Size printableArea = new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight);
                        System.Windows.Documents.DocumentPaginator dp;
                        if (pdw.UseCurrentView)
                        {
                            // The current-view choice prints the full comment history, using
                            // DateTime.MinValue to DateTime.MaxValue as the range.
                            PrintingHelper.GetXpsStreamForCommentOverview(p.PatientId, DateTime.MinValue, DateTime.MaxValue, printableArea, true, out dp);
                        }
                        else
                        {
                            // Otherwise only the comments between the chosen From and To are
                            // paginated.
                            PrintingHelper.GetXpsStreamForCommentOverview(p.PatientId, pdw.From, pdw.To, printableArea, true, out dp);                            
                        }
                        
                        // "MobilityMonitoring" is the job description shown in the print queue.
                        pd.PrintDocument(dp, "MobilityMonitoring");

                        if (pdw.UseCurrentView)
                        {
                            Logger.Log(LogType.Print, "Successfully printed comments of patient '" + p.Firstname + " " + p.Lastname + "' (" + p.PatientId.ToString() + ").");
                        }
                        else
                        {
                            Logger.Log(LogType.Print, "Successfully printed comments of patient '" + p.Firstname + " " + p.Lastname + "' (" + p.PatientId.ToString() + ") from " + pdw.From.ToString("g") + " to " + pdw.To.ToString("g") + ".");
                        }
                    }
                }
                catch (Exception execption)
                {
                    Logger.Log(LogType.PrintError, "Error printing comments of patient '" + p.Firstname + " " + p.Lastname + "' (" + p.PatientId.ToString() + "): " + execption.Message);
                    // A bare throw rethrows with the original stack trace after logging, so
                    // callers still see the failure.
                    throw;
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }
    }
}
