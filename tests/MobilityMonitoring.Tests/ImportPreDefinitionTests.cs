using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ZalneZa.MobilityMonitoring;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using ZalneZa.MobilityMonitoring.UnassignedFiles;
using Xunit;

namespace MobilityMonitoring.Tests
{
    /// <summary>The import window's tree of an import medium, and the overlap rule of the import and assignment windows.</summary>
    public class ImportPreDefinitionTests : IDisposable
    {
        private readonly string medium = Path.Combine(Path.GetTempPath(), "importtests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(medium))
                Directory.Delete(medium, true);
        }

        // a format 1.0 file with one item per given time
        private void WriteMob(string deviceId, string group, string name, params string[] times)
        {
            string folder = Path.Combine(medium, deviceId, group);
            Directory.CreateDirectory(folder);
            var lines = new[] { "@MSC;5.03-6 04.03.10;1.0", "3;3;255;1;1;7;1;255;3;1;1;7;65535;1;15;15;65535;-1;-1;4294967295;65535;" }
                .Concat(times.Select((t, i) => t + ";" + (i + 1) + ";1;0;0;1;3;0;0;0;0;0;0;0;0;0;750;0.00;0;0;0;0;0;0"));
            File.WriteAllLines(Path.Combine(folder, name), lines);
        }

        [Fact] // import window: the medium is grouped into device / file group / file with the time ranges read from the files
        public void MediumIsGroupedIntoDevicesFileGroupsAndFiles()
        {
            WriteMob("021.02.0026s", "1", "0001.mob", "2012-05-02 08:00:00", "2012-05-02 09:00:00");
            WriteMob("021.02.0026s", "1", "0002.mob", "2012-05-02 10:00:00", "2012-05-02 11:30:00");
            WriteMob("021.02.0026s", "2", "0001.mob", "2012-05-03 08:00:00", "2012-05-03 08:10:00");
            WriteMob("999.01.0002s", "7", "0001.mob", "2012-05-01 22:00:00", "2012-05-02 06:00:00");
            File.WriteAllText(Path.Combine(medium, "999.01.0002s", "7", "0002.mob"), "@MSC;5.03-6 04.03.10;1.0\n3;3;\nnot a data line\n");
            WriteMob("999.01.0002s", "notes", "0001.mob", "2012-05-02 08:00:00");

            ObservableCollection<MonitoringDevicePreDefinition> devices = new MonitoringFilesImporter(medium).ReadMonitoringDevicePreDefinitions();

            // devices by the last part of their id, groups and files newest first
            Assert.Equal(new[] { "999.01.0002s", "021.02.0026s" }, devices.Select(c => c.DeviceId));
            MonitoringDevicePreDefinition device = devices[1];
            Assert.Equal(new[] { 2, 1 }, device.MonitoringDevicePatientPreDefinitions.Select(c => c.FileGroupCounter));
            MonitoringDevicePatientPreDefinition group = device.MonitoringDevicePatientPreDefinitions[1];
            Assert.Same(device, group.Parent);
            Assert.Equal("021.02.0026s", group.DeviceId);
            Assert.Equal(Path.Combine(medium, "021.02.0026s", "1"), group.FolderPath);
            Assert.Equal(new DateTime(2012, 5, 2, 8, 0, 0), group.From);
            Assert.Equal(new DateTime(2012, 5, 2, 11, 30, 0), group.To);
            Assert.Equal(new[] { "0002.mob", "0001.mob" }, group.MonitoringFilePreDefinitions.Select(c => Path.GetFileName(c.FilePath)));
            MonitoringFilePreDefinition file = group.MonitoringFilePreDefinitions[0];
            Assert.Same(group, file.Parent);
            Assert.Equal(new DateTime(2012, 5, 2, 10, 0, 0), file.From);
            Assert.Equal(new DateTime(2012, 5, 2, 11, 30, 0), file.To);
            Assert.Equal("1.0", file.ProtocolVersion);
            Assert.True(file.IncludeInImport);

            // a file that can't be read stays in the tree, marked, and can't be imported; its group's range comes from the readable file
            MonitoringDevicePatientPreDefinition otherGroup = devices[0].MonitoringDevicePatientPreDefinitions.Single();
            Assert.Equal(new DateTime(2012, 5, 1, 22, 0, 0), otherGroup.From);
            Assert.Equal(new DateTime(2012, 5, 2, 6, 0, 0), otherGroup.To);
            MonitoringFilePreDefinition broken = otherGroup.MonitoringFilePreDefinitions.Single(c => c.FilePath.EndsWith("0002.mob"));
            Assert.True(broken.ParseErrorOccurred);
            broken.PredefinedPatient = new Patient { PatientId = Guid.NewGuid() };
            Assert.False(broken.ImportPossible);
        }

        private static MonitoringFilePreDefinition AddFile(MonitoringDevicePatientPreDefinition group, string path, Guid patientId, string from, string to)
        {
            var file = new MonitoringFilePreDefinition { Parent = group, FilePath = path, From = DateTime.Parse(from), To = DateTime.Parse(to), PredefinedPatient = new Patient { PatientId = patientId } };
            group.MonitoringFilePreDefinitions.Add(file);
            return file;
        }

        [Fact] // import and assignment windows: a file may not overlap another file of the same patient (by whole minutes, end exclusive)
        public void FileOverlappingAnotherFileOfTheSamePatientCanNotBeImported()
        {
            Guid patientA = Guid.NewGuid();
            Guid patientB = Guid.NewGuid();
            var device = new MonitoringDevicePreDefinition { DeviceId = "021.02.0026s" };
            var group = new MonitoringDevicePatientPreDefinition { Parent = device, DeviceId = device.DeviceId, MonitoringFilePreDefinitions = new ObservableCollection<MonitoringFilePreDefinition>() };
            device.MonitoringDevicePatientPreDefinitions.Add(group);
            MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.Clear();
            MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.Add(device);

            MonitoringFilePreDefinition first = AddFile(group, "a", patientA, "2012-05-02 10:00:00", "2012-05-02 11:00:00");
            MonitoringFilePreDefinition overlapping = AddFile(group, "b", patientA, "2012-05-02 10:59:00", "2012-05-02 12:00:00");
            MonitoringFilePreDefinition following = AddFile(group, "c", patientA, "2012-05-02 12:00:40", "2012-05-02 13:00:00");
            MonitoringFilePreDefinition otherPatient = AddFile(group, "d", patientB, "2012-05-02 10:30:00", "2012-05-02 10:45:00");
            MonitoringFilePreDefinition unknownPatient = AddFile(group, "e", PreDefinitionsComboBoxHelper.QuestionMarkId, "2012-05-02 10:30:00", "2012-05-02 10:45:00");

            Assert.True(UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(first));
            Assert.True(UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(overlapping));
            // 12:00:40 counts as 12:00, where "b" ends
            Assert.False(UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(following));
            Assert.False(UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(otherPatient));
            Assert.False(UnassignedFilesManager.IsFileTimeCuttingAnotherFileTime(unknownPatient));
            Assert.False(overlapping.ImportPossible);
            Assert.False(overlapping.AssignmentPossible);

            MonitoringDevicePreDefinition.AllMonitoringDevicePreDefinitions.Clear();
        }
    }
}
