// Stand-in for a TinyMesh repeater (Radiocrafts module behind an Ethernet-to-serial link), a device that cannot be
// had here. It listens on 127.0.0.1, keeps a System ID, and speaks the byte protocol of stubs/RadiocraftsConfigLib:
// after PromptDelayMs (the user pressing the config button) it sends the prompt '>', then answers
// 'G' with the u32 SID + '>', 'S'+u32 by storing the SID + '>', and 'X' by ending the session.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RepeaterStandIn
{
    public class Repeater
    {
        private readonly object sync = new object();
        private readonly List<Socket> sessions = new List<Socket>();
        private TcpListener listener;
        private uint systemId;

        public Repeater(uint systemId)
        {
            this.systemId = systemId;
        }

        /// <summary>
        /// Time from connect until the prompt (the config button press); a negative value: never.
        /// </summary>
        public int PromptDelayMs { get; set; } = 0;

        /// <summary>
        /// A write is answered but not stored (a module that does not take the new SID).
        /// </summary>
        public bool IgnoreWrites { get; set; }

        public uint SystemId
        {
            get { lock (sync) return systemId; }
        }

        /// <summary>
        /// Listens on 127.0.0.1:port (0 = a free port) and returns the port.
        /// </summary>
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
            lock (sync)
            {
                foreach (var s in sessions)
                    s.Close();
                sessions.Clear();
            }
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    lock (sync)
                        sessions.Add(client);
                    new Thread(() => Session(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // listener stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Session(Socket client)
        {
            try
            {
                if (PromptDelayMs < 0)
                {
                    // config button never pressed: data mode, everything received is ignored
                    while (client.Receive(new byte[64]) > 0) { }
                    return;
                }
                Thread.Sleep(PromptDelayMs);
                Console.WriteLine("Config button pressed, sending prompt");
                client.Send(new[] { (byte)'>' });

                byte[] command = new byte[1];
                while (client.Receive(command) == 1)
                {
                    if (command[0] == 'G')
                    {
                        byte[] answer = new byte[5];
                        Array.Copy(BitConverter.GetBytes(SystemId), answer, 4);
                        answer[4] = (byte)'>';
                        client.Send(answer);
                        Console.WriteLine($"System ID read: {SystemId}");
                    }
                    else if (command[0] == 'S')
                    {
                        byte[] value = ReceiveExactly(client, 4);
                        if (!IgnoreWrites)
                            lock (sync) systemId = BitConverter.ToUInt32(value, 0);
                        client.Send(new[] { (byte)'>' });
                        Console.WriteLine($"System ID written: {BitConverter.ToUInt32(value, 0)}" + (IgnoreWrites ? " (ignored)" : ""));
                    }
                    else if (command[0] == 'X')
                    {
                        Console.WriteLine("Config mode left");
                        break;
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (sync)
                    sessions.Remove(client);
                client.Close();
            }
        }

        private static byte[] ReceiveExactly(Socket client, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = client.Receive(buffer, read, count - read, SocketFlags.None);
                if (n == 0)
                    throw new SocketException((int)SocketError.ConnectionReset);
                read += n;
            }
            return buffer;
        }
    }
}
