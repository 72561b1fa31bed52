/*
 * Wraps a SICS processor as a connection. It subscribes to the processor's loss event when built
 * and raises that event again as ConnectionFailed, with itself as the sender. Closing and
 * disposing both unsubscribe first, so shutting down reports no failure. Closing disconnects and
 * closes the interface; disposing disposes the processor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// The connection to an identified SICS balance; it owns the processor.
    /// </summary>
    public class SicsConnection : IConnection
    {
        public SicsConnection(SicsProcessor sicsProcessor, DeviceIdentification deviceIdentification)
        {
            SicsProcessor = sicsProcessor ?? throw new ArgumentNullException(nameof(sicsProcessor));
            DeviceIdentification = deviceIdentification;
            // The processor holds this connection through the handler until CloseAsync or Dispose
            // removes it.
            SicsProcessor.ConnectionLost += OnConnectionLost;
        }

        public event EventHandler ConnectionFailed;

        public SicsProcessor SicsProcessor { get; }

        public DeviceIdentification DeviceIdentification { get; }

        public Task CloseAsync(CancellationToken cancellationToken)
        {
            SicsProcessor.ConnectionLost -= OnConnectionLost;
            return SicsProcessor.Disconnect(cancellationToken, true);
        }

        public void Dispose()
        {
            SicsProcessor.ConnectionLost -= OnConnectionLost;
            SicsProcessor.Dispose();
        }

        private void OnConnectionLost(object sender, EventArgs e)
        {
            ConnectionFailed?.Invoke(this, EventArgs.Empty);
        }
    }
}
