/*
 * Wraps one EthernetInterface XML element as a bindable view model holding IP address text and an
 * optional port. The constructor loads both from attributes, and writeXmlElement writes them back
 * after the base Name. Its configure command parses the stored address and opens a modal WIZnet
 * configuration window for it.
 */
using System;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Input;
using WelvaLioServerToolsBase.MVVM;
using SyriTix.Windows;
using WIZnetLib;

namespace SyriTix.View_Models
{
    internal class TinyMeshEthernetInterfaceVM : TinyMeshInterfaceVMBase
    {
        #region Private Members

        private string _IPAddress;
        private ushort? _Port = null;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public TinyMeshEthernetInterfaceVM(TinyMeshNetVM parent, XElement interfaceXmlElement)
            : base(parent, interfaceXmlElement)
        {
            try
            {
                // The address text is kept as read, without validation; it is parsed only when the
                // configure command runs.
                IPAddress = InterfaceXmlElement.Attribute(XName.Get("IPAddress")).Value;
            }
            catch (Exception)
            {
                IPAddress = null;
            }
            try
            {
                // A missing attribute, non-numeric text, or a value above 65535 such as "70000"
                // makes UInt16.Parse throw, which leaves Port null.
                Port = UInt16.Parse(InterfaceXmlElement.Attribute(XName.Get("Port")).Value);
            }
            catch (Exception)
            {
                Port = null;
            }
        }

        #endregion Constructor

        #region Public Accessors

        public string IPAddress
        {
            get
            {
                return _IPAddress;
            }
            set
            {
                var oldValue = _IPAddress;
                _IPAddress = value;
                if (oldValue != value)
                    NotifyPropertyChanged("IPAddress");
            }
        }

        public UInt16? Port
        {
            get
            {
                return _Port;
            }
            set
            {
                var oldValue = _Port;
                _Port = value;
                if (oldValue != value)
                    NotifyPropertyChanged("Port");
            }
        }

        #endregion Public Accessors

        #region Public Methods

        public override void writeXmlElement()
        {
            base.writeXmlElement();
            InterfaceXmlElement.SetAttributeValue(XName.Get("IPAddress"), IPAddress);
            // Null removes the Port attribute; otherwise the number is written as decimal text,
            // which the constructor can parse back.
            InterfaceXmlElement.SetAttributeValue(XName.Get("Port"), Port.HasValue ? Port.ToString() : null);
        }

        private RelayCommand _ConfigureInterfaceCommand;
        public ICommand ConfigureInterfaceCommand
        {
            get
            {
                // The command is built once, on first read, and then reused.
                if (_ConfigureInterfaceCommand == null)
                    _ConfigureInterfaceCommand = new RelayCommand(
                        new Action<object>((p) =>
                        {
                            ConfigureInterface(); 
                        }));

                return _ConfigureInterfaceCommand;
            }
        }

        private void ConfigureInterface()
        {
            try
            {
                // Null becomes an empty string so that a missing address fails with
                // FormatException, handled below, rather than with the ArgumentNullException that
                // Parse throws for null.
                IPAddress ipAddress = System.Net.IPAddress.Parse(IPAddress ?? String.Empty);
                WIZnetConfigurationWindow window = new WIZnetConfigurationWindow(ipAddress);
                // ShowDialog blocks until the configuration window closes.
                window.ShowDialog();
            }
            catch (System.FormatException)
            {
                MessageBox.Show("IP address is invalid");
            }
        }

        #endregion Public Methods
    }
}
