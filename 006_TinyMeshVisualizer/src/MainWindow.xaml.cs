using System.Linq;
using System.Windows;
using System.Windows.Controls;

using TinyMeshVisualizer.Graph_Classes;
using TinyMeshVisualizer.ViewModel;

namespace TinyMeshVisualizer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // The view model needs the named graph and zoom controls, so it must be created after
            // InitializeComponent.
            this.DataContext = new MainWindowViewModel(this);
        }

        /// <summary>
        /// Retrieves the graph area instance from the main window for
        /// future reference.
        /// </summary>
        /// <returns></returns>
        public TinyMeshGraphArea getGraphArea()
        {
            return gxGraphArea;
        }

        public GraphX.Controls.ZoomControl getZoomControl()
        {
            return gxZoomControl;
        }
    }
}
