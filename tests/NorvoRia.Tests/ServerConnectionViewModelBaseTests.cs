using System;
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
	}
}
