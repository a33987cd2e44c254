/*
 * Lists the Ethernet devices found by a WIZnetCommunication search and passes a chosen one's IP
 * address and MAC address to the handler given at construction. The constructor and RefreshCommand
 * both start RefreshFoundInterfaces, which sets IsBusy, runs the blocking Find on a pool thread
 * and then refills the internal collection that views see through the read-only FoundInterfaces
 * wrapper. Each row is a FoundEthernetInterfaceVM holding this object, and its add command calls
 * back into AddInterface.
 */
using WelvaLioServerToolsBase.MVVM;
using WelvaLioServerToolsBase.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WIZnetLib;

namespace SyriTix.View_Models
{
    class EthernetInterfaceFinderVM : ViewModelBase
    {
        public EthernetInterfaceFinderVM(Action<System.Net.IPAddress, string> addInterfaceHandle)
        {
            this.AddInterfaceHandle = addInterfaceHandle;
            // The search is started here but not awaited, so its results arrive after
            // construction.
            this.Refresh();
        }

        Action<System.Net.IPAddress, string> AddInterfaceHandle { get; set; }

        bool _IsBusy = false;
        public bool IsBusy
        {
            get { return _IsBusy; }
            // The left operand reads the old value before the assignment runs, so setting true
            // twice raises only one notification.
            set { if (_IsBusy != (_IsBusy = value)) NotifyPropertyChanged("IsBusy"); }
        }

        RelayCommand _RefreshCommand = null;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand((p) =>
                    {
                        Refresh();
                    });
                }
                return _RefreshCommand;
            }
        }

        private void Refresh()
        {
            TaskHelper.HandleExceptions(RefreshFoundInterfaces(), "EthernetInterfaceFinderVM.Refresh()");
        }

        ReadOnlyObservableCollection<FoundEthernetInterfaceVM> _ReadOnlyFoundInterfaces = null;
        public ReadOnlyObservableCollection<FoundEthernetInterfaceVM> FoundInterfaces
        {
            get
            {
                if (_ReadOnlyFoundInterfaces == null)
                    _ReadOnlyFoundInterfaces = new ReadOnlyObservableCollection<FoundEthernetInterfaceVM>(InternalFoundInterfaces);
                return _ReadOnlyFoundInterfaces;
            }
        }

        readonly ObservableCollection<FoundEthernetInterfaceVM> _FoundInterfaces = new ObservableCollection<FoundEthernetInterfaceVM>();
        private ObservableCollection<FoundEthernetInterfaceVM> InternalFoundInterfaces
        {
            get { return _FoundInterfaces; }
        }

        async Task RefreshFoundInterfaces()
        {
            this.IsBusy = true;

            ReadOnlyCollection<WIZnetDeviceConfig> configs = null;

            using (WIZnetCommunication wizNet = new WIZnetCommunication())
            {
                // Find blocks, so it runs on a pool thread; the using block disposes the
                // communication object only after that task has finished.
                await Task.Run(() => { return configs = wizNet.Find(MainWindowVM.GATEWAY_SEARCH_CODE, 3000); });
            }

            // Clearing after the search keeps the previous results visible while it runs; a null
            // result leaves the list empty.
            this.InternalFoundInterfaces.Clear();

            if (configs != null)
            {
                foreach (WIZnetDeviceConfig config in configs)
                {
                    this.InternalFoundInterfaces.Add(new FoundEthernetInterfaceVM(this, config));
                }
            }

            this.IsBusy = false;
        }

        public void AddInterface(FoundEthernetInterfaceVM foundInterface)
        {
            // Without a known IP address the user gets a warning and the handler is not called.
            if (foundInterface.Configuration.LastKnownIPAddress == null)
            {
                System.Windows.MessageBox.Show("The selected interface does not have a proper IP address. Please configure it with a static IP address, " +
                    "or make sure it gets its IP address from a DHCP server.", "Invalid IP address", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }

            this.AddInterfaceHandle.Invoke(foundInterface.Configuration.LastKnownIPAddress, foundInterface.Configuration.MACAddress);
        }
    }
}
