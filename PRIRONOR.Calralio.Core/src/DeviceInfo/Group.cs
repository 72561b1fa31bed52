/*
 * XML-serializable group with a display name; each repeated Item element becomes one entry of
 * InnerItems, which Items exposes read-only as IItem.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  [XmlRoot("Group")]
  public class Group : IGroup
  {
    [XmlElement("DisplayName")]
    public string DisplayName { get; set; }

    [XmlElement("Item")]
    public List<Item> InnerItems { get; set; }

    public IEnumerable<IItem> Items
    {
      get
      {
        return InnerItems;
      }
    }
  }

}
