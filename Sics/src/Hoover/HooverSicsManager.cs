/*
 * Drives the balance's SICS line while its weighing signal is recorded. ConnectAsync takes the
 * processor of the core's current SicsConnection, and every later command is sent through it.
 * StartHooveringAsync sends the stream command and then hooks OnRawData onto the processor, which
 * passes each raw chunk to a copy of the listener list. StopHooveringAsync unhooks it again. The
 * other methods each send a single command with one argument.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Sics.Hoover
{
    /// <summary>
    /// Records over the line of the core's SICS connection: "XM0002 n" starts the stream of the
    /// channels n and "XM0002 0" stops it; while it runs, every byte goes to the listeners. The
    /// built-in weights move with "UPL" (0 up, 1 down, 2 first, 3 second weight down).
    /// </summary>
    public class HooverSicsManager : IHooverSicsManager, ISharedExtension
    {
        private const string StreamCommand = "XM0002";
        private readonly ICore _core;
        /// <summary>
        /// Guarded by locking the list itself, because listeners are added and removed while the
        /// processor's raw callback reads the list.
        /// </summary>
        private readonly List<IHooverReplyListener> _listeners = new List<IHooverReplyListener>();
        /// <summary>
        /// Null until ConnectAsync finds a SicsConnection. Every command goes through Processor,
        /// which throws ConnectionRequiredException while this is null.
        /// </summary>
        private SicsProcessor _processor;

        public HooverSicsManager(ICore core)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
        }

        public ISicsClient InternalSicsProcessor => _processor;

        public Task<bool> ConnectAsync(CancellationToken cancellationToken)
        {
            // Read again on each call. If the connection is not a SicsConnection, this clears any
            // earlier processor, and the probe returns false.
            _processor = (_core.Connection as SicsConnection)?.SicsProcessor;
            return ProbeAsync(cancellationToken);
        }

        /// <summary>
        /// The stream is over: the line is taken up again as the connection had it.
        /// </summary>
        public Task<bool> ReconnectToOriginalInterfaceAsync(CancellationToken cancellationToken)
        {
            // Probes the processor stored by ConnectAsync and does not look at the core's
            // connection again.
            return ProbeAsync(cancellationToken);
        }

        public void AttachReplyListener(IHooverReplyListener listener)
        {
            lock (_listeners)
            {
                _listeners.Add(listener);
            }
        }

        public void DetachListener(IHooverReplyListener listener)
        {
            lock (_listeners)
            {
                _listeners.Remove(listener);
            }
        }

        public async Task StartHooveringAsync(int channels, CancellationToken cancellationToken)
        {
            await new StatusCommand(Processor, StreamCommand).AddArgument(channels).ExecuteAsync(cancellationToken);
            // Attached only after the start command has completed. If that command throws, no raw
            // listener is left attached.
            Processor.AttachRawListener(OnRawData);
        }

        /// <summary>
        /// The stop is sent into the running stream; what the balance sent before it stopped still
        /// goes to the listeners.
        /// </summary>
        public async Task StopHooveringAsync(CancellationToken cancellationToken)
        {
            try
            {
                await Processor.WriteLineAsync(StreamCommand + " 0");
                // Keeps the listener attached for 300 ms after the stop line, so bytes still in
                // flight are delivered. A cancelled token ends the wait early with an exception.
                await Task.Delay(300, cancellationToken);
            }
            finally
            {
                // Runs even when the write or the delay throws, so OnRawData never stays attached
                // after a stop attempt.
                Processor.DetachRawListener(OnRawData);
            }
        }

        public Task MoveInternalWeightUpAsync(CancellationToken cancellationToken) => MoveWeightsAsync(0, cancellationToken);

        public Task MoveInternalWeighDownAsync(CancellationToken cancellationToken) => MoveWeightsAsync(1, cancellationToken);

        public Task MoveInternalFirstWeighDownAsync(CancellationToken cancellationToken) => MoveWeightsAsync(2, cancellationToken);

        public Task MoveInternalSecondWeighDownAsync(CancellationToken cancellationToken) => MoveWeightsAsync(3, cancellationToken);

        /// <summary>
        /// The plain opening uses loading window 1 of the "WS" door codes.
        /// </summary>
        public Task OpenWindshieldAsync(CancellationToken cancellationToken) => OpenWindshieldRAndDModeAsync(1, cancellationToken);

        public Task OpenWindshieldRAndDModeAsync(int loadingWindow, CancellationToken cancellationToken)
        {
            return new StatusCommand(Processor, "WS").AddArgument(loadingWindow).ExecuteAsync(cancellationToken);
        }

        public Task CloseWindshieldAsync(CancellationToken cancellationToken)
        {
            return new StatusCommand(Processor, "WS").AddArgument(0).ExecuteAsync(cancellationToken);
        }

        public Task RouteAsync(string deviceId, CancellationToken cancellationToken)
        {
            // Sent without quotes and without an added blank, so deviceId has to carry its own
            // leading blank, e.g. " 11".
            return new StatusCommand(Processor, "XM0040").AddArgumentNoQuotes(deviceId).ExecuteAsync(cancellationToken);
        }

        public Task Beep(int variant, CancellationToken cancellationToken)
        {
            return new StatusCommand(Processor, "XM1040").AddArgument(variant).ExecuteAsync(cancellationToken);
        }

        /// <exception cref="ConnectionRequiredException">No line was taken.</exception>
        private SicsProcessor Processor => _processor ?? throw new ConnectionRequiredException();

        private async Task<bool> ProbeAsync(CancellationToken cancellationToken)
        {
            // No processor means there is nothing to probe, so this reports failure instead of
            // throwing.
            if (_processor == null)
            {
                return false;
            }

            try
            {
                await _processor.Connect(cancellationToken);
                return true;
            }
            catch (Exception e) when (e is ConnectorException || e is TimeoutException || e is CommandFailedException)
            {
                return false;
            }
        }

        private Task MoveWeightsAsync(int position, CancellationToken cancellationToken)
        {
            // Moving the weights can take a long time, so this command's timeout is raised to 60
            // seconds.
            return new StatusCommand(Processor, "UPL") { TimeoutMs = 60000 }.AddArgument(position).ExecuteAsync(cancellationToken);
        }

        private void OnRawData(byte[] data)
        {
            IHooverReplyListener[] listeners;
            lock (_listeners)
            {
                // Copied under the lock and called outside it, so a listener may attach or detach
                // during its callback without deadlocking or changing the list being iterated.
                listeners = _listeners.ToArray();
            }

            foreach (var listener in listeners)
            {
                listener.OnHooverReplyReceived(data);
            }
        }
    }
}
