using System;

namespace BravoNia.Tool
{
    public class Tool
    {
        /// <summary>
        /// Modbus RTU CRC-16 (polynomial 0xA001, start 0xFFFF) of a frame without its last two
        /// bytes, which hold the CRC. Returns the high byte, then the low byte.
        /// </summary>
        public static byte[] CRC16(byte[] data)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < data.Length - 2; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return new byte[] { (byte)(crc >> 8), (byte)crc };
        }
    }
}
