/*
 * Starts a bundled executable from the Tools folder whose name ends in the user's culture code,
 * with "nb", "sv" and "es" mapped to the English file. If the file is missing, an information
 * message is shown over the main window. The relative path is resolved against the process's
 * current directory. Every exception is swallowed, so a failed start shows nothing.
 */
using System;
using System.Windows.Input;
using System.Windows;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class StartTeamViewerCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            try
            {
                string languageCulture = LocalizationManager.CurrentUserMainCultureName;

                switch (languageCulture)
                {
                    case "nb":
                    case "sv":
                    case "es":
                        languageCulture = "en";
                        break;
                    default:
                        break;
                }

                // For example, "sv" becomes "en", and the path is Tools\CC_TeamViewer7QS_en.exe.
                string executableName = "Tools\\CC_TeamViewer7QS_" + languageCulture + ".exe";
                if (System.IO.File.Exists(executableName))
                {
                    System.Diagnostics.Process.Start(executableName);
                }
                else
                {
                    MessageBox.Show(Configuration.MainWindow, StringLib.StartTeamViewerCommand_ExecutableMissing_Message, StringLib.StartTeamViewerCommand_ExecutableMissing_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch { }
        }
    }
}
