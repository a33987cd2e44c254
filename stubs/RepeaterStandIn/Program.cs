// Console host of the repeater stand-in (see Repeater.cs).
// Usage: RepeaterStandIn.exe [port] [systemId] [promptDelaySeconds]   (defaults 5000, 0 and 3)
using System;

namespace RepeaterStandIn
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5000;
            uint systemId = args.Length > 1 ? uint.Parse(args[1]) : 0;
            int delaySeconds = args.Length > 2 ? int.Parse(args[2]) : 3;

            var repeater = new Repeater(systemId) { PromptDelayMs = delaySeconds * 1000 };
            port = repeater.Start(port);
            Console.WriteLine($"Repeater stand-in on 127.0.0.1:{port}, System ID {systemId}, prompt {delaySeconds} s after connect. Press Enter to stop.");
            Console.ReadLine();
            repeater.Stop();
        }
    }
}
