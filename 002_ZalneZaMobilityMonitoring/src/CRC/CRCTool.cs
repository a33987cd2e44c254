using System;
using System.Collections.Generic;

namespace ZalneZa.MobilityMonitoring.CRC
{
    /// <summary>
    /// CRC calculator for the .mob checksum line (see MobFileIntegrityChecker).
    /// CRC32_STM is the CRC unit of the STM32 controllers: polynomial 0x04C11DB7, start value
    /// 0xFFFFFFFF, bits fed most significant first, no final xor, over 32-bit words. The checker
    /// already reverses the bytes of each word, so over the bytes it hands in this is
    /// CRC-32/MPEG-2 (check value of "123456789" is 0x0376E6E7).
    /// </summary>
    public class CRCTool
    {
        public enum CRCCode
        {
            CRC32_STM
        }

        private uint polynomial;
        private uint initialValue;

        public void Init(CRCCode code)
        {
            switch (code)
            {
                case CRCCode.CRC32_STM:
                    polynomial = 0x04C11DB7;
                    initialValue = 0xFFFFFFFF;
                    break;
            }
        }

        public uint calc(IEnumerable<byte> data)
        {
            uint crc = initialValue;
            foreach (byte b in data)
            {
                crc ^= (uint)b << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x80000000) != 0)
                        crc = (crc << 1) ^ polynomial;
                    else
                        crc <<= 1;
                }
            }
            return crc;
        }
    }
}
