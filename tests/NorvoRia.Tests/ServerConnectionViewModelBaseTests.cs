using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WelvaLioServerToolsBase.ViewModel_Base;
using WirelessServerStandIn;
using Xunit;

namespace NorvoRia.Tests
{
	/// <summary>Connect, disconnect and a refused connection through the view model's commands.</summary>
	public class ServerConnectionViewModelBaseTests
	{
		private class ViewModel : ServerConnectionViewModelBase
		{
			public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
			public ServerConnection ConnectionOnConnected;
			public Exception Error;

			protected override void OnConnected()
			{
				ConnectionOnConnected = ServerConnection;
				Done.Set();
			}

			protected override void OnConnectionErrorMessage(Exception ex)
			{
				Error = ex;
				Done.Set();
			}
		}

		[Theory]
		[InlineData("127.0.0.1:{0}")]
		[InlineData("localhost:{0}")]
		public void ConnectDisconnectAndRefused(string address)
		{
			var server = new WirelessServer(0);
			server.Start();
			var vm = new ViewModel { ServerAddress = string.Format(address, server.Port) };

			vm.ConnectDisconnectCommand.Execute(null);
			Assert.True(vm.Done.Wait(5000));
			Assert.Null(vm.Error);
			Assert.NotNull(vm.ConnectionOnConnected);
			Assert.Equal(ConnectionState.Connected, vm.ConnectionState);

			vm.DisconnectCommand.Execute(null);
			Assert.Equal(ConnectionState.Disconnected, vm.ConnectionState);

			server.Stop();
			vm.Done.Reset();
			vm.ConnectCommand.Execute(null);
			Assert.True(vm.Done.Wait(5000));
			Assert.IsAssignableFrom<SocketException>(vm.Error);
			Assert.Equal(ConnectionState.Disconnected, vm.ConnectionState);
		}

		/// <summary>Holds what a socket posts to the UI thread until the test runs it, as a busy UI thread does.</summary>
		private class QueuedContext : SynchronizationContext
		{
			public readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();

			public override void Post(SendOrPostCallback d, object state)
			{
				Posted.Add(() => d(state));
			}
		}

		[Fact] // Disconnect pressed before the UI thread ran the connect's completion: it neither connects nor reports an error
		public void ConnectCompletingAfterDisconnectIsIgnored()
		{
			var server = new WirelessServer(0);
			server.Start();
			var vm = new ViewModel { ServerAddress = "localhost:" + server.Port };
			var context = new QueuedContext();
			SynchronizationContext.SetSynchronizationContext(context);
			try
			{
				vm.ConnectCommand.Execute(null);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(null);
			}

			Action completion;
			Assert.True(context.Posted.TryTake(out completion, 5000));
			vm.DisconnectCommand.Execute(null);
			completion();
			Assert.Null(vm.Error);
			Assert.Null(vm.ConnectionOnConnected);
			Assert.Equal(ConnectionState.Disconnected, vm.ConnectionState);
			server.Stop();
		}
	}
}
