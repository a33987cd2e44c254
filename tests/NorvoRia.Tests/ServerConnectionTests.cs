using NorvoRia.Communication;
using NorvoRia.Packets;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using WirelessServerStandIn;
using Xunit;

namespace NorvoRia.Tests
{
	/// <summary>The calls of ServerConnection against the wireless-server stand-in on loopback.</summary>
	public class ServerConnectionTests : IDisposable
	{
		static ServerConnectionTests()
		{
			// PacketConnection blocks one pool thread per connection in Receive.
			ThreadPool.SetMinThreads(32, 32);
		}

		private readonly WirelessServer server = new WirelessServer(0);
		private readonly Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
		private readonly ServerConnection connection;

		public ServerConnectionTests()
		{
			server.Start();
			socket.Connect(IPAddress.Loopback, server.Port);
			connection = new ServerConnection(socket);
		}

		public void Dispose()
		{
			socket.Close();
			server.Stop();
		}

		[Fact]
		public void HeaderLayout()
		{
			TxPacket request = new TxPacket(ClientToServerMessageType.GetTinyMeshPacketPath);
			request.TransactionId = 0x01020304;
			request.appendUInt32(0x40007);
			request.appendBool(false);
			// u16 message type, u32 transaction id, u8 error code, u32 payload size; little-endian
			Assert.Equal(new byte[] { 0x04, 0x00, 0x04, 0x03, 0x02, 0x01, 0x00, 0x05, 0x00, 0x00, 0x00 }, request.getHeader());
		}

		[Fact]
		public async Task ServerVersionAndOnlineDevices()
		{
			var version = await connection.GetServerVersion();
			Assert.Equal("1.0.0 stand-in", $"{version.MajorVersion}.{version.MinorVersion}.{version.Revision} {version.VersionString}");

			var devices = await connection.GetOnlineDevices();
			Assert.Equal(new[] { "131095 091.01.0023", "65537 090.01.0001", "262151 092.01.0007" },
				devices.Select(d => d.NetworkAddress + " " + d.DeviceName).ToArray());
		}

		[Fact]
		public async Task MeshPathAndUnknownDeviceError()
		{
			var path = await connection.GetTinyMeshPacketPath(0x40007, false);
			Assert.Equal(new[] { "65537 -74", "131095 -61", "1 -48" }, path.Select(h => h.UID + " " + h.RSSI).ToArray());

			var ex = await Assert.ThrowsAsync<Exception>(() => connection.GetTinyMeshPacketPath(0x50001, false));
			Assert.Equal("The GetTinyMeshPacketPath transaction returned with a DeviceNotFound error.", ex.Message);
		}

		[Fact]
		public async Task ReadWriteAndTestServerConfiguration()
		{
			XDocument doc = XDocument.Parse(await connection.ReadServerConfiguration());
			XElement application = doc.Root.Element("Application");
			string instanceId = (string)application.Attribute("ServerInstanceID");
			Assert.NotNull(doc.Root.Element("Subnets").Element("TinyMeshNet").Element("EthernetInterface"));

			application.SetAttributeValue("ServerInstanceID", "other");
			application.SetAttributeValue("ControlInterfacePort", 4456);
			Tuple<bool, string> result = await connection.WriteServerConfiguration(true, doc.ToString());
			Assert.True(result.Item1); // a new control port requires a restart
			XElement held = XDocument.Parse(result.Item2).Root.Element("Application");
			Assert.Equal(instanceId, (string)held.Attribute("ServerInstanceID"));
			Assert.Equal("4456", (string)held.Attribute("ControlInterfacePort"));
			Assert.Equal(result.Item2, await connection.ReadServerConfiguration());

			Assert.False((await connection.WriteServerConfiguration(true, result.Item2)).Item1);
			Assert.NotEmpty(await connection.TestDBConnectionString("no connection string"));
		}

		[Fact]
		public async Task StartAndStopMobilityMonitoringCommunication()
		{
			await connection.StartMobilityMonitoringCommunication();
			Assert.True(server.MobilityMonitoringCommunicationStarted);
			await connection.StopMobilityMonitoringCommunication();
			Assert.False(server.MobilityMonitoringCommunicationStarted);
		}

		[Fact]
		public async Task NotificationReachesEvent()
		{
			var received = new TaskCompletionSource<string>();
			connection.IrregularPeriodicReportNotification += (s, e) => received.TrySetResult(e.DeviceName.ToString());
			await connection.GetServerVersion(); // the server has taken the client on
			server.SendNotification(92, 1, 7);
			Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(5000)));
			Assert.Equal("092.01.0007", await received.Task);
		}

		[Fact]
		public async Task SilentServerTimesOutAndWrongReplyIsUnexpected()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start(); // never accepts: the connection waits in the backlog unanswered
			using (var silent = new Socket(SocketType.Stream, ProtocolType.Tcp))
			{
				silent.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
				var ex = await Assert.ThrowsAsync<Exception>(() => new ServerConnection(silent).GetOnlineDevices());
				Assert.Equal("The GetOnlineDevices transaction timed out without a response.", ex.Message);
			}

			listener.Stop();

			// A server that answers a request with an empty message.
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var replier = Task.Run(() =>
			{
				using (Socket client = listener.AcceptSocket())
				{
					byte[] header = new byte[11];
					client.Receive(header);
					var reply = new TxPacket(CiMessageType.EmptyMessage) { TransactionId = new RxPacket(header).getTransactionId() };
					client.Send(reply.getHeader(), 11, SocketFlags.None);
					client.Receive(header);
				}
			});
			using (var wrong = new Socket(SocketType.Stream, ProtocolType.Tcp))
			{
				wrong.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
				var ex = await Assert.ThrowsAsync<Exception>(() => new ServerConnection(wrong).GetServerVersion());
				Assert.Equal("The GetServerVersion transaction received an unexpected response (message type 0).", ex.Message);
			}
			listener.Stop();
		}
	}
}
