using System;
using System.Threading;

namespace NorvoRia.Utils {

  public static class EventHelper {

    /// <summary>
    /// Raises a field-like event; the delegate is read once, so a handler removed on another
    /// thread meanwhile cannot cause a null call.
    /// </summary>
    public static void Raise<TEventArgs>(TEventArgs e, object sender, ref EventHandler<TEventArgs> eventDelegate) where TEventArgs : EventArgs {
      EventHandler<TEventArgs> handler = Volatile.Read(ref eventDelegate);
      handler?.Invoke(sender, e);
    }

  }

}
