using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using SyriTix.View_Models;
using SyriTix.Windows;
using WirelessServerStandIn;
using Xunit;

namespace SyriTix.Tests
{
    /// <summary>The main window's view model as the window drives it (one class: MessageBox records are shared).</summary>
    public class MainWindowVMTests
    {
        private static void WaitFor(Func<bool> condition)
        {
            Assert.True(SpinWait.SpinUntil(condition, 10000));
        }

        [Fact] // J1, J5
        public void StartsEmptyAndXmlTabKeepsFormAndTextInSync()
        {
            var window = new MainWindow();
            var vm = new MainWindowVM(window);
            Assert.Contains("<Settings />", vm.ConfigXmlDocText);

            vm.ControlInterfacePort = 4456;
            vm.EnableTransactionStatistics = true;
            vm.SelectedTabItem = window.tiXmlView;
            XElement application = XDocument.Parse(vm.ConfigXmlDocText).Root.Element("Application");
            Assert.Equal("4456", (string)application.Attribute("ControlInterfacePort"));

            // Edited text replaces the fields on leaving the tab; a port out of range becomes null.
            vm.ConfigXmlDocText = vm.ConfigXmlDocText.Replace("4456", "70000")
                .Replace("</Settings>", "<Subnets><TinyMeshNet SystemID=\"7\" /></Subnets></Settings>");
            vm.SelectedTabItem = window.tiGeneralSettings;
            Assert.Null(vm.ControlInterfacePort);
            Assert.True(vm.EnableTransactionStatistics);
            Assert.Equal(7u, vm.TinyMeshNets.Single().SystemID);

            // Malformed text is dropped and the document kept.
            vm.SelectedTabItem = window.tiXmlView;
            vm.ConfigXmlDocText = "<Settings";
            vm.SelectedTabItem = window.tiGeneralSettings;
            Assert.Contains("SystemID=\"7\"", vm.ConfigXmlDocText);
            Assert.Single(vm.TinyMeshNets);
        }

        [Fact] // J8, and J9's last step (a found module added as an interface)
        public void AddAndRemoveNetworksAndInterfaces()
        {
            var window = new MainWindow();
            var vm = new MainWindowVM(window);
            vm.AddNewTinyMeshNetCommand.Execute(null);
            vm.AddNewTinyMeshNetCommand.Execute(null);
            TinyMeshNetVM net = vm.TinyMeshNets[0];
            net.SystemID = 5;
            net.AddNewEthernetInterfaceCommand.Execute(null);
            net.AddNewComPortInterfaceCommand.Execute(null);
            ((TinyMeshComPortInterfaceVM)net.Interfaces[1]).ComPort = "COM4";
            EthernetInterfaceFinderWindow.Pick = Tuple.Create(IPAddress.Parse("192.168.1.50"), "00:08:DC:00:00:01");
            net.FindInterfacesCommand.Execute(null);
            net.Interfaces[0].RemoveInterfaceCommand.Execute(null);
            vm.TinyMeshNets[1].RemoveTinyMeshNetCommand.Execute(null);

            vm.SelectedTabItem = window.tiXmlView;
            XElement tinyMeshNet = XDocument.Parse(vm.ConfigXmlDocText).Root.Element("Subnets").Elements("TinyMeshNet").Single();
            Assert.Equal("5", (string)tinyMeshNet.Attribute("SystemID"));
            XElement[] interfaces = tinyMeshNet.Elements().ToArray();
            Assert.Equal(new[] { "ComPortInterface", "EthernetInterface" }, interfaces.Select(e => e.Name.LocalName));
            Assert.Equal("COM4", (string)interfaces[0].Attribute("ComPort"));
            Assert.Equal("MAC Address: 00:08:DC:00:00:01", (string)interfaces[1].Attribute("Name"));
            Assert.Equal("192.168.1.50", (string)interfaces[1].Attribute("IPAddress"));
        }

        [Fact] // J2, J3, J4, J6, J7 against the wireless server stand-in
        public void ConnectReadsDashboardWritesAndCommands()
        {
            var server = new WirelessServer(0);
            server.Start();
            try
            {
                MessageBox.Shown.Clear();
                var vm = new MainWindowVM(new MainWindow()) { ServerAddress = "127.0.0.1:" + server.Port };
                vm.ConnectCommand.Execute(null);
                WaitFor(() => vm.TinyMeshNets.Count == 1 && !vm.IsBusy);
                Assert.Equal((ushort)4455, vm.ControlInterfacePort);
                Assert.Equal(2, vm.TinyMeshNets[0].Interfaces.Count);

                WaitFor(() => vm.NumberOfOnlineDevicesString == "3" && vm.ServerVersionString == "1.0.0 (stand-in)");

                vm.ControlInterfacePort = 4456;
                vm.WriteServerConfigurationCommand.Execute(null);
                WaitFor(() => !vm.IsBusy);
                Assert.Contains("ControlInterfacePort=\"4456\"", server.Configuration);
                Assert.Contains("A complete restart of the Wireless Server is required for the new settings to take effect.", MessageBox.Shown);

                vm.StartMobilityMonitoringCommunicationCommand.Execute(null);
                WaitFor(() => !vm.IsBusy);
                Assert.True(server.MobilityMonitoringCommunicationStarted);
                vm.StopMobilityMonitoringCommunicationCommand.Execute(null);
                WaitFor(() => !vm.IsBusy);
                Assert.False(server.MobilityMonitoringCommunicationStarted);

                vm.MobilityMonitoringDataConnection = "not a connection string";
                vm.TestMobilityMonitoringDataConnectionStringCommand.Execute(null);
                WaitFor(() => !vm.IsBusy);
                Assert.StartsWith("Connection to database failed", MessageBox.Shown.Last());
                Assert.Equal(1, MessageBox.Shown.Count(m => m.Contains("failed")));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
