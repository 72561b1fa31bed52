using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  /// <summary>
  /// Extension assembly name (without .dll), read via XML serialization.
  /// </summary>
  public class ExtensionInfo : IExtensionInfo
  {
    [XmlElement("Type")]
    public string Type { get; set; }
  }
}
