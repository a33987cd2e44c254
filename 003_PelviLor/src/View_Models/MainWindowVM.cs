/*
 * Reads and writes a repeater's system ID (SID) for a WPF window bound to this view model. Each
 * command starts an async wrapper that sets IsBusy, runs the blocking read or write on a
 * thread-pool task, and shows a message box if it fails. The worker opens a connection to the
 * configured endpoint, updates BusyText at each step, waits for the operator to press the config
 * button, and then reads or writes the SID. Both workers share SystemID, which holds the user's
 * input for a write and the result of either operation.
 */
using WelvaLioServerToolsBase.MVVM;
using RadiocraftsConfigLib;
using System;
using System.Configuration;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace PelviLor.View_Models
{
    class MainWindowVM : ViewModelBase
    {
        #region promts

        private string _BusyText = "WAIT!";
        private string _SystemID = "";

        /// <summary>
        /// Both operations talk to this one endpoint (App.config setting RepeaterEndpoint, "IP:port");
        /// changing it affects read and write alike.
        /// </summary>
        private static IPEndPoint REPEATER_ENDPOINT = ReadEndPointSetting("RepeaterEndpoint", "192.168.15.2:5000");
        /// <summary>
        /// The seconds are multiplied by 1000 for WaitForPromt (20 becomes 20000) and also appear
        /// in the prompt text, so the wait and the message always agree.
        /// </summary>
        private static int WAIT_FOR_PROMT_SEC = 20;

        public MainWindowVM()
        {
        }

        /// <summary>
        /// Splits the value at ':' so that the first part is the address and the second is the
        /// port. A value with no colon, or a bad address or port, throws. Because this runs in a
        /// static field initializer, that error surfaces as a TypeInitializationException the first
        /// time the class is used.
        /// </summary>
        private static IPEndPoint ReadEndPointSetting(string key, string defaultValue)
        {
            string[] parts = (ConfigurationManager.AppSettings[key] ?? defaultValue).Split(':');
            return new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1]));
        }

        #endregion

        /// <summary>
        /// The async wrappers set this to true before the background work and back to false in
        /// finally. It raises a change notification only when the value actually changes.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                bool wasChanged = _IsBusy != value;
                _IsBusy = value;

                if (wasChanged)
                    NotifyPropertyChanged("IsBusy");
            }
        }
        private bool _IsBusy = false;

        public string BusyText
        {
            get
            {
                return _BusyText;
            }
            set
            {
                string oldVal = _BusyText;
                _BusyText = value;
                if (oldVal != value)
                {
                    NotifyPropertyChanged("BusyText");
                }
            }
        }

        /// <summary>
        /// The UI's input for a write and the display for both read and write results; it is
        /// cleared whenever either operation fails.
        /// </summary>
        public string SystemID
        {
            get
            {
                return _SystemID;
            }
            set
            {
                string old = _SystemID;
                _SystemID = value;
                if (old != value)
                {
                    NotifyPropertyChanged("SystemID");
                }
            }
        }

        #region ReadSID

        public ICommand ReadSIDCommand
        {
            get
            {
                // The command is created on first access, and the same instance is returned after
                // that.
                if (_ReadSIDCommand == null)
                {
                    _ReadSIDCommand = new RelayCommand(p => ReadSIDAsync());
                }

                return _ReadSIDCommand;
            }
        }

        private RelayCommand _ReadSIDCommand = null;

        /// <summary>
        /// Awaiting Task.Run keeps the UI responsive, and any exception from ReadSID comes back
        /// here so the message box opens on the calling thread.
        /// </summary>
        async void ReadSIDAsync()
        {
            if (IsBusy)
                throw new Exception("ReadSID: already busy!");

            try
            {
                IsBusy = true;

                await System.Threading.Tasks.Task.Run(new Action(ReadSID));
            }
            catch (Exception e)
            {
                MessageBox.Show("Read SID failed with the following error:" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                IsBusy = false;
            }
        }

        void ReadSID()
        {
            // Stays null if the constructor throws, so finally closes only a connection that was
            // opened.
            RadiocraftsConfig rc = null;

            try
            {
                BusyText = "Please wait while connecting to the repeater...";
                rc = new RadiocraftsConfig(REPEATER_ENDPOINT);

                BusyText = $"Please press the config button on the repeater within the next {WAIT_FOR_PROMT_SEC} seconds!";
                if (false == rc.WaitForPromt(WAIT_FOR_PROMT_SEC*1000))
                    throw new Exception("Did not receive promt from repeater!");

                SystemID = rc.GetSID().ToString();
            }
            catch
            {
                // Clears any stale or partial value, then rethrows so the wrapper can report the
                // error.
                SystemID = "";
                throw;
            }
            finally
            {
                if (rc != null)
                {
                    // Exits config mode and then closes the connection, whether the operation
                    // succeeded or failed.
                    rc.ExitConfigMode(100);
                    rc.Close();
                }
            }
        }
        #endregion

        #region WriteSID

        public ICommand WriteSIDCommand
        {
            get
            {
                if (_WriteSIDCommand == null)
                {
                    _WriteSIDCommand = new RelayCommand(p => WriteSIDAsync());
                }

                return _WriteSIDCommand;
            }
        }

        private RelayCommand _WriteSIDCommand = null;

        async void WriteSIDAsync()
        {
            if (IsBusy)
                throw new Exception("WriteSID: already busy!");

            try
            {
                IsBusy = true;

                await System.Threading.Tasks.Task.Run(new Action(WriteSID));
            }
            catch (Exception e)
            {
                MessageBox.Show("Write SID failed with the following error:" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                IsBusy = false;
            }
        }

        void WriteSID()
        {
            BusyText = "Parsing input...";
            uint inputSID = 0;

            // Parsing happens before connecting, so bad input fails without touching the repeater.
            // Empty text, negative numbers or values above 4294967295 are rejected.
            if (false == UInt32.TryParse(SystemID, out inputSID))
                throw new Exception("Invalid SID entered!");

            RadiocraftsConfig rc = null;

            try
            {
                BusyText = "Please wait while connecting to the repeater...";
                rc = new RadiocraftsConfig(REPEATER_ENDPOINT);

                BusyText = $"Please press the config button on the repeater within the next {WAIT_FOR_PROMT_SEC} seconds!";
                if (false == rc.WaitForPromt(WAIT_FOR_PROMT_SEC*1000))
                    throw new Exception("Did not receive promt from repeater!");

                rc.SetSID(inputSID);

                // Reads the SID back to confirm that the write took effect.
                uint outputSID = rc.GetSID();

                if (outputSID != inputSID)
                    throw new Exception("SID not written correctly!");

                // Shows the normalized value; for example, an input of "0042" parses to 42 and is
                // displayed as "42".
                SystemID = outputSID.ToString();
            }
            catch
            {
                SystemID = "";
                throw;
            }
            finally
            {
                if (rc != null)
                {
                    rc.ExitConfigMode(100);
                    rc.Close();
                }
            }
        }
        #endregion
    }
}
