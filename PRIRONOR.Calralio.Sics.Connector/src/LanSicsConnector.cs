/*
 * Connects to a SICS device over TCP. FindDeviceAsync takes a service IP from the "Default" device
 * info, pings it first and then the user-configured host, and builds a ServiceLanInterface or
 * LanInterface for the first address that answers. It identifies the device in SicsSics mode and
 * retries in SicsEco mode only when that throws SyntaxErrorException. Each failed attempt closes
 * and disposes what it created before rethrowing.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics.Connector.Properties;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class LanSicsConnector : IConnector
    {
        private readonly ISerialInterfaceTapService _tapService;
        private readonly LanConfiguration _configuration = new LanConfiguration();

        public LanSicsConnector(ISerialInterfaceTapService tapService = null)
        {
            _tapService = tapService;
        }

        public string Name => SicsConnectorText.ConnectOverLan;

        public string Description => SicsConnectorText.ConnectOverLanDescription;

        public bool RequiresConfiguration => true;

        public bool RequiresCommunicationForEnumeration => false;

        public IConfiguration Configuration => _configuration;

        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, System.Collections.Generic.IEnumerable<IDeviceInfo> deviceInfos)
        {
            // First throws when there is no "Default" entry or no connector info whose Type equals
            // this class's full name. This happens outside the try, so that exception reaches the
            // caller.
            var serviceIp = deviceInfos.First(x => x.Name == "Default").ConnectorInfos.First(x => x.Type == GetType().FullName).GetParameter("ServiceIp");

            try
            {
                return await TryConnectAndIdentify(SicsProcessor.Mode.SicsSics, serviceIp, cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                // An exception from this SicsEco retry is not caught by the sibling catch below,
                // so it propagates to the caller.
                return await TryConnectAndIdentify(SicsProcessor.Mode.SicsEco, serviceIp, cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Null means no device was found, which also covers the case where neither address
                // answered a ping.
                return null;
            }
        }

        /// <summary>
        /// Returns null without touching the device when no address answered. On any failure during
        /// identification it releases the interface and processor and rethrows, so FindDeviceAsync
        /// can decide whether to retry in the other mode.
        /// </summary>
        private async Task<IConnection> TryConnectAndIdentify(SicsProcessor.Mode mode, string serviceIp, CancellationToken cancellationToken)
        {
            ISerialInterface lanInterface = null;
            SicsProcessor sicsProcessor = null;

            try
            {
                lanInterface = await GetLanInterface(serviceIp);
                if (lanInterface == null)
                {
                    return null;
                }

                if (_tapService != null)
                {
                    // From here on lanInterface refers to the proxy, so identification and cleanup
                    // both use it.
                    lanInterface = _tapService.CreateTappedProxy(lanInterface);
                }

                // 10-second connect timeout for LAN, against 3000 ms and 1500 ms in the RS-232
                // connectors.
                sicsProcessor = new SicsProcessor(lanInterface, mode) {ConnectTimeoutMs = 10000};

                return await DeviceIdentifier.Identify(sicsProcessor, cancellationToken);
            }
            catch
            {
                lanInterface?.Close();
                ((IDisposable)lanInterface)?.Dispose();
                sicsProcessor?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The service IP takes precedence; an empty string skips it, and any other value must
        /// parse as an IP address. Each ping waits up to 1000 ms, and a null result means neither
        /// target answered.
        /// </summary>
        private async Task<ISerialInterface> GetLanInterface(string serviceIp)
        {
            var ping = new Ping();

            if (serviceIp != string.Empty)
            {
                Logger.Debug("Trying to ping (service) " + serviceIp);

                if ((await ping.SendPingAsync(System.Net.IPAddress.Parse(serviceIp), 1000)).Status == IPStatus.Success)
                {
                    Logger.Debug("Successful ping (service) " + serviceIp);
                    return new ServiceLanInterface(_configuration, serviceIp);
                }
            }

            Logger.Debug("Trying to ping (user) " + _configuration.Host);
#pragma warning disable IDE0072 // Add missing cases
            // Only IpAddress needs parsing; any other mode pings by host name and lets Ping
            // resolve it.
            switch (_configuration.AddressMode)
            {
                case AddressMode.IpAddress:
                    if ((await ping.SendPingAsync(System.Net.IPAddress.Parse(_configuration.Host), 1000)).Status == IPStatus.Success)
                    {
                        Logger.Debug("Successful ping (user) " + _configuration.Host);
                        return new LanInterface(_configuration);
                    }
                    break;

                default:
                    if ((await ping.SendPingAsync(_configuration.Host, 1000)).Status == IPStatus.Success)
                    {
                        Logger.Debug("Successful ping (user) " + _configuration.Host);
                        return new LanInterface(_configuration);
                    }
                    break;
            }
#pragma warning restore IDE0072 // Add missing cases

            return null;
        }

        private static readonly ILogger Logger = new Logger();
    }
}
