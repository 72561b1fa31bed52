using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  /// <summary>
  /// Named value of a device info or connector, read via XML serialization.
  /// </summary>
  public class Parameter
  {
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [XmlAttribute("Value")]
    public string Value { get; set; }

    /// <summary>
    /// The first parameter of that name wins.
    /// </summary>
    internal static bool TryFind(IEnumerable<Parameter> parameters, string name, out string value)
    {
      Parameter parameter = parameters.FirstOrDefault(p => p.Name == name);
      value = parameter?.Value;
      return parameter != null;
    }
  }
}
