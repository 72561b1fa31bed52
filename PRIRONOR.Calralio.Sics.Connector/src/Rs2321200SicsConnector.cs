/*
 * An RS-232 connector variant that probes serial ports at 1200 baud in SICS legacy mode. It lists
 * Plug and Play devices with one fixed class GUID through WMI. It skips devices whose DeviceID
 * contains BTH and those whose caption names com0com, a Bluetooth serial link or an ELTIMA virtual
 * port, then reads each port name from the registry. Each port that opens is tried in turn with a
 * 1500 ms connect timeout; the first connection with a non-null model name is returned, otherwise
 * null.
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
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics.Balance;
using PRIRONOR.Calralio.Sics.Connector.Properties;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class Rs2321200SicsConnector : Rs232SicsConnector
    {
        public Rs2321200SicsConnector(ISerialInterfaceTapService tapService = null) : base(tapService) { }

        public override async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            ISerialInterface serialInterface;

            var portNames = new List<string>();

            using (var searcher = new ManagementClass("Win32_PnPEntity"))
            {
                foreach (ManagementObject queryObj in searcher.GetInstances())
                {
                    // Devices whose DeviceID contains BTH are dropped before the class check.
                    if (!queryObj.GetPropertyValue("DeviceID").ToString().Contains("BTH"))
                    {
                        var classGuid = queryObj.GetPropertyValue("ClassGuid");
                        // Upper-casing the WMI value makes the GUID comparison ignore letter case.
                        if (classGuid != null && classGuid.ToString().ToUpper() == "{4D36E978-E325-11CE-BFC1-08002BE10318}")
                        {
                            var caption = queryObj.GetPropertyValue("Caption").ToString();
                            var pnpDeviceID = queryObj.GetPropertyValue("PnpDeviceID").ToString();

                            // GetValue yields "" when the value is missing and null when the key
                            // is missing, and both become "". Such an entry still goes into the
                            // list and is then skipped when it fails the open check below.
                            var portName = Registry.GetValue(@"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Enum\" + pnpDeviceID + @"\Device Parameters", "PortName", "")?.ToString() ?? "";

                            if (caption.Contains("com0com")
                                || caption.Contains("Standard Serial over Bluetooth link")
                                || caption.Contains("ELTIMA Virtual Serial Port"))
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
            }

            // Opening and closing first skips ports that don't exist or are held by another
            // process, before any SicsProcessor is built.
            foreach (string portName in portNames)
            {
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

                // XON/XOFF flow control at 1200 baud; the base connector leaves the baud rate
                // unset.
                serialInterface = new ComPortInterface(portName, Handshake.XOnXOff)
                {
                    Baudrate = 1200
                };

                if (_tapService != null)
                {
                    serialInterface = _tapService.CreateTappedProxy(serialInterface);
                }


                IConnection connection = null;
                try
                {
                    // Identification errors are logged and the loop moves on to the next port.
                    connection = await DeviceIdentifier.Identify(new SicsProcessor(serialInterface, SicsProcessor.Mode.SicsLegacy)
                    {
                        ConnectTimeoutMs = 1500
                    }, cancellationToken);
                }
                catch (Exception ex)
                {
                    Logger.Info(ex.Message);
                }
                // A connection without a model name counts as no device. It is disposed if
                // disposable, and the search continues.
                if (connection != null && connection.DeviceIdentification.ModelName != null)
                {
                    return connection;
                }
                (connection as IDisposable)?.Dispose();
                connection = null;
            }

            return null;
        }

        private static readonly ILogger Logger = new Logger();
    }
}
