/*
 * Represents one device found by the search as a list row: it keeps the device configuration,
 * derives a display name from it, and offers two commands. The configure command opens the
 * configuration dialog and takes back its configuration; the add command hands this row to the
 * parent EthernetInterfaceFinderVM, which checks the IP address before passing it on.
 */
using SyriTix.Windows;
using WelvaLioServerToolsBase.MVVM;
using System;
using System.Windows.Input;
using WIZnetLib;

namespace SyriTix.View_Models
{
    class FoundEthernetInterfaceVM : ViewModelBase
    {
        public FoundEthernetInterfaceVM(EthernetInterfaceFinderVM parent, WIZnetDeviceConfig config)
        {
            this.Parent = parent;
            this.Configuration = config;
        }

        EthernetInterfaceFinderVM Parent { get; set; }

        WIZnetDeviceConfig _Configuration = null;
        public WIZnetDeviceConfig Configuration
        {
            get { return _Configuration; }
            set
            {
                _Configuration = value;

                if (_Configuration != null)
                {
                    this.DisplayName = String.Format("{0} @ {1}", _Configuration.MACAddress, _Configuration.LastKnownIPAddress);
                }
                else
                    this.DisplayName = "";
            }
        }

        string _DisplayName = "";
        public string DisplayName
        {
            get { return _DisplayName; }
            set { if (_DisplayName != (_DisplayName = value)) NotifyPropertyChanged("DisplayName"); }
        }

        RelayCommand _ConfigureInterfaceCommand = null;
        public ICommand ConfigureInterfaceCommand
        {
            get
            {
                if (_ConfigureInterfaceCommand == null)
                {
                    _ConfigureInterfaceCommand = new RelayCommand((p) =>
                    {
                        ConfigureInterface();
                    });
                }
                return _ConfigureInterfaceCommand;
            }
        }
        /// <summary>
        /// Blocks until the dialog closes, then takes the dialog's configuration, which may have
        /// been re-read after a write, so the display name shows the current IP. A dialog whose
        /// read-back failed has none; the row then keeps its own.
        /// </summary>
        private void ConfigureInterface()
        {
            WIZnetConfigurationWindow window = new WIZnetConfigurationWindow(Configuration);
            window.ShowDialog();
            this.Configuration = (window.DataContext as WIZnetConfigurationVM).Configuration ?? this.Configuration;
        }

        RelayCommand _AddInterfaceCommand = null;
        public ICommand AddInterfaceCommand
        {
            get
            {
                if (_AddInterfaceCommand == null)
                {
                    _AddInterfaceCommand = new RelayCommand((p) =>
                    {
                        // The IP address check lives in the parent, so a row without one is
                        // rejected there, not here.
                        Parent.AddInterface(this);
                    });
                }
                return _AddInterfaceCommand;
            }
        }

    }
}
