using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses
{
    /// <summary>
    /// A command to the device failed: the device communication wraps every failure of a device call
    /// (no connection, no session, an error of the device) in this exception, keeping its message.
    /// </summary>
    [Serializable]
    public class CommandFailedException : Exception
    {
        public CommandFailedException()
        {
        }

        public CommandFailedException(string message)
            : base(message)
        {
        }
    }
}
