using System.Windows;

namespace PelviLor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Startup is set by StartupUri in App.xaml, so nothing is needed here.
        /// </summary>
        public App()
        {
        }
    }
}
