// Stand-in for the outside WIZnetLib library (not served by NuGet): finds, reads and writes the IP
// settings of WIZnet gateway modules over UDP, with its own simple text format. Every request goes
// to one target (appSettings "WIZnetTargetAddress" / "WIZnetTargetPort" of the program; on a LAN the
// broadcast address) and names the module it is meant for; modules answer to the sender.
//   request  "WIZNET FIND <code>"
//            "WIZNET GET <code> IP <ip>"  |  "WIZNET GET <code> MAC <mac>"
//            "WIZNET SET <code> <mac> <method> <ip> <mask> <restart:1|0>"
//   answer   "WIZNET CONFIG <mac> <method> <ip> <mask> <current ip|none>"
// stubs/WIZnetModuleStandIn is a module that speaks it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WIZnetLib
{
    public class WIZnetCommunication : IDisposable
    {
        private readonly UdpClient udp;
        private readonly IPEndPoint target;

        public WIZnetCommunication()
            : this(IPAddress.Parse(ConfigurationManager.AppSettings["WIZnetTargetAddress"] ?? "127.0.0.1"),
                   int.Parse(ConfigurationManager.AppSettings["WIZnetTargetPort"] ?? "1460"))
        {
        }

        public WIZnetCommunication(IPAddress targetAddress, int targetPort)
        {
            target = new IPEndPoint(targetAddress, targetPort);
            udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            udp.EnableBroadcast = true;
        }

        public ReadOnlyCollection<WIZnetDeviceConfig> Find(string searchCode, int timeoutMs)
        {
            Send("FIND " + searchCode);
            return new ReadOnlyCollection<WIZnetDeviceConfig>(Receive(timeoutMs, null));
        }

        public WIZnetDeviceConfig GetConfiguration(string searchCode, IPAddress address, int timeoutMs)
        {
            Send("GET " + searchCode + " IP " + address);
            List<WIZnetDeviceConfig> configs = Receive(timeoutMs, c => address.Equals(c.LastKnownIPAddress));
            return configs.Count > 0 ? configs[0] : null;
        }

        public WIZnetDeviceConfig GetConfiguration(string searchCode, string macAddress, int timeoutMs)
        {
            Send("GET " + searchCode + " MAC " + macAddress);
            List<WIZnetDeviceConfig> configs = Receive(timeoutMs, c => String.Equals(c.MACAddress, macAddress, StringComparison.OrdinalIgnoreCase));
            return configs.Count > 0 ? configs[0] : null;
        }

        /// <summary>
        /// Writes the IP method (and IP and mask) to the module with config.MACAddress; with restart the
        /// module applies them at once. The module does not answer; read the configuration back.
        /// </summary>
        public void SetConfiguration(string searchCode, WIZnetDeviceConfig config, bool restart)
        {
            Send(String.Format("SET {0} {1} {2} {3} {4} {5}", searchCode, config.MACAddress, config.IPMethod,
                config.LocalIPAddress, config.SubnetMask, restart ? 1 : 0));
        }

        public void Dispose()
        {
            udp.Close();
        }

        private void Send(string request)
        {
            byte[] data = Encoding.ASCII.GetBytes("WIZNET " + request);
            udp.Send(data, data.Length, target);
        }

        /// <summary>
        /// Collects answers until the timeout has passed, or until the first one that matches when a
        /// match is asked for. Answers of the same module count once.
        /// </summary>
        private List<WIZnetDeviceConfig> Receive(int timeoutMs, Predicate<WIZnetDeviceConfig> match)
        {
            List<WIZnetDeviceConfig> configs = new List<WIZnetDeviceConfig>();
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                if (left <= 0)
                    return configs;
                udp.Client.ReceiveTimeout = left;
                byte[] data;
                try
                {
                    IPEndPoint from = null;
                    data = udp.Receive(ref from);
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
                {
                    return configs;
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
                {
                    continue; // Windows reports an ICMP "port unreachable" of the request here: no module listens
                }
                WIZnetDeviceConfig config = Parse(Encoding.ASCII.GetString(data));
                if (config == null || configs.Exists(c => c.MACAddress == config.MACAddress))
                    continue;
                if (match == null)
                    configs.Add(config);
                else if (match(config))
                {
                    configs.Add(config);
                    return configs;
                }
            }
        }

        private static WIZnetDeviceConfig Parse(string answer)
        {
            string[] f = answer.Trim().Split(' ');
            if (f.Length != 7 || f[0] != "WIZNET" || f[1] != "CONFIG")
                return null;
            IPAddress current;
            WIZnetDeviceConfig config = new WIZnetDeviceConfig(f[2], IPAddress.TryParse(f[6], out current) ? current : null);
            WIZnetIPMethod method;
            config.IPMethod = Enum.TryParse(f[3], out method) ? method : WIZnetIPMethod.Unknown;
            config.LocalIPAddress = ParseOrAny(f[4]);
            config.SubnetMask = ParseOrAny(f[5]);
            return config;
        }

        private static IPAddress ParseOrAny(string text)
        {
            IPAddress address;
            return IPAddress.TryParse(text, out address) ? address : IPAddress.Any;
        }
    }
}
