/*
 * Base exception for problems in the connection to the service device. The parameterless
 * constructor supplies a fixed generic message; the other constructors follow the standard
 * Exception overloads, including serialization.
 */
using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Connector
{
    [Serializable]
    public class ConnectorException : Exception
    {
        public ConnectorException()
            : base(
                "This exception is thrown if DE has detected a generic problem in the connection to the service device.")
        {
        }

        public ConnectorException(string message)
            : base(message)
        {
        }

        public ConnectorException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ConnectorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
