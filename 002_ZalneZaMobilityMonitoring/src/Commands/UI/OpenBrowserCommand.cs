using System;
using System.Windows.Input;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Command used to open webbrowser
    /// </summary>
    public class OpenBrowserCommand : ICommand
    {
        #region ICommand Member

        /// <summary>
        /// Checks if command can be executed
        /// </summary>
        /// <param name="parameter">parameter for the command</param>
        /// <returns>True if command can be executed</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Occurs when the ability to execute the command changes
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Executes command
        /// </summary>
        /// <param name="parameter">Browser parameter</param>
        public void Execute(object parameter)
        {
            // The parameter must be a string; {!culture!} is replaced with the user's main culture
            // name so the page opens in the user's language.
            String parameterURL = parameter as String;

            // Take care for translatable websites..
            parameterURL = parameterURL.Replace("{!culture!}", LocalizationManager.CurrentUserMainCultureName);

            // The address is opened by the shell, which uses the system's default program for it.
            System.Diagnostics.Process.Start(parameterURL);
        }

        #endregion
    }
}
