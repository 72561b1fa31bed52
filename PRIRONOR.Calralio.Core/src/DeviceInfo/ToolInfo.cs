/*
 * XML-serializable tool description holding a type and a display name, each read from its own
 * element.
 */
using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  public class ToolInfo : IToolInfo
  {
    [XmlElement("Type")]
    public string Type { get; set; }
    
    [XmlElement("DisplayName")]
    public string DisplayName { get; set; }
  }
}
