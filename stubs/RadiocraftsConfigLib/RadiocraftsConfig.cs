// Stand-in for the outside library RadiocraftsConfigLib (not served by NuGet). Written from PelviLor's calls only:
// it opens a TCP session to a repeater (Ethernet-to-serial link) and speaks a simple byte protocol of its own:
//   repeater -> '>'                 prompt: config mode entered (config button pressed) or last command done
//   'G'              -> u32 SID (little-endian) + '>'
//   'S' + u32 SID    -> '>'
//   'X'              -> the repeater leaves config mode and ends the session (no prompt)
// stubs/RepeaterStandIn speaks the same protocol. A real Radiocrafts module is not driven by this replacement.
using System;
using System.Net;
using System.Net.Sockets;

namespace RadiocraftsConfigLib
{
    public class RadiocraftsConfig
    {
        private const byte PROMPT = (byte)'>';
        private const int ANSWER_TIMEOUT_MS = 2000;

        private readonly Socket socket;

        /// <summary>
        /// Connects to the repeater; throws if the connection fails.
        /// </summary>
        public RadiocraftsConfig(IPEndPoint endPoint)
        {
            socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(endPoint);
            }
            catch
            {
                socket.Close();
                throw;
            }
        }

        /// <summary>
        /// Waits up to timeoutMs for the config mode prompt; bytes before it (data mode traffic) are skipped.
        /// </summary>
        public bool WaitForPromt(int timeoutMs)
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            int b;
            while ((b = ReadByte(deadline)) >= 0)
            {
                if (b == PROMPT)
                    return true;
            }
            return false;
        }

        public uint GetSID()
        {
            Send(new byte[] { (byte)'G' });
            byte[] answer = ReadAnswer(4);
            return BitConverter.ToUInt32(answer, 0);
        }

        public void SetSID(uint sid)
        {
            byte[] command = new byte[5];
            command[0] = (byte)'S';
            Array.Copy(BitConverter.GetBytes(sid), 0, command, 1, 4);
            Send(command);
            ReadAnswer(0);
        }

        /// <summary>
        /// Sends the exit command and waits up to timeoutMs for the repeater to end the session.
        /// Returns false if it did not (e.g. the module was never in config mode).
        /// </summary>
        public bool ExitConfigMode(int timeoutMs)
        {
            try
            {
                Send(new byte[] { (byte)'X' });
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (socket.Poll(Remaining(deadline), SelectMode.SelectRead))
                {
                    if (socket.Receive(new byte[1]) == 0)
                        return true;
                }
                return false;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Close()
        {
            socket.Close();
        }

        private void Send(byte[] data)
        {
            socket.Send(data);
        }

        /// <summary>
        /// Reads count answer bytes followed by the prompt.
        /// </summary>
        private byte[] ReadAnswer(int count)
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(ANSWER_TIMEOUT_MS);
            byte[] answer = new byte[count];
            for (int i = 0; i <= count; ++i)
            {
                int b = ReadByte(deadline);
                if (b < 0)
                    throw new Exception("No answer from repeater!");
                if (i < count)
                    answer[i] = (byte)b;
                else if (b != PROMPT)
                    throw new Exception("Unexpected answer from repeater!");
            }
            return answer;
        }

        /// <summary>
        /// One byte, or -1 if none came before the deadline or the repeater closed the connection.
        /// </summary>
        private int ReadByte(DateTime deadline)
        {
            byte[] buffer = new byte[1];
            if (!socket.Poll(Remaining(deadline), SelectMode.SelectRead))
                return -1;
            return socket.Receive(buffer) == 1 ? buffer[0] : -1;
        }

        private static int Remaining(DateTime deadline)
        {
            return (int)Math.Max(0, (deadline - DateTime.UtcNow).TotalMilliseconds * 1000);
        }
    }
}
