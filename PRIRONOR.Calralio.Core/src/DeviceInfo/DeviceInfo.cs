using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  /// <summary>
  /// Device class file content, read via XML serialization from Extension\Device.
  /// </summary>
  [XmlRoot("DeviceInfo")]
  public class DeviceInfo : IDeviceInfo
  {
    [XmlElement("Name")]
    public string Name { get; set; }

    [XmlElement("DeviceModel")]
    public List<DeviceModel> InnerSupportedModels { get; set; } = new List<DeviceModel>();

    [XmlElement("DefaultItem")]
    public Item InnerDefaultItem { get; set; }

    [XmlElement("Group")]
    public List<Group> InnerGroups { get; set; } = new List<Group>();

    [XmlElement("Item")]
    public List<Item> InnerUnGroupedItems { get; set; } = new List<Item>();

    [XmlElement("Tool")]
    public List<ToolInfo> InnerToolInfos { get; set; } = new List<ToolInfo>();

    [XmlElement("Extension")]
    public List<ExtensionInfo> InnerExtensionInfos { get; set; } = new List<ExtensionInfo>();

    [XmlElement("Connector")]
    public List<ConnectorInfo> InnerConnectorInfos { get; set; } = new List<ConnectorInfo>();

    [XmlElement("Parameter")]
    public List<Parameter> InnerParameters { get; set; } = new List<Parameter>();

    [XmlIgnore]
    public IEnumerable<IDeviceModel> SupportedModels => InnerSupportedModels;

    [XmlIgnore]
    public IItem DefaultItem => InnerDefaultItem;

    [XmlIgnore]
    public IEnumerable<IGroup> Groups => InnerGroups;

    [XmlIgnore]
    public IEnumerable<IItem> UnGroupedItems => InnerUnGroupedItems;

    [XmlIgnore]
    public IEnumerable<IToolInfo> ToolInfos => InnerToolInfos;

    [XmlIgnore]
    public IReadOnlyCollection<IExtensionInfo> ExtensionInfos => InnerExtensionInfos;

    [XmlIgnore]
    public IReadOnlyCollection<IConnectorInfo> ConnectorInfos => InnerConnectorInfos;

    /// <summary>
    /// Throws KeyNotFoundException when the parameter is missing.
    /// </summary>
    public string ReadParameter(string name)
    {
      string value;
      if (!TryReadParameter(name, out value))
      {
        throw new KeyNotFoundException("Device info " + Name + " has no parameter " + name + ".");
      }

      return value;
    }

    public bool TryReadParameter(string name, out string value)
    {
      return Parameter.TryFind(InnerParameters, name, out value);
    }

    /// <summary>
    /// Keeps in each group the items that need no skill or one of the given skills, and drops the
    /// groups left empty, so a device info without any group is not accessible for this user.
    /// </summary>
    public void ApplySkills(string[] skills)
    {
      foreach (Group group in InnerGroups)
      {
        group.InnerItems?.RemoveAll(item => item.InnerSkills != null && item.InnerSkills.Any() &&
                                            !item.InnerSkills.Intersect(skills).Any());
      }

      InnerGroups.RemoveAll(group => group.InnerItems == null || !group.InnerItems.Any());
    }
  }
}
