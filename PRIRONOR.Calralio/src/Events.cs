using System;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Published when an activity needs a device connection, so the shell asks for one.
    /// </summary>
    public class ConnectionRequiredEvent : IEvent
    {
        public bool IsCanceled { get; set; }
    }

    /// <summary>
    /// Published when the device reports a new state; null clears the state shown.
    /// </summary>
    public class DeviceStateInfoEvent : IEvent
    {
        public bool IsCanceled { get; set; }

        public string DeviceState { get; set; }
    }

    /// <summary>
    /// Published when an error has to be shown to the user.
    /// </summary>
    public class ErrorEvent : IEvent
    {
        public bool IsCanceled { get; set; }

        public Exception RelatedException { get; set; }
    }

    /// <summary>
    /// Published when a driver is missing, so the shell offers to install it.
    /// </summary>
    public class MissingDriverEvent : IEvent
    {
        public MissingDriverEvent(string type, string description, string installerPath)
        {
            Type = type;
            Description = description;
            InstallerPath = installerPath;
        }

        public bool IsCanceled { get; set; }

        public string Type { get; }

        public string Description { get; }

        public string InstallerPath { get; }
    }
}
