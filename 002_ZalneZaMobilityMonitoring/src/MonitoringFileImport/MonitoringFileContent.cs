using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ZalneZa.MobilityMonitoring.CRC;

namespace ZalneZa.MobilityMonitoring.MonitoringFileImport
{
    /// <summary>
    /// The content of one .mob file: ';'-separated text lines.
    /// Line 1: signature "@MSC;&lt;software version&gt;;&lt;file format version&gt;".
    /// Line 2 (format above 1.0 only): "CRC32;&lt;hex checksum&gt;" over every following line
    /// (checked by MobFileIntegrityChecker).
    /// Next line: the device configuration, stored as it is in MonitoringFile.DeviceConfig.
    /// Every further line: one monitoring item.
    /// The code fixes no column order of an item line, so the columns follow the order in which
    /// MonitoringItem declares its measured fields:
    /// Time;Counter;BedExit_FuntionSetting;BedExit_Alert;BedExit_Call;Mobility_Function;
    /// Mobility_Settings;Mobility_Alert;Mobility_Call;Mobility_UserInput;Measures_ControlSignal;
    /// Measures_RelevantMovement;Measures_Displacement;Measures_Variance;Measures_LastActivity;
    /// Measures_Position;Measures_Mass;Measures_CalculatedMicroActivity;System_Error;
    /// BedExit_Confirmation;UserInterface_AccousticAlert;UserInterface_KeysUnlocked;
    /// Measures_BedEmptyTimer;System_ErrorTimer
    /// Time is "yyyy-MM-dd HH:mm:ss" in UTC (the analysis shows stored times with ToLocalTime),
    /// numbers are invariant, the three flags are 0 or 1. A trailing ';' is allowed.
    /// </summary>
    public class MonitoringFileContent
    {
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        public string SoftwareVersion { get; private set; }
        public string ProtocolVersion { get; private set; }
        public string DeviceConfig { get; private set; }
        public List<MonitoringItem> MonitoringItems { get; private set; }

        public DateTime From
        {
            get { return MonitoringItems.Min(c => c.Time); }
        }

        public DateTime To
        {
            get { return MonitoringItems.Max(c => c.Time); }
        }

        /// <summary>
        /// Reads and checks a .mob file. Throws InvalidDataException when the checksum is wrong, the
        /// file is one of the known corrupt files, or it holds no monitoring item; a line that
        /// can't be parsed throws as well.
        /// </summary>
        public static MonitoringFileContent Read(string filePath)
        {
            if (!MobFileIntegrityChecker.isCRC32correct(filePath))
                throw new InvalidDataException("Wrong checksum: " + filePath);
            if (MobFileIntegrityChecker.isFileContentCorrupt(filePath))
                throw new InvalidDataException("Corrupt file content: " + filePath);

            List<string> lines = File.ReadLines(filePath).Where(c => c.Trim().Length > 0).ToList();
            string[] signature = lines[0].Split(';');
            MonitoringFileContent content = new MonitoringFileContent
            {
                SoftwareVersion = signature[1].Trim(),
                ProtocolVersion = signature[2].Trim(),
                MonitoringItems = new List<MonitoringItem>()
            };
            int configLine = Convert.ToDouble(content.ProtocolVersion, CultureInfo.InvariantCulture) <= 1.0 ? 1 : 2;
            content.DeviceConfig = lines[configLine].Trim();

            foreach (string line in lines.Skip(configLine + 1))
                content.MonitoringItems.Add(ParseMonitoringItem(line));

            if (content.MonitoringItems.Count == 0)
                throw new InvalidDataException("No monitoring data: " + filePath);
            return content;
        }

        private static MonitoringItem ParseMonitoringItem(string line)
        {
            string[] v = line.Trim().TrimEnd(';').Split(';').Select(c => c.Trim()).ToArray();
            if (v.Length != 24)
                throw new InvalidDataException("Monitoring item line with " + v.Length + " instead of 24 fields: " + line);
            CultureInfo ci = CultureInfo.InvariantCulture;
            return new MonitoringItem
            {
                MonitoringItemId = Guid.NewGuid(),
                Time = DateTime.ParseExact(v[0], TimeFormat, ci),
                Counter = int.Parse(v[1], ci),
                BedExit_FuntionSetting = byte.Parse(v[2], ci),
                BedExit_Alert = byte.Parse(v[3], ci),
                BedExit_Call = byte.Parse(v[4], ci),
                Mobility_Function = byte.Parse(v[5], ci),
                Mobility_Settings = byte.Parse(v[6], ci),
                Mobility_Alert = byte.Parse(v[7], ci),
                Mobility_Call = byte.Parse(v[8], ci),
                Mobility_UserInput = byte.Parse(v[9], ci),
                Measures_ControlSignal = byte.Parse(v[10], ci),
                Measures_RelevantMovement = byte.Parse(v[11], ci),
                Measures_Displacement = byte.Parse(v[12], ci),
                Measures_Variance = byte.Parse(v[13], ci),
                Measures_LastActivity = int.Parse(v[14], ci),
                Measures_Position = short.Parse(v[15], ci),
                Measures_Mass = short.Parse(v[16], ci),
                Measures_CalculatedMicroActivity = decimal.Parse(v[17], ci),
                System_Error = long.Parse(v[18], ci),
                BedExit_Confirmation = int.Parse(v[19], ci) != 0,
                UserInterface_AccousticAlert = int.Parse(v[20], ci) != 0,
                UserInterface_KeysUnlocked = int.Parse(v[21], ci) != 0,
                Measures_BedEmptyTimer = int.Parse(v[22], ci),
                System_ErrorTimer = int.Parse(v[23], ci)
            };
        }
    }
}
