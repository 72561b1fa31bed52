/*
 * Connector exception that also carries the connectors that were available when configuration
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Connector
{
    [Serializable]
    public class ConnectorConfigurationException : ConnectorException
    {
        public ConnectorConfigurationException(string message, IEnumerable<IConnector> availableConnectors)
            : base(message)
        {
            this.AvailableConnectors = availableConnectors;
        }

        /// <summary>
        /// AvailableConnectors is not read from the serialized data, so it is null on a
        /// deserialized instance.
        /// </summary>
        protected ConnectorConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public IEnumerable<IConnector> AvailableConnectors { get; }
    }
}
