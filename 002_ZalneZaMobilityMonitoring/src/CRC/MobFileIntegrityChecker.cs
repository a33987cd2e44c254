using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace ZalneZa.MobilityMonitoring.CRC
{
    public class MobFileIntegrityChecker
    {
        /// <summary>
        /// Check the CRC code of the old .mob file format.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool isCRC32correct(String filename)
        {
            using (StreamReader sr = File.OpenText(filename))
            {
                // firsl line (signature)
                string sSignatureLine = sr.ReadLine();

                // The third field is the file format version, e.g. "1.3". A missing first line or
                // too few fields throws to the caller.
                var values = sSignatureLine.Split(new char[] { ';' });

                double dVersion = Convert.ToDouble(values[2].Trim(), CultureInfo.InvariantCulture);
                // Versions up to 1.0 carry no checksum and pass unchecked.
                if (dVersion <= 1.0) // checksum only in new format
                {
                    return true;
                }

                // second line (checksum, file format versin)
                String sCrcLine = sr.ReadLine();

                string sChecksum = sCrcLine.Split(new char[] { ';' })[1].Trim();
                // The second field is hex, e.g. "1A2B" gives 0x1A2B = 6699.
                uint iChecksumExpected = Convert.ToUInt32(sChecksum, 16);

                var cTempEnc = new UTF8Encoding();
                // Sized as twice the file length to leave room for padding; the header lines count
                // toward the length but are not copied.
                byte[] bBytes = new byte[sr.BaseStream.Length*2];
                int iByteCnt = 0;

                while (sr.Peek() >= 0)
                {
                    // ReadLine strips the terminator, so every line is hashed with a single "\n"
                    // whether the file uses CRLF or LF.
                    string sLine = sr.ReadLine() + "\n";
                    byte[] bLine = cTempEnc.GetBytes(sLine);
                    int cbInBytes = cTempEnc.GetByteCount(sLine);

                    // Round up the length of string to a multiple of 4 by adding 0 (4 byte) blocks to the end of the string. From C standard
                    int pad = cbInBytes % 4 != 0 ? 4 - cbInBytes % 4 : 0;
                    if (pad > 0)
                    {
                        bLine = bLine.Concat(new byte[pad]).ToArray();
                    }

                    // Reverses the bytes in each 4-byte word: "abcd" is fed as "dcba".
                    for (int i = 0; i < cbInBytes; i += 4)
                    {
                        bBytes[iByteCnt++] = bLine[i + 3];
                        bBytes[iByteCnt++] = bLine[i + 2];
                        bBytes[iByteCnt++] = bLine[i + 1];
                        bBytes[iByteCnt++] = bLine[i + 0];
                    }
                }

                // from stm
                CRCTool cCRC = new CRCTool();
                cCRC.Init(CRCTool.CRCCode.CRC32_STM);
                // Only the filled part of the buffer is hashed.
                UInt32 iChecksum = cCRC.calc(bBytes.Take(iByteCnt));

                return iChecksum == iChecksumExpected;
            }
        }

        /// <summary>
        /// Checks if the given .mob file content is defined as corrupt/broken and cannot be read correctly.
        /// </summary>
        /// <returns>true if the file is corrupt, false if the file seems to be ok</returns>
        public static bool isFileContentCorrupt(String filename)
        {
            return isKnownCorruptSoftware503File(filename);
        }

        /// <summary>
        /// A match needs software version 5.03 (text before '-'), file version 1.3, and a last line
        /// that matches the fixed text from its first ';' on.
        /// </summary>
        private static bool isKnownCorruptSoftware503File(string filename)
        {
            /* Eigenschaften der Datei:
               * 1. Zeile Format: '@MSC;5.03-6 04.03.10;1.3'
               * 2. Zeile: '3;3;255;1;1;7;1;255;3;1;1;7;65535;1;15;15;65535;-1;-1;4294967295;65535;'
               * 
               * Version in Server inot supported: Exception: Version wird für Import nicht unterstützt: V5.03
            */

            using (StreamReader sr = File.OpenText(filename))
            {
                // firsl line (signature)
                string sSignatureLine = sr.ReadLine();

                // null if the version cannot be parsed
                double? dSoftwareVersion = null;

                try
                {
                    // try parsing the software version
                    string sSoftwareVersion = sSignatureLine.Split(new char[] { ';' })[1].Trim();
                    // Without a '-', Substring throws and the catch below returns false.
                    sSoftwareVersion = sSoftwareVersion.Substring(0, sSoftwareVersion.IndexOf('-'));
                    double dTempValue;

                    if (double.TryParse(sSoftwareVersion, System.Globalization.NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dTempValue))
                        dSoftwareVersion = dTempValue;
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }

                // don't go on if the software version requirements are not met...
                if (dSoftwareVersion != 5.03)
                    return false;

                // parse the file version
                double dFileVersion = Convert.ToDouble(sSignatureLine.Split(new char[] { ';' })[2].Trim(), CultureInfo.InvariantCulture);

                // don't go on if the file version requirements are not met...
                if (dFileVersion != 1.3)
                    return false;

                // now read the last row for checking this row: ';3;3;255;1;1;7;1;255;3;1;1;7;65535;1;15;15;65535;-1;-1;4294967295;65535;'
                try
                {
                    // Reads the file again to reach the last line. An empty file, or a last line
                    // without ';', throws to the caller.
                    string sLastLine = File.ReadLines(filename).Last();
                    // Keeps the first ';' and everything after it, so the leading field is
                    // ignored.
                    string sLastPartialLine = sLastLine.Substring(sLastLine.IndexOf(';'));

                    if (string.Equals(sLastPartialLine, ";3;3;255;1;1;7;1;255;3;1;1;7;65535;1;15;15;65535;-1;-1;4294967295;65535;"))
                        return true;

                }
                finally
                {
                }
            }

            return false;
        }

    }
}
