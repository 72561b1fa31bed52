using System;
using System.Threading.Tasks;
using System.Threading;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Connector
{
    /// <summary>
    /// Represents a connection object with capabilities to open and control other components.
    /// </summary>
    public interface IConnection : IDisposable
    {
        /// <summary>
        /// Occurs when a connection fails in some way.
        /// </summary>
        event EventHandler ConnectionFailed;
        
        /// <summary>
        /// gets the <see cref="DeviceIdentification"/> of the connected device.
        /// </summary>
        DeviceIdentification DeviceIdentification { get; }

        /// <summary>
        /// Closes the <see cref="IConnection"/>.
        /// </summary>
        Task CloseAsync(CancellationToken cancellationToken);
    }
}
