/*
 * Main application window that sets a MainWindowVM, given the window itself, as its data context.
 */
using System.Windows;
using System.Windows.Controls;
using SyriTix.View_Models;

namespace SyriTix.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constructor

        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainWindowVM(this);
        }

        #endregion Constructor

        #region UI Event Handlers

        /// <summary>
        /// When the XML view tab is hidden while it is selected, selection moves to the general
        /// settings tab so that a hidden tab does not stay selected.
        /// </summary>
        private void tiXmlView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (tiXmlView.Visibility != Visibility.Visible
                && tiXmlView.IsSelected)
                tiGeneralSettings.IsSelected = true;
        }

        #endregion UI Event Handlers
    }
}
