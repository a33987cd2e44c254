/*
 * Code-behind for the COM port interface view; its constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyriTix.Views
{
    /// <summary>
    /// Interaction logic for TinyMeshComPortInterfaceView.xaml
    /// </summary>
    public partial class TinyMeshComPortInterfaceView : UserControl
    {
        public TinyMeshComPortInterfaceView()
        {
            InitializeComponent();
        }
    }
}
