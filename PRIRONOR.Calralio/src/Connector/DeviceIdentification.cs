/*
 * Mutable holder for a device's model name and serial number.
 */
namespace PRIRONOR.Calralio.Connector
{
    public class DeviceIdentification
    {
        public string ModelName { get; set; }
        public string SerialNumber { get; set; }
    }
}
