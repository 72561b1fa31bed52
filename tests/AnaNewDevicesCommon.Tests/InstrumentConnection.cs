/*
 * Runs an instrument with one module and one property, pump/speed at 10, over loopback, and joins
 * it to a TestCore through a ServiceInterfaceConnection, so tests can talk to it as the core would
 * after connecting. The constructor connects the device first, then the instrument link, then the
 * core connection, and Dispose releases them in reverse order.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evteto;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
using PRIRONOR.Calralio.Connector;
using ProtobufInstrument;
using ServiceInterface;
using ServiceInterface.Proto;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    /// <summary>
    /// A Seven-type instrument stand-in connected to the core as a connector leaves it: the
    /// protobuf device over loopback wrapped in the service interface connection.
    /// </summary>
    public sealed class InstrumentConnection : IDisposable
    {
        private readonly Device _device = new Device();
        private readonly InstrumentLink _link;

        public InstrumentConnection()
        {
            var info = new MInstrumentInfo { InstrumentName = "Seven", InstrumentFamily = "Ana", InstrumentType = "S470" };
            info.Modules.Add(new MModuleInfo { ModuleId = 1, ModuleName = "Main", ModuleSerialNumber = "B470001" });
            Instrument = new Instrument(info);
            Instrument.Properties["pump/speed"] = new MProperty { ValueInt32 = 10 };

            // Port 0 lets the system choose a free port; the listener is stopped at once, so only
            // the number is kept for the device and the link below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _device.Connect("prpc:127.0.0.1:" + port, new ProtocolConfiguration());
            // The link is opened only once the device is enabled, and the core connection is set
            // only once the device reports connected; each wait fails the test after 60 seconds.
            Assert.True(SpinWait.SpinUntil(() => _device.IsEnabled, 60000));
            _link = InstrumentLink.ConnectAsync(Instrument, "127.0.0.1", port).Result;
            Assert.True(SpinWait.SpinUntil(() => _device.IsConnected, 60000));
            // The identification repeats the model and module serial number given to the
            // instrument above.
            Core.Connection = new ServiceInterfaceConnection(new DeviceIdentification { ModelName = "S470", SerialNumber = "B470001" }, _device, Core);
        }

        public Instrument Instrument { get; }

        public TestCore Core { get; } = new TestCore();

        public void Dispose()
        {
            Core.Connection.Dispose();
            _link.Dispose();
            _device.Dispose();
        }
    }
}
