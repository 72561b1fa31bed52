/*
 * Finds a SICS device on a USB serial adapter, using VID, PID and optional interface and mode
 * parameters from device info entries tagged with this connector's type name. For each matching
 * entry, Usb.GetUsbDevice lists attached devices, and each COM port not seen before is probed with
 * DeviceIdentifier.Identify. The first result Identify returns is handed back. A matching device
 * without a COM port stops the search with MissingDriverException, which names a driver installer.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Sics.Connector
{
  public class UsbSicsConnector : IConnector
  {
    private readonly ISerialInterfaceTapService _tapService;
    private static readonly ILogger Logger = new Logger();

    public string Name
    {
      get
      {
        return Properties.SicsConnectorText.ConnectOverUsb;
      }
    }

    public string Description
    {
      get
      {
        return Properties.SicsConnectorText.ConnectOverUsbDescription;
      }
    }

    public bool RequiresConfiguration
    {
      get { return false; }
    }

    public bool RequiresCommunicationForEnumeration
    {
      get
      {
        return false;
      }
    }

    public IConfiguration Configuration
    {
      get { return null; }
    }

    public UsbSicsConnector(ISerialInterfaceTapService tapService = null)
    {
      _tapService = tapService;
    }

    public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<PRIRONOR.Calralio.DeviceInfo.IDeviceInfo> deviceInfos)
    {
      // Uses the sequence directly when it is already a list; otherwise it is copied once.
      var deviceInfosList = deviceInfos as IList<PRIRONOR.Calralio.DeviceInfo.IDeviceInfo> ?? deviceInfos.ToList();
      // Shared across all entries, so a COM port matched by several entries is probed only once.
      var processedPorts = new List<string>();
      foreach (var deviceInfo in deviceInfosList)
      {
        foreach (var connectorInfo in deviceInfo.ConnectorInfos)
        {
          // Entries match only on this class's exact full type name.
          if (connectorInfo.Type != GetType().FullName)
          {
            continue;
          }

          var idVendor = connectorInfo.GetParameter("VID");
          var idProduct = connectorInfo.GetParameter("PID");          
          uint? multiPortIdentifier = null;
          if (connectorInfo.HasParameter("MI"))
          {
            multiPortIdentifier = uint.Parse(connectorInfo.GetParameter("MI"));
          }

          var pollMode = SicsProcessor.Mode.A;
          if (connectorInfo.HasParameter("Mode"))
          {
            // Accepts a SicsProcessor.Mode name, case-sensitive, or a number; an unknown name
            // throws.
            pollMode = (SicsProcessor.Mode)Enum.Parse(typeof (SicsProcessor.Mode), connectorInfo.GetParameter("Mode"));
          }

          var devicesFound = new List<Usb.DeviceProperties>();
          // VID and PID are parsed as bare hex, so "0A1B" gives 2587 and a "0x" prefix throws; MI
          // is parsed as decimal.
          Usb.GetUsbDevice(uint.Parse(idVendor, NumberStyles.AllowHexSpecifier),
            uint.Parse(idProduct, NumberStyles.AllowHexSpecifier), ref devicesFound, true, multiPortIdentifier);
          
          foreach (var device in devicesFound)
          {
            // A device without a COM port is reported as a missing driver; the throw leaves the
            // whole search, so later entries are not tried.
            if (string.IsNullOrEmpty(device.ComPort))
            {
              string description;
              if (connectorInfo.HasParameter("DriverDescription"))
              {
                description = connectorInfo.GetParameter("DriverDescription");
              }
              else
              {
                description = "PRIRONOR Lab Advanced Standard USB Driver";
              }

              string driverLocation;
              if (connectorInfo.HasParameter("DriverFileName"))
              {
                // DriverFileName is resolved inside the Drivers folder under the roaming
                // application data directory.
                driverLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\DSM\Lars III\Data\Drivers\");
                driverLocation = Path.Combine(driverLocation, connectorInfo.GetParameter("DriverFileName"));
              }
              else
              {
                driverLocation =
                  Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\DSM\Lars III\Data\Drivers\MT_Generic_USB_Serial_Port_Driver_setup.exe");
              }

              throw new MissingDriverException(typeof (UsbSicsDriver).FullName, PRIRONOR.Calralio.Sics.Properties.Text.MissingDriverException, description, driverLocation);
            }
            if (processedPorts.Contains(device.ComPort))
              continue;

            processedPorts.Add(device.ComPort);

            Logger.Info("Probing port " + device.ComPort);

            ISerialInterface serialInterface = new ComPortInterface(device.ComPort, System.IO.Ports.Handshake.XOnXOff);
            if(_tapService != null)
            {
              serialInterface = _tapService.CreateTappedProxy(serialInterface);
            }
            try
            {
              // Each probe may wait up to 10 seconds to connect; whatever Identify returns ends
              // the search, with no model-name check.
              SicsConnection sicsConnection = await DeviceIdentifier.Identify(new SicsProcessor(serialInterface, pollMode) { ConnectTimeoutMs = 10000 }, cancellationToken);
              return sicsConnection;
            }
            catch (UnauthorizedAccessException exception)
            {
              // Only access errors are wrapped, keeping the original as the inner exception; other
              // failures propagate unchanged.
              throw new Exception(PRIRONOR.Calralio.Sics.Properties.Text.UnauthorizedAccessException, exception);
            }
          }
        }
      }
      // Reached when no matching entry gave a device with an unprobed COM port.
      return null;
    }
  }
}
