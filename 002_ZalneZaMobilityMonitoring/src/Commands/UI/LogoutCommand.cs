using System;
using System.Windows.Input;

using System.Windows.Forms; // need Application only..

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    /// <summary>
    /// Command used to logout user and close application
    /// </summary>
    public class LogoutCommand : ICommand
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
        /// <param name="parameter">not used</param>
        public void Execute(object parameter)
        {
            // Logged before the restart, because shutting down ends the process.
            Logger.Log(LogType.General, "User " + Configuration.CurrentUser.UserName.Trim() + " logged out.");
            // Restart starts a new instance of the program, which presumably brings back the
            // login; the WPF shutdown below then closes this instance.
            Application.Restart();
            System.Windows.Application.Current.Shutdown();
        }

        #endregion
    }
}
