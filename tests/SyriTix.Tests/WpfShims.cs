// WPF-free shims of the few WPF and window types SyriTix's view models touch, so that the view
// models compile and run under Mono. MessageBox records what it was asked to show.
using System;
using System.Collections.Generic;
using System.Net;

namespace System.Windows
{
    public enum MessageBoxButton { OK }
    public enum MessageBoxImage { None, Asterisk, Exclamation, Warning, Error }
    public enum MessageBoxResult { None, OK }

    public static class MessageBox
    {
        public static readonly List<string> Shown = new List<string>();

        public static MessageBoxResult Show(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
        {
            lock (Shown)
                Shown.Add(text);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Controls
{
    public class TabItem { }
}

namespace SyriTix.Windows
{
    using System.Windows.Controls;

    public class MainWindow
    {
        internal TabItem tiGeneralSettings = new TabItem();
        internal TabItem tiXmlView = new TabItem();
    }

    /// <summary>ShowDialog hands the module picked in the test (if any) to the handler.</summary>
    public class EthernetInterfaceFinderWindow
    {
        public static Tuple<IPAddress, string> Pick;
        private readonly Action<IPAddress, string> handler;

        public EthernetInterfaceFinderWindow(Action<IPAddress, string> addInterfaceHandler)
        {
            handler = addInterfaceHandler;
        }

        public bool? ShowDialog()
        {
            if (Pick != null)
                handler(Pick.Item1, Pick.Item2);
            return true;
        }
    }

    public class WIZnetConfigurationWindow
    {
        public WIZnetConfigurationWindow(IPAddress address) { }
        public bool? ShowDialog() { return true; }
    }
}
