/*
 * The contract the gRPC telegram service calls into. Serve handles one bidirectional telegram call
 * on the given streams until it ends. The other members expose cancellation, download events and
 * the connection state.
 */
using Grpc.Core;
using Evteto;

namespace ServiceInterface.Proto
{
    public interface ILars3TelegramStreamProxy
    {
        bool Serve(IAsyncStreamReader<MTelegram> requestStream, IServerStreamWriter<MTelegram> responseStream, ServerCallContext context);

        void CancelAll();

        void InvokeDownloadEvent(string filename, DownloadState state, long size);

        AbstractProtocol.EConnectionState getConnectedState();
    }
}
