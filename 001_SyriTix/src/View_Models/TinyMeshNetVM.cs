/*
 * Models one TinyMesh net element. It reads SystemID and EnableTinyMeshStatistics from attributes
 * and builds a view model for each EthernetInterface or ComPortInterface child, keeping them in an
 * observable collection that is exposed read-only. Commands add blank interfaces, add interfaces
 * reported by the Ethernet finder window, or remove the net through the parent MainWindowVM. A new
 * interface gets its XML element added to the tree at once, but a removed one only leaves the
 * collection. writeXmlElement then writes every attribute back and deletes child elements that no
 * interface still refers to, so the XML reflects edits only after it runs.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Input;
using SyriTix.Windows;
using WelvaLioServerToolsBase.MVVM;
using System.Net;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SyriTix.View_Models
{
    internal class TinyMeshNetVM : ViewModelBase
    {
        #region Private Members

        private readonly MainWindowVM _Parent;
        private readonly XElement _TinyMeshNetXmlElement;
        /// <summary>
        /// This is the only changeable store of interfaces. Views see it through the read-only
        /// Interfaces wrapper, and changes go through AddInterface and RemoveInterface.
        /// </summary>
        private readonly ObservableCollection<TinyMeshInterfaceVMBase> _Interfaces =
            new ObservableCollection<TinyMeshInterfaceVMBase>();

        private UInt32? _SystemID = null;
        private bool? _EnableTinyMeshStatistics = null;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public TinyMeshNetVM(MainWindowVM parent, XElement tinyMeshNetXmlElement)
        {
            _Parent = parent;
            _TinyMeshNetXmlElement = tinyMeshNetXmlElement;

            try
            {
                // Missing, non-numeric or out-of-range text (above 4294967295) makes Parse throw
                // and leaves SystemID null.
                SystemID = UInt32.Parse(TinyMeshNetXmlElement.Attribute(XName.Get("SystemID")).Value);
            }
            catch (Exception)
            {
                SystemID = null;
            }

            try
            {
                // Boolean.Parse accepts "true" or "false" in any letter case; any other text, or a
                // missing attribute, leaves the setting null.
                EnableTinyMeshStatistics = Boolean.Parse(TinyMeshNetXmlElement.Attribute(XName.Get("EnableTinyMeshStatistics")).Value);
            }
            catch (Exception)
            {
                EnableTinyMeshStatistics = null;
            }

            // Children are mapped in document order. Elements with any other name are skipped here
            // and left untouched in the XML.
            foreach (XElement interfaceElement in TinyMeshNetXmlElement.Elements())
            {
                switch (interfaceElement.Name.ToString())
                {
                    case "EthernetInterface":
                        AddInterface(new TinyMeshEthernetInterfaceVM(this, interfaceElement));
                        break;
                    case "ComPortInterface":
                        AddInterface(new TinyMeshComPortInterfaceVM(this, interfaceElement));
                        break;
                }
            }
        }

        #endregion Constructor

        #region Public Methods

        public void writeXmlElement()
        {
            // A null value removes the attribute; otherwise LINQ to XML converts the value to
            // text.
            TinyMeshNetXmlElement.SetAttributeValue(XName.Get("SystemID"), SystemID);
            TinyMeshNetXmlElement.SetAttributeValue(XName.Get("EnableTinyMeshStatistics"), EnableTinyMeshStatistics);
            foreach (var intf in Interfaces)
                intf.writeXmlElement();

            // Unmatched elements are collected first and removed afterwards, because removing
            // nodes while Elements() is being enumerated would disturb that enumeration. The match
            // compares element references, so an element is kept only if some interface view model
            // was built on that exact node.
            List<XElement> elementsToRemove = new List<XElement>();
            foreach (XElement interfaceElement in 
                TinyMeshNetXmlElement.Elements(XName.Get("EthernetInterface")))
                if (Interfaces.Count(itf => itf.InterfaceXmlElement == interfaceElement) == 0)
                    elementsToRemove.Add(interfaceElement);
            foreach (XElement interfaceElement in
                TinyMeshNetXmlElement.Elements(XName.Get("ComPortInterface")))
                if (Interfaces.Count(itf => itf.InterfaceXmlElement == interfaceElement) == 0)
                    elementsToRemove.Add(interfaceElement);
            // For example, after one of two Ethernet interfaces is removed, its element matches
            // nothing, so it is deleted here and one EthernetInterface element remains.
            foreach (var e in elementsToRemove)
                e.Remove();
        }

        #endregion Public Methods

        #region Public Accessors

        public UInt32? SystemID
        {
            get
            {
                return _SystemID;
            }
            set
            {
                var oldValue = _SystemID;
                _SystemID = value;
                if (oldValue != value)
                    NotifyPropertyChanged("SystemID");
            }
        }

        public bool? EnableTinyMeshStatistics
        {
            get
            {
                return _EnableTinyMeshStatistics;
            }
            set
            {
                var oldValue = _EnableTinyMeshStatistics;
                _EnableTinyMeshStatistics = value;
                if (oldValue != value)
                    NotifyPropertyChanged("EnableTinyMeshStatistics");
            }
        }

        public MainWindowVM Parent
        {
            get { return _Parent; }
        }

        public XElement TinyMeshNetXmlElement
        {
            get { return _TinyMeshNetXmlElement; }
        }

        private RelayCommand _RemoveTinyMeshNetCommand;
        public ICommand RemoveTinyMeshNetCommand
        {
            get
            {
                // Built once, on first read, and reused, like the other commands in this class.
                if (_RemoveTinyMeshNetCommand == null)
                    _RemoveTinyMeshNetCommand = new RelayCommand(
                        new Action<object>((p) =>
                        {
                            // Removing the net itself is left to the main window view model.
                            Parent.RemoveTinyMeshNet(this); 
                        }));

                return _RemoveTinyMeshNetCommand;
            }
        }

        private RelayCommand _AddNewEthernetInterfaceCommand;
        public ICommand AddNewEthernetInterfaceCommand
        {
            get
            {
                if (_AddNewEthernetInterfaceCommand == null)
                    _AddNewEthernetInterfaceCommand = new RelayCommand(
                        new Action<object>((p) =>
                        {
                            AddNewEthernetInterface();
                        }));

                return _AddNewEthernetInterfaceCommand;
            }
        }

        private void AddNewEthernetInterface()
        {
            // The element is attached to the tree before the view model is built, so it is in
            // place for saving. The constructor finds no attributes on it, which leaves Name,
            // IPAddress and Port null.
            XElement newInterfaceElement = new XElement(XName.Get("EthernetInterface"));
            TinyMeshNetXmlElement.Add(newInterfaceElement);

            // Create and add the interface VM to the view
            AddInterface(new TinyMeshEthernetInterfaceVM(this, newInterfaceElement));
        }
        private RelayCommand _AddNewComPortInterfaceCommand;
        public ICommand AddNewComPortInterfaceCommand
        {
            get
            {
                if (_AddNewComPortInterfaceCommand == null)
                    _AddNewComPortInterfaceCommand = new RelayCommand(
                        new Action<object>((p) =>
                        {
                            AddNewComPortInterface();
                        }));

                return _AddNewComPortInterfaceCommand;
            }
        }

        private void AddNewComPortInterface()
        {
            XElement newInterfaceElement = new XElement(XName.Get("ComPortInterface"));
            TinyMeshNetXmlElement.Add(newInterfaceElement);

            // Create and add the interface VM to the view
            AddInterface(new TinyMeshComPortInterfaceVM(this, newInterfaceElement));
        }

        private RelayCommand _FindInterfacesCommand;
        public ICommand FindInterfacesCommand
        {
            get
            {
                if (_FindInterfacesCommand == null)
                    _FindInterfacesCommand = new RelayCommand(
                        new Action<object>((p) =>
                        {
                            FindInterfaces();
                        }));

                return _FindInterfacesCommand;
            }
        }

        private void FindInterfaces()
        {
            // The finder window is handed AddEthernetInterface as its add handler; ShowDialog
            // blocks until the window is closed.
            EthernetInterfaceFinderWindow window = new EthernetInterfaceFinderWindow(AddEthernetInterface);
            window.ShowDialog();
        }

        private ReadOnlyObservableCollection<TinyMeshInterfaceVMBase> _ReadOnlyInterfaces;
        public ReadOnlyObservableCollection<TinyMeshInterfaceVMBase> Interfaces
        {
            get
            {
                // The wrapper is created lazily over the same collection, so it shows every later
                // change and passes on its change notifications.
                if (_ReadOnlyInterfaces == null)
                    _ReadOnlyInterfaces =
                        new ReadOnlyObservableCollection<TinyMeshInterfaceVMBase>(
                            InternalInterfaces);
                return _ReadOnlyInterfaces;
            }
        }

        private ObservableCollection<TinyMeshInterfaceVMBase> InternalInterfaces
        {
            get { return _Interfaces; }
        }

        public void AddInterface(TinyMeshInterfaceVMBase intf)
        {
            InternalInterfaces.Add(intf);
        }

        public void RemoveInterface(TinyMeshInterfaceVMBase intf)
        {
            // Removing an interface that is not in the collection does nothing.
            InternalInterfaces.Remove(intf);
        }
        #endregion Public Accessors

        #region Helper Methods

        private void AddEthernetInterface(IPAddress address, string macAddress)
        {
            // Follows the same steps as AddNewEthernetInterface, then fills in what the empty
            // element cannot supply: the address text, and a name made of "MAC Address: " followed
            // by the given MAC text. These values reach the XML only at the next writeXmlElement.
            XElement interfaceElement = new XElement(XName.Get("EthernetInterface"));
            TinyMeshNetXmlElement.Add(interfaceElement);

            TinyMeshEthernetInterfaceVM intf = new TinyMeshEthernetInterfaceVM(
                this, interfaceElement);
            intf.IPAddress = address.ToString();
            intf.Name = String.Format("MAC Address: {0}", macAddress);
            AddInterface(intf);
        }

        #endregion Helper Methods
    }
}
