// Stand-in for a WIZnet Ethernet gateway module (a device, not here): listens on 127.0.0.1 for the
// UDP requests of the WIZnetLib stand-in (stubs/WIZnetLib, format described there), holds one module's
// MAC, IP method, IP and mask, answers requests with its search code and applies writes.
// Usage: WIZnetModuleStandIn [port=1460] [mac=00:08:DC:00:00:01] [method=Static] [ip=192.168.1.50]
//        [mask=255.255.255.0] [code=CCMMEI] [dhcp=<address a DHCP server would lease; none if absent>]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WIZnetModuleStandIn
{
    class Program
    {
        static void Main(string[] args)
        {
            Dictionary<string, string> o = new Dictionary<string, string>
            {
                { "port", "1460" }, { "mac", "00:08:DC:00:00:01" }, { "method", "Static" }, { "ip", "192.168.1.50" },
                { "mask", "255.255.255.0" }, { "code", "CCMMEI" }, { "dhcp", "none" }
            };
            foreach (string arg in args)
            {
                int ix = arg.IndexOf('=');
                o[arg.Substring(0, ix)] = arg.Substring(ix + 1);
            }

            string mac = o["mac"], method = o["method"], ip = o["ip"], mask = o["mask"];
            string current = method == "DHCP" ? o["dhcp"] : ip;

            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(o["port"]))))
            {
                Console.WriteLine("WIZnet module stand-in {0} on 127.0.0.1:{1}, {2} {3}/{4}, answering at {5}", mac, o["port"], method, ip, mask, current);
                while (true)
                {
                    IPEndPoint from = null;
                    string[] f = Encoding.ASCII.GetString(udp.Receive(ref from)).Trim().Split(' ');
                    if (f.Length < 3 || f[0] != "WIZNET" || f[2] != o["code"])
                        continue;

                    bool answer = false;
                    if (f[1] == "FIND")
                        answer = true;
                    else if (f[1] == "GET" && f.Length == 5)
                        answer = f[3] == "IP" ? f[4] == current : f[4].Equals(mac, StringComparison.OrdinalIgnoreCase);
                    else if (f[1] == "SET" && f.Length == 8 && f[3].Equals(mac, StringComparison.OrdinalIgnoreCase))
                    {
                        if (f[4] == "Static" || f[4] == "DHCP")
                            method = f[4];
                        if (method == "Static")
                        {
                            ip = f[5];
                            mask = f[6];
                        }
                        // New settings take effect when the module restarts.
                        if (f[7] == "1")
                            current = method == "DHCP" ? o["dhcp"] : ip;
                        Console.WriteLine("Written: {0} {1}/{2}, answering at {3}", method, ip, mask, current);
                    }

                    if (answer)
                    {
                        byte[] reply = Encoding.ASCII.GetBytes(String.Format("WIZNET CONFIG {0} {1} {2} {3} {4}", mac, method, ip, mask, current));
                        udp.Send(reply, reply.Length, from);
                    }
                }
            }
        }
    }
}
