namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceRs232Connector
{
    /// <summary>
    /// The device of a Seven instrument connected over RS232 in service mode.
    /// </summary>
    public interface ISevenServiceRs232Device : IDevice
    {
    }
}
