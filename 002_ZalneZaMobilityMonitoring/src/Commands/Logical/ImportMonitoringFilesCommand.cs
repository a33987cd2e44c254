/*
 * Takes a list of monitoring file definitions, passes it to MonitoringFilesImporter and then shows
 * a progress window owned by the main window. ImportMonitoringFiles is called before the window is
 * shown modally, and the completion entry is logged only after the dialog closes. The attempt is
 * logged with the file count. On failure the error is logged with that count and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class ImportMonitoringFilesCommand : ICommand
    {
        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object p)
        {
            // The parameter must be a List of MonitoringFilePreDefinition, because its Count is
            // read in both the start and the error log messages.
            List<MonitoringFilePreDefinition> Files = p as List<MonitoringFilePreDefinition>;

            try
            {
                Logger.Log(LogType.MonitoringFileImport, "Trying to import " + Files.Count.ToString() + " monitoring files.");

                MonitoringFilesImporter.ImportMonitoringFiles(Files);

                ImportDataProgressBarWindow W = new ImportDataProgressBarWindow();
                W.Owner = Configuration.MainWindow;
                W.ShowDialog();

                Logger.Log(LogType.MonitoringFileImport, "Import of monitoring files completed.");
            }
            catch (Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.MonitoringFileImportError, "Error importing " + Files.Count.ToString() + " files: " + Msg);
                throw;
            }
        }

        #endregion
    }
}
