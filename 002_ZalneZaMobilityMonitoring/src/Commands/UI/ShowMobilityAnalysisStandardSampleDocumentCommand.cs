/*
 * Opens the standard sample document for the user's main culture in a non-modal help window, using
 * the culture code unchanged in the file name. For example, "nb" gives
 * MobilityAnalysisStandardSample_nb.xps; unlike the help command, no code falls back to English
 * here.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class ShowMobilityAnalysisStandardSampleDocumentCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            string languageCultureName = LocalizationManager.CurrentUserMainCultureName;

            string filename = "MobilityAnalysisStandardSample_" + languageCultureName + ".xps";
            HelpWindow hw = new HelpWindow(filename, StringLib.MobilityAnalysisStandardSample_HelpWindowTitle, 18);
            hw.Show();
        }
    }
}
