/*
 * Lets the user choose a database in the data connection dialog, then tests the choice before
 * adopting it. The provider string is wrapped into the entity connection template and probed for
 * an existing database that reports a version. On success the string is stored in both settings
 * entries, the settings window is refreshed, the change is logged and the application restarts. On
 * failure the progress window closes and the main window is reactivated. A cancelled dialog
 * changes nothing.
 */
using System;
using System.Data.EntityClient;
using System.Windows;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;
using Microsoft.Data.ConnectionUI;
using System.Windows.Forms;
using ZalneZa.MobilityMonitoring.MMStringLib;
using System.Security.AccessControl;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class ConfigureDatabaseConnectionCommand : ICommand
    {
        #region Interface

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            DataConnectionDialog dialog = new DataConnectionDialog(false);
            DataConnectionConfiguration cfg = new DataConnectionConfiguration(null);
            cfg.LoadConfiguration(dialog); 

            if (DataConnectionDialog.Show(dialog) == DialogResult.OK)
            {
                bool restart = false;

                // Replace substitutes every occurrence of the placeholder in the template with the
                // provider connection string returned by the dialog.
                string entityConnectionString = DataLayer.CONNECTION_STRING_TEMPLATE.Replace(DataLayer.CONNECTION_STRING_PLACEHOLDER, dialog.ConnectionString);

                #region Change the database connection

                InstallApplicationWindow iaw = new InstallApplicationWindow();
                iaw.Show();

                bool serverIsUp = false;
                // Any exception during the probe, such as an unreachable server, is swallowed and
                // leaves serverIsUp false, so the stored settings stay as they were.
                try
                {
                    using (DataLayer dl = new DataLayer(entityConnectionString))
                    {
                        // Both conditions must hold: an existing database whose version lookup
                        // returns null still counts as unusable.
                        serverIsUp = dl.DataEntities.DatabaseExists() && dl.DatabaseVersion != null;
                    }
                }
                catch
                {
                }

                if (serverIsUp)
                {
                    Properties.Settings.Default.MobilityMonitoringDataEntities           = entityConnectionString;
                    Properties.Settings.Default.MobilityMonitoringDataEntities_Install = entityConnectionString;
                    Properties.Settings.Default.Save();

                    Configuration.CurrentSettingsWindow.DisplayDatabaseSettings();
                    Logger.Log(LogType.DbUpdate, "Connection to the database has been set to a new connection string.");
                    restart = true;
                }

                #endregion

                if (restart)
                {
                    System.Windows.MessageBox.Show(StringLib.ConfigureDatabaseConnectionCommand_restart_message, StringLib.ConfigureDatabaseConnectionCommand_restart_caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    // Restart comes from Windows Forms and starts a new instance of the program;
                    // the WPF Shutdown call then ends the current one.
                    System.Windows.Forms.Application.Restart();
                    System.Windows.Application.Current.Shutdown();
                }
                else
                {
                    // The progress window opened before the probe is hidden and closed only on
                    // this path; on the restart path it stays open until the process ends.
                    iaw.Visibility = Visibility.Hidden;
                    iaw.Close();
                    Configuration.MainWindow.Activate();
                }
            }
        }
        #endregion
    }
}
