/*
 * Deletes a single file whose path is passed as a string and logs the deletion. On failure the
 * error is logged with the path and rethrown.
 */
using System;
using System.Windows.Input;
using System.IO;

namespace ZalneZa.MobilityMonitoring.Commands.Logical
{
    public class RemoveFileFromDataSourceCommand : ICommand
    {

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            string Filename = parameter as string;
            
            try
            {
                // File.Delete does not throw for a nonexistent file in an existing directory, so
                // that case is also logged as a deletion.
                File.Delete(Filename);
                Logger.Log(LogType.MonitoringFileImport, "Monitoring source file has been deleted from '" + Filename + "'.");
            }
            catch (Exception e)
            {
                string Msg = e.Message;
                if (e.InnerException != null)
                    Msg = e.InnerException.Message;

                Logger.Log(LogType.MonitoringFileImportError, "Error deleting monitoring source file from '" + Filename + "': " + Msg);
                throw;
            }
        }

        #endregion
    }
}
