namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector
{
    /// <summary>
    /// The device of a sample changer connected over RS232.
    /// </summary>
    public interface IJalraRioRs232Device : IDevice
    {
    }
}
