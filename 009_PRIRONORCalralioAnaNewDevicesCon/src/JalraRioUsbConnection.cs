using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioUsbConnector
{
    /// <summary>
    /// The connection to a sample changer that the connector hands to the core: the RS232
    /// connection, giving the device classes access to the instrument library it drives.
    /// </summary>
    public class JalraRioUsbConnection : JalraRioRs232Connection
    {
        private readonly CJalraRio _jalraRio;

        public JalraRioUsbConnection(DeviceIdentification deviceIdentification, CJalraRio jalraRio)
            : base(deviceIdentification, jalraRio)
        {
            _jalraRio = jalraRio;
        }

        public CJalraRio GetJalraRio()
        {
            return _jalraRio;
        }
    }
}
