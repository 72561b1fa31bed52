using System.Collections.Generic;
using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  /// <summary>
  /// Connector type with the parameters it reads, read via XML serialization.
  /// </summary>
  public class ConnectorInfo : IConnectorInfo
  {
    [XmlElement("Type")]
    public string Type { get; set; }

    [XmlElement("Parameter")]
    public List<Parameter> InnerParameters { get; set; } = new List<Parameter>();

    /// <summary>
    /// Throws KeyNotFoundException when the parameter is missing; HasParameter tells first.
    /// </summary>
    public string GetParameter(string name)
    {
      string value;
      if (!Parameter.TryFind(InnerParameters, name, out value))
      {
        throw new KeyNotFoundException("Connector " + Type + " has no parameter " + name + ".");
      }

      return value;
    }

    public bool HasParameter(string name)
    {
      string value;
      return Parameter.TryFind(InnerParameters, name, out value);
    }
  }
}
