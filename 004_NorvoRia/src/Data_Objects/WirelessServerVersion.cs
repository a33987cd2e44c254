using NorvoRia.Packets;

namespace NorvoRia.Data_Objects
{
	public class WirelessServerVersion
	{
		public ushort MajorVersion { get; private set; }
		public ushort MinorVersion { get; private set; }
		public ushort Revision { get; private set; }
		public string VersionString { get; private set; }

		/// <summary>
		/// Payload: u16 major, u16 minor, u16 revision, length-prefixed UTF-8 version text.
		/// </summary>
		public static WirelessServerVersion CreateFromRxPacket(RxPacket packet)
		{
			WirelessServerVersion version = new WirelessServerVersion();
			version.MajorVersion = packet.readUInt16();
			version.MinorVersion = packet.readUInt16();
			version.Revision = packet.readUInt16();
			version.VersionString = packet.readLengthPrefixedUTF8String();
			return version;
		}
	}
}
