/*
 * Lets the user view and edit a server's XML configuration, which it reads from and writes back
 * over the inherited ServerConnection. One XDocument is the shared state behind two editors: the
 * bound properties, together with TinyMeshNetVM children tied to single elements, and the raw text
 * shown on the XML tab. Whenever the document is replaced, parseXmlDoc copies values out of it.
 * Before the document is shown as text or sent, writeXmlDoc pushes property values back in and
 * updateConfigDocText reserializes it. Server calls run as async commands kept apart by IsBusy,
 * while a background loop polls version and device count every two seconds.
 */
using NorvoRia.Data_Objects;
using SyriTix.Windows;
using WelvaLioServerToolsBase.MVVM;
using WelvaLioServerToolsBase.ViewModel_Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

namespace SyriTix.View_Models
{
    /// <summary>
    /// Takes its connection from ServerConnectionViewModelBase, reacting to its connect and error
    /// hooks and calling ServerConnection for every server request.
    /// </summary>
    internal class MainWindowVM : ServerConnectionViewModelBase
    {
        public static readonly string GATEWAY_SEARCH_CODE = "CCMMEI";

        /// <summary>
        /// The window is needed because tab changes are detected by comparing against its
        /// tiXmlView. Passing "" fails to parse and, with no document yet, seeds one holding only
        /// an empty Settings root, so later members can rely on ConfigXmlDoc and SettingsXmlElement
        /// being set.
        /// </summary>
        public MainWindowVM(MainWindow window)
        {
            _window = window;

            // Intialize the ConfigXmlDoc value and the server configuration settings
            updateXmlDoc("");

            // Started without awaiting, so the constructor returns at the loop's first Task.Delay
            // and the loop then keeps running for the life of this object.
            DashboardValuesRefreshTask();
        }

        private string _ConfigXmlDocText = "";
        /// <summary>
        /// Text of the XML tab. It is regenerated from ConfigXmlDoc by updateConfigDocText and
        /// parsed back only when leaving that tab or writing; setting it never touches the document
        /// by itself.
        /// </summary>
        public string ConfigXmlDocText
        {
            get
            {
                return _ConfigXmlDocText;
            }
            set
            {
                // Every notifying setter here follows this pattern: store first, then raise
                // PropertyChanged only when the value really differs, so assigning the same value
                // again stays silent.
                String temp = _ConfigXmlDocText;
                _ConfigXmlDocText = value;
                if (temp != value)
                    NotifyPropertyChanged("ConfigXmlDocText");
            }
        }

        private TabItem _SelectedTabItem = null;
        /// <summary>
        /// Switching tabs is what keeps the two editors in step; this setter raises no change
        /// notification.
        /// </summary>
        public TabItem SelectedTabItem
        {
            get
            {
                return _SelectedTabItem;
            }
            set
            {
                TabItem previousTab = _SelectedTabItem;
                _SelectedTabItem = value;

                // Entering the XML tab pushes field edits into the document, so the text shows
                // them even though nothing has been sent yet.
                if (_SelectedTabItem == Window.tiXmlView)
                    writeXmlDoc();
                // Leaving the XML tab reparses the text. If it does not parse, updateXmlDoc keeps
                // the old document and regenerates the text from it, so the invalid edits are
                // dropped.
                if (previousTab == Window.tiXmlView)
                    updateXmlDoc(ConfigXmlDocText);
            }
        }

