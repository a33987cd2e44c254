// Stand-in for the outside WIZnetLib library: the IP settings of one WIZnet gateway module,
// with only the members SyriTix uses.
using System.Net;

namespace WIZnetLib
{
    public enum WIZnetIPMethod
    {
        Unknown,
        Static,
        DHCP
    }

    public class WIZnetDeviceConfig
    {
        public WIZnetDeviceConfig(string macAddress, IPAddress lastKnownIPAddress)
        {
            MACAddress = macAddress;
            LastKnownIPAddress = lastKnownIPAddress;
        }

        public string MACAddress { get; private set; }

        /// <summary>The address the module answers on now; null when it has none.</summary>
        public IPAddress LastKnownIPAddress { get; private set; }

        public WIZnetIPMethod IPMethod { get; set; } = WIZnetIPMethod.Unknown;
        public IPAddress LocalIPAddress { get; set; } = IPAddress.Any;
        public IPAddress SubnetMask { get; set; } = IPAddress.Any;
    }
}
