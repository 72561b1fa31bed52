using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics.Hoover
{
    /// <summary>
    /// Gets the samples the balance streams while it is hoovering.
    /// </summary>
    public interface IHooverReplyListener
    {
        /// <summary>
        /// The bytes as they came in; a frame may be split over two calls.
        /// </summary>
        void OnHooverReplyReceived(byte[] data);
    }

    /// <summary>
    /// The line to the balance while its weighing signal is recorded ("hoovering"): the commands
    /// around the recording and the stream of samples, handed to the attached listeners.
    /// </summary>
    public interface IHooverSicsManager
    {
        /// <summary>
        /// The client of the line the recording runs on, for the commands of the recording itself.
        /// </summary>
        ISicsClient InternalSicsProcessor { get; }

        /// <summary>
        /// Takes the line of the connected balance; false when there is none or it does not answer.
        /// </summary>
        Task<bool> ConnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gives the line back in the state the connection had before the recording.
        /// </summary>
        Task<bool> ReconnectToOriginalInterfaceAsync(CancellationToken cancellationToken);

        void AttachReplyListener(IHooverReplyListener listener);

        void DetachListener(IHooverReplyListener listener);

        /// <summary>
        /// Starts the stream of samples of the channels (bit n: channel n).
        /// </summary>
        Task StartHooveringAsync(int channels, CancellationToken cancellationToken);

        Task StopHooveringAsync(CancellationToken cancellationToken);

        Task MoveInternalWeightUpAsync(CancellationToken cancellationToken);

        Task MoveInternalWeighDownAsync(CancellationToken cancellationToken);

        Task MoveInternalFirstWeighDownAsync(CancellationToken cancellationToken);

        Task MoveInternalSecondWeighDownAsync(CancellationToken cancellationToken);

        Task OpenWindshieldAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Opens the draft shield to the loading window given (the door code of "WS").
        /// </summary>
        Task OpenWindshieldRAndDModeAsync(int loadingWindow, CancellationToken cancellationToken);

        Task CloseWindshieldAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Sends the following commands to the device of that id (e.g. " 11"), or back to the
        /// balance (" -1").
        /// </summary>
        Task RouteAsync(string deviceId, CancellationToken cancellationToken);

        Task Beep(int variant, CancellationToken cancellationToken);
    }
}
