/*
 * Runs the SICS connectors against a SicsBalance.Balance that is reached over a loopback TCP port
 * or a pseudo-terminal, and checks how each connector finds and identifies it. LanConnectorTests
 * points the LAN connector's configuration at the TcpBalance port. It then lets FindDeviceAsync
 * probe with the device infos read from the output folder. SerialConnectionTests skips port
 * discovery: it builds a SicsProcessor on the pseudo-terminal's slave name and hands it straight
 * to DeviceIdentifier.Identify. xUnit makes a new instance for each test and disposes it
 * afterwards, so every test gets its own balance, listener and connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core.DeviceInfo;
using PRIRONOR.Calralio.DeviceInfo;
using SicsBalance;
using Xunit;

// The stand-in's pseudo-terminals are opened one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.Sics.Connector.Tests
{
    /// <summary>
    /// The LAN connector against the balance stand-in on loopback, with the device infos the program
    /// ships (the "Default" one names the connector and its service address).
    /// </summary>
    public sealed class LanConnectorTests : IDisposable
    {
        /// <summary>
        /// The model and serial number that the identification asserts expect to read back through
        /// the connection.
        /// </summary>
        private readonly SicsBalance.Balance _balance = new SicsBalance.Balance { Model = "XS205", SerialNumber = "B912345678" };
        private readonly TcpBalance _lan;
        private readonly LanSicsConnector _connector = new LanSicsConnector();
        private IConnection _connection;

        public LanConnectorTests()
        {
            // Field initializers run before this constructor, so _balance already exists when the
            // TCP listener is built around it.
            _lan = new TcpBalance(_balance);
            Configuration.Host = "127.0.0.1";
            Configuration.Port = _lan.Port;
        }

        /// <summary>
        /// Cast on each access, so every read and write hits the connector's live configuration.
        /// </summary>
        private LanConfiguration Configuration => (LanConfiguration)_connector.Configuration;

        /// <summary>
        /// Read anew on each access from Extension/Device under the test's base directory, so those
        /// files must be copied to the output.
        /// </summary>
        private static IEnumerable<IDeviceInfo> DeviceInfos =>
            new DeviceInfoReader().Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device")).DeviceInfos;

        public void Dispose()
        {
            // _connection stays null when a test found no device or never searched, hence the
            // null-conditional.
            _connection?.Dispose();
            _lan.Dispose();
        }

        [Fact]
        public async Task BalanceAtTheEnteredAddressIsFoundAndIdentified()
        {
            _connection = await _connector.FindDeviceAsync(CancellationToken.None, DeviceInfos);

            Assert.Equal("XS205", _connection.DeviceIdentification.ModelName);
            Assert.Equal("B912345678", _connection.DeviceIdentification.SerialNumber);
            var processor = ((SicsConnection)_connection).SicsProcessor;
            // Reaches the SicsProcessor behind the found connection and runs a further read
            // command through it, proving the link stays usable after identification.
            Assert.Equal("2.30.1", await new SingleStringReadCommand(processor, "I3").ExecuteAsync(CancellationToken.None));
        }

        [Fact]
        public async Task BalanceOfTheBasicCommandLevelIsIdentifiedAfterTheFullProbeFails()
        {
            // Makes the balance answer only the basic command level, so the connector must fall
            // back once its fuller probe fails.
            _balance.Eco = true;

            _connection = await _connector.FindDeviceAsync(CancellationToken.None, DeviceInfos);

            Assert.Equal("XS205", _connection.DeviceIdentification.ModelName);
            // Shows that the fallback probe sent I0 to the balance.
            Assert.Contains("I0", _balance.ReceivedLines);
        }

        [Fact]
        public async Task NoBalanceAtTheAddressIsNoDevice()
        {
            // Closes the listener before searching, so nothing answers at the configured address
            // and FindDeviceAsync must return null.
            _lan.Dispose();

            Assert.Null(await _connector.FindDeviceAsync(CancellationToken.None, DeviceInfos));
        }

        [Fact]
        public void HostIsAnAddressOrANameOfAtMostFifteenCharacters()
        {
            Assert.Equal(AddressMode.IpAddress, Configuration.AddressMode);
            Configuration.Host = "balance-7";
            Assert.Equal(AddressMode.DnsName, Configuration.AddressMode);

            // Both invalid hosts throw: "balance-7.lab.example" has 21 characters, over the limit
            // of 15, and the empty string is rejected too.
            Assert.Throws<ArgumentException>(() => Configuration.Host = "balance-7.lab.example");
            Assert.Throws<ArgumentException>(() => Configuration.Host = string.Empty);
            // The rejected assignments left Host at the last accepted value, the 9-character
            // "balance-7".
            Assert.Equal("balance-7", Configuration.Host);
        }
    }

    /// <summary>
    /// A balance on a serial port. Finding the port asks Windows (WMI, registry), which Mono lacks:
    /// the tests take the port of the stand-in and identify the balance on it as the RS232 connector
    /// does with each port it found.
    /// </summary>
    public sealed class SerialConnectionTests : IDisposable
    {
        private readonly SicsBalance.Balance _balance = new SicsBalance.Balance { Model = "XS205", SerialNumber = "B912345678" };
        private readonly PtyBalance _port;
        private SicsConnection _connection;

        public SerialConnectionTests()
        {
            // Opens the pseudo-terminal pair; the processor below connects to its slave side by
            // name.
            _port = new PtyBalance(_balance);
        }

        public void Dispose()
        {
            _connection?.Dispose();
            _port.Dispose();
        }

        [Fact]
        public async Task BalanceOnTheSerialPortIsIdentified()
        {
            // Uses XOn/XOff handshake, SicsEco mode and a 3000 ms connect timeout.
            var processor = new SicsProcessor(new ComPortInterface(_port.SlaveName, Handshake.XOnXOff), SicsProcessor.Mode.SicsEco) { ConnectTimeoutMs = 3000 };

            _connection = await DeviceIdentifier.Identify(processor, CancellationToken.None);

            Assert.Equal("XS205", _connection.DeviceIdentification.ModelName);
            Assert.Equal("B912345678", _connection.DeviceIdentification.SerialNumber);
            // I1 is the first line the balance received, so identification in this mode starts
            // with it.
            Assert.Equal("I1", _balance.ReceivedLines[0]);
        }
    }
}
