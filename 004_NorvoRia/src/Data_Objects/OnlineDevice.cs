using NorvoRia.Packets;
using System.Collections.Generic;

namespace NorvoRia.Data_Objects
{
	public class OnlineDevice
	{
		public uint NetworkAddress { get; private set; }
		public DeviceName DeviceName { get; private set; }

		/// <summary>
		/// Payload: u32 count, then per device u32 network address, u16 driver type,
		/// u16 driver version, u32 serial number.
		/// </summary>
		public static List<OnlineDevice> CreateAllFromRxPacket(RxPacket packet)
		{
			uint count = packet.readUInt32();
			List<OnlineDevice> devices = new List<OnlineDevice>();
			for (uint i = 0; i < count; i++)
			{
				OnlineDevice device = new OnlineDevice();
				device.NetworkAddress = packet.readUInt32();
				device.DeviceName = new DeviceName(packet.readUInt16(), packet.readUInt16(), packet.readUInt32());
				devices.Add(device);
			}
			return devices;
		}
	}
}
