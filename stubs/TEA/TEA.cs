// Stand-in for the TEA library (namespace TEA, class TEA) that encrypts the blocks of the hoover data files, with the
// members this project calls. It is the Tiny Encryption Algorithm (64-bit blocks, 128-bit key, 32 cycles); text maps
// one byte per character and the key is the text of the key string, padded with zero bytes to 16.
using System;
using System.Text;

namespace TEA
{
    /// <summary>
    /// Encrypts 8-character blocks with the Tiny Encryption Algorithm.
    /// </summary>
    public static class TEA
    {
        public enum Endianess
        {
            LittleEndian,
            BigEndian
        }

        private const uint Delta = 0x9E3779B9;

        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private static Endianess _endianess = Endianess.LittleEndian;

        /// <summary>
        /// Sets the byte order in which blocks and key are read as 32-bit words and the result is written.
        /// </summary>
        public static void SetEndianess(Endianess endianess)
        {
            _endianess = endianess;
        }

        /// <summary>
        /// Encrypts the text, whose length must be a multiple of 8 characters, and returns the encrypted bytes.
        /// </summary>
        public static byte[] Encrypt(string data, string key)
        {
            byte[] bytes = Latin1.GetBytes(data);
            if (bytes.Length % 8 != 0)
            {
                throw new ArgumentException("The data must be a multiple of 8 characters long.", nameof(data));
            }

            byte[] keyBytes = new byte[16];
            byte[] givenKey = Latin1.GetBytes(key ?? string.Empty);
            Array.Copy(givenKey, keyBytes, Math.Min(givenKey.Length, keyBytes.Length));
            uint[] k = { ReadWord(keyBytes, 0), ReadWord(keyBytes, 4), ReadWord(keyBytes, 8), ReadWord(keyBytes, 12) };

            var result = new byte[bytes.Length];
            for (int offset = 0; offset < bytes.Length; offset += 8)
            {
                uint v0 = ReadWord(bytes, offset);
                uint v1 = ReadWord(bytes, offset + 4);
                uint sum = 0;
                for (int cycle = 0; cycle < 32; cycle++)
                {
                    sum += Delta;
                    v0 += ((v1 << 4) + k[0]) ^ (v1 + sum) ^ ((v1 >> 5) + k[1]);
                    v1 += ((v0 << 4) + k[2]) ^ (v0 + sum) ^ ((v0 >> 5) + k[3]);
                }

                WriteWord(result, offset, v0);
                WriteWord(result, offset + 4, v1);
            }

            return result;
        }

        private static uint ReadWord(byte[] bytes, int offset)
        {
            uint word = 0;
            for (int i = 0; i < 4; i++)
            {
                int index = _endianess == Endianess.BigEndian ? offset + i : offset + 3 - i;
                word = (word << 8) | bytes[index];
            }

            return word;
        }

        private static void WriteWord(byte[] bytes, int offset, uint word)
        {
            for (int i = 3; i >= 0; i--)
            {
                int index = _endianess == Endianess.BigEndian ? offset + i : offset + 3 - i;
                bytes[index] = (byte)word;
                word >>= 8;
            }
        }
    }
}
