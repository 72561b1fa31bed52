/*
 * Frames telegram bytes for a plain byte stream. SendFrame prefixes a two-byte length, appends a
 * checksum, runs these bytes through the encoder, and writes the delimiter, the version tag and
 * the encoded bytes. ReceiveFrame gathers stream bytes in a fixed buffer, drops bytes until a 0x00
 * 0xa1 start, waits for the next zero byte that ends the encoded part, decodes it in place and
 * checks the checksum. Bytes that follow a frame stay in the buffer for the next call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ServiceInterface.Proto
{
    // Stream format:
    //
    // Delimiter-byte   ::= 0x00
    // Version-tag-byte ::= 0xa1
    // Length-bytes     ::= length of Data, two bytes, low byte first
    // Checksum-byte    ::= low byte of the sum of the version tag and all preceding bytes
    //
    // Stream            ::= { Frame }+
    // Frame             ::= Delimiter-byte Version-tag-byte COBS(Length-bytes Data Checksum-byte)
    //
    // COBS = Constant Overhead Byte Stuffing
    //
    internal class Transport : IDisposable
    {
        private readonly ILogger _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Capacity of the receive buffer. An encoded frame that fills it without a terminating
        /// zero makes ReceiveFrame throw.
        /// </summary>
        private const int MaxFrameLength = 65800;
        private const int FrameStartLength = 1; // 0x00
        private const int VersionTagLength = 1; // 0xa1
        private const int LengthLength = 2;
        private const byte VersionTag = 0xa1;

        private readonly Stream _stream;
        private readonly IFrameEncoder _encoder;
        private readonly IFrameDecoder _decoder;
        /// <summary>
        /// Holds received bytes from index 0. _readBufferIndex is the count of valid bytes in it.
        /// </summary>
        private readonly byte[] _readBuffer = new byte[MaxFrameLength];

        private int _readBufferIndex;

        public Transport(Stream stream, IFrameEncoder encoder, IFrameDecoder decoder)
        {
            _stream = stream;
            _encoder = encoder;
            _decoder = decoder;
        }

        public void SendFrame(byte[] data)
        {

            // 0xffff is the largest length the two length bytes can carry.
            if (data.Length > 0xffff)
            {
                throw new ArgumentException("Frame exceeds maximum size");
            }

            // create frame extended by 2 length bytes and 1 checksum byte
            // | Length | Data | Checksum |
            var frame = new byte[data.Length + 3];
            // Low byte first: for example, 300 data bytes give 0x2C, then 0x01.
            frame[0] = (byte)(data.Length & 0xff);
            frame[1] = (byte)((data.Length >> 8) & 0xff);
            data.CopyTo(frame, 2);


            // compute checksum ::= low byte of the sum of the version tag and the preceding bytes
            byte sum = VersionTag;
            // The checksum slot is still zero, so summing the whole array adds nothing for it. For
            // data 0x10 0x20 0x30, the sum is 0xa1 + 0x03 + 0x00 + 0x10 + 0x20 + 0x30 = 0x104, and
            // the stored byte is 0x04.
            foreach (byte c in frame)
            {
                sum += c;
            }
            frame[frame.Length - 1] = sum;


            // run encoder on length, data and checksum bytes: "COBS(Length-bytes Data Checksum-byte)"
            var encodedFrame = _encoder.Encode(frame);
            // create new frame for transmission
            // | Delimiter = 0x00 | VersionTag = 0xa1 | COBS(Length << Data << Checksum) |
            var tx_frame = new byte[VersionTagLength + FrameStartLength + encodedFrame.Length];
            // The delimiter and the tag are written unencoded, in front of the encoded bytes.
            tx_frame[0] = 0x00;
            tx_frame[1] = VersionTag;
            encodedFrame.CopyTo(tx_frame, 2);

            // Only the encoded part is logged, without the delimiter and the tag.
            _log.Debug("TX: " + FormatHelper.Format(encodedFrame, 0, encodedFrame.Length));
            _stream.Write(tx_frame, 0, tx_frame.Length);
        }

        /// <summary>
        /// Returns the data of one frame, or null when the checksum does not match. Throws
        /// EndOfStreamException when the stream reads 0 bytes.
        /// </summary>
        public byte[] ReceiveFrame()
        {
            bool frameStartFound = false;

            // look for start 0x00, 0xa1
            while (!frameStartFound)
            {
                // At least two bytes are needed before the start pattern can be tested.
                if (_readBufferIndex < 2)
                {
                    var read = _stream.Read(_readBuffer, _readBufferIndex, _readBuffer.Length - _readBufferIndex);
                    if (read == 0)
                    {
                        throw new EndOfStreamException();
                    }
                    _readBufferIndex += read;
                    continue;
                }

                // Shifts the buffer left by one byte per pass. For example, 0x55 0x00 0xa1 becomes
                // 0x00 0xa1 after one pass.
                if (_readBuffer[0] != 0x00 || _readBuffer[1] != VersionTag)
                {
                    Array.Copy(_readBuffer, 1, _readBuffer, 0, _readBufferIndex - 1);
                    _readBufferIndex--;
                }
                else
                {
                    frameStartFound = true;
                }
            }
            do
            {
                // Searches the valid bytes from index 1. Index 1 holds the tag, so a match lies at
                // 2 or later, and -1 means no end is buffered yet.
                var indexFrameEnd = Array.FindIndex(_readBuffer, 1, _readBufferIndex - 1, b => b == 0);

                if (indexFrameEnd > 0)
                {
                    try
                    {
                        _log.Debug("RX: " + FormatHelper.Format(_readBuffer, 0, indexFrameEnd + 1));

                        // The code reads the returned value as the number of decoded bytes now
                        // stored from index 2.
                        var length = _decoder.DecodeInPlace(_readBuffer, 2, indexFrameEnd-1);
                        // checksum computation
                        byte sum = 0x00;
                        // Index 1 holds the tag, so the sum covers the tag, the length bytes and
                        // the data, as the sender's does. For 3 data bytes, length is 6: bytes 1
                        // to 6 are summed and compared with byte 7.
                        for (int i = 1; i <= length; i++)
                        {
                            sum += _readBuffer[i];
                        }

                        if (sum != _readBuffer[1 + length])
                        {
                            _log.Debug("Frame with invalid checksum received");
                            return null;
                        }
                        // Skips the delimiter, the tag and the two length bytes. length - 3 then
                        // drops the length bytes and the checksum; for example, length 6 yields 3
                        // data bytes.
                        return _readBuffer.Skip(4).Take(length-3).ToArray();
                    }
                    finally
                    {
                        // Runs on both return paths, so the consumed bytes up to and including the
                        // zero are removed even after a checksum failure. Any bytes after them
                        // move to index 0.
                        if (indexFrameEnd + 1 < _readBufferIndex)
                        {
                            _log.Debug("Moving data to front of read buffer");
                            Array.Copy(_readBuffer, indexFrameEnd + 1, _readBuffer, 0, _readBufferIndex - (indexFrameEnd + 1));
                        }
                        _readBufferIndex -= indexFrameEnd + 1;
                    }
                }

                var more = _stream.Read(_readBuffer, _readBufferIndex, _readBuffer.Length - _readBufferIndex);
                // A read of zero bytes while the buffer still has room means the stream has ended.
                if (more == 0 && _readBufferIndex < _readBuffer.Length)
                {
                    throw new EndOfStreamException();
                }
                _readBufferIndex += more;
            } while (_readBuffer.Length - _readBufferIndex > 0);

            // Reached only when the buffer is full and still has no terminating zero.
            throw new Exception("Frame exceeds maximum size");
        }

        public void Dispose()
        {
            try
            {
                // Errors from disposing the stream are ignored.
                _stream?.Dispose();
            }
            catch
            {
            }
        }
    }
}
