using System.Threading.Tasks;
using NorvoRia.Packets;

namespace NorvoRia.Communication {

  /// <summary>
  /// One request and, unless it timed out, the reply that carried the request's transaction id.
  /// </summary>
  public class ClientTransaction {

    public enum TransactionState {
      Pending,
      Completed,
      TimedOut
    }

    public TransactionState State { get; internal set; }
    public TxPacket Request { get; private set; }
    public RxPacket Response { get; private set; }

    internal readonly TaskCompletionSource<ClientTransaction> Completion =
      new TaskCompletionSource<ClientTransaction>(TaskCreationOptions.RunContinuationsAsynchronously);

    internal ClientTransaction(TxPacket request) {
      Request = request;
      State = TransactionState.Pending;
    }

    internal void Complete(RxPacket response) {
      Response = response;
      State = TransactionState.Completed;
      Completion.TrySetResult(this);
    }

  }

}
