using System;
using ZalneZa.MobilityMonitoring.Controls;
using ZalneZa.MobilityMonitoring.Controls.UIHelpers;
using Xunit;

namespace MobilityMonitoring.Tests
{
    /// <summary>The plain rules inside the windows and controls A–I.</summary>
    public class ControlsAtoITests
    {
        [Fact] // mobility diagram with a tolerance chosen in the analysis view
        public void ChosenToleranceTurnsMinutesSinceLastActivityIntoGoodOrLowMobility()
        {
            // As OpenManageMonitoringToleranceWindowCommand builds it after "display" with 2 hours.
            var configuration = new MobilityToleranceConfiguration { UseDeviceSettings = false, ToleranceHours = 2 };

            Assert.Equal((byte?)2, configuration.GetControlSignal(0));
            Assert.Equal((byte?)2, configuration.GetControlSignal(119));
            Assert.Equal((byte?)3, configuration.GetControlSignal(120));
        }

        [Fact] // confirmation of new patient-to-device pairs
        public void DeviceIdIsSplitIntoPrefixAndBoldNumber()
        {
            var underscores = new NewPatienToDeviceAssignment { DeviceId = "MM_12_345" };
            Assert.Equal("MM.12.", underscores.DeviceIdFirstPart);
            Assert.Equal("345", underscores.DeviceIdLastPart);

            var dots = new NewPatienToDeviceAssignment { DeviceId = "MM.12.345" };
            Assert.Equal("MM.12.", dots.DeviceIdFirstPart);
            Assert.Equal("345", dots.DeviceIdLastPart);

            Assert.Throws<IndexOutOfRangeException>(() => new NewPatienToDeviceAssignment { DeviceId = "MM_12" }.DeviceIdLastPart);
        }
    }
}
