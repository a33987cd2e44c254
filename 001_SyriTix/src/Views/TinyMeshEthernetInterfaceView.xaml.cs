/*
 * Code-behind for the Ethernet interface view; its constructor only loads the XAML-defined layout
 * through InitializeComponent, nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyriTix.Views
{
    /// <summary>
    /// Interaction logic for TinyMeshEthernetInterfaceView.xaml
    /// </summary>
    public partial class TinyMeshEthernetInterfaceView : UserControl
    {
        public TinyMeshEthernetInterfaceView()
        {
            InitializeComponent();
        }
    }
}
