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
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector
{
    /// <summary>
    /// The Seven service USB connector as this machine can offer it: it bears the connector's type name, which the
    /// SevenDirect device class lists, and finds the instrument as the connector does (its instrument info gives
    /// model and serial number, the device is wrapped in a service interface connection), but reaches the
    /// instrument stand-in over loopback instead of a USB serial port, which this machine does not have.
    /// </summary>
    public sealed class SevenServiceUsbConnector : IConnector, IDisposable
    {
        private readonly ICore _core;
        private readonly Instrument _instrument;
        private readonly List<IDisposable> _links = new List<IDisposable>();

        public SevenServiceUsbConnector(ICore core, Instrument instrument)
        {
            _core = core;
            _instrument = instrument;
        }

        public string Name => "Connect to a Seven instrument";

        public string Description => Name;

        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration => null;

        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            int port = SevenDirect.Tests.Program.FreePort();
            var device = new Device();
            device.Connect("prpc:127.0.0.1:" + port, new ProtocolConfiguration());
            Assert.True(SpinWait.SpinUntil(() => device.IsEnabled, 60000));
            _links.Add(await InstrumentLink.ConnectAsync(_instrument, "127.0.0.1", port));
            _links.Add(device);
            Assert.True(SpinWait.SpinUntil(() => device.IsConnected, 60000));
            var info = device.GetInstrumentInfo();
            return new ServiceInterfaceConnection(
                new DeviceIdentification { ModelName = info.Type, SerialNumber = info.ModuleInfos.First().SerialNumber }, device, _core);
        }

        /// <summary>
        /// The instrument goes away: every link the connector made is cut.
        /// </summary>
        public void Dispose()
        {
            foreach (var link in _links)
            {
                link.Dispose();
            }

            _links.Clear();
        }
    }
}
