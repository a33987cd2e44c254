using NorvoRia.Packets;
using System.Collections.Generic;

namespace NorvoRia.Data_Objects
{
	public class TinyMeshPathHop
	{
		public uint UID { get; private set; }
		/// <summary>Received signal strength in dBm.</summary>
		public short RSSI { get; private set; }

		/// <summary>
		/// Payload: u32 count, then per hop u32 UID and i16 RSSI, from the first hop after the
		/// source toward the gateway.
		/// </summary>
		public static List<TinyMeshPathHop> CreateAllFromRxPacket(RxPacket packet)
		{
			uint count = packet.readUInt32();
			List<TinyMeshPathHop> hops = new List<TinyMeshPathHop>();
			for (uint i = 0; i < count; i++)
			{
				TinyMeshPathHop hop = new TinyMeshPathHop();
				hop.UID = packet.readUInt32();
				hop.RSSI = packet.readInt16();
				hops.Add(hop);
			}
			return hops;
		}
	}
}
