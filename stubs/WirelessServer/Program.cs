// Console host of the wireless-server stand-in (see WirelessServer.cs).
// Usage: WirelessServerStandIn.exe [port]   (default 4455, listens on 127.0.0.1 only)
// Commands on standard input: "notify 090.01.0001" sends an IrregularPeriodicReportNotification
// for that device name to every connected client; "quit" ends the program.
using System;
using System.Threading;

namespace WirelessServerStandIn
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			WirelessServer server = new WirelessServer(args.Length > 0 ? int.Parse(args[0]) : 4455);
			server.Start();
			Console.WriteLine("Wireless server stand-in listening on 127.0.0.1:" + server.Port);
			Console.WriteLine("Commands: notify DDD.NN.SSSS | quit");

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ');
				if (words[0] == "quit")
					break;
				string[] name = words.Length == 2 && words[0] == "notify" ? words[1].Split('.') : new string[0];
				if (name.Length == 3)
				{
					server.SendNotification(ushort.Parse(name[0]), ushort.Parse(name[1]), uint.Parse(name[2]));
					Console.WriteLine("Notification sent for " + words[1]);
				}
				else if (words[0] != "")
				{
					Console.WriteLine("Commands: notify DDD.NN.SSSS | quit");
				}
			}
			// Without a console (input closed) the server keeps running.
			if (line == null)
				Thread.Sleep(Timeout.Infinite);
			server.Stop();
		}
	}
}
