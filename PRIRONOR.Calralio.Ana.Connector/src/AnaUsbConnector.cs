using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Lance.Platform.Services;
using PRIRONOR.Calralio.Ana.Connector.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Ana.Connector
{
    /// <summary>
    /// Enumerates the USB serial ports that match each connector's VID/PID and opens a LARS session
    /// on the first port that answers.
    /// </summary>
    public class AnaUsbConnector : IConnector
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Gets name of the comminication type of this connector.
        /// </summary>
        public string Name => "Connect to a Uv Vis instrument";

        /// <summary>
        /// Gets the description of the connection of this connector.
        /// </summary>
        public string Description => "Connect to a Uv Vis instrument";

        /// <summary>
        /// Gets a value indicating whether the the connection needs to be configured.
        /// </summary>
        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => false;

        /// <summary>
        /// Gets the configuration of this connection.
        /// </summary>
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Finds the device using the infos set in the configuration.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="deviceInfos">The device infos to consider for finding the device.</param>
        /// <returns>The connection to the device, if found; otherwise, <c>null</c>.</returns>
        /// <exception cref="System.Exception">Failed to connect to USB endpoint.</exception>
        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            // The device infos are materialised once, so a lazy sequence is not enumerated twice.
            var infos = deviceInfos as IList<IDeviceInfo> ?? deviceInfos.ToList();
            foreach (var deviceInfo in infos)
            {
                foreach (var connectorInfo in deviceInfo.ConnectorInfos)
                {
                    IConnection connection = null;

                    var vid = connectorInfo.GetParameter("VID");
                    var pid = connectorInfo.GetParameter("PID");
                    var dps = new List<Usb.DeviceProperties>();
                    // VID and PID are hex text without a prefix, for example "0403" gives 1027. A
                    // missing or non-hex value throws FormatException.
                    Usb.GetUsbDevice(uint.Parse(vid, NumberStyles.AllowHexSpecifier), uint.Parse(pid, NumberStyles.AllowHexSpecifier), ref dps, true);

                    foreach (var deviceProperty in dps)
                    {
                        // A short timeout, so a port that does not answer fails quickly instead of
                        // stalling the scan.
                        var client = new LarsComClient(){Timeout = 3};
                        try
                        {
                            await Task.Run(() =>
                            {
                                client.start(new Uri($@"com:\\{deviceProperty.ComPort}"), LarsComClient.LarsProtocol.LARS);
                                // A session must be open before getInstrumentInfo can be called.
                                client.openSession();

                                // Identify the device
                                var deviceIdentification = new DeviceIdentification();
                                var instrumentInfo = client.getInstrumentInfo();
                                deviceIdentification.ModelName = instrumentInfo.instrumentType;
                                deviceIdentification.SerialNumber =
                                    instrumentInfo.modules.FirstOrDefault()?.moduleSerialNumber;

                                // The connection takes ownership of the client and starts its
                                // heartbeat as soon as it is created.
                                connection = new AnaUsbConnection(deviceIdentification, client);
                            }, cancellationToken);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            try
                            {
                                // The client is stopped on failure so the COM port is not left
                                // held by an abandoned client.
                                client.stop();
                            }
                            catch (Exception ex0)
                            {
                                Logger.Error(ex0);
                            }

                            // A failure on one matching port is logged, and the next port is tried.
                            continue;
                        }

                        if (connection != null)
                            return connection;
                    }
                }
            }

            // Returns null when no port matched any VID/PID pair.
            return await Task.FromResult<IConnection>(null);
        }
    }
}
