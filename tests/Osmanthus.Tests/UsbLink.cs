using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using ProtobufInstrument;
using ServiceInterface;
using ServiceInterface.Proto;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector
{
    /// <summary>
    /// The Seven service USB connector the Osmanthus device classes name, as this machine can offer it: it finds
    /// the instrument as the connector does (model and serial number from its instrument info, the device in a
    /// service interface connection) but reaches the stand-in over loopback, as there is no USB serial port here.
    /// </summary>
    public sealed class SevenServiceUsbConnector : IConnector, IDisposable
    {
        private readonly ICore _core;
        private readonly Instrument _instrument;
        private readonly Device _device = new Device();
        private InstrumentLink _link;

        public SevenServiceUsbConnector(ICore core, Instrument instrument)
        {
            _core = core;
            _instrument = instrument;
        }

        public string Name => "Connect to an Osmanthus instrument";

        public string Description => Name;

        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration => null;

        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            int port = Osmanthus.Tests.Program.FreePort();
            _device.Connect("prpc:127.0.0.1:" + port, new ProtocolConfiguration());
            SpinWait.SpinUntil(() => _device.IsEnabled, 60000);
            _link = await InstrumentLink.ConnectAsync(_instrument, "127.0.0.1", port);
            SpinWait.SpinUntil(() => _device.IsConnected, 60000);
            var info = _device.GetInstrumentInfo();
            return new ServiceInterfaceConnection(
                new DeviceIdentification { ModelName = info.Type, SerialNumber = info.ModuleInfos.First().SerialNumber }, _device, _core);
        }

        public void Dispose()
        {
            _link?.Dispose();
            _device.Dispose();
        }
    }
}
