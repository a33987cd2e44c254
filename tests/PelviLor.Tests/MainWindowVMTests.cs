using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RepeaterStandIn;
using Xunit;

namespace PelviLor.Tests
{
    /// <summary>
    /// The read and write steps the view model's commands run (ReadSID / WriteSID, private; their async wrappers
    /// show a MessageBox), against the repeater stand-in on loopback.
    /// </summary>
    public class MainWindowVMTests : IDisposable
    {
        private static readonly Type VmType = Assembly.Load("PelviLor").GetType("PelviLor.View_Models.MainWindowVM", true);
        private readonly Repeater repeater = new Repeater(4711);
        private readonly object vm = Activator.CreateInstance(VmType, true);

        public MainWindowVMTests()
        {
            SetStatic("REPEATER_ENDPOINT", new IPEndPoint(IPAddress.Loopback, repeater.Start(0)));
            SetStatic("WAIT_FOR_PROMT_SEC", 1);
        }

        public void Dispose()
        {
            repeater.Stop();
        }

        private static void SetStatic(string name, object value)
        {
            VmType.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        private string SystemID
        {
            get { return (string)VmType.GetProperty("SystemID").GetValue(vm); }
            set { VmType.GetProperty("SystemID").SetValue(vm, value); }
        }

        private void Run(string step)
        {
            try
            {
                VmType.GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void ReadSID_FillsSystemIDFromRepeater()
        {
            Run("ReadSID");

            Assert.Equal("4711", SystemID);
        }

        [Fact]
        public void WriteSID_WritesAndVerifiesByReadBack()
        {
            SystemID = "3000000000";

            Run("WriteSID");

            Assert.Equal(3000000000u, repeater.SystemId);
            Assert.Equal("3000000000", SystemID);
        }

        [Fact]
        public void WriteSID_ReadBackMismatchIsReported()
        {
            repeater.IgnoreWrites = true;
            SystemID = "815";

            var e = Assert.Throws<Exception>(() => Run("WriteSID"));

            Assert.Equal("SID not written correctly!", e.Message);
            Assert.Equal("", SystemID);
        }

        [Fact]
        public void ReadSID_NoPromptInTime_FailsAndClearsSystemID()
        {
            repeater.PromptDelayMs = -1;
            SystemID = "4711";

            var e = Assert.Throws<Exception>(() => Run("ReadSID"));

            Assert.StartsWith("Did not receive promt", e.Message);
            Assert.Equal("", SystemID);
        }

        [Fact]
        public void WriteSID_NonNumericInput_RefusedBeforeAnyConnection()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                SetStatic("REPEATER_ENDPOINT", listener.LocalEndpoint);
                SystemID = "12a";

                var e = Assert.Throws<Exception>(() => Run("WriteSID"));

                Assert.Equal("Invalid SID entered!", e.Message);
                Assert.False(listener.Pending());
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
