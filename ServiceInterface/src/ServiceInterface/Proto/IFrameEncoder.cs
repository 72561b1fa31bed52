/*
 * Encodes into a new array; Transport passes the length bytes, the data and the checksum through
 * it.
 */
namespace ServiceInterface.Proto
{
    public interface IFrameEncoder
    {
        byte[] Encode(byte[] buffer);
    }
}
