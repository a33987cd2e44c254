/*
 * Exchanges framed packets over a connected socket, where each frame is an 11-byte header followed
 * by a payload whose size the header-built packet reports. Given an already connected socket, the
 * constructor starts a background loop that reads one packet at a time and raises PacketReceived
 * for each. Faults in that loop or in any send are reported through ExceptionOccured instead of
 * being thrown to the caller. Sends run on the thread pool, and two semaphores make sends and
 * receives each run one at a time so frames are not interleaved.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using NorvoRia.Utils;
using NorvoRia.Packets;

namespace NorvoRia.Communication {

  public class PacketConnection {

    public class NoDataReceivedException : Exception {
      public NoDataReceivedException()
        : base("Check out the comments in PacketSocket.cs if this exception is thrown on a active connection.")
      { }
    }


    public class PacketReceivedEventArgs : EventArgs {
      public readonly IPEndPoint RemoteEndPoint;
      public readonly RxPacket Packet;

      public PacketReceivedEventArgs(IPEndPoint remoteEndPoint, RxPacket packet) {
        RemoteEndPoint = remoteEndPoint;
        Packet = packet;
      }
    }

    public class ExceptionOccuredEventArgs : EventArgs {
      public readonly Exception Exception;

      public ExceptionOccuredEventArgs(Exception exception) {
        Exception = exception;
      }
    }


    public event EventHandler<PacketReceivedEventArgs> PacketReceived;
    public event EventHandler<ExceptionOccuredEventArgs> ExceptionOccured;


    private readonly SemaphoreSlim receiveMutex = new SemaphoreSlim(1);
    private readonly SemaphoreSlim sendMutex = new SemaphoreSlim(1);

    protected Socket socket;


    public PacketConnection(Socket socket) {
      this.socket = socket;
      if ((socket != null) && (socket.Connected)) {
        // The loop task is not awaited; this continuation runs only when it faults, passing on its
        // AggregateException.
        ReceivePacketLoopAsync().ContinueWith(task => OnExceptionOccured(task.Exception), TaskContinuationOptions.OnlyOnFaulted);
      }
    }


    private void OnPacketReceived(IPEndPoint remoteEndPoint, RxPacket packet) {
      PacketReceivedEventArgs args = new PacketReceivedEventArgs(remoteEndPoint, packet);
      EventHelper.Raise(args, this, ref PacketReceived);
    }


    protected void OnExceptionOccured(Exception exception) {
      ExceptionOccuredEventArgs args = new ExceptionOccuredEventArgs(exception);
      EventHelper.Raise(args, this, ref ExceptionOccured);
    }


    public void SendPacket(TxPacket packet) {
      // Returns at once; the semaphore keeps each frame whole but does not fix the order of
      // concurrent calls.
      Task.Run(() => SendPacket(packet, SocketFlags.None))
        .ContinueWith(task => OnExceptionOccured(task.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }


    private void SendPacket(TxPacket txPacket, SocketFlags socketFlags) {
      sendMutex.Wait();
      try {
        int count;

        byte[] header = txPacket.getHeader();
        count = 0;
        // Send may write fewer bytes than asked for, so it repeats from the offset reached; if the
        // first call sends 4, the next sends 7 starting at offset 4.
        while (count < 11) {
          count += socket.Send(header, count, 11 - count, socketFlags);
        }

        byte[] payload = txPacket.getPayload();
        int payloadSize = txPacket.getPayloadSize();
        count = 0;
        // The reported payload size bounds the loop, not the array length; a size of zero sends
        // nothing.
        while (count < payloadSize) {
          count += socket.Send(payload, count, payloadSize - count, socketFlags);
        }
      } finally {
        sendMutex.Release();
      }
    }


    private RxPacket ReceivePacket(SocketFlags socketFlags) {
      receiveMutex.Wait();
      try {
        int count;

        byte[] header = new byte[11];
        count = 0;
        while (count < 11) {
          int n = socket.Receive(header, count, 11 - count, socketFlags);
          // A return of zero means the peer closed the connection; throwing ends the receive loop
          // through its fault continuation.
          if (n <= 0) {
            throw new NoDataReceivedException();
          }
          count += n;
        }

        // The header must be parsed first, because it determines how many payload bytes to read
        // next.
        RxPacket packet = new RxPacket(header);

        int payloadSize = packet.getPayloadSize();
        byte[] payload = new byte[payloadSize];
        count = 0;
        while (count < payloadSize) {
          int n = socket.Receive(payload, count, payloadSize - count, socketFlags);
          if (n <= 0) {
            throw new NoDataReceivedException();
          }
          count += n;
        }
        packet.setPayload(payload);

        return packet;
      } finally {
        receiveMutex.Release();
      }
    }


    protected async Task ReceivePacketLoopAsync() {
      if (socket != null) {
        while (socket.Connected) {
          RxPacket packet = await Task.Run(() => ReceivePacket(SocketFlags.None)).ConfigureAwait(false);
          // After ConfigureAwait(false) this runs on a pool thread, and the next read waits until
          // the handlers return.
          OnPacketReceived((IPEndPoint)socket.RemoteEndPoint, packet);
        }
      }
    }

  }

}
