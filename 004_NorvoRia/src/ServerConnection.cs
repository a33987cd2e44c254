/*
 * Turns a connected socket into a request/response client for the server by layering a
 * PacketConnection under a TransactionalConnection. Each public method builds a TxPacket, awaits
 * SendRequestAsync, passes the finished transaction to CheckTransaction, and only then reads the
 * reply fields in the order they were sent. Timeouts, unexpected reply types and nonzero error
 * codes all come back to the caller as plain Exceptions. Packets the server sends outside any
 * transaction arrive through StatelessPacketReceived, where only irregular periodic report
 * notifications are parsed and passed on through the public event.
 */
using NorvoRia.Communication;
using NorvoRia.Data_Objects;
using NorvoRia.Packets;
using NorvoRia.Utils;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace NorvoRia
{
	public class ServerConnection
	{

		private readonly PacketConnection packetConnection;
		private readonly TransactionalConnection transactionalConnection;

		public ServerConnection(Socket connectedSocket)
		{
			// The packet layer has to exist before the transactional layer can wrap it, and both
			// are readonly, so the socket is bound for the life of this object.
			packetConnection = new PacketConnection(connectedSocket);
			transactionalConnection = new TransactionalConnection(packetConnection);

			// The handler is attached only after both layers are built, so it never sees a
			// half-constructed connection.
			transactionalConnection.StatelessPacketReceived += transactionalConnection_StatelessPacketReceived;
		}

		private void transactionalConnection_StatelessPacketReceived(object sender, TransactionalConnection.StatelessPacketReceivedEventArgs e)
		{
			if (e.Packet.getMessageType() != (ushort)ServerToClientMessageType.IrregularPeriodicReportNotification)
			{
				return; // Only handle irregular periodic report notifications here. Other unrecognized stateless packets are simply dropped.
			}

			// The fields are read in wire order: driver type (16 bits), driver version (16 bits),
			// then serial number (32 bits). Reordering these reads would shift every value.
			ushort driverTypeId = e.Packet.readUInt16();
			ushort driverVersion = e.Packet.readUInt16();
			uint deviceSerialNumber = e.Packet.readUInt32();

			OnIrregularPeriodicReportNotification(new DeviceName(driverTypeId, driverVersion, deviceSerialNumber));
		}

		/// <summary>
		/// The checks run in a fixed order. A timed-out transaction throws before its Response is
		/// touched, the reply type is checked before its error code is trusted, and the numeric
		/// reply type is put in the message to help diagnosis.
		/// </summary>
		private void CheckTransaction(ClientTransaction transaction, string transactionName, CiMessageType expectedResponse)
		{
			if (transaction.State == ClientTransaction.TransactionState.TimedOut)
			{
				throw new Exception("The " + transactionName + " transaction timed out without a response.");
			}
			if (transaction.Response.getMessageType() != (ushort)expectedResponse)
			{
				throw new Exception("The " + transactionName + " transaction received an unexpected response (message type " + transaction.Response.getMessageType() + ").");
			}
			if (transaction.Response.getErrorCode() != CiErrorCode.NoError)
			{
				throw new Exception("The " + transactionName + " transaction returned with a " + transaction.Response.getErrorCode().ToString() + " error.");
			}
		}

		#region Timeouts

		/// <summary>
		/// Ten seconds. Within this class only GetTinyMeshPacketPath uses it; the other requests
		/// rely on SendRequestAsync's default, except TestDBConnectionString, which passes its own
		/// 20 seconds.
		/// </summary>
		private static readonly TimeSpan LONG_CLIENT_TRANSACTION_TIMEOUT = new TimeSpan(0, 0, 10);

		#endregion

		#region Public Events

		/// <summary>
		/// Carries the DeviceName built from the three notification fields, so subscribers get the
		/// device without reading the packet themselves.
		/// </summary>
		public class IrregularPeriodicReportNotificationEventArgs : EventArgs
		{
			public DeviceName DeviceName { get; private set; }
			public IrregularPeriodicReportNotificationEventArgs(DeviceName deviceName)
			{
				DeviceName = deviceName;
			}
		}
		public event EventHandler<IrregularPeriodicReportNotificationEventArgs> IrregularPeriodicReportNotification;

		private void OnIrregularPeriodicReportNotification(DeviceName deviceName)
		{
			IrregularPeriodicReportNotificationEventArgs e = new IrregularPeriodicReportNotificationEventArgs(deviceName);
			EventHelper.Raise(e, this, ref IrregularPeriodicReportNotification);
		}

		#endregion

		#region Public client messaging methods

		public async Task<IReadOnlyCollection<OnlineDevice>> GetOnlineDevices()
		{
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(new TxPacket(ClientToServerMessageType.GetOnlineDevices));

			CheckTransaction(transaction, "GetOnlineDevices", CiMessageType.OnlineDevicesResponse);

			// The whole response packet goes to CreateAllFromRxPacket, which builds the returned
			// collection.
			return OnlineDevice.CreateAllFromRxPacket(transaction.Response);
		}

		public async Task StartMobilityMonitoringCommunication()
		{
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(new TxPacket(ClientToServerMessageType.StartMobilityMonitoringCommunication));

			// An EmptyMessage reply has no payload, so success here means only that no exception
			// was thrown.
			CheckTransaction(transaction, "StartMobilityMonitoringCommunication", CiMessageType.EmptyMessage);
		}

		public async Task StopMobilityMonitoringCommunication()
		{
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(new TxPacket(ClientToServerMessageType.StopMobilityMonitoringCommunication));

			CheckTransaction(transaction, "StopMobilityMonitoringCommunication", CiMessageType.EmptyMessage);
		}

		public async Task<IReadOnlyList<TinyMeshPathHop>> GetTinyMeshPacketPath(uint networkAddress, bool broadcastFallback)
		{
			TxPacket request = new TxPacket(ClientToServerMessageType.GetTinyMeshPacketPath);
			// The network address is appended before the fallback flag, and the server reads them
			// in that order.
			request.appendUInt32(networkAddress);
			request.appendBool(broadcastFallback);

			// A path lookup may need more time than the default, so the ten-second timeout is
			// passed explicitly.
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(request, LONG_CLIENT_TRANSACTION_TIMEOUT);

			CheckTransaction(transaction, "GetTinyMeshPacketPath", CiMessageType.TinyMeshPathResponse);

			return TinyMeshPathHop.CreateAllFromRxPacket(transaction.Response);
		}

		public async Task<string> ReadServerConfiguration()
		{
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(new TxPacket(ClientToServerMessageType.ReadServerConfiguration));

			CheckTransaction(transaction, "ReadServerConfiguration", CiMessageType.ReadServerConfigurationResponse);

			// The configuration comes back as one length-prefixed UTF-8 string read straight from
			// the reply.
			return transaction.Response.readLengthPrefixedUTF8String();
		}

		/// <summary>
		/// Returns whether the server needs a complete restart for the new settings to take effect,
		/// and the configuration as the server now holds it; exceptions are raised only for
		/// timeouts, wrong replies or error codes.
		/// </summary>
		public async Task<Tuple<bool, string>> WriteServerConfiguration(bool keepInstanceId, string configuration)
		{
			TxPacket request = new TxPacket(ClientToServerMessageType.WriteServerConfiguration);
			// The keepInstanceId flag goes before the configuration text, matching the order the
			// reply is read back in below.
			request.appendBool(keepInstanceId);
			request.appendLengthPrefixedUTF8String(configuration);

			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(request);

			CheckTransaction(transaction, "WriteServerConfiguration", CiMessageType.WriteServerConfigurationResponse);

			// Both fields are read in order: the restart flag, then the server's configuration.
			bool restartRequired = transaction.Response.readBool();
			string serverConfiguration = transaction.Response.readLengthPrefixedUTF8String();

			return Tuple.Create(restartRequired, serverConfiguration);
		}

		public async Task<bool> ReinitializeServerConfiguration()
		{
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(new TxPacket(ClientToServerMessageType.ReinitializeServerConfiguration));

			CheckTransaction(transaction, "ReinitializeServerConfiguration", CiMessageType.ReinitializeServerConfigurationResponse);

			// The single bool in the reply is returned as is.
			return transaction.Response.readBool();
		}

		public async Task<WirelessServerVersion> GetServerVersion()
		{
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(new TxPacket(ClientToServerMessageType.GetServerVersion));

			CheckTransaction(transaction, "GetServerVersion", CiMessageType.ServerVersionResponse);

			return WirelessServerVersion.CreateFromRxPacket(transaction.Response);
		}

		public async Task<string> TestDBConnectionString(string connectionString)
		{
			TxPacket request = new TxPacket(ClientToServerMessageType.TestDBConnectionString);
			// The connection string is sent as length-prefixed ASCII, unlike the UTF-8 used for
			// the server configuration.
			request.appendLengthPrefixedASCIIString(connectionString);

			// A 20-second timeout is passed here instead of the default.
			ClientTransaction transaction = await transactionalConnection.SendRequestAsync(request, TimeSpan.FromSeconds(20));

			CheckTransaction(transaction, "TestDBConnectionString", CiMessageType.TestDBConnectionStringResponse);

			bool success = transaction.Response.readBool();
			// The reason string is read even when success is true, so the reply must always
			// contain it.
			string failureReason = transaction.Response.readLengthPrefixedASCIIString();
			// A null return means success. For example, a reply of (false, "x") returns "x", and
			// (true, anything) returns null.
			return success ? null : failureReason;
		}
		
		#endregion

	}
}
