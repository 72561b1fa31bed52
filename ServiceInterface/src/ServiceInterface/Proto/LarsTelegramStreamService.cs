/*
 * Exposes a gRPC service that lets one client at a time lease a telegram stream and hand it to an
 * ILars3TelegramStreamProxy. A client calls RequestLars to get the lease, Serve to pass both
 * stream ends to the proxy, and ReleaseLars to cancel the proxy's work and return the lease; the
 * _connections counter links these calls. DownloadFile streams a local file in 64 KiB chunks and
 * reports Start, Progress, End and Null states through the proxy.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Evteto;
using EvtetoGrpc;
using ServiceInterface.Proto;

namespace ServiceInterface.Proto
{
    // This class is a gRPC service implementation to provide a gRPC stream on top of a SiLA 1.x data link layer
    internal class LarsTelegramStreamService : LarsTelegramStream.LarsTelegramStreamBase
    {
        private readonly ILogger _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ILars3TelegramStreamProxy _proxy;
        /// <summary>
        /// Lease counter that stays 0 or 1. RequestLars increments it only from 0, ReleaseLars
        /// decrements it only above 0, and a lost connection resets it to 0.
        /// </summary>
        private int _connections = 0;


        public LarsTelegramStreamService(ILars3TelegramStreamProxy proxy)
        {
            _proxy = proxy;
        }

        public override Task<MRequestLarsResponse> RequestLars(MRequestLarsRequest request, ServerCallContext context)
        {
            _log.Debug("RequestLars " + request.InstrumentName);
            // A held lease is dropped once the proxy no longer reports kConnected, so a lease left
            // from a lost connection does not block the next request.
            if (_connections > 0 && _proxy.getConnectedState() != AbstractProtocol.EConnectionState.kConnected)
                _connections = 0;

            if (_connections == 0)
            {
                _log.Debug("RequestLars: approved " + request.InstrumentName);
                _connections++;

                return Task.FromResult(new MRequestLarsResponse {Success = true});
            }
            else
            {
                _log.Debug("RequestLars: rejected " + request.InstrumentName);

                return Task.FromResult(new MRequestLarsResponse {Success = false});
            }
        }


        public override Task Serve(IAsyncStreamReader<MTelegram> requestStream,
            IServerStreamWriter<MTelegram> responseStream, ServerCallContext context)
        {
            _log.Debug("System: begin serving");

            // The proxy call runs synchronously and the returned Task is already completed, so the
            // gRPC call finishes as soon as _proxy.Serve returns.
            _proxy.Serve(requestStream, responseStream, context);

            _log.Debug("System: end serving");
            return Task.FromResult(responseStream);
        }


        public override Task<MReleaseLarsResponse> ReleaseLars(MReleaseLarsRequest request, ServerCallContext context)
        {
            // Pending proxy work is cancelled before the counter is checked, even when no lease is
            // held.
            _proxy.CancelAll();

            if (_connections > 0)
            {
                _connections--;
                _log.Debug("ReleaseLars: done");
                return Task.FromResult(new MReleaseLarsResponse {Success = true});
            }
            else
            {
                _log.Debug("ReleaseLars not supposed ");
                return Task.FromResult(new MReleaseLarsResponse {Success = false});
            }
        }


        // return list of legacy software update descriptions

        public override async Task RequestListOfSoftwareUpdates(Empty request,
            IServerStreamWriter<MSoftwareUpdateDesc> responseStream, ServerCallContext context)
        {
            // the legacy interface has no query for this, so a fixed dummy list is returned
            for (int i = 0; i != 5; i++)
            {
                var Desc = new MSoftwareUpdateDesc
                {
                    Filename = "logfile.txt",
                    Description = "image_v1_1_1"
                };
                await responseStream.WriteAsync(Desc).ConfigureAwait(false);
            }
        }

        public override async Task DownloadFile(MFileRequest request, IServerStreamWriter<MChunk> responseStream,
            ServerCallContext context)
        {
            var file_path = request.Filename;

            // A missing file yields no chunks and no Start or End event, only the final Null
            // event.
            if (File.Exists(file_path))
            {
                var fileSize = new FileInfo(file_path).Length;

                _proxy.InvokeDownloadEvent(file_path, DownloadState.Start, fileSize);

                var response = new MChunk();
                int chunkSize = 64 * 1024;
                int offset = 0;
                using (Stream source = File.OpenRead(file_path))
                {
                    byte[] buffer_data = new byte[chunkSize];
                    int bytesRead;


                    // Example: a 153,600-byte file is read as 65,536, 65,536 and 22,528 bytes,
                    // with Progress offsets of 0, 65,536 and 131,072.
                    while ((bytesRead = source.Read(buffer_data, 0, buffer_data.Length)) > 0)
                    {
                        // Progress carries the offset before this chunk is added. It fires ahead
                        // of the cancellation check, so a cancelled call still reports one more
                        // Progress.
                        _proxy.InvokeDownloadEvent(file_path, DownloadState.Progress, offset);

                        // On cancellation the loop stops without sending this chunk, and the End
                        // event below is still raised.
                        if (context.CancellationToken.IsCancellationRequested)
                            break;

                        offset += bytesRead;

                        // One MChunk instance is reused, and its Data is replaced with a copy of
                        // only the bytes just read.
                        response.Data = ByteString.CopyFrom(buffer_data, 0, bytesRead);
                        await responseStream.WriteAsync(response).ConfigureAwait(false);
                    }
                }

                _proxy.InvokeDownloadEvent(file_path, DownloadState.End, 0);
            }

            // This is raised on every call, whether or not the file existed.
            _proxy.InvokeDownloadEvent("", DownloadState.Null, 0);
        }
    }
}
