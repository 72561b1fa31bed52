/*
 * Tests COBS framing on its own and through Transport. The first test round-trips bytes through
 * CobsEncoder and CobsDecoder. The others write frames with one Transport into a MemoryStream,
 * then read a copy of its bytes with a second Transport, so the receiver sees exactly what was
 * sent, damaged or cut where a test needs it.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ServiceInterface.Proto;
using Xunit;

namespace ServiceInterface.Tests
{
    public class FramingTests
    {
        [Fact]
        public void CobsRoundTripRemovesEveryZeroAndRestoresTheData()
        {
            // Zeros, and a run longer than one 254-byte block.
            var data = new byte[] { 0x11, 0x00, 0x00, 0x22 }.Concat(Enumerable.Range(1, 300).Select(i => (byte)(i % 255 + 1))).ToArray();

            // The input is 304 bytes. For i in 1..300, i % 255 + 1 lies in 1..255, so after 0x22
            // comes a run of 301 nonzero bytes that must be split into blocks.
            var encoded = new CobsEncoder().Encode(data);

            // Only the final encoded byte is exempt from the no-zero check.
            Assert.DoesNotContain((byte)0, encoded.Take(encoded.Length - 1));
            // DecodeInPlace writes its result over the encoded buffer and returns the decoded
            // length, so only that prefix is compared.
            var length = new CobsDecoder().DecodeInPlace(encoded, 0, encoded.Length);
            Assert.Equal(data, encoded.Take(length));
        }

        [Fact]
        public void FrameWithBadChecksumIsDroppedAndTheNextFrameIsRead()
        {
            var stream = new MemoryStream();
            var transport = new Transport(stream, new CobsEncoder(), new CobsDecoder());
            transport.SendFrame(new byte[] { 1, 2, 3 });
            var firstFrameEnd = (int)stream.Length;
            transport.SendFrame(new byte[] { 0, 4, 5 });

            var bytes = stream.ToArray();
            bytes[firstFrameEnd - 2]++; // the checksum byte of the first frame
            var receiver = new Transport(new MemoryStream(bytes), new CobsEncoder(), new CobsDecoder());

            // A bad checksum yields null rather than an exception, and the receiver has already
            // moved past the damaged frame.
            Assert.Null(receiver.ReceiveFrame());
            Assert.Equal(new byte[] { 0, 4, 5 }, receiver.ReceiveFrame());
        }

        [Fact]
        public void StreamThatEndsFailsTheReadInsteadOfSpinning()
        {
            var stream = new MemoryStream();
            new Transport(stream, new CobsEncoder(), new CobsDecoder()).SendFrame(new byte[] { 1, 2, 3 });
            var bytes = stream.ToArray();
            var whole = new Transport(new MemoryStream(bytes), new CobsEncoder(), new CobsDecoder());
            var cut = new Transport(new MemoryStream(bytes.Take(bytes.Length - 1).ToArray()), new CobsEncoder(), new CobsDecoder());

            // The reads run on a task, so a read that spins on an ended stream fails at the 5 s
            // wait instead of hanging the test run.
            var reads = Task.Run(() =>
            {
                Assert.Equal(new byte[] { 1, 2, 3 }, whole.ReceiveFrame());
                Assert.Throws<EndOfStreamException>(() => whole.ReceiveFrame());
                Assert.Throws<EndOfStreamException>(() => cut.ReceiveFrame());
            });

            Assert.True(reads.Wait(5000));
        }
    }
}
