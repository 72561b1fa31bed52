/*
 * Finds an instrument on a serial port. It lists Plug and Play entries through WMI and keeps the
 * ports whose caption marks them as candidates, then probes each one with a single driver object
 * shared by the connector. A probe connects, reads instrument info and rack type to build a model
 * name and serial number, and returns a connection built on that driver object while it is still
 * connected to the port. The remaining properties describe a connector with no configuration that
 * needs no communication to enumerate devices.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioUsbConnector;
using jalraRio;
using System.Management;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector
{
    public class JalraRioRs232Connector : IConnector
    {
        #region Class Member Veriables

        private static readonly ILogger Logger = new Logger();

        #endregion Class Member Veriables

        /// <summary>
        /// One driver object serves every probe and is passed into the returned connection, so the
        /// connection and later searches use the same instance.
        /// </summary>
        private readonly CJalraRio _jalraRio=new CJalraRio();

        public string Name
        {
            get
            {
                
                return "ConnectOverRs232";
            }
        }

        public string Description
        {
            get
            {
                return "ConnectOverRs232Description";
            }
        }

        public bool RequiresConfiguration
        {
            get
            {
                return false;
            }
        }

        public bool RequiresCommunicationForEnumeration
        {
            get { return false; }
        }


        public IConfiguration Configuration
        {
            get
            {
                return null;
            }
        }

        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            IConnection connection = null;
            // We try to get access to the drabeBex by going through the ports in the system
            // Since the DrabeBexInstrument do not contain a marking that we could find to identify the name of the instrument
            // (ie. that it was am drabeBex)

            
            List<string> comportlist = new List<string>();

            // Every Win32_PnPEntity instance is checked; entries whose DeviceID contains "BTH" or
            // that have no ClassGuid are skipped.
            using (ManagementClass manClass = new ManagementClass("Win32_PnPEntity"))
            {
                foreach (ManagementObject managementObject in manClass.GetInstances())
                {
                    
                    var guid_class = managementObject.GetPropertyValue("ClassGuid");
                    if (!managementObject.GetPropertyValue("DeviceID").ToString().Contains("BTH") && (guid_class != null))
                    {                        
                        // The negated pair is true only when the upper-cased ClassGuid equals one
                        // of the two GUIDs. For example, a ClassGuid equal to the first passes,
                        // while any third GUID makes both inequalities true and the whole test
                        // false.
                        if ((guid_class.ToString().ToUpper() != "{28A57F37-88BD-4753-BAA0-B013AA31C51B}" &&
                             guid_class.ToString().ToUpper() != "{4D36E978-E325-11CE-BFC1-08002BE10318}") == false)
                        {
                            string caption = managementObject.GetPropertyValue("Caption").ToString();
                            string pnpDeviceId = managementObject.GetPropertyValue("PnpDeviceID").ToString();
                                                        
                            // Reads PortName under the device's registry key. A missing value
                            // gives the empty default and a missing key gives null, which ?? also
                            // turns into an empty string, so an empty port name can still reach
                            // the list.
                            string portName = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\System\\CurrentControlSet\\Enum\\" + pnpDeviceId + "\\Device Parameters", "PortName", "")?.ToString() ?? "";                            

                            // Only entries whose caption contains this fixed text become probe
                            // candidates, in the order WMI returns them.
                            if (caption.Contains("ELTIMA Virtual Serial Port"))
                            {                                
                                comportlist.Add(portName);
                            }
                        }
                    }
                }
            }


            // The loop stops at the first port whose probe found a device. A port without one is
            // disconnected again, so that the next port is connected and probed.
            foreach (var portName in comportlist)
            {
                try
                {
                    // The blocking driver calls run on a thread pool thread. The token only stops
                    // the work from starting, not a call already running, and connection is
                    // assigned from inside the lambda.
                    await Task.Run(() =>
                    {
                        var deviceIdentification = new DeviceIdentification();

                        _jalraRio.connect(portName);

                        var instrumentInfo = _jalraRio.getInstrumentInfo();

                        switch (_jalraRio.getRackType())
                        {
                            // This rack type gets a fixed model suffix; every other type uses the
                            // platform followed by the device type's description.
                            case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos:
                                deviceIdentification.ModelName = instrumentInfo.devicePlatform + " KF Six";
                                break;
                            default:
                                deviceIdentification.ModelName = instrumentInfo.devicePlatform + " " +instrumentInfo.deviceType.GetDescription();
                                break;
                        }
                        deviceIdentification.SerialNumber = instrumentInfo.serialNumber;
                        
                        // A model name of "Untypified Untypified", as when the platform and the
                        // type description are both that word, counts as no device, so connection
                        // stays null and the loop goes on.
                        if (deviceIdentification.ModelName != "Untypified Untypified")
                        {
                            connection = new JalraRioUsbConnection(deviceIdentification, _jalraRio);
                        }
                    }, cancellationToken);

                    if (connection != null)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Cancellation is rethrown and skips the disconnect below. Any other failure
                    // is logged, and the port is still disconnected before the next one is tried.
                    if (e is OperationCanceledException)
                    {
                        throw;
                    }
                    Logger.Error(e);
                }
                _jalraRio.disconnect();
            }

            if (connection != null)
            {
                return connection;
            }

            // No candidate port produced a device, so the result is null.
            return await Task.FromResult<IConnection>(null);
        }
    }
}
