using System;

namespace PRIRONOR.Calralio.Core.ManagedExecution
{
    /// <summary>
    /// Thrown when the container cannot provide a requested instance.
    /// </summary>
    public class ConfigurationException : Exception
    {
        public ConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
