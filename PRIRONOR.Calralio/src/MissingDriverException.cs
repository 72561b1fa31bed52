using System;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Thrown when a driver the connection needs is not installed; it names the driver, what to
    /// tell the user and where its installer is.
    /// </summary>
    [Serializable]
    public class MissingDriverException : Exception
    {
        public MissingDriverException(string type, string message, string description, string installerPath)
            : base(message)
        {
            Type = type;
            Description = description;
            InstallerPath = installerPath;
        }

        protected MissingDriverException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Full type name of the missing driver.
        /// </summary>
        public string Type { get; }

        public string Description { get; }

        public string InstallerPath { get; }
    }
}
