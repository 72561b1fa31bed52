namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.G5EthernetConnector
{
    /// <summary>
    /// The device of a G5 instrument connected over Ethernet in service mode.
    /// </summary>
    public interface IG5EthernetDevice
    {
    }
}
