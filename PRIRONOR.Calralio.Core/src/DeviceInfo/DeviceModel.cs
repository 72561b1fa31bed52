/*
 * XML-serializable device model that carries only its name, read from a Name element.
 */
using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  [XmlRoot("DeviceModel")]
  public class DeviceModel : IDeviceModel
  {
    [XmlElement("Name")]
    public string Name { get; set; }
  }
}
