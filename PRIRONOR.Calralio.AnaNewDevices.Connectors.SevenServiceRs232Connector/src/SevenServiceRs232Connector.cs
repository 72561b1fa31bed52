/*
 * Finds a device reachable through a serial port and returns a connection to it. FindDeviceAsync
 * first lists candidate port names by querying WMI for plug-and-play entities of one device class,
 * reading each entity's PortName from the registry and keeping those whose caption contains a
 * fixed substring. It then tries the ports in order: a short open-and-close probe skips ports that
 * cannot be opened, and a Device is connected on a worker thread with the shared protocol
 * configuration and asked for its instrument info. The first port that answers yields a
 * ServiceInterfaceConnection; if none does, the result is null.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceRs232Connector
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Threading;
    using System.Threading.Tasks;
    using System.IO.Ports;
    using Connector;
    using Connectors.ConnectorBaseClasses;
    using Connectors.SevenServiceRs232Connector.Properties;
    using DeviceInfo;
    using Microsoft.Win32;
    using PRIRONOR.Calralio.Logging;
    using ILogger = PRIRONOR.Calralio.Logging.ILogger;
    using ServiceInterface;
    using ServiceInterface.Proto;

    /// <summary>
    /// The Seven service RS232 connector.
    /// </summary>
    public class SevenServiceRs232Connector : IConnector
    {
        #region Static Fields

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        #endregion

        #region Fields

        /// <summary>
        /// The _core
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// The _complete protocol configuration
        /// </summary>
        private readonly ProtocolConfiguration _protocolConfiguration = new ProtocolConfiguration
        {
            ReadTimeOut_LongCall = 20000,
            ReadTimeOut_ShortCall = 2000
        };

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SevenServiceRs232Connector"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        public SevenServiceRs232Connector(ICore core)
        {
            // The core is kept only to be handed to the ServiceInterfaceConnection created when a
            // device is found.
            this._core = core;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name => AnaSevenRs232ConnectorText.ConnectOverRs232;

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description => AnaSevenRs232ConnectorText.ConnectOverRs232Description;

        /// <summary>
        /// Gets a value indicating whether [requires configuration].
        /// </summary>
        public bool RequiresConfiguration => false;

        /// <summary>
        /// Gets a value indicating whether [requires communication for enumeration].
        /// </summary>
        public bool RequiresCommunicationForEnumeration => false;

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        public IConfiguration Configuration { get; } = null;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Finds the device.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="deviceInfos">List of device infos.</param>
        /// <returns>Found device.</returns>
        public async Task<IConnection> FindDeviceAsync(
            CancellationToken cancellationToken,
            IEnumerable<IDeviceInfo> deviceInfos)
        {
            // Assigned inside the Task.Run lambda and checked after each port, so the first
            // identified device ends the search.
            IConnection returnvalue = null;

            // Replaced for each probed port inside the lambda; the outer catch disconnects
            // whichever instance was assigned last.
            var device = new Device();

            var portList = new List<string>();

            // get the ports via WMI query
            using (var mgmtObj = new ManagementClass("Win32_PnPEntity"))
            {
                // Every plug-and-play entity is visited; only those passing the class and caption
                // checks contribute a port name.
                foreach (var devp in mgmtObj.GetInstances())
                {
                    var classGuid = devp.GetPropertyValue("ClassGuid");
                    // The GUID text is upper-cased before comparing, so a lower-case ClassGuid
                    // still matches; entities without a ClassGuid are skipped.
                    if (classGuid == null
                        || classGuid.ToString().ToUpper() != "{4D36E978-E325-11CE-BFC1-08002BE10318}")
                    {
                        continue;
                    }

                    var caption = devp.GetPropertyValue("Caption").ToString();
                    var deviceId = devp.GetPropertyValue("PnpDeviceID").ToString();
                    // The port name is not a WMI property here, so it is read from the device's
                    // registry parameters key built from its PnP device ID.
                    var classKey = @"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Enum\" + deviceId
                                       + @"\Device Parameters";
                    // Registry.GetValue yields null when the key is missing and the given default
                    // when only the value is missing, so portName ends up empty rather than null
                    // in both cases.
                    var portName = Registry.GetValue(classKey, "PortName", string.Empty)?.ToString() ?? string.Empty;

                    // Look only for ports which are connected over com0com. 
                    if (caption.Contains("com0com"))
                    {
                        portList.Add(portName);
                    }
                }
            }

            Logger.Debug($"PortCounter: {portList.Count}");
            
            foreach (var portName in portList)
            {
                // Check only for empty ports. Check whether the access to the port is not restricted.
                SerialPort serialPort = null;
                try
                {
                    serialPort = new SerialPort(portName);
                    serialPort.Open();
                    // A cancellation during either delay is caught below like an open failure, so
                    // the loop moves on to the next port.
                    await Task.Delay(500, cancellationToken);

                    // Just close the port 
                    serialPort.Close();
                    await Task.Delay(500, cancellationToken);

                    Logger.Debug("No port problem: " + portName);
                }
                catch (Exception)
                {
                    // port is maybe in use 
                    Logger.Debug("Port problem: " + portName);
                    // Ports that could not be opened or closed, for instance because another
                    // program holds them, are not tried with a Device.
                    serialPort?.Dispose();
                    continue;
                }

                var comIsBlocked = false;
                try
                {
                    // Connecting and querying run on a worker thread; exceptions escaping it,
                    // including a cancellation before it starts, land in the catch below.
                    await Task.Run(
                        () =>
                            {
                                device = new Device();
                                try
                                {
                                    if (!device.IsConnected)
                                    {
                                        // The port is addressed with a "com:" prefix, and the
                                        // protocol configuration supplies read timeouts of 2000 ms
                                        // for short calls and 20000 ms for long ones.
                                        device.Connect($@"com:{portName}", this._protocolConfiguration);
                                    }
                                }
                                catch (Exception)
                                {
                                    // A failed Connect skips identification for this port; the
                                    // loop then pauses and tries the next one.
                                    comIsBlocked = true;
                                }

                                if (!comIsBlocked && device.IsConnected)
                                {
                                    var deviceIdentification = new DeviceIdentification();

                                    IInstrumentInfo instrumentInfo = null;
                                    try
                                    {
                                        // If the device is connected but does not answer this
                                        // query, it is disconnected and instrumentInfo stays null,
                                        // so no connection is returned for this port.
                                        instrumentInfo = device.GetInstrumentInfo();
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            device.Disconnect();
                                        }
                                        catch (Exception errorSoganDisconnect)
                                        {
                                        }
                                    }

                                    if (instrumentInfo != null)
                                    {
                                        // Only the first module's serial number is used; with no
                                        // modules the serial number stays null.
                                        var moduleInfo = instrumentInfo.ModuleInfos.FirstOrDefault();
                                        deviceIdentification.ModelName = instrumentInfo.Type;
                                        deviceIdentification.SerialNumber = moduleInfo?.SerialNumber;

                                        // The connected Device is passed into the connection, so
                                        // it is not disconnected on this success path.
                                        returnvalue = new ServiceInterfaceConnection(
                                            deviceIdentification,
                                            device,
                                            this._core);
                                    }
                                }
                            },
                        cancellationToken);
                }
                catch (Exception errorSoganDiscover)
                {
                    Logger.Error(errorSoganDiscover);
                    try
                    {
                        // Disconnect errors are only logged, so one failing port does not end the
                        // search.
                        device.Disconnect();
                    }
                    catch (Exception errorSoganDiscoverDisconnect)
                    {
                        Logger.Error(errorSoganDiscoverDisconnect);
                    }
                }

                if (returnvalue != null)
                {
                    return returnvalue;
                }

                // Unlike the probe delays, a cancellation here is not caught and ends
                // FindDeviceAsync with an exception.
                await Task.Delay(1000, cancellationToken);
            }

            // Reached only when no port produced a connection, including when the WMI query found
            // no matching ports.
            return await Task.FromResult((IConnection)null);
        }

        #endregion
    }
}
