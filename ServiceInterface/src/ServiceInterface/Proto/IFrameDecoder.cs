/*
 * Decodes within the caller's buffer; Transport treats the returned int as the decoded byte count.
 */
namespace ServiceInterface.Proto
{
    public interface IFrameDecoder
    {
        int DecodeInPlace(byte[] buffer, int offset, int length);
    }
}
