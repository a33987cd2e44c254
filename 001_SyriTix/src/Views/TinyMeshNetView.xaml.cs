using System.Windows;
using System.Windows.Controls;

namespace SyriTix.Views
{
    /// <summary>
    /// Interaction logic for TinyMeshNetView.xaml
    /// </summary>
    public partial class TinyMeshNetView : UserControl
    {
        /// <summary>
        /// Only sets up the XAML; behaviour comes from its bound view model.
        /// </summary>
        public TinyMeshNetView()
        {
            InitializeComponent();
        }
    }
}
