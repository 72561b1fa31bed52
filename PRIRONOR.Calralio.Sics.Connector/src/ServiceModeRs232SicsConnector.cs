/*
 * Finds a SICS device on the machine's serial ports by trying one setting after another. A WMI
 * query over Plug and Play entities collects COM port names, dropping Bluetooth and some
 * virtual-port drivers, and reads each name from the device's registry Device Parameters key. Each
 * port is first opened and closed to check it can be used. DeviceIdentifier.Identify is then tried
 * with several SicsProcessor modes and line settings until a connection reports a model name. That
 * connection is returned; a port that fails every stage is skipped, and null comes back when no
 * port answers.
 */
using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.IO.Ports;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using Microsoft.Win32;

namespace PRIRONOR.Calralio.Sics.Connector
{
  public class ServiceModeRs232SicsConnector : IConnector
  {
    /// <summary>
    /// Optional; when set, each ComPortInterface built below is replaced by the proxy this service
    /// returns.
    /// </summary>
    private readonly ISerialInterfaceTapService _tapService;

    public string Name
    {
      get
      {
        return Properties.SicsConnectorText.ConnectOverRs232;
      }
    }

    public string Description
    {
      get
      {
        return Properties.SicsConnectorText.ConnectOverRs232Description;
      }
    }

    public bool RequiresConfiguration
    {
      get { return false; }
    }

    public bool RequiresCommunicationForEnumeration
    {
      get { return true; }
    }

    public IConfiguration Configuration
    {
      get { return null; }
    }

    public ServiceModeRs232SicsConnector(ISerialInterfaceTapService tapService = null)
    {
      _tapService = tapService;
    }

