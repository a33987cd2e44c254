using System;
using ZalneZa.MobilityMonitoring;
using ZalneZa.MobilityMonitoring.Extensions;
using Xunit;

namespace MobilityMonitoring.Model.Tests
{
    /// <summary>The display and state rules of Extensions/ on entities in memory.</summary>
    public class ExtensionTests
    {
        [Fact] // observation marks in the analysis view
        public void ObservationEndIsStartPlusDurationWithoutSeconds()
        {
            var observation = new Observation { Time = new DateTime(2020, 5, 4, 10, 15, 40, DateTimeKind.Utc), DurationMinutes = 30 };

            Assert.Equal(new DateTime(2020, 5, 4, 10, 15, 0), observation.DisplayStartTime());
            Assert.Equal(new DateTime(2020, 5, 4, 10, 45, 0), observation.DisplayEndTime());
            Assert.Equal(DateTimeKind.Utc, observation.DisplayEndTime().Kind);
        }

        [Fact] // import: a file of no patient or of a discharged patient does not belong to an active patient
        public void PatientIsActiveUntilTheDayOfDischargeHasPassed()
        {
            Assert.False(((Patient)null).Active());
            Assert.True(new Patient().Active());
            Assert.True(new Patient { DischargeDate = DateTime.Today }.Active());
            Assert.False(new Patient { DischargeDate = DateTime.Today.AddDays(-1) }.Active());
        }

        private static Patient PatientWithFile(DateTime endedAt, byte fileState)
        {
            var patient = new Patient { PatientId = Guid.NewGuid() };
            patient.MonitoringFiles.Add(new MonitoringFile { MonitoringFileId = Guid.NewGuid(), MonitoringEndedAt = endedAt, FileState = fileState });
            return patient;
        }

        [Fact] // patient list icons and tooltips
        public void PatientDisplayTypeFollowsDischargeAndAgeOfData()
        {
            Assert.Equal(PatientDisplayType.CurrentData, PatientWithFile(DateTime.UtcNow.AddDays(-1), MonitoringFileState.Completed).PatientDisplayType());
            Assert.Equal(PatientDisplayType.OlderData, PatientWithFile(DateTime.UtcNow.AddDays(-40), MonitoringFileState.Completed).PatientDisplayType());
            Assert.Equal(PatientDisplayType.WithoutData, PatientWithFile(DateTime.UtcNow.AddDays(-1), MonitoringFileState.Deleted).PatientDisplayType());

            Patient discharged = PatientWithFile(DateTime.UtcNow.AddDays(-1), MonitoringFileState.Completed);
            discharged.DischargeDate = DateTime.Today.AddDays(-2);
            Assert.Equal(PatientDisplayType.Discharged, discharged.PatientDisplayType());
        }

        [Fact] // live view: a wireless server is offline once its heartbeat is older than the setting
        public void WirelessServerIsOnlineWhileItsHeartbeatIsRecent()
        {
            Assert.True(new WirelessServer { Heartbeat = DateTime.UtcNow.AddMinutes(-1) }.IsOnline());
            Assert.False(new WirelessServer { Heartbeat = DateTime.UtcNow.AddMinutes(-10) }.IsOnline());
        }
    }
}
