/*
 * Tests the connection that the RS232 device object hands to the core, built over an instrument
 * library session connected to a simulated sample changer. The constructor sets the simulator's
 * port in an environment variable, connects the library, wraps it in one JalraRioUsbConnection and
 * gives that connection to a test core. Dispose disconnects the library and stops the simulator.
 * The tests check that the device returns that same connection, that closing can be called twice,
 * and that losing the link is reported once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioUsbConnector;
using PRIRONOR.Calralio.Connector;
using SampleChanger;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    /// <summary>
    /// The connection the RS232 connector hands to the core, over the instrument library connected
    /// to the sample changer stand-in through its simulation link (the library's connection state is
    /// process-wide, so the tests share one class).
    /// </summary>
    public class JalraRioRs232ConnectionTests : IDisposable
    {
        private readonly SampleChangerInstrument _instrument = new SampleChangerInstrument();
        private readonly CJalraRio _jalraRio = new CJalraRio();
        private readonly JalraRioUsbConnection _connection;
        private readonly TestCore _core = new TestCore();

        public JalraRioRs232ConnectionTests()
        {
            Environment.SetEnvironmentVariable("DEVICEADAPTER_SIMULATION_PORT", _instrument.Port.ToString());
            Assert.True(_jalraRio.connectSim());
            _connection = new JalraRioUsbConnection(new DeviceIdentification { ModelName = "DrabeBex KF Six", SerialNumber = "C123" }, _jalraRio);
            _core.Connection = _connection;
        }

        public void Dispose()
        {
            _jalraRio.disconnect();
            _instrument.Dispose();
        }

        [Fact]
        public void DeviceServesTheConnectorsConnectionAndItsInstrument()
        {
            // The stored values 2 and 5 are expected back from getSoftwareVersion as "2.05". The
            // other arguments are not checked here.
            _instrument.Store("SoftwareVersion", new uint[0], 2, 5, 0, 5600);

            var connection = new JalraRioRs232Device(_core).Connection;

            Assert.Same(_connection, connection);
            Assert.Equal("2.05", ((JalraRioUsbConnection)connection).GetJalraRio().getSoftwareVersion());
        }

        [Fact]
        public async Task ClosingDisconnectsTheInstrumentOnlyOnce()
        {
            await _connection.CloseAsync(CancellationToken.None);

            Assert.False(_jalraRio.isConnected());
            Assert.False(_connection.IsOpen);
            // The second close runs after the instrument is already disconnected. It must complete
            // without throwing, since nothing else is asserted.
            await _connection.CloseAsync(CancellationToken.None);
        }

        [Fact]
        public void LostConnectionIsReportedOnce()
        {
            int failures = 0;
            _connection.ConnectionFailed += (sender, e) => failures++;

            // Only the first change to false raises ConnectionFailed. Setting IsOpen back to true
            // afterward is refused with InvalidOperationException.
            _connection.IsOpen = false;
            _connection.IsOpen = false;

            Assert.Equal(1, failures);
            Assert.Throws<InvalidOperationException>(() => _connection.IsOpen = true);
        }
    }
}
