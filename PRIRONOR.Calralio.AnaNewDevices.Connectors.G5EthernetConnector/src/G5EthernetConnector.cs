/*
 * Opens a service endpoint on the device and waits for an instrument to connect to it.
 * FindDeviceAsync opens the endpoint only if the device is not yet connected, then polls the
 * connection state for a few seconds. Once connected, it reads the instrument info and wraps the
 * device in a ServiceInterfaceConnection for the core. If the wait times out or any step throws,
 * the endpoint is closed again. The same device instance and timeout settings are kept across
 * calls.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.G5EthernetConnector
{
    using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
    using PRIRONOR.Calralio.Connector;
    using PRIRONOR.Calralio.DeviceInfo;
    using PRIRONOR.Calralio.Logging;
    using ILogger = PRIRONOR.Calralio.Logging.ILogger;
    using ServiceDiscovery;
    using ServiceInterface;
    using ServiceInterface.Proto;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public class G5EthernetConnector : IConnector
    {
        private static readonly ILogger Logger = new Logger();
        private readonly ICore _core;

        public string Name => "Connect to a G5 instrument";
        public string Description => "Connect to a G5 instrument";
        public bool RequiresConfiguration => false;
        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration { get; }

        private readonly IDevice _device = new Device();
        /// <summary>
        /// Long and short read timeouts handed to the device with each Connect call made here.
        /// </summary>
        private readonly ProtocolConfiguration _protocolConfiguration = new ProtocolConfiguration
        {
            ReadTimeOut_LongCall = 20_000,
            ReadTimeOut_ShortCall = 2_000
        };

        public G5EthernetConnector(ICore core)
        {
            _core = core;
        }

        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            IConnection connection = null;
            try
            {
                // When a link already exists from an earlier search, it is reused and Connect is
                // skipped.
                if (!_device.IsConnected)
                {
                    // open the service endpoint
                    await Task.Run(() =>
                    {
                        _device.Connect("prpc:0.0.0.0:50051", _protocolConfiguration);
                    });
                }

                Logger.Debug("Server open");

                // The loop allows five checks with a 1000 ms delay each, so the wait is about five
                // seconds at most; if the device is already connected, the loop body never runs.
                int isConnectedCheckCounter = 0;

                await Task.Run(async () =>
                {
                    // wait for connection or maximum timeout
                    while (!_device.IsConnected && isConnectedCheckCounter < 5)
                    {
                        isConnectedCheckCounter++;
                        // Cancelling the token makes the delay throw, which reaches the catch
                        // below, so the endpoint is closed and the error rethrown.
                        await Task.Delay(TimeSpan.FromMilliseconds(1000), cancellationToken);
                        Logger.Debug($"IsConnected = {_device.IsConnected}");
                        Logger.Debug($"isConnectedCheckCounter = {isConnectedCheckCounter}");
                    }
                }, cancellationToken);


                if (_device.IsConnected)
                {
                    var deviceIdentification = new DeviceIdentification();
                    var instrumentInfo = _device.GetInstrumentInfo();
                    // With no instrument info, connection stays null and the method returns null,
                    // while the device stays connected.
                    if (instrumentInfo != null)
                    {
                        deviceIdentification.ModelName = instrumentInfo.Type;
                        // Serial number comes from the first module only and is null when the
                        // module list is empty.
                        deviceIdentification.SerialNumber = instrumentInfo.ModuleInfos.FirstOrDefault()?.SerialNumber;
                        connection = new ServiceInterfaceConnection(deviceIdentification, _device, _core);
                    }
                }
                else if (_device.IsEnabled)
                {
                    _device.Disconnect();
                    Logger.Debug("Server closed");
                }
            }
            catch (Exception exk)
            {
                Logger.Error(exk);
                try
                {
                    if (_device.IsEnabled)
                        _device.Disconnect();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                // Callers get a plain Exception with only the original message, not the original
                // exception type.
                throw new Exception(exk.Message);
            }

            // A null result tells the caller that no instrument was identified.
            return connection ?? await Task.FromResult<IConnection>(null);
        }
    }
}
