/*
 * Runs ProtocolOverSerial over one end of a loopback TCP connection, while the test drives the
 * other end as the instrument through a bare Transport. xUnit builds a new instance for each test,
 * so the constructor opens a fresh socket pair and starts the protocol, and Dispose disposes the
 * protocol and closes the instrument's socket. In each test a peer thread reads the request frame
 * the protocol sends and then either answers or cuts the connection, while Process blocks on the
 * test thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evteto;
using Google.Protobuf;
using ProtobufInstrument;
using ServiceInterface.Proto;
using Xunit;

namespace ServiceInterface.Tests
{
    /// <summary>
    /// The serial protocol over a loopback socket, with an instrument peer that reads and writes
    /// frames.
    /// </summary>
    public sealed class SerialProtocolTests : IDisposable
    {
        private readonly TcpClient _toolSide;
        private readonly TcpClient _instrumentSide;
        private readonly Transport _peer;
        private readonly ProtocolOverSerial _protocol;

        public SerialProtocolTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped after its single
            // accept.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _toolSide = new TcpClient();
            _toolSide.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            _instrumentSide = listener.AcceptTcpClient();
            listener.Stop();

            _peer = new Transport(_instrumentSide.GetStream(), new CobsEncoder(), new CobsDecoder());
            _protocol = new ProtocolOverSerial(
                new Transport(_toolSide.GetStream(), new CobsEncoder(), new CobsDecoder()),
                new ProtocolConfiguration { ReadTimeOut_LongCall = 5000 });
            _protocol.Startup();
        }

        public void Dispose()
        {
            _protocol.Dispose();
            _instrumentSide.Close();
        }

        [Fact]
        public void RequestIsAnsweredAndTheInstrumentsPingIsReturned()
        {
            var instrument = new Instrument(new MInstrumentInfo { InstrumentName = "Seven" });
            var peer = new Thread(() =>
            {
                var request = MTelegram.Parser.ParseFrom(_peer.ReceiveFrame()).Request;
                // The ping request goes out before the response, so Process must answer a request
                // from the instrument while it waits for its own answer; the test thread then
                // reads that ping response back.
                _peer.SendFrame(new MTelegram { Request = new MRequest { Pingrequest = new MPingRequest() } }.ToByteArray());
                _peer.SendFrame(new MTelegram { Response = instrument.Answer(request) }.ToByteArray());
            });
            peer.Start();

            var response = _protocol.Process(new MRequest { Getinstrumentinforequest = new MGetInstrumentInfoRequest() }, 5000);

            Assert.Equal("Seven", response.Getinstrumentinforesponse.Info.InstrumentName);
            Assert.True(MTelegram.Parser.ParseFrom(_peer.ReceiveFrame()).Response.Pingresponse.Success);
        }

        [Fact]
        public void LostPortClosesTheConnectionAndFailsTheWaitingRequest()
        {
            var closed = new ManualResetEventSlim();
            _protocol.ConnectionClosed += (sender, e) => closed.Set();
            var peer = new Thread(() =>
            {
                _peer.ReceiveFrame();
                // As when the adapter is unplugged: the port's handle goes away under the reader.
                _toolSide.Close();
            });
            peer.Start();

            var error = Assert.ThrowsAny<Exception>(
                () => _protocol.Process(new MRequest { Pingrequest = new MPingRequest() }, 5000));
            // The failure must come from the lost connection, not from the 5000 ms wait running
            // out.
            Assert.IsNotType<TimeoutException>(error);
            Assert.True(closed.Wait(5000));
        }
    }
}
