using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Thrown when an activity needs a connected device and none is connected.
    /// </summary>
    [Serializable]
    public class ConnectionRequiredException : Exception
    {
        public ConnectionRequiredException()
            : base("A connection to the device is required.")
        {
        }

        protected ConnectionRequiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
