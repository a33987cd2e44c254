/*
 * Manages one TCP connection for a view model: commands start or stop a connect, progress is
 * published through ConnectionState, and derived classes react through the virtual hooks. Connect
 * tears down any prior socket, splits ServerAddress into host and port, and begins an asynchronous
 * connect whose completion is posted to the caller's synchronization context. Success wraps the
 * socket in a ServerConnection; failure disconnects and then reports the exception.
 */
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using NorvoRia;
using WelvaLioServerToolsBase.MVVM;
using WelvaLioServerToolsBase.Utils;

namespace WelvaLioServerToolsBase.ViewModel_Base
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }
    public class ServerConnectionViewModelBase: ViewModelBase
    {

        /// <summary>
        /// Disconnect runs first, so the state is already Disconnected when the error hook receives
        /// the exception.
        /// </summary>
        private void HandleConnectionError(Exception ex)
        {
            Disconnect();
            OnConnectionErrorMessage(ex);
        }


        private ConnectionState _ConnectionState;
        private Socket Socket { get; set; }
        protected ServerConnection ServerConnection { get; private set; }
        public ConnectionState ConnectionState 
        { 
            get
            {
                return _ConnectionState;
            }
            set
            {
                ConnectionState old = _ConnectionState;
                _ConnectionState = value;
                if (old != value)
                {
                    NotifyPropertyChanged("ConnectionState");
                }
            }
        }

        private string _ServerAddress = "localhost:4455";
        public string ServerAddress
        {
            set
            {
                _ServerAddress = value;
            }
            get
            {
                return _ServerAddress;
            }
        }

        private RelayCommand _ConnectCommand;
        public ICommand ConnectCommand
        {
            get
            {
                if (_ConnectCommand == null)
                    _ConnectCommand = new RelayCommand(p => this.Connect());

                return _ConnectCommand;
            }
        }

        private RelayCommand _DisconnectCommand;
        public ICommand DisconnectCommand
        {
            get
            {
                if(_DisconnectCommand == null)
                    _DisconnectCommand = new RelayCommand( p => this.Disconnect() );

                return _DisconnectCommand;
            }
        }

        private RelayCommand _ConnectDisconnectCommand;
        public ICommand ConnectDisconnectCommand
        {
            get
            {
                if (_ConnectDisconnectCommand == null)
                    _ConnectDisconnectCommand = new RelayCommand(p => this.ConnectDisconnect());

                return _ConnectDisconnectCommand;
            }
        }

        private void Connect()
        {
            // Tearing down first means a second Connect abandons the earlier attempt; that
            // attempt's callback then finds a different Socket and returns.
            Disconnect();

            try
            {
                this.ConnectionState = ConnectionState.Connecting;
                Socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                String addr = ServerAddress;
                int port = 4455;
                try
                {
                    // For "localhost:4455", ix is 9, port is 4455 and addr is "localhost". If the
                    // text after the last colon is not a number, int.Parse throws before addr is
                    // reassigned, so the whole string becomes the host and the port stays 4455.
                    int ix = ServerAddress.LastIndexOf(":");
                    port = int.Parse(ServerAddress.Substring(ix+1));
                    addr = ServerAddress.Substring(0, ix);
                }
                catch(Exception)
                {

                }

                // The socket itself is passed as state so the callback can tell whether it belongs
                // to the current attempt.
                Socket.BeginConnect(addr, port, new AsyncCallback(ConnectCallback).SyncContextCallback(), Socket);
            }
            catch (Exception ex)
            {
                HandleConnectionError(ex);
            }
        }
        private void ConnectCallback(IAsyncResult ar)
        {
            Socket sock = ar.AsyncState as Socket;
            // Socket is null after Disconnect, so a completion that arrives after a manual
            // disconnect also takes this branch.
            if (sock != Socket)
            {
                // Completion of an earlier attempt whose socket was already released.
                try { sock?.EndConnect(ar); } catch { }
                return;
            }
            try
            {
                Socket.EndConnect(ar);
                // EndConnect throws on a failed connect, so ServerConnection is created only for
                // an established socket.
                ServerConnection = new ServerConnection(Socket);
                this.ConnectionState = ConnectionState.Connected;
                OnConnected();
            }
            catch (Exception ex)
            {
                HandleConnectionError(ex);
            }
        }

        protected void Disconnect()
        {
            // OnDisconnecting runs only after a connect succeeded, and while ServerConnection is
            // still set, so overrides can still use it.
            if (ServerConnection != null)
            {
                OnDisconnecting();
            }
            ServerConnection = null;
            if(Socket != null)
            {
                // Shutdown and Disconnect can throw on a socket that never connected; those errors
                // are swallowed so that Dispose still runs.
                try{ Socket.Shutdown(SocketShutdown.Both); } catch { }
                try { Socket.Disconnect(false); } catch { }
                Socket.Dispose();
                Socket = null;
            }
            this.ConnectionState = ConnectionState.Disconnected;
        }

        private void ConnectDisconnect()
        {
            // Connecting is treated like Disconnected, so toggling during an attempt restarts the
            // connect.
            if (this.ConnectionState == ConnectionState.Connected)
            {
                Disconnect();
            }
            else
            {
                Connect();
            }
        }

        protected virtual void OnConnected()
        {
        }
        protected virtual void OnDisconnecting()
        { 
        }

        protected virtual void OnConnectionErrorMessage(Exception ex)
        {
        }
    }
}
