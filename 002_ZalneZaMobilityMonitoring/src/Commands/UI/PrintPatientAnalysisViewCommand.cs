/*
 * Prints a patient's analysis view: either the single view with an optional user-chosen range, or
 * the multi-analysis view as shown. For a single view, the print options window can move the range
 * to a new start, keeping its length, and sets a day count. The parameter object is changed for
 * this and restored in the finally block. The printer dialog uses landscape for single views and
 * portrait for multi views. The paginated document is built for the printable area and printed,
 * and success or failure is logged, with errors rethrown.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Printing;
using System.Windows;
using ZalneZa.MobilityMonitoring.Converters;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class PrintPatientAnalysisViewCommand : ICommand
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
                ZalneZa.MobilityMonitoring.Converters.PrintPatientAnalysisViewCommandParameter pacp = parameter as ZalneZa.MobilityMonitoring.Converters.PrintPatientAnalysisViewCommandParameter;
                // Saved because pacp is modified below. The finally block writes these values
                // back, so the caller's parameter keeps its range after printing, cancellation or
                // failure.
                DateTime originalStartedDate = pacp.AnalysisStartedDate;
                DateTime originalEndedDate = pacp.AnalysisEndedDate;

                if (!dataLayer.PatientExists(pacp.PatientId))
                {
                    System.Windows.MessageBox.Show(StringLib.Database_ObjectNotFound_message, StringLib.Database_ObjectNotFound_caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                Patient p = dataLayer.GetPatientByPatientId(pacp.PatientId);

                // Stays 1 for the multi view and for the current-view choice; only a custom range
                // changes it.
                int numberOfDays = 1;
                try
                {
                    if (!pacp.IsMultiAnalysisView)
                    {
                        // The options window gets the current start and the range length in whole
                        // hours. The cast truncates, so a 25.5-hour range is passed as 25.
                        PrintDialogWindow pdw = new PrintDialogWindow(PrintDialogTypes.Print, pacp.AnalysisStartedDate, (uint)(pacp.AnalysisEndedDate - pacp.AnalysisStartedDate).TotalHours, pacp.PatientId, pacp.MobilityToleranceConfiguration);
                        bool? printdialogResult = pdw.ShowDialog();
                        if (!printdialogResult.Value)
                            return;

                        if (!pdw.UseCurrentView)
                        {
                            DateTime from = pdw.From;
                            DateTime to = pdw.To;

                            // Counts whole days between From and To, plus one so both ends are
                            // included. For example, a span of 1.96 days truncates to 1 and gives
                            // 2.
                            numberOfDays = (int)(to - from).TotalDays + 1;

                            // The range keeps its length but starts at From; for example, a
                            // 24-hour view moved to From ends 24 hours after From.
                            TimeSpan duration = pacp.AnalysisEndedDate - pacp.AnalysisStartedDate;
                            pacp.AnalysisStartedDate = from;
                            pacp.AnalysisEndedDate = from.Add(duration);
                        }
                    }

                    System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();

                    pd.PageRangeSelection = System.Windows.Controls.PageRangeSelection.AllPages;
                    pd.UserPageRangeEnabled = true;
                    pd.PrintTicket = pd.PrintQueue.DefaultPrintTicket;
                    // Multi views print in portrait and single views in landscape.
                    if (pacp.IsMultiAnalysisView)
                    {
                        pd.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
                    }
                    else
                    {
                        pd.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
                    }

                    bool? printDialogResult = pd.ShowDialog();
                    // Set before the result is checked, so a cancelled dialog also shows the wait
                    // cursor until the finally block resets it.
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    if (printDialogResult == true)
                    {
                        Size printableArea = new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight);

                        System.Windows.Documents.DocumentPaginator dp;
                        // The shifted range, the day count and the view type are all passed to the
                        // helper that builds the pages.
                        PrintingHelper.GetXpsStreamForAnalysisView(pacp.PatientId, pacp.AnalysisStartedDate, pacp.AnalysisEndedDate, printableArea, pacp.MobilityToleranceConfiguration, pacp.DisplaySmallChangeOfPosition, numberOfDays, pacp.IsMultiAnalysisView, out dp);

                        

                        pd.PrintDocument(dp, "MobilityMonitoring");

                        // The logged end adds numberOfDays to the range end; for example, a
                        // 24-hour range with 2 days is logged as ending 2 days after the range
                        // end.
                        Logger.Log(LogType.Print, "Successfully printed analysis view of patient '" + p.Firstname + " " + p.Lastname + "' (" + p.PatientId.ToString() + ") from " + pacp.AnalysisStartedDate.ToLocalTime().ToString("g") + " to " + pacp.AnalysisEndedDate.AddDays(numberOfDays).ToLocalTime().ToString("g") + ".");
                    }
                }
                catch (Exception execption)
                {
                    Logger.Log(LogType.PrintError, "Error printing analysis view of patient '" + p.Firstname + " " + p.Lastname + "' (" + p.PatientId.ToString() + ") from " + pacp.AnalysisStartedDate.ToLocalTime().ToString("g") + " to " + pacp.AnalysisEndedDate.AddDays(numberOfDays).ToLocalTime().ToString("g") + ": " + execption.Message);
                    // Rethrows after logging, and the finally block still restores the range and
                    // the cursor.
                    throw;
                }
                finally
                {
                    // Restoring here covers success, the early return on cancel, and exceptions.
                    pacp.AnalysisStartedDate = originalStartedDate;
                    pacp.AnalysisEndedDate = originalEndedDate;
                    Mouse.OverrideCursor = null;
                }

            }


        }
    }
}
