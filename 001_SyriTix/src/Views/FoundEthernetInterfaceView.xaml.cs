/*
 * Code-behind for the found-interface view; its constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyriTix.Views
{
    /// <summary>
    /// Interaction logic for FoundEthernetInterfaceView.xaml
    /// </summary>
    public partial class FoundEthernetInterfaceView : UserControl
    {
        public FoundEthernetInterfaceView()
        {
            InitializeComponent();
        }
    }
}
