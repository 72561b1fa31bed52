/*
 * Gives access to the service-interface connection held by the core. It is used for a G5 device
 * set up with that core, which must not be null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.G5EthernetConnector
{

    public class G5EthernetDevice : IG5EthernetDevice
    {
        private readonly ICore _core;

        public ServiceInterfaceConnection Connection
        {
            get
            {
                // The core's connection is looked up on every access. Any other connection type,
                // or none, throws InvalidOperationException.
                if (!(_core.Connection is ServiceInterfaceConnection connection))
                {
                    throw new InvalidOperationException();
                }

                return connection;
            }
        }

        public G5EthernetDevice(ICore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            _core = core;
        }

        public Task<UserInteraction> GetInteractionAsync(InteractionTrigger trigger, CancellationToken cancellationToken)
        {
            return null;
        }
    }
}
