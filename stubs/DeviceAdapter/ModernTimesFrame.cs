// Stand-in for the framing of the vendor DeviceAdapter assembly (the sample changer's wire
// protocol). Own frame layout: STX, message id (16 bit), parameter count (8 bit), the parameters
// as 32 bit little-endian words, an XOR check byte over id, count and parameters, ETX.
using System.Collections.Generic;
using System.IO;

namespace DeviceAdapter
{
    internal static class ModernTimesFrame
    {
        private const byte STX = 0x02;
        private const byte ETX = 0x03;

        internal static byte[] encode(uint cmd, IList<uint> parameters)
        {
            List<byte> body = new List<byte> { (byte)cmd, (byte)(cmd >> 8), (byte)parameters.Count };
            foreach (uint p in parameters)
            {
                body.AddRange(new[] { (byte)p, (byte)(p >> 8), (byte)(p >> 16), (byte)(p >> 24) });
            }
            byte check = 0;
            foreach (byte b in body)
            {
                check ^= b;
            }
            body.Insert(0, STX);
            body.Add(check);
            body.Add(ETX);
            return body.ToArray();
        }

        /// <summary>
        /// Reads one frame. Returns null at the end of the stream; throws InvalidDataException on a
        /// frame that does not start, check or end as it should (the stream is then read on from
        /// the next byte).
        /// </summary>
        internal static ModernTimesMessage decode(Stream stream)
        {
            int first = stream.ReadByte();
            if (first < 0)
            {
                return null;
            }
            if (first != STX)
            {
                throw new InvalidDataException("Frame does not start with STX.");
            }
            byte[] head = readExactly(stream, 3);
            byte[] rest = head == null ? null : readExactly(stream, head[2] * 4 + 2);
            if (rest == null)
            {
                return null;
            }
            byte check = (byte)(head[0] ^ head[1] ^ head[2]);
            ModernTimesMessage message = new ModernTimesMessage();
            message.cmd = (uint)(head[0] | head[1] << 8);
            for (int i = 0; i < head[2]; i++)
            {
                int o = i * 4;
                check ^= (byte)(rest[o] ^ rest[o + 1] ^ rest[o + 2] ^ rest[o + 3]);
                message.paramsList.Add((uint)(rest[o] | rest[o + 1] << 8 | rest[o + 2] << 16 | rest[o + 3] << 24));
            }
            if (check != rest[rest.Length - 2] || rest[rest.Length - 1] != ETX)
            {
                throw new InvalidDataException("Frame check failed.");
            }
            message.length = (uint)message.paramsList.Count;
            return message;
        }

        private static byte[] readExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                {
                    return null;
                }
                done += n;
            }
            return buffer;
        }
    }
}
