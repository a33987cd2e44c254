using System.Windows;

namespace PelviLor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            // Each window gets its own view model, so busy state and the ID are not shared between
            // windows.
            DataContext = new View_Models.MainWindowVM();
        }
    }
}
