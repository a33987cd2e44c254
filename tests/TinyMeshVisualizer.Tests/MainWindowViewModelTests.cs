using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using TinyMeshVisualizer.ViewModel;
using WelvaLioServerToolsBase.ViewModel_Base;
using WirelessServerStandIn;
using Xunit;

namespace TinyMeshVisualizer.Tests
{
    /// <summary>Refresh through the view model's command against the wireless-server stand-in.</summary>
    public class MainWindowViewModelTests
    {
        /// <summary>Runs what is posted to it one at a time on its own thread, as the UI thread does, and keeps the longest run.</summary>
        private class UiThreadContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();
            public TimeSpan LongestRun;

            public UiThreadContext()
            {
                new Thread(Run) { IsBackground = true }.Start();
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                posted.Add(() => d(state));
            }

            private void Run()
            {
                SetSynchronizationContext(this);
                foreach (var callback in posted.GetConsumingEnumerable())
                {
                    var watch = Stopwatch.StartNew();
                    try
                    {
                        callback();
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        // Refresh hands its started task to TaskHelper.HandleExceptions, whose message box
                        // types are WPF's, which Mono lacks.
                    }
                    if (watch.Elapsed > LongestRun)
                        LongestRun = watch.Elapsed;
                }
            }
        }

        private static MainWindowViewModel Connect(WirelessServer server, MainWindow window, ManualResetEventSlim refreshDone)
        {
            server.Start();
            var vm = new MainWindowViewModel(window) { ServerAddress = "127.0.0.1:" + server.Port };
            vm.ConnectCommand.Execute(null);
            Assert.True(SpinWait.SpinUntil(() => vm.ConnectionState == ConnectionState.Connected, 5000));
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(vm.IsBusy) && !vm.IsBusy)
                    refreshDone.Set();
            };
            return vm;
        }

        [Fact] // the pause between path requests leaves the UI thread free
        public void Refresh_DrawsEveryHopToTheGateway_WithoutBlockingTheUiThread()
        {
            var server = new WirelessServer(0);
            var window = new MainWindow();
            var done = new ManualResetEventSlim();
            var vm = Connect(server, window, done);
            var ui = new UiThreadContext();
            try
            {
                ui.Post(_ => vm.RefreshCommand.Execute(null), null);

                Assert.True(done.Wait(15000));
                var graph = window.getGraphArea().LogicCore.Graph;
                Assert.Equal(4, graph.VertexCount); // the three devices and the gateway
                Assert.Equal(3, graph.EdgeCount);
                Assert.True(ui.LongestRun < TimeSpan.FromMilliseconds(400), "UI thread blocked for " + ui.LongestRun);
            }
            finally
            {
                vm.BusyCancelled = true;
                server.Stop();
            }
        }

        [Fact] // the connection is lost during Refresh: each failed path request ends that device's turn
        public void Refresh_EndsWhenThePathRequestsFail()
        {
            var server = new WirelessServer(0);
            var window = new MainWindow();
            var done = new ManualResetEventSlim();
            var vm = Connect(server, window, done);
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(vm.BusyText) && vm.BusyText.EndsWith("devices left"))
                    vm.DisconnectCommand.Execute(null);
            };
            var ui = new UiThreadContext();
            try
            {
                ui.Post(_ => vm.RefreshCommand.Execute(null), null);

                Assert.True(done.Wait(10000));
                var graph = window.getGraphArea().LogicCore.Graph;
                Assert.Equal(3, graph.VertexCount);
                Assert.Equal(0, graph.EdgeCount);
            }
            finally
            {
                vm.BusyCancelled = true;
                server.Stop();
            }
        }
    }
}
