namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector
{
    /// <summary>
    /// The device of a Seven instrument connected over USB in service mode.
    /// </summary>
    public interface ISevenServiceUsbDevice : IDevice
    {
    }
}
