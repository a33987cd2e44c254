using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using NorvoRia.Packets;
using NorvoRia.Utils;

namespace NorvoRia.Communication {

  /// <summary>
  /// Pairs each reply with its request by the transaction id in the packet header. Packets with
  /// id 0 or with an id no request waits for are raised as StatelessPacketReceived.
  /// </summary>
  public class TransactionalConnection {

    public class StatelessPacketReceivedEventArgs : EventArgs {
      public readonly RxPacket Packet;

      public StatelessPacketReceivedEventArgs(RxPacket packet) {
        Packet = packet;
      }
    }

    public event EventHandler<StatelessPacketReceivedEventArgs> StatelessPacketReceived;

    public static readonly TimeSpan DEFAULT_CLIENT_TRANSACTION_TIMEOUT = new TimeSpan(0, 0, 5);

    private readonly PacketConnection packetConnection;
    private readonly ConcurrentDictionary<uint, ClientTransaction> pendingTransactions = new ConcurrentDictionary<uint, ClientTransaction>();
    private int lastTransactionId;


    public TransactionalConnection(PacketConnection packetConnection) {
      this.packetConnection = packetConnection;
      packetConnection.PacketReceived += packetConnection_PacketReceived;
    }


    private void packetConnection_PacketReceived(object sender, PacketConnection.PacketReceivedEventArgs e) {
      ClientTransaction transaction;
      if ((e.Packet.getTransactionId() != 0) && pendingTransactions.TryRemove(e.Packet.getTransactionId(), out transaction)) {
        transaction.Complete(e.Packet);
      } else {
        StatelessPacketReceivedEventArgs args = new StatelessPacketReceivedEventArgs(e.Packet);
        EventHelper.Raise(args, this, ref StatelessPacketReceived);
      }
    }


    public Task<ClientTransaction> SendRequestAsync(TxPacket request) {
      return SendRequestAsync(request, DEFAULT_CLIENT_TRANSACTION_TIMEOUT);
    }


    /// <summary>
    /// Completes with the transaction when the reply arrives; after the timeout it completes
    /// with the transaction in state TimedOut instead of throwing.
    /// </summary>
    public async Task<ClientTransaction> SendRequestAsync(TxPacket request, TimeSpan timeout) {
      uint transactionId;
      do {
        transactionId = (uint)Interlocked.Increment(ref lastTransactionId);
      } while (transactionId == 0);
      request.TransactionId = transactionId;

      ClientTransaction transaction = new ClientTransaction(request);
      pendingTransactions[transactionId] = transaction;
      packetConnection.SendPacket(request);

      Task finished = await Task.WhenAny(transaction.Completion.Task, Task.Delay(timeout)).ConfigureAwait(false);
      ClientTransaction timedOut;
      if ((finished != transaction.Completion.Task) && pendingTransactions.TryRemove(transactionId, out timedOut)) {
        transaction.State = ClientTransaction.TransactionState.TimedOut;
        return transaction;
      }
      // The reply may have been taken just as the timeout ran out; it completes the task.
      return await transaction.Completion.Task.ConfigureAwait(false);
    }

  }

}
