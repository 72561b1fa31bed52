using System.Threading.Tasks;
using PRIRONOR.Calralio.DeviceInfo;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace PRIRONOR.Calralio.Connector
{
    /// <summary>
    /// Represents a connector object which tries to find ARM device by given device info 
    /// items over its underlying connection.
    /// </summary>
    public interface IConnector
    {
        /// <summary>
        /// Gets the name of the Connector.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the description of the Connector.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets a value that indicates whether the connector requires a more detailed configuration
        /// before being able to open a connection.
        /// </summary>
        bool RequiresConfiguration { get; }

        /// <summary>
        /// Gets a value that indicates whether communication with a device is needed to enumerate
        /// possible devices, i.e. because enumeration happens via a network.
        /// </summary>
        bool RequiresCommunicationForEnumeration { get; }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        IConfiguration Configuration { get; }

        /// <summary>
        /// Searches for a device that matches one of the given device infos and returns the opened
        /// connection.
        /// </summary>
        Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos);
    }
}
