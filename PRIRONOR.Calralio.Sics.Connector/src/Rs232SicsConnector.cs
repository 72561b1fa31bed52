/*
 * A base RS-232 connector that needs no configuration and finds a device by probing serial ports.
 * GetFilteredPortNames lists Plug and Play devices with one fixed class GUID through WMI, drops
 * captions containing com0com and reads each port name from the registry. FindDeviceAsync tries
 * each port that can be opened, optionally through the tap service's proxy. It identifies the
 * device in SicsEco mode with a 3000 ms timeout and returns the first connection, or null.
 * Subclasses get _tapService and GetFilteredPortNames and may override FindDeviceAsync.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Sics.Connector.Properties;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class Rs232SicsConnector : IConnector
    {
        protected readonly ISerialInterfaceTapService _tapService;

        public Rs232SicsConnector(ISerialInterfaceTapService tapService = null)
        {
            _tapService = tapService;
        }

        public string Name => SicsConnectorText.ConnectOverRs232;

        public string Description => SicsConnectorText.ConnectOverRs232Description;

        public bool RequiresConfiguration => false;

        public bool RequiresCommunicationForEnumeration => true;

        public IConfiguration Configuration => null;

        public virtual async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            ISerialInterface serialInterface;

            List<string> portNames = GetFilteredPortNames();

            foreach (string portName in portNames)
            {
                // Skips ports that cannot be opened, including empty names from a missing registry
                // entry.
                try
                {
                    var serialPort = new SerialPort(portName);
                    serialPort.Open();
                    serialPort.Close();
                }
                catch (Exception)
                {
                    continue;
                }

                serialInterface = new ComPortInterface(portName, Handshake.XOnXOff);
                if (_tapService != null)
                {
                    serialInterface = _tapService.CreateTappedProxy(serialInterface);
                }

                IConnection connection = null;
                try
                {
                    // Errors are swallowed without logging, cancellation included, so a failing
                    // port just moves the loop on. Unlike the 1200-baud variant, a connection is
                    // accepted even without a model name.
                    connection = await DeviceIdentifier.Identify(new SicsProcessor(serialInterface, SicsProcessor.Mode.SicsEco)
                    {
                        ConnectTimeoutMs = 3000
                    }, cancellationToken);
                }
                catch (Exception)
                {
                }
                if (connection != null)
                {
                    return connection;
                }
                connection = null;
            }

            return null;
        }

        /// <summary>
        /// Returns names in WMI enumeration order, with "" for a missing registry key or value.
        /// Unlike the 1200-baud variant, it does not exclude BTH, Bluetooth-link or ELTIMA devices.
        /// </summary>
        protected List<string> GetFilteredPortNames()
        {
            List<string> portNames = new List<string>();

            using (var searcher = new ManagementClass("Win32_PnPEntity"))
            {
                foreach (ManagementObject queryObj in searcher.GetInstances())
                {
                    var classGuid = queryObj.GetPropertyValue("ClassGuid");
                    if (classGuid != null && classGuid.ToString().ToUpper() == "{4D36E978-E325-11CE-BFC1-08002BE10318}")
                    {
                        var caption = queryObj.GetPropertyValue("Caption").ToString();
                        var pnpDeviceID = queryObj.GetPropertyValue("PnpDeviceID").ToString();

                        var portName = Registry.GetValue(@"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Enum\" + pnpDeviceID + @"\Device Parameters", "PortName", "")?.ToString() ?? "";

                        if (caption.Contains("com0com"))
                        {
                            continue;
                        }
                        else
                        {
                            portNames.Add(portName);
                        }
                    }
                }
            }

            return portNames;
        }
    }
}
