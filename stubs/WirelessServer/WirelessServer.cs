// Stand-in for the wireless server, which is not part of this repository: a plain TCP server on
// 127.0.0.1 that answers every request of NorvoRia's ServerConnection from its own state (server
// configuration XML, mobility-monitoring flag, a small TinyMesh net of online devices with their
// hop paths, a version) and can send the IrregularPeriodicReportNotification. It uses NorvoRia's
// own packet classes for the wire format.
using NorvoRia.Packets;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace WirelessServerStandIn
{
	public class WirelessServer
	{
		/// <summary>Network address of the gateway every hop path ends at.</summary>
		public const uint GATEWAY_ADDRESS = 0x1;

		private class Device
		{
			public uint NetworkAddress;
			public ushort DriverTypeId, DriverVersion;
			public uint SerialNumber;
			public uint Parent;   // next hop toward the gateway
			public short RSSI;    // of the link to Parent, in dBm
		}

		// Addresses follow TinyMeshVisualizer's mapping of device names: 090.01.n = 0x1_0000 + n,
		// 091.01.n = 0x2_0000 + n, 092.01.n = 0x4_0000 + n.
		private readonly List<Device> devices = new List<Device>
		{
			new Device { NetworkAddress = 0x20017, DriverTypeId = 91, DriverVersion = 1, SerialNumber = 23, Parent = GATEWAY_ADDRESS, RSSI = -48 },
			new Device { NetworkAddress = 0x10001, DriverTypeId = 90, DriverVersion = 1, SerialNumber = 1, Parent = 0x20017, RSSI = -61 },
			new Device { NetworkAddress = 0x40007, DriverTypeId = 92, DriverVersion = 1, SerialNumber = 7, Parent = 0x10001, RSSI = -74 },
		};

		private static readonly string SEED_CONFIGURATION =
			new XDocument(new XElement("Settings",
				new XElement("Application",
					new XAttribute("ServerInstanceID", "3f2b6c1e-0d1a-4c1b-9a57-2a6f0e4b8d11"),
					new XAttribute("UpdateCheckInterval", 3600),
					new XAttribute("ControlInterfacePort", 4455)),
				new XElement("Database",
					new XAttribute("MobilityMonitoringDataConnection", "Data Source=127.0.0.1;Initial Catalog=MobilityMonitoring;Integrated Security=True"),
					new XAttribute("ServerStatisticsDataConnection", "Data Source=127.0.0.1;Initial Catalog=ServerStatistics;Integrated Security=True"),
					new XAttribute("EnableTransactionStatistics", false)),
				new XElement("Subnets",
					new XElement("TinyMeshNet",
						new XAttribute("SystemID", 1),
						new XAttribute("EnableTinyMeshStatistics", false),
						new XElement("EthernetInterface", new XAttribute("Name", "Gateway 1"), new XAttribute("IPAddress", "127.0.0.1"), new XAttribute("Port", 5000)),
						new XElement("ComPortInterface", new XAttribute("Name", "Gateway 2"), new XAttribute("ComPort", "COM3")))))).ToString();

		private readonly object stateLock = new object();
		private readonly List<Socket> clients = new List<Socket>();
		private readonly TcpListener listener;

		public string Configuration { get; private set; } = SEED_CONFIGURATION;
		public bool MobilityMonitoringCommunicationStarted { get; private set; }
		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		/// <summary>Port 0 picks a free port.</summary>
		public WirelessServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public void Start()
		{
			listener.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			lock (stateLock)
			{
				foreach (Socket client in clients)
					client.Close();
				clients.Clear();
			}
		}

		/// <summary>Sends an IrregularPeriodicReportNotification (transaction id 0) to every client.</summary>
		public void SendNotification(ushort driverTypeId, ushort driverVersion, uint serialNumber)
		{
			TxPacket notification = new TxPacket(CiMessageType.IrregularPeriodicReportNotification);
			notification.appendUInt16(driverTypeId);
			notification.appendUInt16(driverVersion);
			notification.appendUInt32(serialNumber);
			lock (stateLock)
			{
				foreach (Socket client in clients)
				{
					try
					{
						Send(client, notification);
					}
					catch (Exception)
					{
						// the client is going away; its loop drops it
					}
				}
			}
		}

		private void AcceptLoop()
		{
			try
			{
				while (true)
				{
					Socket client = listener.AcceptSocket();
					lock (stateLock)
						clients.Add(client);
					new Thread(() => ClientLoop(client)) { IsBackground = true }.Start();
				}
			}
			catch (Exception)
			{
				// the listener was stopped
			}
		}

		private void ClientLoop(Socket client)
		{
			try
			{
				while (true)
				{
					RxPacket request = new RxPacket(Receive(client, 11));
					request.setPayload(Receive(client, request.getPayloadSize()));
					// each transaction is answered on its own, so a slow one (a database test) holds up no other
					Task.Run(() =>
					{
						TxPacket reply = Answer(request);
						reply.TransactionId = request.getTransactionId();
						lock (stateLock)
						{
							try
							{
								Send(client, reply);
							}
							catch (Exception)
							{
								// the client went away; its loop drops it
							}
						}
					});
				}
			}
			catch (Exception)
			{
				// the client went away
			}
			lock (stateLock)
				clients.Remove(client);
			client.Close();
		}

		private static byte[] Receive(Socket client, int size)
		{
			byte[] buffer = new byte[size];
			for (int count = 0; count < size; )
			{
				int n = client.Receive(buffer, count, size - count, SocketFlags.None);
				if (n <= 0)
					throw new SocketException((int)SocketError.ConnectionReset);
				count += n;
			}
			return buffer;
		}

		private static void Send(Socket client, TxPacket packet)
		{
			client.Send(packet.getHeader(), 11, SocketFlags.None);
			client.Send(packet.getPayload(), packet.getPayloadSize(), SocketFlags.None);
		}

		private TxPacket Answer(RxPacket request)
		{
			TxPacket reply;
			switch ((CiMessageType)request.getMessageType())
			{
				case CiMessageType.GetOnlineDevices:
					reply = new TxPacket(CiMessageType.OnlineDevicesResponse);
					reply.appendUInt32((uint)devices.Count);
					foreach (Device device in devices)
					{
						reply.appendUInt32(device.NetworkAddress);
						reply.appendUInt16(device.DriverTypeId);
						reply.appendUInt16(device.DriverVersion);
						reply.appendUInt32(device.SerialNumber);
					}
					return reply;

				case CiMessageType.StartMobilityMonitoringCommunication:
				case CiMessageType.StopMobilityMonitoringCommunication:
					MobilityMonitoringCommunicationStarted = request.getMessageType() == (ushort)CiMessageType.StartMobilityMonitoringCommunication;
					return new TxPacket(CiMessageType.EmptyMessage);

				case CiMessageType.GetTinyMeshPacketPath:
					return AnswerPath(request.readUInt32());

				case CiMessageType.ReadServerConfiguration:
					reply = new TxPacket(CiMessageType.ReadServerConfigurationResponse);
					reply.appendLengthPrefixedUTF8String(Configuration);
					return reply;

				case CiMessageType.WriteServerConfiguration:
					return AnswerWriteConfiguration(request.readBool(), request.readLengthPrefixedUTF8String());

				case CiMessageType.ReinitializeServerConfiguration:
					Configuration = SEED_CONFIGURATION;
					reply = new TxPacket(CiMessageType.ReinitializeServerConfigurationResponse);
					reply.appendBool(true);
					return reply;

				case CiMessageType.GetServerVersion:
					reply = new TxPacket(CiMessageType.ServerVersionResponse);
					reply.appendUInt16(1);
					reply.appendUInt16(0);
					reply.appendUInt16(0);
					reply.appendLengthPrefixedUTF8String("stand-in");
					return reply;

				case CiMessageType.TestDBConnectionString:
					return AnswerTestDBConnectionString(request.readLengthPrefixedASCIIString());

				default:
					return new TxPacket(CiMessageType.EmptyMessage, CiErrorCode.UnknownMessageType);
			}
		}

		/// <summary>The hops from the device's parent up to the gateway, each with the RSSI of its link.</summary>
		private TxPacket AnswerPath(uint networkAddress)
		{
			Device device = devices.FirstOrDefault(d => d.NetworkAddress == networkAddress);
			if (device == null)
				return new TxPacket(CiMessageType.TinyMeshPathResponse, CiErrorCode.DeviceNotFound);

			List<Tuple<uint, short>> hops = new List<Tuple<uint, short>>();
			for (; device != null; device = devices.FirstOrDefault(d => d.NetworkAddress == device.Parent))
				hops.Add(Tuple.Create(device.Parent, device.RSSI));

			TxPacket reply = new TxPacket(CiMessageType.TinyMeshPathResponse);
			reply.appendUInt32((uint)hops.Count);
			foreach (Tuple<uint, short> hop in hops)
			{
				reply.appendUInt32(hop.Item1);
				reply.appendInt16(hop.Item2);
			}
			return reply;
		}

		/// <summary>
		/// Replies (restart required, the configuration as now held). A new control interface
		/// port needs a restart, as the server listens on it.
		/// </summary>
		private TxPacket AnswerWriteConfiguration(bool keepInstanceId, string configuration)
		{
			XDocument newDoc, oldDoc = XDocument.Parse(Configuration);
			try
			{
				newDoc = XDocument.Parse(configuration);
			}
			catch (Exception)
			{
				return new TxPacket(CiMessageType.WriteServerConfigurationResponse, CiErrorCode.InvalidArguments);
			}
			XElement oldApplication = oldDoc.Root.Element("Application");
			XElement newApplication = newDoc.Root.Element("Application");
			if (keepInstanceId && newApplication != null)
				newApplication.SetAttributeValue("ServerInstanceID", (string)oldApplication?.Attribute("ServerInstanceID"));
			bool restartRequired = (string)oldApplication?.Attribute("ControlInterfacePort") != (string)newApplication?.Attribute("ControlInterfacePort");
			Configuration = newDoc.ToString();

			TxPacket reply = new TxPacket(CiMessageType.WriteServerConfigurationResponse);
			reply.appendBool(restartRequired);
			reply.appendLengthPrefixedUTF8String(Configuration);
			return reply;
		}

		private static TxPacket AnswerTestDBConnectionString(string connectionString)
		{
			string failureReason = "";
			try
			{
				using (SqlConnection connection = new SqlConnection(connectionString))
					connection.Open();
			}
			catch (Exception ex)
			{
				failureReason = ex.Message;
			}
			TxPacket reply = new TxPacket(CiMessageType.TestDBConnectionStringResponse);
			reply.appendBool(failureReason == "");
			reply.appendLengthPrefixedASCIIString(failureReason);
			return reply;
		}
	}
}
