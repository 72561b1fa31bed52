/*
 * Reverses COBS framing in place. Each code byte says how many following bytes are copied before
 * an implied zero, and a zero code ends the frame.
 */
namespace ServiceInterface.Proto
{
    internal class CobsDecoder : IFrameDecoder
    {
        public int DecodeInPlace(byte[] buffer, int offset, int length)
        {
            var input = offset;
            var output = offset;
            var code = 0;
            var copy = true;
            var block = 0xFF;
            while (length-- > 0)
            {
                if (code != 0)
                {
                    copy = false;
                    buffer[output++] = buffer[input++];
                }
                else
                {
                    if (block != 0xFF) // No final zero code
                    {
                        copy = true;
                        buffer[output++] = 0;
                    }

                    block = code = buffer[input++];
                    if (block == 0)
                    {
                        break;
                    }
                }

                --code;
            }
            // Drops the zero inferred after the last block, so { 0x03, 0x11, 0x22, 0x00 } decodes
            // to { 0x11, 0x22 } and returns 2.
            return copy ? output - offset - 1 : output - offset;
        }
    }
}
