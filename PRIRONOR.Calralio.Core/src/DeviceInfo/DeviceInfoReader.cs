using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  /// <summary>
  /// Reads every device class file (*.xml with a DeviceInfo root) of a folder, one device info per
  /// file, in ordinal order of the file names.
  /// </summary>
  public class DeviceInfoReader
  {
    private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(DeviceInfo));

    public IDeviceInfoStore Read(string path)
    {
      var deviceInfos = new List<IDeviceInfo>();
      foreach (string file in Directory.GetFiles(path, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
      {
        try
        {
          using (var reader = XmlReader.Create(file))
          {
            // Data files that the extensions keep beside them (e.g. jalraRio's rack parameters) are no device class files.
            if (Serializer.CanDeserialize(reader))
            {
              deviceInfos.Add((DeviceInfo)Serializer.Deserialize(reader));
            }
          }
        }
        catch (InvalidOperationException e)
        {
          throw new InvalidOperationException("The device class file " + file + " cannot be read.", e);
        }
      }

      return new DeviceInfoStore(deviceInfos);
    }

    private class DeviceInfoStore : IDeviceInfoStore
    {
      public DeviceInfoStore(IEnumerable<IDeviceInfo> deviceInfos)
      {
        DeviceInfos = deviceInfos;
      }

      public IEnumerable<IDeviceInfo> DeviceInfos { get; }

      public IDeviceInfo FindByName(string name)
      {
        return DeviceInfos.FirstOrDefault(deviceInfo => deviceInfo.Name == name);
      }
    }
  }
}
