using System;

namespace Utilities
{
    /// <summary>
    /// <see cref="CRC32Calculator"/> class.
    /// CRC-32 (polynomial 0x04C11DB7, reflected) from a given initial register; the result is
    /// complemented, so a seed of 0xFFFFFFFF gives the common CRC-32.
    /// </summary>
    public static class CRC32Calculator
    {
        private static readonly UInt32[] table = createTable();

        private static UInt32[] createTable()
        {
            UInt32[] result = new UInt32[256];
            for (UInt32 i = 0; i < 256; i++)
            {
                UInt32 crc = i;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
                result[i] = crc;
            }
            return result;
        }

        public static UInt32 EvaluateCRC32(byte[] data, UInt32 seed)
        {
            UInt32 crc = seed;
            foreach (byte b in data)
            {
                crc = (crc >> 8) ^ table[(crc ^ b) & 0xFF];
            }
            return ~crc;
        }
    }
}