        private bool _IsBusy = false;
        /// <summary>
        /// Each server operation checks and sets this flag; starting a second one while it is true
        /// throws instead of queuing, and each operation clears it in finally.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                bool temp = _IsBusy;
                _IsBusy = value;
                if (temp != value)
                    NotifyPropertyChanged("IsBusy");
            }
        }

        private String _ServerVersionString = "?";
        /// <summary>
        /// Set by the refresh loop: "wait..." while a request is pending, "?" when not connected or
        /// after a failure.
        /// </summary>
        public String ServerVersionString
        {
            get
            {
                return _ServerVersionString;
            }
            set
            {
                String temp = _ServerVersionString;
                _ServerVersionString = value;
                if (temp != value)
                    NotifyPropertyChanged("ServerVersionString");
            }
        }

        private String _NumberOfOnlineDevicesString = "?";
        public String NumberOfOnlineDevicesString
        {
            get
            {
                return _NumberOfOnlineDevicesString;
            }
            set
            {
                String temp = _NumberOfOnlineDevicesString;
                _NumberOfOnlineDevicesString = value;
                if (temp != value)
                    NotifyPropertyChanged("NumberOfOnlineDevicesString");
            }
        }

        private readonly MainWindow _window;
        private MainWindow Window
        {
            get
            {
                return _window;
            }
        }

        private XDocument _ConfigXmlDoc = null;
        /// <summary>
        /// Assigning a different instance reparses it, refreshing every bound property and
        /// rebuilding TinyMeshNets; assigning the same instance does nothing. No notification is
        /// raised, and the text is kept in step separately.
        /// </summary>
        private XDocument ConfigXmlDoc
        {
            get
            {
                return _ConfigXmlDoc;
            }
            set
            {
                XDocument temp = _ConfigXmlDoc;
                _ConfigXmlDoc = value;
                if (temp != value)
                    parseXmlDoc();
            }
        }

        private String _ServerInstanceID = null;
        /// <summary>
        /// Read from the Application element, but writeXmlDoc never writes it back, so it changes
        /// only through the XML text or a fresh read from the server.
        /// </summary>
        public String ServerInstanceID
        {
            get
            {
                return _ServerInstanceID;
            }
            set
            {
                String temp = _ServerInstanceID;
                _ServerInstanceID = value;
                if (temp != value)
                    NotifyPropertyChanged("ServerInstanceID");
            }
        }

        private UInt32? _UpdateCheckInterval = null;
        /// <summary>
        /// Null stands for an attribute that is absent or unparsable; writeXmlDoc turns null into
        /// removal of the attribute.
        /// </summary>
        public UInt32? UpdateCheckInterval
        {
            get
            {
                return _UpdateCheckInterval;
            }
            set
            {
                UInt32? temp = _UpdateCheckInterval;
                _UpdateCheckInterval = value;
                if (temp != value)
                    NotifyPropertyChanged("UpdateCheckInterval");
            }
        }

        private UInt16? _ControlInterfacePort = null;
        /// <summary>
        /// Limited to 0..65535 by UInt16, so a value such as 70000 in the XML fails to parse and
        /// shows as null.
        /// </summary>
        public UInt16? ControlInterfacePort
        {
            get
            {
                return _ControlInterfacePort;
            }
            set
            {
                UInt16? temp = _ControlInterfacePort;
                _ControlInterfacePort = value;
                if (temp != value)
                    NotifyPropertyChanged("ControlInterfacePort");
            }
        }

        private String _MobilityMonitoringDataConnection = null;
        public String MobilityMonitoringDataConnection
        {
            get
            {
                return _MobilityMonitoringDataConnection;
            }
            set
            {
                String temp = _MobilityMonitoringDataConnection;
                _MobilityMonitoringDataConnection = value;
                if (temp != value)
                    NotifyPropertyChanged("MobilityMonitoringDataConnection");
            }
        }

        private String _ServerStatisticsDataConnection = null;
        public String ServerStatisticsDataConnection
        {
            get
            {
                return _ServerStatisticsDataConnection;
            }
            set
            {
                String temp = _ServerStatisticsDataConnection;
                _ServerStatisticsDataConnection = value;
                if (temp != value)
                    NotifyPropertyChanged("ServerStatisticsDataConnection");
            }
        }

        private Boolean? _EnableTransactionStatistics = null;
        /// <summary>
        /// Three states: null (absent or unparsable) is kept distinct from false.
        /// </summary>
        public Boolean? EnableTransactionStatistics
        {
            get
            {
                return _EnableTransactionStatistics;
            }
            set
            {
                Boolean? temp = _EnableTransactionStatistics;
                _EnableTransactionStatistics = value;
                if (temp != value)
                    NotifyPropertyChanged("EnableTransactionStatistics");
            }
        }

        /// <summary>
        /// References into ConfigXmlDoc, set by parseXmlDoc, so edits through them change the
        /// document in place. Application, Database and Subnets may be null when absent, and are
        /// created on demand only when a value has to be written.
        /// </summary>
        private XElement SettingsXmlElement { get; set; }
        private XElement ApplicationXmlElement { get; set; }
        private XElement DatabaseXmlElement { get; set; }
        private XElement SubnetsXmlElement { get; set; }

        private RelayCommand _ReadServerConfigurationCommand = null;
        /// <summary>
        /// Built on first access and then reused; like every command here, it ignores its
        /// parameter.
        /// </summary>
        public ICommand ReadServerConfigurationCommand
        {
            get
            {
                if (_ReadServerConfigurationCommand == null)
                    _ReadServerConfigurationCommand = new RelayCommand
                        ((p) =>
                        {
                            ReadServerConfiguration();
                        });
                return _ReadServerConfigurationCommand;
            }
        }
        private async void ReadServerConfiguration()
        {
            // Guarded by IsBusy; the exception is thrown inside an async void method, so it does
            // not reach the command's caller as a normal return.
            if (IsBusy)
                throw new System.Exception("ReadServerConfiguration: already busy!");
            IsBusy = true;
            try
            {
                String configXml = await ServerConnection.ReadServerConfiguration();

                // Replaces the document, which reparses it and refreshes all fields and mesh-net
                // view models.
                updateXmlDoc(configXml);
            }
            catch (System.Exception ex)
            {
                // "" never parses, so the current document is kept rather than cleared and the
                // text is refreshed from it.
                updateXmlDoc("");
                MessageBox.Show("ReadServerConfiguration failed with the following error:" + Environment.NewLine + ex.Message, "Error"
                    , MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private RelayCommand _WriteServerConfigurationCommand = null;
        public ICommand WriteServerConfigurationCommand
        {
            get
            {
                if (_WriteServerConfigurationCommand == null)
                    _WriteServerConfigurationCommand = new RelayCommand
                        ((p) =>
                        {
                            WriteServerConfiguration();
                        });
                return _WriteServerConfigurationCommand;
            }
        }
        private async void WriteServerConfiguration()
        {
            if (IsBusy)
                throw new System.Exception("WriteServerConfiguration: already busy!");
            IsBusy = true;
            try
            {
                // The active editor holds the latest edits: the raw text on the XML tab, the
                // fields anywhere else. Syncing from the other one would overwrite them.
                if (SelectedTabItem == Window.tiXmlView)
                    updateXmlDoc(ConfigXmlDocText);
                else
                    writeXmlDoc();
                // Reserializes so that the text sent matches the document exactly.
                updateConfigDocText();

                // Item1 reports whether a restart is needed; Item2 carries the configuration text
                // returned by the server.
                Tuple<bool, String> result = await ServerConnection.WriteServerConfiguration(true, ConfigXmlDocText);

                bool restart_required = result.Item1;

                String configXml = result.Item2;
                // Loads the returned text as the new document. If it does not parse, the locally
                // edited document stays in place.
                updateXmlDoc(configXml);

                if (restart_required)
                    MessageBox.Show("A complete restart of the Wireless Server is required for the new settings to take effect.");
            }
            catch (System.Exception ex)
            {
                // On failure the document still holds the local edits; the text is regenerated so
                // the XML tab shows them.
                updateConfigDocText();
                MessageBox.Show("WriteServerConfiguration failed with the following error:" + Environment.NewLine + ex.Message, "Error"
                    , MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private RelayCommand _StartMobilityMonitoringCommunicationCommand = null;
        public ICommand StartMobilityMonitoringCommunicationCommand
        {
            get
            {
                if (_StartMobilityMonitoringCommunicationCommand == null)
                    _StartMobilityMonitoringCommunicationCommand = new RelayCommand
                        ((p) =>
                        {
                            StartMobilityMonitoringCommunication();
                        });
                return _StartMobilityMonitoringCommunicationCommand;
            }
        }
        private async void StartMobilityMonitoringCommunication()
        {
            if (IsBusy)
                throw new System.Exception("StartMobilityMonitoringCommunication: already busy!");
            IsBusy = true;
            try
            {
                // Nothing local changes on success; only a failure is reported to the user.
                await ServerConnection.StartMobilityMonitoringCommunication();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("StartMobilityMonitoringCommunication failed with the following error:" + Environment.NewLine + ex.Message, "Error"
                    , MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private RelayCommand _StopMobilityMonitoringCommunicationCommand = null;
        public ICommand StopMobilityMonitoringCommunicationCommand
        {
            get
            {
                if (_StopMobilityMonitoringCommunicationCommand == null)
                    _StopMobilityMonitoringCommunicationCommand = new RelayCommand
                        ((p) =>
                        {
                            StopMobilityMonitoringCommunication();
                        });
                return _StopMobilityMonitoringCommunicationCommand;
            }
        }
        private async void StopMobilityMonitoringCommunication()
        {
            if (IsBusy)
                throw new System.Exception("StopMobilityMonitoringCommunication: already busy!");
            IsBusy = true;
            try
            {
                // Same shape as the start operation: on success nothing local changes, and only a
                // failure is shown.
                await ServerConnection.StopMobilityMonitoringCommunication();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("StopMobilityMonitoringCommunication failed with the following error:" + Environment.NewLine + ex.Message, "Error"
                    , MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private RelayCommand _TestMobilityMonitoringDataConnectionStringCommand = null;
        public ICommand TestMobilityMonitoringDataConnectionStringCommand
        {
            get
            {
                if (_TestMobilityMonitoringDataConnectionStringCommand == null)
                    _TestMobilityMonitoringDataConnectionStringCommand = new RelayCommand
                        ((p) =>
                        {
                            // Tests the current property value, even if it has not yet been
                            // written into the document or sent to the server.
                            TestConnectionString(MobilityMonitoringDataConnection);
                        });
                return _TestMobilityMonitoringDataConnectionStringCommand;
            }
        }

        private RelayCommand _TestServerStatisticsDataConnectionStringCommand = null;
        public ICommand TestServerStatisticsDataConnectionStringCommand
        {
            get
            {
                if (_TestServerStatisticsDataConnectionStringCommand == null)
                    _TestServerStatisticsDataConnectionStringCommand = new RelayCommand
                        ((p) =>
                        {
                            TestConnectionString(ServerStatisticsDataConnection);
                        });
                return _TestServerStatisticsDataConnectionStringCommand;
            }
        }
        /// <summary>
        /// Three outcomes: a null message means the server accepted the string, a non-null one is
        /// the database error it reported, and an exception means the request itself failed.
        /// </summary>
        private async void TestConnectionString(String connectionString)
        {
            if (IsBusy)
                throw new System.Exception("TestConnectionString: already busy!");
            IsBusy = true;
            try
            {
                String errorMessage = await ServerConnection.TestDBConnectionString(connectionString);
                if (errorMessage == null)
                    MessageBox.Show("Test successful!", "Test Connection String", MessageBoxButton.OK
                        , MessageBoxImage.Asterisk);
                else
                    MessageBox.Show("Connection to database failed with the following error:" + Environment.NewLine + errorMessage
                        , "Test Connection String", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("TestDBConnectionString failed with the following error:" + Environment.NewLine + ex.Message, "Error"
                    , MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private RelayCommand _AddNewTinyMeshNetCommand = null;
        public ICommand AddNewTinyMeshNetCommand
        {
            get
            {
                if (_AddNewTinyMeshNetCommand == null)
                    _AddNewTinyMeshNetCommand = new RelayCommand
                        ((p) =>
                        {
                            AddNewTinyMeshNet();
                        });
                return _AddNewTinyMeshNetCommand;
            }
        }
        private void AddNewTinyMeshNet()
        {
            // Subnets is created under the Settings root on first use; SettingsXmlElement is
            // always set, because every document held here has a root.
            if (SubnetsXmlElement == null)
            {
                SubnetsXmlElement = new XElement("Subnets");
                SettingsXmlElement.Add(SubnetsXmlElement);
            }

            XElement TinyMeshNetElement = new XElement("TinyMeshNet");
            SubnetsXmlElement.Add(TinyMeshNetElement);
            // The new element and its view model are linked by reference, and writeXmlDoc keeps
            // only the TinyMeshNet elements that some view model still points to.
            AddTinyMeshNet(new TinyMeshNetVM(this, TinyMeshNetElement));
        }

        protected override void OnConnected()
        {
            // The base handling runs first, then the configuration is read so the fields show what
            // the server holds.
            base.OnConnected();

            // Get the initial configuration from the Wireless Server when we connect
            ReadServerConfiguration();
        }

        protected override void OnConnectionErrorMessage(Exception ex)
        {
            base.OnConnectionErrorMessage(ex);
            // Adds a visible message box after the base class has handled the error.
            MessageBox.Show(ex.Message, "Connection Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        private ReadOnlyObservableCollection<TinyMeshNetVM> _ReadOnlyTinyMeshNets;
        /// <summary>
        /// Read-only wrapper created once over the internal collection, so additions and removals
        /// made through AddTinyMeshNet and RemoveTinyMeshNet show up in it.
        /// </summary>
        public ReadOnlyObservableCollection<TinyMeshNetVM> TinyMeshNets
        {
            get
            {
                if (_ReadOnlyTinyMeshNets == null)
                    _ReadOnlyTinyMeshNets = new ReadOnlyObservableCollection<TinyMeshNetVM>(InternalTinyMeshNets);
                return _ReadOnlyTinyMeshNets;
            }
        }
        
        private readonly ObservableCollection<TinyMeshNetVM> _TinyMeshNets = new ObservableCollection<TinyMeshNetVM>();
        private ObservableCollection<TinyMeshNetVM> InternalTinyMeshNets
        {
            get
            {
                return _TinyMeshNets;
            }
        }

        public void AddTinyMeshNet(TinyMeshNetVM subnet)
        {
            InternalTinyMeshNets.Add(subnet);
        }

        /// <summary>
        /// Removes only the view model. Its XML element stays in the document until the next
        /// writeXmlDoc prunes elements that no view model references.
        /// </summary>
        public void RemoveTinyMeshNet(TinyMeshNetVM subnet)
        {
            InternalTinyMeshNets.Remove(subnet);
        }

        private void updateXmlDoc(String configuration)
        {
            try
            {
                // PreserveWhitespace keeps the source's whitespace text nodes in the document.
                XDocument xmlDoc = XDocument.Parse(configuration, LoadOptions.PreserveWhitespace);
                // A missing root is handled like a parse failure.
                if (xmlDoc.Root == null)
                    throw new Exception();
                ConfigXmlDoc = xmlDoc;
            }
            catch (Exception)
            {
                // When a document already exists the failure is ignored and that document stays.
                // Only the constructor's first call reaches the branch that builds a new one.
                if (ConfigXmlDoc == null)
                {
                    XDocument configXmlDoc = new XDocument();
                    configXmlDoc.Declaration = new XDeclaration("1.0", "utf-8", "yes");
                    configXmlDoc.Add(new XElement("Settings"));
                    ConfigXmlDoc = configXmlDoc;
                }
            }
            // Runs in every case, so the text always matches whichever document was kept,
            // including after a failed parse of user text.
            updateConfigDocText();
        }

        private void updateConfigDocText()
        {
            // Serializes with indentation through an XmlTextWriter into memory, then reads the
            // bytes back as a string.
            using (MemoryStream memoryStream = new MemoryStream())
            using (XmlTextWriter textWriter = new XmlTextWriter(memoryStream, Encoding.UTF8))
            {
                textWriter.Formatting = Formatting.Indented;
                ConfigXmlDoc.Save(textWriter);
                // The writer buffers, so without this flush the stream could still be empty or
                // incomplete when read.
                textWriter.Flush();
                using (StreamReader streamReader = new StreamReader(memoryStream))
                {
                    // Writing left the position at the end; reading from there would return an
                    // empty string.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    ConfigXmlDocText = streamReader.ReadToEnd();
                }
            }
        }

        private void parseXmlDoc()
        {
            // Never null here, because every document assigned to ConfigXmlDoc has a root.
            SettingsXmlElement = ConfigXmlDoc.Root;

            // Application may be absent; reading an attribute from a null element throws, and that
            // throw is caught below just like a missing attribute.
            ApplicationXmlElement = SettingsXmlElement.Element("Application");
            try
            {
                ServerInstanceID = ApplicationXmlElement.Attribute("ServerInstanceID").Value;
            }
            catch (Exception)
            {
                ServerInstanceID = null;
            }

            try
            {
                // For example "3600" gives 3600, while "-5" or "abc" throw and give null.
                UpdateCheckInterval = UInt32.Parse(ApplicationXmlElement.Attribute("UpdateCheckInterval").Value);
            }
            catch (Exception)
            {
                UpdateCheckInterval = null;
            }

            try
            {
                ControlInterfacePort = UInt16.Parse(ApplicationXmlElement.Attribute("ControlInterfacePort").Value);
            }
            catch (Exception)
            {
                ControlInterfacePort = null;
            }


            // Database gets the same treatment as Application: a missing element or attribute ends
            // up as null.
            DatabaseXmlElement = SettingsXmlElement.Element("Database");

            try
            {
                MobilityMonitoringDataConnection = DatabaseXmlElement.Attribute("MobilityMonitoringDataConnection").Value;
            }
            catch (Exception)
            {
                MobilityMonitoringDataConnection = null;
            }

            try
            {
                ServerStatisticsDataConnection = DatabaseXmlElement.Attribute("ServerStatisticsDataConnection").Value;
            }
            catch (Exception)
            {
                ServerStatisticsDataConnection = null;
            }

            try
            {
                // Boolean.Parse accepts "true" or "False" in any letter case; "1" or "yes" throws
                // and gives null.
                EnableTransactionStatistics = Boolean.Parse(DatabaseXmlElement.Attribute("EnableTransactionStatistics").Value);
            }
            catch (Exception)
            {
                EnableTransactionStatistics = null;
            }


            // Rebuilt from scratch on every parse, because the old view models are bound to
            // elements of the previous document.
            InternalTinyMeshNets.Clear();
            SubnetsXmlElement = SettingsXmlElement.Element("Subnets");
            if (SubnetsXmlElement != null)
                foreach (XElement TinyMeshNetElement in SubnetsXmlElement.Elements("TinyMeshNet"))
                    AddTinyMeshNet(new TinyMeshNetVM(this, TinyMeshNetElement));
        }

        private void writeXmlDoc()
        {
            // For example, a port of 8080 is written as "8080", and null removes the attribute.
            updateApplicationElement("UpdateCheckInterval", UpdateCheckInterval.HasValue ? UpdateCheckInterval.ToString() : null);
            updateApplicationElement("ControlInterfacePort", ControlInterfacePort.HasValue ? ControlInterfacePort.ToString() : null);

            updateDatabaseElement("MobilityMonitoringDataConnection", MobilityMonitoringDataConnection);
            updateDatabaseElement("ServerStatisticsDataConnection", ServerStatisticsDataConnection);
            // A bool? with a value prints as "True" or "False", which Boolean.Parse reads back.
            updateDatabaseElement("EnableTransactionStatistics", EnableTransactionStatistics.HasValue ? EnableTransactionStatistics.ToString() : null);

            // Each view model first writes its own values into the element it is bound to.
            foreach (TinyMeshNetVM tinyMeshNet in TinyMeshNets)
                tinyMeshNet.writeXmlElement();

            if (SubnetsXmlElement != null)
            {
                // Remove any xml TinyMeshNet elements that don't have a TinyMeshNet View Model
                List<XElement> removeList = new List<XElement>();
                // Matches are collected first, because removing elements while Elements() is being
                // enumerated lazily would disturb that enumeration.
                foreach (XElement tinyMeshNetElement in SubnetsXmlElement.Elements("TinyMeshNet"))
                    if (TinyMeshNets.Count(tmn => tmn.TinyMeshNetXmlElement == tinyMeshNetElement) == 0)
                        removeList.Add(tinyMeshNetElement);
                foreach (XElement tinyMeshNetElement in removeList)
                    tinyMeshNetElement.Remove();
            }

            // Keeps the XML tab text in step with the document that was just updated.
            updateConfigDocText();
        }

        /// <summary>
        /// A null value removes the attribute, but only if the element exists. A non-null value
        /// creates Application under the Settings root when it is missing; SetAttributeValue with
        /// null removes an attribute.
        /// </summary>
        private void updateApplicationElement(String attribute, String value)
        {
            if (value == null) // Remove attribute
            {
                if (ApplicationXmlElement != null)
                    ApplicationXmlElement.SetAttributeValue(attribute, null);
            }
            else // Replace attribute
            {
                if (ApplicationXmlElement == null)
                {
                    ApplicationXmlElement = new XElement("Application");
                    SettingsXmlElement.Add(ApplicationXmlElement);
                }
                ApplicationXmlElement.SetAttributeValue(attribute, value);
            }
        }

        /// <summary>
        /// Same rules as updateApplicationElement, applied to the Database element.
        /// </summary>
        private void updateDatabaseElement(String attribute, String value)
        {
            if (value == null) // Remove attribute
            {
                if (DatabaseXmlElement != null)
                    DatabaseXmlElement.SetAttributeValue(attribute, null);
            }
            else // Replace attribute
            {
                if (DatabaseXmlElement == null)
                {
                    DatabaseXmlElement = new XElement("Database");
                    SettingsXmlElement.Add(DatabaseXmlElement);
                }
                DatabaseXmlElement.SetAttributeValue(attribute, value);
            }
        }

        /// <summary>
        /// Polls forever on the context that created this object. It waits first, so each round
        /// starts about two seconds after the previous one finished, plus the time the requests
        /// take.
        /// </summary>
        private async System.Threading.Tasks.Task DashboardValuesRefreshTask()
        {
            while (true)
            {
                await System.Threading.Tasks.Task.Delay(2000);

                if (ServerConnection != null)
                {
                    ServerVersionString = "wait...";
                    try
                    {
                        WirelessServerVersion version = await ServerConnection.GetServerVersion();
                        // For example, 2, 1, 7 and "beta" give "2.1.7 (beta)".
                        ServerVersionString = String.Format("{0}.{1}.{2} ({3})", version.MajorVersion, version.MinorVersion, version.Revision, version.VersionString);
                    }
                    catch (Exception)
                    {
                        ServerVersionString = "?";
                        // A failure of either request is treated as a lost connection.
                        Disconnect();
                    }
                }
                else
                    ServerVersionString = "?";

                // Checked again rather than reused, because the connection can change while the
                // first request is being awaited.
                if (ServerConnection != null)
                {
                    NumberOfOnlineDevicesString = "wait...";
                    try
                    {
                        IReadOnlyCollection<OnlineDevice> onlineDevices = await ServerConnection.GetOnlineDevices();
                        NumberOfOnlineDevicesString = onlineDevices.Count.ToString();
                    }
                    catch (Exception)
                    {
                        NumberOfOnlineDevicesString = "?";
                        Disconnect();
                    }
                }
                else
                    NumberOfOnlineDevicesString = "?";
            }
        }

        /// <summary>
        /// StringWriter that reports UTF-8 as its encoding, so an XML writer over it declares utf-8
        /// instead of the UTF-16 a plain StringWriter reports.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }
    }
}