    public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<PRIRONOR.Calralio.DeviceInfo.IDeviceInfo> deviceInfos)
    {
      // Filled completely from WMI, and the ManagementClass disposed, before any port is opened.
      List<string> portNames = new List<string>();
      using (ManagementClass managementClass = new ManagementClass("Win32_PnPEntity"))
      {
        foreach (ManagementObject managementObject in managementClass.GetInstances())
        {
          if (!managementObject.GetPropertyValue("DeviceID").ToString().Contains("BTH"))
          {
            object propertyValue = managementObject.GetPropertyValue("ClassGuid");
            // Keeps only entities whose upper-cased ClassGuid equals this fixed GUID; entities
            // with no ClassGuid are dropped.
            if (propertyValue != null && !(propertyValue.ToString().ToUpper() != "{4D36E978-E325-11CE-BFC1-08002BE10318}"))
            {
              string caption = managementObject.GetPropertyValue("Caption").ToString();
              string pnpDeviceId = managementObject.GetPropertyValue("PnpDeviceID").ToString();
              // A missing key or PortName value yields an empty name, which fails the open probe
              // below, so that entry is skipped.
              string comPortName = Registry.GetValue("HKEY_LOCAL_MACHINE\\System\\CurrentControlSet\\Enum\\" + pnpDeviceId + "\\Device Parameters", "PortName", "")?.ToString() ?? "";
              // Captions naming com0com, Bluetooth serial links or ELTIMA virtual ports are
              // excluded, so those ports are never probed.
              if (!caption.Contains("com0com") && !caption.Contains("Standard Serial over Bluetooth link") && !caption.Contains("ELTIMA Virtual Serial Port"))
              {
                portNames.Add(comPortName);
              }
            }
          }
        }
      }
      foreach (string portName in portNames)
      {
        // Opening and closing once checks that the port exists and can be opened; any failure
        // moves on to the next port.
        try
        {
          using SerialPort serialPort = new SerialPort(portName);
          serialPort.Open();
          await Task.Delay(500, cancellationToken);
          serialPort.Close();
        }
        catch (Exception)
        {
          continue;
        }
        ISerialInterface comPort = new ComPortInterface(portName, Handshake.XOnXOff);
        if(_tapService != null)
        {
          comPort = _tapService.CreateTappedProxy(comPort);
        }
        IConnection connection = null;
        // First attempt is Quad mode with XON/XOFF at the interface's default line settings; a
        // connection with a model name is returned at once.
        try
        {
          SicsConnection sicsConnection = await DeviceIdentifier.Identify(new SicsProcessor(comPort, SicsProcessor.Mode.Quad)
          {
            ConnectTimeoutMs = 3000
          }, cancellationToken);
          connection = sicsConnection;
          if (connection != null && connection.DeviceIdentification.ModelName != null)
          {
            return connection;
          }
        }
        catch (Exception)
        {
          await Task.Delay(500, cancellationToken);
          // The connection is assigned only after Identify returns, so it is non-null here only if
          // reading its identification threw.
          if (connection != null)
            await connection.CloseAsync(cancellationToken);
          try
          {
            using SerialPort serialPort = new SerialPort(portName);
            serialPort.Open();
            await Task.Delay(500, cancellationToken);
            serialPort.Close();
          }
          catch (Exception)
          {
            continue;
          }
          comPort = new ComPortInterface(portName, Handshake.XOnXOff);
          if (_tapService != null)
          {
            comPort = _tapService.CreateTappedProxy(comPort);
          }
          connection = null;
        }
        // Second attempt, mode A; if Quad returned without a model name, no catch ran and this
        // reuses the same interface.
        try
        {
          SicsConnection sicsConnection = await DeviceIdentifier.Identify(new SicsProcessor(comPort, SicsProcessor.Mode.A)
          {
            ConnectTimeoutMs = 3000
          }, cancellationToken);
          connection = sicsConnection;
        }
        catch (Exception)
        {
          // If mode A throws, the interface is closed, given a second, and rebuilt at 2400 baud, 7
          // data bits, even parity for the legacy text mode; a failure here abandons the port.
          try
          {
            await comPort.Close();
            await Task.Delay(1000, cancellationToken);
            comPort = new ComPortInterface(portName, Handshake.XOnXOff)
            {
              Baudrate = 2400,
              DataBits = 7,
              Parity = Parity.Even
            };
            if (_tapService != null)
            {
              comPort = _tapService.CreateTappedProxy(comPort);
            }
            SicsConnection sicsConnection = await DeviceIdentifier.Identify(new SicsProcessor(comPort, SicsProcessor.Mode.LegacyMultiPortTextBased)
            {
              ConnectTimeoutMs = 3000
            }, cancellationToken);
            connection = sicsConnection;
          }
          catch (Exception)
          {
            continue;
          }
        }
        // True both when no connection exists and when it lacks a model name; the 19200 baud retry
        // runs only if the serial number is missing too.
        if (connection?.DeviceIdentification.ModelName == null)
        {
          if (connection?.DeviceIdentification.SerialNumber == null)
          {
            if (connection != null)
              await connection.CloseAsync(cancellationToken);
            try
            {
              using SerialPort serialPort = new SerialPort(portName);
              serialPort.Open();
              await Task.Delay(500, cancellationToken);
              serialPort.Close();
            }
            catch (Exception)
            {
              continue;
            }
            try
            {
              await comPort.Close();
              await Task.Delay(1000, cancellationToken);
              // Last setting tried: 19200 baud, 7 data bits, even parity with RTS handshaking, in
              // mode A.
              comPort = new ComPortInterface(portName, Handshake.RequestToSend)
              {
                Baudrate = 19200,
                DataBits = 7,
                Parity = Parity.Even
              };
              if (_tapService != null)
              {
                comPort = _tapService.CreateTappedProxy(comPort);
              }
              SicsConnection sicsConnection = await DeviceIdentifier.Identify(new SicsProcessor(comPort, SicsProcessor.Mode.A)
              {
                ConnectTimeoutMs = 3000
              }, cancellationToken);
              connection = sicsConnection;
            }
            catch (Exception)
            {
              continue;
            }
          }
        }
        // A connection without a model name is closed before the next port is tried.
        if (connection != null && connection.DeviceIdentification.ModelName != null)
        {
          return connection;
        }
        if (connection != null)
          await connection.CloseAsync(cancellationToken);
        connection = null;
      }
      return null;
    }
  }
}
