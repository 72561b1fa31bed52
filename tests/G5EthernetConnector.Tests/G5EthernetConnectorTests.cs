using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Evteto;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.G5EthernetConnector;
using PRIRONOR.Calralio.DeviceInfo;
using ProtobufInstrument;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    /// <summary>
    /// The G5 connector opens the service endpoint on port 50051 of this machine and waits for the
    /// instrument to dial in; the stand-in instrument dials 127.0.0.1. The tests share the port, so
    /// they live in one class and run one after another.
    /// </summary>
    public class G5EthernetConnectorTests
    {
        private readonly TestCore _core = new TestCore();
        private readonly Instrument _instrument;

        public G5EthernetConnectorTests()
        {
            var info = new MInstrumentInfo { InstrumentName = "G5", InstrumentFamily = "Ana", InstrumentType = "T90" };
            info.Modules.Add(new MModuleInfo { ModuleId = 1, ModuleName = "Main", ModuleSerialNumber = "B460112233" });
            _instrument = new Instrument(info);

            // The endpoint of the test before may still be closing; the port takes several listeners
            // at once, so an instrument could dial into the old one.
            Assert.True(SpinWait.SpinUntil(PortIsFree, 10000));
        }

        private static bool PortIsFree()
        {
            var listener = new TcpListener(IPAddress.Any, 50051);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task InstrumentThatDialsInIsIdentifiedAndServedThroughItsConnection()
        {
            var find = new G5EthernetConnector(_core).FindDeviceAsync(CancellationToken.None, new IDeviceInfo[0]);
            using (await DialInAsync())
            {
                var connection = Assert.IsType<ServiceInterfaceConnection>(await find);
                _core.Connection = connection;
                Assert.Equal(("T90", "B460112233"), (connection.DeviceIdentification.ModelName, connection.DeviceIdentification.SerialNumber));

                Assert.NotEmpty(await connection.OpenSessionAsync(CancellationToken.None));
                await connection.EnterServiceAsync(CancellationToken.None, "Service Technician");
                Assert.Equal("Service Technician", _instrument.ServiceUser);

                await connection.CloseAsync(CancellationToken.None);
                Assert.Null(_instrument.ServiceUser);
                Assert.False(connection.IsOpen);
                Assert.Equal(0, _core.Disconnects);
            }
        }

        [Fact]
        public async Task InstrumentThatDropsTheLinkMakesTheCoreDisconnect()
        {
            var find = new G5EthernetConnector(_core).FindDeviceAsync(CancellationToken.None, new IDeviceInfo[0]);
            var link = await DialInAsync();
            var connection = (ServiceInterfaceConnection)await find;
            _core.Connection = connection;

            link.Dispose();

            Assert.True(SpinWait.SpinUntil(() => _core.CoreState == CoreState.Disconnected, 10000));
            Assert.Equal(1, _core.Disconnects);
            Assert.False(connection.IsOpen);
        }

        [Fact]
        public async Task NoInstrumentWithinFiveSecondsFindsNothing()
        {
            Assert.Null(await new G5EthernetConnector(_core).FindDeviceAsync(CancellationToken.None, new IDeviceInfo[0]));
        }

        private async Task<InstrumentLink> DialInAsync()
        {
            // The endpoint counts as enabled only after it listens, and a link that comes in before then is taken
            // for enabled again; the instrument dials in once the tool is up, not in the same instant.
            await Task.Delay(500);
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return await InstrumentLink.ConnectAsync(_instrument, "127.0.0.1", 50051);
                }
                catch (Exception) when (attempt < 20)
                {
                    await Task.Delay(200);
                }
            }
        }
    }
}
