/*
 * Backs the main window. It owns the graph, wires it to the window's graph area with a fixed
 * layout setup, and exposes commands for discovery, relayout, cancel and ping. Discovery clears
 * the graph and adds the online devices from the server connection. It then asks one unobserved
 * device at a time for its packet path and turns the hops into edges, until none remain or the
 * user cancels. Ping resolves a typed address or name, requests that device's path and merges it
 * into the same graph. vertexMap is the address-to-vertex index that the hop code in both consults
 * before adding a vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using NorvoRia.Data_Objects;

using GraphX.Controls;

using WelvaLioServerToolsBase.MVVM;
using WelvaLioServerToolsBase.Utils;
using WelvaLioServerToolsBase.ViewModel_Base;

using TinyMeshVisualizer.Graph_Classes;

namespace TinyMeshVisualizer.ViewModel
{
    class MainWindowViewModel : ServerConnectionViewModelBase
    {
        /// <summary>
        /// Maps each network address to its vertex and is kept in step with graph. It is cleared
        /// only at the start of a refresh, together with the graph.
        /// </summary>
        private readonly Dictionary<uint, TinyMeshDeviceVertex> vertexMap = new Dictionary<uint, TinyMeshDeviceVertex>();

        private readonly MainWindow mainWindow;
        /// <summary>
        /// This single graph instance is reused for the window's lifetime. Refresh clears it
        /// instead of replacing it, so the logic core assigned below keeps pointing at the same
        /// object.
        /// </summary>
        private readonly TinyMeshGraph graph;

        public MainWindowViewModel(MainWindow mainWindow) : base()
        {
            this.mainWindow = mainWindow;

            // create graph instance
            this.graph = new TinyMeshGraph();

            // setup and assign graph logic core
            var graphLogic = new TinyMeshGraphLogic();
            graphLogic.Graph = graph;
            // KK layout is capped at 100 iterations. FSA overlap removal keeps 50-unit horizontal
            // and vertical gaps, and edges are routed with PathFinder.
            graphLogic.DefaultLayoutAlgorithm = GraphX.LayoutAlgorithmTypeEnum.KK;
            graphLogic.DefaultLayoutAlgorithmParams = graphLogic.AlgorithmFactory.CreateLayoutParameters(
                GraphX.LayoutAlgorithmTypeEnum.KK);
            (graphLogic.DefaultLayoutAlgorithmParams as GraphX.GraphSharp.Algorithms.Layout.Simple.FDP.KKLayoutParameters
                ).MaxIterations = 100;
            graphLogic.DefaultOverlapRemovalAlgorithm = GraphX.OverlapRemovalAlgorithmTypeEnum.FSA;
            graphLogic.DefaultOverlapRemovalAlgorithmParams = graphLogic.AlgorithmFactory
                .CreateOverlapRemovalParameters(GraphX.OverlapRemovalAlgorithmTypeEnum.FSA);
            (graphLogic.DefaultOverlapRemovalAlgorithmParams as GraphX.GraphSharp.Algorithms.OverlapRemoval
                .OverlapRemovalParameters).HorizontalGap = 50f;
            (graphLogic.DefaultOverlapRemovalAlgorithmParams as GraphX.GraphSharp.Algorithms.OverlapRemoval
                .OverlapRemovalParameters).VerticalGap = 50f;
            graphLogic.DefaultEdgeRoutingAlgorithm = GraphX.EdgeRoutingAlgorithmTypeEnum.PathFinder;
            // Layout is computed synchronously, so each GenerateGraph call has positioned the
            // vertices before the ZoomToFill that follows it.
            graphLogic.AsyncAlgorithmCompute = false;
            mainWindow.getGraphArea().LogicCore = graphLogic;
        }

        #region Refresh / Layout

        private RelayCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                // The command is created on the first read and then cached. The same pattern is
                // used for every command below.
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(p => Refresh(), null);
                }
                return _RefreshCommand;
            }
        }

        /// <summary>
        /// Refreshes the TinyMesh network visualization.
        /// </summary>
        private void Refresh()
        {
            // RefreshTask is started and handed to TaskHelper.HandleExceptions with a label naming
            // this method. Refresh itself returns without awaiting it.
            TaskHelper.HandleExceptions(RefreshTask(), nameof(MainWindowViewModel) + "." + "Refresh");
        }

        private async Task RefreshTask()
        {
            this.BusyTitle = "Analyzing TinyMesh Network";
            this.BusyText = "Retreiving online devices";
            // The cancel flag is reset before IsBusy is set. Otherwise a cancel left over from an
            // earlier run would end this loop at once.
            this.BusyCancelled = false;
            this.IsBusy = true;

            try
            {
                // define random number generator
                var rng = new Random();

                // clear graph
                graph.Clear();
                // The map is cleared along with the graph. Stale entries would otherwise point at
                // vertices no longer in graph, and hops would attach edges to them.
                vertexMap.Clear();
                // Regenerates the now-empty graph, so the previous drawing disappears before
                // devices are fetched.
                mainWindow.getGraphArea().GenerateGraph(generateAllEdges: true,
                                                        useAnimation: true,
                                                        positionNodes: true);
                // Records, for each known address, whether its path has been learned. Only devices
                // reported online start as false, so only they can ever be picked as a path
                // source.
                var vertexObserved = new Dictionary<uint, bool>();

                // get online devices from gateway
                var onlineDevices = await ServerConnection.GetOnlineDevices();
                foreach (var device in onlineDevices)
                {
                    var vertex = new TinyMeshDeviceVertex(device.NetworkAddress, device.DeviceName.ToString());
                    vertexMap[device.NetworkAddress] = vertex;
                    vertexObserved[device.NetworkAddress] = false;
                    graph.AddVertex(vertex);
                }
                mainWindow.getGraphArea().GenerateGraph(true, true, true);
                mainWindow.getZoomControl().ZoomToFill();

                // Each pass handles one source device. BusyCancelled is checked only between
                // passes, so a cancel takes effect after the current request and delay finish.
                while (!BusyCancelled)
                {
                    // A device whose path request fails is marked observed in the catch, so it is
                    // not asked again.
                    uint sourceAddress = 0;
                    try
                    {
                        // unknown devices left?
                        var unobservedDevices = vertexObserved.Where(kvp => !kvp.Value).ToArray();
                        // An empty set means every tracked device is observed, which is the normal
                        // end of discovery.
                        if (unobservedDevices.Length == 0)
                        {
                            break;
                        }
                        // For example, with 10 devices in the map and 4 unobserved, the text reads
                        // "4 of 10 devices left". The total grows as unknown relays are added.
                        BusyText = $"{unobservedDevices.Length} of {vertexMap.Count} devices left";

                        // get path to random device
                        sourceAddress = unobservedDevices[rng.Next(0, unobservedDevices.Length)].Key;
                        // The source was picked at random among the unobserved devices; Next's
                        // upper bound is exclusive, so any index can be chosen. sourceAddress is
                        // set before this await so the catch can flag it.
                        var path = await ServerConnection.GetTinyMeshPacketPath(sourceAddress, false);
                        // Hop i links the previous node to path[i], where the previous node is the
                        // source when i is 0. The edge takes the RSSI reported for path[i].
                        // Example: source 5 with path UIDs [7, 2] yields edges 5→7 and 7→2.
                        for (var i = 0; i < path.Count; ++i)
                        {
                            // Relays seen only inside a path are added unnamed and flagged
                            // observed at once, so they are never chosen as a source.
                            if (!vertexMap.ContainsKey(path[i].UID))
                            {
                                // add unknown device
                                var vertex = new TinyMeshDeviceVertex(path[i].UID, "");
                                vertexMap[path[i].UID] = vertex;
                                vertexObserved[path[i].UID] = true; // already / just observed
                                graph.AddVertex(vertex);
                            }

                            // add path hop
                            TinyMeshDeviceVertex fromVertex, toVertex;
                            if (i == 0)
                            {
                                fromVertex = vertexMap[sourceAddress];
                            }
                            else
                            {
                                fromVertex = vertexMap[path[i - 1].UID];
                            }
                            toVertex = vertexMap[path[i].UID];

                            TinyMeshLinkEdge edge = null;
                            // TryGetEdge looks in one direction only, so a hop seen the other way
                            // round gets its own edge. An existing edge in this direction just
                            // takes the latest RSSI.
                            if (graph.TryGetEdge(fromVertex, toVertex, out edge))
                            {
                               // just update RSSI
                               edge.RSSI = path[i].RSSI;
                            }
                            else
                            {
                               // add new edge
                               edge = new TinyMeshLinkEdge(fromVertex, toVertex, path[i].RSSI);
                               graph.AddEdge(edge);
                            }

                            // flag source device address as observed
                            // (i.e. it forwarded packets from upstream devices)
                            if (i == 0)
                            {
                                // Only the sending side of each hop is flagged. A known online
                                // device that appears only as the last path entry therefore stays
                                // unobserved and can still be picked as a source.
                                vertexObserved[sourceAddress] = true;
                            }
                            else
                            {
                                vertexObserved[path[i - 1].UID] = true;
                            }
                        }
                        // The graph is redrawn, labelled and fitted after every device, so it
                        // grows on screen one path at a time.
                        mainWindow.getGraphArea().GenerateGraph(true, true, true);
                        mainWindow.getGraphArea().ShowAllEdgesLabels(true);
                        mainWindow.getZoomControl().ZoomToFill();
                        // The 800 ms pause is awaited, so the UI thread stays free for Cancel.
                        await Task.Delay(800);
                    }
                    catch
                    {
                        // A failed request still flags the chosen device, so the loop moves on
                        // instead of asking it again. Hops already merged before the failure stay
                        // in the graph.
                        vertexObserved[sourceAddress] = true;
                    }
                }

            }
            finally
            {
                // This runs after a break, a cancel or an exception from the initial device fetch,
                // so the busy display is cleared in each case.
                this.IsBusy = false;
            }
        }

        #endregion // Refresh / Layout

        #region Busy Indicator

        private RelayCommand _RearrangeCommand;
        public ICommand RearrangeCommand
        {
            get
            {
                if (_RearrangeCommand == null)
                {
                    _RearrangeCommand = new RelayCommand(p => Rearrange(), null);
                }
                return _RearrangeCommand;
            }
        }

        /// <summary>
        /// Recalculates the TinyMesh network visualization layout.
        /// </summary>
        private void Rearrange()
        {
            // Only recomputes layout, labels and zoom over the current graph; nothing is fetched
            // from the server.
            mainWindow.getGraphArea().GenerateGraph(true, true, true);
            mainWindow.getGraphArea().ShowAllEdgesLabels(true);
            mainWindow.getZoomControl().ZoomToFill();
        }

        private RelayCommand _CancelBusyCommand;
        public ICommand CancelBusyCommand
        {
            get
            {
                if (_CancelBusyCommand == null)
                {
                    _CancelBusyCommand = new RelayCommand(p => CancelBusy(), null);
                }
                return _CancelBusyCommand;
            }
        }

        /// <summary>
        /// Cancels the network analysis loop, if there is one.
        /// </summary>
        private void CancelBusy()
        {
            // Only the flag is set. A path request already in progress in RefreshTask still
            // completes, and the loop stops before its next pass.
            BusyCancelled = true;
        }

        private bool _IsBusy;
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                // Change notification is raised only when the value actually differs. BusyTitle
                // and BusyText follow the same rule.
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    NotifyPropertyChanged("IsBusy");
                }
            }
        }

        private string _BusyTitle;
        public string BusyTitle
        {
            get
            {
                return _BusyTitle;
            }
            set
            {
                if (_BusyTitle != value)
                {
                    _BusyTitle = value;
                    NotifyPropertyChanged("BusyTitle");
                }
            }
        }

        private string _BusyText;
        public string BusyText
        {
            get
            {
                return _BusyText;
            }
            set
            {
                if (_BusyText != value)
                {
                    _BusyText = value;
                    NotifyPropertyChanged("BusyText");
                }
            }
        }

        /// <summary>
        /// A plain auto-property with no change notification. It is read only by the refresh loop,
        /// and refresh and ping both reset it before they start.
        /// </summary>
        public bool BusyCancelled { get; set; }


        #endregion // Busy Indicator

        #region Ping

        /// <summary>
        /// Text entered by the user, which parseAddress turns into an address when Ping runs.
        /// </summary>
        public string PingAddress { get; set; }

        private RelayCommand _PingCommand;
        public ICommand PingCommand
        {
            get
            {
                if (_PingCommand == null)
                {
                    _PingCommand = new RelayCommand(p => Ping(), null);
                }
                return _PingCommand;
            }
        }

        /// <summary>
        /// Performs a ping to the specified device.
        /// </summary>
        private void Ping()
        {
            TaskHelper.HandleExceptions(PingTask(), nameof(MainWindowViewModel) + "." + "Ping");
        }

        /// <summary>
        /// Calculates a device address based on the specified string. If the address can
        /// be parsed from the string, the function returns just the network address, otherwise
        /// the string is assumed to contain a device name (e.g. 090.01.0001), which is
        /// parsed into a full network address then.
        /// </summary>
        /// <param name="input"></param>
        private uint parseAddress(string input)
        {
            // try parsing as is
            uint result = 0;
            // A plain decimal string is used as is, e.g. "131095". Other non-null text is tried as
            // a three-part dotted name. Null falls straight through with result 0.
            if (!uint.TryParse(input, out result) && input != null)
            {
                // try parsing as input string
                var split = input.Split('.');
                // The name needs exactly three dot-separated numeric parts. "091.01.0023" parses
                // as 91, 1 and 23, since leading zeros are accepted.
                if (split.Length == 3)
                {
                    ushort driverTypeId = 0, driverVersion = 0;
                    uint serialNumber = 0;
                    if (ushort.TryParse(split[0], out driverTypeId) &&
                        ushort.TryParse(split[1], out driverVersion) &&
                        uint.TryParse(split[2], out serialNumber))
                    {
                        // Only these four prefixes are mapped, each with driver version 1. For example,
                        // "091.01.0023" gives 0x2_0000 + 23 = 131095. Any other prefix leaves the
                        // result at 0.
                        if (driverTypeId == 90 && driverVersion == 1)
                            result = 0x1_0000 + serialNumber;
                        else if (driverTypeId == 91 && driverVersion == 1)
                            result = 0x2_0000 + serialNumber;
                        else if (driverTypeId == 31 && driverVersion == 1)
                            result = 0x3_0000 + serialNumber;
                        else if (driverTypeId == 92 && driverVersion == 1)
                            result = 0x4_0000 + serialNumber;
                    }
                }
            }
            // 0 is the failure value. It results from null, text that does not parse, a prefix not
            // in the mapped list, and also the literal input "0".
            return result;
        }

        private async Task PingTask()
        {
            var networkAddress = parseAddress(PingAddress);

            // A zero address is rejected before any busy state is set, so no progress display
            // appears for invalid input.
            if (networkAddress == 0)
            {
                System.Windows.MessageBox.Show("Please enter a valid network address or a " +
                    "device name (e.g. 091.01.0023)!",
                    "Invalid Ping Address",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning);
                return;
            }

            BusyTitle = $"Pinging {PingAddress}";
            BusyText = $"Getting path from network address {networkAddress}";
            BusyCancelled = false;
            IsBusy = true;

            try
            {
                // If this request throws, nothing below runs, so no vertex is added for the pinged
                // device.
                var path = await ServerConnection.GetTinyMeshPacketPath(networkAddress, true);

                // add vertex for pinged device, if missing
                if (!vertexMap.ContainsKey(networkAddress))
                {
                    // A pinged device new to the map is labelled with the typed text plus
                    // "(pinged)". Relays found on the path get no name.
                    var vertex = new TinyMeshDeviceVertex(networkAddress, $"{PingAddress} (pinged)");
                    vertexMap[networkAddress] = vertex;
                    graph.AddVertex(vertex);
                }

                // iterate over path
                for (var i = 0; i < path.Count; ++i)
                {
                    // Ping adds relays to vertexMap only. The observed flags belong to
                    // RefreshTask, which rebuilds them on its next run.
                    if (!vertexMap.ContainsKey(path[i].UID))
                    {
                        // add unknown device
                        var vertex = new TinyMeshDeviceVertex(path[i].UID, "");
                        vertexMap[path[i].UID] = vertex;
                        graph.AddVertex(vertex);
                    }

                    // add path hop
                    TinyMeshDeviceVertex fromVertex, toVertex;
                    // The hops are chained as in refresh: the first edge starts at the pinged
                    // device, and each later one starts at the previous path entry.
                    if (i == 0)
                    {
                        // connect pinged vertex with first hop
                        fromVertex = vertexMap[networkAddress];
                    }
                    else
                    {
                        // connect to previous hop
                        fromVertex = vertexMap[path[i - 1].UID];
                    }
                    toVertex = vertexMap[path[i].UID];

                    TinyMeshLinkEdge edge = null;
                    // As in refresh, a hop in an existing direction only updates RSSI. A new
                    // direction gets a new edge.
                    if (graph.TryGetEdge(fromVertex, toVertex, out edge))
                    {
                        // just update RSSI
                        edge.RSSI = path[i].RSSI;
                    }
                    else
                    { 
                        // add new edge
                        edge = new TinyMeshLinkEdge(fromVertex, toVertex, path[i].RSSI);
                        graph.AddEdge(edge);
                    }
                }
                // Ping redraws only once, after the whole path has been merged.
                mainWindow.getGraphArea().GenerateGraph(true, true, true);
                mainWindow.getGraphArea().ShowAllEdgesLabels(true);
                mainWindow.getZoomControl().ZoomToFill();
            }
            catch(Exception)
            {
                // Any exception from the request or the graph update is reported as a missing path
                // response. The finally still clears IsBusy after the return.
                System.Windows.MessageBox.Show($"Did not receive a path response from device {PingAddress}!",
                    "Ping not successful",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Information);
                return;   
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion // Ping
    }
}
