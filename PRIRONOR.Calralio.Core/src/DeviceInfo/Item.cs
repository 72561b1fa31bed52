/*
 * XML-serializable item with a class, type and display name; each repeated Skill element becomes
 * one entry of InnerSkills, which Skills returns as is.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Core.DeviceInfo
{
  public class Item : IItem
  {
    [XmlElement("Class")]
    public string Class { get; set; }

    [XmlElement("Type")]
    public string Type { get; set; }

    [XmlElement("DisplayName")]
    public string DisplayName { get; set; }

    [XmlElement("Skill")]
    public List<string> InnerSkills { get; set; }

    public IEnumerable<string> Skills
    {
      get
      {
        return InnerSkills;
      }
    }
  }
}
