using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Lance.Platform.Services;

namespace PRIRONOR.Calralio.Ana.Connector
{
    /// <summary>
    /// The Ana USB connector the DeReExcellence device class names, as this machine can offer it: the real one looks
    /// the instrument's port up by VID/PID among the USB devices, where no instrument is here. This one takes the
    /// stand-in's pseudo-terminal as the port found and identifies the instrument on it as the connector does.
    /// </summary>
    public sealed class AnaUsbConnector : IConnector
    {
        private readonly string _port;

        public AnaUsbConnector(string port)
        {
            _port = port;
        }

        public string Name => "Connect to a Uv Vis instrument";

        public string Description => Name;

        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration => null;

        public Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            return Task.Run(() =>
            {
                var client = new LarsComClient { Timeout = 3 };
                client.start(new Uri($@"com:\\{_port}"), LarsComClient.LarsProtocol.LARS);
                client.openSession();
                var instrumentInfo = client.getInstrumentInfo();
                var identification = new DeviceIdentification
                {
                    ModelName = instrumentInfo.instrumentType,
                    SerialNumber = instrumentInfo.modules.FirstOrDefault()?.moduleSerialNumber
                };
                return (IConnection)new AnaUsbConnection(identification, client);
            }, cancellationToken);
        }
    }
}
