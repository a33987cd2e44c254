using System;
using System.IO;
using ZalneZa.MobilityMonitoring.CRC;
using ZalneZa.MobilityMonitoring.MonitoringFileImport;
using Xunit;

namespace MobilityMonitoring.Tests
{
    /// <summary>Reading and checking a .mob file before its import (MobFileIntegrityChecker, CRCTool, MonitoringFileContent).</summary>
    public class MobFileTests : IDisposable
    {
        private const string Config = "3;3;255;1;1;7;1;255;3;1;1;7;65535;1;15;15;65535;-1;-1;4294967295;65535;";
        private const string Item1 = "2012-05-02 10:00:00;1;1;0;0;1;3;0;0;0;2;4;37;8;0;1;750;13.67;0;0;0;1;0;0";
        private const string Item2 = "2012-05-02 10:05:00;2;1;1;0;1;3;0;0;0;0;0;0;0;300;0;750;0.00;0;1;0;0;120;0";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "mobfiletests_" + Guid.NewGuid().ToString("N"));

        public MobFileTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string Write(string name, string lineEnd, params string[] lines)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, string.Join(lineEnd, lines) + lineEnd);
            return path;
        }

        [Fact] // import of a format 1.3 file: checksum (worked out apart from the code, CRC-32/MPEG-2 over byte-swapped words), then the data
        public void GoodFileWithChecksumIsReadIntoConfigAndItems()
        {
            // The checksum covers the lines after it with "\n" ends, so CRLF files pass as well.
            string path = Write("good.mob", "\r\n", "@MSC;5.03-6 04.03.10;1.3", "CRC32;AD86FD19", Config, Item1, Item2);

            Assert.True(MobFileIntegrityChecker.isCRC32correct(path));
            Assert.False(MobFileIntegrityChecker.isFileContentCorrupt(path));

            MonitoringFileContent content = MonitoringFileContent.Read(path);
            Assert.Equal("5.03-6 04.03.10", content.SoftwareVersion);
            Assert.Equal("1.3", content.ProtocolVersion);
            Assert.Equal(Config, content.DeviceConfig);
            Assert.Equal(new DateTime(2012, 5, 2, 10, 0, 0), content.From);
            Assert.Equal(new DateTime(2012, 5, 2, 10, 5, 0), content.To);
            Assert.Equal(2, content.MonitoringItems.Count);
            var second = content.MonitoringItems[1];
            Assert.Equal(2, second.Counter);
            Assert.Equal((byte)1, second.BedExit_Alert);
            Assert.Equal(300, second.Measures_LastActivity);
            Assert.True(second.BedExit_Confirmation);
            Assert.False(second.UserInterface_KeysUnlocked);
            Assert.Equal(120, second.Measures_BedEmptyTimer);
            Assert.Equal(13.67m, content.MonitoringItems[0].Measures_CalculatedMicroActivity);
        }

        [Fact] // one changed value in a data line fails the checksum and the file is not read
        public void ChangedDataFailsTheChecksum()
        {
            string path = Write("bad.mob", "\n", "@MSC;5.03-6 04.03.10;1.3", "CRC32;AD86FD19", Config, Item1, Item2.Replace(";300;", ";301;"));

            Assert.False(MobFileIntegrityChecker.isCRC32correct(path));
            Assert.Throws<InvalidDataException>(() => MonitoringFileContent.Read(path));
        }

        [Fact] // known corrupt file: software 5.03, format 1.3, last line repeats the configuration; the checksum itself is right
        public void KnownCorruptFileIsRefusedThoughItsChecksumIsRight()
        {
            string path = Write("mm328.mob", "\n", "@MSC;5.03-6 04.03.10;1.3", "CRC32;858537FF", Config, Item1, "2;" + Config);

            Assert.True(MobFileIntegrityChecker.isCRC32correct(path));
            Assert.True(MobFileIntegrityChecker.isFileContentCorrupt(path));
            Assert.Throws<InvalidDataException>(() => MonitoringFileContent.Read(path));

            // the same content from another software version is not the known case
            string other = Write("other.mob", "\n", "@MSC;5.04-1 01.06.10;1.3", "CRC32;858537FF", Config, Item1, "2;" + Config);
            Assert.False(MobFileIntegrityChecker.isFileContentCorrupt(other));
        }

        [Fact] // format 1.0 (the sample recordings): no checksum line, the configuration follows the signature
        public void FormatOneWithoutChecksumIsRead()
        {
            string path = Write("old.mob", "\r\n", "@MSC;5.03-6 04.03.10;1.0", Config, Item1, Item2);

            Assert.True(MobFileIntegrityChecker.isCRC32correct(path));
            MonitoringFileContent content = MonitoringFileContent.Read(path);
            Assert.Equal(Config, content.DeviceConfig);
            Assert.Equal(2, content.MonitoringItems.Count);
        }
    }
}
