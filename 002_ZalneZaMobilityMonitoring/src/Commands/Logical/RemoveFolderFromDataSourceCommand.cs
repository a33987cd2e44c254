/*
 * Deletes a folder, given as a string path, together with all its files and subfolders, and logs
 * the deletion. Failures are logged with the folder name and rethrown.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.IO;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RemoveFolderFromDataSourceCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            string Foldername = parameter as string;

            try
            {
                // The second argument, true, makes the delete recursive; without it
                // Directory.Delete throws for a folder that is not empty.
                System.IO.Directory.Delete(Foldername, true);
                Logger.Log(LogType.MonitoringFileImport, "Monitoring source folder '" + Foldername + "' has been deleted.");

            }
            catch (Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.MonitoringFileImportError, "Error deleting monitoring source folder '" + Foldername + "': " + Msg);

                throw;
            }
        }

        #endregion
    }
}
