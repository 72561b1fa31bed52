// Stands in for an instrument's network side: like the instrument, it dials the tool's telegram
// stream server (gRPC over SSL), asks for the tool with RequestLars, then answers every request
// telegram on the Serve stream through its Instrument and passes the instrument's notifications on.
namespace ProtobufInstrument
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using Evteto;
    using EvtetoGrpc;
    using Grpc.Core;

    public sealed class InstrumentLink : IDisposable
    {
        private readonly Instrument _instrument;
        private readonly Channel _channel;
        private readonly SemaphoreSlim _writeSlot = new SemaphoreSlim(1);
        private AsyncDuplexStreamingCall<MTelegram, MTelegram> _call;
        private Task _reader;
        private bool _disposed;

        private InstrumentLink(Instrument instrument, Channel channel)
        {
            _instrument = instrument;
            _channel = channel;
        }

        /// <summary>
        /// Connects to the tool at host:port, trusting the certificate the tool's assembly ships.
        /// </summary>
        public static async Task<InstrumentLink> ConnectAsync(Instrument instrument, string host, int port)
        {
            string certificate;
            using (var stream = typeof(MTelegram).Assembly.GetManifestResourceStream("ServiceInterface.Proto.server.csr"))
            using (var reader = new StreamReader(stream))
            {
                certificate = reader.ReadToEnd();
            }

            var link = new InstrumentLink(instrument, new Channel(host, port, new SslCredentials(certificate)));
            var client = new LarsTelegramStream.LarsTelegramStreamClient(link._channel);
            var granted = await client.RequestLarsAsync(
                new MRequestLarsRequest { InstrumentName = instrument.Info.InstrumentName });
            if (!granted.Success)
            {
                await link._channel.ShutdownAsync();
                throw new InvalidOperationException("The tool refused the instrument");
            }

            link._call = client.Serve();
            instrument.Notify += link.Send;
            link._reader = Task.Run(link.ReadAsync);
            return link;
        }

        private async Task ReadAsync()
        {
            try
            {
                while (await _call.ResponseStream.MoveNext(CancellationToken.None))
                {
                    var telegram = _call.ResponseStream.Current;
                    if (telegram.PayloadCase == MTelegram.PayloadOneofCase.Request)
                    {
                        await WriteAsync(new MTelegram { Response = _instrument.Answer(telegram.Request) });
                    }
                }
            }
            catch (RpcException)
            {
                // The tool closed the stream.
            }
        }

        private void Send(MNotification notification)
        {
            WriteAsync(new MTelegram { Notification = notification }).ContinueWith(t => t.Exception);
        }

        private async Task WriteAsync(MTelegram telegram)
        {
            // A gRPC stream takes one write at a time.
            await _writeSlot.WaitAsync();
            try
            {
                await _call.RequestStream.WriteAsync(telegram);
            }
            finally
            {
                _writeSlot.Release();
            }
        }

        /// <summary>
        /// The instrument goes away: the stream is cancelled without a goodbye.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _instrument.Notify -= Send;
            _call?.Dispose();
            _reader?.Wait(5000);
            _channel.ShutdownAsync().Wait(5000);
        }
    }
}
