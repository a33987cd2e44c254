/*
 * Shows the settings dialog modally, optionally opening a given tab and marking the display as the
 * first run. If the language was changed, it offers a restart. Answering Yes restarts the process
 * through Windows Forms and then shuts down the WPF application. No and Cancel keep the current
 * session running.
 */
using System;
using System.Windows.Input;

using System.Windows;
using ZalneZa.MobilityMonitoring.Converters;
using System.Data.EntityClient;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.MMStringLib;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class ShowSettingsWindowCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            SettingsWindow sw = new SettingsWindow();
            // Defaults to false. Only a ShowSettingsWindowCommandParameter can change it, so a
            // null or other parameter keeps it false and leaves the selected tab untouched.
            sw.IsFirstTimeDisplay = false;
            ShowSettingsWindowCommandParameter settingsParameter = parameter as ShowSettingsWindowCommandParameter;
            if (settingsParameter != null)
            {
                sw.SetSelectedTab(settingsParameter.SelectedTabIndex);

                sw.IsFirstTimeDisplay = settingsParameter.IsFirstRun;
            }

            sw.Owner = Configuration.MainWindow;
            sw.ShowDialog();

            if (sw.LanguageChanged)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show(StringLib.ShowSettingsWindowCommand_restartAfterLanguageChange_message, StringLib.ShowSettingsWindowCommand_restartAfterLanguageChange_caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    System.Windows.Forms.Application.Restart();
                    App.Current.Shutdown();
                }
            }
        }
    }
}
