/*
 * Modal window for finding Ethernet interfaces. The caller's handler, which takes an IP address
 * and a MAC string, is passed on to the window's view model.
 */
using System;
using SyriTix.View_Models;
using System.Net;
using System.Windows;

namespace SyriTix.Windows
{
    /// <summary>
    /// Interaction logic for EthernetInterfaceFinderWindow.xaml
    /// </summary>
    public partial class EthernetInterfaceFinderWindow : Window
    {
        #region Constructor

        public EthernetInterfaceFinderWindow(Action<IPAddress, string> addInterfaceHandler)
        {
            InitializeComponent();
            DataContext = new EthernetInterfaceFinderVM(addInterfaceHandler);
        }

        #endregion Constructor

    }
}
