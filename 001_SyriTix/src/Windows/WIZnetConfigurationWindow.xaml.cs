/*
 * Modal window for configuring a WIZnet device, opened either for an IP address or for an existing
 * device configuration.
 */
using System;
using System.Windows;
using SyriTix.View_Models;
using System.Net;
using WIZnetLib;

namespace SyriTix.Windows
{
    /// <summary>
    /// Interaction logic for WIZnetConfigurationWindow.xaml
    /// </summary>
    public partial class WIZnetConfigurationWindow : Window
    {
        #region Constructors

        public WIZnetConfigurationWindow(IPAddress address)
        {
            InitializeComponent();
            // The view model gets a close action, so it can close this window without holding a
            // reference to it.
            DataContext = new WIZnetConfigurationVM(address, new Action(() => { Close(); }));
        }

        public WIZnetConfigurationWindow(WIZnetDeviceConfig config)
        {
            InitializeComponent();
            DataContext = new WIZnetConfigurationVM(config, new Action(() => { Close(); }));
        }

        #endregion Constructors
     }
}
