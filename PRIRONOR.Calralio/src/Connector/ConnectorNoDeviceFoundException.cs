/*
 * Connector exception for the case where no device is found; it follows the standard exception
 * constructor set.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Connector
{
    [Serializable]
    public class ConnectorNoDeviceFoundException : ConnectorException
    {
        /// <summary>
        /// Calls the base parameterless constructor implicitly, so the message is the generic
        /// connector message.
        /// </summary>
        public ConnectorNoDeviceFoundException()
        {
        }

        public ConnectorNoDeviceFoundException(string message)
            : base(message)
        {
        }

        public ConnectorNoDeviceFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ConnectorNoDeviceFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
