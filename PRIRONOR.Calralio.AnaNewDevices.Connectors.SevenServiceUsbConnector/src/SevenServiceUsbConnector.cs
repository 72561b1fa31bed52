namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector
{
    using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
    using PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector.Properties;
    using PRIRONOR.Calralio.Connector;
    using PRIRONOR.Calralio.DeviceInfo;
    using PRIRONOR.Calralio.Logging;
    using ILogger = PRIRONOR.Calralio.Logging.ILogger;
    using ServiceDiscovery;
    using ServiceInterface;
    using ServiceInterface.Proto;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a USB connector that connects to a Seven instrument.
    /// </summary>
    public class SevenServiceUsbConnector : IConnector
    {
        /// <summary>
        /// Represents the logger used in the class.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Represents the core.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Initializes a new instance of the <see cref="SevenServiceUsbConnector"/> class.
        /// </summary>
        /// <param name="core">The pi core.</param>
        public SevenServiceUsbConnector(ICore core)
        {
            _core = core;
        }

        /// <summary>
        /// Gets the name of the connector.
        /// </summary>
        public string Name => "Connect to a Seven instrument";

        /// <summary>
        /// Gets the description of the connector.
        /// </summary>
        public string Description => "Connect to a Seven instrument";

        /// <summary>
        /// Returns a value indicating whether the connector requires being configured.
        /// </summary>
        public bool RequiresConfiguration => false;

        /// <summary>
        /// Gets a value indicating whether the connector requires communication being established during enumeration.
        /// </summary>
        public bool RequiresCommunicationForEnumeration => false;

        /// <summary>
        /// Gets the communication configuration that this connector supports.
        /// </summary>
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Represents a protocol configuration with specific properties.
        /// </summary>
        private readonly ProtocolConfiguration _protocolConfiguration = new ProtocolConfiguration { ReadTimeOut_LongCall = 20000, ReadTimeOut_ShortCall = 2000 };

        /// <summary>
        /// Finds a device according to the given device infos. Attempts to connect to the device. The connection gets returned after the connection is established.
        /// The connection is kept open and it's ownership is transferred to the caller.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
        /// <param name="deviceInfos">The device infos to use for the discovery.</param>
        /// <returns>Returns a connection.</returns>
        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            // The sequence is materialised once so that enumerating it twice never re-runs a lazy
            // query; an existing list is used as is.
            var infos = deviceInfos as IList<IDeviceInfo> ?? deviceInfos.ToList();

            foreach (var deviceInfo in infos)
            {
                foreach (var connectorInfo in deviceInfo.ConnectorInfos)
                {
                    try
                    {
                        // Connector infos without a VID are skipped, since GetParameter throws for
                        // them; PID is read without such a check and throws out of the method if
                        // absent.
                        connectorInfo.GetParameter("VID"); // just to check if the parameter exists
                    }
                    catch(Exception)
                    {
                        continue;
                    }


                    var vid = connectorInfo.GetParameter("VID");
                    var pid = connectorInfo.GetParameter("PID");

                    uint? mi = null;

                    if (connectorInfo.HasParameter("MI"))
                    {
                        mi = uint.Parse(connectorInfo.GetParameter("MI"));
                    }

                    var usbDevices = new List<Usb.DeviceProperties>();
                    // VID and PID are parsed as hex without a prefix, so "0x" or non-hex text
                    // throws FormatException, which is not caught here; "2341" reads as 0x2341.
                    // MI, when present, is parsed as decimal.
                    Usb.GetUsbDevice(uint.Parse(vid, NumberStyles.AllowHexSpecifier), uint.Parse(pid, NumberStyles.AllowHexSpecifier), ref usbDevices, true, mi);

                    Contract.Requires(usbDevices != null);

                    IConnection connection = null;

                    foreach (var deviceProperty in usbDevices)
                    {
                        IDevice device = new Device();

                        try
                        {
                            // The blocking connect and identify calls run on the thread pool.
                            // Cancellation is checked only before the work starts, not while a
                            // port is being opened.
                            await Task.Run(() =>
                            {
                                if (!device.IsConnected)
                                {
                                    device.Connect($"com:{deviceProperty.ComPort}", this._protocolConfiguration);
                                }

                                var deviceIdentification = new DeviceIdentification();

                                var instrumentInfo = device.GetInstrumentInfo();

                                if (instrumentInfo == null)
                                {
                                    // An instrument that answers without info leaves connection
                                    // null, so the next USB device is tried; this device is not
                                    // disconnected here.
                                    return;
                                }

                                deviceIdentification.ModelName = instrumentInfo.Type;
                                // The serial number comes from the first module and is null when
                                // there are no modules.
                                deviceIdentification.SerialNumber = instrumentInfo.ModuleInfos.FirstOrDefault()?.SerialNumber;

                                connection = new ServiceInterfaceConnection(deviceIdentification, device, _core, (ServiceDiscovery)null);
                            }, cancellationToken);

                            // Stop at the first device that connected without throwing; whether it
                            // produced a connection is checked below.
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);

                            try
                            {
                                device.Disconnect();
                            }
                            catch (Exception nestedEx)
                            {
                                Logger.Error(nestedEx);
                            }

                            // A failure on one port is logged, and the next port is tried.
                            continue;
                        }
                    }

                    // The first connection found is returned and ownership passes to the caller;
                    // an empty device list leaves it null and the search goes on.
                    if (connection != null)
                    {
                        return connection;
                    }
                }
            }

            // Null signals that no listed device produced a connection.
            return await Task.FromResult<IConnection>(null);
        }
    }
}
