/*
 * Applies COBS framing so the output holds no zero except the terminating delimiter, starting a
 * fresh code byte after every 254 non-zero bytes.
 */
namespace ServiceInterface.Proto
{
    using System.Linq;

    internal class CobsEncoder : IFrameEncoder
    {
        public byte[] Encode(byte[] buffer)
        {
            var input = 0;
            var output = 1;
            var code = 0u;
            var length = buffer.Length;

            // Sized for the worst case: a leading code, one extra code per 254 bytes and the
            // delimiter. For example, { 0x11, 0x00, 0x22 } becomes { 0x02, 0x11, 0x02, 0x22, 0x00
            // }.
            var o = new byte[length + 2 + (length / 254)];
            o[code] = 1;
            while (length-- > 0)
            {
                if (buffer[input] != 0)
                {
                    o[output++] = buffer[input++];
                    ++o[code];
                }
                else
                {
                    code = (uint)output++;
                    o[code] = 1;
                    ++input;
                }
                if (o[code] == 0xFF && length > 0)
                {
                    code = (uint)output++;
                    o[code] = 1;
                }
            }
            o[output++] = 0;
            return o.Take(output).ToArray();
        }
    }
}
