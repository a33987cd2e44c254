/*
 * Backs a dialog that reads, edits and writes the network settings of one WIZnet device. The IP
 * method, IP address and subnet mask are held as separate editable properties, filled from
 * Configuration whenever it is set; Write parses them back into that same configuration object,
 * sends it, then replaces Configuration with a fresh read from the device. A failed read closes
 * the dialog through the close action given at construction, and IsBusy is true while a device
 * call runs.
 */
using WelvaLioServerToolsBase.MVVM;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using WIZnetLib;
using WelvaLioServerToolsBase.Utils;

namespace SyriTix.View_Models
{
    class WIZnetConfigurationVM : ViewModelBase
    {
        public WIZnetConfigurationVM(System.Net.IPAddress address, Action closeAction)
        {
            this.CloseAction = closeAction;
            // The read runs in the background, so the fields stay empty and Unknown until the
            // device answers.
            TaskHelper.HandleExceptions(this.ReadConfigurationFromIP(address), "WIZnetConfigurationVM.WIZnetConfigurationVM()");
        }

        public WIZnetConfigurationVM(WIZnetDeviceConfig config, Action closeAction)
        {
            this.CloseAction = closeAction;
            this.Configuration = config;
        }

        Action CloseAction { get; set; }

        WIZnetDeviceConfig _Configuration = null;
        public WIZnetDeviceConfig Configuration
        {
            get { return _Configuration; }
            set
            {
                _Configuration = value;

                // A null configuration resets the fields to Unknown and empty strings.
                if (_Configuration != null)
                {
                    this.IPMethod = _Configuration.IPMethod;
                    this.IPAddress = _Configuration.LocalIPAddress.ToString();
                    this.SubnetMask = _Configuration.SubnetMask.ToString();
                }
                else
                {
                    this.IPMethod = WIZnetIPMethod.Unknown;
                    this.IPAddress = "";
                    this.SubnetMask = "";
                }
            }
        }

        bool _IsBusy = false;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { if (_IsBusy != (_IsBusy = value)) NotifyPropertyChanged("IsBusy"); }
        }

        WIZnetIPMethod _IPMethod = WIZnetIPMethod.Unknown;
        public WIZnetIPMethod IPMethod
        {
            get { return _IPMethod; }
            set { if (_IPMethod != (_IPMethod = value)) NotifyPropertyChanged("IPMethod"); }
        }

        string _IPAddress = "";
        public string IPAddress
        {
            get { return _IPAddress; }
            set { if (_IPAddress != (_IPAddress = value)) NotifyPropertyChanged("IPAddress"); }
        }

        string _SubnetMask = "";
        public string SubnetMask
        {
            get { return _SubnetMask; }
            set { if (_SubnetMask != (_SubnetMask = value)) NotifyPropertyChanged("SubnetMask"); }
        }


        RelayCommand _CloseCommand = null;
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    _CloseCommand = new RelayCommand((p) =>
                    {
                        CloseAction.Invoke();
                    });
                }
                return _CloseCommand;
            }
        }

        RelayCommand _WriteCommand = null;
        public ICommand WriteCommand
        {
            get
            {
                if (_WriteCommand == null)
                {
                    _WriteCommand = new RelayCommand((p) =>
                    {
                        Write();
                    });
                }
                return _WriteCommand;
            }
        }


        void Write()
        {
            System.Net.IPAddress parsedIPAddress, parsedSubnetMask;
            try
            {
                // Both fields must parse even when the method is not Static, since parsing comes
                // before the method is checked; one bad value shows a message and nothing is
                // written.
                parsedIPAddress = System.Net.IPAddress.Parse(this.IPAddress);
                parsedSubnetMask = System.Net.IPAddress.Parse(this.SubnetMask);
            }
            catch (System.FormatException)
            {
                System.Windows.MessageBox.Show("IP address is invalid");
                return;
            }

            // The edits change the Configuration object itself, so any other holder of that
            // instance sees them at once; the addresses are copied only for Static.
            this.Configuration.IPMethod = this.IPMethod;
            if (this.IPMethod == WIZnetIPMethod.Static)
            {
                this.Configuration.LocalIPAddress = parsedIPAddress;
                this.Configuration.SubnetMask = parsedSubnetMask;
            }

            TaskHelper.HandleExceptions(this.WriteConfiguration(), "WIZnetConfigurationVM.Write()");
        }

        async Task ReadConfigurationFromIP(System.Net.IPAddress address)
        {
            this.IsBusy = true;
            using (WIZnetCommunication wizNet = new WIZnetCommunication())
            {
                // The assignment inside Task.Run calls the Configuration setter, and so refills
                // the fields, on the pool thread; a null result takes the failure path below.
                await Task.Run(() => { return this.Configuration = wizNet.GetConfiguration(MainWindowVM.GATEWAY_SEARCH_CODE, address, 2000); });
            }
            this.IsBusy = false;
            if (this.Configuration == null)
            {
                System.Windows.MessageBox.Show("Cannot retreive configuration");
                this.CloseAction.Invoke();
            }
        }

        async Task WriteConfiguration()
        {
            this.IsBusy = true;
            using (WIZnetCommunication wizNet = new WIZnetCommunication())
            {
                await Task.Run(() => { wizNet.SetConfiguration(MainWindowVM.GATEWAY_SEARCH_CODE, this.Configuration, true); });
                // A fixed 3000 ms pause separates the write from the read-back.
                await Task.Delay(3000);
                // The read-back looks the device up by MAC address, since the write may just have
                // changed its IP; its result replaces Configuration and may be null.
                await Task.Run(() => { return this.Configuration = wizNet.GetConfiguration(MainWindowVM.GATEWAY_SEARCH_CODE, this.Configuration.MACAddress, 2000); });
            }
            this.IsBusy = false;
            // A failed read-back closes the dialog with Configuration null, which
            // FoundEthernetInterfaceVM checks before taking it.
            if (this.Configuration == null)
            {
                System.Windows.MessageBox.Show("Cannot read configuration");
                this.CloseAction.Invoke();
            }
        }

    }
}
