/*
 * Computes a 16-bit CRC over the first length bytes, most significant bit first, with polynomial
 * 0x1021, start value 0xFFFF and no final XOR.
 */
namespace Checksum
{
    
    public class Crc16
    {
        public static ushort Compute_CRC16_CCITT_RB(byte[] bytes, int length)
        {
            ushort crc = 0xFFFF;
            // A length above bytes.Length throws IndexOutOfRangeException, and a length of zero
            // returns 0xFFFF.
            for (int i = 0; i < length; ++i)
            {
                crc ^= (ushort)(bytes[i] << 8);
                for (int j = 0; j < 8; ++j)
                {
                    if ((crc & 0x8000) > 0)
                        crc = (ushort)((crc << 1) ^ 0x1021);
                    else
                        crc = (ushort)(crc << 1);
                }
            }
            return crc;
        }

    }
}
