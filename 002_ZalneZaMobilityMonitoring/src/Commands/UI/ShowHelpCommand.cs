/*
 * Opens the help document for the user's main culture in a non-modal help window, using a file
 * named Help_ plus the culture code plus .xps. The "nb", "sv" and "es" codes fall back to the
 * English file, so "sv" opens Help_en.xps. Other codes pass through unchanged, so "de" opens
 * Help_de.xps.
 */
using System;
using System.Windows.Input;
using System.Windows;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class ShowHelpCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            string languageCultureName = LocalizationManager.CurrentUserMainCultureName;
            if (languageCultureName == "it")
                languageCultureName = "it";
            if (languageCultureName == "nb")
                languageCultureName = "en"; //languageCultureName = "nb" is only for Mobility Analysis Standard Sample
            if (languageCultureName == "sv")
                languageCultureName = "en";
            if (languageCultureName == "es")
                languageCultureName = "en";

            string filename = "Help_" + languageCultureName + ".xps";
            HelpWindow hw = new HelpWindow(filename, StringLib.HelpWindow_Title, 0);
            // Show rather than ShowDialog keeps the main window usable while help is open.
            hw.Show();
        }
    }
}
